/*
 * A named role, optionally tied to one system, with status and default flags, a creator id and
 * dates. It reaches accounts through InternalAccountRole and SystemUserRole rows and permissions
 * through SystemRolePermission rows.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemRole : IEntity
    {
        public SystemRole()
        {
            InternalAccountRole = new List<InternalAccountRole>();
            SystemRolePermission = new List<SystemRolePermission>();
            SystemUserRole = new List<SystemUserRole>();
        }

        public int SystemRoleId { get; set; }
        public string RoleName { get; set; } = null!;
        public int? FkSystemRoleSystemId { get; set; }
        public bool IsRoleStatus { get; set; }
        public bool IsDefaultRole { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// A plain integer with no navigation, so the creator is not loaded with the role.
        /// </summary>
        public int CreatedBy { get; set; }
        public int? TrackingId { get; set; }

        public virtual SystemTable? FkSystemRoleSystem { get; set; }
        public virtual ICollection<InternalAccountRole> InternalAccountRole { get; set; }
        public virtual ICollection<SystemRolePermission> SystemRolePermission { get; set; }
        public virtual ICollection<SystemUserRole> SystemUserRole { get; set; }
    }
}
