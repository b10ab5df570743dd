/*
 * NotificationTemplate repository with queries that return templates together with their
 * foreign-key data.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Infrastructure.Interfaces;

public interface INotificationTemplateService : IRepository<NotificationTemplate> {
    /// <summary>
    /// Filters templates by organisation id and by notification type internal name.
    /// </summary>
    Task<List<NotificationTemplateWithFK>> GetAllWithFKAsync(int accountOrgId, string notificationTypeInternalName);
    Task<NotificationTemplateWithFK> GetWithFKAsync(int id);
}
