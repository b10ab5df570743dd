/*
 * Builds the app's root render tree by hand. A Router scans this assembly for routable components
 * and renders a matched page through RouteView, using MainLayout as the default layout. An
 * unmatched address gets a localized page title and an alert paragraph inside MainLayout.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using NorbeNor.Client.Shared;
using NorbeNor.Infrastructure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;

namespace NorbeNor.Client;

public class App : ComponentBase
{
    /// <summary>
    /// Filled by injection before rendering; the null! initializer only quiets nullable warnings.
    /// </summary>
    [Microsoft.AspNetCore.Components.Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Sequence numbers are fixed per call site so the renderer can diff trees between renders;
        // they must not be computed at runtime.
        __builder.OpenComponent<Router>(0);
        __builder.AddComponentParameter(1, nameof(Router.AppAssembly), typeof(App).Assembly);
        // The router calls this template with the RouteData of each matched page.
        __builder.AddAttribute(2, nameof(Router.Found),
            new RenderFragment<RouteData>(routeData => new RenderFragment(__builder2 =>
            {
                __builder2.OpenComponent<RouteView>(3);
                __builder2.AddComponentParameter(4, nameof(RouteView.RouteData), routeData);
                __builder2.AddComponentParameter(5, nameof(RouteView.DefaultLayout), typeof(MainLayout));
                __builder2.CloseComponent();
            })));
        __builder.AddAttribute(6, nameof(Router.NotFound), new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<PageTitle>(7);
            __builder2.AddAttribute(8, nameof(PageTitle.ChildContent), new RenderFragment(__builder3 => { __builder3.AddContent(9, SharedLoc["NotFound"]); }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\r\n        ");
            __builder2.OpenComponent<LayoutView>(11);
            __builder2.AddComponentParameter(12, nameof(LayoutView.Layout), typeof(MainLayout));
            __builder2.AddAttribute(13, nameof(LayoutView.ChildContent), new RenderFragment(__builder3 =>
            {
                __builder3.OpenElement(14, "p");
                // The alert role lets screen readers announce the not-found message.
                __builder3.AddAttribute(15, "role", "alert");
                __builder3.AddContent(16, SharedLoc["NothingAtThisAddress"]);
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();
        }));
        // Each OpenComponent or OpenElement must be closed in reverse order, so this outermost
        // close comes last.
        __builder.CloseComponent();
    }
}
