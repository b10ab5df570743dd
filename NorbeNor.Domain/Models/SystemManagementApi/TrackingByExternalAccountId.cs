/*
 * Tracking record with its id and optional internal and public account ids.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class TrackingByExternalAccountId
    {
        public int id { get; set; }
        public int? internalAccountId { get; set; }
        public int? publicAccountId { get; set; }
    }
}
