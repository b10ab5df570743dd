/*
 * Calls the system management HTTP API with a bearer token. GetSysMgmtApiTokenAsync gets a token
 * by posting service credentials, whose password is read from Azure Key Vault, and
 * AddTokenToClient places that token on the shared HttpClient's default headers before a request.
 * GetSystemIdByInternalNameAsync is one such request, mapping a system's internal name to its
 * numeric id.
 */
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System.Net.Http.Json;
using System.Text.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Infrastructure.Services
{
    public class SystemManagementApiBase
    {
        private readonly IConfiguration _configuration;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// These public fields decide, in GetSysMgmtApiTokenAsync, whether a new token is
        /// requested.
        /// </summary>
        public string token = string.Empty;
        public DateTime refreshTokenExpiryTime;

        public SystemManagementApiBase(IConfiguration configuration, HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }

        public async Task<int> GetSystemIdByInternalNameAsync(string name)
        {
            // Getting the token first lets the GET below carry the current bearer header.
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            SystemsResponse respSystemId = await _httpClient.GetFromJsonAsyncSafe<SystemsResponse>($"/api/systems/getbyinternalname?systemname={name}");

            // A null response, succeeded set to false, or missing data all give 0.
            return (respSystemId != null && respSystemId.succeeded && respSystemId.data != null) ?
                respSystemId.data.id : 0;
     
        }


        public async Task<string> GetSysMgmtApiTokenAsync()
        {
            string newToken = string.Empty;

            // A token is requested while the token field is empty or the stored expiry, compared
            // against UTC, has passed; otherwise newToken stays empty, which AddTokenToClient
            // ignores, so the existing header stays in use.
            if (token == string.Empty || refreshTokenExpiryTime < DateTime.UtcNow)
            {
                var norbeNorApiPassword = await GetSecretAsync("NORBENOR-API-Password");

                var tokenUrl = _configuration["NorbeNorConfig:SystemManagementTokenUrl"];
                // This dictionary is sent as a JSON object with four keys; only the password comes
                // from Key Vault.
                var tokenData = new Dictionary<string, string>
                {
                    { "username", "notify-svc@mailhost.example" },
                    { "password", norbeNorApiPassword.SecretValue},
                    { "otp", "" },
                    { "resetInternalPasswordBypass", "" }
                };

                HttpResponseMessage tokenRequest = await _httpClient.PostAsJsonAsync
                            (tokenUrl, tokenData);
                SystemManagementBearerTokenReturn tokenContent =
                    await tokenRequest.Content.ReadFromJsonAsync<SystemManagementBearerTokenReturn>();
                newToken = tokenContent.data.token;
                // The expiry is stored so the next call can compare it with DateTime.UtcNow.
                refreshTokenExpiryTime = tokenContent.data.refreshTokenExpiryTime;
            }

            return newToken;
        }

        private async Task<SecretResponse> GetSecretAsync(string secret)
        {
            string keyVault = @"https://" + _configuration["Keyvault"] + ".vault.azure.net/";
            // A new SecretClient is built on each call, using the same vault URL built from the
            // "Keyvault" setting.
            var secretClient = new SecretClient(new Uri(keyVault), new DefaultAzureCredential());
            var secretVal = await secretClient.GetSecretAsync(secret);
            return new SecretResponse()
            {
                SecretName = secret,
                SecretValue = secretVal.Value.Value
            };
        }

        /// <summary>
        /// The header is set unless it already holds this bearer token, so a new token replaces an
        /// expired one on this shared client.
        /// </summary>
        public void AddTokenToClient(string token)
        {
            var alreadyHasToken = this._httpClient.DefaultRequestHeaders.Authorization != null
                        && this._httpClient.DefaultRequestHeaders.Authorization.Scheme == "Bearer"
                        && this._httpClient.DefaultRequestHeaders.Authorization.Parameter == token;
            // An empty token leaves any existing header in place; DefaultRequestHeaders apply to
            // every later request made through this HttpClient.
            if (!string.IsNullOrEmpty(token) && !alreadyHasToken)
            {
                this._httpClient.DefaultRequestHeaders.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            }
        }

    }
}
