/*
 * Holds string constants that must equal internal names stored in the database for the system, its
 * settings, its notification types and its permissions.
 */
namespace NorbeNor.Infrastructure;

public static class DatabaseValues {
    public const string NorbeNorSystemInternalName = "NorbeNor";

    // settings
    public const string PhoneNumberSystemSettingInternalName = "phone_number";
    public const string LanguageSystemSettingInternalName = "language";

    public const string SmsVerifiedPublicAccountSystemSettingInternalName = "text_verified";
    public const string SmsEnabledPublicAccountSystemSettingInternalName = "text_notifications_enabled";
    /// <summary>
    /// This has the same value as LanguageSystemSettingInternalName but is looked up among
    /// public-account settings.
    /// </summary>
    public const string LanguagePublicAccountSystemSettingInternalName = "language";

    // Notification Types
    public const string AlertTriggerNotificationTypeInternalName = "Voter Registration Alerts";
    public const string BallotStatusNotificationTypeInternalName = "Ballot Status";

    /// <summary>
    /// Permission names, matched as exact strings.
    /// </summary>
    public static class Permissions {
        public const string SubscriberPreferencesView = "Subscriber Preferences - View";
        public const string SubscriberPreferencesEdit = "Subscriber Preferences - Edit";
    }
}
