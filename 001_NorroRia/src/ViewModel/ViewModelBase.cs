/*
 * Base for view models that raise PropertyChanged. SetProperty assigns a backing field and
 * notifies only when the value actually changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NorroRia.ViewModel;

public abstract class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Equal values by the default comparer return false and raise no event; called from a setter,
    /// the property name is filled in automatically.
    /// </summary>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}
