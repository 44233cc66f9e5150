using System.Globalization;
using System.Windows;

namespace NorroRia.Converters;

/// <summary>
/// Konvertiert zwischen bool-Werten und Visibility-Enumeration
/// </summary>
public class BoolToVisibilityConverter : BaseValueConverter<BoolToVisibilityConverter>
{
    /// <summary>
    /// Konvertiert einen bool-Wert in Visibility
    /// </summary>
    /// <param name="value">True für Visibility.Visible, False für Visibility.Collapsed</param>
    /// <param name="targetType">Nicht verwendet</param>
    /// <param name="parameter">Nicht verwendet</param>
    /// <param name="culture">Nicht verwendet</param>
    /// <returns>Visibility.Visible bei True, sonst Visibility.Collapsed</returns>
    public override object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The value must be a boxed bool; null or another type throws. False collapses rather than
        // hides, so the element takes no space, which the shared icon column of glyph and image
        // relies on.
        return (bool) value! ? Visibility.Visible : Visibility.Collapsed;
    }


    /// <summary>
    /// Konvertiert Visibility in einen bool-Wert
    /// </summary>
    /// <param name="value">Visibility-Wert, der als true interpretiert wird</param>
    /// <param name="targetType">Nicht verwendet</param>
    /// <param name="parameter">Nicht verwendet</param>
    /// <param name="culture">Nicht verwendet</param>
    /// <returns>True bei Visibility.Visible, sonst False</returns>
    public override object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Hidden and Collapsed both map to false.
        return (Visibility) value! == Visibility.Visible;
    }
}
