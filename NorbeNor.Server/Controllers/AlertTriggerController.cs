/*
 * Serves alert triggers over HTTP. List, add, update and delete pass straight to the trigger
 * service, and one list joins each trigger to the internal name of its organization.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/alert-trigger")]
public class AlertTriggerController(AlertTriggerService alertTriggers) : ControllerBase
{
    [HttpGet("get-all")]
    public Task<List<AlertTrigger>> GetAll() => alertTriggers.GetAllAsync();

    /// <summary>
    /// Every trigger with the internal name of its organization.
    /// </summary>
    [HttpGet("get-all-with-fk")]
    public async Task<List<AlertTriggerWithFk>> GetAllWithFk([FromServices] AccountOrgService accountOrgs)
    {
        // All organizations are loaded once and each trigger is matched against them in memory. A
        // trigger whose organization id matches none is still returned, with a null organization
        // name.
        var orgs = await accountOrgs.GetAllAsync();
        return (await alertTriggers.GetAllAsync()).Select(t => new AlertTriggerWithFk
        {
            AlertTriggerId = t.AlertTriggerId,
            FkAlertTriggerAccountOrgId = t.FkAlertTriggerAccountOrgId,
            InternalTriggerName = t.InternalTriggerName,
            ExternalTriggerName = t.ExternalTriggerName,
            IsEnabled = t.IsEnabled,
            IsSubscribable = t.IsSubscribable,
            AccountOrgInternalName = orgs.FirstOrDefault(o => o.AccountOrgId == t.FkAlertTriggerAccountOrgId)?.InternalName
        }).ToList();
    }

    [HttpPost("add")]
    public Task<AlertTrigger> Add(AlertTrigger alertTrigger) => alertTriggers.AddAsync(alertTrigger);

    /// <summary>
    /// Update goes through POST on its own route rather than PUT, and returns whatever the service
    /// returns after saving.
    /// </summary>
    [HttpPost("update")]
    public Task<AlertTrigger> Update(AlertTrigger alertTrigger) => alertTriggers.UpdateAsync(alertTrigger);

    [HttpDelete("delete/{id:int}")]
    public Task Delete(int id) => alertTriggers.DeleteAsync(id);
}
