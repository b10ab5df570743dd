/*
 * Preferences page for a public user at /user/{Id}/preferences. It copies the route Id onto the
 * layout as the current user id and awaits the layout's authenticated-id check. It renders a
 * localized title and a PublicSubscriberPreferences component for that Id.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Components;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Pages.PublicUsers;

[Route("/user/{Id:int}/preferences")]
public class Preferences : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [CascadingParameter] public MainLayout Layout { get; set; } = null!;

    [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    [Parameter] public int Id { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The layout keeps the id as a string, so the int route value is converted here, e.g. 42 →
        // "42".
        Layout.CurrentUserId = Id.ToString();
        // The check's boolean result is not used to choose what this page renders.
        await Layout.AuthenticatedUserIdMatches();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, SharedLoc["Preferences"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<PublicSubscriberPreferences>(4);
        // The route Id is forwarded unchanged, so the child loads preferences for the same user.
        builder.AddComponentParameter(5, "Id", Id);
        builder.CloseComponent();
    }
}
