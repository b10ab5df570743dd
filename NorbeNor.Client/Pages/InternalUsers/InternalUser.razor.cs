/*
 * Renders the internal-user dashboard by hand: a welcome header, organization and day filters,
 * four chart canvases and a loading overlay. LoadData first takes a token from the query string,
 * checks its user id against the route Id and records that id in session storage.
 * GetInternalAccountAsync fetches the account with its organization, adds the tracking id when one
 * is found and caches the account in session storage. JavaScript handles the charts: it is
 * initialised after each render and reloaded when a filter changes, and every call receives
 * filterDays and FilteredAccountOrgId.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using MudBlazor;
using System.Collections.Specialized;
using System.Net.Http.Json;
using System.Web;
using NorbeNor.Client.Components;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Client.Pages.InternalUsers;

[Route("/internal-user/{Id:int}")]
public class InternalUser : AccountOrgHostComponentBase
{
    private const string ChartStyles = @"<style>

    .chart {
        flex: 1;
        text-align: center;
        max-height: 300px;
        width: auto;
    }

    canvas { 
        width: 100%;
        padding: 10px;
        margin: auto;
    }

</style>";

    /// <summary>
    /// The markup is constant, so re-renders leave these canvases in place for the script calls
    /// made after each render and on each filter change.
    /// </summary>
    private const string ChartsMarkup =
        "<div class=\"d-flex flex-column\">" +
        "<div class=\"d-flex flex-row\">" +
        "<div class=\"chart\"><canvas id=\"notificationsChart\"></canvas></div>" +
        "<div class=\"chart\"><canvas id=\"messageDeliveryChart\"></canvas></div>" +
        "</div>" +
        "<div class=\"d-flex flex-row\">" +
        "<div class=\"chart\"><canvas id=\"messageFailureChart\"></canvas></div>" +
        "<div class=\"chart\"><canvas id=\"languagePreferenceChart\"></canvas></div>" +
        "</div>" +
        "</div>";

    /// <summary>
    /// Day ranges offered by the day filter; the default filterDays of 7 is among them, so the
    /// select starts on a listed item.
    /// </summary>
    private static readonly int[] DayOptions = { 3, 7, 14, 30 };

    [Inject] private IStringLocalizer<InternalUser> Loc { get; set; } = null!;
    [Inject] private IJSRuntime jsRuntime { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ISessionStorageService SessionStorageService { get; set; } = null!;
    [Inject] private TokenService TokenService { get; set; } = null!;

    private bool loadingCharts = false;

    private int filterDays = 7;

    /// <summary>
    /// Acts only when Id is non-zero and the URL has a token. For example,
    /// "/internal-user/5?token=abc" stores "abc" and compares the token's user id with "5", and a
    /// mismatch clears session data and navigates to access denied. A token user id is then stored
    /// as authenticatedUserId (0 if it is not an integer), and the page navigates to its own route
    /// without the query.
    /// </summary>
    private async Task CheckForToken()
    {
        Uri uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
        NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
        string token = query["token"] ?? string.Empty;

        if (Id != 0 && !string.IsNullOrEmpty(token))
        {
            await TokenService.StoreToken(token);

            string? tokenId = await TokenService.GetUserIdFromToken();
            // A null token user id compares as an empty string, which never equals a non-zero Id.
            if (Id.ToString() != (tokenId ?? string.Empty))
            {
                await TokenService.ClearSessionData();
                NavigationManager.NavigateTo("/accessdenied", false, false);
            }

            Layout.CurrentInternalUserId = await TokenService.GetUserIdFromToken();
            if (!string.IsNullOrEmpty(Layout.CurrentInternalUserId))
            {
                int userId;
                if (!int.TryParse(Layout.CurrentInternalUserId, out userId))
                {
                    userId = 0;
                }

                await SessionStorageService.SetItemAsync<int>("authenticatedUserId", userId);
                NavigationManager.NavigateTo("/internal-user/" + Layout.CurrentInternalUserId, false, false);
            }
        }
    }

    /// <summary>
    /// Appends the stored token when there is one. A null account or an AccountOrgId of 0 returns
    /// null before any tracking lookup or caching. Otherwise the tracking id is copied onto the
    /// account when found, and the account is cached under "internalAccount".
    /// </summary>
    protected override async Task<InternalAccountWithAccountOrg?> GetInternalAccountAsync()
    {
        string endpoint = $"/api/internal-account/get-with-account-org?id={this.Id}";
        if (!string.IsNullOrEmpty(await TokenService.GetStoredToken()))
            endpoint += "&token=" + await TokenService.GetStoredToken();
        InternalAccountWithAccountOrg? internalAccount =
           await HttpClient.GetFromJsonAsyncSafe<InternalAccountWithAccountOrg>(endpoint);

        if (internalAccount == null || internalAccount.AccountOrgId == 0)
        {
            return null;
        }

        TrackingByInternalAccountId? trackingId =
            await HttpClient.GetFromJsonAsyncSafe<TrackingByInternalAccountId>($"/api/tracking/get-system-tracking-id-by-internal-id?id={this.Id}");

        if (trackingId != null)
        {
            internalAccount.SystemTrackingId = trackingId.id;
        }

        await SessionStorage.SetItemAsync("internalAccount", internalAccount);

        return internalAccount;
    }

    /// <summary>
    /// The token check runs first; vendor accounts then start on -1, the value of the "All
    /// Organizations" item.
    /// </summary>
    protected override async Task LoadData()
    {
        await CheckForToken();
        if (this.InternalAccount.IsVendor)
        {
            this.FilteredAccountOrgId = -1;
        }
    }

    /// <summary>
    /// Runs after every render, including the loading render, and forwards firstRender together
    /// with the current day range and organization filter.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await jsRuntime.InvokeAsync<object>("initializeInternalUserDashboard", filterDays, this.FilteredAccountOrgId, firstRender);
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Invoked through an EventCallback on this component, so the framework re-renders when the
    /// handler first awaits and again when it completes; the overlay therefore shows during the
    /// reload.
    /// </summary>
    private async Task OnFilterOrgValueChangedAsync(int selectedOrgId)
    {
        this.loadingCharts = true;
        this.FilteredAccountOrgId = selectedOrgId;
        await jsRuntime.InvokeAsync<object>("reloadInternalUserDashboard", filterDays, this.FilteredAccountOrgId);
        this.loadingCharts = false;
    }

    /// <summary>
    /// Same flow as the organization handler, but for the day range.
    /// </summary>
    private async Task OnFilterDaysValueChangedAsync(int selectedDays)
    {
        this.loadingCharts = true;
        this.filterDays = selectedDays;
        await jsRuntime.InvokeAsync<object>("reloadInternalUserDashboard", filterDays, this.FilteredAccountOrgId);
        this.loadingCharts = false;
    }

    /// <summary>
    /// While IsLoading, only the styles and a spinner render, and the method returns early. Each
    /// call site keeps a fixed sequence number so that frames match up across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, ChartStyles);

        if (IsLoading)
        {
            builder.OpenComponent<MudProgressCircular>(1);
            builder.AddComponentParameter(2, "Color", Color.Default);
            builder.AddComponentParameter(3, "Indeterminate", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudStack>(4);
        builder.AddComponentParameter(5, "Row", true);
        builder.AddComponentParameter(6, "Class", "mb-5 align-center");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildHeader);
        builder.CloseComponent();

        builder.AddMarkupContent(8, ChartsMarkup);

        builder.OpenComponent<SubmitInProgressOverlay>(9);
        builder.AddComponentParameter(10, "IsVisible", loadingCharts);
        builder.AddComponentParameter(11, "Text", SharedLoc["Loading"].Value);
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h2");
        builder.AddAttribute(1, "class", "mr-2");
        // The format string receives the first name as argument 0 and the last name as argument 1.
        builder.AddContent(2, string.Format(SharedLoc["WelcomeFirstLastName"].Value, InternalAccount.FirstName, InternalAccount.LastName));
        builder.CloseElement();

        if (InternalAccount.IsVendor || InternalAccount.IsState)
        {
            // Each BuildFilterSelect call reuses sequence numbers 0 to 9. The regions give each
            // call its own numbering scope, so the frames of the two selects do not collide.
            builder.OpenRegion(3);
            BuildFilterSelect(builder, "filterOrg", "width: 250px;", FilteredAccountOrgId,
                OnFilterOrgValueChangedAsync, BuildOrgItems);
            builder.CloseRegion();
        }

        builder.OpenRegion(4);
        BuildFilterSelect(builder, "filterDays", "width: 150px;", filterDays,
            OnFilterDaysValueChangedAsync, BuildDayItems);
        builder.CloseRegion();
    }

    /// <summary>
    /// The EventCallback is bound to this component, so choosing an item runs the given handler and
    /// re-renders this page.
    /// </summary>
    private void BuildFilterSelect(RenderTreeBuilder builder, string id, string style, int value,
        Func<int, Task> onValueChanged, RenderFragment items)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", style);
        builder.OpenComponent<MudSelect<int>>(2);
        builder.AddComponentParameter(3, "id", id);
        builder.AddComponentParameter(4, "Value", value);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, onValueChanged));
        builder.AddComponentParameter(6, "Variant", Variant.Outlined);
        builder.AddComponentParameter(7, "Margin", Margin.Dense);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "ChildContent", items);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildOrgItems(RenderTreeBuilder builder)
    {
        // -1 stands for all organizations; each AvailableOrgs entry follows it, labelled by its
        // internal name.
        AddSelectItem(builder, -1, Loc["All Organizations"].Value);
        foreach (AccountOrg org in AvailableOrgs)
        {
            AddSelectItem(builder, org.AccountOrgId, org.InternalName);
        }
    }

    private void BuildDayItems(RenderTreeBuilder builder)
    {
        foreach (int days in DayOptions)
        {
            // The day count fills argument 0 of LastXDays, for example 14 for the 14-day item.
            AddSelectItem(builder, days, string.Format(Loc["LastXDays"].Value, days));
        }
    }

    private static void AddSelectItem(RenderTreeBuilder builder, int value, string text)
    {
        builder.OpenComponent<MudSelectItem<int>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    }
}
