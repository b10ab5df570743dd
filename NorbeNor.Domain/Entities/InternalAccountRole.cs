/*
 * A join row assigning a system role to an internal account, with created and modified dates and a
 * tracking id; the role link is optional, the account link required.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class InternalAccountRole : IEntity
    {
        public int InternalAccountRoleId { get; set; }
        public int FkInternalAccountRoleInternalAccountId { get; set; }
        public int? FkInternalAccountRoleSystemRoleId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public int TrackingId { get; set; }

        public virtual InternalAccount FkInternalAccountRoleInternalAccount { get; set; } = null!;
        public virtual SystemRole? FkInternalAccountRoleSystemRole { get; set; }
    }
}
