/*
 * A named alert trigger owned by an account organisation, with flags for whether it is enabled and
 * whether users may subscribe to it, plus the alert data and notifications that reference it.
 */
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class AlertTrigger : IEntity
    {
        /// <summary>
        /// Both collections start empty, so related rows can be added to a new trigger without null
        /// checks.
        /// </summary>
        public AlertTrigger()
        {
            AlertData = new List<AlertData>();
            Notification = new List<Notification>();
        }

        public int AlertTriggerId { get; set; }
        public int FkAlertTriggerAccountOrgId { get; set; }
        public int? FkAlertTriggerTrackingId { get; set; }
        public string? InternalTriggerName { get; set; }
        public string? ExternalTriggerName { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSubscribable { get; set; }

        public virtual ICollection<AlertData> AlertData { get; set; }
        public virtual ICollection<Notification> Notification { get; set; }
    }
}
