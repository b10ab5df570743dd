/*
 * Talks to a system-management HTTP API through the injected HttpClient to get the sender address
 * for outgoing mail, fetch a system background image, and turn a validated external token into a
 * login link for the public side. The request paths are relative, so the HttpClient must have a
 * BaseAddress. Each public method catches exceptions, logs them, and returns a default or empty
 * result, so callers receive an object rather than an exception. GetSendFromEmailAddressAsync
 * reads two settings through GetSendAsValueAsync. ValidatePublicUserAsync first validates the
 * token, then joins the URL from GetNorbeNorUrlAsync with the account id from
 * IPublicAccountService.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SendGrid.Helpers.Mail;
using System.Net.Http.Headers;
using System.Text;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Models.SystemManagement;
using NorbeNor.Infrastructure.Interfaces;


namespace NorbeNor.Infrastructure.Services
{
    public class SystemManagementService : ISystemManagementService
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger<SystemManagementService> _logger;
        private readonly IPublicAccountService _publicAccountService;

        public SystemManagementService(HttpClient httpClient, IPublicAccountService publicAccountService, ILogger<SystemManagementService> logger)
        {
            _httpClient = httpClient;
            _logger = logger;
            _publicAccountService = publicAccountService;
        }

        public async Task<EmailAddress> GetSendFromEmailAddressAsync()
        {
            // These fallbacks apply in two cases. GetSendAsValueAsync uses them per setting when a
            // setting is missing or its Value is null. The catch below uses both of them when
            // either request throws, which also discards an email that was already read.
            string defaultEmail = "no-reply@solvizo.com";

            string defaultName = "SOLVIZO Support";

            try
            {


                // The two lookups run one after the other as separate GETs. For example, if the
                // email setting exists but the name request returns 404, the result is the stored
                // email with the default name.
                string email = await GetSendAsValueAsync("send-as-email-address", defaultEmail);
                string name = await GetSendAsValueAsync("send-as-email-name", defaultName);

                return new EmailAddress(email, name);


            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred getting the send as email address.");
                return new EmailAddress(defaultEmail, defaultName);
            }
        }
        public async Task<BackgroundImageResult.ImageResult> GetSystemBackgroundImageAsync(int type)
        {
            try
            {
                // The fixed system id in the path is the same one used in GetSendAsValueAsync below.
                var endpoint = $"/api/images/getsystemimage/{SystemSettings.Ids.NorbeNorSystem}/{type}";

                var response = await _httpClient.GetAsync(endpoint);

                // Several cases fall through to the empty ImageResult at the end, exactly as an
                // exception does: a non-success status, a null body, Succeeded false, or missing
                // or zero-length ImageData. A caller cannot tell these cases apart.
                if (response is not null && response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var results = JsonConvert.DeserializeObject<BackgroundImageResult>(responseContent);

                    if (results is not null && results.Succeeded && results.Data is not null && results.Data.ImageData != null && results.Data.ImageData.Length > 0)
                        return results.Data;
                }


            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "An error occurred getting the system image.");
            }
            return new BackgroundImageResult.ImageResult();
        }
        public async Task<PassThruPublicLoginResult> ValidatePublicUserAsync(ValidateAccountModel model)
        {
            try
            {
                var endpoint = "/api/external/token/ByTokenAndId";
                var json = JsonConvert.SerializeObject(model);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // The model is serialized with Newtonsoft's default settings, so the JSON property
                // names are exactly as declared on ValidateAccountModel.
                var response = await _httpClient.PostAsync(endpoint, content);

                if (response is not null && response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var results = JsonConvert.DeserializeObject<ValidUserResult>(responseContent);

                    // Here Data is a bool, and the token and registrant pair counts as valid only
                    // when both Succeeded and Data are true.
                    if (results is not null && results.Succeeded && results.Data)
                    {
                        // need to get the publicAccountId to login to the public side
                        var url = await GetNorbeNorUrlAsync(model.Token);
                        var account = await _publicAccountService.GetByRegistrantIdAsync(model.RegistrantId);
                        // The link needs both parts. GetNorbeNorUrlAsync gives string.Empty on
                        // failure, and that or a null account yields an empty result. For example,
                        // a URL "U" and PublicAccountId 42 give the link "U/42".
                        if (!string.IsNullOrEmpty(url) && account is not null)
                        {
                            var link = $"{url}/{account.PublicAccountId}";

                            // at the moment we don't have the CaseNumber or CaseSeq so that cannot be returned just yet.
                            return new PassThruPublicLoginResult()
                            {
                                Url = link,
                                AuthenticatedUserId = account.PublicAccountId
                            };
                        }

                        return new PassThruPublicLoginResult();
                    }

                    return new PassThruPublicLoginResult();
                }

                // Only a non-success status is logged. A successful response that rejects the user
                // returns an empty result and logs nothing.
                var message = $"Issue validating user. StatusCode = {response?.StatusCode}";
                _logger.LogInformation(message);

                return new PassThruPublicLoginResult();

            }
            catch (Exception ex)
            {

                _logger.LogError(ex, "An error occurred validating the user.");

            }

            return new PassThruPublicLoginResult();
        }

        /// <summary>
        /// This method has no try of its own, so transport or parsing exceptions reach the catch in
        /// ValidatePublicUserAsync. A failure status or an unusable body gives string.Empty.
        /// VarcharValue may itself be null, and the caller's IsNullOrEmpty check covers that as
        /// well.
        /// </summary>
        private async Task<string?> GetNorbeNorUrlAsync(string token)
        {
            var endpoint = "/api/links/norbenor/externaluser";

            // The external user's token goes on this request alone, not on the shared HttpClient.
            using var request = new HttpRequestMessage(HttpMethod.Get, endpoint);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.SendAsync(request);

            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                var results = JsonConvert.DeserializeObject<NorbeNorLinkResult>(responseContent);

                if (results is not null && results.Succeeded && results.Data is not null)
                {
                    return results.Data.VarcharValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets a setting from the NorbeNor system, whose id is fixed. A failure status, an unparsable body
        /// or a null Value all give defaultValue. A transport exception is not caught here and goes
        /// up to the caller.
        /// </summary>
        private async Task<string> GetSendAsValueAsync(string internalName, string defaultValue)
        {
            // internalName is placed into the path as given, without URL encoding.
            var endpoint = $"/api/settings/getbyinternalname/{SystemSettings.Ids.NorbeNorSystem}/{internalName}";

            var response = await _httpClient.GetAsync(endpoint);


            if (response is not null && response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                try
                {

                    var results = JsonConvert.DeserializeObject<SystemSettingItemResult>(responseContent);

                    if (results is not null && results.Succeeded && results.Data is not null)
                    {

                        return results.Data.Value ?? defaultValue;
                    }
                }
                catch
                {
                    return defaultValue;
                }
            }

            return defaultValue;
        }
    }
}
