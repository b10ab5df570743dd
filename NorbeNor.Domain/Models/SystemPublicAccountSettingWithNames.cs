/*
 * Public account setting value joined with the setting's internal and external names. The value is
 * stored as int, string or boolean, with navigation to the account and to the setting definition.
 */
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Enums;

namespace NorbeNor.Domain.Models
{
    public class SystemPublicAccountSettingWithNames
    {
        public int SystemPublicAccountSettingId { get; set; }
        /// <summary>
        /// Points at the setting definition, while FkSystemPublicAccountSettingPublicAccountId
        /// below points at the account.
        /// </summary>
        public int FkSystemPublicAccountSettingPublicAccountSystemSettingId { get; set; }
        public string InternalName { get; set; }
        public string ExternalName { get; set; }
        public int FkSystemPublicAccountSettingPublicAccountId { get; set; }
        public int? IntValue { get; set; }
        public string VarcharValue { get; set; }
        public bool BitValue { get; set; }
        //FK
        public virtual PublicAccount FkSystemPublicAccountSettingPublicAccount { get; set; }
        public virtual PublicAccountSystemSetting FkSystemPublicAccountSettingPublicAccountSystemSetting { get; set; }
    }
}
