/*
 * Maps a document status to the name of a ColorEnum member for XAML bindings, returning a string
 * rather than the enum itself; conversion back is a pass-through.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarlaNix
{
    public class DocStatusToColorEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ColorEnum ce = ColorEnum.Gray;
            // Unboxes value directly, so it must be a boxed DocStatus; New and any status not
            // listed both yield Gray.
            switch ((DocStatus)value)
            {
                case DocStatus.New:
                    ce = ColorEnum.Gray; break;
                case DocStatus.Draft:
                    ce = ColorEnum.Orange; break;
                case DocStatus.Declined:
                    ce = ColorEnum.BlueViolet; break;
                case DocStatus.Deleted:
                    ce = ColorEnum.Red; break;
                case DocStatus.Planned:
                    ce = ColorEnum.SkyBlue;  break;
                case DocStatus.InProcess:
                    ce = ColorEnum.DodgerBlue; break;
                case DocStatus.Approved:
                    ce = ColorEnum.LimeGreen; break;
                case DocStatus.Locked:
                    ce = ColorEnum.Green; break;
                case DocStatus.Archived:
                    ce = ColorEnum.Black; break;
                default:
                    ce = ColorEnum.Gray; break;
            }

            // Returns the member name, so Approved gives "LimeGreen".
            return ce.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the color name back unchanged; no status is recovered from it.
            return value;
        }
    }
}
