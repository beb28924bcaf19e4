/*
 * A TextBlock-derived badge whose content is built from its paired XAML. It registers three
 * dependency properties, a foreground brush, a text string and a background brush, so they can be
 * set from styles, bindings or markup. The CLR wrappers only forward to GetValue and SetValue, and
 * nothing in this class reads the values after registration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarlaNix
{
    /// <summary>
    /// Interaction logic for QuaberexBadgeSimple.xaml
    /// </summary>
    public partial class QuaberexBadgeSimple : TextBlock
    {
        public QuaberexBadgeSimple()
        {
            // Builds the element tree declared in the paired XAML. It must run before that content
            // or any markup-defined bindings exist.
            InitializeComponent();            
        }





        // BIZ FOREGROUND
        public static readonly DependencyProperty BizForeGroundProperty =
            DependencyProperty.Register(
            "BizForeGround", typeof(SolidColorBrush), typeof(QuaberexBadgeSimple),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromRgb(0,255,0))));

        /// <summary>
        /// The default brush is one instance held by the property metadata. Every badge that never
        /// sets this property therefore shares that same pure-green brush object. The white
        /// BizBackground default below works the same way.
        /// </summary>
        public SolidColorBrush BizForeGround
        {
            get
            {
                return (SolidColorBrush)GetValue(BizForeGroundProperty);
            }
            set
            {
                SetValue(BizForeGroundProperty, value);
            }
        }




        // BIZ TEXT
        public static readonly DependencyProperty BizTextProperty =
            DependencyProperty.Register(
            "BizText", typeof(String), typeof(QuaberexBadgeSimple),
            new PropertyMetadata("0"));

        /// <summary>
        /// Reads the string "0" until set. The property is typed string, so a numeric source must
        /// be converted to text before it is bound here.
        /// </summary>
        public string BizText
        {
            get
            {
                return (string)GetValue(BizTextProperty);
            }
            set
            {
                SetValue(BizTextProperty, value);
            }
        }






        // BIZ BACKGROUND
        public static readonly DependencyProperty BizBackgroundProperty =
                DependencyProperty.Register(
                "BizBackground", typeof(SolidColorBrush), typeof(QuaberexBadgeSimple),
            new PropertyMetadata(
                new SolidColorBrush(Color.FromRgb(255, 255, 255))));



        public SolidColorBrush BizBackground
        {
            get {
                return (SolidColorBrush)GetValue(BizBackgroundProperty);
            }
            set {
                SetValue(BizBackgroundProperty, value);
            }            
        }



    }
}
