/*
 * Reads notification templates from the EF Core context and flattens each one, with its
 * notification type, optional ballot status and optional alert trigger, into a
 * NotificationTemplateWithFK. Each of these reads starts with an inner join on NotificationType,
 * so a template whose type id matches no row is left out. BallotStatus and AlertTrigger are then
 * left-joined through GroupJoin plus SelectMany with DefaultIfEmpty, which gives null for a
 * missing row. The static NewTemplate mapper turns each joined row into the flat model at the end
 * of the query.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services;

public class NotificationTemplateService : ServiceBase<NotificationTemplate>, INotificationTemplateService
{
    /// <summary>
    /// Hands the context and its NotificationTemplate set to the base class, so the base works on
    /// that table.
    /// </summary>
    public NotificationTemplateService(NorbeNorContext context) : base(context, context.NotificationTemplate)
    {
    }

    /// <summary>
    /// Builds an unexecuted query for the template whose NotificationTemplateId equals id; it
    /// yields no rows when none matches.
    /// </summary>
    protected override IQueryable<NotificationTemplate> IdQuery(int id)
    {
        return DbContext.NotificationTemplate.Where(x => x.NotificationTemplateId == id);
    }


    #region Mappings

    /// <summary>
    /// status and trigger may be null from the left joins, so every field taken from them is
    /// nullable; type must not be null.
    /// </summary>
    private static NotificationTemplateWithFK NewTemplate(NotificationTemplate template, NotificationType type, BallotStatus status, AlertTrigger trigger)
    {
        // Template-only values such as AccountOrgId come from template itself, while status and
        // trigger fields use ?. so a missing joined row gives nulls rather than an exception.
        return new NotificationTemplateWithFK()
        {
            NotificationTemplateId = template.NotificationTemplateId,
            TemplateText = template.TemplateText,
            TemplateTextES = template.TemplateTextES,
            Name = template.Name,
            Description = template.Description,
            IsEnabled = template.IsEnabled,
            NotificationTypeId = type.NotificationTypeId,
            NotificationTypeInternalName = type.InternalName,
            BallotStatusId = status?.BallotStatusId,
            InternalStatusName = status?.InternalStatusName,
            InternalStatusReason = status?.InternalStatusReason,
            ExternalStatusName = status?.ExternalStatusName,
            ExternalStatusReason = status?.ExternalStatusReason,
            IsStatusEnabled = status?.IsEnabled,
            IsStatusSubscribable = status?.IsSubscribable,
            StatusOrder = status?.StatusOrder,
            AccountOrgId = template.FkNotificationTemplateAccountOrgId,
            AlertTriggerId = trigger?.AlertTriggerId,
            AlertTriggerExternalName = trigger?.ExternalTriggerName
        };
    }

    public async Task<NotificationTemplateWithFK> GetWithFKAsync(int id)
    {
        // Same left-join shape as GetAllWithFKAsync, narrowed to one id; returns null when
        // the id or its notification type is not found.
        return await DbContext.NotificationTemplate.Where(nt => nt.NotificationTemplateId == id)
            .Join(DbContext.NotificationType,
                    nt => nt.FkNotificationTemplateNotificationTypeId, nty => nty.NotificationTypeId, (nt, nty) => new { nt, nty })
            .GroupJoin(DbContext.BallotStatus, h => h.nt.FkNotificationTemplateBallotStatusId, b => b.BallotStatusId, (h, bl) => new { h, bl })
            .SelectMany(h => h.bl.DefaultIfEmpty(),
            (h, bl) => new { h.h.nt, h.h.nty, b = bl })
            .GroupJoin(DbContext.AlertTrigger, h => h.nt.FkNotificationTemplateAlertTriggerId, at => at.AlertTriggerId, (h, atl) => new { h, atl })
            .SelectMany(h => h.atl.DefaultIfEmpty(),
            (h, atl) => new { h.h.nt, h.h.nty, h.h.b, at = atl })
            .Select(h => NewTemplate(h.nt, h.nty, h.b, h.at))
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Returns bare entities, but only templates whose type id matches a NotificationType row,
    /// because of the inner join; the BallotStatus left join keeps templates without a status, and
    /// the projection drops everything but nt.
    /// </summary>
    public override async Task<List<NotificationTemplate>> GetAllAsync()
    {
        return await DbContext.NotificationTemplate.Join(DbContext.NotificationType,
                    nt => nt.FkNotificationTemplateNotificationTypeId, nty => nty.NotificationTypeId, (nt, nty) => new { nt, nty })
                .GroupJoin(DbContext.BallotStatus, h => h.nt.FkNotificationTemplateBallotStatusId, b => b.BallotStatusId, (h, bl) => new { h, bl })
                .SelectMany(h => h.bl.DefaultIfEmpty(), (h, b) => h.h.nt)
                .ToListAsync();

    }

    /// <summary>
    /// Both parameters are optional filters: -1 for accountOrgId and null for the type name mean no
    /// filter.
    /// </summary>
    public async Task<List<NotificationTemplateWithFK>> GetAllWithFKAsync(int accountOrgId = -1, string notificationTypeInternalName = null)
    {
        var q = DbContext.NotificationTemplate.Join(DbContext.NotificationType,
                    nt => nt.FkNotificationTemplateNotificationTypeId, nty => nty.NotificationTypeId, (nt, nty) => new { nt, nty })
            .GroupJoin(DbContext.BallotStatus, h => h.nt.FkNotificationTemplateBallotStatusId, b => b.BallotStatusId, (h, bl) => new { h, bl })
            .SelectMany(h => h.bl.DefaultIfEmpty(),
            (h, bl) => new { h.h.nt, h.h.nty, b = bl })
            .GroupJoin(DbContext.AlertTrigger, h => h.nt.FkNotificationTemplateAlertTriggerId, at => at.AlertTriggerId, (h, atl) => new { h, atl })
            .SelectMany(h => h.atl.DefaultIfEmpty(),
            (h, atl) => new { h.h.nt, h.h.nty, h.h.b, at = atl });

        // filter or order
        if (notificationTypeInternalName != null)
        {
            // Compares the joined type's InternalName exactly, so only templates of that one type
            // stay.
            q = q.Where(h => h.nty.InternalName == notificationTypeInternalName);
        }

        // Example: accountOrgId 7 keeps only templates whose FkNotificationTemplateAccountOrgId is
        // 7 and leaves them unordered, while the default -1 keeps all accounts and sorts instead.
        if (accountOrgId != -1)
        {
            q = q.Where(h => h.nt.FkNotificationTemplateAccountOrgId == accountOrgId);
        }
        else
        {
            // Sorting on a bool puts false first, so disabled templates come before enabled ones.
            q = q.OrderBy(h => h.nt.IsEnabled);

        }

        // The filters are added before this projection, so they apply to the joined entities in
        // the database query rather than to the mapped objects.
        return await q.Select(h => NewTemplate(h.nt, h.nty, h.b, h.at)).ToListAsync();
    }

    #endregion
}
