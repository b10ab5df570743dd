/*
 * Loads and saves a public account's notification preferences for Blazor components that inherit
 * from this class. Initialization fetches the account by Id first, and every later load depends on
 * it: the subscriber, session-stored system settings, account settings (turned into a
 * PreferenceSettings object whose changes trigger re-rendering), notification types, and the
 * subscription list padded with placeholders. SaveSettings writes the preference values back into
 * the account settings by internal name, posts them, then adjusts and posts each subscription
 * before reloading the list. The dialog helpers confirm cancellation and run an email change whose
 * submit callback posts the new address.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Net.Http.Json;
using NorbeNor.Client.Components.SetAlertPreferences;
using NorbeNor.Client.Shared;
using NorbeNor.Domain;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using System.ComponentModel;
using NorbeNor.Shared;
using System.Text.Json;

namespace NorbeNor.Client.Components
{
    public class PreferencesComponentBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared by both dialogs. Escape and backdrop clicks do not close them, so the user has to
        /// pick one of the dialog's own actions.
        /// </summary>
        protected readonly DialogOptions DialogOptions = new() { CloseOnEscapeKey = false, BackdropClick = false };

        [Inject]
        protected IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;

        [Inject]
        protected IStringLocalizer<SetAlertPreferencesDialogs> Loc { get; set; } = null!;

        [Inject]
        protected HttpClient Http { get; set; } = null!;

        [Inject]
        protected ISessionStorageService SessionStorage { get; set; } = null!;

        [Inject]
        protected IDialogService DialogService { get; set; } = null!;

        [Inject]
        protected ISnackbar Snackbar { get; set; } = null!;

        /// <summary>
        /// When Id is 0, no account is fetched and initialization loads nothing else. Id is also
        /// used directly in the account-settings fetch and save URLs.
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        public SystemSettings SystemSettings { get; set; } = new SystemSettings();

        public List<SystemPublicAccountSettingWithNames> AccountSettings { get; set; } = new();

        public PreferenceSettings PreferenceSettings { get; set; } = new();

        /// <summary>
        /// Stays null when Id is 0 or the fetch yields null. OpenChangeEmailDialog and
        /// SubmitEmailAddressChange dereference it without a check, so they assume it was loaded.
        /// </summary>
        public PublicAccount PublicAccount { get; set; } = null!;

        public List<Subscription> Subscriptions { get; set; } = new();

        public List<NotificationType> NotificationTypes { get; set; } = new();

        /// <summary>
        /// Falls back to an empty Subscriber when none is found, so subscription loading still
        /// runs. It stays null only when no account was loaded, and then GetSubscriptions returns
        /// an empty list.
        /// </summary>
        private Subscriber _subscriber = null!;

        /// <summary>
        /// True when the server returned at least one subscription, counted before placeholders are
        /// added. It is recomputed on every reload.
        /// </summary>
        protected bool _existingSubscriptions;

        /// <summary>
        /// Removes the handler attached during initialization, so a PreferenceSettings object that
        /// outlives the component no longer calls StateHasChanged on it.
        /// </summary>
        public void Dispose()
        {
            if (PreferenceSettings != null)
            {
                PreferenceSettings.PropertyChanged -= UpdateStateHasChanged;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Has the PropertyChangedEventHandler signature so it can be subscribed. The optional
        /// parameters also let it be called directly.
        /// </summary>
        public void UpdateStateHasChanged(object? sender = null, PropertyChangedEventArgs? e = null) => StateHasChanged();

        protected override async Task OnInitializedAsync()
        {
            await SetPublicAccountAsync();

            if (PublicAccount != null)
            {
                _subscriber = await Http.GetFromJsonAsyncSafe<Subscriber>($"/api/subscriber/get-by-pa-id/{PublicAccount.PublicAccountId}") ?? new Subscriber();

                SystemSettings = await SessionStorage.GetItemAsync<SystemSettings>("systemSettings");

                AccountSettings = await Http.GetFromJsonAsyncSafe<List<SystemPublicAccountSettingWithNames>>($"/api/systempublicaccountsetting/get-with-names-by-pa-id/{Id}") ?? new List<SystemPublicAccountSettingWithNames>();

                // With no settings returned, PreferenceSettings keeps its default instance and
                // gets no handler, so changes to it do not re-render the component by themselves.
                if(AccountSettings.Count > 0)
                {
                    PreferenceSettings = AccountSettings.SetPreferencesByAccountSettingsList();
                    PreferenceSettings.PropertyChanged += UpdateStateHasChanged;
                }

                NotificationTypes = await Http.GetFromJsonAsyncSafe<List<NotificationType>>($"/api/notification-type/get-all") ?? new List<NotificationType>();

                // Runs after the notification types load because the subscription list is padded
                // per type.
                Subscriptions = await GetSubscriptions(NotificationTypes!);
            }
        }

        /// <summary>
        /// Returns the server's subscriptions plus a new, unsaved Subscription with SubscriptionId
        /// unset for each notification type that has none. Example: types 1, 2 and 3 with a saved
        /// subscription only for type 2 give three entries: the saved one, then new ones for types
        /// 1 and 3.
        /// </summary>
        private async Task<List<Subscription>> GetSubscriptions(List<NotificationType> notificationTypes)
        {
            var subscriptions = new List<Subscription>();

            if (_subscriber != null)
            {
                subscriptions = await Task.Run(async () => await Http.GetFromJsonAsyncSafe<List<Subscription>>($"/api/subscription/get-by-subscriber-id/{_subscriber.SubscriberId}")) ?? new List<Subscription>();

                _existingSubscriptions = subscriptions.Any();

                foreach (var notificationType in notificationTypes)
                {
                    var subscription = subscriptions.Where(x => x.FkSubscriptionNotificationTypeId == notificationType.NotificationTypeId);

                    if (!subscription.Any())
                    {
                        var newSubscription = new Subscription()
                        {
                            FkSubscriptionSubscriberId = _subscriber.SubscriberId,
                            FkSubscriptionNotificationTypeId = notificationType.NotificationTypeId,
                        };

                        subscriptions.Add(newSubscription);
                    }
                }
            }

            return subscriptions;
        }

        /// <summary>
        /// Also called after a successful email change so that PublicAccount reflects the update.
        /// </summary>
        public async Task SetPublicAccountAsync()
        {
            if (Id != 0)
            {
                PublicAccount = await Http.GetFromJsonAsyncSafe<PublicAccount>($"/api/public-account/get/{Id}");
            }
        }

        /// <summary>
        /// Returns true only if the settings post and every subscription post succeed. It is
        /// virtual so derived components can extend the save.
        /// </summary>
        public virtual async Task<bool> SaveSettings()
        {
            foreach (var setting in AccountSettings)
            {
                // Settings with an internal name not listed here are posted unchanged.
                switch (setting.InternalName)
                {
                    case "language":
                        setting.VarcharValue = PreferenceSettings!.preferredLanguage;
                        break;
                    case "email_notifications_enabled":
                        setting.BitValue = PreferenceSettings!.emailNotification;
                        break;
                    case "text_call_notifications_enabled":
                        setting.BitValue = PreferenceSettings!.phoneNotification;
                        break;
                    // Cleared when phone notifications are off. Otherwise formatting is stripped,
                    // so "(555) 123-4567" is stored as "5551234567".
                    case "phone_number":
                        if (PreferenceSettings!.phoneNotification == false)
                        {
                            setting.VarcharValue = "";
                        }
                        else
                        {
                            setting.VarcharValue = PreferenceSettings.phoneNumber is null ||
                                PreferenceSettings.phoneNumber == ""
                                    ? ""
                                    : PreferenceSettings.phoneNumber.ToString()
                                        .Replace("(", "")
                                        .Replace(")", "")
                                        .Replace("-", "")
                                        .Replace(" ", "")
                                        .Trim();
                        }
                        break;
                    // This and the following call and text flags are forced to false when phone
                    // notifications are off, whatever their own values are.
                    case "text_verified":
                        if (PreferenceSettings!.phoneNotification == false)
                        {
                            setting.BitValue = false;
                        }
                        else
                        {
                            setting.BitValue = PreferenceSettings.textVerified;
                        }
                        break;
                    case "text_notifications_enabled":
                        if (PreferenceSettings!.phoneNotification == false)
                        {
                            setting.BitValue = false;
                        }
                        else
                        {
                            setting.BitValue = PreferenceSettings.textNotification;
                        }
                        break;
                    case "call_verified":
                        if (PreferenceSettings!.phoneNotification == false)
                        {
                            setting.BitValue = false;
                        }
                        else
                        {
                            setting.BitValue = PreferenceSettings.callVerified;
                        }
                        break;
                    case "call_notifications_enabled":
                        if (PreferenceSettings!.phoneNotification == false)
                        {
                            setting.BitValue = false;
                        }
                        else
                        {
                            setting.BitValue = PreferenceSettings.callNotification;
                        }
                        break;
                }
            }

            // Account settings are posted before the subscriptions and regardless of how the
            // subscription posts turn out; a post the server refuses makes the save report failure.
            var saved = (await Http.PostAsJsonAsync($"/api/systempublicaccountsetting/save-prefs/{Id}", AccountSettings)).IsSuccessStatusCode;

            // A channel that is switched off globally, or by turning phone notifications off, also
            // clears that channel on every subscription, so per-type flags cannot outlive the master
            // toggle.
            foreach (var subscription in Subscriptions)
            {
                if (!PreferenceSettings!.emailNotification)
                    subscription.IsSendEmail = false;

                if (!PreferenceSettings.textNotification || !PreferenceSettings.phoneNotification)
                    subscription.IsSendText = false;

                if (!PreferenceSettings.callNotification || !PreferenceSettings.phoneNotification)
                    subscription.IsCallPhone = false;

                // Read from session storage once per subscription. When an internal account is
                // present, its tracking id is used and the lookup by public account is skipped.
                var internalAccount = await SessionStorage.GetItemAsync<InternalAccountWithAccountOrg>("internalAccount");

                if(internalAccount != null )
                {
                    subscription.FkSubscriptionTrackingId = internalAccount.SystemTrackingId;
                }
                else if(PublicAccount is not null)
                {
                    // Fetched again for each subscription. If the lookup yields null, the
                    // subscription keeps whatever tracking id it already had.
                    var trackingId = await Http.GetFromJsonAsyncSafe<NorbeNor.Domain.Models.SystemManagementApi.TrackingByExternalAccountId>($"/api/tracking/get-system-tracking-id-by-external-id?id={PublicAccount.PublicAccountId}");
                    if (trackingId is not null)
                    {
                        subscription.FkSubscriptionTrackingId = trackingId.id;
                    }
                }
              
                // A positive id means the subscription exists on the server, so it is updated even
                // when all channels are now off. Placeholders with id 0 are added only if at least
                // one channel is on, so types the user never enabled are not created.
                if(subscription is not null && subscription.SubscriptionId != 0 && subscription.SubscriptionId > 0)
                {
                    saved &= (await Http.PostAsJsonAsync("/api/subscription/update", subscription)).IsSuccessStatusCode;
                }
                else if((subscription?.IsSendEmail ?? false) || (subscription?.IsSendText ?? false) || (subscription?.IsCallPhone ?? false))
                {
                    saved &= (await Http.PostAsJsonAsync("/api/subscription/add", subscription)).IsSuccessStatusCode;
                }                  
            }

            // Rebuilds the list so newly added subscriptions come back with their server ids and
            // fresh placeholders replace the posted ones. It also refreshes
            // _existingSubscriptions.
            Subscriptions = await GetSubscriptions(NotificationTypes!);

            // The user sees a generic error, and the caller still receives the same false result.
            if (!saved)
                Snackbar.Add(SharedLoc["SomethingWentWrong"], Severity.Error);
            return saved;
        }

        private async Task<DialogResult?> OpenCancelDialog()
        {
            var dialogReference = await DialogService.ShowAsync<YesNoDialog>(Loc["AreYouSureWantToCancel"], DialogOptions);
            return await dialogReference.Result;
        }

        /// <summary>
        /// Re-renders only when the result is not canceled and returns the Canceled flag so the
        /// caller can tell how the dialog closed. It is also passed to the email dialog as its
        /// cancel callback.
        /// </summary>
        public async Task<bool> CancelClick()
        {
            var result = await OpenCancelDialog();
            // Assumes the dialog always produces a result; a null result would throw here.
            if (result!.Canceled is not true)
            {
                StateHasChanged();
            }

            return result.Canceled;
        }

        protected async Task<DialogResult?> OpenChangeEmailDialog(string submitText)
        {
            // The current login prefills the address field only when it contains '@'; otherwise
            // the field starts empty. Submitting calls SubmitEmailAddressChange.
            var dialogReference = await DialogService.ShowAsync<EmailEntryDialog>(Loc["EnterEmailAddress"],
                new DialogParameters<EmailEntryDialog>()
                {
                    { x=>x.CancelClick, CancelClick },
                    { x=>x.SubmitClick, SubmitEmailAddressChange},
                    { x=>x.EmailAddress, (PublicAccount.Login.Contains('@')) ? PublicAccount.Login : null},
                    { x=>x.PreferenceSettings, PreferenceSettings},
                    { x=>x.SubmitText, submitText}

                }, DialogOptions);

            return await dialogReference.Result;
        }     

        /// <summary>
        /// Returns an empty string when the change succeeds or the address is unchanged. It returns
        /// the localized error when the server does not report success, or the exception message if
        /// the request or response parsing throws. An unchanged address sends no request.
        /// </summary>
        public async Task<string> SubmitEmailAddressChange(string emailAddress)
        {
            try
            {
                if (PublicAccount.Login != emailAddress)
                {
                    var requestData = new EmailUpdateBody
                    {
                        id = PublicAccount.PublicAccountId,
                        newEmailAddress = emailAddress
                    };

                    var response = await Http.PostAsJsonAsync("/api/public-account/update-email", requestData);
                    var returnResult = await response.Content.ReadFromJsonAsync<EmailUpdateReturn>();

                    // A missing or unparsable body counts as failure through the null check.
                    if (returnResult?.succeeded ?? false)
                        await SetPublicAccountAsync();
                    else
                        return SharedLoc["SomethingWentWrong"];

                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return string.Empty;
        }
    }
}
