/*
 * Shared create, edit and save logic for notification template pages. Each derived page supplies a
 * notification type name, a descriptive name and its own edit model subtype. Entities are fetched
 * from the notification-template API filtered by that type name. Create or edit fills
 * SelectedTemplate, and on submit its fields are copied onto a new or existing template.
 * ResetEditFieldsBehavior clears the selection, so submitting and validating need one made first.
 */
using System.Diagnostics;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Pages.InternalUsers;

public abstract partial class TemplatesComponentBase
    : EditableEntityComponentBase<NotificationTemplateWithFK>
{
    /// <summary>
    /// Form state for the open create or edit; null when nothing is being edited.
    /// </summary>
    protected EditModel? SelectedTemplate { get; private set; }

    #region Abstract Properties

    public abstract class EditModel
    {
        public int Id { get; set; }
        public int AccountOrgId { get; set; }
        public string? Name { get; set; }
        public string? Text { get; set; }
        public string? TextES { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    protected abstract string NotificationTypeInternalName { get; }

    protected abstract string EntityDescriptiveName { get; }

    protected abstract EditModel CreateNewEditModel();

    protected abstract EditModel GetEditModelForEdit(NotificationTemplateWithFK selectedNotificationTemplate);

    protected abstract void UpdateNotificationTemplateForSave(NotificationTemplateWithFK template);

    /// <summary>
    /// Tells whether the given template already uses the key; the public ValidateForeignKey calls
    /// it to find duplicates.
    /// </summary>
    protected abstract bool ValidateForeignKey(NotificationTemplateWithFK notificationTemplate, int foreignKey);

    #endregion

    protected override string RootApiPath => "notification-template";

    protected override string RefreshEntitiesEndpoint
        => $"get-all-with-fk/?notificationTypeInternalName={NotificationTypeInternalName}";

    protected override Task OnCreateClickBehaviorAsync()
    {
        SelectedTemplate = CreateNewEditModel();
        // Vendor and state accounts get the organization selected in the filter; any other account
        // gets its own AccountOrgId.
        SelectedTemplate.AccountOrgId = (InternalAccount.IsVendor || InternalAccount.IsState)
            ? FilteredAccountOrgId
            : InternalAccount.AccountOrgId;

        return Task.CompletedTask;
    }

    protected override Task OnEditClickBehaviorAsync(int id)
    {
        var entity = Entities.First(c => c.NotificationTemplateId == id);

        // The derived page builds its subtype first and the shared fields are copied after, so
        // these values replace any the subclass set.
        SelectedTemplate = GetEditModelForEdit(entity);
        SelectedTemplate.Id = entity.NotificationTemplateId;
        SelectedTemplate.AccountOrgId = entity.AccountOrgId;
        SelectedTemplate.IsEnabled = entity.IsEnabled;
        SelectedTemplate.Name = entity.Name;
        SelectedTemplate.Text = entity.TemplateText;
        SelectedTemplate.TextES = entity.TemplateTextES;
        return Task.CompletedTask;
    }

    protected virtual void OnCreateEditSelectedTemplateOrgValueChanged(int selectedOrgId)
    {
        if (SelectedTemplate != null)
        {
            SelectedTemplate.AccountOrgId = selectedOrgId;
        }
    }

    protected override object GetObjectForEditSubmit()
    {
        Debug.Assert(SelectedTemplate != null);

        // An edit changes the loaded entity itself; First throws if the selected Id is no longer
        // in Entities.
        var notificationTemplate = IsCreate
            ? new NotificationTemplateWithFK()
            : Entities.First(c => c.NotificationTemplateId == SelectedTemplate.Id);

        notificationTemplate.NotificationTypeInternalName = NotificationTypeInternalName;
        notificationTemplate.AccountOrgId = SelectedTemplate.AccountOrgId;
        notificationTemplate.Name = SelectedTemplate.Name;
        notificationTemplate.TemplateText = SelectedTemplate.Text;
        notificationTemplate.TemplateTextES = SelectedTemplate.TextES;
        notificationTemplate.IsEnabled = SelectedTemplate.IsEnabled;
        notificationTemplate.TrackingId = InternalAccount.SystemTrackingId;

        // Runs last, so the derived page can set its foreign key or override any field above.
        UpdateNotificationTemplateForSave(notificationTemplate);

        return notificationTemplate;
    }

    protected List<NotificationTemplateWithFK> GetFilteredTemplates()
    {
        // Example: filter org 5 with ShowDisabledFilter off keeps only the enabled templates of
        // org 5, sorted by StatusOrder.
        return Entities
            .Where(c => FilteredAccountOrgId == c.AccountOrgId)
            .Where(c => ShowDisabledFilter || c.IsEnabled)
            .OrderBy(c => c.AccountOrgId)
            .ThenBy(c => c.StatusOrder)
            .ToList();
    }

    protected override void ResetEditFieldsBehavior()
    {
        SelectedTemplate = null;
    }

    /// <summary>
    /// Form validator that returns an error message, or null when the key is valid. A key of 0 or
    /// less means nothing was chosen. Otherwise the key fails when another enabled template of the
    /// same organization already uses it. The Id check lets an edited template keep its own key:
    /// editing template 7 with key 3 passes if only template 7 uses key 3.
    /// </summary>
    public string? ValidateForeignKey(int foreignKey)
    {
        Debug.Assert(SelectedTemplate != null);
        if (foreignKey <= 0)
        {
            return Loc["SelectionRequired"];
        }

        if (SelectedTemplate.AccountOrgId >= 0)
        {
            var relevant = Entities
                .Where(c => c.IsEnabled && c.AccountOrgId == SelectedTemplate.AccountOrgId);
            if (relevant.Any(c => ValidateForeignKey(c, foreignKey) && c.NotificationTemplateId != SelectedTemplate.Id))
            {
                // Vendor and state accounts see the OrganizationOr text before the lowercased
                // descriptive name.
                return string.Format(Loc["AlreadyMessageTemplate"],
                    $"{((InternalAccount.IsVendor || InternalAccount.IsState) ? SharedLoc["OrganizationOr"] : null)}{EntityDescriptiveName.ToLower()}");
            }
        }

        return null;
    }
}
