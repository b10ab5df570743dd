/*
 * Specializes the shared notification-template page for ballot-status templates. The base
 * component drives loading, creating, editing and saving, and calls these overrides to build, fill
 * and check the ballot-status fields. Each edit model holds a chosen status and a priority that is
 * stored as the template's StatusOrder. Both priority validation and the status list filter
 * statuses by the selected template's organization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.Diagnostics;
using System.Net.Http.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure;

namespace NorbeNor.Client.Pages.InternalUsers
{
    public partial class MessageTemplates : TemplatesComponentBase
    {
        protected override string NotificationTypeInternalName => DatabaseValues.BallotStatusNotificationTypeInternalName;
        protected override string EntityDescriptiveName => Loc["BallotStatus"];
        protected List<BallotStatus> BallotStatuses { get; set; } = new List<BallotStatus>();

        /// <summary>
        /// The cast holds because CreateNewEditModel and GetEditModelForEdit both return
        /// BallotStatusEditModel.
        /// </summary>
        protected BallotStatusEditModel SelectedTemplate => (BallotStatusEditModel)base.SelectedTemplate!;

        protected override async Task LoadData()
        {
            // Statuses are fetched before the base load, so they are in place when the templates
            // arrive.
            BallotStatuses = await GetBallotStatusesAsync();
            await base.LoadData();
        }

        protected override EditModel CreateNewEditModel() => new BallotStatusEditModel();
        protected override EditModel GetEditModelForEdit(NotificationTemplateWithFK selectedNotificationTemplate)
        {
            // Value throws InvalidOperationException if a stored template lacks a BallotStatusId
            // or StatusOrder.
            return new BallotStatusEditModel
            {
                BallotStatusId = selectedNotificationTemplate.BallotStatusId!.Value,
                Priority = selectedNotificationTemplate.StatusOrder!.Value
            };
        }
        protected override void UpdateNotificationTemplateForSave(NotificationTemplateWithFK template)
        {
            Debug.Assert(SelectedTemplate != null);

            template.BallotStatusId = SelectedTemplate.BallotStatusId;
            template.StatusOrder = SelectedTemplate.Priority;
        }

        protected override void OnCreateEditSelectedTemplateOrgValueChanged(int selectedOrgId)
        {
            Debug.Assert(SelectedTemplate != null);

            base.OnCreateEditSelectedTemplateOrgValueChanged(selectedOrgId);

            // Statuses belong to one organization, so a new organization clears both fields. A
            // status id of 0 means none is chosen, which the check below tests with > 0.
            SelectedTemplate.BallotStatusId = 0;
            SelectedTemplate.Priority = null;
        }

        protected override bool ValidateForeignKey(NotificationTemplateWithFK notificationTemplate, int foreignKey)
            => notificationTemplate.BallotStatusId == foreignKey;

        private string? ValidatePriority(int? priority)
        {
            Debug.Assert(SelectedTemplate != null);

            // An empty priority passes. Zero or a negative value is rejected.
            if (priority.HasValue && priority.Value <= 0)
            {
                return Loc["PriorityMustGreaterThanZero"];
            }

            // A conflict needs another enabled status of the same organization with this
            // StatusOrder that an enabled template uses. For example, if statuses A and B both
            // have order 3 and an enabled template targets B, priority 3 fails for A.
            if (SelectedTemplate.BallotStatusId > 0 && priority.HasValue)
            {
                var eligibleBallotStatuses = BallotStatuses
                    .Where(c => c.FkBallotStatusAccountOrgId == SelectedTemplate.AccountOrgId)
                    .Where(c => c.IsEnabled && c.StatusOrder == priority && c.BallotStatusId != SelectedTemplate.BallotStatusId);

                foreach (var status in eligibleBallotStatuses)
                {
                    if (Entities.Any(c => c.IsEnabled && c.BallotStatusId == status.BallotStatusId))
                    {
                        return Loc["PriorityAlreadyInUse"];
                    }
                }
            }

            return null;
        }

        private async Task<List<BallotStatus>> GetBallotStatusesAsync()
        {
            // A failed request or a null body gives an empty list.
            return await HttpClient.GetFromJsonAsyncSafe<List<BallotStatus>>("/api/ballot-status/get-all", null, nameof(GetBallotStatusesAsync)) ?? [];
        }

        private List<BallotStatus> GetFilteredBallotStatuses()
        {
            Debug.Assert(SelectedTemplate != null);

            // The list holds only the organization's enabled statuses, in ascending StatusOrder.
            return BallotStatuses
                .Where(c => c.FkBallotStatusAccountOrgId == SelectedTemplate.AccountOrgId && c.IsEnabled)
                .OrderBy(c => c.StatusOrder)
                .ToList();
        }

        public class BallotStatusEditModel : EditModel
        {
            public int BallotStatusId { get; set; }
            public int? Priority { get; set; }
        }
    }
}
