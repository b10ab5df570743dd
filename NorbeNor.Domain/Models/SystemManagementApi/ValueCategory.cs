/*
 * Value category from the management API, tied to a system and a value type. The type and the
 * enabled flag are also given as text.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class ValueCategory
    {
        public int id { get; set; }
        public string internalName { get; set; }
        public string externalName { get; set; }
        public bool? isEnabled { get; set; }
        public int systemId { get; set; }
        public int valueTypeId { get; set; }
        public string valueTypeText { get; set; }
        public string valueTypeInternalText { get; set; }
        public string isEnabledText { get; set; }
    }
}
