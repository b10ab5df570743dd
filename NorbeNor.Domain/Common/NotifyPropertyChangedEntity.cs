/*
 * Base class for observable objects. Derived properties call SetProperty, which stores a changed
 * value, runs an optional callback and then raises PropertyChanged; an equal value does nothing
 * and returns false.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NorbeNor.Domain.Common;

/// <summary>
/// Raises PropertyChanged when a property set through SetProperty takes a new value.
/// </summary>
public abstract class NotifyPropertyChangedEntity : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null, Action? onChanged = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;

        field = value;
        // The callback runs before listeners are told, so they already see its effects.
        onChanged?.Invoke();
        OnPropertyChanged(propertyName!);
        return true;
    }

    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
