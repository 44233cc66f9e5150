/*
 * Shows any value as text and reads text back as an int.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PsCustomControls.Converters
{
    public class IntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value?.ToString() ?? string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "42" gives 42; null or non-numeric text gives 0.
            return int.TryParse(value as string, out var result) ? result : 0;
        }
    }
}
