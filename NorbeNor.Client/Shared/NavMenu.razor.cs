/*
 * Renders a 250px side navigation menu whose entries come from ids in the current URL and from a
 * per-user menu fetched over HTTP. On initialization, the id from the token service seeds
 * InternalId and starts a menu fetch. Each later parameter set re-parses the URL in SetIds, copies
 * the ids to the cascaded MainLayout and fetches again. GetMenuItems runs unawaited and re-renders
 * when a non-empty list arrives. BuildRenderTree emits the style block, then a MudNavMenu holding
 * a root link, a user home link, or one MenuItemComponent per fetched item.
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
    public class NavMenu : ComponentBase
    {
        private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";

        /// <summary>
        /// Emitted as raw markup on every render, so while it is in the page these rules apply to
        /// MudBlazor nav classes document-wide. The active-link rules give the current entry a
        /// coloured left border, and inside a nav group they recolour the group button and the
        /// active child.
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
        /// Starts empty, so a render before any reply shows no fetched entries. Each successful
        /// reply replaces the whole list.
        /// </summary>
        private List<GetMenuItemResult.MenuItem> MenuItems = new List<GetMenuItemResult.MenuItem>();

        /// <summary>
        /// Cascaded from the layout. OnInitializedAsync and SetIds write the current ids into it so
        /// the layout shares them.
        /// </summary>
        [CascadingParameter] public MainLayout Layout { get; set; } = default!;

        public string? Id;
        public string? InternalId;
        public string? QueryParameter;

        protected async override Task OnInitializedAsync()
        {
            string? internalId = await TokenService.GetUserIdFromToken();

            if(!string.IsNullOrEmpty(internalId))
            {
                // InternalId must be set before GetMenuItems, which reads the field rather than
                // taking an argument.
                Layout.CurrentInternalUserId = InternalId = internalId;
                GetMenuItems();
            }
        }

        protected override Task OnParametersSetAsync()
        {
            // Runs after initialization and on each parameter change. The token-derived InternalId
            // is then replaced by the URL's internal-user segment, or by an empty string when the
            // URL has none.
            SetIds();

            return Task.CompletedTask;
        }

        public void HandleNorbeNorHomeClick(MouseEventArgs c)
        {
            // Ids are read from the URI as it is before navigating to the root, so they describe
            // the page being left.
            SetIds();

            Navigator.NavigateTo("/");
        }

        private void SetIds()
        {
            var urlParts = Navigator.Uri.Split('/', '?');
            Layout.CurrentUserId = Id = GetUrlIdPart(urlParts, "user");
            Layout.CurrentInternalUserId = InternalId = GetUrlIdPart(urlParts, "internal-user");
            GetMenuItems();

            // The slice keeps the question mark, so for .../user/42?tab=1 QueryParameter becomes
            // "?tab=1". When the URI has no "?" or ends with one, QueryParameter keeps its
            // previous value.
            var lastIndex = Navigator.Uri.LastIndexOf('?');

            if(lastIndex != -1 && lastIndex < Navigator.Uri.Length - 1)
            {
                QueryParameter = Navigator.Uri[lastIndex..];
            }
        }

        private static string GetUrlIdPart(string[] urlParts, string urlPhrase)
        {
            // Array.IndexOf needs an exact, case-sensitive match of a whole part and takes the
            // first occurrence. With the parts above, "user" sits at index 3 and "42" is returned.
            // A phrase that is absent or is the last part yields an empty string.
            var index = Array.IndexOf(urlParts, urlPhrase);

            if (index >= 0 && urlParts.Length > index + 1)
            {
                return urlParts[index + 1];
            }

            return string.Empty;
        }

        private async void GetMenuItems()
        {
            // Skipped for null or empty ids, which SetIds produces whenever the URL has no
            // internal-user segment.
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

                    // An empty list still replaces MenuItems but requests no re-render here.
                    if (MenuItems.Count > 0)
                    {
                        StateHasChanged();
                    }
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so Blazor's diff can match frames
            // across renders. The loop in RenderMenuContent reuses 16 and 17 for every item.
            builder.AddMarkupContent(0, MenuStyle);
            builder.OpenComponent<MudNavMenu>(1);
            builder.AddComponentParameter(2, "style", "width: 250px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderMenuContent);
            builder.CloseComponent();
        }

        private void RenderMenuContent(RenderTreeBuilder builder)
        {
            // Compares against the empty string that GetUrlIdPart returns, so the root link
            // appears only when neither id segment is in the URL. ToAbsoluteUri("") resolves to
            // the app's base URI, and NavLinkMatch.All marks the link active only on an exact URL
            // match.
            if (Id == "" && InternalId == "")
            {
                builder.OpenComponent<MudNavLink>(4);
                builder.AddComponentParameter(5, "Icon", HomeIcon);
                builder.AddComponentParameter(6, "Href", Navigator.ToAbsoluteUri("").ToString());
                builder.AddComponentParameter(7, "Match", NavLinkMatch.All);
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, SharedLoc["Home"].Value)));
                builder.CloseComponent();
            }

            // Links to /user/{Id}/ whenever a user segment was parsed, independent of the
            // internal-user branch below.
            if (Id != "")
            {
                builder.OpenComponent<MudNavLink>(10);
                builder.AddComponentParameter(11, "Icon", HomeIcon);
                builder.AddComponentParameter(12, "Href", Navigator.ToAbsoluteUri($"/user/{Id}/").ToString());
                builder.AddComponentParameter(13, "Match", NavLinkMatch.All);
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, SharedLoc["UserHome"].Value)));
                builder.CloseComponent();
            }

            // Each fetched item is passed to its own MenuItemComponent as the Item parameter.
            if (InternalId != "" && MenuItems != null && MenuItems.Count > 0)
            {
                foreach (var item in MenuItems)
                {
                    builder.OpenComponent<MenuItemComponent>(16);
                    builder.AddComponentParameter(17, "Item", item);
                    builder.CloseComponent();
                }
            }
        }
    }
}
