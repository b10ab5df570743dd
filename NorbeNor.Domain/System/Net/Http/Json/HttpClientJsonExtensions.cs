using System.Text.Json;

namespace System.Net.Http.Json;

public static class HttpClientJsonExtensions
{
	/// <summary>
	/// GetFromJsonAsync that gives default instead of throwing when the request fails, the status
	/// is not a success or the body does not parse; the caller's name goes into the logged line.
	/// </summary>
	public static async Task<T?> GetFromJsonAsyncSafe<T>(this HttpClient client, string path, JsonSerializerOptions? options = null, string? caller = null)
	{
		try
		{
			return await client.GetFromJsonAsync<T>(path, options);
		}
		catch (Exception ex) when (ex is HttpRequestException or JsonException or NotSupportedException or TaskCanceledException)
		{
			Console.WriteLine($"{caller ?? nameof(GetFromJsonAsyncSafe)}: GET {path} failed: {ex.Message}");
			return default;
		}
	}
}
