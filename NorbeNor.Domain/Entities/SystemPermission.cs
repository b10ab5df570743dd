/*
 * A named permission within one system, with created, modified and validity dates, linked to the
 * menu items that reference it and to roles through SystemRolePermission rows.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemPermission : IEntity
    {
        public SystemPermission()
        {
            // Both collections start empty, so a new permission can take related rows without null
            // checks.
            SystemMenuItem = new List<SystemMenuItem>();
            SystemRolePermission = new List<SystemRolePermission>();
        }

        public int SystemPermissionId { get; set; }
        public string PermissionName { get; set; } = null!;
        public int FkSystemPermissionSystemId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public int? TrackingId { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public virtual SystemTable FkSystemPermissionSystem { get; set; } = null!;
        public virtual ICollection<SystemMenuItem> SystemMenuItem { get; set; }
        public virtual ICollection<SystemRolePermission> SystemRolePermission { get; set; }
    }
}
