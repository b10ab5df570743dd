/*
 * Checks that only the code sent by text verifies a phone number. The component gets a parent
 * preferences object holding phone 5555550100. Clicking its button posts a notification whose
 * message ends in a four-digit code. The code is read from that recorded request. A wrong code
 * leaves the parent unverified, and the right one marks the number verified and turns text alerts
 * on.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using Bunit;
using MudBlazor;
using NorbeNor.Client.Components;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Tests;

/// <summary>
/// The phone number's verification: the code sent by text must be typed back before text alerts
/// count as verified.
/// </summary>
public class PhoneNumberAlertsTests
{
    [Fact]
    public async Task OnlyTheCodeSentByTextVerifiesTheNumber()
    {
        // Only the subscriber lookup by public account returns data, a subscriber with id 3. Every
        // other request gets an empty JSON object.
        await using var client = new ClientContext(request => request.RequestUri!.AbsolutePath.Contains("get-by-pa-id") ? """{"subscriberId":3}""" : "{}");
        // MudBlazor dialogs render only when a MudDialogProvider is present in the same context.
        client.Render<MudDialogProvider>();
        var parent = new PreferencesComponentBase { Id = 1, PreferenceSettings = new PreferenceSettings { phoneNotification = true, phoneNumber = "5555550100" } };
        var alerts = client.Render<PhoneNumberAlerts>(p => p
            .Add(a => a.Parent, parent)
            .Add(a => a.UseMinimalFunctionality, true)
            .Add(a => a.DefaultToEnabledOnVerifySuccess, true));

        await alerts.Find("button").ClickAsync(new());
        var sent = await client.Requests.Single(r => r.RequestUri!.AbsolutePath == "/api/notification/send").Content!.ReadFromJsonAsync<Notification>();
        // The code is taken from the last four digits of the sent message.
        var code = int.Parse(Regex.Match(sent!.Message!, @"\d{4}$").Value);
        Assert.Equal(5555550100, sent.TextDestination);
        Assert.Equal(3, sent.FkNotificationSubscriberId);

        await alerts.InvokeAsync(() =>
        {
            // The wrong code is one less than the real code. It becomes 1001 when the code is
            // 1000, so the guess stays four digits and still differs.
            alerts.Instance.Properties.TextConfirmationCode = code == 1000 ? 1001 : code - 1;
            return alerts.Instance.HandleTextVerifySubmitClick();
        });
        Assert.False(parent.PreferenceSettings.textVerified);
        Assert.False(alerts.Instance.Properties.TextVerifyCloseShow);

        await alerts.InvokeAsync(() =>
        {
            alerts.Instance.Properties.TextConfirmationCode = code;
            return alerts.Instance.HandleTextVerifySubmitClick();
        });
        Assert.True(parent.PreferenceSettings.textVerified);
        Assert.True(parent.PreferenceSettings.textNotification);
        Assert.True(alerts.Instance.Properties.TextVerifyCloseShow);
    }
}
