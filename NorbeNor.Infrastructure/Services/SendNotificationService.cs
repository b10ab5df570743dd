/*
 * Sends SMS, voice calls and email for one request at a time, controlled by a system setting. When
 * that setting is off, each send only reports where the message would have gone. The settings and
 * four Key Vault secrets (two Twilio credentials, a SendGrid key and an email template) are
 * fetched on first use and kept in fields for the life of the instance. Each send method returns a
 * SendNotificationResponse instead of throwing: an exception becomes WasError plus an "ERROR :: "
 * message, and a successful send stores the provider's id in TrackingId.
 */
using System.Net.Http.Json;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using SendGrid.Helpers.Mail;
using SendGrid;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Services
{
    public class SendNotificationService : IEntity
    {
        private readonly IConfiguration _configuration;
        private SystemSettings _settings;
        private readonly SecretClient _secretClient;

        /// <summary>
        /// These fields are filled lazily by the Get...Async helpers below; null means the secret
        /// has not yet been read from Key Vault.
        /// </summary>
        private string _twilioAccountSid;
        private string _twilioAuthToken;
        private string _sendGridApiKey;
        private string _emailTemplate;
        private readonly ISystemManagementService _systemManagementService;
        private readonly HttpClient _httpClient;

        public SendNotificationService(IConfiguration configuration, ISystemManagementService systemManagementService, HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
            string keyVault = @"https://" + _configuration["Keyvault"] + ".vault.azure.net/";
            _secretClient = new SecretClient(new Uri(keyVault), new DefaultAzureCredential());
            _systemManagementService = systemManagementService;
        }

        private async Task<SystemSettings> GetSettingsAsync()
        {
            // Settings are loaded once per instance through a new SystemSettingService that shares
            // this configuration and HttpClient; ??= keeps the result, so later calls reuse it
            // even if the stored settings change.
            return _settings ??= (await new SystemSettingService(_configuration, _httpClient).GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName));
        }

        private async Task<string> GetTwilioAccountSidAsync()
        {
            // ??= reads the secret only while the field is null, so the first value read stays
            // cached for this instance; the three helpers below follow the same rule.
            return _twilioAccountSid ??= (await _secretClient.GetSecretAsync("Twilio-Account-Sid")).Value.Value;
        }

        private async Task<string> GetTwilioAuthTokenAsync()
        {
            return _twilioAuthToken ??= (await _secretClient.GetSecretAsync("Twilio-Auth-Token")).Value.Value;
        }

        private async Task<string> GetSendGridApiKeyAsync()
        {
            return _sendGridApiKey ??= (await _secretClient.GetSecretAsync("SendGrid-API-Key")).Value.Value;
        }

        private async Task<string> GetEmailTemplateAsync()
        {
            // SendEmailAsync puts the message text into this template at a fixed marker, so the
            // secret holds the whole HTML body around it.
            return _emailTemplate ??= (await _secretClient.GetSecretAsync("outgoing-email-template")).Value.Value;
        }


        public async Task<SendNotificationResponse> SendSmsAsync(SendNotificationRequest obj)
        {
            var settings = await GetSettingsAsync();

            SendNotificationResponse response = new SendNotificationResponse();
            // When external notifications are off, nothing reaches Twilio: WasSent and WasError
            // are false and the message names the target, e.g. "Text: " followed by the phone
            // number.
            if (settings.AllowExternalNotifications)
            {
                try
                {
                    // TwilioClient.Init sets static, process-wide credentials; it is called before
                    // each send so that CreateAsync below uses them.
                    TwilioClient.Init(await GetTwilioAccountSidAsync(), await GetTwilioAuthTokenAsync());
                    var numberFrom = new PhoneNumber(settings.TwilioPhoneNumber);

                    var message = await MessageResource.CreateAsync(
                        to: new PhoneNumber(obj.PhoneNumber),
                        from: numberFrom,
                        body: obj.Message);

                    // The Twilio message SID becomes TrackingId.
                    response.TrackingId = message.Sid;
                    response.WasSent = true;
                }
                catch (Exception ex)
                {
                    // Any failure here, whether from Key Vault or Twilio, is returned as a
                    // response with WasError set rather than thrown to the caller.
                    response.WasSent = false;
                    response.WasError = true;
                    response.Message = "ERROR :: " + ex.Message;
                }
            }
            else
            {
                response.WasSent = false;
                response.WasError = false;
                // Message and MessageHtml both receive the same plain summary.
                response.Message = response.MessageHtml = "Text: " + obj.PhoneNumber;
            }

            return response;
        }

        public async Task<SendNotificationResponse> SendVoiceCallAsync(SendNotificationRequest obj)
        {
            var settings = await GetSettingsAsync();

            SendNotificationResponse response = new SendNotificationResponse();
            if (settings.AllowExternalNotifications)
            {
                try
                {
                    TwilioClient.Init(await GetTwilioAccountSidAsync(), await GetTwilioAuthTokenAsync());
                    // The text is XML-escaped before it goes into the TwiML Say element, so "A&B"
                    // becomes "A&amp;B" and is spoken, not read as markup.
                    var xmlResponse = new Twilio.Types.Twiml("<Response><Say>" + System.Security.SecurityElement.Escape(obj.Message) + "</Say></Response>");
                    var numberFrom = new PhoneNumber(settings.TwilioPhoneNumber);


                    var call = await CallResource.CreateAsync(
                        to: new PhoneNumber(obj.PhoneNumber),
                        from: numberFrom,
                        twiml: xmlResponse);

                    // The call SID becomes TrackingId.
                    response.TrackingId = call.Sid;
                    response.WasSent = true;
                }
                catch (Exception ex)
                {
                    response.WasSent = false;
                    response.WasError = true;
                    response.Message = "ERROR :: " + ex.Message;
                }
            }
            else
            {
                response.WasSent = false;
                // WasError is not assigned here, so it keeps the value a new response starts with.
                response.Message = response.MessageHtml = "Voice: " + obj.PhoneNumber;
            }

            return response;
        }


        public async Task<SendNotificationResponse> SendEmailAsync(SendNotificationRequest obj)
        {
            var settings = await GetSettingsAsync();

            SendNotificationResponse response = new SendNotificationResponse();
            if (settings.AllowExternalNotifications)
            {
                try
                {
                    var client = new SendGridClient(await GetSendGridApiKeyAsync());
                    // A null Subject falls back to "New Notification"; an empty string is kept as
                    // it is.
                    string subjectLine = obj.Subject ?? "New Notification";
                    // The sender address comes from ISystemManagementService rather than from
                    // configuration.
                    var from = await _systemManagementService.GetSendFromEmailAddressAsync();
                    var to = new EmailAddress(obj.Email);
                    var emailTemplate = await GetEmailTemplateAsync();
                    // The plain-text body is null, so the email is HTML only: the template with
                    // every "[Replace_With_Message_Text]" marker replaced by the unescaped message
                    // text.
                    var msg = MailHelper.CreateSingleEmail(from, to, subjectLine, null,
                        emailTemplate.Replace("[Replace_With_Message_Text]", obj.Message)
                    );
                    var sendGridResponse = await client.SendEmailAsync(msg);

                    // A non-success status never reaches the catch block; the else branch reports
                    // SendGrid's response body in Message and leaves WasError unset.
                    if (sendGridResponse.IsSuccessStatusCode)
                    {
                        response.WasSent = true;
                        response.Message = "";
                        response.MessageHtml = "";
                        // TrackingId is the first value of SendGrid's X-Message-Id response
                        // header.
                        response.TrackingId = sendGridResponse.Headers.FirstOrDefault(x => x.Key == "X-Message-Id").Value.FirstOrDefault();
                    }
                    else
                    {
                        response.WasSent = false;
                        response.Message = "ERROR :: " + await sendGridResponse.Body.ReadAsStringAsync();
                    }
                }
                catch (Exception ex)
                {
                    response.WasSent = false;
                    response.WasError = true;
                    response.Message = "ERROR :: " + ex.Message;
                }
            }
            else
            {
                response.WasSent = false;
                response.Message = response.MessageHtml = "Email: " + obj.Email;
            }
            return response;
        }
    }
}
