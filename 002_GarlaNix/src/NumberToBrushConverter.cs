/*
 * Colors a signed amount: positive is LimeGreen, negative is Red, and zero or a missing value is
 * LightGray.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace GarlaNix
{
    public class NumberToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast succeeds only for a boxed decimal, so a boxed int or double yields null
            // and falls through to LightGray.
            decimal? d = value as decimal?;
            if (d != null && d > 0)
            {
                return System.Windows.Media.Brushes.LimeGreen;
            }
            if (d != null && d < 0)
            {
                return System.Windows.Media.Brushes.Red;
            }
            return System.Windows.Media.Brushes.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way.
            throw new NotSupportedException();
        }
    }
}
