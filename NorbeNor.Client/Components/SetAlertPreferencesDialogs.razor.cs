/*
 * Runs a step-by-step alert sign-up wizard as a chain of MudBlazor dialogs, where each step opens
 * the next only after its dialog closes without being cancelled. The order is: sign-up prompt,
 * then language choice (only when SystemSettings.LanguagePreferenceSelector is set), then an email
 * yes/no question and email entry, then a text yes/no question and phone entry, then alert types,
 * and finally a finish dialog. One PreferenceSettings object is handed to the dialogs and changed
 * along the way, and several dialogs receive this component as Host. The component renders no
 * markup of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using NorbeNor.Client.Components.SetAlertPreferences;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components;

public class SetAlertPreferencesDialogs : PreferencesComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // A non-zero Id starts the wizard as soon as the component initialises; otherwise
        // something else must call ShowDialog.
        if (Id != 0)
        {
            await ShowDialog();
        }
    }

    // public API
    public async Task ShowDialog()
    {
	    // When _existingSubscriptions is true, no dialog is shown at all.
	    if (_existingSubscriptions) return;
        await OpenSetPreferencesDialog();
    }

    private async Task OpenSetPreferencesDialog()
    {
	    DialogResult result = await (await DialogService.ShowAsync<SignUpDialog>(Loc["SignUpQ"],
		    new DialogParameters<SignUpDialog>
		    {
			    { x => x.ContentText, new MarkupString(Loc["AlertSignUpMessage"]) }
		    },
		    DialogOptions)).Result;

	    // Canceled is a plain bool, so this is the same as !result.Canceled. A cancelled prompt
	    // ends the wizard here.
	    if (result.Canceled != true)
	    {
		    if (SystemSettings.LanguagePreferenceSelector)
		    {
			    await OpenLanguageSelectionDialog();
		    }
		    else
		    {
			    await OpenReceiveEmailAlertsDialog();
		    }
	    }
    }

    private async Task OpenLanguageSelectionDialog()
    {
		DialogResult result = await (await DialogService.ShowAsync<LanguageSelectionDialog>(Loc["WhatAlertsLanguage"],

			new DialogParameters<LanguageSelectionDialog>
			{
				{ x => x.PreferenceSettings, PreferenceSettings },
				{ x => x.CancelClick, CancelClick }
			},
			DialogOptions)).Result;

		if (result.Canceled != true)
		{
			await OpenReceiveEmailAlertsDialog();
		}
	}

    /// <summary>
    /// Shows one yes/no/cancel question and routes the answer to the optional callbacks. Both
    /// callers pass null for onSuccess and supply onYes and onNo.
    /// </summary>
    private async Task OpenYesNoCancelDialog(string title, Func<Task> onSuccess = null, Action onYes = null, Action onNo = null)
    {
	    DialogResult result = await (await DialogService.ShowAsync<YesNoCancelDialog>(title,
		    new DialogParameters<YesNoCancelDialog>
		    {
			    { x => x.CancelClick, CancelClick }
		    },
		    DialogOptions)).Result;

	    // The pattern match fails on null or non-bool data, so in that case neither onYes nor onNo
	    // runs.
	    if (result.Data is bool value) // null check
	    {
		    if (value)
		    {
				onYes?.Invoke();
			}
		    else
		    {
	            onNo?.Invoke();
            }
        }

        // onSuccess runs only after a non-cancelled close, and after any onYes or onNo call.
        if (!result.Canceled && onSuccess != null)
        {
	        await onSuccess();
        }
    }

    /// <summary>
    /// Yes records email consent and moves on to email entry. No records refusal and skips straight
    /// to the text-alert question.
    /// </summary>
    Task OpenReceiveEmailAlertsDialog() => OpenYesNoCancelDialog(Loc["WouldLikeReceiveEmailAlerts"], null,
	    // Yes
	    onYes: async () =>
	    {
		    PreferenceSettings.emailNotification = true;
		    await OpenEmailEntryDialog();
		},
        // No
        onNo: async () =>
        {
	        PreferenceSettings.emailNotification = false;
	        await OpenReceiveTextAlertsDialog();
	    }
	);

    protected async Task OpenEmailEntryDialog()
    {
        DialogResult result = await OpenChangeEmailDialog(SharedLoc["Next"]);
        if (result.Canceled != true)
        {
            await OpenReceiveTextAlertsDialog();
        }
    }

    Task OpenReceiveTextAlertsDialog() => OpenYesNoCancelDialog(Loc["WouldLikeReceiveTextAlerts"], null,
	    onYes: async () =>
	    {
		    PreferenceSettings.phoneNotification = true;
		    await OpenPhoneAlertsEntryDialog();
	    },
        onNo: async () =>
        {
            // The chained assignment clears all five phone flags to false, so choosing No also
            // wipes any earlier verification state.
            PreferenceSettings.phoneNotification
            = PreferenceSettings.textVerified
            = PreferenceSettings.callVerified
            = PreferenceSettings.textNotification
            = PreferenceSettings.callNotification
            = false;
            await OpenAlertTypesDialog();
        }
    );

    private async Task OpenPhoneAlertsEntryDialog()
    {
		DialogResult result = await (await DialogService.ShowAsync<PhoneAlertsEntryDialog>(Loc["PhoneAlerts"],
			new DialogParameters<PhoneAlertsEntryDialog>
			{
				{ x => x.CancelClick, CancelClick },
				{ x => x.PreferenceSettings, PreferenceSettings },
                { x => x.Host, this }
			},
			DialogOptions)).Result;

		if (result.Canceled != true)
		{
			await OpenAlertTypesDialog();
		}
	}

    private async Task OpenAlertTypesDialog()
    {
	    IDialogReference dlg = await DialogService.ShowAsync<AlertTypesDialog>(string.Empty,
		    new DialogParameters<AlertTypesDialog>
		    {
                { x => x.CancelClick, CancelClick },
			    { x => x.PreferenceSettings, PreferenceSettings },
			    { x => x.Host, this }
		    },
		    DialogOptions);
        DialogResult result = await dlg.Result;

        // Only a true bool in Data moves on to the finish dialog. Cancel, false or missing data
        // ends the wizard without it.
        if (result.Data is bool value && value)
        {
	        await OpenFinishDialog();
        }
    }

    private async Task OpenFinishDialog()
    {
	    // This dialog uses its own options instead of the shared DialogOptions, so Escape cannot
	    // close it.
	    IDialogReference dialog = await DialogService.ShowAsync<FinishDialog>(Loc["CongratsFinishSettingUpAlerts"],
		    new DialogParameters<FinishDialog>
		    {
			    { x => x.PreferenceSettings, PreferenceSettings },
			    { x => x.Host, this }
		    },

			new DialogOptions { CloseOnEscapeKey = false });
	    await dialog.Result;
    }

    /// <summary>
    /// Rendering nothing is intended: this component exists only to drive the dialogs.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }
}
