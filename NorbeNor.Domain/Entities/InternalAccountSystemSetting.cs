/*
 * Defines a setting available to internal accounts within one system: its names, value type,
 * enabled and user-editable flags and the period it applies. Each account's own value is held in
 * the SystemInternalAccountSetting rows in the collection below.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class InternalAccountSystemSetting : IEntity
    {
        public InternalAccountSystemSetting()
        {
            SystemInternalAccountSetting = new List<SystemInternalAccountSetting>();
        }

        public int InternalAccountSystemSettingId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }
        public int FkInternalAccountSystemSettingSystemId { get; set; }
        public int? FkInternalAccountSystemSettingSystemValueTypeId { get; set; }
        public bool IsSettingEnabled { get; set; }
        public bool IsSettingUserEditable { get; set; }
        public int? TrackingId { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// Both bounds are non-nullable, so every row carries an explicit validity window.
        /// </summary>
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public virtual SystemTable FkInternalAccountSystemSettingSystem { get; set; } = null!;
        public virtual SystemValueType? FkInternalAccountSystemSettingSystemValueType { get; set; }
        public virtual ICollection<SystemInternalAccountSetting> SystemInternalAccountSetting { get; set; }
    }
}
