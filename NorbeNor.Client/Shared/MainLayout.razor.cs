using Blazored.SessionStorage;
using MudBlazor;
using NorbeNor.Client.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using NorbeNor.Infrastructure.Models.SystemManagement;
using Microsoft.Extensions.Localization;

namespace NorbeNor.Client.Shared;

/// <summary>
/// Renders one menu entry: a plain link when it has no children, otherwise an always-expanded group
/// that renders each child through this same component, to any depth.
/// </summary>
public class MenuItemComponent :  Microsoft.AspNetCore.Components.ComponentBase
{
    [Microsoft.AspNetCore.Components.Parameter] 
    public GetMenuItemResult.MenuItem? Item { get; set; }

    [Microsoft.AspNetCore.Components.Inject] 
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // A null item or a null or empty child list all take the link branch.
        if ((Item?.Children == null || !(Item.Children.Count > 0)))
        {
            __builder.OpenComponent<MudBlazor.MudNavLink>(0);
            __builder.AddComponentParameter(1, "Href", Item?.UrlPathLocation);
            // Prefix matching keeps the entry highlighted on any address below its own path.
            __builder.AddComponentParameter(2, "Match", Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix);
            // A missing icon name falls back to "Home".
            __builder.AddComponentParameter(3, "Icon", NorbeNor.Client.Helpers.IconHelper.GetFilledIcons(Item?.Icon ?? "Home"));
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 => {
                __builder2.OpenComponent<MudBlazor.MudTooltip>(5);
                // Both label keys are read straight from Item, so an item without them fails here
                // rather than showing blank text.
                __builder2.AddComponentParameter(6, "Text", (string)SharedLoc[Item!.LocalizedToolTipIdentifier]);
                __builder2.AddComponentParameter(7, "Placement", MudBlazor.Placement.Bottom);
                __builder2.AddComponentParameter(8, "Arrow", true);
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
                    __builder3.AddContent(10, SharedLoc[Item.LocalizedNameIdentifier]);
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenComponent<MudBlazor.MudNavGroup>(11);
            __builder.AddComponentParameter(12, "Title", (string)SharedLoc[Item.LocalizedNameIdentifier]);
            __builder.AddComponentParameter(13, "Icon", NorbeNor.Client.Helpers.IconHelper.GetFilledIcons(Item.Icon));
            // Groups start open so nested entries are visible without a click.
            __builder.AddComponentParameter(14, "Expanded", true);
            __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 => {
                foreach (var child in Item.Children)
                {
                    __builder2.OpenComponent<MenuItemComponent>(16);
                    __builder2.AddComponentParameter(17, "Item", child);
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
    }
}

/// <summary>
/// The page frame: menus, language selector and the page. It cascades itself, so pages and menus
/// can share the current user ids, and it writes the NorbeNor system settings to the session's
/// "systemSettings" before any page is shown.
/// </summary>
public partial class MainLayout
{
    [Microsoft.AspNetCore.Components.Inject] private HttpClient Http { get; set; } = null!;
    [Microsoft.AspNetCore.Components.Inject] private ISessionStorageService SessionStorage { get; set; } = null!;
    [Microsoft.AspNetCore.Components.Inject] private Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; } = null!;

    private bool _loading = true;

    /// <summary>
    /// The public account id the page is showing, or empty.
    /// </summary>
    public string? CurrentUserId { get; set; }

    /// <summary>
    /// The staff user id the page is showing, or empty.
    /// </summary>
    public string? CurrentInternalUserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var systemSettings = await Http.GetFromJsonAsyncSafe<NorbeNor.Domain.Models.SystemSettings>("/api/system-setting/get-norbenor", null, nameof(OnInitializedAsync));
        await SessionStorage.SetItemAsync("systemSettings", systemSettings ?? new NorbeNor.Domain.Models.SystemSettings());
        _loading = false;
    }

    /// <summary>
    /// Whether the signed-in public account is the one the page shows; a page showing no account
    /// passes. On a mismatch the browser is sent to the access-denied page.
    /// </summary>
    public async Task<bool> AuthenticatedUserIdMatches()
    {
        if (string.IsNullOrEmpty(CurrentUserId))
            return true;

        var authenticatedUserId = await SessionStorage.GetItemAsync<int?>("authenticatedUserId");
        if (authenticatedUserId?.ToString() == CurrentUserId)
            return true;

        NavigationManager.NavigateTo("/accessdenied");
        return false;
    }

    /// <summary>
    /// A stored UTC time in the browser's time zone.
    /// </summary>
    public DateTime? ConvertDate(DateTime? value) =>
        value is null ? null : TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc), TimeZoneInfo.Local);
}
