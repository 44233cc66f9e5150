/*
 * Base class for custom controls that adds change notification for plain CLR properties alongside
 * dependency properties; derived setters call SetProperty, which raises PropertyChanged with the
 * caller's property name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PsCustomControls.Base
{
    public abstract class PsControl : Control, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected bool SetProperty<T>(
            ref T field, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
        {
            // Uses object.Equals, so assigning an equal value returns false and raises no event.
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
