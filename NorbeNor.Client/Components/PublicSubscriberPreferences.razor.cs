/*
 * Renders a Blazor preferences panel for a public subscriber by building the render tree by hand,
 * reading state inherited from PreferencesComponentBase such as Id, PublicAccount,
 * PreferenceSettings, SystemSettings, SharedLoc and SessionStorage. OnInitializedAsync points the
 * cascading layout at this user and checks session storage for an internal account. If none is
 * stored, it asks the layout whether the signed-in user matches, and writes the user id to session
 * storage only on a match; it then clears _loading so the spinner gives way to the form. The form
 * edits PreferenceSettings in memory through value callbacks. Finish calls SaveSettings and shows
 * a confirmation overlay; its Done button and the Cancel button each optionally navigate to the
 * user's home and notify the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Client.Components
{
    public class PublicSubscriberPreferences : PreferencesComponentBase
    {
        [Inject]
        private NavigationManager NavManager { get; set; } = null!;

        /// <summary>
        /// Zero counts as no internal account: with zero, the change-email button shows whenever
        /// the panel is editable; any other value also needs
        /// SystemSettings.AllowInternalUserUpdateEmail.
        /// </summary>
        [Parameter]
        public int InternalAccountId { get; set; }

        /// <summary>
        /// Invoked by both Done and Cancel, but only when a delegate is attached, so a host that
        /// does not show this panel inside an overlay can leave it unset.
        /// </summary>
        [Parameter]
        public EventCallback<MouseEventArgs> CloseParentOverlayCallback { get; set; }

        /// <summary>
        /// Must be supplied by an ancestor: OnInitializedAsync dereferences it straight away, so
        /// without a cascading MainLayout, initialization throws a NullReferenceException.
        /// </summary>
        [CascadingParameter]
        public MainLayout Layout { get; set; } = null!;

        /// <summary>
        /// When true, the default, Done and Cancel navigate to /user/{Id}/ before invoking the
        /// parent's close callback.
        /// </summary>
        [Parameter]
        public bool GoToPublicUserHomeAfterSave { get; set; } = true;

        public string[] _languages = ["English", "Español"];

        [Inject]
        private IStringLocalizer<PublicSubscriberPreferences> Loc { get; set; } = null!;

        /// <summary>
        /// Bound to the overlay's Visible parameter. Finish sets it from SaveSettings' result, and
        /// Done or the overlay's VisibleChanged clears it.
        /// </summary>
        public bool _changesSavedModalVisible = false;
        public bool _textVerifyLinkVisible = true;
        public bool _phoneVerifyLinkVisible = false;

        /// <summary>
        /// Disables the email switch, hides the Finish and change-email buttons, relabels Cancel as
        /// Close, and is passed on to both child alert components.
        /// </summary>
        [Parameter]
        public bool ViewOnly { get; set; } = false;

        /// <summary>
        /// Starts true so the first render shows a spinner instead of touching PublicAccount before
        /// initialization finishes.
        /// </summary>
        public bool _loading = true;

        protected override async Task OnInitializedAsync()
        {
            // Awaited before Id is read below, so whatever setup the base class does completes
            // first.
            await base.OnInitializedAsync();

            // The layout stores the user id as a string, so the same ToString form is reused for
            // the session key below.
            Layout.CurrentUserId = Id.ToString();

            InternalAccount? internalAccount = await SessionStorage.GetItemAsync<InternalAccount?>("internalAccount");

            // Stays false when an internal account is found in session storage, so the userId key
            // is not written in that case; it is also false when the layout reports a mismatch.
            bool continueLoad = false;
            if (internalAccount is null)
            {
                // This will verify if this is public user logged in
                continueLoad = await Layout.AuthenticatedUserIdMatches();
            }

            if (continueLoad)
            {
                // save id so that if user is redirected, it doesn't log out
                await SessionStorage.SetItemAsync("userId", Id.ToString());
            }

            // Cleared whatever continueLoad turned out to be; which branch renders next depends
            // only on whether PublicAccount is null.
            _loading = false;
        }

        /// <summary>
        /// Called by LanguageSelector through a plain Action. It only changes the in-memory
        /// settings; nothing is persisted until Finish runs SaveSettings.
        /// </summary>
        public void SelectedLanguageChanged(string language)
        {
            PreferenceSettings!.preferredLanguage = language;
        }

        public async Task HandleUpdateEmailSubmitClick()
        {
            // Passes the localized Submit text to the base class's change-email dialog helper.
            await OpenChangeEmailDialog(SharedLoc["Submit"]);
        }

        public void HandleChangesSavedDoneClick(MouseEventArgs e)
        {
            // The flag is cleared before navigating, so the overlay is already hidden if this
            // component stays on screen because navigation is turned off.
            _changesSavedModalVisible = false;
            if(GoToPublicUserHomeAfterSave)
                NavManager.NavigateTo($"/user/{Id}/");

            // closes preferences panel in public user home
            if (CloseParentOverlayCallback.HasDelegate)
                CloseParentOverlayCallback.InvokeAsync(e);

        }
        /// <summary>
        /// Nothing is saved here, but edits already made through the form remain in the in-memory
        /// PreferenceSettings object.
        /// </summary>
        public void HandlePreferencesCancelClick(MouseEventArgs e)
        {
            if(GoToPublicUserHomeAfterSave)
                NavManager.NavigateTo($"/user/{Id}/");

            if (CloseParentOverlayCallback.HasDelegate)
                CloseParentOverlayCallback.InvokeAsync(e);
            
        }
        /// <summary>
        /// The confirmation is shown only after SaveSettings completes. If the save fails or
        /// throws, the flag stays false and no confirmation appears.
        /// </summary>
        public async Task HandlePreferencesFinishClick(MouseEventArgs e)
        {
            _changesSavedModalVisible = await SaveSettings();
        }

        /// <summary>
        /// Chooses one of three outputs: a spinner while loading, the form plus the confirmation
        /// overlay when PublicAccount exists, or a user-does-not-exist message otherwise. Sequence
        /// numbers are fixed literals at each call site so Blazor's diff can match frames across
        /// renders; gaps are harmless, but each number must stay unique and unchanged.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_loading)
            {
                builder.OpenComponent<MudProgressCircular>(0);
                builder.AddComponentParameter(1, "Color", Color.Default);
                builder.AddComponentParameter(2, "Indeterminate", true);
                builder.CloseComponent();
            }
            else if (PublicAccount != null)
            {
                builder.OpenComponent<MudContainer>(3);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(5, "h2");
                    content.AddAttribute(6, "class", "mb-5");
                    content.AddContent(7, Loc["SetYourPreferences"].Value);
                    content.CloseElement();

                    content.OpenElement(9, "div");
                    content.AddAttribute(10, "class", "d-flex mb-5");

                    content.OpenComponent<MudTextField<string>>(11);
                    content.AddComponentParameter(12, "ReadOnly", true);
                    content.AddComponentParameter(13, "Label", SharedLoc["EmailAddress"].Value);
                    content.AddComponentParameter(14, "Variant", Variant.Outlined);
                    // The field is read-only, so users change the address through the dialog
                    // rather than by typing, yet the binding below still writes any value change
                    // back to PublicAccount.Login.
                    content.AddComponentParameter(15, "Value", PublicAccount.Login);
                    content.AddComponentParameter(16, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, value => PublicAccount.Login = value));
                    content.CloseComponent();

                    // For example, ViewOnly false and InternalAccountId 0 shows the button;
                    // InternalAccountId 7 with AllowInternalUserUpdateEmail false hides it;
                    // ViewOnly true always hides it.
                    if (!ViewOnly && (InternalAccountId == 0 || SystemSettings.AllowInternalUserUpdateEmail && InternalAccountId != 0))
                    {
                        content.OpenComponent<MudButton>(17);
                        content.AddComponentParameter(18, "Class", "ml-3 my-3 px-5");
                        content.AddComponentParameter(19, "Variant", Variant.Filled);
                        content.AddComponentParameter(20, "Color", Color.Tertiary);
                        content.AddComponentParameter(21, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, HandleUpdateEmailSubmitClick));
                        content.AddAttribute(22, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(23, Loc["ChangeEmail"].Value)));
                        content.CloseComponent();
                    }
                    content.CloseElement();

                    // The language heading and selector appear only when the system settings
                    // enable the selector.
                    if (SystemSettings.LanguagePreferenceSelector)
                    {
                        content.OpenElement(24, "h3");
                        content.AddAttribute(25, "class", "mt-8");
                        content.AddContent(26, Loc["AlertsLanguage"].Value);
                        content.CloseElement();

                        content.OpenComponent<LanguageSelector>(28);
                        content.AddComponentParameter(29, "SelectedLanguage", PreferenceSettings.preferredLanguage);
                        // This is a plain Action rather than an EventCallback, so a change from
                        // the selector does not by itself trigger a re-render of this component.
                        content.AddComponentParameter(30, "LanguageChanged", new Action<string>(SelectedLanguageChanged));
                        content.CloseComponent();
                    }

                    // The email alert row appears only when email notifications are enabled
                    // system-wide; its switch writes straight into
                    // PreferenceSettings.emailNotification.
                    if (SystemSettings.EmailNotifications)
                    {
                        content.OpenElement(31, "div");
                        content.AddAttribute(32, "class", "d-flex mt-5");

                        content.OpenComponent<MudText>(33);
                        content.AddComponentParameter(34, "Class", "pa-3");
                        content.AddAttribute(35, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(36, Loc["EmailAlerts"].Value)));
                        content.CloseComponent();

                        content.OpenComponent<MudSpacer>(38);
                        content.CloseComponent();

                        content.OpenComponent<MudSwitch<bool>>(40);
                        content.AddComponentParameter(41, "Color", Color.Success);
                        content.AddComponentParameter(42, "Disabled", ViewOnly);
                        content.AddComponentParameter(43, "Value", PreferenceSettings.emailNotification);
                        content.AddComponentParameter(44, "ValueChanged",
                            EventCallback.Factory.Create<bool>(this, value => PreferenceSettings.emailNotification = value));
                        content.CloseComponent();

                        content.CloseElement();
                    }

                    content.OpenElement(45, "h3");
                    content.AddAttribute(46, "class", "mt-8");
                    content.AddContent(47, Loc["PhoneAlerts"].Value);
                    content.CloseElement();

                    content.OpenComponent<PhoneNumberAlerts>(49);
                    // Both child components receive this instance as Parent, so their edits land
                    // in the same preference state that SaveSettings later persists.
                    content.AddComponentParameter(50, "Parent", this);
                    content.AddComponentParameter(51, "ViewOnly", ViewOnly);
                    content.CloseComponent();

                    content.OpenComponent<AlertTypes>(53);
                    content.AddComponentParameter(54, "Parent", this);
                    content.AddComponentParameter(55, "ViewOnly", ViewOnly);
                    content.CloseComponent();

                    content.OpenElement(57, "div");
                    content.AddAttribute(58, "class", "d-flex");

                    content.OpenComponent<MudSpacer>(59);
                    content.CloseComponent();

                    // Only an editable panel offers Finish, which is the only path to SaveSettings
                    // in this component.
                    if (!ViewOnly)
                    {
                        content.OpenComponent<MudButton>(60);
                        content.AddComponentParameter(61, "Class", "mt-5 px-15 mr-5");
                        content.AddComponentParameter(62, "Variant", Variant.Filled);
                        content.AddComponentParameter(63, "Color", Color.Tertiary);
                        content.AddComponentParameter(64, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreferencesFinishClick));
                        content.AddAttribute(65, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(66, SharedLoc["Finish"].Value)));
                        content.CloseComponent();
                    }

                    // The second button always renders: it reads Close in view-only mode and
                    // Cancel otherwise, and both run the same cancel handler.
                    content.OpenComponent<MudButton>(67);
                    content.AddComponentParameter(68, "Class", "mt-5 px-15");
                    content.AddComponentParameter(69, "Variant", Variant.Filled);
                    content.AddComponentParameter(70, "Color", Color.Surface);
                    content.AddComponentParameter(71, "OnClick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, HandlePreferencesCancelClick));
                    content.AddAttribute(72, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(73, ViewOnly ? SharedLoc["Close"].Value : SharedLoc["Cancel"].Value)));
                    content.CloseComponent();

                    content.OpenComponent<MudSpacer>(75);
                    content.CloseComponent();

                    content.CloseElement();
                }));
                builder.CloseComponent();

                // The overlay is emitted on every form render but shown only while the saved flag
                // is true.
                builder.OpenComponent<MudOverlay>(76);
                builder.AddComponentParameter(77, "DarkBackground", true);
                builder.AddComponentParameter(78, "Visible", _changesSavedModalVisible);
                // Keeps the flag in step if the overlay changes its own visibility, so the next
                // render does not reopen it.
                builder.AddComponentParameter(79, "VisibleChanged",
                    EventCallback.Factory.Create<bool>(this, value => _changesSavedModalVisible = value));
                builder.AddAttribute(80, "ChildContent", (RenderFragment)(overlay =>
                {
                    overlay.OpenComponent<MudPaper>(81);
                    overlay.AddComponentParameter(82, "Class", "pa-15");
                    overlay.AddAttribute(83, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenElement(84, "h2");
                        paper.AddAttribute(85, "align-center");
                        paper.AddAttribute(86, "class", "mb-2");
                        paper.AddContent(87, Loc["ChangesSaved"].Value);
                        paper.CloseElement();

                        paper.OpenComponent<MudText>(89);
                        paper.AddComponentParameter(90, "Align", Align.Center);
                        paper.AddAttribute(91, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(92, Loc["ChangesHaveBeenSaved"].Value)));
                        paper.CloseComponent();

                        paper.OpenElement(94, "div");
                        paper.AddAttribute(95, "class", "d-flex mt-10");

                        paper.OpenComponent<MudSpacer>(96);
                        paper.CloseComponent();

                        // Done is the only way out of the confirmation from inside the overlay
                        // content, and its handler applies the same navigation and parent-close
                        // rules as Cancel.
                        paper.OpenComponent<MudButton>(98);
                        paper.AddComponentParameter(99, "OnClick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, HandleChangesSavedDoneClick));
                        paper.AddComponentParameter(100, "Class", "mt-5 pl-15 pr-15");
                        paper.AddComponentParameter(101, "Variant", Variant.Filled);
                        paper.AddComponentParameter(102, "Color", Color.Tertiary);
                        paper.AddAttribute(103, "ChildContent", (RenderFragment)(text =>
                            text.AddContent(104, SharedLoc["Done"].Value)));
                        paper.CloseComponent();

                        paper.OpenComponent<MudSpacer>(106);
                        paper.CloseComponent();

                        paper.CloseElement();
                    }));
                    overlay.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // Reached after loading finishes when PublicAccount is null.
                builder.OpenComponent<MudText>(107);
                builder.AddComponentParameter(108, "Typo", Typo.h4);
                builder.AddComponentParameter(109, "Class", "mb-10");
                builder.AddAttribute(110, "ChildContent", (RenderFragment)(text =>
                    text.AddContent(111, SharedLoc["UserDoesNotExist"].Value)));
                builder.CloseComponent();
            }
        }

    }
}
