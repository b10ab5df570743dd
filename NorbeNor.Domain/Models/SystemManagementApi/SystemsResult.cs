/*
 * System entry with an id, an internal name and a public name.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{

    public class SystemsResult
    {
        public int id { get; set; }
        public string name { get; set; }
        public string publicName { get; set; }
    }
}
