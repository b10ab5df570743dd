/*
 * Backs the Blazor page that lists, creates and edits alert triggers for an account organization,
 * building on EditableEntityComponentBase and its inherited members such as Entities, IsCreate and
 * FilteredAccountOrgId. LoadData loads the triggers and then the alert_trigger system values,
 * which map trigger name ids to internal and external names. A create or edit click fills
 * SelectedAlertTrigger. IsValidForSave checks it, GetObjectForEditSubmit turns it into an
 * AlertTrigger, and ResetEditFieldsBehavior clears it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Pages.InternalUsers;

[Route("/internal-user/{Id:int}/alert-triggers")]
public partial class AlertTriggers : EditableEntityComponentBase<AlertTriggerWithFk>
{
    protected override string RootApiPath
    {
        get => "alert-trigger";
    }

    protected override string RefreshEntitiesEndpoint
    {
        get => "get-all-with-fk";
    }

    private List<SystemValueWithFK> AlertTriggerSystemValues { get; set; } = new();
    private AlertTriggerEditModel? SelectedAlertTrigger { get; set; }

    private string editTriggerNameErrorMessage = string.Empty;

    [Inject]
    private IStringLocalizer<AlertTriggers> Loc { get; set; } = null!;
    
    protected override async Task LoadData()
    {
        await base.LoadData();
        // Loaded after base.LoadData so that edits, validation and submit can translate between
        // system value ids and trigger names.
        AlertTriggerSystemValues = await GetSystemValues("alert_trigger");
    }

    protected override Task OnCreateClickBehaviorAsync()
    {
        // Vendor and state accounts create triggers for the organization chosen in the filter, and
        // other accounts use their own. TriggerNameId -1 means no name is chosen yet.
        SelectedAlertTrigger = new AlertTriggerEditModel
        {
            AccountOrgId = InternalAccount.IsVendor || InternalAccount.IsState ? FilteredAccountOrgId : InternalAccount.AccountOrgId,
            TriggerNameId = -1,
            IsEnabled = true,
            IsSubscribable = false            
        };

        return Task.CompletedTask;
    }

    protected override Task OnEditClickBehaviorAsync(int id)
    {
        // The stored internal name is mapped back to a system value id, with -1 when none matches,
        // so the user must pick a name again. If no entity has this id, SelectedAlertTrigger
        // becomes null.
        SelectedAlertTrigger = Entities.Where(c => c.AlertTriggerId == id)
            .Select(x => new AlertTriggerEditModel
            {
                Id = x.AlertTriggerId,
                AccountOrgId = x.FkAlertTriggerAccountOrgId,
                TriggerNameId = AlertTriggerSystemValues.Where(y => y.InternalName == x.InternalTriggerName).FirstOrDefault()?.SystemValueId ?? -1,
                IsEnabled = x.IsEnabled,
                IsSubscribable = x.IsSubscribable
            }).FirstOrDefault();
        
        return Task.CompletedTask;
    }

    private void OnSelectedTemplateOrgValueChanged(int id)
    {
        if (SelectedAlertTrigger is not null)
        {
            SelectedAlertTrigger.AccountOrgId = id;
            // After the organization changes, the duplicate check compares against every trigger
            // of the new organization whose id is not -1.
            SelectedAlertTrigger.Id = -1;
        }
    }    
    
    protected override bool IsValidForSave()
    {
        editTriggerNameErrorMessage = ValidateTriggerName();
        
        // The name check runs first and stores its message for display. The base check runs only
        // when that message is null or blank.
        return string.IsNullOrWhiteSpace(editTriggerNameErrorMessage) && base.IsValidForSave();
    }

    protected override object GetObjectForEditSubmit()
    {
        System.Diagnostics.Debug.Assert(SelectedAlertTrigger != null);

        // One lookup supplies both the internal and the external name copied into the saved
        // trigger.
        var alertTriggerSystemValue = GetSystemValueOrDefaultById(AlertTriggerSystemValues, SelectedAlertTrigger.TriggerNameId);

        var alertTrigger = new AlertTrigger
        {
            FkAlertTriggerAccountOrgId = SelectedAlertTrigger.AccountOrgId,
            InternalTriggerName = alertTriggerSystemValue.InternalName,
            ExternalTriggerName = alertTriggerSystemValue.ExternalName,
            IsEnabled = SelectedAlertTrigger.IsEnabled,
            IsSubscribable = SelectedAlertTrigger.IsSubscribable,
            FkAlertTriggerTrackingId = InternalAccount.SystemTrackingId
        };
        
        // Only edits carry the existing id. A create leaves AlertTriggerId at its default.
        if (!IsCreate)
        {
            alertTrigger.AlertTriggerId = SelectedAlertTrigger.Id;
        }

        return alertTrigger;
    }

    private string? ValidateTriggerName()
    {
        if (SelectedAlertTrigger is not null)
        {
            if (SelectedAlertTrigger.TriggerNameId == -1)
            {
                return Loc["TriggerNameRequired"];
            }

            // Disabled triggers are ignored, and the trigger being edited is excluded by id. For
            // example, if organization 5 has enabled trigger 7 named X, creating X (Id 0) is
            // rejected, but saving trigger 7 as X passes.
            var existingTriggers = Entities.Where(c => c.IsEnabled && (c.FkAlertTriggerAccountOrgId == SelectedAlertTrigger.AccountOrgId)).ToList();
            var selectedTriggerName = AlertTriggerSystemValues.Where(x => x.SystemValueId == SelectedAlertTrigger.TriggerNameId).FirstOrDefault()?.InternalName;
            
            if (existingTriggers.Any(c => c.InternalTriggerName == selectedTriggerName && c.AlertTriggerId != SelectedAlertTrigger.Id))
            {
                return Loc["AlreadyTriggerName"];
            }
        }

        return null;        
    }

    private List<AlertTriggerWithFk> GetFilteredAlertTriggers()
    {
        // Only triggers of the filtered organization are shown, and disabled ones appear only when
        // ShowDisabledFilter is set.
        return Entities
            .Where(c => c.FkAlertTriggerAccountOrgId == FilteredAccountOrgId && (ShowDisabledFilter || c.IsEnabled))
            .ToList();
    }

    protected override void ResetEditFieldsBehavior()
    {
        SelectedAlertTrigger = null;
        editTriggerNameErrorMessage = string.Empty;
    }

    /// <summary>
    /// Form state for one trigger. TriggerNameId holds a system value id, or -1 for none.
    /// </summary>
    public class AlertTriggerEditModel
    {
        public int Id { get; set; }
        public int AccountOrgId { get; set; }
        public int TriggerNameId { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSubscribable { get; set; }
    }
}
