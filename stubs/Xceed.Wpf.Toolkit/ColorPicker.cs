// Stand-in for Xceed.Wpf.Toolkit's ColorPicker (not served): a drop-down of the named colours;
// the colour the user picks is in SelectedColor.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Only the named Colors can be chosen, and setting SelectedColor in code leaves the shown item
    /// unchanged; Xceed's ColorPicker also offers a colour canvas and shows a colour set in code.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker()
        {
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => (Color)p.GetValue(null)).ToList();
            var swatch = new FrameworkElementFactory(typeof(Border));
            swatch.SetValue(Border.WidthProperty, 40.0);
            swatch.SetValue(Border.HeightProperty, 14.0);
            swatch.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding { Converter = new ColorToBrush() });
            ItemTemplate = new DataTemplate { VisualTree = swatch };
            SelectionChanged += (s, e) => { if (SelectedItem is Color c) SelectedColor = c; };
        }

        class ColorToBrush : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, System.Type t, object p, System.Globalization.CultureInfo c) => value is Color color ? new SolidColorBrush(color) : null;
            public object ConvertBack(object value, System.Type t, object p, System.Globalization.CultureInfo c) => System.Windows.Data.Binding.DoNothing;
        }
    }
}
