/*
 * User contact preferences that raise property change notices through the
 * NotifyPropertyChangedEntity base, with every setter going through SetProperty. The phone number
 * also feeds two read-only display forms, which are recomputed on each read.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Models;

public class PreferenceSettings : NotifyPropertyChangedEntity
{
    /// <summary>
    /// These are backing fields. Write to them only through the property setters, because a direct
    /// write raises no change notice.
    /// </summary>
    private string _preferredLanguage;
    private bool _emailNotification;
    private bool _phoneNotification;
    private string _phoneNumber;
    private bool _textNotification;
    private bool _textVerified;
    private bool _callNotification;
    private bool _callVerified;
    public string preferredLanguage
    {
        get { return _preferredLanguage; }
        set { SetProperty(ref _preferredLanguage, value); }
    }
    public bool emailNotification
    {
        get { return _emailNotification; }
        set { SetProperty(ref _emailNotification, value ); }
    }
    public bool phoneNotification
    {
        get { return _phoneNotification; }
        set { SetProperty(ref _phoneNotification, value ); }
    }
    public string phoneNumber
    {
        get { return _phoneNumber; }
        // The callback raises change notices for phoneNumberFormatted and phoneNumberMasked. Those
        // two have no setters of their own, so without it bound views would not refresh them when
        // the number changes.
        set { SetProperty(ref _phoneNumber, value, nameof(phoneNumber), () => { OnPropertyChanged(nameof(phoneNumberFormatted)); OnPropertyChanged(nameof(phoneNumberMasked)); }); }
    }
    /// <summary>
    /// Needs at least ten digits: "5551234567" shows as "(555) 123-4567"; shorter input gives null.
    /// </summary>
    public string phoneNumberFormatted
    {
        // Works on characters rather than digits, and uses only the first ten characters. Anything
        // after the tenth is dropped.
        get { return phoneNumber?.Length >= 10 ? $"({phoneNumber.Substring(0, 3)}) {phoneNumber.Substring(3, 3)}-{phoneNumber.Substring(6, 4)}" : null; }
    }
    /// <summary>
    /// Shows only the last four digits, e.g. "(xxx) xxx-4567"; needs at least ten characters, and
    /// gives null with fewer.
    /// </summary>
    public string phoneNumberMasked
    {
        // Takes characters seven to ten, which are the last four only when the number is exactly
        // ten characters long.
        get { return phoneNumber?.Length >= 10 ? "(xxx) xxx-" + phoneNumber.Substring(6, 4) : null; }
    }
    public bool textNotification
    {
        get { return _textNotification; }
        set { SetProperty(ref _textNotification, value ); }
    }
    public bool textVerified
    {
        get { return _textVerified; }
        set { SetProperty(ref _textVerified, value ); }
    }
    public bool callNotification
    {
        get { return _callNotification; }
        set { SetProperty(ref _callNotification, value ); }
    }
    public bool callVerified
    {
        get { return _callVerified; }
        set { SetProperty(ref _callVerified, value ); }
    }
}
