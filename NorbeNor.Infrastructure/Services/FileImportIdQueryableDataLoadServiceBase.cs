/*
 * Adds Entity Framework reads and deletes on top of the bulk-load base, filtered by file import
 * through the subclass's FileImportIdQuery.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public abstract class FileImportIdQueryableDataLoadServiceBase<T> : DataLoadServiceBase<T> where T : class
{
	protected abstract IQueryable<T> IdQuery(int id);
	protected abstract IQueryable<T> FileImportIdQuery(int? fileImportId);
	protected NorbeNorContext DbContext { get; }
	private DbSet<T> DbSet { get; }

	public FileImportIdQueryableDataLoadServiceBase(NorbeNorContext dbContext, DbSet<T> dbSet, IConfiguration configuration) : base(configuration)
	{
		DbContext = dbContext;
		DbSet = dbSet;
	}

	public Task<List<T>> GetAllAsync(int? fileImportId) => FileImportIdQuery(fileImportId).ToListAsync();

	public async Task DeleteAllAsync(int fileImportId)
	{
		// Matching rows are first loaded into the context, then removed and deleted in a single
		// SaveChangesAsync call.
		DbSet.RemoveRange(await FileImportIdQuery(fileImportId).ToListAsync());
		await DbContext.SaveChangesAsync();
	}
}
