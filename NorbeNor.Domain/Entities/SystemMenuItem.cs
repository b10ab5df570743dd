/*
 * A menu entry within a system, with display names, URL path, icon and tooltip, an optional
 * permission and an optional parent item, so entries form a tree through the self reference.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemMenuItem : IEntity
    {
        public SystemMenuItem()
        {
            // Holds the items whose parent key points at this one; it starts empty, so leaf items
            // need no null checks.
            InverseFkSystemMenuItemSystemMenuItemIdParentNavigation = new List<SystemMenuItem>();
        }

        public int SystemMenuItemId { get; set; }
        public int FkSystemMenuItemSystemId { get; set; }
        public string? InternalDisplayName { get; set; }
        public string? ExternalDisplayName { get; set; }
        /// <summary>
        /// A null value means the item has no parent item.
        /// </summary>
        public int? FkSystemMenuItemSystemMenuItemIdParent { get; set; }
        public int? FkSystemMenuItemSystemPermissionId { get; set; }
        public string? UrlPathLocation { get; set; }
        public string? Icon { get; set; }
        public string? Tooltip { get; set; }
        public int? TrackingId { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public virtual SystemTable FkSystemMenuItemSystem { get; set; } = null!;
        public virtual SystemMenuItem? FkSystemMenuItemSystemMenuItemIdParentNavigation { get; set; }
        public virtual SystemPermission? FkSystemMenuItemSystemPermission { get; set; }
        public virtual ICollection<SystemMenuItem> InverseFkSystemMenuItemSystemMenuItemIdParentNavigation { get; set; }
    }
}
