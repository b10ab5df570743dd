/*
 * Defines a setting that public accounts can hold within one system, with names, an optional value
 * type, enabled and user-editable flags and a validity window. Per-account values live in the
 * SystemPublicAccountSetting rows collected below.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class PublicAccountSystemSetting : IEntity
    {
        public PublicAccountSystemSetting()
        {
            SystemPublicAccountSetting = new List<SystemPublicAccountSetting>();
        }

        public int PublicAccountSystemSettingId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }
        public int FkPublicAccountSystemSettingSystemId { get; set; }
        /// <summary>
        /// Nullable, so a setting may have no declared value type.
        /// </summary>
        public int? FkPublicAccountSystemSettingSystemValueTypeId { get; set; }
        public bool IsSettingEnabled { get; set; }
        public bool IsSettingUserEditable { get; set; }
        public int? TrackingId { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public virtual SystemTable FkPublicAccountSystemSettingSystem { get; set; } = null!;
        public virtual SystemValueType? FkPublicAccountSystemSettingSystemValueType { get; set; }
        public virtual ICollection<SystemPublicAccountSetting> SystemPublicAccountSetting { get; set; }
    }
}
