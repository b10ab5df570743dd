/*
 * Checks that entities written through the Infrastructure services come back unchanged, field by
 * field. Each test writes through services from one DI scope and reads back through services from
 * a second scope. The value compared therefore comes from fresh service instances, not the ones
 * that did the write. Org ids 9001 and 9002 keep each test's rows apart. Reads pick the exact new
 * row by id, so other rows under the same org do not affect the asserts.
 */
using Microsoft.Extensions.DependencyInjection;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Tests;

/// <summary>
/// The services read back what they store, so the mappings and schema.sql agree.
/// </summary>
[Collection(nameof(ServerCollection))]
public class DatabaseMappingTests(ServerFactory server)
{
    [Fact]
    public async Task BallotStatusRoundTrips()
    {
        using var scope = server.Services.CreateScope();
        var ballotStatuses = server.Service<BallotStatusService>(scope);
        // Eight hex characters of a fresh Guid make the status name unique on every run, so
        // repeated runs against the same database do not collide.
        var name = "Accepted " + Guid.NewGuid().ToString("N")[..8];

        var added = await ballotStatuses.AddAsync(new BallotStatus { FkBallotStatusAccountOrgId = 9001, InternalStatusName = name, ExternalStatusName = "Accepted", StatusOrder = 4, IsEnabled = true });

        using var readScope = server.Services.CreateScope();
        // GetAllAsync returns every status for org 9001. Single on the new id isolates the row
        // this run added.
        var read = (await server.Service<BallotStatusService>(readScope).GetAllAsync(9001)).Single(b => b.BallotStatusId == added.BallotStatusId);
        Assert.Equal(name, read.InternalStatusName);
        Assert.Equal(4, read.StatusOrder);
        Assert.True(read.IsEnabled);
    }

    [Fact]
    public async Task NotificationTemplateReadsBackWithItsTypeAndStatus()
    {
        using var scope = server.Services.CreateScope();
        var status = await server.Service<BallotStatusService>(scope).AddAsync(new BallotStatus { FkBallotStatusAccountOrgId = 9002, InternalStatusName = "Rejected", ExternalStatusName = "Rejected", StatusOrder = 2 });
        // The notification type is seeded rather than created here, so it is looked up by the
        // internal name the server code also uses.
        var type = await server.Service<NotificationTypeService>(scope).GetAsync(DatabaseValues.BallotStatusNotificationTypeInternalName);
        var template = await server.Service<INotificationTemplateService>(scope).AddAsync(new NotificationTemplate
        {
            FkNotificationTemplateNotificationTypeId = type.NotificationTypeId,
            FkNotificationTemplateBallotStatusId = status.BallotStatusId,
            FkNotificationTemplateAccountOrgId = 9002,
            Name = "Rejected ballot",
            Description = "Sent when a ballot is rejected",
            TemplateText = "Your ballot was rejected.",
            TemplateTextES = "Su boleta fue rechazada.",
            IsEnabled = true
        });

        using var readScope = server.Services.CreateScope();
        // GetAllWithFKAsync returns templates joined with their type and status. That is why the
        // asserts below can see the type's internal name and the status's internal name beside the
        // template text.
        var read = (await server.Service<INotificationTemplateService>(readScope).GetAllWithFKAsync(9002, DatabaseValues.BallotStatusNotificationTypeInternalName))
            .Single(t => t.NotificationTemplateId == template.NotificationTemplateId);
        Assert.Equal("Your ballot was rejected.", read.TemplateText);
        Assert.Equal(DatabaseValues.BallotStatusNotificationTypeInternalName, read.NotificationTypeInternalName);
        Assert.Equal(status.BallotStatusId, read.BallotStatusId);
        Assert.Equal("Rejected", read.InternalStatusName);
    }

    [Fact]
    public async Task FileImportKeepsItsValidationErrorMessage()
    {
        using var scope = server.Services.CreateScope();
        var added = await server.Service<IFileImportService>(scope).AddAsync(new FileImport
        {
            DataFileType = "file-type-ballot", Filename = "ballots.csv", Filepath = "upload", UploadedBy = "NorbeNor_Manual",
            UploadedDatetime = DateTime.Now, ValidationErrorMessage = "Line 2: the voter id is missing."
        });

        using var readScope = server.Services.CreateScope();
        // AddAsync returns a nullable result, so the id is read through the null-forgiving
        // operator. A failed insert would surface here as an exception.
        Assert.Equal("Line 2: the voter id is missing.", (await server.Service<IFileImportService>(readScope).GetAsync(added!.FileImportId))!.ValidationErrorMessage);
    }
}
