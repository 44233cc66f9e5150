using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace NorroRia.Converters;

/// <summary>
/// Basisklasse für alle Converter für die Xaml-Datenbindung
/// </summary>
public abstract class BaseValueConverter<T> : MarkupExtension, IValueConverter
where T : new()
{
    /// <summary>
    /// One shared instance per converter type, created once when the closed generic type
    /// initializes. Derived converters must therefore hold no state.
    /// </summary>
    private static readonly T _instance = new();

    /// <summary>
    /// Konvertiert den Wert in eine Form, wie sie für die Anzeige im Ziel erwartet wird.
    /// </summary>
    /// <param name="value">Der Datenbindungswert mit dem Zielobjekt als Quellwert.</param>
    /// <param name="targetType">Der Typ innerhalb des Zielobjekts, in das Sie den Wert konvertieren möchten.</param>
    /// <param name="parameter">Der während der Laufzeit verwendete optionale ConverterParameter.</param>
    /// <param name="culture">Die Sprachkultur im Konvertierungsprozess.</param>
    public abstract object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);

    /// <summary>
    /// Konvertiert den Wert vom Ziel in einen Wert der Bindungsquelle.
    /// </summary>
    /// <param name="value">Ein Element der Bindungsquelle.</param>
    /// <param name="targetType">Der erwartete Typ, dem der Wert im Konvertierungsvorgang kompiliert werden soll.</param>
    /// <param name="parameter">Der während der Laufzeit verwendete optionale ConverterParameter.</param>
    /// <param name="culture">Die Sprachkultur im Konvertierungsprozess.</param>
    public abstract object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture);

    /// <summary>
    /// Lets XAML use the converter directly as a markup extension, such as {converters:Name},
    /// without declaring a resource. Every use gets the same instance.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return _instance!;
    }
}
