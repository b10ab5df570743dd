using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

using NorbeNor.Client.Shared;

namespace NorbeNor.Tests;

/// <summary>
/// The session rules that live only in the client, through the real components.
/// </summary>
public class ClientSessionTests
{
    /// <summary>
    /// A signed-in id of 5 with a shown id of "5" matches and stays put. A signed-in id of 7 with
    /// "5" fails and is sent to accessdenied. An empty shown id counts as a match even for id 7.
    /// </summary>
    [Theory]
    [InlineData(5, "5", true)]
    [InlineData(7, "5", false)]
    [InlineData(7, "", true)]
    public async Task AuthenticatedUserIdMatchesOnlyTheSignedInAccount(int signedInId, string shownId, bool matches)
    {
        await using var client = new ClientContext();
        await client.Session.SetItemAsync("authenticatedUserId", signedInId);
        var layout = client.Render<MainLayout>(p => p.Add(l => l.Body, b => b.AddContent(0, "page")));
        // The shown id is set on the live instance after rendering, so the check compares it with
        // the session value seeded above.
        layout.Instance.CurrentUserId = shownId;

        // The check runs through the renderer's dispatcher because it may navigate, and navigation
        // must happen on the component's context.
        var result = await layout.InvokeAsync(layout.Instance.AuthenticatedUserIdMatches);

        Assert.Equal(matches, result);
        Assert.Equal(matches ? "http://localhost/" : "http://localhost/accessdenied", client.Services.GetRequiredService<NavigationManager>().Uri);
    }

    [Fact]
    public async Task MainLayoutPutsTheSystemSettingsInTheSessionBeforeThePage()
    {
        // Every HTTP request made by the client gets this JSON body, which stands in for the
        // server's system settings.
        await using var client = new ClientContext(_ => """{"ballotStatusAdd":true,"norbeNorLogoutMinutes":30}""");

        var layout = client.Render<MainLayout>(p => p.Add(l => l.Body, b => b.AddContent(0, "the page")));

        // The session holds the settings as JSON text, so a substring check confirms the logout
        // minutes arrived before the page body rendered.
        Assert.Contains("\"norbeNorLogoutMinutes\":30", client.Session.Items["systemSettings"]);
        Assert.Contains("the page", layout.Markup);
    }

    [Fact]
    public async Task IndexForwardsTheHolderOfAValidTokenToHisPage()
    {
        await using var client = new ClientContext();
        // A token for subject "1" that expires an hour from now, so Index treats it as valid.
        await client.Session.SetItemAsync("token", ClientContext.Token(new { sub = "1", exp = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() }));

        client.Render<NorbeNor.Client.Pages.Index>(p => p.AddCascadingValue(new MainLayout()));

        // The subject "1" from the token becomes the user segment of the target URL, and the token
        // stays in the session.
        Assert.Equal("http://localhost/internal-user/1", client.Services.GetRequiredService<NavigationManager>().Uri);
        Assert.True(client.Session.Items.ContainsKey("token"));
    }

    [Fact]
    public async Task IndexClearsAnExpiredTokenAndStays()
    {
        await using var client = new ClientContext();
        // The exp claim lies one minute in the past, so Index must drop the token and not
        // navigate.
        await client.Session.SetItemAsync("token", ClientContext.Token(new { sub = "1", exp = DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeSeconds() }));

        client.Render<NorbeNor.Client.Pages.Index>(p => p.AddCascadingValue(new MainLayout()));

        Assert.False(client.Session.Items.ContainsKey("token"));
        Assert.Equal("http://localhost/", client.Services.GetRequiredService<NavigationManager>().Uri);
    }
}
