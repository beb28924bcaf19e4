/*
 * Formats bound values with string.Format: the single-value form renders one value as text, and
 * the multi-value form takes the format from the first binding and the arguments from the rest.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace GarlaNix
{
    public class StringFormatConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("{0}", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A missing or empty format yields an empty string.
                if (values[0] == DependencyProperty.UnsetValue || string.IsNullOrEmpty(values[0]?.ToString()))
                {
                    return string.Empty;
                }

                string format = values[0].ToString();

                if (parameter != null && parameter.Equals("Culture"))
                {
                    // With the parameter Culture, the last binding supplies the CultureInfo, yet
                    // it is still passed along as a format argument.
                    culture = values.LastOrDefault() != null ? (CultureInfo)values.Last() : culture;
                }

                return string.Format(culture, format, values.Skip(1).ToArray());
            }
            catch (FormatException)
            {
                // A malformed format, or a placeholder index past the arguments such as {2} with
                // two arguments, also yields an empty string.
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
