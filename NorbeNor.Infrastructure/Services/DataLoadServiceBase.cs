/*
 * Bulk-inserts a collection of T into SQL Server. AddManyAsync builds a DataTable with one column
 * per property and opens a connection from the NorbeNorConnectionString setting. SqlBulkCopy then
 * writes the rows into T's name in snake_case, using the column mappings each subclass supplies.
 * Any failure is rethrown as an InvalidOperationException, so the method never returns false.
 */
using Microsoft.Extensions.Configuration;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

namespace NorbeNor.Infrastructure.Services;

public abstract class DataLoadServiceBase<T>
{
	private readonly IConfiguration _configuration;

	public DataLoadServiceBase(IConfiguration configuration)
	{
		_configuration = configuration;
	}

	protected void AddSqlBulkCopyMapping(SqlBulkCopy sqlBulkCopy, string propertyName)
	{
		// The source is the DataTable column named after the property, and the destination is its
		// snake_case form, so CountyId maps to county_id.
		sqlBulkCopy.ColumnMappings.Add(propertyName, propertyName.ToSnakeCase());
	}

	protected abstract void AddSqlBulkCopyMappings(SqlBulkCopy sqlBulkCopy);

	public async Task<bool> AddManyAsync(IEnumerable<T> data)
	{
		try
		{
			var dataTable = ConvertToDataTable(data.ToList());
			var conString = _configuration["NorbeNorConnectionString"] + ";MultipleActiveResultSets=true";

			using SqlConnection dbConnection = new SqlConnection(conString);

			dbConnection.Open();
			using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(dbConnection);
			// Rows are sent in batches of 50000, with a timeout of 24000 seconds.
			sqlBulkCopy.BatchSize = 50000;
			sqlBulkCopy.BulkCopyTimeout = 24000;
			sqlBulkCopy.DestinationTableName = typeof(T).Name.ToSnakeCase();
			AddSqlBulkCopyMappings(sqlBulkCopy);
			await sqlBulkCopy.WriteToServerAsync(dataTable);
		}
		catch (Exception ex)
		{
			throw Helpers.InvalidOperationException(ex);
		}
		return true;
	}

	private static DataTable ConvertToDataTable(IList<T> dataList)
	{
		//Create Dynamic DataTable (Columns and it's Type from Properties and PropertyTypes of passed MappingEntity)            
		var props = TypeDescriptor.GetProperties(typeof(T));
		var dataTable = new DataTable();

		foreach (PropertyDescriptor prop in props)
			dataTable.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);

		//Insert Entity's in DataTable
		foreach (var item in dataList)
		{
			var row = dataTable.NewRow();

			foreach (PropertyDescriptor prop in props)
				row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;

			dataTable.Rows.Add(row);
		}
		return dataTable;
	}
}
