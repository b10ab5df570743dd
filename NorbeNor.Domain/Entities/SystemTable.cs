/*
 * The root record for a system, with internal and public names, owning the settings, access
 * grants, menu items, permissions, roles and value categories that point to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    /// <summary>
    /// The class name differs from the table, so this attribute maps the class to the table named
    /// System.
    /// </summary>
    [Table("System")]
    public class SystemTable : IEntity
    {
        /// <summary>
        /// All nine collections start empty, so related rows can be added to a new system without
        /// null checks.
        /// </summary>
        public SystemTable()
        {
            InternalAccountSystemSetting = new List<InternalAccountSystemSetting>();
            PublicAccountSystemSetting = new List<PublicAccountSystemSetting>();
            SystemAccessInternalAccount = new List<SystemAccessInternalAccount>();
            SystemAccessPublicAccount = new List<SystemAccessPublicAccount>();
            SystemMenuItem = new List<SystemMenuItem>();
            SystemPermission = new List<SystemPermission>();
            SystemRole = new List<SystemRole>();
            SystemSetting = new List<SystemSetting>();
            SystemValueCategory = new List<SystemValueCategory>();
        }

        /// <summary>
        /// The key is named SystemId, matching the table name rather than the class name.
        /// </summary>
        public int SystemId { get; set; }
        public string? InternalName { get; set; }
        public string? PublicName { get; set; }
        public int? TrackingId { get; set; }

        public virtual ICollection<InternalAccountSystemSetting> InternalAccountSystemSetting { get; set; }
        public virtual ICollection<PublicAccountSystemSetting> PublicAccountSystemSetting { get; set; }
        public virtual ICollection<SystemAccessInternalAccount> SystemAccessInternalAccount { get; set; }
        public virtual ICollection<SystemAccessPublicAccount> SystemAccessPublicAccount { get; set; }
        public virtual ICollection<SystemMenuItem> SystemMenuItem { get; set; }
        public virtual ICollection<SystemPermission> SystemPermission { get; set; }
        public virtual ICollection<SystemRole> SystemRole { get; set; }
        public virtual ICollection<SystemSetting> SystemSetting { get; set; }
        public virtual ICollection<SystemValueCategory> SystemValueCategory { get; set; }
    }
}
