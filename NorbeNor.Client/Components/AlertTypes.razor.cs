/*
 * Shows a parent preferences component's settings, subscriptions and notification types, and keeps
 * the view in step with them. On initialization it hooks a handler to PropertyChanged on the
 * settings and on each subscription then in the list. Each change re-renders this component and
 * then asks the parent to re-render. Dispose removes those same handlers.
 */
using System.ComponentModel;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Components;

public partial class AlertTypes
{
    [Parameter]
    public PreferencesComponentBase Parent { get; set; } = null!;
    
    [Parameter]
    public ComponentBase Host { get; set; } = null!;
    
    [Parameter]
    public bool AllowPhoneCall { get; set; } = true;
    
    [Parameter]
    public bool ViewOnly { get; set; } = false;
    
    /// <summary>
    /// These pass through to Parent, so Parent must be set before initialization.
    /// </summary>
    public PreferenceSettings PreferenceSettings => Parent.PreferenceSettings;
    
    public List<Subscription> Subscriptions => Parent.Subscriptions;

    public List<NotificationType> NotificationTypes => Parent.NotificationTypes;
    
    public void Dispose()
    {
        // Unhooks the settings and subscription handlers so settings and subscriptions that
        // outlive this component do not keep it alive.
        PreferenceSettings.PropertyChanged -= UpdateStateHasChanged;
        Subscriptions.ForEach(x => x.PropertyChanged -= UpdateStateHasChanged);
        GC.SuppressFinalize(this);
    }

    protected override Task OnInitializedAsync()
    {
        PreferenceSettings.PropertyChanged += UpdateStateHasChanged;
        
        Subscriptions.ForEach(x=>x.PropertyChanged += UpdateStateHasChanged);
        
        return base.OnInitializedAsync();
    }

    private void UpdateStateHasChanged(object? sender = default, PropertyChangedEventArgs? e = default)
    {
        StateHasChanged();
        // The parent re-renders too, so its own view reflects the change made here.
        Parent.UpdateStateHasChanged();
    }
}
