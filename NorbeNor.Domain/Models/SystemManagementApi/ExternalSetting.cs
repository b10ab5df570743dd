/*
 * External setting definition from the management API. It has a type id and name, enabled and
 * user-editable flags that are each also given as text, and an optional tracking id and modified
 * date.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class ExternalSetting
    {
        public int id { get; set; }
        public string internalName { get; set; }
        public string externalName { get; set; }
        public int systemId { get; set; }
        public int typeId { get; set; }
        public string typeName { get; set; }
        public bool isEnabled { get; set; }
        public bool isUserEditable { get; set; }
        public int? trackingId { get; set; }
        public DateTime? modifiedDate { get; set; }
        public string isEnabledText { get; set; }
        public string isUserEditableText { get; set; }
    }
}
