/*
 * Takes uploaded CSV text for alert, ballot or registrant data, records each upload as a
 * FileImport, parses it against the matching context's entity model and bulk-loads the rows. A
 * separate process call, keyed by the FileImport id, turns alert and ballot load rows into data
 * linked to public accounts, triggers, elections and statuses, generates notifications and deletes
 * the load rows. Format errors and unknown references are written back to the FileImport as
 * messages instead of becoming HTTP errors.
 */
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/file-import")]
public class FileImportController(IFileImportService fileImports) : ControllerBase
{
    [HttpGet("get-by-type/{fileType}")]
    public Task<List<FileImport>> GetByType(string fileType) => fileImports.GetAllByFileTypeAsync(fileType);

    /// <summary>
    /// Stores the upload as a FileImport and, when every line of the CSV fits the type's load
    /// entity (its header naming the entity's columns), bulk-loads the rows for processing.
    /// </summary>
    [HttpPost("upload-{type}-data")]
    public async Task<ActionResult<FileImport>> Upload(string type, UploadFile upload, [FromServices] NorbeNorContext norbeNor, [FromServices] SysMgmtContext sysMgmt,
        [FromServices] AlertDataLoadService alertLoads, [FromServices] BallotDataLoadService ballotLoads, [FromServices] PublicAccountValidationService registrantLoads)
    {
        // The type is checked before anything is stored, so an unknown type returns 404 and
        // creates no FileImport row.
        if (type is not ("alert" or "ballot" or "registrant"))
            return NotFound();

        // The import is saved first so its id exists to stamp on the load rows. It is kept even
        // when the CSV then fails to parse, and its filename is built from the type and the UTC
        // time to the second.
        var fileImport = await fileImports.AddAsync(new FileImport
        {
            DataFileType = upload.DataFileType,
            Filename = $"{type}-data-{DateTime.UtcNow:yyyyMMdd-HHmmss}.csv",
            Filepath = "upload",
            UploadedBy = upload.UploadedBy,
            UploadedDatetime = DateTime.UtcNow,
            FkFileImportInternalAccountId = upload.InternalAccountId,
            FkFileImportTrackingId = upload.TrackingId
        });

        // Whichever Read runs sets error; only a null error lets the bulk load run and marks the
        // format valid.
        string? error;
        switch (type)
        {
            case "alert":
                (var alerts, error) = Read<AlertDataLoad>(upload.UploadedFile, norbeNor.Model);
                // Rows are stamped even when the read failed, but they are then discarded, because
                // the load below runs only on success. On failure, Read hands back just the rows
                // parsed before the bad line.
                alerts.ForEach(a => a.FileImportId = fileImport!.FileImportId);
                if (error is null) await alertLoads.AddManyAsync(alerts);
                break;
            case "ballot":
                (var ballots, error) = Read<BallotDataLoad>(upload.UploadedFile, norbeNor.Model);
                ballots.ForEach(b => b.FileImportId = fileImport!.FileImportId);
                if (error is null) await ballotLoads.AddManyAsync(ballots);
                break;
            default:
                (var registrants, error) = Read<PublicAccountValidation>(upload.UploadedFile, sysMgmt.Model);
                if (error is null) await registrantLoads.AddManyAsync(registrants);
                break;
        }

        fileImport!.IsValidFormat = error is null;
        // A null error stays null; a longer message keeps only its first 500 characters, so a
        // 620-character error loses its last 120.
        fileImport.FormatErrorMessage = error?.Length > 500 ? error[..500] : error;
        return await fileImports.UpdateAsync(fileImport);
    }

    /// <summary>
    /// Turns the file's load rows into alert or ballot data for the voters they name (by voter id),
    /// generates their notifications and clears the load rows; a registrant file is done once
    /// uploaded. The outcome is recorded on the FileImport.
    /// </summary>
    [HttpPost("process-{type}-data/{id:int}")]
    public async Task<ActionResult<FileImport>> Process(string type, int id, [FromServices] IServiceProvider services)
    {
        var fileImport = await fileImports.GetAsync(id);
        // An unknown id or type returns 404 and leaves the import unchanged.
        if (fileImport is null || type is not ("alert" or "ballot" or "registrant"))
            return NotFound();

        // Only InvalidDataException, which Unknown builds for a row naming a missing voter,
        // trigger, election or status, is recorded as a conversion failure; any other exception
        // escapes and nothing is written back. All lookups finish before anything is added, so a
        // bad row adds no data and the load rows stay for another try.
        try
        {
            // A registrant import skips conversion and is marked successful at once.
            if (type == "alert")
                await ProcessAlertsAsync(id, fileImport.FkFileImportTrackingId, services);
            else if (type == "ballot")
                await ProcessBallotsAsync(id, fileImport.FkFileImportTrackingId, services);
            (fileImport.IsConversionSuccessful, fileImport.IsConversionFailed, fileImport.ConversionErrorMessage) = (true, false, null);
        }
        catch (InvalidDataException ex)
        {
            (fileImport.IsConversionSuccessful, fileImport.IsConversionFailed, fileImport.ConversionErrorMessage) = (false, true, ex.Message);
        }
        // The conversion time is stamped both on success and on a recorded failure.
        fileImport.ConversionDatetime = DateTime.UtcNow;
        return await fileImports.UpdateAsync(fileImport);
    }

