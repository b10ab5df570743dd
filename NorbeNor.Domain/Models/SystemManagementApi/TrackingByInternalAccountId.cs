/*
 * Same shape as TrackingByExternalAccountId, wrapped by TrackingByInternalAccountIdResponse.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi
{
    public class TrackingByInternalAccountId
    {
        public int id { get; set; }
        public int? internalAccountId { get; set; }
        public int? publicAccountId { get; set; }
    }
}
