/*
 * System setting as the management API returns it. The value is a string, with a numeric dataType
 * beside it and a text form of isEnabled.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{

    public class ApiSystemSetting
    {
        public int id { get; set; }
        public string internalName { get; set; }
        public string externalName { get; set; }
        public int systemId { get; set; }
        public string type { get; set; }
        public int dataType { get; set; }
        public string value { get; set; }
        public bool isEnabled { get; set; }
        public string isEnabledText { get; set; }
    }
}
