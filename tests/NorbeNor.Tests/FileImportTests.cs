/*
 * Drives the running server over HTTP through a client from the shared ServerFactory. The ballot
 * test builds the full chain through the API: a uniquely named status, a template for it, and an
 * email subscription for the voter with registration id 5001. It then uploads a one-row CSV and
 * processes it, and finds the resulting notification on that subscriber. The alert test checks
 * that the format check names the first bad line. The last test calls the notification generator
 * in a loop, each time in its own scope.
 */
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using Microsoft.Extensions.DependencyInjection;
using NorbeNor.Infrastructure;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Tests;

/// <summary>
/// Data files through upload, format check and processing into data and notifications.
/// </summary>
[Collection(nameof(ServerCollection))]
public class FileImportTests(ServerFactory server)
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own
    /// HttpClient against the same server.
    /// </summary>
    private readonly HttpClient client = server.CreateClient();

    [Fact]
    public async Task ProcessedBallotFileNotifiesTheSubscribedVoter()
    {
        var statusName = "Counted " + Guid.NewGuid().ToString("N")[..6];
        // The posted status is read back from the response so its generated id can link the
        // template and later the notification.
        var status = await (await client.PostAsJsonAsync("api/ballot-status/add", new BallotStatus { FkBallotStatusAccountOrgId = 1, InternalStatusName = statusName, ExternalStatusName = "Counted", StatusOrder = 9, IsEnabled = true })).Content.ReadFromJsonAsync<BallotStatus>();
        await client.PostAsJsonAsync("api/notification-template/add", new NotificationTemplateWithFK
        {
            NotificationTypeInternalName = DatabaseValues.BallotStatusNotificationTypeInternalName, AccountOrgId = 1, BallotStatusId = status!.BallotStatusId,
            Name = statusName, TemplateText = $"Your ballot was counted ({statusName}).", TemplateTextES = "", IsEnabled = true
        });
        var subscriber = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-reg-id/5001"))!;
        var ballotType = (await client.GetFromJsonAsync<List<NotificationType>>("/api/notification-type/get-all"))!.Single(t => t.InternalName == DatabaseValues.BallotStatusNotificationTypeInternalName);
        // An existing ballot-type subscription is reused. Otherwise a new, unsaved one is built
        // with SubscriptionId 0.
        var subscription = (await client.GetFromJsonAsync<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{subscriber.SubscriberId}"))!.FirstOrDefault(s => s.FkSubscriptionNotificationTypeId == ballotType.NotificationTypeId)
            ?? new Subscription { FkSubscriptionSubscriberId = subscriber.SubscriberId, FkSubscriptionNotificationTypeId = ballotType.NotificationTypeId };
        subscription.IsSendEmail = true;
        // An id of 0 means the subscription was never stored, so it is added. Any other id updates
        // it. Either way the test can run again on the same data.
        await client.PostAsJsonAsync(subscription.SubscriptionId == 0 ? "/api/subscription/add" : "/api/subscription/update", subscription);

        // The header names the columns the ballot format expects. The single row gives VoterId
        // 5001, matching the subscriber above, and its BallotStatus column carries this run's
        // unique status name.
        var uploaded = await (await client.PostAsJsonAsync("/api/file-import/upload-ballot-data", new UploadFile
        {
            DataFileType = "file-type-ballot", UploadedBy = "NorbeNor_Manual", InternalAccountId = 1,
            UploadedFile = $"VoterId,BallotId,BallotStatus,BallotStatusReason,CountyId,ElectionId\r\n5001,777001,{statusName},,101,2026\r\n"
        })).Content.ReadFromJsonAsync<FileImport>();
        Assert.True(uploaded!.IsValidFormat);

        // The file import id travels in the route; the posted body is just 0.
        var processed = await (await client.PostAsJsonAsync($"/api/file-import/process-ballot-data/{uploaded.FileImportId}", 0)).Content.ReadFromJsonAsync<FileImport>();

        // On failure the conversion error message becomes the assertion message, showing why
        // processing stopped.
        Assert.True(processed!.IsConversionSuccessful, processed.ConversionErrorMessage);
        // The message text embeds the unique status name, so Single finds only this run's
        // notification among the subscriber's others.
        var notification = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-reg-id/5001"))!.Notification.Single(n => n.Message == $"Your ballot was counted ({statusName}).");
        Assert.Equal("777001", notification.ExternalBallotId);
        Assert.Equal(status.BallotStatusId, notification.FkNotificationBallotStatusId);
        Assert.Equal("voter@norbenor.local", notification.EmailDestination);
    }

    [Fact]
    public async Task MalformedFileIsRefusedWithItsLine()
    {
        // The second data row has "five" as its VoterId, so the file fails the whole-number check
        // on that column.
        var uploaded = await (await client.PostAsJsonAsync("/api/file-import/upload-alert-data", new UploadFile
        {
            DataFileType = "file-type-alert", UploadedBy = "NorbeNor_Manual", InternalAccountId = 1,
            UploadedFile = "VoterId,CountyId,AlertTrigger,UniqueIdentifier\n5001,101,RegistrationApproved,A-1\nfive,101,RegistrationApproved,A-2\n"
        })).Content.ReadFromJsonAsync<FileImport>();

        Assert.False(uploaded!.IsValidFormat);
        Assert.Equal("Line 3: VoterId 'five' is not a valid whole number.", uploaded.FormatErrorMessage);
        // A file that fails the format check is still stored and listed under its data file type.
        Assert.Contains((await client.GetFromJsonAsync<List<FileImport>>("/api/file-import/get-by-type/file-type-alert"))!, f => f.FileImportId == uploaded.FileImportId);
    }

    [Fact]
    public async Task GeneratingNotificationsGivesBackItsConnection()
    {
        // More runs than PostgreSQL's 100 connections: each run must release the one it opened.
        for (var run = 0; run < 110; run++)
        {
            // The scope is disposed at the end of each iteration, along with the service resolved
            // from it.
            using var scope = server.Services.CreateScope();
            await server.Service<IBallotDataService>(scope).GenerateNotificationsAsync();
        }
    }
}
