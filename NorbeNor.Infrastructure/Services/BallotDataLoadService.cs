/*
 * Bulk-loads BallotDataLoad rows through the base class's SqlBulkCopy path, and reads or deletes
 * them by id or by file import. Seven properties are mapped to snake_case columns.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;

namespace NorbeNor.Infrastructure.Services;

public class BallotDataLoadService : FileImportIdQueryableDataLoadServiceBase<BallotDataLoad>
{
	public BallotDataLoadService(NorbeNorContext context, IConfiguration configuration) : base(context, context.BallotDataLoad, configuration) { }

	protected override void AddSqlBulkCopyMappings(SqlBulkCopy sqlBulkCopy)
	{ //need to match up - don't want to depend on the alignment of the column/property names
		// nameof gives BallotDataLoad, so rows go to ballot_data_load, the same name the base
		// derives from the type.
		sqlBulkCopy.DestinationTableName = nameof(BallotDataLoad).ToSnakeCase();
		AddSqlBulkCopyMapping(sqlBulkCopy, "FileImportId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "VoterId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "BallotId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "BallotStatus");
		AddSqlBulkCopyMapping(sqlBulkCopy, "BallotStatusReason");
		AddSqlBulkCopyMapping(sqlBulkCopy, "CountyId");
		AddSqlBulkCopyMapping(sqlBulkCopy, "ElectionId");
	}

	protected override IQueryable<BallotDataLoad> IdQuery(int id) => DbContext.BallotDataLoad.Where(x => x.BallotDataLoadId == id);

	/// <summary>
	/// A null fileImportId skips the filter and returns all rows.
	/// </summary>
	protected override IQueryable<BallotDataLoad> FileImportIdQuery(int? fileImportId) => fileImportId.HasValue ? DbContext.BallotDataLoad.Where(x => x.FileImportId == fileImportId.Value) : DbContext.BallotDataLoad;
}
