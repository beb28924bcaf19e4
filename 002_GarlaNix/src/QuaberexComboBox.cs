/*
 * Extends ComboBox with a debounced item search, a clear-selection button and an add button, all
 * looked up by name in its template. Typing in the search box stores the text, starts an
 * indeterminate progress bar and restarts a 500 ms one-shot timer. When the timer fires,
 * OnUserFinish moves to the UI thread and applies a filter that keeps items whose string or
 * nullable-int properties contain the text, ignoring case. The clear button sets SelectedValue to
 * null and raises a bubbling routed event. The add button raises its own bubbling event. Both then
 * close the drop-down.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace GarlaNix
{
    public class QuaberexComboBox : ComboBox
    {
        /// <summary>
        /// Last caret index seen with no selection in the editable text box. It is restored
        /// whenever text gets selected while the drop-down is open.
        /// </summary>
        int caretPosition = 0;


        /// <summary>
        /// Both are found in Loaded and stay null when the template lacks those parts. Every use of
        /// them checks for null first.
        /// </summary>
        TetrSearchBoxWithWatermark sbww;
        ProgressBar progress;

        /// <summary>
        /// Null until the first text change with non-null text. When null, the filter is removed;
        /// when empty, every item passes.
        /// </summary>
        string _searchstr;
        bool IsSearching = false;
        public System.Timers.Timer aTimer;


        public QuaberexComboBox()

        {
            this.Loaded += QuaberexComboBox_Loaded;
        }

        void QuaberexComboBox_Loaded(object sender, RoutedEventArgs e)

        {
            DropDownClosed += QuaberexComboBox_DropDownClosed;
            var template = this.Template;
            Button _button = (Button)template.FindName("SelectNULL", this);
            if (_button != null)
            {
                // This handler clears the selection. OnApplyTemplate attaches a second handler to
                // the same named button, which raises the ClickSelectNull event.
                _button.Click += (object o, RoutedEventArgs i) =>
                {
                    SelectedValue = null;
                };
            }

            sbww = (TetrSearchBoxWithWatermark)template.FindName("SearchBoxADDCOMBO", this);
            if (sbww != null)
            {
                sbww.TextChanged += Sbww_TextChanged;
                progress = (ProgressBar)template.FindName("SearchProg", this);
                // AutoReset is off, so each keystroke restarts the countdown and the filter runs
                // once, half a second after typing stops. Elapsed fires on a thread-pool thread,
                // not the UI thread.
                aTimer = new System.Timers.Timer(500);
                aTimer.Elapsed += OnUserFinish;
                aTimer.AutoReset = false;

            }
        }


        private void OnUserFinish(Object source, ElapsedEventArgs e)

        {
            try
            {

                // Invoke runs this block synchronously on the UI thread, which owns the collection
                // views and the progress bar. Any exception raised here is absorbed by the
                // surrounding catch.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The default view is shared by every control bound to the same ItemsSource,
                    // so they all see this filter.
                    // Items added directly have no ItemsSource; the control's own Items view filters them.
                    var lstItems = ItemsSource != null ? CollectionViewSource.GetDefaultView(ItemsSource) : (System.ComponentModel.ICollectionView)Items;
                    // Setting Filter makes the view re-evaluate every item at once, even when the
                    // same method was already set. That is how a new search text takes effect.
                    if (_searchstr != null)
                    {
                        lstItems.Filter = filter;
                    }

                    else
                    {
                        lstItems.Filter = null;
                    }
                    if (progress != null)
                    {
                        progress.IsIndeterminate = false;
                    }
                    IsSearching = false;

                }));
            }
            catch
            {

            }
        }

        /// <summary>
        /// An item matches when any public string or int? property's text contains the search text,
        /// ignoring case. For example, search "ab" matches a Name of "Cabin", and search "2"
        /// matches an int? Code of 12. Plain int and other property types are ignored, and null
        /// values are skipped. A plain string item has no such property, so it matches only an
        /// empty search.
        /// </summary>
        bool filter(object item)
        {

            if (_searchstr.Length < 1) return true;

            foreach (PropertyInfo info in item.GetType().GetProperties().Where(o => o.PropertyType == typeof(string) || o.PropertyType == typeof(int?)))
            {
                string value = info.GetValue(item)?.ToString();
                if (value != null)

                    if (value.IndexOf(_searchstr, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        return true;
                    }
            }

            return false;

        }


        /// <summary>
        /// Every change restarts the timer. When the box's text is null, the previous search text
        /// is kept and only the timer is reset.
        /// </summary>
        private void Sbww_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sbww != null)
                {
                    if (sbww.Text != null)
                    {
                        _searchstr = sbww.Text;
                        IsSearching = true;
                        if (progress != null)
                        {
                            progress.IsIndeterminate = true;
                        }
                    }
                }
                aTimer.Stop();
                aTimer.Start();

            }
            catch
            {

            }
        }








        /// <summary>
        /// Runs each time a template is applied. The direct cast expects PART_EditableTextBox, when
        /// present, to be a TextBox, and it throws otherwise.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DependencyObject textBox = GetTemplateChild("PART_EditableTextBox");
            if (textBox != null)
            {
                ((TextBox)textBox).SelectionChanged += OnDropSelectionChanged;
            }

            Button myButton = Template.FindName("PleaseAddItem", this) as Button;
            if (myButton != null)
            {
                myButton.Click += InnerChild_Click;
            }
            Button myButtonNULL = Template.FindName("SelectNULL", this) as Button;
            if (myButtonNULL != null)
            {
                myButtonNULL.Click += InnerChildSelectNULL_Click;
            }
        }

 





        private void InnerChildSelectNULL_Click(object sender, RoutedEventArgs e)
        {
            RaiseSELECTNULLClickEvent();
        }






        private void InnerChild_Click(object sender, RoutedEventArgs e)
        {
            RaiseClickEvent();
        }





        /// <summary>
        /// Any selection made while the drop-down is open is replaced by the caret at the
        /// remembered position. Setting CaretIndex re-enters this handler with an empty selection,
        /// which only stores the same position again. A caret at index 0 is never stored.
        /// </summary>
        private void OnDropSelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (IsDropDownOpen == true && tb.SelectionLength > 0)
            {
                tb.CaretIndex = caretPosition;
            }

            if (tb.SelectionLength == 0 && tb.CaretIndex != 0)
            {
                caretPosition = tb.CaretIndex;
            }
        }



        /// <summary>
        /// Bubbling routed event for the PleaseAddItem button, exposed to callers as
        /// myADDButtonClick.
        /// </summary>
        public static readonly RoutedEvent __myADDClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexComboBox));

        // Provide CLR accessors for the event
        public event RoutedEventHandler myADDButtonClick
        {
            add { AddHandler(__myADDClickEvent, value); }
            remove { RemoveHandler(__myADDClickEvent, value); }
        }

        // This method raises the Click event
        protected virtual void RaiseClickEvent()
        {
            // Handlers run synchronously inside RaiseEvent, so they see the drop-down still open.
            // It is closed only after they return.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexComboBox.__myADDClickEvent);
            RaiseEvent(newEventArgs);

            // Close the drop-down
            IsDropDownOpen = false;
        }



        /// <summary>
        /// Raised by the SelectNULL button alongside the Loaded handler that clears SelectedValue.
        /// The order of the two depends on the order in which they were attached.
        /// </summary>
        public static readonly RoutedEvent __mySELECT_NULL_ClickEvent = EventManager.RegisterRoutedEvent(
            "ClickSelectNull", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexComboBox));

        // Provide CLR accessors for the event
        public event RoutedEventHandler mySELECT_NULL_ButtonClick
        {
            add { AddHandler(__mySELECT_NULL_ClickEvent, value); }
            remove { RemoveHandler(__mySELECT_NULL_ClickEvent, value); }
        }

        // This method raises the ClickSelectNull event
        protected virtual void RaiseSELECTNULLClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexComboBox.__mySELECT_NULL_ClickEvent);
            RaiseEvent(newEventArgs);

            // Close the drop-down
            IsDropDownOpen = false;
        }






        // BIZ POPUP SEARCH
        public static readonly DependencyProperty Biz_PopupSearchProperty =
        DependencyProperty.Register("Biz_PopupSearch", typeof(string), typeof(QuaberexComboBox));

        /// <summary>
        /// Registered without metadata, so it reads null until set.
        /// </summary>
        public string Biz_PopupSearch
        {
            get
            {
                return (string)GetValue(Biz_PopupSearchProperty);
            }
            set
            {
                SetValue(Biz_PopupSearchProperty, value);
            }
        }






        /// <summary>
        /// If setting the text to null changes it, the change runs through Sbww_TextChanged and the
        /// timer, so the old filter stays in place until that timer fires.
        /// </summary>
        private void QuaberexComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (sbww != null)
            {
                sbww.Text = null;

            }
        }
    }

}
