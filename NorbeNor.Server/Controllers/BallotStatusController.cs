/*
 * Serves ballot statuses over HTTP. List, add, update and delete go straight to the status
 * service, and one list adds each status's organization internal name.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/ballot-status")]
public class BallotStatusController(BallotStatusService ballotStatuses) : ControllerBase
{
    [HttpGet("get-all")]
    public Task<List<BallotStatus>> GetAll() => ballotStatuses.GetAllAsync();

    /// <summary>
    /// Every ballot status with the internal name of its organization.
    /// </summary>
    [HttpGet("get-all-with-fk")]
    public async Task<List<BallotStatusWithFK>> GetAllWithFk([FromServices] AccountOrgService accountOrgs)
    {
        // All organizations are fetched once and matched per status in memory. A status whose
        // organization id has no match keeps its place in the list, with a null organization name.
        var orgs = await accountOrgs.GetAllAsync();
        // StatusOrder is copied as stored, and the list keeps the service's order; nothing here
        // sorts by that field.
        return (await ballotStatuses.GetAllAsync()).Select(b => new BallotStatusWithFK
        {
            BallotStatusId = b.BallotStatusId,
            FkBallotStatusAccountOrgId = b.FkBallotStatusAccountOrgId,
            InternalStatusName = b.InternalStatusName,
            ExternalStatusName = b.ExternalStatusName,
            InternalStatusReason = b.InternalStatusReason,
            ExternalStatusReason = b.ExternalStatusReason,
            IsEnabled = b.IsEnabled,
            IsSubscribable = b.IsSubscribable,
            StatusOrder = b.StatusOrder,
            AccountOrgInternalName = orgs.FirstOrDefault(o => o.AccountOrgId == b.FkBallotStatusAccountOrgId)?.InternalName
        }).ToList();
    }

    [HttpPost("add")]
    public Task<BallotStatus> Add(BallotStatus ballotStatus) => ballotStatuses.AddAsync(ballotStatus);

    [HttpPost("update")]
    public Task<BallotStatus> Update(BallotStatus ballotStatus) => ballotStatuses.UpdateAsync(ballotStatus);

    [HttpDelete("delete/{id:int}")]
    public Task Delete(int id) => ballotStatuses.DeleteAsync(id);
}
