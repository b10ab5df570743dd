/*
 * Pluggable check, passed to INotificationService.SendAsync, that decides whether a notification
 * may be sent now.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Services;

public interface ISendNotificationAllowedStrategy {
    Task<bool> CanSendNotificationNowAsync(Notification notification);
}
