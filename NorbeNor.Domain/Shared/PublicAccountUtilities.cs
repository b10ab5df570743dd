using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Shared;

/// <summary>
/// Reads a public account's settings, by their internal names, into what the voter's pages use.
/// </summary>
public static class PublicAccountUtilities
{
    /// <summary>
    /// For each notification type, whether the account may be e-mailed, texted or called: the
    /// system allows the channel, the account has it switched on (a phone channel also verified)
    /// and the account's subscription to the type asks for it.
    /// </summary>
    public static IEnumerable<PublicAccountSubscriptionNotificationStatus> SetNotificationStatusByType(int publicAccountId, SystemSettings systemSettings,
        List<SystemPublicAccountSettingWithNames> accountSettings, List<NotificationType> notificationTypes, List<Subscription> subscriptions)
    {
        var preferences = accountSettings.SetPreferencesByAccountSettingsList();
        var canText = systemSettings.SMSNotifications && preferences.phoneNotification && preferences.textVerified && preferences.textNotification;
        var canCall = systemSettings.PhoneCallNotifications && preferences.phoneNotification && preferences.callVerified && preferences.callNotification;

        return notificationTypes.Select(type =>
        {
            var subscription = subscriptions.FirstOrDefault(s => s.FkSubscriptionNotificationTypeId == type.NotificationTypeId);
            return new PublicAccountSubscriptionNotificationStatus
            {
                PublicAccountId = publicAccountId,
                SubscriberId = subscription?.FkSubscriptionSubscriberId ?? 0,
                SubscriptionId = subscription?.SubscriptionId ?? 0,
                NotificationTypeId = type.NotificationTypeId,
                NotificationTypeInternalName = type.InternalName,
                CanEmail = systemSettings.EmailNotifications && preferences.emailNotification && subscription?.IsSendEmail == true,
                CanText = canText && subscription?.IsSendText == true,
                CanCall = canCall && subscription?.IsCallPhone == true
            };
        }).ToList();
    }

    /// <summary>
    /// The account's settings as PreferenceSettings; a setting that is missing keeps its default,
    /// and an empty phone number reads as none.
    /// </summary>
    public static PreferenceSettings SetPreferencesByAccountSettingsList(this List<SystemPublicAccountSettingWithNames> accountSettings)
    {
        var preferences = new PreferenceSettings();
        foreach (var setting in accountSettings)
        {
            switch (setting.InternalName)
            {
                case "language":
                    preferences.preferredLanguage = setting.VarcharValue;
                    break;
                case "email_notifications_enabled":
                    preferences.emailNotification = setting.BitValue;
                    break;
                case "text_call_notifications_enabled":
                    preferences.phoneNotification = setting.BitValue;
                    break;
                case "phone_number":
                    preferences.phoneNumber = string.IsNullOrEmpty(setting.VarcharValue) ? null : setting.VarcharValue;
                    break;
                case "text_verified":
                    preferences.textVerified = setting.BitValue;
                    break;
                case "text_notifications_enabled":
                    preferences.textNotification = setting.BitValue;
                    break;
                case "call_verified":
                    preferences.callVerified = setting.BitValue;
                    break;
                case "call_notifications_enabled":
                    preferences.callNotification = setting.BitValue;
                    break;
            }
        }
        return preferences;
    }
}
