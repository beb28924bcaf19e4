/*
 * Picks a brush for an integer percentage, and defines DBSize, whose percent property derives a
 * percentage from the used space.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace GarlaNix
{
    public class PercentToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
           object parameter, CultureInfo culture)
        {
            int? intVal = value as int?;
            // Red is the starting brush, so null, a non-int value and 0, which no branch covers,
            // all stay red.
            SolidColorBrush scb = new SolidColorBrush(Colors.Red);
            // The ranges are: below 0 Red, 1 to 50 Orange, 51 to 100 LimeGreen, and above 100
            // DarkViolet.
            if (intVal != null && intVal < 0)
                scb = System.Windows.Media.Brushes.Red;
            else
            if (intVal != null && intVal >= 1 && intVal <= 50)
                scb = System.Windows.Media.Brushes.Orange;
            else
                if (intVal != null && intVal > 50 && intVal < 100)
                    scb = System.Windows.Media.Brushes.LimeGreen;
                else
                    if (intVal != null && intVal == 100)
                        scb = System.Windows.Media.Brushes.LimeGreen;
                    else
                        if (intVal != null && intVal > 100)
                            scb = System.Windows.Media.Brushes.DarkViolet;
            return scb;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    public class DBSize
    {
        public string dbNature { get; set; }
        public decimal usedSpace { get; set; }

        public decimal percent
        {
            get
            {
                // Multiplying by 100 and dividing by 10000 equals usedSpace / 100, so 2500 gives
                // 25 and 15000 gives 150.
                return (100 * usedSpace) / 10000;
            }
        }
    }
}
