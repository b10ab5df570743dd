using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace NorbeNor.Tests;

/// <summary>
/// The server as it starts, against the PostgreSQL database and System Management stand-in that
/// .ci/run brings up.
/// </summary>
public class ServerFactory : WebApplicationFactory<Program>
{
    public T Service<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();
}

[CollectionDefinition(nameof(ServerCollection))]
public class ServerCollection : ICollectionFixture<ServerFactory>;
