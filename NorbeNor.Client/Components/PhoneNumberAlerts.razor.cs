/*
 * Code-behind for the voter's phone number and its text and call alerts. Editing the number clears
 * both channels' verified and enabled flags. A verify click runs SendCodeAsync, which looks up the
 * subscriber by Parent.Id, picks a four-digit code, posts it as a notification and keeps it in
 * _textCode or _phoneCode. The matching dialog then opens with PreferenceSettings and this
 * component as Host; its submit calls back into HandleTextVerifySubmitClick or
 * HandlePhoneVerifySubmitClick, which compare the typed code to the kept one. PropertyChanged on
 * PreferenceSettings triggers a re-render: the handler is attached in OnInitialized and removed in
 * Dispose.
 */
using System.ComponentModel;
using Microsoft.Extensions.Localization;
using MudBlazor;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components;

/// <summary>
/// The voter's phone number and its text and call alerts. A channel is switched on only after the
/// number is verified: a four-digit code goes out by text or voice call through api/notification/send,
/// and the voter types it into TextVerifyModalDialog or PhoneVerifyModalDialog.
/// </summary>
public partial class PhoneNumberAlerts
{
    [Inject] private HttpClient Http { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
    [Inject] private IStringLocalizer<PhoneNumberAlerts> Loc { get; set; } = null!;

    /// <summary>
    /// Supplies both PreferenceSettings and Id, and OnInitialized already dereferences it, so it
    /// must be set before the component initializes.
    /// </summary>
    [Parameter] public PreferencesComponentBase Parent { get; set; } = null!;

    [Parameter] public bool ViewOnly { get; set; }

    /// <summary>
    /// Only the number and its text verification, as the sign-up wizard shows them.
    /// </summary>
    [Parameter] public bool UseMinimalFunctionality { get; set; }

    /// <summary>
    /// Switches a channel's alerts on once its verification succeeds.
    /// </summary>
    [Parameter] public bool DefaultToEnabledOnVerifySuccess { get; set; }

    /// <summary>
    /// Shared state for the dialogs: they reach it through Host, write the typed code into it and
    /// read the message and close flag back.
    /// </summary>
    public VerifyProperties Properties { get; } = new();

    private PreferenceSettings PreferenceSettings => Parent.PreferenceSettings;

    /// <summary>
    /// Ten ASCII digits always fit in a long, so long.Parse in SendCodeAsync cannot fail for a
    /// number that passes this. For example, "5551234567" passes, while "555-123-4567" has 12
    /// characters and fails.
    /// </summary>
    private bool CanVerify => PreferenceSettings.phoneNumber is { Length: 10 } number && number.All(char.IsAsciiDigit);

    /// <summary>
    /// Each field holds the last code sent for its channel and is null when sending failed. A new
    /// click overwrites it, so a code from an earlier send no longer matches.
    /// </summary>
    private int? _textCode;
    private int? _phoneCode;
    private string _sendErrorMessage = string.Empty;

    /// <summary>
    /// Re-renders when anything changes the settings, including the dialogs. Dispose removes this
    /// same handler, so the settings object no longer holds this component.
    /// </summary>
    protected override void OnInitialized() => PreferenceSettings.PropertyChanged += UpdateStateHasChanged;

    public void Dispose() => PreferenceSettings.PropertyChanged -= UpdateStateHasChanged;

    /// <summary>
    /// The event can be raised outside the renderer's context, so StateHasChanged is marshalled
    /// through InvokeAsync.
    /// </summary>
    private void UpdateStateHasChanged(object? sender, PropertyChangedEventArgs e) => InvokeAsync(StateHasChanged);

    /// <summary>
    /// A new number is not verified for either channel.
    /// </summary>
    private void PhoneNumberChanged(string phoneNumber)
    {
        PreferenceSettings.phoneNumber = phoneNumber;
        // A changed number must be verified again, so each channel loses both its verified flag
        // and its enabled flag. The chained assignment sets both to false.
        PreferenceSettings.textVerified = PreferenceSettings.textNotification = false;
        PreferenceSettings.callVerified = PreferenceSettings.callNotification = false;
    }

    private async Task HandleTextVerifyClick()
    {
        // The code is sent before the dialog state is cleared, so no earlier entry, message or
        // close button carries into the new dialog.
        _textCode = await SendCodeAsync(phone => new Notification { TextDestination = phone });
        (Properties.TextConfirmationCode, Properties.TextVerifyMessage, Properties.TextVerifyCloseShow) = (null, string.Empty, false);
        // The dialog opens only when a code actually went out; otherwise _sendErrorMessage holds
        // the error to show.
        if (_textCode is not null)
            await DialogService.ShowAsync<TextVerifyModalDialog>(Loc["VerifyPhoneNumber"], VerifyDialogParameters(), new DialogOptions { CloseOnEscapeKey = false });
    }

    private async Task HandlePhoneVerifyClick()
    {
        _phoneCode = await SendCodeAsync(phone => new Notification { CallDestination = phone });
        (Properties.PhoneConfirmationCode, Properties.PhoneVerifyMessage, Properties.PhoneVerifyCloseShow) = (null, string.Empty, false);
        if (_phoneCode is not null)
            await DialogService.ShowAsync<PhoneVerifyModalDialog>(Loc["VerifyPhoneNumber"], VerifyDialogParameters(), new DialogOptions { CloseOnEscapeKey = false });
    }

    /// <summary>
    /// Both dialogs get these parameters, and the names are taken from TextVerifyModalDialog.
    /// PhoneVerifyModalDialog therefore needs parameters with the same names.
    /// </summary>
    private DialogParameters VerifyDialogParameters() => new()
    {
        { nameof(TextVerifyModalDialog.PreferenceSettings), PreferenceSettings },
        { nameof(TextVerifyModalDialog.Host), this }
    };

    /// <summary>
    /// Sends a new code to the number as the voter's notification; null when it could not be sent.
    /// </summary>
    private async Task<int?> SendCodeAsync(Func<long, Notification> destination)
    {
        _sendErrorMessage = string.Empty;
        // Failures of any kind return null here rather than throwing, and they all end in the same
        // generic message.
        var subscriber = await Http.GetFromJsonAsyncSafe<Subscriber>($"/api/subscriber/get-by-pa-id/{Parent.Id}", null, nameof(SendCodeAsync));
        if (subscriber is null)
        {
            _sendErrorMessage = SharedLoc["SomethingWentWrong"];
            return null;
        }

        // The upper bound is exclusive, so the code is 1000 to 9999 and always has four digits.
        var code = Random.Shared.Next(1000, 10000);
        // The caller's lambda decides the channel by setting either TextDestination or
        // CallDestination on the new notification.
        var notification = destination(long.Parse(PreferenceSettings.phoneNumber));
        notification.FkNotificationSubscriberId = subscriber.SubscriberId;
        notification.Message = $"{Loc["VerificationCodeMessage"]} {code}";
        var response = await Http.PostAsJsonAsync("api/notification/send", notification);
        if (!response.IsSuccessStatusCode)
        {
            _sendErrorMessage = SharedLoc["SomethingWentWrong"];
            return null;
        }
        return code;
    }

    public Task HandleTextVerifySubmitClick()
    {
        // The null check on the typed code also blocks a null == null match when no code was ever
        // sent. For example, typing 4821 after 4821 was sent verifies; typing 4812 does not.
        var verified = Properties.TextConfirmationCode is not null && Properties.TextConfirmationCode == _textCode;
        if (verified)
        {
            PreferenceSettings.textVerified = true;
            // Verification alone leaves the channel off unless this parameter is set.
            if (DefaultToEnabledOnVerifySuccess)
                PreferenceSettings.textNotification = true;
        }
        (Properties.TextVerifyMessage, Properties.TextVerifyCloseShow) = (VerifyMessage(verified), verified);
        // The work is synchronous; a completed Task is returned to fit a Task-returning callback.
        return Task.CompletedTask;
    }

    public Task HandlePhoneVerifySubmitClick()
    {
        // Same rule as the text check, applied to the call code kept in _phoneCode.
        var verified = Properties.PhoneConfirmationCode is not null && Properties.PhoneConfirmationCode == _phoneCode;
        if (verified)
        {
            PreferenceSettings.callVerified = true;
            if (DefaultToEnabledOnVerifySuccess)
                PreferenceSettings.callNotification = true;
        }
        (Properties.PhoneVerifyMessage, Properties.PhoneVerifyCloseShow) = (VerifyMessage(verified), verified);
        return Task.CompletedTask;
    }

    private string VerifyMessage(bool verified) => verified ? Loc["PhoneNumberVerified"] : Loc["WrongConfirmationCode"];

    /// <summary>
    /// What the two verify dialogs show and take in.
    /// </summary>
    public class VerifyProperties : NotifyPropertyChangedEntity
    {
        /// <summary>
        /// Backing fields for the properties below. Each setter goes through SetProperty, so
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        private int? _phoneConfirmationCode;
        private string _phoneVerifyMessage = string.Empty;
        private bool _phoneVerifyCloseShow;
        private int? _textConfirmationCode;
        private string _textVerifyMessage = string.Empty;
        private bool _textVerifyCloseShow;

        public int? PhoneConfirmationCode { get => _phoneConfirmationCode; set => SetProperty(ref _phoneConfirmationCode, value); }
        public string PhoneVerifyMessage { get => _phoneVerifyMessage; set => SetProperty(ref _phoneVerifyMessage, value); }
        public bool PhoneVerifyCloseShow { get => _phoneVerifyCloseShow; set => SetProperty(ref _phoneVerifyCloseShow, value); }
        public int? TextConfirmationCode { get => _textConfirmationCode; set => SetProperty(ref _textConfirmationCode, value); }
        public string TextVerifyMessage { get => _textVerifyMessage; set => SetProperty(ref _textVerifyMessage, value); }
        public bool TextVerifyCloseShow { get => _textVerifyCloseShow; set => SetProperty(ref _textVerifyCloseShow, value); }
    }
}
