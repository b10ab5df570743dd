using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using NorbeNor.Domain.Models;

namespace NorbeNor.Tests;

/// <summary>
/// The server as it starts, against the PostgreSQL database and System Management stand-in that
/// .ci/run brings up.
/// </summary>
public class ServerFactory : WebApplicationFactory<Program>
{
    public T Service<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// A token from the stand-in's sign-in, or null when it refuses the login.
    /// </summary>
    public static async Task<string?> SignInAsync(string login, string password)
    {
        using var standIn = new HttpClient();
        var response = await standIn.PostAsJsonAsync("http://127.0.0.1:5001/api/tokens", new { username = login, password });
        return response.IsSuccessStatusCode ? (await response.Content.ReadFromJsonAsync<SystemManagementBearerTokenReturn>())!.data.token : null;
    }
}

[CollectionDefinition(nameof(ServerCollection))]
public class ServerCollection : ICollectionFixture<ServerFactory>;
