/*
 * One imported alert record for a public account, tied to the trigger that raised it, the file
 * import it came from and, once linked, a notification.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class AlertData : IEntity
    {
        public int AlertDataId { get; set; }
        public int FkAlertDataPublicAccountId { get; set; }
        public bool IsDuplicate { get; set; }
        public int FkAlertDataAlertTriggerId { get; set; }
        /// <summary>
        /// Null until a notification is linked; the trigger and import keys are non-nullable, so
        /// every row needs both.
        /// </summary>
        public int? FkAlertDataNotificationId { get; set; }
        public int FkAlertDataFileImportId { get; set; }
        public int? FkAlertDataTrackingId { get; set; }
        public string? ExternalUniqueIdentifier { get; set; }

        /// <summary>
        /// Required references start as null! only to silence nullable warnings, so they hold null
        /// until assigned or loaded.
        /// </summary>
        public virtual AlertTrigger FkAlertDataAlertTrigger { get; set; } = null!;
        public virtual FileImport FkAlertDataFileImport { get; set; } = null!;
        public virtual Notification? FkAlertDataNotification { get; set; }
    }
}
