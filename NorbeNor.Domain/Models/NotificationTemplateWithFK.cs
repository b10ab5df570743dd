/*
 * Notification template joined with its type, an optional ballot status and an optional alert
 * trigger, plus organization, tracking and validity dates.
 */
namespace NorbeNor.Domain.Models{

    public class NotificationTemplateWithFK
    {
        public int NotificationTemplateId { get; set; }
        public string TemplateText { get; set; }
        public string TemplateTextES { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsEnabled { get; set; }
        public int NotificationTypeId { get; set; }
        public string NotificationTypeInternalName { get; set; }
        /// <summary>
        /// The status fields are nullable because a template may have no ballot status.
        /// BallotStatusId, the two flags and StatusOrder can therefore all be null.
        /// </summary>
        public int? BallotStatusId { get; set; }
        public string InternalStatusName { get; set; }
        public string ExternalStatusName { get; set; }
        public string InternalStatusReason { get; set; }
        public string ExternalStatusReason { get; set; }
        public bool? IsStatusEnabled { get; set; }
        public bool? IsStatusSubscribable { get; set; }
        public int? StatusOrder { get; set; }
        /// <summary>
        /// The alert trigger is optional in the same way, and AlertTriggerId can be null.
        /// </summary>
        public int? AlertTriggerId { get; set; }
        public string AlertTriggerExternalName { get; set; }
        public int AccountOrgId { get; set; }
        public int? TrackingId { get; set; }
        public string AccountOrgInternalName { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
    }
}
