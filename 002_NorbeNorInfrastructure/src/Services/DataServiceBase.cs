using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using NorbeNor.Domain.Common;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public abstract class DataServiceBase<T> : ServiceBase<T> where T : class, IEntity
{
	protected IConfiguration Configuration { get; }


	public DataServiceBase(NorbeNorContext context, Microsoft.EntityFrameworkCore.DbSet<T> dbSet, IConfiguration configuration) : base(context, dbSet)
	{
		Configuration = configuration;
	}

	protected async Task<SqlDataReader> ExecuteReaderAsync(string storedProcName)
	{
		// The reader holds the connection open; the caller must dispose the reader, and the
		// connection is not tied to it.
		var con = Configuration["NorbeNorConnectionString"] + ";MultipleActiveResultSets=true";
		SqlConnection sqlConnection = new(con);

		// The command uses the default CommandType, so the procedure name runs as a text batch
		// holding just that name.
		SqlCommand command = new(storedProcName, sqlConnection);

		await sqlConnection.OpenAsync();
		return await command.ExecuteReaderAsync();
	}

	public async Task AddManyAsync(IEnumerable<T> entities)
	{
		// Saves after each entity, so a failure midway leaves earlier entities persisted.
		foreach (var entity in entities)
		{
			await DbSet.AddAsync(entity);
			await DbContext.SaveChangesAsync();
		}
	}
}
