/*
 * Permission entry with an id and a name, listed by PermissionsResponse.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class PermissionResult
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
