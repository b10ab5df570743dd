using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/notification-template")]
public class NotificationTemplateController(INotificationTemplateService templates, NotificationTypeService notificationTypes, BallotStatusService ballotStatuses) : ControllerBase
{
    /// <summary>
    /// The templates of one notification type, each with the internal name of its organization.
    /// </summary>
    [HttpGet("get-all-with-fk")]
    public async Task<List<NotificationTemplateWithFK>> GetAllWithFk(string? notificationTypeInternalName, [FromServices] AccountOrgService accountOrgs)
    {
        var orgs = await accountOrgs.GetAllAsync();
        var list = await templates.GetAllWithFKAsync(-1, notificationTypeInternalName);
        list.ForEach(t => t.AccountOrgInternalName = orgs.FirstOrDefault(o => o.AccountOrgId == t.AccountOrgId)?.InternalName);
        return list;
    }

    [HttpPost("add")]
    public async Task<NotificationTemplate?> Add(NotificationTemplateWithFK template)
    {
        await SaveStatusOrderAsync(template);
        return await templates.AddAsync(await ToEntityAsync(template));
    }

    [HttpPost("update")]
    public async Task<NotificationTemplate?> Update(NotificationTemplateWithFK template)
    {
        await SaveStatusOrderAsync(template);
        return await templates.UpdateAsync(await ToEntityAsync(template));
    }

    [HttpDelete("delete/{id:int}")]
    public Task Delete(int id) => templates.DeleteAsync(id);

    /// <summary>
    /// A message template's priority is its ballot status's order, so the posted order is stored on that status.
    /// </summary>
    private async Task SaveStatusOrderAsync(NotificationTemplateWithFK template)
    {
        if (template.BallotStatusId is not int statusId || template.StatusOrder is not int order || await ballotStatuses.GetAsync(statusId) is not { } status)
            return;
        status.StatusOrder = order;
        await ballotStatuses.UpdateAsync(status);
    }

    /// <summary>
    /// The posted template as the entity, its notification type found by internal name; the form's
    /// optional Spanish text is stored empty when left out, as its column requires a value.
    /// </summary>
    private async Task<NotificationTemplate> ToEntityAsync(NotificationTemplateWithFK template) => new()
    {
        NotificationTemplateId = template.NotificationTemplateId,
        FkNotificationTemplateNotificationTypeId = (await notificationTypes.GetAsync(template.NotificationTypeInternalName)).NotificationTypeId,
        FkNotificationTemplateBallotStatusId = template.BallotStatusId,
        FkNotificationTemplateAccountOrgId = template.AccountOrgId,
        FkNotificationTemplateAlertTriggerId = template.AlertTriggerId,
        FkNotificationTemplateTrackingId = template.TrackingId,
        Name = template.Name,
        Description = template.Description,
        TemplateText = template.TemplateText,
        TemplateTextES = template.TemplateTextES ?? string.Empty,
        IsEnabled = template.IsEnabled
    };
}
