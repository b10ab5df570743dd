/*
 * Result wrapper for one internal user lookup. InternalUserResult combines account fields with
 * organization fields such as its name and its vendor, county and state flags. Nullable members
 * default to null and flags to false.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class GetInternalUserResult
{
    /// <summary>
    /// Data and Messages start null despite null!, so a consumer reading them from an unpopulated
    /// result gets null.
    /// </summary>
    public InternalUserResult Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;

    public class InternalUserResult
    {
        public int Id { get; set; } = 0;
        public string? FirstName { get; set; } = null;
        public string? LastName { get; set; } = null;
        public bool IsMfaEnabled { get; set; } = false;
        public string? Email { get; set; } = null;
        public int OrganizationId { get; set; } = 0;
        public string? ApiKey { get; set; } = null;
        public string? OrganizationName { get; set; } = null;
        public bool IsVendorOrganization { get; set; } = false;
        public bool IsAccountDisabled { get; set; } = false;
        /// <summary>
        /// Null means no date was supplied.
        /// </summary>
        public DateTime? PasswordExiredDate { get; set; } = null;
        public bool IsCounty { get; set; } = false;
        public bool IsState { get; set; } = false;
        public string? LoginUrl { get; set; } = null;
        public string? Login { get; set; } = null;
    }
}
