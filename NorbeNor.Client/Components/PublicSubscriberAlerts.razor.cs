/*
 * Code-behind for a Blazor component that shows a public account's subscriber notifications and
 * lets the user resend one. OnInitializedAsync records the id in the layout and session storage,
 * then takes the subscriber from SubscriberParameter or loads it, and loads the public account,
 * its account settings and the session's system settings. HandleResendClick builds
 * _resendNotification from an existing notification, picks the allowed channels and destinations,
 * and opens the modal. HandleResendSubmitClick posts that object, so it depends on
 * HandleResendClick having run first. It then turns the per-channel results into HTML text and
 * reloads the subscriber.
 */
using System.Diagnostics;
using System.Net;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Shared;
using System.Net.Http.Json;

namespace NorbeNor.Client.Components
{
    public partial class PublicSubscriberAlerts
    {
        [Inject] private HttpClient Http { get; set; } = null!;
        [Inject] private ISessionStorageService SessionStorage { get; set; } = null!;
        /// <summary>
        /// Dereferenced without a null check in OnInitializedAsync, so the component expects a
        /// MainLayout value to be cascaded to it.
        /// </summary>
        [CascadingParameter] public MainLayout Layout { get; set; } = null!;
                [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
        [Inject] private IStringLocalizer<PublicSubscriberAlerts> Loc { get; set; } = null!;
        [Inject] private TimeZoneService TimeZoneService { get; set; } = null!;

        /// <summary>
        /// Treated as a public account id in every API route here; it is overwritten with the
        /// subscriber's public account id when SubscriberParameter is supplied.
        /// </summary>
        [Parameter] public int Id { get; set; }
        [Parameter] public int InternalAccountId { get; set; }
        [Parameter] public Subscriber? SubscriberParameter { get; set; }
        /// <summary>
        /// Never null: every assignment either uses a non-null parameter or falls back to new() on
        /// a failed load.
        /// </summary>
        private Subscriber subscriber = new();
        private PublicAccount pubAcct = new();
        private SystemSettings _systemSettings = new();
        private List<SystemPublicAccountSettingWithNames> accountSetting = new();
        /// <summary>
        /// Stays true until every load in OnInitializedAsync has finished.
        /// </summary>
        public bool _loading = true;
        public bool _resendModalVisible = false;
        public string _resendMessage = string.Empty;
        /// <summary>
        /// Built up as HTML: it holds "&lt;br&gt;" separators and server-supplied MessageHtml,
        /// which is why server text from other sources is HTML-encoded before it is appended.
        /// </summary>
        public string _resendResultMessage = string.Empty;
        public bool _resendCloseShow = false;
        /// <summary>
        /// Channel flags come from the matching notification status in HandleResendClick.
        /// </summary>
        public bool _resendCanEmail = false;
        public bool _resendCanText = false;
        public bool _resendCanCall = false;
        /// <summary>
        /// The notification that HandleResendSubmitClick posts, rebuilt on each resend click.
        /// </summary>
        public Notification _resendNotification = new();
        public List<NotificationType> _notificationTypes = [];
        public List<Subscription> _subscriptions = [];

        protected override async Task OnInitializedAsync()
        {
            // Runs before the SubscriberParameter branch, so the layout and session storage
            // receive Id as passed in.
            Layout.CurrentUserId = Id.ToString();
            await SessionStorage.SetItemAsync("userId", Id.ToString());

            if (SubscriberParameter != null)
            {
                subscriber = SubscriberParameter;
                // Updated before the public account and settings loads below, so those use the
                // subscriber's own public account id.
                Id = subscriber.FkSubscriberIdPublicAccountId;
            }
            else
            {                 
                subscriber = await Http.GetFromJsonAsyncSafe<Subscriber>($"/api/subscriber/get-by-pa-id/{Id}", null, "OnInitializedAsync") ?? new();
            }
       
            pubAcct = await Http.GetFromJsonAsyncSafe<PublicAccount>($"/api/public-account/get/{Id}", null, "OnInitializedAsync") ?? new();

            // Timestamps are converted to local time in place, once, right after each load.
            // Converting the same object again would shift the times twice.
            await AdjustToLocalTime(subscriber);

            // Kept for HandleResendClick, which reads phone and channel flags from these settings.
            accountSetting = await Http.GetFromJsonAsyncSafe<List<SystemPublicAccountSettingWithNames>>($"/api/systempublicaccountsetting/get-with-names-by-pa-id/{Id}", null, "OnInitializedAsync") ?? new();

            // System settings are read from session storage rather than the API, and
            // HandleResendClick passes them into the status calculation.
            _systemSettings = await SessionStorage.GetItemAsync<SystemSettings>("systemSettings");
            _loading = false;
        }

        /// <summary>
        /// Mutates the subscriber's notifications in place, replacing each of the three nullable
        /// timestamps with the DateTime part of TimeZoneService's local value. Null timestamps are
        /// left as they are.
        /// </summary>
        private async Task AdjustToLocalTime(Subscriber subscriber)
        {
            // The property pattern fails for a null subscriber, a null Notification list or an
            // empty one, and in each case nothing is converted.
            if (subscriber is not { Notification.Count: > 0 })
            {
                return;                   
            }

            foreach (var notification in subscriber.Notification)
            {
                if (notification.DatetimeQueued.HasValue)
                {
                    notification.DatetimeQueued = (await TimeZoneService.GetLocalDateTime(notification.DatetimeQueued.Value)).DateTime;
                }
                if (notification.DatetimeSent.HasValue)
                {
                    notification.DatetimeSent = (await TimeZoneService.GetLocalDateTime(notification.DatetimeSent.Value)).DateTime;
                }
                if (notification.DatetimeScheduledSend.HasValue)
                {
                    notification.DatetimeScheduledSend = (await TimeZoneService.GetLocalDateTime(notification.DatetimeScheduledSend.Value)).DateTime;
                }
            }
        }

        public async Task HandleResendClick(int notificationId)
        {
            //get alert details
            _resendCloseShow = false;
            _resendMessage = string.Empty;
            _resendResultMessage = string.Empty;

            var emailNotifications = false;
            var textCallNotifications = false;
            var textVerified = false;
            var textEnabled = false;
            var callVerified = false;
            var callEnabled = false;
            var sysTextAllowed = _systemSettings.SMSNotifications;
            var sysEmailAllowed = _systemSettings.EmailNotifications;
            var sysCallAllowed = _systemSettings.PhoneCallNotifications;
            var email = pubAcct.Login;
            var phone = string.Empty;
            long? phoneLong = null;

            var notification = await Http.GetFromJsonAsyncSafe<Notification>($"api/notification/get/{notificationId}", null, "HandleResendClick");
                
            // The assert only fires in debug builds; in release a missing notification makes the
            // click silently do nothing.
            Debug.Assert(notification != null);
            if (notification == null)
                return;
            // The tracking id for the new notification comes from the internal account stored in
            // session storage, not from the original notification.
            var internalAccount = await SessionStorage.GetItemAsync<InternalAccountWithAccountOrg?>("internalAccount");
            // Copies the content and linkage fields only; the destinations are not copied and are
            // set below from the current settings and permissions.
            _resendNotification = new Notification
            {
                FkNotificationSubscriberId = notification.FkNotificationSubscriberId,
                FkNotificationElectionId = notification.FkNotificationElectionId,
                FkNotificationNotificationTemplateId = notification.FkNotificationNotificationTemplateId,
                FkNotificationBallotStatusId = notification.FkNotificationBallotStatusId,
                ExternalBallotId = notification.ExternalBallotId,
                Message = notification.Message,
                FkNotificationTrackingId = internalAccount.SystemTrackingId
            };

            // Settings are matched by InternalName, and unrecognised names are ignored. If a name
            // appears twice, the later entry wins.
            foreach (var setting in accountSetting)
            {
                switch (setting.InternalName)
                {
                    case "email_notifications_enabled":
                        emailNotifications = setting.BitValue;
                        break;
                    case "text_call_notifications_enabled":
                        textCallNotifications = setting.BitValue;
                        break;
                    case "phone_number":
                        phone = setting.VarcharValue ?? string.Empty;
                        // Converts the stored phone string to a number for the text and call
                        // destinations. A null or empty value gives null, so no phone destination
                        // is set later.
                        phoneLong = setting.VarcharValue != null && setting.VarcharValue != string.Empty ? long.Parse(setting.VarcharValue) : null;
                        break;
                    case "text_verified":
                        textVerified = setting.BitValue;
                        break;
                    case "text_notifications_enabled":
                        textEnabled = setting.BitValue;
                        break;
                    case "call_verified":
                        callVerified = setting.BitValue;
                        break;
                    case "call_notifications_enabled":
                        callEnabled = setting.BitValue;
                        break;
                }
            }

            _notificationTypes = await Http.GetFromJsonAsyncSafe<List<NotificationType>>("/api/notification-type/get-all", null, "HandleResendClick") ?? [];
            _subscriptions = await Http.GetFromJsonAsyncSafe<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{subscriber.SubscriberId}", null, "HandleResendClick") ?? [];

            // The election id decides the status row. For example, FkNotificationElectionId 7
            // selects "Ballot Status", while 0 selects "Direct Notification".
            string notificationType = _resendNotification.FkNotificationElectionId > 0 ? "Ballot Status" : "Direct Notification";

            //Set notification statuses
            var notificationStatuses = PublicAccountUtilities.SetNotificationStatusByType(pubAcct.PublicAccountId, _systemSettings, accountSetting, _notificationTypes, _subscriptions);

            // Takes the first status whose internal name matches the chosen type.
            var notificationStatus = notificationStatuses.Where(x => x.NotificationTypeInternalName == notificationType).FirstOrDefault();

            // With no matching status the three channel flags are left unchanged from the previous
            // click.
            if (notificationStatus != null)
            {
                _resendCanEmail = notificationStatus.CanEmail;
                _resendCanText = notificationStatus.CanText;
                _resendCanCall = notificationStatus.CanCall;
            }

            // An email destination is set only when email is permitted and the account login is
            // non-empty.
            if (_resendCanEmail && pubAcct.Login != null && pubAcct.Login != string.Empty)
            {
                _resendNotification.EmailDestination = pubAcct.Login;
            }
            // Text and call share the same parsed number, and each is set only if its own channel
            // is permitted.
            if (phoneLong != null && phoneLong > 0)
            {
                if (_resendCanText)
                {
                    _resendNotification.TextDestination = phoneLong;
                }
                if (_resendCanCall)
                {
                    _resendNotification.CallDestination = phoneLong;
                }
            }

            _resendMessage = _resendNotification.Message;
            _resendModalVisible = true;
        }
        private async Task HandleResendSubmitClick()
        {
            // Sends the prepared _resendNotification. On a non-success status only the reason
            // phrase is shown, HTML-encoded because the result text is rendered as markup.
            var response = await Http.PostAsJsonAsync("api/notification/send", _resendNotification);
            if (!response.IsSuccessStatusCode)
            {
                _resendResultMessage = $"{Loc["NotificationFailedToSend"]}: {WebUtility.HtmlEncode(response.ReasonPhrase)}";
                return;
            }
            // The response maps channel names to results. The blocks below read "Text", "Voice"
            // and "Email" in that fixed order, so the output order does not depend on the
            // dictionary.
            var responses = await response.Content.ReadFromJsonAsync<Dictionary<string, SendNotificationResponse>>();
            if (responses != null)
            {
                if (responses.TryGetValue("Text", out var textResponse))
                {
                    // A sent result adds a success text, and an error adds the encoded server
                    // message. A result that is neither sent nor an error adds the server's
                    // MessageHtml as is.
                    if (textResponse.WasSent)
                    {
                        _resendResultMessage += Loc["TextMessageSentSuccessfully"];                            
                    }
                    else if (textResponse.WasError)
                    {
                        _resendResultMessage += $"{Loc["TextMessageFailedToSend"]}: {WebUtility.HtmlEncode(textResponse.Message)}";
                    }
                    else if (!textResponse.WasSent && !textResponse.WasError)
                    {
                        _resendResultMessage += textResponse.MessageHtml;
                    }
                    else
                    {
                        _resendResultMessage += Loc["UnknownErrorSendingText"];
                    }
                    // Separates this channel's line from the next one.
                    _resendResultMessage += "<br>";
                    // The close button appears once at least one channel result has been reported.
                    _resendCloseShow = true;
                }
                // Same handling as the text result, using the voice texts.
                if (responses.TryGetValue("Voice", out var voiceResponse))
                {
                    if (voiceResponse.WasSent)
                    {
                        _resendResultMessage += Loc["VoiceMessageSentSuccessfully"];
                    }
                    else if (voiceResponse.WasError)
                    {
                        _resendResultMessage += $"{Loc["VoiceMessageFailedToSend"]}: {WebUtility.HtmlEncode(voiceResponse.Message)}";
                    }
                    else if (!voiceResponse.WasSent && !voiceResponse.WasError)
                    {
                        _resendResultMessage += voiceResponse.MessageHtml;
                    }
                    else
                    {
                        _resendResultMessage += Loc["UnknownErrorSendingVoice"];
                    }
                    _resendResultMessage += "<br>";
                    _resendCloseShow = true;
                }
                // Same handling again, with no trailing "<br>" after this last channel.
                if (responses.TryGetValue("Email", out var emailResponse))
                {
                    if (emailResponse.WasSent)
                    {
                        _resendResultMessage += Loc["EmailSentSuccessfully"];                            
                    }
                    else if (emailResponse.WasError)
                    {
                        _resendResultMessage += $"{Loc["EmailFailedToSend"]}: {WebUtility.HtmlEncode(emailResponse.Message)}";
                    }
                    else if (!emailResponse.WasSent && !emailResponse.WasError)
                    {
                        _resendResultMessage += emailResponse.MessageHtml;
                    }
                    else
                    {
                        _resendResultMessage += Loc["UnknownErrorSendingEmail"];
                    }
                    _resendCloseShow = true;
                }
            }
            // refresh the subscriber object for notifications correctly, its times in local time as on the first load
            subscriber = await Http.GetFromJsonAsyncSafe<Subscriber>($"/api/subscriber/get-by-pa-id/{Id}", null, "HandleResendSubmitClick") ?? new();
            await AdjustToLocalTime(subscriber);
        }

        /// <summary>
        /// Only hides the modal; the prepared notification and messages stay until the next
        /// HandleResendClick clears them.
        /// </summary>
        private void HandleResendCancelClick()
        {
            _resendModalVisible = false;
        }

        /// <summary>
        /// Same effect as cancel; it is offered once results are shown.
        /// </summary>
        private void HandleResendCloseClick()
        {
            _resendModalVisible = false;
        }
    }
}