    private static async Task ProcessAlertsAsync(int fileImportId, int? trackingId, IServiceProvider services)
    {
        var loads = services.GetRequiredService<AlertDataLoadService>();
        var rows = await loads.GetAllAsync(fileImportId);
        // Voter ids are cast to int? so the same lookup serves the ballot path, where the voter id
        // is nullable.
        var voters = await VotersAsync(rows.Select(r => (int?)r.VoterId), services);
        var triggers = await services.GetRequiredService<AlertTriggerService>().GetAllAsync();

        var data = rows.Select((row, line) =>
        {
            var voter = voters.GetValueOrDefault(row.VoterId) ?? throw Unknown(line, "voter id", row.VoterId);
            // Trigger names are matched within the voter's organization, so a trigger with the
            // same internal name under another organization does not match.
            var trigger = triggers.FirstOrDefault(t => t.FkAlertTriggerAccountOrgId == voter.FkPublicAccountAccountOrgId && t.InternalTriggerName == row.AlertTrigger)
                ?? throw Unknown(line, "alert trigger", row.AlertTrigger);
            return new AlertData
            {
                FkAlertDataPublicAccountId = voter.PublicAccountId,
                FkAlertDataAlertTriggerId = trigger.AlertTriggerId,
                FkAlertDataFileImportId = fileImportId,
                FkAlertDataTrackingId = trackingId,
                ExternalUniqueIdentifier = row.UniqueIdentifier
            };
        }).ToList();

        // Data is added first, then notifications are generated, then the load rows are deleted.
        // Deleting last means a failure before that point leaves the load rows in place.
        var alertData = services.GetRequiredService<AlertDataService>();
        await alertData.AddManyAsync(data);
        await alertData.GenerateNotificationsAsync();
        await loads.DeleteAllAsync(fileImportId);
    }

    private static async Task ProcessBallotsAsync(int fileImportId, int? trackingId, IServiceProvider services)
    {
        var loads = services.GetRequiredService<BallotDataLoadService>();
        var rows = await loads.GetAllAsync(fileImportId);
        var voters = await VotersAsync(rows.Select(r => r.VoterId), services);
        // Elections are fetched by distinct external ids as strings; a missing election id is sent
        // as an empty string.
        var elections = await services.GetRequiredService<IElectionService>().GetAllAsync(rows.Select(r => r.ElectionId?.ToString() ?? "").Distinct().ToList());
        var statuses = await services.GetRequiredService<BallotStatusService>().GetAllAsync();

        var data = rows.Select((row, line) =>
        {
            // A missing voter id is looked up as 0, so the row fails as an unknown voter unless
            // some account has registrant id 0.
            var voter = voters.GetValueOrDefault(row.VoterId ?? 0) ?? throw Unknown(line, "voter id", row.VoterId);
            var election = elections.FirstOrDefault(e => e.ExternalElectionId == row.ElectionId?.ToString()) ?? throw Unknown(line, "election", row.ElectionId);
            // A status must match the organization, the internal name and the reason together,
            // where a null reason equals an empty one. The error joins status and reason and trims
            // the result, so a missing reason shows only the status.
            var status = statuses.FirstOrDefault(s => s.FkBallotStatusAccountOrgId == voter.FkPublicAccountAccountOrgId && s.InternalStatusName == row.BallotStatus
                && (s.InternalStatusReason ?? "") == (row.BallotStatusReason ?? "")) ?? throw Unknown(line, "ballot status", $"{row.BallotStatus} {row.BallotStatusReason}".Trim());
            return new BallotData
            {
                FkBallotDataPublicAccountId = voter.PublicAccountId,
                FkBallotDataElectionId = election.ElectionId,
                FkBallotDataBallotStatusId = status.BallotStatusId,
                FkBallotDataTrackingId = trackingId,
                FkBallotDataFileImportId = fileImportId,
                ExternalBallotId = row.BallotId?.ToString(),
                Status = row.BallotStatus,
                StatusReason = row.BallotStatusReason ?? string.Empty
            };
        }).ToList();

        // Same order as the alert path: add, generate notifications, then clear the load rows.
        var ballotData = services.GetRequiredService<IBallotDataService>();
        await ballotData.AddManyAsync(data);
        await ballotData.GenerateNotificationsAsync();
        await loads.DeleteAllAsync(fileImportId);
    }

    /// <summary>
    /// The public accounts of these voter (registrant) ids, by voter id.
    /// </summary>
    private static async Task<Dictionary<int, PublicAccount>> VotersAsync(IEnumerable<int?> voterIds, IServiceProvider services)
    {
        // Duplicate ids are dropped before the lookup; with no ids, the service is not called and
        // an empty dictionary is returned.
        var ids = voterIds.Distinct().ToArray();
        // Accounts are keyed by registrant id; if two returned accounts share one, ToDictionary
        // throws an ArgumentException, which the conversion failure handling does not catch.
        return ids.Length == 0 ? [] : (await services.GetRequiredService<IPublicAccountService>().GetAllAsync(ids)).ToDictionary(p => p.FkPublicAccountRegistrantId);
    }

