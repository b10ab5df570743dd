/*
 * Public account as the management API returns it, with login state, verification, dates, and
 * optional organization, registrant and tracking ids.
 */
namespace NorbeNor.Domain.Models.SystemManagementApi;

public class ExternalUser
{
    public int publicAccountId { get; set; }
    public string firstName { get; set; }
    public string lastName { get; set; }
    public string login { get; set; }
    public bool isAccountDisabled { get; set; }
    public bool isVerified { get; set; }
    public DateTime lastLogin { get; set; }
    public DateTime createdDatetime { get; set; }
    public int? accountOrgId { get; set; }
    public int? registrantId { get; set; }
    public int? trackingId { get; set; }
}
