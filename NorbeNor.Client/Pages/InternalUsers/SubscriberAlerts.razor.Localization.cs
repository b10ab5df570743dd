/*
 * Injects a string localizer keyed to the SubscriberAlerts page.
 */
using Microsoft.Extensions.Localization;

namespace NorbeNor.Client.Pages.InternalUsers;

public partial class SubscriberAlerts
{
    [Inject]
    private IStringLocalizer<SubscriberAlerts> Loc { get; set; } = null!;
}
