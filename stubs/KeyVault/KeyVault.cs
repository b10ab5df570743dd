// Stand-in for Azure Key Vault and Azure sign-in, which this machine cannot reach. SecretClient
// reads each secret by name from a JSON file: NORBENOR_KEYVAULT_SECRETS names it, else secrets.json
// beside this assembly (copied from stubs/KeyVault/secrets.json).
using System.Text.Json;

namespace Azure
{
    public class Response<T>(T value)
    {
        public T Value { get; } = value;
    }
}

namespace Azure.Identity
{
    public class DefaultAzureCredential(bool includeInteractiveCredentials = false)
    {
    }
}

namespace Azure.Security.KeyVault.Secrets
{
    using Azure.Identity;

    public class KeyVaultSecret(string name, string value)
    {
        public string Name { get; } = name;
        public string Value { get; } = value;
    }

    public class SecretClient(Uri vaultUri, DefaultAzureCredential credential)
    {
        public static string SecretsPath =>
            Environment.GetEnvironmentVariable("NORBENOR_KEYVAULT_SECRETS") is { Length: > 0 } path
                ? path
                : Path.Combine(AppContext.BaseDirectory, "secrets.json");

        public Uri VaultUri { get; } = vaultUri;

        public async Task<Response<KeyVaultSecret>> GetSecretAsync(string name)
        {
            await using var file = File.OpenRead(SecretsPath);
            var secrets = await JsonSerializer.DeserializeAsync<Dictionary<string, string>>(file);
            if (secrets is null || !secrets.TryGetValue(name, out var value))
                throw new KeyNotFoundException($"Secret '{name}' is not in {SecretsPath}.");
            return new Response<KeyVaultSecret>(new KeyVaultSecret(name, value));
        }
    }
}
