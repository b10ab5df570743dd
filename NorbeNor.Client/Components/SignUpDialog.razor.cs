/*
 * A yes/no dialog that shows caller-supplied markup above a UI language selector. Yes closes it
 * with an Ok result carrying true, and No cancels it. The code that opened the dialog tells the
 * two answers apart by the dialog result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components;

public class SignUpDialog : ComponentBase
{
    /// <summary>
    /// A MarkupString is written out as raw HTML rather than encoded text, so the markup the caller
    /// passes appears as given.
    /// </summary>
    [Parameter] public MarkupString ContentText { get; set; }
    [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        // MudDialog's content and action sections are passed as RenderFragment attributes, which
        // is the C# form of its child content blocks.
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "style", "text-align:center;");
            content.AddContent(4, ContentText);
            content.CloseElement();
            content.AddMarkupContent(5, "\r\n        ");

            content.OpenElement(6, "div");
            // Flex with justify-content right pushes the language selector to the right edge below
            // the text.
            content.AddAttribute(7, "style", "display:flex; justify-content:right");
            content.OpenComponent<UiLanguageSelector>(8);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(10);
            actions.AddAttribute(11, "Color", Color.Tertiary);
            actions.AddAttribute(12, "Variant", Variant.Filled);
            actions.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(14, "ChildContent", (RenderFragment)(label => label.AddContent(15, SharedLoc["No"].Value)));
            actions.CloseComponent();
            actions.AddMarkupContent(16, "\r\n        ");

            actions.OpenComponent<MudButton>(17);
            actions.AddAttribute(18, "Color", Color.Success);
            actions.AddAttribute(19, "Variant", Variant.Filled);
            actions.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            actions.AddAttribute(21, "ChildContent", (RenderFragment)(label => label.AddContent(22, SharedLoc["Yes"].Value)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Ok(true) gives the caller a result that is not cancelled and whose data is true.
    /// </summary>
    private void Submit() => MudDialog.Close(DialogResult.Ok(true));
    /// <summary>
    /// Yields a cancelled result, which the caller reads as No.
    /// </summary>
    private void Cancel() => MudDialog.Cancel();
}
