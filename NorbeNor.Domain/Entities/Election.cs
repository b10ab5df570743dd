/*
 * An election identified by an external id and a name, with its notifications; both strings are
 * required and must be assigned, since null! only silences nullable warnings.
 */
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class Election : IEntity
    {
        public Election()
        {
            Notification = new List<Notification>();
        }

        public int ElectionId { get; set; }
        public string ExternalElectionId { get; set; } = null!;
        public string ElectionName { get; set; } = null!;
        public int? FkElectionTrackingId { get; set; }

        public virtual ICollection<Notification> Notification { get; set; }
    }
}
