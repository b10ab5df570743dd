/*
 * Drives an editable grid of ballot status entries, each pairing a status name and an optional
 * reason drawn from system values and owned by one organization. Opening create or edit loads the
 * "ballot_status" name values and fills the selected* fields. Picking a name fetches that name's
 * reasons, using the name's internal name as the system-value group. Saving runs the duplicate
 * check in ValidateStatus, which compares against the editOrig* snapshot taken when the edit form
 * opens. GetObjectForEditSubmit then turns the selected ids back into name and reason strings.
 */
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace NorbeNor.Client.Pages.InternalUsers;

/// <summary>
/// This is the page logic for BallotStatuses.razor.cs
/// </summary>
public partial class BallotStatuses : EditableEntityComponentBase<BallotStatusWithFK>
{
    /// <summary>
    /// Shared localizer
    /// </summary>
    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

    /// <summary>
    /// Localizer
    /// </summary>
    [Inject]
    private IStringLocalizer<AlertTriggers> Loc { get; set; } = null!;


    /// <summary>
    /// Status name choices, reloaded each time create or edit opens; they also serve as the lookup
    /// table for name ids in validation and submit.
    /// </summary>
    private List<SystemValueWithFK> allBSSystemValues = new List<SystemValueWithFK>();

    /// <summary>
    /// Reason choices for the currently selected name; an empty list disables the reason picker.
    /// </summary>
    private List<SystemValueWithFK> allBSSubSystemValues = new List<SystemValueWithFK>();

    /// <summary>
    /// A value of -1 means no entry; submit copies this into the entity only when editing.
    /// </summary>
    private int selectedBallotStatusId = -1;

    private int selectedOrgId = -1;

    private int selectedStatusNameId = -1;

    private int selectedStatusReasonId = -1;

    /// <summary>
    /// Holds the name and reason ids resolved when the edit form opened, so ValidateStatus can tell
    /// whether the user changed either of them.
    /// </summary>
    private int editOrigSelectedStatusNameId = -1;

    private int editOrigSelectedStatusReasonId = -1;

    private bool selectedIsEnabled;

    private bool selectedIsSubscribable;

    private int selectedStatusOrder;

    /// <summary>
    /// Set by IsValidForSave from ValidateStatus; an empty string means no duplicate was found.
    /// </summary>
    private string editStatusErrorMessage = "";

    private bool statusReasonDisabled = false;

    /// <summary>
    /// An override for the RootApiPath
    /// </summary>
    protected override string RootApiPath
    {
        get => "ballot-status";
    }

    /// <summary>
    /// An override for the RefreshEntities endpoint
    /// </summary>
    protected override string RefreshEntitiesEndpoint
    {
        get => "get-all-with-fk";
    }

    /// <summary>
    /// The logic for the entity page after the create button is clicked.
    /// </summary>
    protected override async Task OnCreateClickBehaviorAsync()
    {
        allBSSystemValues = await GetSystemValues("ballot_status");

        // The double negation reduces to "vendor or state": for example, with IsVendor true,
        // !(!true && …) is true, so the organization chosen in the page filter is used; any other
        // account uses its own AccountOrgId.
        selectedOrgId = !(!InternalAccount.IsVendor && !InternalAccount.IsState) ? FilteredAccountOrgId : InternalAccount.AccountOrgId;
        selectedStatusNameId = -1;
        selectedStatusReasonId = -1;
        selectedIsEnabled = true;
        selectedIsSubscribable = false;
        // A value of -1 is below 1, which ValidateOrder rejects until a real order is entered.
        selectedStatusOrder = -1;
    }

    /// <summary>
    /// The logic for the entity page after the edit button is clicked.
    /// </summary>
    /// <param name="id"></param>
    protected override async Task OnEditClickBehaviorAsync(int id)
    {

        allBSSystemValues = await GetSystemValues("ballot_status");

        // An id missing from Entities falls back to an empty entity, so the fields take its
        // defaults instead of throwing.
        var selectedBallotStatus = Entities.Where(c => c.BallotStatusId == id).FirstOrDefault() ?? new BallotStatusWithFK();
        selectedBallotStatusId = id;

        selectedOrgId = selectedBallotStatus.FkBallotStatusAccountOrgId;
        // Maps the stored internal name back to a system value id; if nothing matches, the result
        // is the -1 placeholder.
        var selectedNameId = allBSSystemValues.Where(x => x.InternalName == selectedBallotStatus.InternalStatusName).FirstOrDefault()?.SystemValueId ?? -1;
        selectedStatusNameId = selectedNameId;
        editOrigSelectedStatusNameId = selectedNameId;
        // The reasons depend on the name, so they can only be fetched after the name id is
        // resolved; with -1 the result is an empty list and no fetch is made.
        allBSSubSystemValues = await GetSubSystemValuesBySystemValueId(selectedStatusNameId);

        // A reason id is looked up only when the name has reasons and the row stores a reason;
        // otherwise it stays -1.
        if ((allBSSubSystemValues.Count > 0) && !string.IsNullOrEmpty(selectedBallotStatus.InternalStatusReason))
        {
            selectedStatusReasonId = allBSSubSystemValues.Where(x => x.InternalName == selectedBallotStatus.InternalStatusReason).FirstOrDefault()?.SystemValueId ?? -1;
        }
        else
        {
            selectedStatusReasonId = -1;
        }

        // The snapshot is taken after resolution, so simply opening an edit does not count as a
        // name or reason change.
        editOrigSelectedStatusReasonId = selectedStatusReasonId;
        selectedIsEnabled = selectedBallotStatus.IsEnabled;
        selectedIsSubscribable = selectedBallotStatus.IsSubscribable;
        selectedStatusOrder = selectedBallotStatus.StatusOrder;

        statusReasonDisabled = allBSSubSystemValues.Count > 0 ? false : true;
    }

