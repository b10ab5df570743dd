/*
 * Gives the ManageSubscribers page an integer Id component parameter; its initialization does no
 * work and returns at once.
 */
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Pages.InternalUsers
{
    public partial class ManageSubscribers : ComponentBase
    {
        [Parameter]
        public int Id { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
        }
    }
}
