/*
 * A bUnit context set up with the client's services, where every HTTP request goes to Handler.
 * Handler records the request in Requests and asks the answer function: a string becomes a 200
 * JSON body and null becomes a 500. Without an answer function, every request gets "{}".
 * MemorySession keeps session storage as JSON strings in a dictionary that tests can fill before
 * rendering, and Token builds JWT-shaped strings from claims.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using NorbeNor.Client;

namespace NorbeNor.Tests;

/// <summary>
/// A bUnit context with the client's services as Program.cs registers them; the browser's
/// sessionStorage is a dictionary and the server's answers come from a handler, where null stands
/// for a request the server refuses.
/// </summary>
public class ClientContext : BunitContext
{
    /// <summary>
    /// Requests in the order they were sent, refused ones included; tests check which paths were
    /// called.
    /// </summary>
    public List<HttpRequestMessage> Requests { get; } = [];

    public ClientContext(Func<HttpRequestMessage, string?>? answer = null)
    {
        // Loose mode makes JS calls that no test sets up return defaults instead of throwing.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // A relative URI such as "api/ballot-status/update" resolves against this base address;
        // only the path is matched by the answer functions.
        Services.AddScoped(_ => new HttpClient(new Handler(this, answer ?? (_ => "{}"))) { BaseAddress = new Uri("http://localhost/") });
        Services.AddMudServices();
        Services.AddLocalization();
        // Property initializers run before the constructor body, so Session already exists here
        // even though it is declared below.
        Services.AddSingleton<ISessionStorageService>(Session);
        Services.AddBlazoredLocalStorage();
        Services.AddScoped<TokenService>();
        Services.AddScoped<TimeZoneService>();
        Services.AddScoped<UiCultureInfoService>();
    }

    public MemorySession Session { get; } = new();

    /// <summary>
    /// An unsigned token with these claims; the client reads claims without checking a signature.
    /// </summary>
    public static string Token(object claims)
    {
        // Base64url: standard Base64 with the '=' padding removed, '+' changed to '-' and '/'
        // changed to '_'.
        static string Part(object value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // Header, payload and a literal third part, joined by dots.
        return $"{Part(new { alg = "HS256", typ = "JWT" })}.{Part(claims)}.signature";
    }

    public class MemorySession : ISessionStorageService
    {
        public Dictionary<string, string> Items { get; } = [];

        /// <summary>
        /// A missing key gives default(T). Web options read camelCase names without regard to case.
        /// </summary>
        public ValueTask<T?> GetItemAsync<T>(string key, CancellationToken cancellationToken = default) =>
            ValueTask.FromResult(Items.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json, JsonSerializerOptions.Web) : default);

        public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default)
        {
            // Stored with the same Web options that GetItemAsync reads with, so anonymous objects
            // set by tests come back as camelCase JSON.
            Items[key] = JsonSerializer.Serialize(data, JsonSerializerOptions.Web);
            return ValueTask.CompletedTask;
        }

        public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default)
        {
            Items.Remove(key);
            return ValueTask.CompletedTask;
        }
    }

    private class Handler(ClientContext context, Func<HttpRequestMessage, string?> answer) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The request is recorded before it is answered, so a request that gets a 500 still
            // appears in Requests.
            context.Requests.Add(request);
            // A refused request gets a 500 with no content.
            return Task.FromResult(answer(request) is { } body
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") }
                : new HttpResponseMessage(HttpStatusCode.InternalServerError));
        }
    }
}
