/*
 * A join row granting one permission to one role, with created and modified dates and a required
 * tracking id; both links are required.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemRolePermission : IEntity
    {
        public int SystemRolePermissionId { get; set; }
        public int FkSystemRolePermissionSystemRoleId { get; set; }
        public int FkSystemRolePermissionSystemPermissionId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public int TrackingId { get; set; }

        public virtual SystemPermission FkSystemRolePermissionSystemPermission { get; set; } = null!;
        public virtual SystemRole FkSystemRolePermissionSystemRole { get; set; } = null!;
    }
}
