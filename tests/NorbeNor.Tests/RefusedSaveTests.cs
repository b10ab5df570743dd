/*
 * Checks what two voter pages show when the server refuses a save. The client's response function
 * returns null for the save or reset path, which makes that request fail. Each test clicks the
 * page's submit button, then checks three things. The request was sent. The success text is absent
 * from the markup. The error snackbar appeared instead.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using NorbeNor.Client.Components;
using NorbeNor.Client.Pages;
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
        // The asserted texts are the English resources, so the culture is fixed before rendering.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en");
        // The account and its settings load normally so the page reaches its Finish button. Only
        // save-prefs is refused, and every other path gets an empty list.
        await using var client = new ClientContext(request => request.RequestUri!.AbsolutePath switch
        {
            "/api/public-account/get/1" => """{"publicAccountId":1,"login":"voter@norbenor.local"}""",
            "/api/systempublicaccountsetting/get-with-names-by-pa-id/1" => """[{"systemPublicAccountSettingId":1,"internalName":"language","varcharValue":"en"}]""",
            "/api/systempublicaccountsetting/save-prefs/1" => null,
            _ => "[]"
        });
        // The page reads system settings and the internal account from the session, so both are
        // stored before rendering.
        await client.Session.SetItemAsync("systemSettings", new { emailNotifications = true });
        await client.Session.SetItemAsync("internalAccount", new { internalAccountId = 1 });
        // MudBlazor popovers used by the page need a MudPopoverProvider in the context.
        client.Render<MudPopoverProvider>();
        var preferences = client.Render<PublicSubscriberPreferences>(p => p.Add(c => c.Id, 1).AddCascadingValue(new MainLayout()));
        // The page loads its data asynchronously. Waiting for the Finish button keeps the click
        // from landing on a half-loaded page.
        preferences.WaitForState(() => preferences.Markup.Contains("Finish"));

        await preferences.FindAll("button").Single(b => b.TextContent.Contains("Finish")).ClickAsync(new());

        Assert.Contains(client.Requests, r => r.RequestUri!.AbsolutePath == "/api/systempublicaccountsetting/save-prefs/1");
        Assert.DoesNotContain("Your changes have been saved.", preferences.Markup);
        Assert.Contains(client.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Something went wrong. Please try again.");
    }

    [Fact]
    public async Task RefusedPasswordResetIsNotReportedAsDone()
    {
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en");
        await using var client = new ClientContext(request => request.RequestUri!.AbsolutePath.StartsWith("/api/reset-password/") ? null : "{}");
        // The URL is set before rendering so the page reads its type and email from the query
        // string.
        client.Services.GetRequiredService<NavigationManager>().NavigateTo("resetpassword?type=0&email=nobody@norbenor.local");
        var page = client.Render<ResetPassword>();

        // Both password inputs get the same value, so the page's own match check passes and the
        // request is actually sent.
        for (var field = 0; field < 2; field++)
            await page.FindAll("input[type=password]")[field].ChangeAsync(new() { Value = "NewPassword1" });
        await page.FindAll("button").Single(b => b.TextContent.Contains("Reset Password")).ClickAsync(new());

        Assert.Contains(client.Requests, r => r.RequestUri!.AbsolutePath == "/api/reset-password/reset-password-external/");
        Assert.DoesNotContain("Your password has been reset.", page.Markup);
        Assert.Contains(client.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Something went wrong. Please try again.");
    }
}
