/*
 * Hosts the PhoneNumberAlerts component as a dialog step, passing it Host as Parent along with
 * flags for minimal functionality and for enabling on successful verification. The Next button
 * reads PreferenceSettings.textNotification. Because the component subscribes to PropertyChanged,
 * the dialog redraws on each settings change, so Next can unlock without any click on this dialog.
 * Next closes with an Ok result, and Cancel asks the caller's CancelClick first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.ComponentModel;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components.SetAlertPreferences;

public class PhoneAlertsEntryDialog : ComponentBase, IDisposable
{
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = default!;
    [Parameter]
    public PreferenceSettings PreferenceSettings { get; set; } = default!;
    [Parameter]
    public SetAlertPreferencesDialogs Host { get; set; } = default!;
    [Parameter]
    public Func<Task<bool>> CancelClick { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = default!;
    [Inject]
    private IStringLocalizer<SetAlertPreferencesDialogs> Loc { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<PhoneNumberAlerts>(2);
            content.AddAttribute(3, "UseMinimalFunctionality", true);
            content.AddAttribute(4, "DefaultToEnabledOnVerifySuccess", true);
            content.AddAttribute(5, "Parent", Host);
            content.CloseComponent();
        }));
        builder.AddAttribute(6, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(7);
            actions.AddAttribute(8, "Color", Color.Tertiary);
            actions.AddAttribute(9, "Variant", Variant.Filled);
            actions.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, SharedLoc["Cancel"].Value)));
            actions.CloseComponent();
            actions.OpenComponent<MudButton>(14);
            actions.AddAttribute(15, "Color", Color.Success);
            actions.AddAttribute(16, "Variant", Variant.Filled);
            actions.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            // Next is disabled unless textNotification is true; if PreferenceSettings is null, the
            // ?? falls back to false, so Next stays disabled instead of throwing.
            actions.AddAttribute(18, "Disabled", !(PreferenceSettings?.textNotification ?? false));
            actions.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, SharedLoc["Next"].Value)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The optional parameters match the PropertyChangedEventHandler signature; every change,
    /// whatever property it names, causes a full redraw.
    /// </summary>
    private void UpdateStateHasChanged(object? sender = null, PropertyChangedEventArgs? e = null)
    {
        StateHasChanged();
    }

    protected override Task OnInitializedAsync()
    {
        // Redraws on PropertyChanged so Next becomes enabled as soon as textNotification changes.
        // Dispose detaches the subscription.
        PreferenceSettings.PropertyChanged += UpdateStateHasChanged;

        return base.OnInitializedAsync();
    }

    public void Dispose() => PreferenceSettings.PropertyChanged -= UpdateStateHasChanged;

    /// <summary>
    /// Returns Ok(true) without checking anything itself; the Disabled rule on Next is what keeps
    /// this from running before textNotification is true.
    /// </summary>
    private void Submit() => MudDialog.Close(DialogResult.Ok(true));

    /// <summary>
    /// Only a false result from CancelClick cancels the dialog; when it returns true, the dialog
    /// stays open.
    /// </summary>
    private async Task Cancel()
    {
        if (!await CancelClick.Invoke())
        {
            MudDialog.Cancel();
        }
    }
}
