/*
 * Organization as the management API returns it. It matches AccountOrg's fields in camelCase, uses
 * id for AccountOrgId and has no tracking id.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class Organization
    {
        public int id { get; set; }
        public string internalName { get; set; }
        public string externalName { get; set; }
        public bool isCounty { get; set; }
        public bool isVendor { get; set; }
        public bool isState { get; set; }
        public int externalIdentifier { get; set; }
        public string formattedIdentifier { get; set; }
    }
}
