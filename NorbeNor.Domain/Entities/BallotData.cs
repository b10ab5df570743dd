/*
 * One ballot status record for a public account in an election, carrying the status text and
 * reason, duplicate and prior-notification flags, and links to its file import and notification.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class BallotData : IEntity
    {
        public int BallotDataId { get; set; }
        public int FkBallotDataPublicAccountId { get; set; }
        public int FkBallotDataElectionId { get; set; }
        public int FkBallotDataBallotStatusId { get; set; }
        public int? FkBallotDataTrackingId { get; set; }
        public string? ExternalBallotId { get; set; }
        public string? Status { get; set; }
        public string? StatusReason { get; set; }
        public bool IsDuplicate { get; set; }
        public bool IsPriorNotification { get; set; }
        /// <summary>
        /// The notification and file import keys are both nullable, so a row may exist without
        /// either.
        /// </summary>
        public int? FkBallotDataNotificationId { get; set; }
        public int? FkBallotDataFileImportId { get; set; }

        public virtual FileImport? FkBallotDataFileImport { get; set; }
        public virtual Notification? FkBallotDataNotification { get; set; }
    }
}
