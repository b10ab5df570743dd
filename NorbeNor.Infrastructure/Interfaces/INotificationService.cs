/*
 * Notification repository that also lists recent notifications, sends queued ones, and finds
 * notifications that still need verification.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Infrastructure.Interfaces;

public interface INotificationService : IRepository<Notification> {
    /// <summary>
    /// Passing null for accountOrgId leaves the organisation filter out of the call.
    /// </summary>
    Task<List<Notification>> GetAllAsync(int forLastDays, int? accountOrgId);
    Task SendQueuedAsync();
    Task<List<Notification>> GetNotificationsNeedingVerifiedAsync();

    /// <summary>
    /// The strategy is optional and defaults to null; the result holds one SendNotificationResponse
    /// per string key.
    /// </summary>
    Task<Dictionary<string, SendNotificationResponse>> SendAsync(Notification notification, ISendNotificationAllowedStrategy? sendNotificationAllowedStrategy = null);
}
