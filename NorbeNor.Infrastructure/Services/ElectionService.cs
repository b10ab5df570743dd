/*
 * Provides Entity Framework access to elections, looked up by id or by a set of external election
 * ids.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services;

public class ElectionService : ServiceBase<Election>, IElectionService
{
	public ElectionService(NorbeNorContext context) : base(context, context.Election) { }

	protected override IQueryable<Election> IdQuery(int id) => DbContext.Election.Where(x => x.ElectionId == id);

	/// <summary>
	/// Contains is translated to an IN list, so an empty list matches no elections.
	/// </summary>
	public Task<List<Election>> GetAllAsync(List<string> externalElectionIds) => DbContext.Election.Where(x => externalElectionIds.Contains(x.ExternalElectionId)).ToListAsync();
}
