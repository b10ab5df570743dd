/*
 * Serves staff accounts. One endpoint merges a staff user with the fields of the matching
 * organization, and the others pass login and menu lookups straight to the account service.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Models.SystemManagement;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/internal-account")]
public class InternalAccountController(IInternalAccountService internalAccounts) : ControllerBase
{
    /// <summary>
    /// The staff user with his organization's fields; the token is not checked here.
    /// </summary>
    [HttpGet("get-with-account-org")]
    public async Task<ActionResult<InternalAccountWithAccountOrg>> GetWithAccountOrg(int id, string? token, [FromServices] AccountOrgService accountOrgs)
    {
        var user = await internalAccounts.GetInternalUserAsync(id);
        if (user is null)
            return NotFound();

        // All organizations are loaded and matched in memory. With no match, the external
        // identifier falls back to 0, the internal name to the organization name on the user, and
        // the formatted identifier and external name stay null.
        var org = (await accountOrgs.GetAllAsync()).FirstOrDefault(o => o.AccountOrgId == user.OrganizationId);
        return new InternalAccountWithAccountOrg
        {
            InternalAccountId = user.Id,
            FirstName = user.FirstName,
            LastName = user.LastName,
            Login = user.Login,
            AccountOrgId = user.OrganizationId,
            ExternalIdentifier = org?.ExternalIdentifier ?? 0,
            FormattedIdentifier = org?.FormattedIdentifier,
            InternalName = org?.InternalName ?? user.OrganizationName,
            ExternalName = org?.ExternalName,
            IsCounty = user.IsCounty,
            IsVendor = user.IsVendorOrganization,
            IsState = user.IsState,
            LoginUrl = user.LoginUrl
        };
    }

    /// <summary>
    /// The login looked up is whatever the route segment named email holds.
    /// </summary>
    [HttpGet("get-by-login/{email}")]
    public Task<InternalAccount> GetByLogin(string email) => internalAccounts.GetByLoginAsync(email);

    [HttpGet("get-menu-items")]
    public Task<GetMenuItemResult> GetMenuItems(int userId) => internalAccounts.GetMenuItemsAsync(userId);
}
