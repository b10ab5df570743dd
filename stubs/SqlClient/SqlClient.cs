// Stand-in for Microsoft.Data.SqlClient, which speaks only to SQL Server: the members NorbeNor
// calls, handing on to Npgsql. A command whose text is a bare function name runs that function,
// as a stored procedure would run; bulk copy uses PostgreSQL's binary COPY; the
// MultipleActiveResultSets keyword, which PostgreSQL does not know, is dropped.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace Microsoft.Data.SqlClient;

public sealed class SqlConnection : IDisposable
{
    internal NpgsqlConnection Connection { get; }

    public SqlConnection(string connectionString)
    {
        var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
        builder.Remove("MultipleActiveResultSets");
        Connection = new NpgsqlConnection(builder.ConnectionString);
    }

    public void Open() => Connection.Open();

    public Task OpenAsync() => Connection.OpenAsync();

    public void Dispose() => Connection.Dispose();
}

public sealed partial class SqlCommand(string commandText, SqlConnection connection) : IDisposable
{
    private NpgsqlCommand? command;

    public async Task<SqlDataReader> ExecuteReaderAsync(CommandBehavior behavior = CommandBehavior.Default)
    {
        var text = FunctionName().IsMatch(commandText) ? $"SELECT * FROM {commandText}()" : commandText;
        command = new NpgsqlCommand(text, connection.Connection);
        return new SqlDataReader(await command.ExecuteReaderAsync(behavior));
    }

    public void Dispose() => command?.Dispose();

    [GeneratedRegex(@"^[A-Za-z_][A-Za-z0-9_.]*$")]
    private static partial Regex FunctionName();
}

public sealed class SqlDataReader(NpgsqlDataReader reader) : IDisposable
{
    public bool Read() => reader.Read();

    public Task<bool> ReadAsync() => reader.ReadAsync();

    public int GetInt32(int ordinal) => reader.GetInt32(ordinal);

    public string GetString(int ordinal) => reader.GetString(ordinal);

    public void Dispose() => reader.Dispose();
}

public sealed class SqlBulkCopyColumnMappingCollection
{
    internal List<(string Source, string Destination)> Mappings { get; } = [];

    public void Add(string sourceColumn, string destinationColumn) => Mappings.Add((sourceColumn, destinationColumn));
}

/// <summary>
/// Copies a DataTable's mapped columns into the destination table. As with SQL Server, values
/// mapped to an identity column are left to the database.
/// </summary>
public sealed class SqlBulkCopy(SqlConnection connection) : IDisposable
{
    public SqlBulkCopyColumnMappingCollection ColumnMappings { get; } = new();
    /// <summary>
    /// BatchSize is kept but never read: the whole table goes in one COPY, whereas SqlBulkCopy
    /// sends every BatchSize rows as a batch.
    /// </summary>
    public int BatchSize { get; set; }
    public int BulkCopyTimeout { get; set; }
    public string DestinationTableName { get; set; } = string.Empty;

    public async Task WriteToServerAsync(DataTable table)
    {
        var columnTypes = new Dictionary<string, (string Type, bool Identity)>();
        await using (var lookup = new NpgsqlCommand(
            "SELECT column_name, udt_name, is_identity = 'YES' FROM information_schema.columns WHERE table_name = @table AND table_schema = ANY (current_schemas(false)) ORDER BY array_position(current_schemas(false), table_schema::name)",
            connection.Connection))
        {
            lookup.Parameters.AddWithValue("table", DestinationTableName);
            await using var columns = await lookup.ExecuteReaderAsync();
            while (await columns.ReadAsync())
                columnTypes.TryAdd(columns.GetString(0), (columns.GetString(1), columns.GetBoolean(2)));
        }

        // A mapping to a column the table lacks throws KeyNotFoundException here, where
        // SqlBulkCopy throws InvalidOperationException.
        var mappings = ColumnMappings.Mappings.Where(m => !columnTypes[m.Destination].Identity).ToList();
        var copy = $"COPY {DestinationTableName} ({string.Join(", ", mappings.Select(m => m.Destination))}) FROM STDIN (FORMAT BINARY)";
        await using var importer = await connection.Connection.BeginBinaryImportAsync(copy);
        // A timeout of 0, this stub's default, leaves the importer's own timeout in place, whereas
        // SqlBulkCopy defaults to 30 seconds and takes 0 as no limit.
        if (BulkCopyTimeout > 0)
            importer.Timeout = TimeSpan.FromSeconds(BulkCopyTimeout);
        foreach (DataRow row in table.Rows)
        {
            await importer.StartRowAsync();
            foreach (var (source, destination) in mappings)
            {
                if (row[source] is DBNull)
                    await importer.WriteNullAsync();
                else
                    await importer.WriteAsync(row[source], columnTypes[destination].Type);
            }
        }
        await importer.CompleteAsync();
    }

    public void Dispose()
    {
    }
}
