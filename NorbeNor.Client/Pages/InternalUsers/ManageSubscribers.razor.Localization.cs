/*
 * Injects a string localizer keyed to the ManageSubscribers page.
 */
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Pages.InternalUsers
{
    public partial class ManageSubscribers : ComponentBase
    {
        [Inject]
        private IStringLocalizer<ManageSubscribers> Loc { get; set; } = null!;
    }
}
