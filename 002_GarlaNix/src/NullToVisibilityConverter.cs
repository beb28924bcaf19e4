/*
 * Turns a bound value into a Visibility by testing it for null, with the converter parameter
 * choosing the hidden state or inverting the test.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace GarlaNix
{
    public class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility res = System.Windows.Visibility.Visible;

            // With no parameter, null collapses and anything else shows; a parameter other than
            // Hidden or Reverse keeps the initial Visible.
            if (parameter==null)
            {
                res = value == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
            else if(parameter?.ToString()=="Hidden")
            {
                res = value == null ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            }
            else if ((string)parameter=="Reverse")
            {
                res = value == null? System.Windows.Visibility.Visible: System.Windows.Visibility.Collapsed;

                // In Reverse mode an empty string counts as null, so "" shows while "a" collapses.
                if(value is string)
                {
                    res =  string.IsNullOrEmpty(value as string) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
            }

            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
