/*
 * Provides Entity Framework access to ballot statuses, looked up by id or listed with an optional
 * account organization filter.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class BallotStatusService : ServiceBase<BallotStatus>
{
	public BallotStatusService(NorbeNorContext context) : base(context, context.BallotStatus) { }

	protected override IQueryable<BallotStatus> IdQuery(int id) => DbContext.BallotStatus.Where(x => x.BallotStatusId == id);

    /// <summary>
    /// An accountOrgId of zero or less, such as the default of -1, turns the filter off.
    /// </summary>
    public Task<List<BallotStatus>> GetAllAsync(int accountOrgId = -1) => DbContext.BallotStatus
		.Where(x => accountOrgId <= 0 || x.FkBallotStatusAccountOrgId == accountOrgId)
		.ToListAsync();
    }
