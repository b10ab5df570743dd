/*
 * Reads internal user accounts, menu items and permissions from a system management HTTP API, and
 * reads secrets from Azure Key Vault. Each API method first passes the token from the base class's
 * GetSysMgmtApiTokenAsync to AddTokenToClient, then sends a GET through the injected HttpClient.
 * Responses are parsed with Newtonsoft.Json into result wrappers that carry Succeeded and Data.
 * Each method turns a failed call into its own fallback: an empty account, null, or a failed
 * result. The secret lookup stands apart and authenticates with DefaultAzureCredential instead of
 * the API token.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using System.Net.Http;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Interfaces;
using Newtonsoft.Json;
using Azure.Security.KeyVault.Secrets;
using Azure.Identity;
using NorbeNor.Infrastructure.Models.SystemManagement;
using static NorbeNor.Infrastructure.Models.SystemManagement.GetInternalUserResult;

namespace NorbeNor.Infrastructure.Services
{
	public class InternalAccountService : SystemManagementApiBase, IInternalAccountService
    {
        private readonly HttpClient _httpClient;
		private readonly IConfiguration _configuration;

        /// <summary>
        /// The same HttpClient is passed to the base constructor and kept here, so requests in this
        /// class go through that one instance.
        /// </summary>
        public InternalAccountService(HttpClient httpClient, IConfiguration configuration) : base(configuration, httpClient)
		{
			_httpClient = httpClient;
            _configuration = configuration;
        }

        public async Task<InternalAccount> GetByLoginAsync(string login)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            // The login is URL-encoded, so characters such as '+', '&' or '#' reach the API as typed.
            string endpoint = "/api/internalusers/bylogin?login=" + Uri.EscapeDataString(login);

            HttpResponseMessage response = await _httpClient.GetAsync(endpoint);

            if (response != null && response.IsSuccessStatusCode)
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                var results = JsonConvert.DeserializeObject<GetInternalUserResult>(responseContent);

                if (results != null && results.Succeeded == true && results.Data != null)
                {
                    return new InternalAccount()
                    {
                        InternalAccountId = results.Data.Id,
                        FirstName = results.Data.FirstName,
                        LastName = results.Data.LastName,
                        Login = results.Data.Login
                    };
                }
            }

            // A non-success status, a Succeeded that is not true, or null Data all return an
            // account with every property at its default instead of null, so callers must check
            // its fields to tell a miss from a hit.
            return new InternalAccount
            {

            };
		}

		public async Task<SecretResponse> GetSecretAsync(string secret)
        {
			// The Keyvault setting holds only the vault name, which is placed between the https
			// scheme and the vault.azure.net suffix.
			string keyVault = "https://" + _configuration["Keyvault"] + ".vault.azure.net/";
			// A new client and credential are built on every call.
			var secretClient = new SecretClient(new Uri(keyVault),
				new DefaultAzureCredential());

			// A missing secret or denied access surfaces as an exception from the SDK, not as a
			// null value.
			var secretVal = await secretClient.GetSecretAsync(secret);

			return new SecretResponse
			{
				SecretName = secret,
				SecretValue = secretVal.Value.Value
			};
		}

		public async Task<InternalUserResult?> GetInternalUserAsync(int id)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());
            string endpoint = $"/api/internalusers/{id}";

            HttpResponseMessage response = await _httpClient.GetAsync(endpoint);

            // Data is returned whenever it deserializes as non-null, whatever Succeeded holds;
            // null means a non-success status or no Data.
            if (response != null && response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                var results = JsonConvert.DeserializeObject<GetInternalUserResult>(responseContent);

                if (results?.Succeeded == true && results.Data != null)
                {
                    return results.Data;
                }
                // Backwards compatibility: some endpoints may not return Succeeded but do return Data
                if (results != null && results.Data != null)
                {
                    return results.Data;
                }
            }

            return null;
        }

        public async Task<GetMenuItemResult> GetMenuItemsAsync(int userId)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            // The trailing system id selects the system whose menu items are returned, and the
            // permissions call uses the same value.
            string endpoint = $"/api/menuitems/getbyuserid/{userId}/{SystemSettings.Ids.NorbeNorSystem}";

            HttpResponseMessage response = await _httpClient.GetAsync(endpoint);

            if (response != null && response.IsSuccessStatusCode)
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                var results = JsonConvert.DeserializeObject<GetMenuItemResult>(responseContent);

                if (results != null && results.Succeeded == true && results.Data != null)
                {
                    return results;
                }
            }

            // The fallback is never null: Succeeded is false, Data is an empty list and there is
            // one message, so callers can enumerate Data without a null check.
            return new GetMenuItemResult
            {
                Succeeded = false,
                Data = new List<GetMenuItemResult.MenuItem>(),
                Messages = new List<string>(1) { "No menu items returned."}
            };
        }


        public async Task<PermissionsResponse?> GetPermissionsAsync(int userId)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            // The route carries the same system id as the menu call; parsing and failure handling
            // rest on the GetFromJsonAsyncSafe extension, and the return type allows null.
            return await _httpClient.GetFromJsonAsyncSafe<PermissionsResponse>(
	            $"/api/internalusers/{userId}/permissions/{SystemSettings.Ids.NorbeNorSystem}"
            );
        }
    }
}
