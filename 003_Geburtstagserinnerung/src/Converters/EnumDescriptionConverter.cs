/*
 * A WPF value converter that works in one direction only: enum values become their Description
 * text, and other values pass through.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Geburtstagserinnerung.Extensions;
using NorroRia.Converters;

namespace Geburtstagserinnerung.Converters;

/// <summary>
/// Zeigt einen Enum-Wert mit seinem deutschen [Description]-Text an.
/// </summary>
public class EnumDescriptionConverter : BaseValueConverter<EnumDescriptionConverter>
{
    /// <summary>
    /// Non-enum values, null included, are returned unchanged.
    /// </summary>
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is Enum enumValue ? enumValue.GetDescription() : value;

    /// <summary>
    /// Binding.DoNothing leaves the source untouched, so nothing is written back.
    /// </summary>
    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        Binding.DoNothing;
}
