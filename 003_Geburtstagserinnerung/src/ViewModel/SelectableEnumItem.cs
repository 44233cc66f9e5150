/*
 * Pairs an enum value with its display text and a bindable IsSelected flag that starts false.
 * MainViewViewModel listens for IsSelected changes to rebuild its type filter.
 */
using System;

namespace Geburtstagserinnerung.ViewModel;

public sealed class SelectableEnumItem<TEnum> : ViewModelBase where TEnum : struct, Enum
{
    private bool _isSelected;

    public SelectableEnumItem(TEnum value, string description)
    {
        this.Value = value;
        this.Description = description;
    }

    public TEnum Value { get; }

    public string Description { get; }

    public bool IsSelected
    {
        get => this._isSelected;
        set => this.SetProperty(ref this._isSelected, value);
    }
}
