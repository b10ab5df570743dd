/*
 * Injects the shared resource string localizer into LanguageSelector.
 */
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components;

public partial class LanguageSelector
{
    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
}
