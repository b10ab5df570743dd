/*
 * Assigns a role to an internal account with created, modified and expiration dates; unlike
 * InternalAccountRole, the role is required and the tracking id is held as a string.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemUserRole : IEntity
    {
        public int SystemUserRoleId { get; set; }
        public int FkSystemUserRoleInternalAccountId { get; set; }
        public int FkSystemUserRoleSystemRoleId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string? TrackingId { get; set; }

        public virtual InternalAccount FkSystemUserRoleInternalAccount { get; set; } = null!;
        public virtual SystemRole FkSystemUserRoleSystemRole { get; set; } = null!;
    }
}
