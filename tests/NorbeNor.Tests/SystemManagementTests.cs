/*
 * Resolves Infrastructure services from fresh DI scopes and checks three reads. System settings
 * map onto their typed fields. The menu for user 1 comes back as a tree. A public account can be
 * looked up by login. The expected values are the seeded system-management data.
 */
using Microsoft.Extensions.DependencyInjection;
using NorbeNor.Infrastructure;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Tests;

/// <summary>
/// The Infrastructure services read the seeded system-management data through the running stand-in.
/// </summary>
[Collection(nameof(ServerCollection))]
public class SystemManagementTests(ServerFactory server)
{
    [Fact]
    public async Task SystemSettingsMapOntoTheirFields()
    {
        using var scope = server.Services.CreateScope();
        // All settings for the system with this internal name come back as one object, with each
        // setting mapped to a property.
        var settings = await server.Service<ISystemSettingService>(scope).GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName);

        Assert.False(settings.AllowExternalNotifications);
        Assert.True(settings.BallotStatusAdd);
        Assert.Equal(30, settings.NorbeNorLogoutMinutes);
        Assert.Equal("Sample County Elections", settings.MessageFromName);
        Assert.Equal("America/Chicago", settings.TextAlertSendingTimeZone);
    }

    [Fact]
    public async Task MenuItemsComeAsATreeForTheUser()
    {
        using var scope = server.Services.CreateScope();
        // GetMenuItemsAsync returns a result wrapper. Succeeded is checked before its Data is
        // used.
        var menu = await server.Service<IInternalAccountService>(scope).GetMenuItemsAsync(1);

        Assert.True(menu.Succeeded);
        Assert.Equal("/internal-user/1/ballot-statuses", menu.Data.Single(m => m.LocalizedNameIdentifier == "MenuItem-BallotStatuses").UrlPathLocation);
        // The Templates node's children come back in this order, and the comparison is
        // order-sensitive.
        Assert.Equal(["MenuItem-MessageTemplates", "MenuItem-AlertTriggerTemplates"],
            menu.Data.Single(m => m.LocalizedNameIdentifier == "MenuItem-Templates").Children!.Select(c => c.LocalizedNameIdentifier));
        Assert.Contains(menu.Data, m => m.LocalizedNameIdentifier == "MenuItem-ManageSubscribers");
    }

    [Fact]
    public async Task PublicAccountIsFoundByLoginAndAnUnknownLoginGivesAnEmptyAccount()
    {
        using var scope = server.Services.CreateScope();
        var publicAccounts = server.Service<IPublicAccountService>(scope);

        var voter = await publicAccounts.GetByLoginAsync("voter@norbenor.local");
        var nobody = await publicAccounts.GetByLoginAsync("nobody@norbenor.local");

        Assert.Equal(1, voter.PublicAccountId);
        Assert.Equal("Vera", voter.FirstName);
        // An unknown login yields an account object with id 0 and a null login rather than a null
        // result.
        Assert.Equal(0, nobody.PublicAccountId);
        Assert.Null(nobody.Login);
    }
}
