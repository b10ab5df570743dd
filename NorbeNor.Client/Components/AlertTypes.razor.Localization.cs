/*
 * Injects two string localizers into AlertTypes: one for shared resource strings and one keyed to
 * the component itself.
 */
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components;

public partial class AlertTypes
{
    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
    
    [Inject]
    private IStringLocalizer<AlertTypes> Loc { get; set; } = null!;
}
