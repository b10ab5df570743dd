/*
 * Dialog for choosing alert types, editing subscriptions held by a SetAlertPreferencesDialogs
 * host. On initialization it hooks each subscription's PropertyChanged so that edits re-render the
 * dialog and refresh derived flags such as AtLeastOneAlertSet. Saving goes through the host's
 * SaveSettings under the progress indicator. Every path that closes the dialog first detaches
 * those handlers.
 */
using System.Linq;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components.SetAlertPreferences
{
    public partial class AlertTypesDialog : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = null!;

        [Parameter]
        public PreferenceSettings PreferenceSettings { get; set; } = null!;

        [Parameter]
        public SetAlertPreferencesDialogs Host { get; set; } = null!;

        [Parameter]
        public Func<Task<bool>> CancelClick { get; set; } = null!;

        public bool ShowAlertOptions
        {
            get
            {
                // Parsed as (login contains '@' && emailNotification) ? true : textVerified. For
                // example, an '@' login with email notification off falls back to textVerified,
                // and a login without '@' always uses textVerified.
                return Host.PublicAccount.Login.Contains('@')
                    && PreferenceSettings.emailNotification
                        ? true
                        : PreferenceSettings.textVerified;
            }
        }

        private ProgressIndicator ProgressIndicator { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

        [Inject]
        private IStringLocalizer<SetAlertPreferencesDialogs> Loc { get; set; } = null!;

        public bool AtLeastOneAlertSet
        {
            get
            {
                // A null IsSendText or IsSendEmail counts as false, and an empty subscription list
                // gives false.
                return Host.Subscriptions.Any(x =>
                    x.IsSendText.GetValueOrDefault() || x.IsSendEmail.GetValueOrDefault()
                );
            }
        }

        protected override Task OnInitializedAsync()
        {
            // Only subscriptions already in the list at this point get the handler; items added
            // later do not trigger re-renders.
            Host.Subscriptions.ForEach(x => x.PropertyChanged += CollectionChanged);
            return base.OnInitializedAsync();
        }

        private void CollectionChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            StateHasChanged();
        }

        private async Task Submit()
        {
            await ProgressIndicator.Action(async () =>
            {
                var doClose = await Host.SaveSettings();

                // When SaveSettings returns false, the handlers stay attached and the dialog stays
                // open for another try.
                if (doClose)
                {
                    Host.Subscriptions.ForEach(x => x.PropertyChanged -= CollectionChanged);
                    MudDialog.Close(DialogResult.Ok(true));
                }
            });
        }

        /// <summary>
        /// Used only when no contact route exists; closes with Ok(false) without saving, its
        /// handlers removed as on the other ways out.
        /// </summary>
        private void No()
        {
            Host.Subscriptions.ForEach(x => x.PropertyChanged -= CollectionChanged);
            MudDialog.Close(DialogResult.Ok(false));
        }

        private async Task Cancel()
        {
            var doCancel = await CancelClick.Invoke();

            // A true result from CancelClick keeps the dialog open with its handlers still in
            // place.
            if (!doCancel)
            {
                Host.Subscriptions.ForEach(x => x.PropertyChanged -= CollectionChanged);
                MudDialog.Cancel();
            }
        }
    }
}
