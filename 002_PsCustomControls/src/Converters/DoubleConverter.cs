/*
 * Formats a double with a bound number of decimals for display and parses edited text back into
 * the double alone.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PsCustomControls.Converters
{
    public class DoubleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] = double Wert, values[1] = int Digits
            if (values[0] is not double d || values[1] is not int digits)
                return string.Empty;

            // Example: 3.14159 with digits 2 gives "3.14", or "3,14" under a culture with a
            // decimal comma.
            return d.ToString($"F{digits}", culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            double.TryParse(value as string, NumberStyles.Any, culture, out double result);
            // Unparsable text yields 0; Binding.DoNothing leaves the digits source untouched.
            return new object[] { result, Binding.DoNothing };
        }
    }
}
