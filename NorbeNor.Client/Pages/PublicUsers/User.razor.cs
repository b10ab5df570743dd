/*
 * Public user's alerts page at /user or /user/{Id}. On init it sets the layout's current user id,
 * empty when no Id is given, and loads data only if the layout's authenticated-id check passes.
 * With no Id, the request is sent to /passthrulogin when registrantId and token are present,
 * otherwise to /accessdenied. Id 1 is fetched directly; any other Id is fetched only when it
 * equals the "authenticatedUserId" that PassThruLogin stored in session. The page then shows a
 * spinner, the account view, or a "user does not exist" message.
 */
using System.Net.Http.Json;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using NorbeNor.Client.Components;
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Client.Pages.PublicUsers;

[Route("/user/{Id:int?}")]
public class User : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private ISessionStorageService SessionStorageService { get; set; } = null!;
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree once the account view renders; until then
    /// it is null.
    /// </summary>
    public SetAlertPreferencesDialogs? SetAlertPreferencesDialogs { get; set; }

    /// <summary>
    /// Starts true, so the spinner shows until LoadData finishes; if the auth check fails, LoadData
    /// never runs and the spinner stays.
    /// </summary>
    private bool _loading = true;

    [CascadingParameter] public MainLayout Layout { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    [Inject] private IStringLocalizer<User> Loc { get; set; } = null!;

    [Inject] private ISessionStorageService _sessionStorage { get; set; } = null!;
    [Inject] private ILocalStorageService _localstorage { get; set; } = null!;
    [Inject] private HttpClient Http { get; set; } = null!;

    [Parameter] public int? Id { get; set; }

    private PublicAccount? pubAcct;

    protected override async Task OnInitializedAsync()
    {
        Layout.CurrentUserId = string.Empty;
        if (null != Id)
            Layout.CurrentUserId = Id.ToString();
        // Only when the layout confirms the authenticated id does the page load anything.
        if (await Layout.AuthenticatedUserIdMatches())
        {
            await LoadData();
        }
    }

    private async Task LoadData()
    {
        _loading = true;
        switch (Id)
        {
            case null:
            {
                var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
                var query = HttpUtility.ParseQueryString(uri.Query);
                var registrantId = query["registrantId"];
                var token = query["token"];
                // Both values must be non-empty; the whole parsed query is written back into the
                // URL so PassThruLogin receives the same registrantId and token.
                if (!string.IsNullOrEmpty(registrantId) && !string.IsNullOrEmpty(token))
                    NavigationManager.NavigateTo($"/passthrulogin?{query}");
                else
                    NavigationManager.NavigateTo("/accessdenied");

                break;
            }
            // Id 1 is loaded without the session comparison used in the default case.
            case 1:
                pubAcct = await HttpClient.GetFromJsonAsyncSafe<PublicAccount>("/api/public-account/get/1");
                break;
            default:
            {
                var authenticatedUserId =
                    await SessionStorageService.GetItemAsync<int?>("authenticatedUserId");
                // E.g. route /user/42 with session 42 → fetch account 42; session null or 17 →
                // /accessdenied.
                if (authenticatedUserId != null && Id == authenticatedUserId)
                    pubAcct = await HttpClient.GetFromJsonAsyncSafe<PublicAccount>($"/api/public-account/get/{Id}");
                else
                    NavigationManager.NavigateTo("/accessdenied");

                break;
            }
        }

        // Cleared even after a navigation; pubAcct then remains null, so a render would show the
        // "does not exist" text.
        _loading = false;
    }

    public void HandlePreferencesClick(MouseEventArgs e)
    {
        NavigationManager.NavigateTo($"/user/{Id}/preferences");
    }

    /// <summary>
    /// Makes the protected base method public, so code holding a reference to this component can
    /// request a re-render.
    /// </summary>
    public new void StateHasChanged()
    {
        base.StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, Loc["UserAlerts"].Value)));
        builder.CloseComponent();

        // Three mutually exclusive states: loading, an account found, or no account.
        if (_loading)
        {
            builder.OpenComponent<MudProgressCircular>(3);
            builder.AddComponentParameter(4, "Color", Color.Default);
            builder.AddComponentParameter(5, "Indeterminate", true);
            builder.CloseComponent();
        }
        else if (pubAcct != null)
        {
            // The lambdas below capture this non-null local rather than the field.
            var account = pubAcct;

            builder.OpenComponent<MudText>(6);
            builder.AddComponentParameter(7, "Typo", Typo.h4);
            builder.AddComponentParameter(8, "Class", "mb-10");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(welcome =>
                welcome.AddContent(10, string.Format(SharedLoc["WelcomeFirstLastName"].Value, account.FirstName, account.LastName))));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(14, Loc["ChangePreferencesHere"].Value);
                text.OpenComponent<MudButton>(16);
                text.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreferencesClick));
                text.AddComponentParameter(18, "Class", "mt-5 pl-15 pr-15");
                text.AddComponentParameter(19, "Variant", Variant.Filled);
                text.AddComponentParameter(20, "Color", Color.Tertiary);
                text.AddAttribute(21, "ChildContent", (RenderFragment)(button => button.AddContent(22, SharedLoc["Preferences"].Value)));
                text.CloseComponent();
            }));
            builder.CloseComponent();

            // Alerts render only for a real, non-zero Id.
            if (Id != null && Id != 0)
            {
                builder.OpenComponent<PublicSubscriberAlerts>(23);
                builder.AddComponentParameter(24, "Id", Id.GetValueOrDefault());
                builder.CloseComponent();
            }

            builder.OpenComponent<SetAlertPreferencesDialogs>(25);
            // A null Id is passed as 0.
            builder.AddComponentParameter(26, "Id", Id.GetValueOrDefault());
            builder.AddComponentReferenceCapture(27, value => SetAlertPreferencesDialogs = (SetAlertPreferencesDialogs)value);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudText>(28);
            builder.AddComponentParameter(29, "Typo", Typo.h4);
            builder.AddComponentParameter(30, "Class", "mb-10");
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(text => text.AddContent(32, SharedLoc["UserDoesNotExist"].Value)));
            builder.CloseComponent();
        }
    }
}
