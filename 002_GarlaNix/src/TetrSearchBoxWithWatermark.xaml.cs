/*
 * A TextBox subclass that adds a watermark string and an icon path as dependency properties, and
 * turns user actions caught by its private handlers into routed events. Pressing Enter in the
 * content host, or a click handled by Button_Click, raises Button.ClickEvent from this control,
 * exposed as BizButtonClicked. The go click raises the control's own GoEvent, exposed as
 * BizGoClicked, and the close click clears the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GarlaNix
{
    /// <summary>
    /// Interaction logic for TetrSearchBoxWithWatermark.xaml
    /// </summary>
    public partial class TetrSearchBoxWithWatermark : TextBox
    {
        public TetrSearchBoxWithWatermark()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stored in ImageProperty, which is registered under this property's name, and defaults to
        /// a relative resource path string.
        /// </summary>
        public string Biz_Searchbox_Icon_Source
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Image.  
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Biz_Searchbox_Icon_Source", typeof(string), typeof(TetrSearchBoxWithWatermark),
                        new UIPropertyMetadata("Resources/BizW_Product.png"));


        /// <summary>
        /// Defaults to "search ..." until a value is set or bound.
        /// </summary>
        public string BizWatermark
        {
            get { return (string)GetValue(BizWatermarkProperty); }
            set { SetValue(BizWatermarkProperty, value); }
        }


        // Using a DependencyProperty as the backing store for BizWatermark.  
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BizWatermarkProperty =
            DependencyProperty.Register("BizWatermark", typeof(string), typeof(TetrSearchBoxWithWatermark),
            new UIPropertyMetadata("search ..."));


        private void BTN_SEARCH_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            this.Text = null;
        }

        private void PART_ContentHost_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter raises the event, and it is checked on key release, so each press raises
            // it once.
            if (e.Key == Key.Enter)
            {
                this.RaiseENTERClickEvent();
            }
        }

        /// <summary>
        /// Occurs when the TetrSearchBoxWithWatermarkControl button is clicked.
        /// </summary>
        public event RoutedEventHandler BizButtonClicked
        {
            // Handlers are attached for Button.ClickEvent on this control, so besides the event
            // raised on Enter they also receive Click events bubbling up from any Button inside
            // it.
            add { AddHandler(Button.ClickEvent, value); }
            remove { RemoveHandler(Button.ClickEvent, value); }
        }

        /// <summary>
        /// Raise the ENTER event.
        /// </summary>
        protected virtual void RaiseENTERClickEvent()
        {
            // RaiseEvent sets this control as the source, and Button.ClickEvent bubbles from here
            // to ancestor elements.
            var newEventArgs = new RoutedEventArgs(ButtonBase.ClickEvent);
            RaiseEvent(newEventArgs);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseENTERClickEvent();
        }

        private void BTN_SEARCH_GO_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseClickEvent();
        }

        /// <summary>
        /// GoEvent is registered as "GoClicked" and is separate from the Enter event; it bubbles,
        /// so handlers on ancestor elements also receive go clicks.
        /// </summary>
        public static readonly RoutedEvent GoEvent =
    EventManager.RegisterRoutedEvent("GoClicked", RoutingStrategy.Bubble,
    typeof(RoutedEventHandler), typeof(TetrSearchBoxWithWatermark));

        public event RoutedEventHandler BizGoClicked
        {
            add { AddHandler(GoEvent, value); }
            remove { RemoveHandler(GoEvent, value); }
        }

        /// <summary>
        /// Raise the click event.
        /// </summary>
        protected virtual void RaiseClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(TetrSearchBoxWithWatermark.GoEvent);
            RaiseEvent(newEventArgs);
        }
    }
}
