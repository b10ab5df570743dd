/*
 * One setting value for a public account, carrying the setting's names and the value in int,
 * string or boolean form.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class ExternalUserSetting
    {
        public int id { get; set; }
        public int externalSettingId { get; set; }
        public string externalSettingInternalName { get; set; }
        public string externalSettingExternalName { get; set; }
        public int publicAccountId { get; set; }
        public int? intValue { get; set; }
        public string varcharValue { get; set; }
        public bool bitValue { get; set; }
    }
}