    private static InvalidDataException Unknown(int row, string what, object? value) => new($"Line {row + 2}: there is no {what} '{value}'.");

    /// <summary>
    /// The CSV's rows as T, its header naming T's columns (by property or column name, in any
    /// case); the error names the first bad line and why. Quoted values may hold commas.
    /// </summary>
    private static (List<T> Rows, string? Error) Read<T>(string? csv, Microsoft.EntityFrameworkCore.Metadata.IModel model) where T : new()
    {
        var rows = new List<T>();
        // Splitting on newline and trimming carriage return accepts both line-ending styles.
        // Because lines are split before quotes are read, a quoted value cannot span lines.
        // Trailing empty lines are removed so a final newline does not count as a row.
        var lines = (csv ?? "").Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        while (lines.Count > 0 && lines[^1].Length == 0)
            lines.RemoveAt(lines.Count - 1);
        if (lines.Count == 0)
            return (rows, "Line 1: the file is empty.");

        // T must be an entity type of the given model, or the null-forgiving access throws. Only
        // properties backed by a CLR property are candidates, because values are set through
        // PropertyInfo.
        var properties = model.FindEntityType(typeof(T))!.GetProperties().Where(p => p.PropertyInfo is not null).ToList();
        var columns = new List<Microsoft.EntityFrameworkCore.Metadata.IProperty>();
        // Headers match a property or column name ignoring case, so VoterId and voter_id pick the
        // same property. Header order sets the order in which values are read, properties missing
        // from the header keep their defaults, and a repeated header writes the same property
        // twice, the later value winning.
        foreach (var name in Split(lines[0]))
        {
            var column = properties.FirstOrDefault(p => string.Equals(p.Name, name.Trim(), StringComparison.OrdinalIgnoreCase)
                || string.Equals(p.GetColumnName(), name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (column is null)
                return (rows, $"Line 1: '{name}' is not a column of {typeof(T).Name}.");
            columns.Add(column);
        }

        // The first bad data line stops the read; the rows parsed before it are returned together
        // with the error.
        for (var i = 1; i < lines.Count; i++)
        {
            var values = Split(lines[i]);
            // An empty line in the middle splits into one empty value, so it fails this check
            // unless the file has a single column.
            if (values.Count != columns.Count)
                return (rows, $"Line {i + 1}: {values.Count} values for {columns.Count} columns.");

            var row = new T();
            for (var c = 0; c < columns.Count; c++)
            {
                var (column, value) = (columns[c], values[c].Trim());
                var clrType = Nullable.GetUnderlyingType(column.ClrType) ?? column.ClrType;
                // An empty or all-space value leaves a nullable property at its default; for a
                // non-nullable column, it ends the read with an error.
                if (value.Length == 0)
                {
                    if (!column.IsNullable)
                        return (rows, $"Line {i + 1}: {column.Name} is required.");
                    continue;
                }
                // The length is checked after trimming, so a value padded with spaces around three
                // letters counts as 3 characters.
                if (column.GetMaxLength() is { } max && value.Length > max)
                    return (rows, $"Line {i + 1}: {column.Name} is longer than {max} characters.");
                try
                {
                    // Conversion uses the invariant culture, so decimals use a dot on any server.
                    // Text like abc for an int raises FormatException, and a number beyond int
                    // range raises OverflowException; both become line errors. Other conversion
                    // exceptions, such as InvalidCastException for a type Convert cannot produce,
                    // are not caught here.
                    column.PropertyInfo!.SetValue(row, Convert.ChangeType(value, clrType, CultureInfo.InvariantCulture));
                }
                catch (Exception ex) when (ex is FormatException or OverflowException)
                {
                    // Int columns are described as a whole number; any other type is shown by its
                    // CLR name, for example DateTime.
                    return (rows, $"Line {i + 1}: {column.Name} '{value}' is not a valid {(clrType == typeof(int) ? "whole number" : clrType.Name)}.");
                }
            }
            rows.Add(row);
        }
        return (rows, null);
    }

    /// <summary>
    /// Splits one line on commas that are outside quotes and drops the quote characters themselves.
    /// For example, a,"b,c",d gives a, b,c and d.
    /// </summary>
    private static List<string> Split(string line)
    {
        var values = new List<string>();
        var value = new StringBuilder();
        var quoted = false;
        for (var i = 0; i < line.Length; i++)
        {
            // Inside quotes, a doubled quote adds one literal quote and skips the second.
            // Elsewhere a quote only toggles the quoted state, so quotes may open in the middle of
            // a value: ab"c,d" gives abc,d.
            if (line[i] == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                value.Append(line[++i]);
            else if (line[i] == '"')
                quoted = !quoted;
            else if (line[i] == ',' && !quoted)
            {
                values.Add(value.ToString());
                value.Clear();
            }
            else
                value.Append(line[i]);
        }
        // The last value is always added, so a line with n commas gives n+1 values and an empty
        // line gives one empty value.
        values.Add(value.ToString());
        return values;
    }
}
