/*
 * Entity for a subscriber, tied to a public account id and a registrant id, holding its
 * notifications and subscriptions; both collections start as empty lists, so they are non-null on
 * a new instance.
 */
using System.Collections.Generic;

using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class Subscriber : IEntity
    {
        public int SubscriberId { get; set; }
        public int FkSubscriberIdPublicAccountId { get; set; }
        public int FkSubscriberIdRegistrantId { get; set; }
        public int? FkSubscriberTrackingId { get; set; }
        public virtual ICollection<Notification> Notification { get; set; } = new List<Notification>();
        public virtual ICollection<Subscription> Subscription { get; set; } = new List<Subscription>();
    }
}
