/*
 * A tracking record linked to an internal account, a public account, both or neither, since each
 * key is nullable.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemTracking : IEntity
    {
        public int SystemTrackingId { get; set; }
        public int? FkSystemTrackingInternalAccountId { get; set; }
        public int? FkSystemTrackingPublicAccountId { get; set; }

        public virtual InternalAccount? FkSystemTrackingInternalAccount { get; set; }
        public virtual PublicAccount? FkSystemTrackingPublicAccount { get; set; }
    }
}