    /// <summary>
    /// Clearing selectedBallotStatusId means ValidateOrder no longer excludes any row of the new
    /// organization from its order clash check.
    /// </summary>
    private void OnSelectedTemplateOrgValueChanged(int id)
    {
        selectedOrgId = id;
        selectedBallotStatusId = -1;
    }

    private async Task OnSelectedStatusChanged(int id)
    {
        selectedStatusNameId = id;
        // Each name change refetches its reasons; the picker is disabled when the fetch returns
        // none.
        allBSSubSystemValues = await GetSubSystemValuesBySystemValueId(id);
        if (allBSSubSystemValues.Count <= 0)
        {
            statusReasonDisabled = true;
        }
        else
        {
            statusReasonDisabled = false;
        }
    }

    private Task OnSelectedStatusReasonChanged(int id)
    {
        selectedStatusReasonId = id;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Basic validity checks for form data
    /// </summary>
    /// <returns></returns>
    protected override bool IsValidForSave()
    {
        editStatusErrorMessage = ValidateStatus();

        // The base checks run only when ValidateStatus found no duplicate; the message is stored
        // first so the form can show it.
        return string.IsNullOrWhiteSpace(editStatusErrorMessage) && base.IsValidForSave();
    }

    /// <summary>
    /// Gets the entity on edit form submit
    /// </summary>
    /// <returns></returns>
    protected override object GetObjectForEditSubmit()
    {
        // The name strings come from allBSSystemValues and the reason strings from
        // allBSSubSystemValues, both looked up by the selected ids.
        var ballotStatus = new NorbeNor.Domain.Entities.BallotStatus()
        {
            FkBallotStatusAccountOrgId = selectedOrgId,
            InternalStatusName = GetSystemValueOrDefaultById(allBSSystemValues, selectedStatusNameId).InternalName,
            ExternalStatusName = GetSystemValueOrDefaultById(allBSSystemValues, selectedStatusNameId).ExternalName,
            InternalStatusReason = GetSystemValueOrDefaultById(allBSSubSystemValues, selectedStatusReasonId).InternalName,
            ExternalStatusReason = GetSystemValueOrDefaultById(allBSSubSystemValues, selectedStatusReasonId).ExternalName,
            IsEnabled = selectedIsEnabled,
            IsSubscribable = selectedIsSubscribable,
            StatusOrder = selectedStatusOrder,
            FkBallotStatusTrackingId = InternalAccount.SystemTrackingId
        };
        // On create, BallotStatusId keeps its default value.
        if (!IsCreate)
        {
            ballotStatus.BallotStatusId = selectedBallotStatusId;
        }

        return ballotStatus;
    }

    /// <summary>
    /// Returns a localized message when another entry in the same organization already has the
    /// chosen name and reason, and an empty string otherwise; when no organization is selected, no
    /// check is made.
    /// </summary>
    private string ValidateStatus()
    {
        var selStatName = string.Empty;
        var selStatReason = string.Empty;

        if (selectedOrgId != -1)
        {
            // Disabled entries count toward duplicates only while the disabled filter is shown.
            var BSEntities = Entities.Where(c => (ShowDisabledFilter || c.IsEnabled) && c.FkBallotStatusAccountOrgId == selectedOrgId);

            // While neither name nor reason has changed since the edit form opened, both stay
            // empty, so editing other fields of an entry does not match the entry against itself.
            // Once either has changed, both are compared, the unchanged one too.
            var nameOrReasonChanged = (selectedStatusNameId != editOrigSelectedStatusNameId) || (selectedStatusReasonId != editOrigSelectedStatusReasonId);
            if (nameOrReasonChanged && (selectedStatusNameId > 0))
            {
                var tempSelectedValue = allBSSystemValues.Where(x => (x.SystemValueId == selectedStatusNameId)).FirstOrDefault();
                selStatName = GetSystemValueAsString(tempSelectedValue);
            }
            // The -1 reason placeholder leaves the reason empty.
            if (nameOrReasonChanged && (selectedStatusReasonId > 0))
            {
                var tempSelectedSubValue = allBSSubSystemValues.Where(x => (x.SystemValueId == selectedStatusReasonId)).FirstOrDefault();
                selStatReason = GetSystemValueAsString(tempSelectedSubValue);
            }

            Console.WriteLine(selStatName);
            Console.WriteLine(selStatReason);

            // A row matches only when both name and reason equal the computed strings.
            var selectedEntities = BSEntities.Where(c => (c.FkBallotStatusAccountOrgId == selectedOrgId && c.InternalStatusName == selStatName && c.InternalStatusReason == selStatReason)).ToList();
            // A single matching row is enough to block the save.
            if (selectedEntities.Count > 0)
            {               
                return Loc["AlreadyStatusEntryNameReason"];
            }          
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs the same duplicate test as ValidateStatus, but it always compares the current name and
    /// reason, counts only enabled entries, and requires statusId above 0. For vendor or state
    /// accounts, the message is formatted with the shared "OrganizationOr" text.
    /// </summary>
    private string ValidateStatusReason(int statusId)
    {
        var selStatName = string.Empty;
        var selStatReason = string.Empty;

        if (selectedOrgId != -1 && statusId > 0)
        {
            var BSEntities = Entities.Where(c =>  c.IsEnabled && c.FkBallotStatusAccountOrgId == selectedOrgId);

            if (selectedStatusNameId > 0)
            {
                var tempSelectedValue = allBSSystemValues.Where(x => (x.SystemValueId == selectedStatusNameId)).FirstOrDefault();
                selStatName = GetSystemValueAsString(tempSelectedValue);
            }
            if (selectedStatusReasonId > 0)
            {
                var tempSelectedSubValue = allBSSubSystemValues.Where(x => (x.SystemValueId == selectedStatusReasonId)).FirstOrDefault();
                selStatReason = GetSystemValueAsString(tempSelectedSubValue);

            }

            Console.WriteLine(selStatName);
            Console.WriteLine(selStatReason);

            var selectedEntities = BSEntities.Where(c => (c.FkBallotStatusAccountOrgId == selectedOrgId && c.InternalStatusName == selStatName && c.InternalStatusReason == selStatReason)).ToList();
            if (selectedEntities.Count > 0)
            {
                return string.Format(Loc["AlreadyBallotStatus"], (InternalAccount.IsVendor || InternalAccount.IsState) ? SharedLoc["OrganizationOr"] : string.Empty);
            }           
        }

        return string.Empty;
    }

    /// <summary>
    /// Rejects an order of 0 or less. Otherwise, it rejects an order already held by an enabled
    /// entry in the same organization, other than the one being edited. For example, editing entry
    /// 12 with order 3 fails if enabled entry 7 in that organization also has order 3.
    /// </summary>
    private string ValidateOrder(int order)
    {
        if (order <= 0)
        {
            return Loc["OrderMustGreaterZero"];
        }
        else if (((selectedOrgId >= 0) && (order > 0)))
        {
            var BSEntities = Entities.Where(c => c.FkBallotStatusAccountOrgId == selectedOrgId);
            foreach (var status in BSEntities.Where(c => c.IsEnabled && c.StatusOrder == order && !(c.BallotStatusId == selectedBallotStatusId)))
            {
                if (Entities.Any(c => c.IsEnabled && c.BallotStatusId == status.BallotStatusId))
                {
                    return Loc["OrderAlreadyInUse"];
                }
            }
        }
  
        return string.Empty;
    }

    /// <summary>
    /// Rows for the filtered organization, sorted by StatusOrder ascending; disabled rows appear
    /// only while the disabled filter is on.
    /// </summary>
    private List<BallotStatusWithFK> GetFilteredBallotStatuses()
    {
        return Entities.Where(c => c.FkBallotStatusAccountOrgId == FilteredAccountOrgId && (ShowDisabledFilter || c.IsEnabled))
            .OrderBy(c => c.StatusOrder).ToList();

    }

    private async Task<List<SystemValueWithFK>> GetSubSystemValuesBySystemValueId(int id)
    {
        // The name's internal name acts as the system-value group that holds its reasons; an
        // unknown id yields an empty list without calling GetSystemValues.
        string selectedSystemValueName = allBSSystemValues.Where(x => x.SystemValueId == id).FirstOrDefault()?.InternalName;
        List<SystemValueWithFK> subStatusReasons;
        if (!string.IsNullOrEmpty(selectedSystemValueName))
            subStatusReasons = await GetSystemValues(selectedSystemValueName);
        else
            subStatusReasons = new List<SystemValueWithFK>();
        return subStatusReasons;
    }
    /// <summary>
    /// Returns the selections and the edit snapshot to -1 and false, and clears the error message,
    /// so the next create or edit starts from the placeholder state.
    /// </summary>
    protected override void ResetEditFieldsBehavior()
    {
        selectedOrgId = -1;
        selectedBallotStatusId = -1;
        selectedIsEnabled = true;
        selectedStatusNameId = -1;
        selectedStatusReasonId = -1;
        selectedIsEnabled = false;
        selectedIsSubscribable = false;
        selectedStatusOrder = -1;
        editOrigSelectedStatusNameId = -1;
        editOrigSelectedStatusReasonId = -1;
        editStatusErrorMessage = "";
    }
}
