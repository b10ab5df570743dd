/*
 * Renders a read-only summary dialog of the user's alert subscriptions: a localized header row,
 * then one row per subscription with its notification type name and an icon for each of email and
 * text delivery. The rows come from Host.Subscriptions, and each row's display name comes from the
 * matching entry in Host.NotificationTypes, so both lists on Host must be filled before this
 * renders. The render tree is built by hand in BuildRenderTree. The single Finish button closes
 * the dialog with an Ok result through the cascaded MudDialogInstance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components.SetAlertPreferences;

public class FinishDialog : ComponentBase
{
    /// <summary>
    /// Applied to the header row and to each subscription row alike, so all rows share the same
    /// flex layout and border.
    /// </summary>
    private const string RowClass = "d-flex border-solid border mud-border-background rounded";
    /// <summary>
    /// SVG path markup handed to MudIcon as its Icon value when a channel is enabled; CrossIcon is
    /// used when it is not.
    /// </summary>
    private const string CheckIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41L9 16.17z\"/>";
    private const string CrossIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12 19 6.41z\"/>";
    /// <summary>
    /// Paired with the icons: EnabledStyle always goes with CheckIcon, and DisabledStyle goes with
    /// CrossIcon.
    /// </summary>
    private const string EnabledStyle = "color:white; background-color:lawngreen";
    private const string DisabledStyle = "color:red";

    /// <summary>
    /// Cascaded by the surrounding MudBlazor dialog; Submit needs it to close the dialog, so the
    /// component only works when shown as a dialog.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = default!;
    [Parameter]
    public PreferenceSettings PreferenceSettings { get; set; } = default!;
    /// <summary>
    /// Supplies both lists read while rendering: Subscriptions for the rows and NotificationTypes
    /// for their names.
    /// </summary>
    [Parameter]
    public SetAlertPreferencesDialogs Host { get; set; } = default!;

    [Inject]
    private IStringLocalizer<SharedResources> SharedLoc { get; set; } = default!;
    [Inject]
    private IStringLocalizer<SetAlertPreferencesDialogs> Loc { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        // The header row puts a spacer between the type label and the Email and Text labels,
        // matching the two icon columns pushed right in each row below.
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", RowClass);
            content.OpenComponent<MudText>(4);
            content.AddAttribute(5, "Class", "pa-3");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, SharedLoc["Type"].Value)));
            content.CloseComponent();
            content.OpenComponent<MudSpacer>(9);
            content.CloseComponent();
            content.OpenComponent<MudText>(11);
            content.AddAttribute(12, "Class", "mr-2");
            content.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, SharedLoc["Email"].Value)));
            content.CloseComponent();
            content.OpenComponent<MudText>(16);
            content.AddAttribute(17, "Class", "mr-2");
            content.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddContent(19, SharedLoc["Text"].Value)));
            content.CloseComponent();
            content.CloseElement();

            // Sequence numbers 20 to 43 repeat on every pass of this loop, because Blazor requires
            // each number to stay tied to one place in the source.
            foreach (Subscription item in Host.Subscriptions)
            {
                // Takes the first notification type whose id equals the subscription's foreign
                // key; if several types share that id, the later ones are ignored.
                NotificationType? notificationType = Host.NotificationTypes
                    .Where(x => x.NotificationTypeId == item.FkSubscriptionNotificationTypeId)
                    .FirstOrDefault();
                // A subscription whose type is not in NotificationTypes gets no row at all, rather
                // than a row with a blank name.
                if (notificationType == null)
                {
                    continue;
                }

                content.OpenElement(20, "div");
                content.AddAttribute(21, "class", RowClass);
                content.OpenComponent<MudText>(22);
                content.AddAttribute(23, "Class", "pa-3");
                // LocalizedNameIdentifier is used as a key into the shared resources, so the type
                // name appears in the current UI language.
                content.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, SharedLoc[notificationType.LocalizedNameIdentifier].Value)));
                content.CloseComponent();
                content.OpenComponent<MudSpacer>(27);
                content.CloseComponent();

                // IsSendEmail is nullable, and GetValueOrDefault turns null into false, so a
                // subscription with IsSendEmail null shows the cross just like one set to false.
                if (item.IsSendEmail.GetValueOrDefault())
                {
                    content.OpenComponent<MudIcon>(28);
                    content.AddAttribute(29, "Icon", CheckIcon);
                    content.AddAttribute(30, "Class", "mr-2");
                    content.AddAttribute(31, "Style", EnabledStyle);
                    content.CloseComponent();
                }
                else
                {
                    content.OpenComponent<MudIcon>(32);
                    content.AddAttribute(33, "Icon", CrossIcon);
                    content.AddAttribute(34, "Class", "mr-2");
                    content.AddAttribute(35, "Style", DisabledStyle);
                    content.CloseComponent();
                }

                // The same choice for the text channel, drawn as the second icon column under the
                // Text header.
                if (item.IsSendText.GetValueOrDefault())
                {
                    content.OpenComponent<MudIcon>(36);
                    content.AddAttribute(37, "Icon", CheckIcon);
                    content.AddAttribute(38, "Class", "mr-2");
                    content.AddAttribute(39, "Style", EnabledStyle);
                    content.CloseComponent();
                }
                else
                {
                    content.OpenComponent<MudIcon>(40);
                    content.AddAttribute(41, "Icon", CrossIcon);
                    content.AddAttribute(42, "Class", "mr-2");
                    content.AddAttribute(43, "Style", DisabledStyle);
                    content.CloseComponent();
                }

                content.CloseElement();
            }
        }));
        builder.AddAttribute(44, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(45);
            actions.AddAttribute(46, "Color", Color.Success);
            actions.AddAttribute(47, "Variant", Variant.Filled);
            actions.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            actions.AddAttribute(49, "ChildContent", (RenderFragment)(text => text.AddContent(50, SharedLoc["Finish"].Value)));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Always closes with DialogResult.Ok(true); this dialog offers no cancel button of its own.
    /// </summary>
    private void Submit()
    {
        MudDialog.Close(DialogResult.Ok(true));
    }
}
