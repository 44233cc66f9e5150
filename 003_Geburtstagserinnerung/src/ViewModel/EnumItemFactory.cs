/*
 * Builds a new collection that wraps each value of an enum in an EnumItem, in the order
 * Enum.GetValues returns them, for use as ComboBox items.
 */
using Geburtstagserinnerung.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Geburtstagserinnerung.ViewModel;

public static class EnumItemFactory
{
    public static ObservableCollection<EnumItem<TEnum>> Create<TEnum>() where TEnum : struct, Enum
    {
        return new ObservableCollection<EnumItem<TEnum>>(
            Enum.GetValues<TEnum>().Select(e => new EnumItem<TEnum>(e))
        );
    }
}
