/*
 * Reads system settings from the system-management API and maps them to domain objects. Each call
 * first passes the token from GetSysMgmtApiTokenAsync to AddTokenToClient, then resolves a system
 * id by internal name before requesting settings. Every raw setting carries its value as a string
 * plus a dataType, and the same mapping in both methods routes that string to IntValue, BitValue
 * or VarcharValue. GetAsync returns a single SystemSetting. GetAllBySystemInternalNameAsObjAsync
 * folds all of a system's settings into one SystemSettings object by internal name. A failed or
 * unsuccessful response gives a new empty object, never null.
 */
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Domain.Enums;
using NorbeNor.Infrastructure.Interfaces;


namespace NorbeNor.Infrastructure.Services
{
    public class SystemSettingService : SystemManagementApiBase, ISystemSettingService
    {        
        private readonly HttpClient _httpClient;
        /// <summary>
        /// This field is not read.
        /// </summary>
        private readonly SystemEnvironment _env = SystemEnvironment.DEV;

        /// <summary>
        /// The configuration is only handed to the base class and is not kept here.
        /// </summary>
        public SystemSettingService(IConfiguration configuration, HttpClient httpClient) : base(configuration, httpClient)
        {
           
            _httpClient = httpClient;
        }

        public async Task<SystemSetting> GetAsync(string internalName)
        {

            // The token is attached before either request below, so both the system-id lookup and
            // the settings request are made after it.
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            // The system id for "NorbeNor" is looked up on every call, so each GetAsync makes two
            // requests.
            var resp = await _httpClient.GetFromJsonAsyncSafe<SystemSettingResponse>(path: $"/api/settings/getbyinternalname/{await GetSystemIdByInternalNameAsync(DatabaseValues.NorbeNorSystemInternalName)}/{internalName}", caller: "GetAsync");     

            if (resp is not null && resp.succeeded && resp.data is not null)
            {
                // For dataType Int and value "30", IntValue is 30, BitValue is false and
                // VarcharValue is null. For dataType Bit and value "true", BitValue is true,
                // because bool.Parse ignores case, and IntValue is null. Any other dataType leaves
                // the raw string in VarcharValue, with IntValue null and BitValue false. An empty
                // value of type Int or Bit gives null or false instead of being parsed.
                return new SystemSetting
                {
                    SystemSettingId = resp.data.id,
                    InternalName = resp.data.internalName,
                    ExternalName = resp.data.externalName,
                    FkSystemSettingSystemId = resp.data.systemId,
                    IntValue = resp.data.dataType == (int)DataTypes.Int && !string.IsNullOrEmpty(resp.data.value) ? int.Parse(resp.data.value) : null,
                    BitValue = resp.data.dataType == (int)DataTypes.Bit && !string.IsNullOrEmpty(resp.data.value) ? bool.Parse(resp.data.value) : false,
                    VarcharValue = resp.data.dataType == (int)DataTypes.Bit || resp.data.dataType == (int)DataTypes.Int ? null: resp.data.value,
                    IsSettingEnabled = resp.data.isEnabled
                };
            }                       
            // A SystemSetting with default members is what callers receive when the setting was
            // not found or the request did not succeed.
            return new SystemSetting();
        }

        /// <summary>
        /// Unlike GetAsync, which always uses the NorbeNor system, this method resolves whichever
        /// system internalName names.
        /// </summary>
        public async Task<SystemSettings> GetAllBySystemInternalNameAsObjAsync(string internalName)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var systemId = await GetSystemIdByInternalNameAsync(internalName);

            var resp = await _httpClient.GetFromJsonAsyncSafe<SystemSettingsResponse>(path: $"/api/settings/getbysystemid/{systemId}",caller: "GetAllBySystemInternalNameAsObjAsync");
            
