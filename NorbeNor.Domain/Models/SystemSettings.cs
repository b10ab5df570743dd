/*
 * System-wide configuration covering switches for notification channels, password and email flows,
 * alert trigger and ballot status screens, and uploads. It also holds messaging credentials, a
 * sending window and a logout time, along with a system id constant and three setting key names.
 */
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Enums;

namespace NorbeNor.Domain.Models;

public class SystemSettings
{
    /// <summary>
    /// Named system id constants, referenced as SystemSettings.Ids.NorbeNorSystem.
    /// </summary>
    public static class Ids
    {
        public const int NorbeNorSystem = 3;
    }
    /// <summary>
    /// Each key string is spelled the same as its constant. Changing a string changes the key that
    /// is looked up, but renaming a constant does not.
    /// </summary>
    public const string SmsStopKeywordId = "SmsStopKeywordId";
    public const string SmsStopMessageId = "SmsStopMessageId";
    public const string TextAlertSignupMessageId = "TextAlertSignupMessageId";
    /**
* Is dashboard notifications enabled in the system
*/
    public bool DashboardNotifications { get; set; }
    public bool EmailNotifications { get; set; }
    public bool SMSNotifications { get; set; }
    public bool PhoneCallNotifications { get; set; }
    public bool NotificationChatButton { get; set; }
    public bool LanguagePreferenceSelector { get; set; }
    /// <summary>
    /// Messaging credentials and the sender number are nullable and default to null.
    /// </summary>
    public string? TwilioAccountSid { get; set; }
    public string? TwilioAuthToken { get; set; }
    public string? TwilioPhoneNumber { get; set; }
    public string? SendGridApiKey { get; set; }
    /// <summary>
    /// Defaults to 160 when no value is assigned, while the other settings here default to false,
    /// zero or null.
    /// </summary>
    public int SmsMessageMaxLength { get; set; } = 160;
    public string? MessageFromName { get; set; }
    public SystemEnvironment Environment { get; set; }
    public bool AllowExternalUserPasswordReset { get; set; }
    public bool AllowExternalNotifications { get; set; }
    public bool AutoSubscribePublicUsers { get; set; }
    public bool AllowInternalUserPasswordReset { get; set; }
    public string? PasswordResetUrl { get; set; }
    public bool AllowInternalUserUpdateEmail { get; set; }
    public string? EmailUpdateUrl { get; set; }
    public bool AllowInternalUserResendNotification { get; set; }
    public bool AllowInternalUserCustomMessage { get; set; }
    public bool AlertTriggerView { get; set; }
    public bool AlertTriggerAdd { get; set; }
    public bool AlertTriggerEdit { get; set; }
    public bool BallotStatusView { get; set; }
    public bool BallotStatusAdd { get; set; }
    public bool BallotStatusEdit { get; set; }
    /// <summary>
    /// Defaults to zero if it is not set.
    /// </summary>
    public int NorbeNorLogoutMinutes { get; set; }
    public bool AllowUploadAlert { get; set; }
    public bool AllowUploadBallot { get; set; }
    public bool AllowUploadElection { get; set; }
    public bool AllowUploadRegistrant { get; set; }
    public bool AlertTriggerTemplatesView { get; set; }
    public bool AlertTriggerTemplatesAdd { get; set; }
    public bool AlertTriggerTemplatesEdit { get; set; }
    /// <summary>
    /// The sending window bounds and time zone are kept as raw strings and are not parsed or
    /// checked on this type.
    /// </summary>
    public string? TextAlertSendingStartTime { get; set; }
    public string? TextAlertSendingEndTime { get; set; }
    public string? TextAlertSendingTimeZone { get; set; }
}
