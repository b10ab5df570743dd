/*
 * Ballot status row joined with its organization's internal name, plus navigation collections to
 * the notifications and templates tied to the status.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Domain.Models {
    public class BallotStatusWithFK {
        public int BallotStatusId { get; set; }
        public int FkBallotStatusAccountOrgId { get; set; }
        public string InternalStatusName { get; set; }
        public string ExternalStatusName { get; set; }
        public string InternalStatusReason { get; set; }
        public string ExternalStatusReason { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSubscribable { get; set; }
        /// <summary>
        /// Integer sort position, and nothing on this type checks that it is unique.
        /// </summary>
        public int StatusOrder { get; set; }
        //FK
        public string AccountOrgInternalName { get; set; }
        /// <summary>
        /// Both collections start as empty lists.
        /// </summary>
        public virtual ICollection<Notification> Notification { get; set; } = new List<Notification>();
        public virtual ICollection<NotificationTemplate> NotificationTemplate { get; set; } = new List<NotificationTemplate>();
    }

}
