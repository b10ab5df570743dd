/*
 * Bulk-loads AlertDataLoad rows into the alert_data_load table through the base class, and reads
 * or deletes them by id or by file import.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class AlertDataLoadService : FileImportIdQueryableDataLoadServiceBase<AlertDataLoad>
{
	public AlertDataLoadService(NorbeNorContext context, IConfiguration configuration) : base(context, context.AlertDataLoad, configuration) { }

	/// <summary>
	/// Once explicit mappings exist, SqlBulkCopy copies only the mapped columns, so a property left
	/// out here is not written.
	/// </summary>
	protected override void AddSqlBulkCopyMappings(SqlBulkCopy sqlBulkCopy)
	{
		AddSqlBulkCopyMapping(sqlBulkCopy, "FileImportId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "VoterId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "CountyId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "AlertTrigger");
		AddSqlBulkCopyMapping(sqlBulkCopy, "UniqueIdentifier");
	}

	protected override IQueryable<AlertDataLoad> IdQuery(int id) => DbContext.AlertDataLoad.Where(x => x.AlertDataLoadId == id);

	/// <summary>
	/// A null fileImportId skips the filter and returns the whole table.
	/// </summary>
	protected override IQueryable<AlertDataLoad> FileImportIdQuery(int? fileImportId) => fileImportId.HasValue ? DbContext.AlertDataLoad.Where(x => x.FileImportId == fileImportId.Value) : DbContext.AlertDataLoad;
}
