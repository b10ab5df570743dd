/*
 * Flat row that links one ballot data record to a public account, notification, subscriber,
 * election, template and status, with two template text fields.
 */
namespace NorbeNor.Domain.Models
{
    public class BallotDataNotificationReturn
    {
        public int BallotDataId { get; set; }
        public int PublicAccountId { get; set; }
        public int NotificationId { get; set; }
        public int SubscriberId { get; set; }
        public int ElectionId { get; set; }
        public int NotificationTemplateId { get; set; }
        public int BallotStatusId { get; set; }
        public string? ExternalBallotId { get; set; }
        public string? TemplateText { get; set; }
        public string? TemplateTextES { get; set; }
    }
}
