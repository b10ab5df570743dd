/*
 * Holds one public account's value for a setting defined in PublicAccountSystemSetting, in an int,
 * text or bit slot; only BitValue is non-nullable, so it defaults to false.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemPublicAccountSetting : IEntity
    {
        public int SystemPublicAccountSettingId { get; set; }
        public int FkSystemPublicAccountSettingPublicAccountSystemSettingId { get; set; }
        public int FkSystemPublicAccountSettingPublicAccountId { get; set; }
        public int? IntValue { get; set; }
        public string? VarcharValue { get; set; }
        public bool BitValue { get; set; }

        public virtual PublicAccount FkSystemPublicAccountSettingPublicAccount { get; set; } = null!;
        public virtual PublicAccountSystemSetting FkSystemPublicAccountSettingPublicAccountSystemSetting { get; set; } = null!;
    }
}
