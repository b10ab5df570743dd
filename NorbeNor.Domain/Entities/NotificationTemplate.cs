/*
 * Entity for a notification template, keyed by NotificationTemplateId. It references a
 * notification type and account org, and optionally a ballot status, alert trigger and tracking
 * id. It holds two template texts, a name, an optional description and an enabled flag, plus
 * navigations to its type, ballot status and notifications.
 */
using System.Collections.Generic;

using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class NotificationTemplate : IEntity
    {
        public int NotificationTemplateId { get; set; }
        public int FkNotificationTemplateNotificationTypeId { get; set; }
        /// <summary>
        /// Nullable, so a template may have no ballot status, in which case the
        /// FkNotificationTemplateBallotStatus navigation has nothing to point to.
        /// </summary>
        public int? FkNotificationTemplateBallotStatusId { get; set; }
        public int FkNotificationTemplateAccountOrgId { get; set; }
        public int? FkNotificationTemplateAlertTriggerId { get; set; }
        public int? FkNotificationTemplateTrackingId { get; set; }
        public string TemplateText { get; set; }
        public string TemplateTextES { get; set; }
        public string Name { get; set; }
        public string? Description { get; set; }
        public bool IsEnabled { get; set; }
        public virtual BallotStatus FkNotificationTemplateBallotStatus { get; set; }
        public virtual NotificationType FkNotificationTemplateNotificationType { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new template can take notifications without a null check.
        /// </summary>
        public virtual ICollection<Notification> Notification { get; set; } = new List<Notification>();
    }
}
