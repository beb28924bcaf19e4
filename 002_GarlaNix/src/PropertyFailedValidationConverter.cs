/*
 * Turns a bound object into Visibility.Visible when the property named by ConverterParameter on
 * the object's runtime type carries IsRequiredToFillAttribute with IsRequiredToFill set, and into
 * Collapsed otherwise. A missing parameter or an unknown property name comes back as exception
 * text instead of being thrown.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace GarlaNix
{
    public sealed class PropertyFailedValidationConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">This is the parent object. Pass in the current BindingExpression</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string parameter also becomes null here and takes the same path as a missing
            // one.
            string propertyName = parameter as string;

            if (string.IsNullOrEmpty(propertyName))
            {
                return new ArgumentNullException("parameter").ToString();
            }

            // Until the binding has a source there is nothing required to show.
            if (value == null) return Visibility.Collapsed;
            Type bindingExpType = value.GetType();

            PropertyInfo ownerProperty = bindingExpType.GetProperty(propertyName);

            if (ownerProperty == null)
            {
                // As with the missing parameter, the binding target receives a string here rather
                // than a Visibility.
                return new ArgumentOutOfRangeException(
                    "parameter", parameter,
                    "Property \"" + propertyName +
                    "\" not found in type \"" + bindingExpType.Name + "\".").ToString();
            }
            var reqAttr = (IsRequiredToFillAttribute[])ownerProperty.GetCustomAttributes(typeof(IsRequiredToFillAttribute), false);
   
            // Only the first attribute is read, and a property without the attribute counts as not
            // required.
            return ((reqAttr.Length == 0) ? false : reqAttr[0].IsRequiredToFill) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
