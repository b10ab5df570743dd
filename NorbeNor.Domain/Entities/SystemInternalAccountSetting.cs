/*
 * Stores one internal account's value for a setting defined in InternalAccountSystemSetting, in
 * separate int, text and bit slots; BitValue is non-nullable, so it reads false when unset.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemInternalAccountSetting : IEntity
    {
        public int SystemInternalAccountSettingId { get; set; }
        public int FkSystemInternalAccountSettingInternalAccountSystemSettingId { get; set; }
        public int FkSystemInternalAccountSettingInternalAccountId { get; set; }
        public int? IntValue { get; set; }
        public string? VarcharValue { get; set; }
        public bool BitValue { get; set; }

        public virtual InternalAccount FkSystemInternalAccountSettingInternalAccount { get; set; } = null!;
        public virtual InternalAccountSystemSetting FkSystemInternalAccountSettingInternalAccountSystemSetting { get; set; } = null!;
    }
}
