/*
 * Per-subscription row naming a public account's notification type and whether email, text and
 * call delivery are allowed.
 */
namespace NorbeNor.Domain.Models;

public class PublicAccountSubscriptionNotificationStatus
{
    public int PublicAccountId { get; set; }
    public int SubscriberId { get; set; }
    public int SubscriptionId { get; set; }
    public int NotificationTypeId { get; set; }
    public string NotificationTypeInternalName { get; set; }
    public bool CanEmail { get; set; }
    public bool CanText { get; set; }
    public bool CanCall { get; set; }
}
