/*
 * Sends password-reset emails through SendGrid and forwards reset requests to the system
 * management API. The email path looks up the account by id and gets the sender from the system
 * management service. It then builds links carrying a fresh GUID and the URL-encoded login, and
 * sends the message with an API key read once from Azure Key Vault. The two reset methods post the
 * body to the external or internal user endpoint, using the base class token.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Web;
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Interfaces;

using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Microsoft.Extensions.Configuration;
using SendGrid;
using SendGrid.Helpers.Mail;


namespace NorbeNor.Infrastructure.Services;

public class ResetPasswordService : SystemManagementApiBase, IEntity
{
    private readonly SecretClient _secretClient;
    private string _sendGridApiKey;
    private readonly IConfiguration _configuration;
    private readonly ISystemManagementService _systemManagementService;
    private readonly IPublicAccountService _publicAccountService;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// The key is fetched on the first call and kept in _sendGridApiKey. If the fetch throws,
    /// nothing is stored and the next call tries again.
    /// </summary>
    private async Task<string> GetSendGridApiKeyAsync() => _sendGridApiKey ??= (await _secretClient.GetSecretAsync("SendGrid-API-Key")).Value.Value;

    public ResetPasswordService(IConfiguration configuration, ISystemManagementService systemManagementService, IPublicAccountService publicAccountService, HttpClient httpClient) : base(configuration, httpClient)
    {
        _configuration = configuration;

        var kvUri = "https://" + _configuration["Keyvault"] + ".vault.azure.net/";
        _secretClient = new SecretClient(new Uri(kvUri), new DefaultAzureCredential(includeInteractiveCredentials: false));
        _systemManagementService = systemManagementService;
        _publicAccountService = publicAccountService;
        _httpClient = httpClient;
    }

    /// <summary>
    /// Returns true only for a success status from SendGrid. Any exception, whether from the
    /// account lookup, Key Vault or the send, becomes false instead of propagating.
    /// </summary>
    public async Task<bool> SendResetPasswordEmailAsync(int publicAccountId, string website)
    {
        try
        {
            var publicAccount = await _publicAccountService.GetByIdAsync(publicAccountId);
            var from = await _systemManagementService.GetSendFromEmailAddressAsync();
            var to = new EmailAddress(publicAccount.Login, publicAccount.FirstName + " " + publicAccount.LastName);
            var subject = "Reset Your Password (SOLVIZO)";
            // Each call to GetResetPasswordUrl makes its own GUID, so the clickable link and the
            // plain URL in this body carry different id values.
            var body = $@"{to.Name}, <br /><br />
                        Here is the link to reset your password:<br /><br />
                        {GetResetPasswordLink(website, publicAccount.Login)}<br /><br />
                        Click on the link and follow the instructions on the page.<br /><br />
                        If that link does not work then copy the following link into your browser: <br /><br />
                        {GetResetPasswordUrl(website, publicAccount.Login)}<br /><br />
                        Sincerely,<br />
                        {from.Name}<br /><br />";

            // The same HTML string is passed as both the plain-text and the HTML content.
            var msg = MailHelper.CreateSingleEmail(from, to, subject, body, body);
            var client = new SendGridClient(await GetSendGridApiKeyAsync());
            var response = await client.SendEmailAsync(msg);

            if (response.IsSuccessStatusCode)
                return true;
            else
                return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static string GetResetPasswordLink(string website, string email)
    {
        var url = GetResetPasswordUrl(website, email);
        return $"<a href=\"{url}\">[Click Here To Reset Your Password]</a>";
    }

    private static string GetResetPasswordUrl(string website, string email)
    {
        var guid = Guid.NewGuid().ToString().ToLower();

        // Nothing is inserted between website and /ResetPassword, so a website ending in a slash
        // gives a double slash. UrlEncode turns '@' into %40 and '+' into %2b.
        return string.Format("{0}/ResetPassword?type=0&id={1}&email={2}",
                                                                                website,
                                                                                guid,
                                                                                HttpUtility.UrlEncode(email));
    }

    /// <summary>
    /// Unlike the email method, a non-success status here throws an HttpRequestException from
    /// EnsureSuccessStatusCode.
    /// </summary>
    public async Task ResetPasswordExternalAsync(ResetPasswordBody body)
    {
        AddTokenToClient(await GetSysMgmtApiTokenAsync());
        (await _httpClient.PostAsJsonAsync("/api/externalusers/resetpassword", body)).EnsureSuccessStatusCode();
    }

    public async Task ResetPasswordInternalAsync(ResetPasswordBody body)
    {
        AddTokenToClient(await GetSysMgmtApiTokenAsync());
        (await _httpClient.PostAsJsonAsync("/api/internalusers/resetpassword", body)).EnsureSuccessStatusCode();
    }
}
