using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace GarlaNix
{
    public class UpperCaseConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpperCaseConverter"/> class.
        /// </summary>
        public UpperCaseConverter()
        {
            // Upper is the default, so the converter upper-cases unless Case is set otherwise.
            this.Case = CharacterCasing.Upper;
        }
        /// <summary>
        /// Gets or sets the case.
        /// </summary>
        /// <value>The case.</value>
        public CharacterCasing Case
        {
            get;
            set;
        }
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value, including null, produces an empty string rather than null.
            string text = value as string;
            if (text != null)
            {
                switch (this.Case)
                {
                    case CharacterCasing.Lower:
                        // ToLower and ToUpper use the current culture, not the culture argument.
                        return text.ToLower();
                    case CharacterCasing.Normal:
                        return text;
                    case CharacterCasing.Upper:
                        return text.ToUpper();
                    default:
                        return text;
                }
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="NotImplementedException"/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
