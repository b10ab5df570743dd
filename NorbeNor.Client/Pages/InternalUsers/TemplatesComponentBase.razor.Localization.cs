/*
 * Injects a string localizer keyed to TemplatesComponentBase, visible to derived template pages.
 */
using Microsoft.Extensions.Localization;

namespace NorbeNor.Client.Pages.InternalUsers;

public partial class TemplatesComponentBase
{
    [Inject]
    protected IStringLocalizer<TemplatesComponentBase> Loc { get; set; } = null!;
}
