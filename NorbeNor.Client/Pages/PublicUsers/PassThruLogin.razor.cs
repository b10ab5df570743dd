/*
 * Anonymous page that logs a public user in from the registrantId and token query values. It calls
 * the pass-through login endpoint and, on success, clears existing session data and stores the
 * returned authenticated user id. It then navigates to the returned URL, or to /AccessDenied when
 * none is given. While this runs it renders only a localized "logging in" heading.
 */
using System.Net.Http.Json;
using System.Web;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;



namespace NorbeNor.Client.Pages.PublicUsers;

[AllowAnonymous]
[Route("/passthrulogin")]
[Layout(typeof(MainLayout))]
public class PassThruLogin : ComponentBase
{
    [Inject] private IStringLocalizer<PassThruLogin> Loc { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private ISessionStorageService SessionStorageService { get; set; } = null!;
    [Inject] private TokenService TokenService { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        var uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
        var query = HttpUtility.ParseQueryString(uri.Query);
        // A missing registrantId defaults to "0", and an unparsable one becomes 0; either way the
        // login request is skipped. E.g. "?registrantId=abc&token=x" → 0 → no call.
        var sRegistrantId = query["registrantId"] ?? "0";
        if (!int.TryParse(sRegistrantId, out var registrantId)) registrantId = 0;
        var token = query["token"] ?? string.Empty;
        if (registrantId != 0 && !string.IsNullOrEmpty(token))
        {
            // try to log them in
            var endpoint = $"api/public-account/passthrulogin?registrantid={registrantId}&token={token}";
            var response = await HttpClient.GetAsync(endpoint);
            // On a failed or unsuccessful response nothing navigates, so the heading stays on
            // screen.
            if (response != null && response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<PassThruPublicLoginResult>();
                // log out the internal user, if any
                await TokenService.ClearSessionData();
                // User later compares this value with its route Id before fetching that account.
                await SessionStorageService.SetItemAsync("authenticatedUserId", result?.AuthenticatedUserId);
                // An empty or missing Url sends the user to /AccessDenied instead.
                if (!string.IsNullOrEmpty(result!.Url))
                    NavigationManager.NavigateTo(result.Url);
                else
                    NavigationManager.NavigateTo("/AccessDenied");
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed per source position, which lets the renderer diff frames
        // across renders.
        builder.OpenElement(0, "h3");
        builder.AddContent(1, Loc["LoggingIn"].Value);
        builder.CloseElement();
    }
}
