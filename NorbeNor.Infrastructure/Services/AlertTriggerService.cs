/*
 * Provides Entity Framework access to alert triggers, looked up by id or listed with an optional
 * account organization filter.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class AlertTriggerService : ServiceBase<AlertTrigger>
{
	public AlertTriggerService(NorbeNorContext context) : base(context, context.AlertTrigger) { }

	protected override IQueryable<AlertTrigger> IdQuery(int id) => DbContext.AlertTrigger.Where(x => x.AlertTriggerId == id);

    /// <summary>
    /// Any accountOrgId of zero or less, including the default of -1, returns every trigger.
    /// </summary>
    public Task<List<AlertTrigger>> GetAllAsync(int accountOrgId = -1) => DbContext.AlertTrigger.Where(x => accountOrgId <= 0 || x.FkAlertTriggerAccountOrgId == accountOrgId).ToListAsync();
}
