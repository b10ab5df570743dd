/*
 * A code-entry dialog for confirming a code sent by text message, built from C# render-tree calls.
 * It shares the host PhoneNumberAlerts component's Properties object: the entered code is written
 * to TextConfirmationCode, while TextVerifyMessage and TextVerifyCloseShow set the status line and
 * enable Close. Subscribing to PropertyChanged on init and unsubscribing on Dispose keeps the
 * dialog in step with the host while it is open. Submit awaits the host's text-verify handler
 * under the embedded ProgressIndicator overlay; Cancel and Close both cancel the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;

namespace NorbeNor.Client.Components
{
    public class TextVerifyModalDialog : ComponentBase, IDisposable
    {
        [CascadingParameter] MudDialogInstance MudDialog { get; set; } = null!;
        [Parameter] public NorbeNor.Domain.Models.PreferenceSettings PreferenceSettings { get; set; } = null!;
        [Parameter] public PhoneNumberAlerts Host { get; set; } = null!;
        /// <summary>
        /// Assigned by the reference capture when the overlay renders, not passed in. Submit calls
        /// Action on it.
        /// </summary>
        private ProgressIndicator ProgressIndicator { get; set; } = null!;

        [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
        [Inject] private IStringLocalizer<PhoneNumberAlerts> Loc { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ProgressIndicator>(2);
                // The cast is needed because the capture callback receives the component as
                // object.
                content.AddComponentReferenceCapture(3, reference => ProgressIndicator = (ProgressIndicator)reference);
                content.CloseComponent();
                content.AddMarkupContent(4, "\r\n        ");

                content.OpenComponent<MudText>(5);
                content.AddAttribute(6, "Align", Align.Center);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
                {
                    // Fills the first placeholder of the localized format string with the constant
                    // 4. The resource text decides where that value appears, and a placeholder
                    // index above zero would make string.Format throw.
                    text.AddContent(8, string.Format(Loc["EnterConfirmationCodeSent"].Value, 4));
                }));
                content.CloseComponent();
                content.AddMarkupContent(9, "\r\n        ");

                content.OpenComponent<MudTextField<int?>>(10);
                content.AddAttribute(11, "Class", "mb-10 mt-5");
                content.AddAttribute(12, "Label", Loc["EnterConfirmationCode"].Value);
                content.AddAttribute(13, "Variant", Variant.Outlined);
                content.AddAttribute(14, "Value", Host.Properties.TextConfirmationCode);
                // Each edit is written straight back to Host.Properties, which also feeds Value on
                // the next render. The host therefore holds the code, not this dialog.
                content.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? value) => Host.Properties.TextConfirmationCode = value));
                content.CloseComponent();
                content.AddMarkupContent(16, "\r\n        ");

                content.OpenComponent<MudText>(17);
                content.AddAttribute(18, "Class", "mt-3");
                content.AddAttribute(19, "Align", Align.Center);
                content.AddAttribute(20, "ChildContent", (RenderFragment)(text =>
                {
                    // Shows the status text the host last set. It refreshes when the host raises
                    // PropertyChanged.
                    text.AddContent(21, Host.Properties.TextVerifyMessage);
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(22, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(23);
                actions.AddAttribute(24, "Color", Color.Surface);
                actions.AddAttribute(25, "Variant", Variant.Filled);
                actions.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.AddAttribute(27, "ChildContent", (RenderFragment)(label => label.AddContent(28, SharedLoc["Cancel"].Value)));
                actions.CloseComponent();
                actions.AddMarkupContent(29, "\r\n        ");

                actions.OpenComponent<MudButton>(30);
                actions.AddAttribute(31, "Color", Color.Tertiary);
                actions.AddAttribute(32, "Variant", Variant.Filled);
                actions.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                actions.AddAttribute(34, "ChildContent", (RenderFragment)(label => label.AddContent(35, SharedLoc["Submit"].Value)));
                actions.CloseComponent();
                actions.AddMarkupContent(36, "\r\n        ");

                actions.OpenComponent<MudButton>(37);
                actions.AddAttribute(38, "Color", Color.Tertiary);
                actions.AddAttribute(39, "Variant", Variant.Filled);
                actions.AddAttribute(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                // Disabled until the host sets TextVerifyCloseShow. Once enabled it calls Cancel,
                // the same as the Cancel button.
                actions.AddAttribute(41, "Disabled", !Host.Properties.TextVerifyCloseShow);
                actions.AddAttribute(42, "ChildContent", (RenderFragment)(label => label.AddContent(43, SharedLoc["Close"].Value)));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override Task OnInitializedAsync()
        {
            // Re-renders on any change to Host.Properties, including changes made to the phone
            // fields; Dispose removes the subscription.
            Host.Properties.PropertyChanged += PropertiesChanged;
            return base.OnInitializedAsync();
        }

        private void PropertiesChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e) => StateHasChanged();

        /// <summary>
        /// Removes the handler so Host.Properties stops holding this component and no longer calls
        /// StateHasChanged after the dialog is gone.
        /// </summary>
        public void Dispose() => Host.Properties.PropertyChanged -= PropertiesChanged;

        private async Task Submit()
        {
            // The host handler is awaited inside Action, so the overlay stays up until its task
            // finishes. If the handler throws, the overlay is hidden in a finally block and the
            // exception propagates out of Submit.
            await ProgressIndicator.Action(async () =>
            {
                await Host.HandleTextVerifySubmitClick();
            });
        }

        private void Cancel() => MudDialog.Cancel();
    }

}
