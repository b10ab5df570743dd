/*
 * A code-entry dialog for confirming a phone number, built from C# render-tree calls. Its state
 * lives on the host PhoneNumberAlerts component's Properties object: the typed code goes into
 * PhoneConfirmationCode, and PhoneVerifyMessage and PhoneVerifyCloseShow drive the status line and
 * the Close button. It subscribes to that object's PropertyChanged on init and unsubscribes on
 * Dispose, so the host's changes show while the dialog is open. Submit runs the host's handler
 * inside the embedded ProgressIndicator overlay; Cancel and Close both end the dialog as
 * cancelled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components
{
    public class PhoneVerifyModalDialog : ComponentBase, IDisposable
    {
        /// <summary>
        /// Cascaded in by MudBlazor when this component is shown as a dialog; Cancel uses it to
        /// close the dialog.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;
        [Parameter] public NorbeNor.Domain.Models.PreferenceSettings PreferenceSettings { get; set; } = null!;
        [Parameter] public PhoneNumberAlerts Host { get; set; } = null!;
        /// <summary>
        /// Not a parameter: the reference capture in the render tree fills it in once the overlay
        /// child renders, and Submit uses it.
        /// </summary>
        private ProgressIndicator ProgressIndicator { get; set; } = null!;

        [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
        [Inject] private IStringLocalizer<PhoneNumberAlerts> Loc { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each integer sequence number must stay fixed and unique within its builder so
            // Blazor's diff can match frames between renders.
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ProgressIndicator>(2);
                content.AddComponentReferenceCapture(3, reference => ProgressIndicator = (ProgressIndicator)reference);
                content.CloseComponent();
                content.AddMarkupContent(4, "\r\n        ");

                content.OpenComponent<MudText>(5);
                content.AddAttribute(6, "Align", Align.Center);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(8, Loc["PressAnyKeyToHearCode"].Value);
                    text.AddContent(9, ":");
                }));
                content.CloseComponent();
                content.AddMarkupContent(10, "\r\n        ");

                content.OpenComponent<MudTextField<int?>>(11);
                content.AddAttribute(12, "Class", "mb-10 mt-5");
                content.AddAttribute(13, "Label", Loc["EnterConfirmationCode"].Value);
                content.AddAttribute(14, "Variant", Variant.Outlined);
                content.AddAttribute(15, "Value", Host.Properties.PhoneConfirmationCode);
                // Binding done by hand: Value reads the current code from the host and
                // ValueChanged writes each edit back, so the code is held on Host.Properties, not
                // in this dialog.
                content.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => Host.Properties.PhoneConfirmationCode = value));
                content.CloseComponent();
                content.AddMarkupContent(17, "\r\n        ");

                content.OpenComponent<MudText>(18);
                content.AddAttribute(19, "Class", "mt-3");
                content.AddAttribute(20, "Align", Align.Center);
                content.AddAttribute(21, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(22, Host.Properties.PhoneVerifyMessage);
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(23, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(24);
                actions.AddAttribute(25, "Color", Color.Surface);
                actions.AddAttribute(26, "Variant", Variant.Filled);
                actions.AddAttribute(27, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(28, "ChildContent", (RenderFragment)(label => label.AddContent(29, SharedLoc["Cancel"].Value)));
                actions.CloseComponent();
                actions.AddMarkupContent(30, "\r\n        ");

                actions.OpenComponent<MudButton>(31);
                actions.AddAttribute(32, "Color", Color.Tertiary);
                actions.AddAttribute(33, "Variant", Variant.Filled);
                actions.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                actions.AddAttribute(35, "ChildContent", (RenderFragment)(label => label.AddContent(36, SharedLoc["Submit"].Value)));
                actions.CloseComponent();
                actions.AddMarkupContent(37, "\r\n        ");

                actions.OpenComponent<MudButton>(38);
                actions.AddAttribute(39, "Color", Color.Tertiary);
                actions.AddAttribute(40, "Variant", Variant.Filled);
                actions.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                // Close stays disabled until the host sets PhoneVerifyCloseShow. Once enabled it
                // calls Cancel, so the caller gets a cancelled result from either button.
                actions.AddAttribute(42, "Disabled", !Host.Properties.PhoneVerifyCloseShow);
                actions.AddAttribute(43, "ChildContent", (RenderFragment)(label => label.AddContent(44, SharedLoc["Close"].Value)));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override Task OnInitializedAsync()
        {
            // Host changes the message and close flag outside this component, so every property
            // change forces a re-render here, until Dispose removes the handler.
            Host.Properties.PropertyChanged += PropertiesChanged;
            return base.OnInitializedAsync();
        }

        private void PropertiesChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e) => StateHasChanged();

        /// <summary>
        /// Blazor calls this when the dialog leaves the render tree. Without it, the host's
        /// Properties object would keep a reference to this component and keep calling
        /// StateHasChanged on it.
        /// </summary>
        public void Dispose() => Host.Properties.PropertyChanged -= PropertiesChanged;

        private async Task Submit()
        {
            // The overlay is shown before the host handler runs. ProgressIndicator's finally block
            // hides it again, even if the handler throws.
            await ProgressIndicator.Action(async () =>
            {
                Host.HandlePhoneVerifySubmitClick();
            });
        }

        private void Cancel() => MudDialog.Cancel();
    }

}
