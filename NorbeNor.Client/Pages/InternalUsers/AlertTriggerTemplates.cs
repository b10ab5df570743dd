/*
 * Renders the alert-trigger version of the internal user's notification-template page as a
 * hand-built Blazor render tree on top of TemplatesComponentBase. Inherited members hold the
 * shared state (loaded templates, the selected edit model, modal visibility, busy flags, the org
 * filter and permission settings) and run the create, edit, delete and save handlers. This class
 * adds the alert-trigger foreign key: it supplies its own edit model, copies the chosen trigger id
 * onto a template before saving, and clears that choice when the organization changes. LoadData
 * fetches every alert trigger before deferring to the base, and the edit form later narrows that
 * list to the enabled triggers of the template's organization. BuildRenderTree shows a spinner
 * while loading, a permission message when viewing is not allowed, and otherwise a toolbar, a
 * template grid with row actions, and overlays for editing and deleting.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Net.Http.Json;
using NorbeNor.Client.Components;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure;

namespace NorbeNor.Client.Pages.InternalUsers;

/// <summary>
/// The int route constraint means only numeric ids match this page.
/// </summary>
[Route("/internal-user/{Id:int}/alert-trigger-templates")]
public class AlertTriggerTemplates : TemplatesComponentBase
{
    /// <summary>
    /// Identifies which notification type's templates the inherited loading and saving code works
    /// with.
    /// </summary>
    protected override string NotificationTypeInternalName { get => DatabaseValues.AlertTriggerNotificationTypeInternalName; }
    protected override string EntityDescriptiveName { get => SharedLoc["AlertTrigger"]; }
    /// <summary>
    /// Hides the base property with a cast. Both edit-model factories below return
    /// AlertTriggerEditModel, which the cast relies on; a null selection stays null.
    /// </summary>
    protected AlertTriggerEditModel SelectedTemplate { get => (AlertTriggerEditModel)base.SelectedTemplate; }

    [Inject]
    private IStringLocalizer<AlertTriggerTemplates> Loc { get; set; } = null!;


    /// <summary>
    /// Starts empty so the filter and options code can run before the first load completes.
    /// </summary>
    private List<AlertTrigger> AlertTriggers { get; set; } = new();

    /// <summary>
    /// Triggers are awaited before the base load, so the list is already filled when the inherited
    /// loading work finishes.
    /// </summary>
    protected override async Task LoadData()
    {
        AlertTriggers = await GetAlertTriggersAsync();
        await base.LoadData();
    }

    /// <summary>
    /// A new model's AlertTriggerId defaults to 0, which matches the "please make a selection"
    /// placeholder option.
    /// </summary>
    protected override TemplatesComponentBase.EditModel CreateNewEditModel() => new AlertTriggerTemplates.AlertTriggerEditModel();
    /// <summary>
    /// Sets only the trigger id on the new model. A template with no trigger (null) becomes 0 and
    /// shows the placeholder option.
    /// </summary>
    protected override TemplatesComponentBase.EditModel GetEditModelForEdit(NotificationTemplateWithFK selectedNotificationTemplate)
    {
        return new AlertTriggerEditModel
        {
            AlertTriggerId = selectedNotificationTemplate.AlertTriggerId.GetValueOrDefault(),
        };
    }
    /// <summary>
    /// Runs just before a template is saved. It copies whatever id the trigger select holds, so any
    /// check on that value has to happen earlier, in form validation.
    /// </summary>
    protected override void UpdateNotificationTemplateForSave(NotificationTemplateWithFK template)
    {
        Debug.Assert(SelectedTemplate != null);
        template.AlertTriggerId = SelectedTemplate.AlertTriggerId;
    }
    /// <summary>
    /// Calls the base handler first so it can apply the new organization, then clears the trigger
    /// choice, because triggers are filtered per organization.
    /// </summary>
    protected override void OnCreateEditSelectedTemplateOrgValueChanged(int selectedOrgId)
    {
        Debug.Assert(SelectedTemplate != null);
        base.OnCreateEditSelectedTemplateOrgValueChanged(selectedOrgId);
        // The value -1 is neither the 0 placeholder nor any listed trigger, so the select shows no
        // matching option after an org change.
        SelectedTemplate.AlertTriggerId = -1; // force them to have to select a valid value
    }


    /// <summary>
    /// A null result from the safe JSON helper is turned into an empty list, so AlertTriggers is
    /// never null after loading.
    /// </summary>
    private async Task<List<AlertTrigger>> GetAlertTriggersAsync()
    {
        return await HttpClient.GetFromJsonAsyncSafe<List<AlertTrigger>>("/api/alert-trigger/get-all", null, nameof(GetAlertTriggersAsync))
               ?? new List<AlertTrigger>();
    }

    /// <summary>
    /// Feeds the trigger dropdown. Example: with SelectedTemplate.AccountOrgId = 7, only triggers
    /// whose FkAlertTriggerAccountOrgId is 7 and whose IsEnabled equals true are kept.
    /// </summary>
    private List<AlertTrigger> GetFilteredAlertTriggers()
    {
        Debug.Assert(SelectedTemplate != null);
        return AlertTriggers.Where(c => c.FkAlertTriggerAccountOrgId == SelectedTemplate?.AccountOrgId && c.IsEnabled == true).ToList();
    }

    /// <summary>
    /// A template whose AlertTriggerId is null never equals any int key, so this returns false for
    /// it.
    /// </summary>
    protected override bool ValidateForeignKey(NotificationTemplateWithFK notificationTemplate, int foreignKey) => notificationTemplate.AlertTriggerId == foreignKey;

    /// <summary>
    /// Sequence numbers are fixed per source position and rise through the method, so Blazor's diff
    /// can match frames between renders; gaps leave room for the numbers used inside nested
    /// fragments.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h3");
        builder.AddAttribute(1, "class", "mb-5");
        builder.AddContent(2, Loc["AlertTriggerTemplates"].Value);
        builder.CloseElement();

        // Loading is checked before permission, so the permission message never appears while data
        // is still loading.
        if (IsLoading)
        {
            builder.OpenComponent<MudProgressCircular>(3);
            builder.AddComponentParameter(4, "Color", Color.Default);
            builder.AddComponentParameter(5, "Indeterminate", true);
            builder.CloseComponent();
        }
        else if (!SystemSettings.AlertTriggerTemplatesView)
        {
            builder.OpenComponent<MudText>(6);
            builder.AddComponentParameter(7, "Variant", "Variant.Outlined");
            builder.AddComponentParameter(8, "Color", Color.Error);
            builder.AddComponentParameter(9, "Typo", Typo.button);
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, SharedLoc["DoNotHavePermission"].Value)));
            builder.CloseComponent();
        }
        else
        {
            // The toolbar sits in a row stack above the grid; its content comes from
            // RenderToolbar.
            builder.OpenComponent<MudStack>(12);
            builder.AddComponentParameter(13, "Row", true);
            builder.AddComponentParameter(14, "Class", "mb-3");
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)RenderToolbar);
            builder.CloseComponent();

            // Items are taken from the inherited GetFilteredTemplates each render, so toggling the
            // org or disabled filters changes the rows on the next render.
            builder.OpenComponent<MudDataGrid<NotificationTemplateWithFK>>(41);
            builder.AddComponentParameter(42, "Dense", true);
            builder.AddComponentParameter(43, "Items", GetFilteredTemplates());
            builder.AddComponentParameter(44, "Columns", (RenderFragment)RenderTemplateColumns);
            // ChildRowContent is built per row from that row's context, and the HierarchyColumn
            // added in RenderTemplateColumns gives each row the toggle that shows it.
            builder.AddComponentParameter(60, "ChildRowContent", (RenderFragment<CellContext<NotificationTemplateWithFK>>)RenderRowActions);
            builder.CloseComponent();

            // Both overlays are always in the tree and only their Visible flag changes.
            // VisibleChanged writes back to the inherited flag, which gives two-way binding.
            builder.OpenComponent<MudOverlay>(77);
            builder.AddComponentParameter(78, "DarkBackground", true);
            builder.AddComponentParameter(79, "Visible", IsEditModalVisible);
            builder.AddComponentParameter(80, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsEditModalVisible = value));
            builder.AddComponentParameter(81, "ChildContent", (RenderFragment)RenderEditOverlay);
            builder.CloseComponent();

            // Built the same way as the edit overlay but bound to DeleteModalVisible.
            builder.OpenComponent<MudOverlay>(184);
            builder.AddComponentParameter(185, "DarkBackground", true);
            builder.AddComponentParameter(186, "Visible", DeleteModalVisible);
            builder.AddComponentParameter(187, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => DeleteModalVisible = value));
            builder.AddComponentParameter(188, "ChildContent", (RenderFragment)RenderDeleteOverlay);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds the filter and create controls shown above the grid.
    /// </summary>
    private void RenderToolbar(RenderTreeBuilder builder)
    {
        // Only vendor and state accounts see an organization filter; other accounts get no
        // selector.
        if (InternalAccount.IsVendor || InternalAccount.IsState)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "style", "width: 250px;");
            builder.OpenComponent<MudSelect<int>>(18);
            builder.AddComponentParameter(19, "Value", FilteredAccountOrgId);
            builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(OnFilterOrgValueChanged)));
            builder.AddComponentParameter(21, "Variant", Variant.Outlined);
            builder.AddComponentParameter(22, "Margin", Margin.Dense);
            builder.AddComponentParameter(23, "Dense", true);
            // Passing 25 reserves sequences 25 to 28 for the options, below the checkbox at 29.
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(options => RenderOrgOptions(options, 25)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Changing this box only sets ShowDisabledFilter; the grid changes because
        // GetFilteredTemplates is called again on the next render.
        builder.OpenComponent<MudCheckBox<bool>>(29);
        builder.AddComponentParameter(30, "Label", SharedLoc["ShowDisabled"].Value);
        builder.AddComponentParameter(31, "Value", ShowDisabledFilter);
        builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ShowDisabledFilter = value));
        builder.CloseComponent();

        // The spacer pushes the create button to the far end of the row.
        builder.OpenComponent<MudSpacer>(34);
        builder.CloseComponent();

        // The create button is shown only when adding templates is allowed.
        if (SystemSettings.AlertTriggerTemplatesAdd)
        {
            builder.OpenComponent<MudButton>(35);
            builder.AddComponentParameter(36, "Variant", Variant.Filled);
            builder.AddComponentParameter(37, "Color", Color.Surface);
            builder.AddComponentParameter(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCreateClickAsync()));
            builder.AddComponentParameter(39, "ChildContent", (RenderFragment)(content => content.AddContent(40, SharedLoc["CreateNew"].Value)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shared by the toolbar filter and the edit form. Each caller passes its own base number, and
    /// each option uses sequence through sequence + 3. Every loop pass reuses the same numbers,
    /// which is how Blazor expects repeated content to be numbered.
    /// </summary>
    private void RenderOrgOptions(RenderTreeBuilder builder, int sequence)
    {
        foreach (var org in AvailableOrgs)
        {
            builder.OpenComponent<MudSelectItem<int>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", org.AccountOrgId);
            // The lambda runs later, when the item renders; it captures this pass's org, so each
            // option shows its own name.
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, org.InternalName)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Each AddPropertyColumn call takes three sequences from its base, so 46 uses 46 to 48 and 49
    /// uses 49 to 51. This keeps the ranges from overlapping.
    /// </summary>
    private void RenderTemplateColumns(RenderTreeBuilder builder)
    {
        // Adds the expand toggle that reveals each row's ChildRowContent.
        builder.OpenComponent<HierarchyColumn<NotificationTemplateWithFK>>(45);
        builder.CloseComponent();
        // The organization column is shown only to the same vendor or state accounts that get the
        // org filter.
        if (InternalAccount.IsVendor || InternalAccount.IsState)
        {
            AddPropertyColumn(builder, 46, x => x.AccountOrgInternalName, SharedLoc["Organization"].Value);
        }
        AddPropertyColumn(builder, 49, x => x.Name, SharedLoc["TemplateName"].Value);
        AddPropertyColumn(builder, 53, x => x.AlertTriggerExternalName, SharedLoc["AlertTrigger"].Value);
        AddPropertyColumn(builder, 57, x => x.IsEnabled, SharedLoc["Enabled"].Value);
    }

    /// <summary>
    /// Generic over the property type, so one helper can add string and bool columns. The
    /// expression is passed through so the grid can read the value and bind to it.
    /// </summary>
    private static void AddPropertyColumn<TProperty>(RenderTreeBuilder builder, int sequence, Expression<Func<NotificationTemplateWithFK, TProperty>> property, string title)
    {
        builder.OpenComponent<PropertyColumn<NotificationTemplateWithFK, TProperty>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Property", property);
        builder.AddComponentParameter(sequence + 2, "Title", title);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment per row; context.Item is the row's template, and its
    /// NotificationTemplateId is passed to the inherited edit and delete handlers.
    /// </summary>
    private RenderFragment RenderRowActions(CellContext<NotificationTemplateWithFK> context) => builder =>
    {
        // Both Edit and Delete depend on the edit setting; without it the expanded row is empty.
        if (SystemSettings.AlertTriggerTemplatesEdit)
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "d-flex");
            builder.OpenComponent<MudButton>(63);
            builder.AddComponentParameter(64, "Variant", Variant.Filled);
            builder.AddComponentParameter(65, "Color", Color.Surface);
            // The id is read when the button is clicked, from the captured context of this row.
            builder.AddComponentParameter(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditClickAsync(context.Item.NotificationTemplateId)));
            builder.AddComponentParameter(67, "ChildContent", (RenderFragment)(content => content.AddContent(68, SharedLoc["Edit"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<MudButton>(70);
            builder.AddComponentParameter(71, "Variant", Variant.Filled);
            builder.AddComponentParameter(72, "Color", Color.Surface);
            builder.AddComponentParameter(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(() => OnDeleteClick(context.Item.NotificationTemplateId))));
            builder.AddComponentParameter(74, "Class", "ml-3");
            builder.AddComponentParameter(75, "ChildContent", (RenderFragment)(content => content.AddContent(76, SharedLoc["Delete"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
        }
    };

    /// <summary>
    /// The SubmitInProgressOverlay follows the paper and is shown while IsSaving is true, covering
    /// the form during a save.
    /// </summary>
    private void RenderEditOverlay(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(82);
        builder.AddComponentParameter(83, "Class", "pa-15");
        builder.AddComponentParameter(84, "MinWidth", "500px");
        builder.AddComponentParameter(85, "MaxWidth", "1000px");
        builder.AddComponentParameter(86, "ChildContent", (RenderFragment)RenderEditPaper);
        builder.CloseComponent();
        builder.OpenComponent<SubmitInProgressOverlay>(182);
        builder.AddComponentParameter(183, "IsVisible", IsSaving);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the edit dialog's heading and the form that wraps all of its inputs.
    /// </summary>
    private void RenderEditPaper(RenderTreeBuilder builder)
    {
        builder.OpenElement(87, "h2");
        builder.AddAttribute(88, "align-center");
        builder.AddAttribute(89, "class", "mb-3");
        builder.AddContent(90, Loc["EditAlertTriggerTemplate"].Value);
        builder.CloseElement();
        builder.OpenComponent<MudForm>(92);
        builder.AddComponentParameter(93, "ChildContent", (RenderFragment)RenderEditForm);
        // The capture comes after the ChildContent parameter because Blazor requires component
        // parameters to be added before a reference capture. It stores the live MudForm in the
        // inherited EditEntityForm.
        builder.AddComponentReferenceCapture(180, form => EditEntityForm = (MudForm)form);
        builder.CloseComponent();
    }

    /// <summary>
    /// Every input reads from SelectedTemplate and writes back through its ValueChanged callback,
    /// so the edit model always reflects what is on screen.
    /// </summary>
    private void RenderEditForm(RenderTreeBuilder builder)
    {
        // The org select exists only for vendor and state accounts; for other accounts the model's
        // AccountOrgId is left as set by inherited code.
        if (InternalAccount.IsVendor || InternalAccount.IsState)
        {
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "d-flex mb-2");
            builder.OpenComponent<MudSelect<int>>(96);
            builder.AddComponentParameter(97, "Label", SharedLoc["Organization"].Value);
            builder.AddComponentParameter(98, "Value", SelectedTemplate.AccountOrgId);
            builder.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<int>(this, new Action<int>(OnCreateEditSelectedTemplateOrgValueChanged)));
            // The organization can be chosen only when creating; while editing, the select is
            // disabled, so the reset in OnCreateEditSelectedTemplateOrgValueChanged cannot be
            // triggered.
            builder.AddComponentParameter(100, "Disabled", !IsCreate);
            builder.AddComponentParameter(101, "class", "mb-2");
            builder.AddComponentParameter(102, "Variant", Variant.Outlined);
            builder.AddComponentParameter(103, "Required", true);
            builder.AddComponentParameter(104, "RequiredError", SharedLoc["OrganizationRequired"].Value);
            // Sequences 106 to 109 are reserved for the options, ending just below the 110 used by
            // the next div.
            builder.AddComponentParameter(105, "ChildContent", (RenderFragment)(options => RenderOrgOptions(options, 106)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The name field and the enabled checkbox share one flex row.
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "d-flex align-center mb-2");
        builder.OpenComponent<MudTextField<string>>(112);
        builder.AddComponentParameter(113, "Label", SharedLoc["Name"].Value);
        builder.AddComponentParameter(114, "Variant", Variant.Outlined);
        builder.AddComponentParameter(115, "Required", true);
        builder.AddComponentParameter(116, "RequiredError", SharedLoc["NameRequired"].Value);
        builder.AddComponentParameter(117, "Value", SelectedTemplate.Name);
        builder.AddComponentParameter(118, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTemplate.Name = value));
        builder.CloseComponent();
        builder.OpenComponent<MudCheckBox<bool>>(120);
        builder.AddComponentParameter(121, "Label", SharedLoc["Enabled"].Value);
        builder.AddComponentParameter(122, "Size", Size.Medium);
        builder.AddComponentParameter(123, "Value", SelectedTemplate.IsEnabled);
        builder.AddComponentParameter(124, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedTemplate.IsEnabled = value));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(126, "div");
        builder.AddAttribute(127, "class", "d-flex mb-2");
        builder.OpenComponent<MudTextField<string>>(128);
        builder.AddComponentParameter(129, "Label", SharedLoc["Template Text"].Value);
        builder.AddComponentParameter(130, "Lines", 3);
        // Template text length is limited by the configured SMS maximum.
        builder.AddComponentParameter(131, "MaxLength", SystemSettings.SmsMessageMaxLength);
        builder.AddComponentParameter(132, "Variant", Variant.Outlined);
        builder.AddComponentParameter(133, "Required", true);
        builder.AddComponentParameter(134, "RequiredError", SharedLoc["TemplateTextRequired"].Value);
        builder.AddComponentParameter(135, "Value", SelectedTemplate.Text);
        builder.AddComponentParameter(136, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedTemplate.Text = value));
        builder.CloseComponent();
        builder.CloseElement();

        // The trigger select's options depend on SelectedTemplate.AccountOrgId, so they follow the
        // org chosen above.
        builder.OpenElement(138, "div");
        builder.AddAttribute(139, "class", "d-flex mb-2");
        builder.OpenComponent<MudSelect<int>>(140);
        builder.AddComponentParameter(141, "Label", SharedLoc["AlertTrigger"].Value);
        builder.AddComponentParameter(142, "Variant", Variant.Outlined);
        builder.AddComponentParameter(143, "Required", true);
        builder.AddComponentParameter(144, "RequiredError", Loc["AlertTriggerRequired"].Value);
        // The explicit Func<int, string> picks a ValidateForeignKey overload that takes the
        // selected int and returns a message string; the override above, which takes a template
        // and returns bool, does not fit this delegate.
        builder.AddComponentParameter(145, "Validation", new Func<int, string>(ValidateForeignKey));
        builder.AddComponentParameter(146, "Value", SelectedTemplate.AlertTriggerId);
        builder.AddComponentParameter(147, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectedTemplate.AlertTriggerId = value));
        // Options are rebuilt on each render, so an org change is reflected the next time the
        // select renders.
        builder.AddComponentParameter(148, "ChildContent", (RenderFragment)RenderAlertTriggerOptions);
        builder.CloseComponent();
        builder.CloseElement();

        // Spacers on both sides center the Submit and Cancel buttons.
        builder.OpenElement(158, "div");
        builder.AddAttribute(159, "class", "d-flex mt-10");
        builder.OpenComponent<MudSpacer>(160);
        builder.CloseComponent();
        builder.OpenComponent<MudButton>(162);
        builder.AddComponentParameter(163, "Class", "px-15 mr-5");
        builder.AddComponentParameter(164, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditSubmitAsync()));
        // Submit is disabled while IsSaving is true, which prevents a second click from starting
        // another save.
        builder.AddComponentParameter(165, "disabled", IsSaving);
        builder.AddComponentParameter(166, "Variant", Variant.Filled);
        builder.AddComponentParameter(167, "Color", Color.Tertiary);
        builder.AddComponentParameter(168, "ChildContent", (RenderFragment)(content => content.AddContent(169, SharedLoc["Submit"].Value)));
        builder.CloseComponent();
        builder.OpenComponent<MudButton>(171);
        builder.AddComponentParameter(172, "Class", "px-15");
        builder.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(OnCreateEditCancel)));
        builder.AddComponentParameter(174, "Variant", Variant.Filled);
        builder.AddComponentParameter(175, "Color", Color.Surface);
        builder.AddComponentParameter(176, "ChildContent", (RenderFragment)(content => content.AddContent(177, SharedLoc["Cancel"].Value)));
        builder.CloseComponent();
        builder.OpenComponent<MudSpacer>(179);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The placeholder with value 0 always comes first. A new model, or a template without a
    /// trigger, holds 0 and so shows the placeholder.
    /// </summary>
    private void RenderAlertTriggerOptions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelectItem<int>>(149);
        builder.AddComponentParameter(150, "Value", 0);
        builder.AddComponentParameter(151, "ChildContent", (RenderFragment)(content => content.AddContent(152, SharedLoc["PleaseMakeSelection"].Value)));
        builder.CloseComponent();
        // All loop items share sequences 153 to 156; each lambda captures its own entity, so every
        // option shows its own ExternalTriggerName.
        foreach (var entity in GetFilteredAlertTriggers())
        {
            builder.OpenComponent<MudSelectItem<int>>(153);
            builder.AddComponentParameter(154, "Value", entity.AlertTriggerId);
            builder.AddComponentParameter(155, "ChildContent", (RenderFragment)(content => content.AddContent(156, entity.ExternalTriggerName)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Mirrors the edit overlay, showing a "deleting" message over the dialog while IsDeleting is
    /// true.
    /// </summary>
    private void RenderDeleteOverlay(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(189);
        builder.AddComponentParameter(190, "Class", "pa-15");
        builder.AddComponentParameter(191, "MinWidth", "500px");
        builder.AddComponentParameter(192, "MaxWidth", "1000px");
        builder.AddComponentParameter(193, "ChildContent", (RenderFragment)RenderDeletePaper);
        builder.CloseComponent();
        builder.OpenComponent<SubmitInProgressOverlay>(227);
        builder.AddComponentParameter(228, "IsVisible", IsDeleting);
        builder.AddComponentParameter(229, "Text", SharedLoc["Deleting"].Value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The confirmation dialog text comes only from shared resources; it does not name the template
    /// being deleted.
    /// </summary>
    private void RenderDeletePaper(RenderTreeBuilder builder)
    {
        builder.OpenElement(194, "h2");
        builder.AddAttribute(195, "align-center");
        builder.AddAttribute(196, "class", "mb-2");
        builder.AddContent(197, SharedLoc["DeleteMessageTemplate"].Value);
        builder.CloseElement();
        builder.OpenComponent<MudText>(199);
        builder.AddComponentParameter(200, "Align", Align.Center);
        builder.AddComponentParameter(201, "ChildContent", (RenderFragment)(content => content.AddContent(202, SharedLoc["AreSureDeleteMessageTemplate"].Value)));
        builder.CloseComponent();
        builder.OpenElement(204, "div");
        builder.AddAttribute(205, "class", "d-flex mt-10");
        builder.OpenComponent<MudSpacer>(206);
        builder.CloseComponent();
        builder.OpenComponent<MudButton>(208);
        builder.AddComponentParameter(209, "Class", "px-15 mr-5");
        // Calls the inherited delete handler; the button is disabled while IsDeleting is true,
        // which blocks repeat clicks.
        builder.AddComponentParameter(210, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDeleteSubmitAsync()));
        builder.AddComponentParameter(211, "disabled", IsDeleting);
        builder.AddComponentParameter(212, "Variant", Variant.Filled);
        builder.AddComponentParameter(213, "Color", Color.Tertiary);
        builder.AddComponentParameter(214, "ChildContent", (RenderFragment)(content => content.AddContent(215, SharedLoc["Delete"].Value)));
        builder.CloseComponent();
        builder.OpenComponent<MudButton>(217);
        builder.AddComponentParameter(218, "Class", "px-15");
        builder.AddComponentParameter(219, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(OnDeleteCancel)));
        builder.AddComponentParameter(220, "Variant", Variant.Filled);
        builder.AddComponentParameter(221, "Color", Color.Surface);
        builder.AddComponentParameter(222, "ChildContent", (RenderFragment)(content => content.AddContent(223, SharedLoc["Cancel"].Value)));
        builder.CloseComponent();
        builder.OpenComponent<MudSpacer>(225);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Adds the trigger id to the shared edit model. Because it is a non-nullable int, 0
    /// (placeholder) and -1 (after an org change) stand for "no trigger chosen".
    /// </summary>
    public class AlertTriggerEditModel : EditModel
    {
        public int AlertTriggerId { get; set; }
    }
}
