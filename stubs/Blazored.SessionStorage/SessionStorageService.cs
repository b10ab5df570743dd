// Stand-in for the Blazored.SessionStorage package, which the registry does not serve: the
// browser's sessionStorage through IJSRuntime, each value stored as JSON.
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

public interface ISessionStorageService
{
    ValueTask<T?> GetItemAsync<T>(string key, CancellationToken cancellationToken = default);
    ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default);
    ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default);
}

public class SessionStorageService(IJSRuntime jsRuntime) : ISessionStorageService
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// A stored string that is not JSON makes this throw, whereas Blazored.SessionStorage returns
    /// it as it is when T is string.
    /// </summary>
    public async ValueTask<T?> GetItemAsync<T>(string key, CancellationToken cancellationToken = default)
    {
        var json = await jsRuntime.InvokeAsync<string?>("sessionStorage.getItem", cancellationToken, key);
        return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, JsonOptions);
    }

    public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default) =>
        jsRuntime.InvokeVoidAsync("sessionStorage.setItem", cancellationToken, key, JsonSerializer.Serialize(data, JsonOptions));

    public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default) =>
        jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", cancellationToken, key);
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services) =>
        services.AddScoped<ISessionStorageService, SessionStorageService>();
}
