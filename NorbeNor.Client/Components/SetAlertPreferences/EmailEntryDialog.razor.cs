/*
 * Dialog that collects an e-mail address, validates it and passes it to a SubmitClick callback
 * that returns an error message. The dialog closes with Ok(true) only when that message comes back
 * null or empty. Otherwise the message is kept for display and the dialog stays open. Cancelling
 * defers to CancelClick in the same way as the other dialogs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components.SetAlertPreferences
{
    public partial class EmailEntryDialog
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;

        [Parameter]
        public PreferenceSettings PreferenceSettings { get; set; } = null!;

        [Parameter]
        public Func<Task<bool>> CancelClick { get; set; } = null!;

        [Parameter]
        public Func<string, Task<string>> SubmitClick { get; set; } = null!;

        [Parameter]
        public string SubmitText { get; set; } = string.Empty;

        private EditContext EditContext { get; set; } = null!;

        private ProgressIndicator ProgressIndicator { get; set; } = null!;

        [Parameter]
        [Required]
        [EmailAddress]
        public string EmailAddress { get; set; } = string.Empty;

        public string UpdateErrorMessage = string.Empty;

        protected override Task OnInitializedAsync()
        {
            // The context is built over this component, so the Required and EmailAddress
            // attributes on EmailAddress are the rules its validators check.
            EditContext = new EditContext(this);
            return base.OnInitializedAsync();
        }

        private async Task Submit()
        {
            await ProgressIndicator.Action(async () =>
            {
                // When validation fails, SubmitClick is not called and any earlier
                // UpdateErrorMessage stays as it was.
                if (EditContext.Validate())
                {
                    UpdateErrorMessage = await SubmitClick.Invoke(EmailAddress);

                    if (string.IsNullOrEmpty(UpdateErrorMessage))
                    {
                        MudDialog.Close(DialogResult.Ok(true));
                    }
                }
            });
        }

        [Inject]
        private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SetAlertPreferencesDialogs> Loc { get; set; } = null!;

        private async Task Cancel()
        {
            var doCancel = await CancelClick.Invoke();

            // Only a false result from CancelClick cancels; true leaves the dialog open.
            if (!doCancel)
            {
                MudDialog.Cancel();
            }
        }
    }

}
