/*
 * Provides the same URL- and token-driven entries as NavMenu, wrapped in a MudMenu popover that
 * opens when the menu icon is left-clicked. OnInitializedAsync seeds InternalId from the token and
 * fetches the menu. Each parameter set then re-parses the URL in SetIds, pushes both ids to the
 * cascaded MainLayout and fetches again. The unawaited GetMenuItems re-renders only when a
 * non-empty list for the still-current id arrives. BuildRenderTree places the style block, the
 * activator icon and a fixed-width MudNavMenu inside the popover.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Net.Http.Json;
using NorbeNor.Infrastructure.Models.SystemManagement;

namespace NorbeNor.Client.Shared
{
    public class NavMenuMobile : ComponentBase
    {
        private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";

        private const string MenuIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 18h16c.55 0 1-.45 1-1s-.45-1-1-1H4c-.55 0-1 .45-1 1s.45 1 1 1zm0-5h16c.55 0 1-.45 1-1s-.45-1-1-1H4c-.55 0-1 .45-1 1s.45 1 1 1zM3 7c0 .55.45 1 1 1h16c.55 0 1-.45 1-1s-.45-1-1-1H4c-.55 0-1 .45-1 1z\"/>";

        /// <summary>
        /// Carries the NavMenu rules plus two more: zero vertical list padding and a shadow on
        /// popovers. Because the block is document-wide CSS while rendered, these also reach any
        /// other MudBlazor list or popover on the page.
        /// </summary>
        private const string MenuStyle = """
        <style>
            .mud-navmenu {
                color: white;
                font-size: 14px;
                font-family: Helvetica, sans-serif;
            }

            .mud-nav-link {
                color: white;
                border-bottom: solid 1px rgba(255, 255, 255, .15);
                border-left: solid 5px transparent;
            }

                .mud-nav-link:hover {
                    background-color: rgb(68, 69, 154, 0.4) !important;
                    font-weight: bold !important;
                }

                .mud-nav-link svg {
                    color: white !important;
                }

                .mud-nav-link.active:not(.mud-nav-link-disabled) {
                    background-color: #44459a !important;
                    font-weight: bold !important;
                    color: white !important;
                    border-left: solid 5px #6264ff;
                }

            .mud-nav-group {
                border-bottom: solid 1px rgba(255, 255, 255, .15);
            }

                .mud-nav-group .mud-nav-link {
                    border-bottom: none !important;
                }

                .mud-nav-group:has(.mud-nav-link.active) {
                }

                    .mud-nav-group:has(.mud-nav-link.active) button {
                        background-color: rgba(68, 69, 154) !important;
                        border-left: solid 5px #6264ff;
                    }

                    .mud-nav-group:has(.mud-nav-link.active) .mud-collapse-container .mud-nav-link {
                        background-color: rgba(68, 69, 154, 0.4) !important;
                    }

                .mud-nav-group .mud-nav-link.active {
                    color: #a7ba27 !important;
                    border-left: solid 5px transparent;
                }

                    .mud-nav-group .mud-nav-link.active svg {
                        color: #a7ba27 !important;
                    }

            .mud-nav-link-expand-icon {
                color: white !important;
                fill: white !important;
            }

            .mud-list-padding{
                padding-top: 0px !important;
                padding-bottom: 0px !important;
            }

            .mud-popover{
                box-shadow: 2px 2px 6px #555;
            }
        </style>
        """;

        [Inject]
        private IStringLocalizer<SharedResources> SharedLoc { get; set; } = default!;

        [Inject]
        private NavigationManager Navigator { get; set; } = default!;

        [Inject]
        private TokenService TokenService { get; set; } = default!;

        [Inject]
        private HttpClient Client { get; set; } = default!;

        /// <summary>
        /// Empty until a successful reply replaces it, so the popover lists no fetched items before
        /// then.
        /// </summary>
        private List<GetMenuItemResult.MenuItem> MenuItems = new List<GetMenuItemResult.MenuItem>();

        /// <summary>
        /// SetIds writes both parsed ids here, so the layout sees whatever this component last read
        /// from the URL.
        /// </summary>
        [CascadingParameter] public MainLayout Layout { get; set; } = default!;

        public string? Id;
        public string? InternalId;
        public string? QueryParameter;

        protected async override Task OnInitializedAsync()
        {
            string? internalId = await TokenService.GetUserIdFromToken();

            if (!string.IsNullOrEmpty(internalId))
            {
                // The chained assignment sets the field that GetMenuItems reads, so it must come
                // before the call.
                Layout.CurrentInternalUserId = InternalId = internalId;
                GetMenuItems();
            }
        }

        protected override Task OnParametersSetAsync()
        {
            // Overwrites the token-derived InternalId with the internal-user URL segment, or with
            // an empty string when there is none.
            SetIds();

            return Task.CompletedTask;
        }

        public void HandleNorbeNorHomeClick(MouseEventArgs c)
        {
            // Ids are re-read from the current URI before NavigateTo, so they reflect the page
            // being left, not the root.
            SetIds();

            Navigator.NavigateTo("/");
        }

        private void SetIds()
        {
            var urlParts = Navigator.Uri.Split('/', '?');
            Layout.CurrentUserId = Id = GetUrlIdPart(urlParts, "user");
            Layout.CurrentInternalUserId = InternalId = GetUrlIdPart(urlParts, "internal-user");
            // The fetch uses the ids just parsed. It runs until its first await and returns, so
            // the query parsing below does not wait for the reply.
            GetMenuItems();

            var lastIndex = Navigator.Uri.LastIndexOf('?');

            // Requires a "?" that is not the last character. For ...?x=1, QueryParameter becomes
            // "?x=1" with the mark included; otherwise the previous value stays.
            if (lastIndex != -1 && lastIndex < Navigator.Uri.Length - 1)
            {
                QueryParameter = Navigator.Uri[lastIndex..];
            }
        }

        private static string GetUrlIdPart(string[] urlParts, string urlPhrase)
        {
            // Returns the part right after the first exact match. An absent phrase, or one that is
            // the final part, gives an empty string, and "user/" at the end of a path gives the
            // empty part after the slash.
            var index = Array.IndexOf(urlParts, urlPhrase);

            if (index >= 0 && urlParts.Length > index + 1)
            {
                return urlParts[index + 1];
            }

            return string.Empty;
        }

        private async void GetMenuItems()
        {
            // No request is sent for a null or empty id. The id goes into the userId query value
            // exactly as read from the URL or the token.
            if (!string.IsNullOrEmpty(InternalId))
            {
                var requestedId = InternalId;
                string endpoint = $"/api/internal-account/get-menu-items?userId={requestedId}";
                var data = await Client.GetFromJsonAsyncSafe<GetMenuItemResult>(endpoint);

                // A reply for an id that is no longer the current one is dropped, so a late reply
                // cannot overwrite a newer menu.
                if (requestedId == InternalId && data != null && data.Succeeded && data.Data != null)
                {
                    MenuItems = data.Data;

                    // A successful empty list replaces the items but does not request a re-render.
                    if (MenuItems.Count > 0)
                    {
                        StateHasChanged();
                    }
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are constants per source position, letting Blazor's diff match
            // frames between renders. The loop in RenderMenuContent reuses 28 and 29 for every
            // item.
            builder.AddMarkupContent(0, MenuStyle);
            builder.OpenComponent<MudMenu>(1);
            // AnchorOrigin BottomRight anchors the popover to the icon's bottom-right corner,
            // Dense tightens item spacing, and ActivationEvent LeftClick opens it on a left click.
            builder.AddComponentParameter(2, "AnchorOrigin", Origin.BottomRight);
            builder.AddComponentParameter(3, "Dense", true);
            builder.AddComponentParameter(4, "style", "margin-left:10px; margin-right: 10px;");
            builder.AddComponentParameter(5, "ActivationEvent", MouseEvent.LeftClick);
            // The activator fragment is the clickable part: a MudIcon drawn from the MenuIcon path
            // data.
            builder.AddAttribute(6, "ActivatorContent", (RenderFragment)(activator =>
            {
                activator.OpenComponent<MudIcon>(7);
                activator.AddComponentParameter(8, "Icon", MenuIcon);
                activator.CloseComponent();
            }));
            // The popover content wraps a 250px MudNavMenu in a div with class navMenu and a 3px
            // margin. RenderMenuContent fills that MudNavMenu with the entries.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "navMenu");
                content.AddAttribute(12, "style", "margin: 3px;");
                content.OpenComponent<MudNavMenu>(13);
                content.AddComponentParameter(14, "style", "width: 250px;");
                content.AddAttribute(15, "ChildContent", (RenderFragment)RenderMenuContent);
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void RenderMenuContent(RenderTreeBuilder builder)
        {
            // Shows the root link only when both ids parsed as the empty string. It targets the
            // app's base URI and is active only on an exact URL match.
            if (Id == "" && InternalId == "")
            {
                builder.OpenComponent<MudNavLink>(16);
                builder.AddComponentParameter(17, "Icon", HomeIcon);
                builder.AddComponentParameter(18, "Href", Navigator.ToAbsoluteUri("").ToString());
                builder.AddComponentParameter(19, "Match", NavLinkMatch.All);
                builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, SharedLoc["Home"].Value)));
                builder.CloseComponent();
            }

            // Appears whenever a user segment was parsed, alongside any fetched items below.
            if (Id != "")
            {
                builder.OpenComponent<MudNavLink>(22);
                builder.AddComponentParameter(23, "Icon", HomeIcon);
                builder.AddComponentParameter(24, "Href", Navigator.ToAbsoluteUri($"/user/{Id}/").ToString());
                builder.AddComponentParameter(25, "Match", NavLinkMatch.All);
                builder.AddAttribute(26, "ChildContent", (RenderFragment)(content => content.AddContent(27, SharedLoc["UserHome"].Value)));
                builder.CloseComponent();
            }

            // Renders one MenuItemComponent per fetched item, passing the item as its Item
            // parameter.
            if (InternalId != "" && MenuItems != null && MenuItems.Count > 0)
            {
                foreach (var item in MenuItems)
                {
                    builder.OpenComponent<MenuItemComponent>(28);
                    builder.AddComponentParameter(29, "Item", item);
                    builder.CloseComponent();
                }
            }
        }
    }
}
