using System.Text;
using System.Text.Json;
using Blazored.SessionStorage;

namespace NorbeNor.Client;

/// <summary>
/// Keeps the staff user's token in session storage and reads its claims: "sub" is the user id and
/// "exp" the expiry, in seconds since 1970.
/// </summary>
public class TokenService(ISessionStorageService sessionStorage)
{
    private const string TokenKey = "token";

    public async Task StoreToken(string token) => await sessionStorage.SetItemAsync(TokenKey, token);

    public async Task<string?> GetStoredToken() => await sessionStorage.GetItemAsync<string>(TokenKey);

    public async Task<string?> GetUserIdFromToken() =>
        ReadPayload(await GetStoredToken()) is { } payload && payload.TryGetProperty("sub", out var sub) ? sub.ToString() : null;

    /// <summary>
    /// Clears the session data when the stored token has expired or cannot be read.
    /// </summary>
    public async Task NeedToLogin()
    {
        var token = await GetStoredToken();
        if (token is null)
            return;

        var payload = ReadPayload(token);
        if (payload is not { } claims || !claims.TryGetProperty("exp", out var exp) || DateTimeOffset.FromUnixTimeSeconds(exp.GetInt64()) <= DateTimeOffset.UtcNow)
            await ClearSessionData();
    }

    public async Task ClearSessionData() => await sessionStorage.RemoveItemAsync(TokenKey);

    private static JsonElement? ReadPayload(string? token)
    {
        var parts = token?.Split('.');
        if (parts is not { Length: 3 })
            return null;

        try
        {
            var base64 = parts[1].Replace('-', '+').Replace('_', '/');
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
            return JsonDocument.Parse(json).RootElement;
        }
        catch (Exception ex) when (ex is FormatException or JsonException)
        {
            return null;
        }
    }
}
