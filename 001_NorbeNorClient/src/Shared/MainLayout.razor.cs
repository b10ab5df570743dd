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
