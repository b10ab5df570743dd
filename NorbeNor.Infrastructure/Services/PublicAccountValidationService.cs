/*
 * Supplies the SQL bulk copy setup for loading PublicAccountValidation records. The base class
 * does the loading and calls this override to learn the target table and column mappings.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Interfaces;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using NorbeNor.Domain.Common;

namespace NorbeNor.Infrastructure.Services
{
    /// <summary>
    /// Public account person validation service backed by SQL Server.
    /// Bulk insert records into the database
    /// </summary>
    public class PublicAccountValidationService(IConfiguration configuration) : DataLoadServiceBase<PublicAccountValidation>(configuration)
    {
        protected override void AddSqlBulkCopyMappings(SqlBulkCopy sqlBulkCopy)
        {
            sqlBulkCopy.DestinationTableName = nameof(PublicAccountValidation).ToSnakeCase();
            // Once explicit mappings exist, only the mapped properties are copied, so a property
            // left out of this list is not written.
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.PublicAccountValidationId));
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.RegistrantId));
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.FirstName));
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.LastName));
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.ExternalCountyId));
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.CountyName));
            // Ssn4 is mapped straight to the column ssn4 instead of through AddSqlBulkCopyMapping,
            // so its destination name does not depend on that helper.
            sqlBulkCopy.ColumnMappings.Add(nameof(PublicAccountValidation.Ssn4), "ssn4");
            AddSqlBulkCopyMapping(sqlBulkCopy, nameof(PublicAccountValidation.YearOfBirth));
        }
    }
}
