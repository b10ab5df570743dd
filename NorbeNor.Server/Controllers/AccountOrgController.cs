/*
 * Exposes one read endpoint that returns every organization from the organization service,
 * unfiltered.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/account-org")]
public class AccountOrgController(AccountOrgService accountOrgs) : ControllerBase
{
    [HttpGet("get-all")]
    public Task<List<AccountOrg>> GetAll() => accountOrgs.GetAllAsync();
}
