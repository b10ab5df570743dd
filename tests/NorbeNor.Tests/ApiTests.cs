/*
 * Drives the server's HTTP endpoints end to end with an HttpClient from the ServerFactory
 * collection fixture, and checks what later reads return rather than what the write calls answer.
 * All tests in the collection use the same server and its stored rows, so each test makes its data
 * distinct with Unique names or random values and finds its rows by those values with Single.
 * Seeded values that other tests depend on, the voter's login and the staff password, are put back
 * in finally blocks. Most tests use the seeded organization 1, public account 1 and registrant
 * 5001, and expect them to be linked.
 */
using System.Net;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure;

namespace NorbeNor.Tests;

/// <summary>
/// The endpoints the client calls, through the server's pipeline, the database and the stand-in.
/// </summary>
[Collection(nameof(ServerCollection))]
public class ApiTests(ServerFactory server)
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test, so each test gets its own client on
    /// the one shared server.
    /// </summary>
    private readonly HttpClient client = server.CreateClient();
    /// <summary>
    /// Appends a space and the first 6 hex digits of a GUID in "N" format (32 digits, no hyphens),
    /// for example "Mailed" becomes "Mailed 3f9a1c", so that Single cannot match a row left by
    /// another test or an earlier run.
    /// </summary>
    private static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

    [Fact]
    public async Task BallotStatusesAreAddedUpdatedAndListedWithTheirOrganization()
    {
        var name = Unique("Mailed");
        // The add response is not checked here; the row is found again by its unique internal
        // name.
        await client.PostAsJsonAsync("api/ballot-status/add", new BallotStatus { FkBallotStatusAccountOrgId = 1, InternalStatusName = name, ExternalStatusName = "Mailed", StatusOrder = 1, IsEnabled = true });
        var added = (await client.GetFromJsonAsync<List<BallotStatusWithFK>>("/api/ballot-status/get-all-with-fk"))!.Single(b => b.InternalStatusName == name);

        // IsEnabled is left at its default of false, so the assertion below expects update to
        // write every field of the row rather than merge it with the stored one.
        await client.PostAsJsonAsync("api/ballot-status/update", new BallotStatus { BallotStatusId = added.BallotStatusId, FkBallotStatusAccountOrgId = 1, InternalStatusName = name, ExternalStatusName = "Mailed", StatusOrder = 7 });

        var listed = (await client.GetFromJsonAsync<List<BallotStatusWithFK>>("/api/ballot-status/get-all-with-fk"))!.Single(b => b.BallotStatusId == added.BallotStatusId);
        Assert.Equal(7, listed.StatusOrder);
        Assert.False(listed.IsEnabled);
        // The "with FK" listing replaces the organization id with that organization's internal
        // name.
        Assert.Equal("Sample County", listed.AccountOrgInternalName);
    }

    [Fact]
    public async Task AlertTriggersAreAddedUpdatedAndListedWithTheirOrganization()
    {
        var name = Unique("Approved");
        await client.PostAsJsonAsync("api/alert-trigger/add", new AlertTrigger { FkAlertTriggerAccountOrgId = 1, InternalTriggerName = name, ExternalTriggerName = "Approved", IsEnabled = true });
        var added = (await client.GetFromJsonAsync<List<AlertTriggerWithFk>>("/api/alert-trigger/get-all-with-fk"))!.Single(t => t.InternalTriggerName == name);

        // IsSubscribable is set only on update, so reading it back as true shows the update took
        // effect.
        await client.PostAsJsonAsync("api/alert-trigger/update", new AlertTrigger { AlertTriggerId = added.AlertTriggerId, FkAlertTriggerAccountOrgId = 1, InternalTriggerName = name, ExternalTriggerName = "Approved", IsEnabled = true, IsSubscribable = true });

        var listed = (await client.GetFromJsonAsync<List<AlertTriggerWithFk>>("/api/alert-trigger/get-all-with-fk"))!.Single(t => t.AlertTriggerId == added.AlertTriggerId);
        Assert.True(listed.IsSubscribable);
        Assert.Equal("Sample County", listed.AccountOrgInternalName);
    }

    [Fact]
    public async Task TemplatesAreAddedUpdatedDeletedAndListedByNotificationType()
    {
        // The list is filtered by notification type internal name, and this template is of the
        // ballot-status type.
        const string listUrl = "/api/notification-template/get-all-with-fk/?notificationTypeInternalName=" + DatabaseValues.BallotStatusNotificationTypeInternalName;
        var name = Unique("Received");
        // Unlike the tests above, this one reads the created status from the add response, because
        // the template must carry its id.
        var status = await (await client.PostAsJsonAsync("api/ballot-status/add", new BallotStatus { FkBallotStatusAccountOrgId = 1, InternalStatusName = name, ExternalStatusName = "Received", StatusOrder = 1, IsEnabled = true })).Content.ReadFromJsonAsync<BallotStatus>();
        // The template is posted in its "with FK" shape, where the type is named by its internal
        // name and the organization by its id.
        await client.PostAsJsonAsync("api/notification-template/add", new NotificationTemplateWithFK
        {
            NotificationTypeInternalName = DatabaseValues.BallotStatusNotificationTypeInternalName, AccountOrgId = 1, Name = name, BallotStatusId = status!.BallotStatusId,
            StatusOrder = 111, TemplateText = "Your ballot was received.", TemplateTextES = "Su boleta fue recibida.", IsEnabled = true
        });
        var added = (await client.GetFromJsonAsync<List<NotificationTemplateWithFK>>(listUrl))!.Single(t => t.Name == name);
        Assert.Equal(DatabaseValues.BallotStatusNotificationTypeInternalName, added.NotificationTypeInternalName);
        Assert.Equal("Sample County", added.AccountOrgInternalName);
        Assert.Equal(111, added.StatusOrder);

        // The listed object is changed and posted back whole as the update body.
        added.TemplateText = "Your ballot was received and is being checked.";
        added.StatusOrder = 211;
        await client.PostAsJsonAsync("api/notification-template/update", added);
        var updated = (await client.GetFromJsonAsync<List<NotificationTemplateWithFK>>(listUrl))!.Single(t => t.Name == name);
        Assert.Equal("Your ballot was received and is being checked.", updated.TemplateText);
        Assert.Equal(211, updated.StatusOrder);
        // Filtering by the alert-trigger type must not return this ballot-status template.
        Assert.DoesNotContain((await client.GetFromJsonAsync<List<NotificationTemplateWithFK>>("/api/notification-template/get-all-with-fk/?notificationTypeInternalName=" + DatabaseValues.AlertTriggerNotificationTypeInternalName))!, t => t.Name == name);

        // The delete response is not checked; the template's absence from the list is the check.
        await client.DeleteAsync($"api/notification-template/delete/{added.NotificationTemplateId}");
        Assert.DoesNotContain((await client.GetFromJsonAsync<List<NotificationTemplateWithFK>>(listUrl))!, t => t.Name == name);
    }

    [Fact]
    public async Task SubscriberIsFoundByRegistrantIdAndAnUnknownOneIsNotFound()
    {
        var found = await client.GetAsync("/api/subscriber/get-by-reg-id/5001");
        // 999999 is taken to be a registrant id that has no subscriber.
        var missing = await client.GetAsync("/api/subscriber/get-by-reg-id/999999");

        Assert.Equal(HttpStatusCode.OK, found.StatusCode);
        Assert.Equal(1, (await found.Content.ReadFromJsonAsync<Subscriber>())!.FkSubscriberIdPublicAccountId);
        // An unknown registrant must give 404, not 200 with an empty body.
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }

    [Fact]
    public async Task SendingDescribesEachChannelWhileOutsideSendingIsOffAndStoresTheNotification()
    {
        var subscriber = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-pa-id/1"))!;
        var message = Unique("Your ballot was received");

        // Only email and text destinations are given, so the answer is expected to have no Voice
        // entry.
        var response = await client.PostAsJsonAsync("api/notification/send", new Notification
        {
            FkNotificationSubscriberId = subscriber.SubscriberId, Message = message, EmailDestination = "voter@norbenor.local", TextDestination = 5555550123
        });

        // The send answers with a map from channel name to that channel's result.
        var answers = (await response.Content.ReadFromJsonAsync<Dictionary<string, SendNotificationResponse>>())!;
        // Each channel's message is the channel name, a colon and its destination; the numeric
        // text destination 5555550123 is printed as "Text: 5555550123".
        Assert.Equal("Email: voter@norbenor.local", answers["Email"].Message);
        Assert.Equal("Text: 5555550123", answers["Text"].Message);
        Assert.False(answers["Text"].WasSent);
        Assert.False(answers.ContainsKey("Voice"));
        // The stored notification is read back through the subscriber's Notification collection
        // and matched by its unique message.
        var stored = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-pa-id/1"))!.Notification.Single(n => n.Message == message);
        // A send time is stored even though the email is marked as failed.
        Assert.NotNull(stored.DatetimeSent);
        Assert.True(stored.IsEmailFailed);
    }

    /// <summary>
    /// Mirrors the JSON shape of the dashboard answer. Records compare by value, so Assert.Equal
    /// below compares the counts field by field.
    /// </summary>
    private record ChannelCounts(int Email, int Text, int Call);
    private record DashboardCounts(ChannelCounts Sent, ChannelCounts Delivered, ChannelCounts Failed, Dictionary<string, int> Languages);

    [Fact]
    public async Task DashboardCountsTheSendsOfTheVotersOrganizationOnly()
    {
        // Counts for the given organization over the last 7 days.
        Task<DashboardCounts?> Counts(int org) => client.GetFromJsonAsync<DashboardCounts>($"/api/notification/dashboard?forLastDays=7&accountOrgId={org}");
        // The tuple's awaits run left to right, so organization 1 is read before organization 2.
        var (countyBefore, stateBefore) = (await Counts(1), await Counts(2));
        var subscriber = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-pa-id/1"))!;

        await client.PostAsJsonAsync("api/notification/send", new Notification { FkNotificationSubscriberId = subscriber.SubscriberId, Message = "Dashboard", EmailDestination = "voter@norbenor.local", TextDestination = 5555550123 });

        var (county, state) = (await Counts(1), await Counts(2));
        // The expected value is the earlier Sent plus one email and one text, with Call unchanged;
        // for example, before (3, 2, 0) gives (4, 3, 0).
        Assert.Equal(countyBefore!.Sent with { Email = countyBefore.Sent.Email + 1, Text = countyBefore.Sent.Text + 1 }, county!.Sent);
        // The email send is expected to count as failed, which matches IsEmailFailed in the test
        // above.
        Assert.Equal(countyBefore.Failed.Email + 1, county.Failed.Email);
        Assert.Equal(countyBefore.Delivered, county.Delivered);
        // A send to organization 1's voter must leave organization 2's counts unchanged.
        Assert.Equal(stateBefore!.Sent, state!.Sent);
        // The total of 1 is expected whatever the earlier sends were, so the language breakdown
        // does not grow with each send.
        Assert.Equal(1, county.Languages.Values.Sum());
        Assert.Empty(state.Languages);
    }

    [Fact]
    public async Task PublicAccountIsFoundByLogin()
    {
        // The login is used unescaped as a path segment; '@' is allowed in a path.
        var account = await client.GetFromJsonAsync<PublicAccount>("/api/public-account/get-by-login/voter@norbenor.local");

        Assert.Equal(1, account!.PublicAccountId);
        Assert.Equal("Voter", account.LastName);
    }

    [Fact]
    public async Task EmailUpdateGoesToTheStandInAndAnEmptyAddressIsRefused()
    {
        // An 8-hex-digit suffix makes the new login differ from the current one on each run.
        var newLogin = "voter+" + Guid.NewGuid().ToString("N")[..8] + "@norbenor.local";
        try
        {
            var changed = await (await client.PostAsJsonAsync("/api/public-account/update-email", new EmailUpdateBody { id = 1, newEmailAddress = newLogin })).Content.ReadFromJsonAsync<EmailUpdateReturn>();
            // An empty address must be answered with succeeded false.
            var empty = await (await client.PostAsJsonAsync("/api/public-account/update-email", new EmailUpdateBody { id = 1, newEmailAddress = "" })).Content.ReadFromJsonAsync<EmailUpdateReturn>();

            Assert.True(changed!.succeeded);
            // Changing the email also changes the account's Login.
            Assert.Equal(newLogin, (await client.GetFromJsonAsync<PublicAccount>("/api/public-account/get/1"))!.Login);
            // EscapeDataString encodes the '+' and the '@' (as %2B and %40), so the login reaches
            // the route unchanged as a single segment.
            Assert.Equal(1, (await client.GetFromJsonAsync<PublicAccount>("/api/public-account/get-by-login/" + Uri.EscapeDataString(newLogin)))!.PublicAccountId);
            Assert.False(empty!.succeeded);
        }
        finally
        {
            await client.PostAsJsonAsync("/api/public-account/update-email", new EmailUpdateBody { id = 1, newEmailAddress = "voter@norbenor.local" });
        }
    }

    [Fact]
    public async Task PassThruLoginGivesTheVotersLinkOnlyForHisOwnToken()
    {
        // SignInAsync returns null when the sign-in is refused, as the reset-password test relies
        // on.
        var voterToken = await ServerFactory.SignInAsync("voter@norbenor.local", "NorbeNor-Voter1");
        var staffToken = await ServerFactory.SignInAsync("staff@norbenor.local", "NorbeNor-Staff1");

        var signedIn = await client.GetFromJsonAsync<PassThruPublicLoginResult>($"api/public-account/passthrulogin?registrantid=5001&token={voterToken}");
        // The voter's token with another registrant's id is expected to yield no link.
        var otherRegistrant = await client.GetFromJsonAsync<PassThruPublicLoginResult>($"api/public-account/passthrulogin?registrantid=5002&token={voterToken}");
        // A staff token is expected to give no authenticated public user.
        var staff = await client.GetFromJsonAsync<PassThruPublicLoginResult>($"api/public-account/passthrulogin?registrantid=5001&token={staffToken}");

        // The link ends in the public account id 1 that registrant 5001 belongs to.
        Assert.Equal("http://127.0.0.1:5000/user/1", signedIn!.Url);
        Assert.Equal(1, signedIn.AuthenticatedUserId);
        Assert.Null(otherRegistrant!.Url);
        Assert.Null(staff!.AuthenticatedUserId);
    }

    [Fact]
    public async Task SavedPreferencesComeBackWithTheirNames()
    {
        var settings = (await client.GetFromJsonAsync<List<SystemPublicAccountSettingWithNames>>("/api/systempublicaccountsetting/get-with-names-by-pa-id/1"))!;
        // NextInt64 excludes the upper bound, so this is a 10-digit number from 2000000000 to
        // 9999999998. A fresh number makes a saved value tell apart from an earlier run's.
        var phone = Random.Shared.NextInt64(2000000000, 9999999999).ToString();
        settings.Single(s => s.InternalName == "phone_number").VarcharValue = phone;
        settings.Single(s => s.InternalName == "language").VarcharValue = "es";

        // The whole list, changed entries included, is posted back.
        await client.PostAsJsonAsync("/api/systempublicaccountsetting/save-prefs/1", settings);

        var saved = (await client.GetFromJsonAsync<List<SystemPublicAccountSettingWithNames>>("/api/systempublicaccountsetting/get-with-names-by-pa-id/1"))!;
        Assert.Equal(phone, saved.Single(s => s.InternalName == "phone_number").VarcharValue);
        Assert.Equal("es", saved.Single(s => s.InternalName == "language").VarcharValue);
        // Saving must neither add nor drop settings.
        Assert.Equal(settings.Count, saved.Count);
    }

    [Fact]
    public async Task SubscriptionsAreAddedThenUpdatedForTheSubscriber()
    {
        var subscriber = (await client.GetFromJsonAsync<Subscriber>("/api/subscriber/get-by-reg-id/5001"))!;
        var types = (await client.GetFromJsonAsync<List<NotificationType>>("/api/notification-type/get-all"))!;
        var type = types.Single(t => t.InternalName == DatabaseValues.AlertTriggerNotificationTypeInternalName);
        var existing = (await client.GetFromJsonAsync<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{subscriber.SubscriberId}"))!
            .FirstOrDefault(s => s.FkSubscriptionNotificationTypeId == type.NotificationTypeId);
        // Add only when missing, so reruns on the same data still leave exactly one subscription
        // of this type for the Single below.
        if (existing is null)
            await client.PostAsJsonAsync("/api/subscription/add", new Subscription { FkSubscriptionSubscriberId = subscriber.SubscriberId, FkSubscriptionNotificationTypeId = type.NotificationTypeId, IsSendEmail = true, IsSendText = false });

        var added = (await client.GetFromJsonAsync<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{subscriber.SubscriberId}"))!.Single(s => s.FkSubscriptionNotificationTypeId == type.NotificationTypeId);
        // Flipping the stored flag ensures the update changes it, whatever value a previous run
        // left.
        added.IsSendText = !added.IsSendText;
        added.IsCallPhone = true;
        await client.PostAsJsonAsync("/api/subscription/update", added);

        var updated = (await client.GetFromJsonAsync<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{subscriber.SubscriberId}"))!.Single(s => s.FkSubscriptionNotificationTypeId == type.NotificationTypeId);
        // Same id afterwards: update changes the existing subscription instead of inserting one.
        Assert.Equal(added.SubscriptionId, updated.SubscriptionId);
        Assert.Equal(added.IsSendText, updated.IsSendText);
        Assert.True(updated.IsCallPhone);
    }

    [Fact]
    public async Task ResetPasswordLetsTheNewPasswordSignIn()
    {
        const string login = "staff@norbenor.local", seeded = "NorbeNor-Staff1";
        // Unique makes the new password differ from the seeded one and from earlier runs.
        var password = Unique("New-Password");
        try
        {
            // Type 1 with the internal endpoint resets the staff account's password.
            await client.PostAsJsonAsync("/api/reset-password/reset-password-internal/", new ResetPasswordBody { Type = 1, Email = login, NewPassword = password, ConfirmPassword = password });

            Assert.NotNull(await ServerFactory.SignInAsync(login, password));
            // The seeded password must stop working once it has been replaced.
            Assert.Null(await ServerFactory.SignInAsync(login, seeded));
            // An external reset for a login with no account must fail with a non-success status.
            Assert.False((await client.PostAsJsonAsync("/api/reset-password/reset-password-external/", new ResetPasswordBody { Type = 0, Email = "nobody@norbenor.local", NewPassword = password, ConfirmPassword = password })).IsSuccessStatusCode);
        }
        finally
        {
            // Restores the seeded password, because the pass-through test signs the staff account
            // in with it.
            await client.PostAsJsonAsync("/api/reset-password/reset-password-internal/", new ResetPasswordBody { Type = 1, Email = login, NewPassword = seeded, ConfirmPassword = seeded });
        }
    }
}
