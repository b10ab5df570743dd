using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using NorbeNor.Client.Components;
using NorbeNor.Client.Shared;

namespace NorbeNor.Tests;

/// <summary>
/// What the voter's pages show when the server refuses what they post.
/// </summary>
public class RefusedSaveTests
{
    [Fact]
    public async Task RefusedPreferencesAreNotReportedAsSaved()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en");
        await using var client = new ClientContext(request => request.RequestUri!.AbsolutePath switch
        {
            "/api/public-account/get/1" => """{"publicAccountId":1,"login":"voter@norbenor.local"}""",
            "/api/systempublicaccountsetting/get-with-names-by-pa-id/1" => """[{"systemPublicAccountSettingId":1,"internalName":"language","varcharValue":"en"}]""",
            "/api/systempublicaccountsetting/save-prefs/1" => null,
            _ => "[]"
        });
        await client.Session.SetItemAsync("systemSettings", new { emailNotifications = true });
        await client.Session.SetItemAsync("internalAccount", new { internalAccountId = 1 });
        client.Render<MudPopoverProvider>();
        var preferences = client.Render<PublicSubscriberPreferences>(p => p.Add(c => c.Id, 1).AddCascadingValue(new MainLayout()));
        preferences.WaitForState(() => preferences.Markup.Contains("Finish"));

        await preferences.FindAll("button").Single(b => b.TextContent.Contains("Finish")).ClickAsync(new());

        Assert.Contains(client.Requests, r => r.RequestUri!.AbsolutePath == "/api/systempublicaccountsetting/save-prefs/1");
        Assert.DoesNotContain("Your changes have been saved.", preferences.Markup);
        Assert.Contains(client.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Something went wrong. Please try again.");
    }
}
