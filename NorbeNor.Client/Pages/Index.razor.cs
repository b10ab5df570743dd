using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;
using NorbeNor.Shared;

namespace NorbeNor.Client.Pages
{
    [Route("/")]
    public partial class Index
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private TokenService TokenService { get; set; }

        [Inject]
        private Blazored.SessionStorage.ISessionStorageService SessionStorageService { get; set; }

        /// <summary>
        /// Layout must be cascaded here, because the user id is written to it.
        /// </summary>
        [CascadingParameter]
        public MainLayout Layout { get; set; }


        /// <summary>
        /// The token is checked before the id is read from it. An empty id leaves the welcome text
        /// showing.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Need to login if the token is no longer valid
            await TokenService.NeedToLogin();

            // Get the current user Id
            Layout.CurrentInternalUserId = await TokenService.GetUserIdFromToken() ;

            // If not null it means the user is authenticated
            if (!string.IsNullOrEmpty(Layout.CurrentInternalUserId))
            {
                // A non-numeric id stores 0 in session storage, while the navigation below still
                // uses the id string unchanged.
                if (!Int32.TryParse(Layout.CurrentInternalUserId, out int userId))
                {
                    userId = 0;
                }
                // Store the authenticated user ID in session storage to avoid URL manipulation
                await SessionStorageService.SetItemAsync("authenticatedUserId", userId);

                // forceLoad false keeps the app loaded without a server round trip. replace false
                // keeps this page in browser history.
                NavigationManager.NavigateTo("/internal-user/" + Layout.CurrentInternalUserId, false, false);
            }
        }
    }
}
