/*
 * System value from the management API, holding an int, string or nullable boolean value and an
 * optional enabled flag.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class SystemValue
    {
        public int id { get; set; }
        public string internalName { get; set; }
        public string externalName { get; set; }
        public int? intValue { get; set; }
        public string varcharValue { get; set; }
        public bool? bitValue { get; set; }
        public bool? isValueEnabled { get; set; }
    }
}
