using System;
using Geburtstagserinnerung.Extensions;

namespace Geburtstagserinnerung.ViewModel;

/// <summary>
/// Ein Enum-Wert mit seinem Anzeigetext für Auswahllisten.
/// </summary>
public sealed class EnumItem<TEnum> where TEnum : struct, Enum
{
    public EnumItem(TEnum value)
    {
        this.Value = value;
        this.Description = value.GetDescription();
    }

    public TEnum Value { get; }

    public string Description { get; }
}
