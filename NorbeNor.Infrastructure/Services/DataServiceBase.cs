using System.Data;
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
		// The reader holds the connection open and closes it when the caller disposes the reader;
		// if the command fails, the connection is disposed here.
		var con = Configuration["NorbeNorConnectionString"] + ";MultipleActiveResultSets=true";
		SqlConnection sqlConnection = new(con);

		// The command uses the default CommandType, so the procedure name runs as a text batch
		// holding just that name.
		using SqlCommand command = new(storedProcName, sqlConnection);

		try
		{
			await sqlConnection.OpenAsync();
			return await command.ExecuteReaderAsync(CommandBehavior.CloseConnection);
		}
		catch
		{
			sqlConnection.Dispose();
			throw;
		}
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
