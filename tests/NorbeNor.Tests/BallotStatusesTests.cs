/*
 * Renders the Ballot Statuses page with bUnit, where Answer supplies the JSON the page gets for
 * each API path. EditArrivedLateAsync prepares the culture and session, renders the page, waits
 * for its data and opens the edit dialog for the "Arrived late" row. Each test then submits and
 * checks the recorded requests, the markup and the snackbar.
 */
using System.Globalization;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using NorbeNor.Client.Pages.InternalUsers;

namespace NorbeNor.Tests;

/// <summary>
/// The Ballot Statuses page's edit dialog, with the county's two rejection reasons entered.
/// </summary>
public class BallotStatusesTests
{
    /// <summary>
    /// Two statuses share the name "Rejected" and differ only by reason. An update maps to null
    /// only when saves are refused, which ClientContext answers with a 500. Otherwise the update
    /// and every other path fall through to "[]".
    /// </summary>
    private static string? Answer(HttpRequestMessage request, bool refuseSaves) => request.RequestUri!.AbsolutePath switch
    {
        "/api/ballot-status/get-all-with-fk" => """
            [{"ballotStatusId":6,"fkBallotStatusAccountOrgId":1,"internalStatusName":"Rejected","internalStatusReason":"Missing signature","externalStatusReason":"Missing signature","isEnabled":true,"statusOrder":1},
             {"ballotStatusId":7,"fkBallotStatusAccountOrgId":1,"internalStatusName":"Rejected","internalStatusReason":"Arrived late","externalStatusReason":"Arrived late","isEnabled":true,"statusOrder":2}]
            """,
        "/api/system-value/get-all-by-category-name/ballot_status" => """[{"systemValueId":3,"internalName":"Rejected","varcharValue":"Rejected","valueTypeInternalName":"varchar"}]""",
        "/api/system-value/get-all-by-category-name/Rejected" => """
            [{"systemValueId":8,"internalName":"Missing signature","varcharValue":"Missing signature","valueTypeInternalName":"varchar"},
             {"systemValueId":9,"internalName":"Arrived late","varcharValue":"Arrived late","valueTypeInternalName":"varchar"}]
            """,
        "/api/ballot-status/update" when refuseSaves => null,
        _ => "[]"
    };

    private static async Task<(ClientContext Client, IRenderedComponent<BallotStatuses> Page)> EditArrivedLateAsync(bool refuseSaves)
    {
        // English culture, so the localized texts match the English strings the tests assert.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en");
        var client = new ClientContext(request => Answer(request, refuseSaves));
        // Gives the page view and edit flags and the internal account of organization 1 before it
        // renders.
        await client.Session.SetItemAsync("systemSettings", new { ballotStatusView = true, ballotStatusEdit = true });
        await client.Session.SetItemAsync("internalAccount", new { accountOrgId = 1 });
        // MudBlazor popovers, used by the selects and the dialog, need a rendered
        // MudPopoverProvider.
        client.Render<MudPopoverProvider>();
        var page = client.Render<BallotStatuses>(p => p.Add(b => b.Id, 1));
        // The list loads asynchronously, so the test waits until the row appears before searching
        // for it.
        page.WaitForState(() => page.Markup.Contains("Arrived late"));
        // The first button in the "Arrived late" row is the one the tests click to open the edit
        // dialog.
        await page.FindAll("tr").Single(r => r.TextContent.Contains("Arrived late")).QuerySelector("button")!.ClickAsync(new());
        return (client, page);
    }

    [Fact]
    public async Task ChangingOnlyTheReasonToAnEnteredOneIsRefused()
    {
        var (client, page) = await EditArrivedLateAsync(refuseSaves: false);
        await using var _ = client;

        // The second int select holds the reason. Setting it to 8 ("Missing signature") turns
        // status 7 into "Rejected" with the same name and reason as status 6.
        await page.InvokeAsync(() => page.FindComponents<MudSelect<int>>()[1].Instance.ValueChanged.InvokeAsync(8));
        await page.FindAll("button").Single(b => b.TextContent.Contains("Submit")).ClickAsync(new());

        Assert.Contains("This status name and reason are already entered.", page.Markup);
        // The duplicate is caught on the client, so no update request is sent.
        Assert.DoesNotContain(client.Requests, r => r.RequestUri!.AbsolutePath == "/api/ballot-status/update");
    }

    [Fact]
    public async Task ARefusedSaveKeepsTheDialogOpenAndSaysSo()
    {
        var (client, page) = await EditArrivedLateAsync(refuseSaves: true);
        await using var _ = client;

        // Submits unchanged, so the update reaches Answer and gets a 500.
        await page.FindAll("button").Single(b => b.TextContent.Contains("Submit")).ClickAsync(new());

        Assert.Contains(client.Requests, r => r.RequestUri!.AbsolutePath == "/api/ballot-status/update");
        // The dialog title still in the markup shows the dialog stayed open.
        Assert.Contains("Edit Ballot Status", page.Markup);
        Assert.Contains(client.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message == "Something went wrong. Please try again.");
    }
}