            if (resp is not null && resp.succeeded && resp.data is not null)
            {
                // Properties start at SystemSettings' own initial values, so any name missing from
                // the response leaves its property at that value.
                SystemSettings settings = new();

                foreach (var s in resp.data)
                {


                    // This repeats GetAsync's type mapping, so a change to one mapping must be
                    // made in both to keep the two methods consistent.
                    SystemSetting setting = new()
                    {
                        SystemSettingId = s.id,
                        InternalName = s.internalName,
                        ExternalName = s.externalName,
                        FkSystemSettingSystemId = s.systemId,
                        IntValue = s.dataType == (int)DataTypes.Int && !string.IsNullOrEmpty(s.value) ? int.Parse(s.value) : null,
                        BitValue = s.dataType == (int)DataTypes.Bit && !string.IsNullOrEmpty(s.value) ? bool.Parse(s.value) : false,
                        VarcharValue = s.dataType == (int)DataTypes.Bit || s.dataType == (int)DataTypes.Int ? null : s.value,
                        IsSettingEnabled = s.isEnabled
                    };

                    // Matching uses exact, case-sensitive string comparison. Names not listed are
                    // ignored, and if a name appears twice, the later row wins.
                    switch (setting.InternalName)
                    {
                        // A Bit setting with an empty value, or one stored under another dataType,
                        // arrives here as false.
                        case "sms_notifications":
                            settings.SMSNotifications = setting.BitValue;
                            break;
                        case "email_notifications":
                            settings.EmailNotifications = setting.BitValue;
                            break;
                        case "dashboard_notifications":
                            settings.DashboardNotifications = setting.BitValue;
                            break;
                        case "phone_call_notifications":
                            settings.PhoneCallNotifications = setting.BitValue;
                            break;
                        case "notification_chat_button":
                            settings.NotificationChatButton = setting.BitValue;
                            break;
                        case "language_preference_selector":
                            settings.LanguagePreferenceSelector = setting.BitValue;
                            break;
                        case "twilio_phone_number":
                            // The phone number is read only from VarcharValue, so it stays null if
                            // the setting is typed Int or Bit.
                            settings.TwilioPhoneNumber = setting.VarcharValue;
                            break;
                        case "allow_external_notifications":
                            settings.AllowExternalNotifications = setting.BitValue;
                            break;
                        case "auto_subscribe_public_users":
                            settings.AutoSubscribePublicUsers = setting.BitValue;
                            break;
                        case "allow_internal_user_password_reset":
                            settings.AllowInternalUserPasswordReset = setting.BitValue;
                            break;
                        case "password_reset_url":
                            settings.PasswordResetUrl = setting.VarcharValue;
                            break;
                        case "allow_internal_user_email_update":
                            settings.AllowInternalUserUpdateEmail = setting.BitValue;
                            break;
                        case "email_update_url":
                            settings.EmailUpdateUrl = setting.VarcharValue;
                            break;
                        case "allow_internal_user_resend_notification":
                            settings.AllowInternalUserResendNotification = setting.BitValue;
                            break;
                        case "allow_internal_user_custom_message":
                            settings.AllowInternalUserCustomMessage = setting.BitValue;
                            break;
                        case "alert_trigger_view":
                            settings.AlertTriggerView = setting.BitValue;
                            break;

                        case "alert_trigger_add":
                            settings.AlertTriggerAdd = setting.BitValue;
                            break;
                        case "alert_trigger_edit":
                            settings.AlertTriggerEdit = setting.BitValue;
                            break;
                        case "ballot_status_view":
                            settings.BallotStatusView = setting.BitValue;
                            break;
                        case "ballot_status_add":
                            settings.BallotStatusAdd = setting.BitValue;
                            break;
                        case "ballot_status_edit":
                            settings.BallotStatusEdit = setting.BitValue;
                            break;
                        case "norbenor_logout_minutes":
                            // A null IntValue becomes 0. That happens for an empty value or a
                            // dataType other than Int, for example a numeric string stored as
                            // text.
                            settings.NorbeNorLogoutMinutes = setting.IntValue ?? 0;
                            break;
                        case "allow_upload_alert":
                            settings.AllowUploadAlert = setting.BitValue;
                            break;
                        case "allow_upload_ballot":
                            settings.AllowUploadBallot = setting.BitValue;
                            break;
                        case "allow_upload_election":
                            settings.AllowUploadElection = setting.BitValue;
                            break;
                        case "allow_upload_registrant":
                            settings.AllowUploadRegistrant = setting.BitValue;
                            break;
                        case "alert_trigger_templates_view":
                            settings.AlertTriggerTemplatesView = setting.BitValue;
                            break;
                        case "alert_trigger_templates_add":
                            settings.AlertTriggerTemplatesAdd = setting.BitValue;
                            break;
                        case "alert_trigger_templates_edit":
                            settings.AlertTriggerTemplatesEdit = setting.BitValue;
                            break;
                        case "text_alert_sending_start_time":
                            settings.TextAlertSendingStartTime = setting.VarcharValue;
                            break;
                        case "text_alert_sending_end_time":
                            settings.TextAlertSendingEndTime = setting.VarcharValue;
                            break;
                        case "text_alert_sending_time_zone":
                            settings.TextAlertSendingTimeZone = setting.VarcharValue;
                            break;
                        case "message_from_name":
                            settings.MessageFromName = setting.VarcharValue;
                            break;
                        case "allow_external_user_password_reset":
                            settings.AllowExternalUserPasswordReset = setting.BitValue;
                            break;
                        case "sms_text_alert_limit":
                            // A null IntValue falls back to 160. An Int setting of "320" gives
                            // 320, while an empty value or the same digits stored as text give
                            // 160.
                            settings.SmsMessageMaxLength = setting.IntValue ?? 160;
                            break;

                    }
                }
                return settings;
            }
            // An unsuccessful response gives a SystemSettings with all defaults, the same as a
            // response in which no names matched.
            return new SystemSettings();         
        }

    }
}
