using System;
using System.Globalization;
using System.Windows.Data;

namespace GarlaNix
{
    /// <summary>
    /// Shows an enum value as the resource named by its Description, as Extensions.GetDescription
    /// does; a value without Description shows its name.
    /// </summary>
    public class EnumDescriptionAsResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum en ? en.GetDescription() : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A number is true unless it is 0 or null; the parameter "Reverse" inverts the result.
    /// </summary>
    public class NumberToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool res = value != null && System.Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0;
            return parameter?.ToString() == "Reverse" ? !res : res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
