/*
 * A system-wide setting with names, an int, text or bit value, an enabled flag and a validity
 * window; unlike the account settings it holds its value directly.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemSetting : IEntity
    {
        public int SystemSettingId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }
        public int FkSystemSettingSystemId { get; set; }
        public int? IntValue { get; set; }
        public string? VarcharValue { get; set; }
        public bool BitValue { get; set; }
        public bool IsSettingEnabled { get; set; }
        public int? TrackingId { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }

        public virtual SystemTable FkSystemSettingSystem { get; set; } = null!;
    }
}
