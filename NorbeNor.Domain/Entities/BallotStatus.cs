/*
 * A ballot status defined by an account organisation, with internal and external names and
 * reasons, enabled and subscribable flags, an integer StatusOrder, and the notifications and
 * templates that use it.
 */
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class BallotStatus : IEntity
    {
        public BallotStatus()
        {
            Notification = new List<Notification>();
            NotificationTemplate = new List<NotificationTemplate>();
        }

        public int BallotStatusId { get; set; }
        public int FkBallotStatusAccountOrgId { get; set; }
        public int? FkBallotStatusTrackingId { get; set; }
        /// <summary>
        /// The only required text; it must be assigned, since the null! initializer only silences
        /// the compiler warning.
        /// </summary>
        public string InternalStatusName { get; set; } = null!;
        public string? ExternalStatusName { get; set; }
        public string? InternalStatusReason { get; set; }
        public string? ExternalStatusReason { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSubscribable { get; set; }
        public int StatusOrder { get; set; }

        public virtual ICollection<Notification> Notification { get; set; }
        public virtual ICollection<NotificationTemplate> NotificationTemplate { get; set; }
    }
}
