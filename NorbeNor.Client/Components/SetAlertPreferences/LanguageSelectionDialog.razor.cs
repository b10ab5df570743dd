/*
 * Shows a language picker in a dialog and keeps the chosen language in the shared
 * PreferenceSettings. LanguageSelector starts from preferredLanguage and reports each change
 * through SelectedLanguageChanged, which writes the value back. The PropertyChanged subscription
 * then redraws the dialog, so the Next button's Disabled state is recomputed. Next closes the
 * dialog with an Ok result, while Cancel first defers to the caller's CancelClick.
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

public class LanguageSelectionDialog : ComponentBase, IDisposable
{
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = default!;
    [Parameter]
    public PreferenceSettings PreferenceSettings { get; set; } = default!;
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
            content.OpenElement(2, "div");
            content.AddAttribute(3, "style", "display:flex; justify-content:center");
            content.OpenComponent<LanguageSelector>(4);
            // The cast gives the method group a delegate type, which it needs because AddAttribute
            // takes the value as an object.
            content.AddAttribute(5, "LanguageChanged", (Action<string>)SelectedLanguageChanged);
            content.AddAttribute(6, "SelectedLanguage", PreferenceSettings.preferredLanguage);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddAttribute(7, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(8);
            actions.AddAttribute(9, "Color", Color.Tertiary);
            actions.AddAttribute(10, "Variant", Variant.Filled);
            actions.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, SharedLoc["Cancel"].Value)));
            actions.CloseComponent();
            actions.OpenComponent<MudButton>(15);
            actions.AddAttribute(16, "Color", Color.Success);
            actions.AddAttribute(17, "Variant", Variant.Filled);
            actions.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            // Next stays disabled while preferredLanguage is null or empty, for example before the
            // first pick when no language was stored.
            actions.AddAttribute(19, "Disabled", string.IsNullOrEmpty(PreferenceSettings.preferredLanguage));
            actions.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, SharedLoc["Next"].Value)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The optional parameters let this method be attached as a PropertyChangedEventHandler; the
    /// sender and event arguments are ignored.
    /// </summary>
    private void UpdateStateHasChanged(object? sender = null, PropertyChangedEventArgs? e = null)
    {
        StateHasChanged();
    }

    protected override Task OnInitializedAsync()
    {
        // Redraws when PreferenceSettings raises PropertyChanged, so the Disabled state of Next
        // reflects the value LanguageSelector writes back. Dispose removes the handler.
        PreferenceSettings.PropertyChanged += UpdateStateHasChanged;

        return base.OnInitializedAsync();
    }

    public void Dispose() => PreferenceSettings.PropertyChanged -= UpdateStateHasChanged;

    private void SelectedLanguageChanged(string language) => PreferenceSettings.preferredLanguage = language;

    private void Submit() => MudDialog.Close(DialogResult.Ok(true));

    /// <summary>
    /// CancelClick decides the outcome: only a false result cancels the dialog, and a true result
    /// leaves it open with nothing else done.
    /// </summary>
    private async Task Cancel()
    {
        if (!await CancelClick.Invoke())
        {
            MudDialog.Cancel();
        }
    }
}
