/*
 * A DataGrid subclass that adds a toolbar, a search box, column filters, a date range and
 * attribute-driven column headers. Almost every public property wraps a dependency property.
 * Toolbar buttons all route to BTN_BACK_Click, which picks a Raise method by the sender's Name;
 * each Raise method fires a bubbling routed event for the host page to handle. The constructor
 * wires up several things: a collection-changed handler on the default view, a one-shot 500 ms
 * timer that calls OnUserFinish, an ItemsSource watcher, a merged resource dictionary that must
 * load before the popup size is read, and the command bindings for filtering and grouping.
 * AutoGeneratingColumn and the header builders turn per-property metadata from QuaberexFetcher
 * into column headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MaterialDesignThemes.Wpf;
using AutoGrid;

namespace GarlaNix                                                             
{
    public partial class QuaberexUltraGrid : DataGrid
        , INotifyPropertyChanged
    {
        /// <summary>
        /// Metadata for each property of the current item type. AutoGeneratingColumn reloads it
        /// only when the generated column's component type differs from myListElementType, so all
        /// columns of one class share a single fetch.
        /// </summary>
        private List<PropertyAndAttributeInfo> propsandattributes = new List<PropertyAndAttributeInfo>();

        /// <summary>
        /// Read once, when the grid is constructed, so a main window assigned after that point is
        /// not seen through this field.
        /// </summary>
        private object mw = Application.Current.MainWindow;

        private List<PropertyAndTotal> PropertiesWithTotals = new List<PropertyAndTotal>();
        private List<string> alreadyGeneratedColumns = new List<string>();
        private List<FilterCommon> GlobalFilterList { get; } = new List<FilterCommon>();

        AutoGrid.StackPanel sp = new AutoGrid.StackPanel();

        Stopwatch stopWatchFilter = new Stopwatch();

        /// <summary>Each search or column filter as a predicate and as RowFilter text, for a DataView source.</summary>
        private readonly Dictionary<string, (System.Predicate<object> Test, string RowFilter)> criteria = new Dictionary<string, (System.Predicate<object> Test, string RowFilter)>();

        /// <summary>
        /// Marks any mouse button event as handled, which stops handlers further along the route
        /// from running unless they were registered to receive handled events too.
        /// </summary>
        private readonly MouseButtonEventHandler onMousedown = (o, eArgs) =>
                                                      {
                                                          eArgs.Handled = true;
                                                      };


        public QuaberexUltraGrid()
        {

            // Resetting myListElementType to null makes the first generated column always reload
            // propsandattributes, whatever type it belongs to.
            myListElementType = null;
            instance = null;
            // Loads the grid's XAML. The collection-changed subscription after it goes through
            // CollectionViewSource.GetDefaultView(Items), the view the grid itself displays.
            this.InitializeComponent();
            ((INotifyCollectionChanged)CollectionViewSource
                        .GetDefaultView(Items)).CollectionChanged += DataGrid_CollectionChanged;

            // AutoReset false makes each Start produce at most one Elapsed, 500 ms later, so
            // restarting the timer on every keystroke runs OnUserFinish once after typing pauses.
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
            aTimer = new System.Timers.Timer(500);
            aTimer.Elapsed += OnUserFinish;
            aTimer.AutoReset = false;
            // DependencyPropertyDescriptor is used because DataGrid offers no public
            // ItemsSource-changed event. The handler keeps the grid referenced through the
            // descriptor until it is removed, so it is removed while the grid is unloaded, as when
            // its window closes, and added again when it is loaded.
            var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(ItemsSourceProperty, typeof(DataGrid));
            // FromProperty can return null. In that case ItemsSource changes are simply not
            // observed, and the grid is never re-enabled by ThisIsCalledWhenPropertyIsChanged.
            if (dependencyPropertyDescriptor != null)
            {
                dependencyPropertyDescriptor.AddValueChanged(this, ThisIsCalledWhenPropertyIsChanged);
                Unloaded += (s, e) => dependencyPropertyDescriptor.RemoveValueChanged(this, ThisIsCalledWhenPropertyIsChanged);
                // The constructor has already added the handler once, so Loaded removes before
                // adding. Without the remove, the first load (and any reload after the grid is
                // moved) would register the handler twice and run it twice per ItemsSource change.
                Loaded += (s, e) => { dependencyPropertyDescriptor.RemoveValueChanged(this, ThisIsCalledWhenPropertyIsChanged); dependencyPropertyDescriptor.AddValueChanged(this, ThisIsCalledWhenPropertyIsChanged); };
            }

            // BizCreateNewText falls back to "new" only when nothing has set it yet, so a value
            // already set during InitializeComponent is kept.
            createNewFromResource = "new";
            if (BizCreateNewText == null) BizCreateNewText = createNewFromResource;

            // Setting DefaultStyleKey to this type makes WPF look up a style keyed on
            // QuaberexUltraGrid rather than the plain DataGrid style.
            DefaultStyleKey = typeof(QuaberexUltraGrid);
            var uri = new Uri("/GarlaNix;component/QuaberexUltraGrid.FilterDataGrid.xaml", UriKind.Relative);
            var resourceDictionary = new ResourceDictionary() { Source = uri };
            this.Resources.MergedDictionaries.Add(resourceDictionary);

            // Both resources must exist and be doubles. Unboxing a missing resource (null) or a
            // resource of another type throws here, inside the constructor.
            popUpSize = new Point { X = (double)TryFindResource("PopupWidth"), Y = (double)TryFindResource("PopupHeight") };

            // ShowGroup and ShowFilter share CanShowFilter as their CanExecute test, so both
            // commands are enabled or disabled together.
            this.CommandBindings.Add(new CommandBinding(ShowGroup, ShowGroupCommand, CanShowFilter));
            this.CommandBindings.Add(new CommandBinding(ShowFilter, ShowFilterCommand, CanShowFilter));
            this.CommandBindings.Add(new CommandBinding(ApplyFilter, ApplyFilterCommand, CanApplyFilter));
            this.CommandBindings.Add(new CommandBinding(CancelFilter, CancelFilterCommand));
            this.CommandBindings.Add(new CommandBinding(RemoveFilter, RemoveFilterCommand, CanRemoveFilter));
            this.CommandBindings.Add(new CommandBinding(IsChecked, CheckedAllCommand));
            this.CommandBindings.Add(new CommandBinding(ClearSearchBox, ClearSearchBoxClick));
            this.CommandBindings.Add(new CommandBinding(RemoveAllFilter, RemoveAllFilterCommand, CanRemoveAllFilter));
            HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            ColumnWidth = DataGridLength.Auto;
        }


        /// <summary>
        /// Runs after every ItemsSource change, including BTN_CLEAR setting it to null. It redraws
        /// the grid and turns it back on in case it was disabled while the source was being
        /// replaced.
        /// </summary>
        private void ThisIsCalledWhenPropertyIsChanged(object sender, EventArgs e)
        {
            this.InvalidateVisual();
            this.IsEnabled = true;
        }


        /// <summary>
        /// Returns the given template unchanged when colInfo is null. Otherwise it installs the
        /// label tree and seals the template. Any exception is swallowed and the template is
        /// returned as it stands, possibly without the new tree; setting VisualTree on an already
        /// sealed template is one such case.
        /// </summary>
        private DataTemplate MakeHeaderTemplate(ColumnHeaderAndWidth colInfo, DataTemplate template)
        {
            if (colInfo == null)
            {
                return template;
            }
            try
            {
                var factoryH = CreateHeaderLabelFactory(colInfo);

                template.VisualTree = factoryH;
                template.Seal();
            }
            catch { }
            return template;
        }

        /// <summary>
        /// Builds a Label factory that holds a TextBlock. When ResourceKey is non-empty and
        /// TryFindResource finds it from this grid, the text is a dynamic resource reference, so it
        /// follows later changes to that resource, shown in black with padding 2. Otherwise the
        /// property's name is shown in light gray italics. For example, an empty key on a property
        /// named Amount shows "Amount" in gray.
        /// </summary>
        private FrameworkElementFactory CreateHeaderLabelFactory(ColumnHeaderAndWidth colInfo)
        {

            var factoryTB = new FrameworkElementFactory(typeof(TextBlock));
            factoryTB.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            factoryTB.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
            if (!string.IsNullOrEmpty(colInfo?.ResourceKey) && TryFindResource(colInfo?.ResourceKey) != null)
            {
                factoryTB.SetResourceReference(TextBlock.TextProperty, colInfo?.ResourceKey);
                factoryTB.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
                factoryTB.SetValue(TextBlock.PaddingProperty, new Thickness(2));
            }
            else
            {
                factoryTB.SetValue(TextBlock.TextProperty, colInfo?.PropertyInfo?.Name);
                factoryTB.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.LightGray));
                factoryTB.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
            }

            // Wrapping combined with character trimming means a long header breaks onto extra
            // lines and is cut with an ellipsis once the label's MaxHeight of 50 is reached.
            factoryTB.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            factoryTB.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

            // A Label, whose FrameworkElement and Control properties are set, with the TextBlock as
            // its only child.
            var factoryLR = new FrameworkElementFactory(typeof(Label));

            // MarginProperty and MaxHeightProperty resolve to the FrameworkElement fields
            // inherited by this class; the Label factory accepts them because Label is a
            // FrameworkElement.
            factoryLR.SetValue(MarginProperty, new Thickness(0, 3, 3, 3));
            factoryLR.SetValue(Control.PaddingProperty, new Thickness(0, 3, 3, 3));
            factoryLR.SetValue(MaxHeightProperty, 50.0);
            factoryLR.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            factoryLR.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Top);


            factoryLR.AppendChild(factoryTB);


            return factoryLR;
        }

        /// <summary>
        /// Builds a live Label rather than a factory. Its content is shown through a template whose
        /// tree is the TextBlock.
        /// </summary>
        private Label CreateHeaderLabel(ColumnHeaderAndWidth colInfo)
        {

            // The text is chosen the same way as in CreateHeaderLabelFactory (resource reference
            // when the key resolves, property name otherwise), but without the padding on the
            // resource branch.
            var factoryTB = new FrameworkElementFactory(typeof(TextBlock));
            factoryTB.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Top);
            factoryTB.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
            if (!string.IsNullOrEmpty(colInfo?.ResourceKey) && TryFindResource(colInfo?.ResourceKey) != null)
            {
                factoryTB.SetResourceReference(TextBlock.TextProperty, colInfo?.ResourceKey);
                factoryTB.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
            }
            else
            {
                factoryTB.SetValue(TextBlock.TextProperty, colInfo?.PropertyInfo?.Name);
                factoryTB.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.LightGray));
                factoryTB.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
            }

            factoryTB.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            factoryTB.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

            var factoryLR = new Label();

            factoryLR.SetValue(MarginProperty, new Thickness(-2, 1, 1, 1));
            factoryLR.SetValue(MaxHeightProperty, 60.0);
            factoryLR.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            factoryLR.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Top);

            // The TextBlock's text is set by the factory, not bound to Content. Setting colInfo as
            // Content therefore only supplies the template's DataContext; the displayed text does
            // not depend on it.
            factoryLR.ContentTemplate = new DataTemplate { VisualTree = factoryTB };
            factoryLR.Content = colInfo;


            return factoryLR;
        }

        /// <summary>
        /// With BizAutoGenerateHeader, a generated column takes its header from the item class's
        /// attributes, and a property that is not shown gets no column.
        /// </summary>
        private void QuaberexUltraGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Does nothing unless BizAutoGenerateHeader is set and the event carries a
            // PropertyDescriptor. In that case the DataGrid's default column and header stay as
            // generated.
            if (!BizAutoGenerateHeader || !(e.PropertyDescriptor is PropertyDescriptor descriptor)) return;
            if (myListElementType != descriptor.ComponentType)
            {
                myListElementType = descriptor.ComponentType;
                propsandattributes = QuaberexFetcher.Fill_PropertiesAndAttributes(myListElementType, false);
            }
            // Matching is by property name within the cached list. A property with no entry keeps
            // its default column, while an entry with Show false cancels the column entirely.
            var info = propsandattributes.FirstOrDefault(p => p.PropertyInfo.Name == e.PropertyName);
            if (info == null) return;
            if (!info.Show) { e.Cancel = true; return; }
            // The header keeps the text its template shows, for the export.
            e.Column.Header = (string.IsNullOrEmpty(info.TranslationTag) ? null : TryFindResource(info.TranslationTag) as string) ?? info.PropertyInfo.Name;
            // A fresh DataTemplate is created for each column because MakeHeaderTemplate seals the
            // template it is given, and a sealed template cannot take another column's tree.
            e.Column.HeaderTemplate = MakeHeaderTemplate(new ColumnHeaderAndWidth { ResourceKey = info.TranslationTag, PropertyInfo = info.PropertyInfo }, new DataTemplate());
        }


        /// <summary>
        /// For a grid with BizFreezeUnderScrollView, swallows the wheel event and re-raises a copy
        /// on the nearest ScrollViewer ancestor, so the grid scrolls its outer page instead of
        /// keeping the wheel to itself; any other grid, or one with no ScrollViewer ancestor, scrolls
        /// its own rows. The sender must be a Control.
        /// </summary>
        public void BizMouseWheelEventHandler(object sender, MouseWheelEventArgs e)
        {
            // Without BizFreezeUnderScrollView, or with no ScrollViewer above the sender, the
            // event is left unhandled and the grid scrolls its own rows.
            if (!BizFreezeUnderScrollView) return;
            var scrollViewer = QuaberexVisualHelper.FindParent<ScrollViewer>((Control)sender);
            if (scrollViewer == null) return;
            e.Handled = true;
            // The original args are already marked handled, so a new MouseWheelEventArgs with the
            // same device, timestamp and delta is raised on the ScrollViewer. Its routed event is
            // UIElement.MouseWheelEvent, which the ScrollViewer listens for and scrolls by the
            // same delta.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };
            scrollViewer.RaiseEvent(eventArg);
        }

        public bool EnableFullTextSearch
        {
            get { return (bool)GetValue(EnableFullTextSearchProperty); }
            set { SetValue(EnableFullTextSearchProperty, value); }
        }

        public Visibility ProgressVisibility
        {
            get { return (Visibility)GetValue(ProgressVisibilityProperty); }
            set {SetValue(ProgressVisibilityProperty, value); }
        }


        public bool BizBigCreateButtonEnabled
        {
            get { return (bool)GetValue(BizBigCreateButtonEnabledProperty); }
            set { SetValue(BizBigCreateButtonEnabledProperty, value); }
        }


        public Double? BizBigButtonHeight
        {
            get { return (Double?)GetValue(BizBigButtonHeightProperty); }
            set { SetValue(BizBigButtonHeightProperty, value); }
        }

        public bool IsUsingClassObject
        {
            get { return (bool)GetValue(IsUsingClassObjectProperty); }
            set { SetValue(IsUsingClassObjectProperty, value); }
        }

        public bool IsAutoSearched
        {
            get { return (bool)GetValue(IsAutoSearchedProperty); }
            set { SetValue(IsAutoSearchedProperty, value); }
        }
        public string TotalledColumns
        {
            get { return (string)GetValue(TotalledColumnsProperty); }
            set { SetValue(TotalledColumnsProperty, value); }
        }


        public bool IsSearching
        {
            get { return (bool)GetValue(IsSearchingProperty); }
            set { SetValue(IsSearchingProperty, value); }
        }

        public bool IsDeepSearched
        {
            get { return (bool)GetValue(IsDeepSearchedProperty); }
            set { SetValue(IsDeepSearchedProperty, value); }
        }

        public bool BizAutoGenerateHeader
        {
            get { return (bool)GetValue(BizAutoGenerateHeadersProperty); }
            set { SetValue(BizAutoGenerateHeadersProperty, value); }
        }
        public bool BizHasEditColumn
        {
            get { return (bool)GetValue(BizHasEditColumnProperty); }
            set { SetValue(BizHasEditColumnProperty, value); }
        }
        public bool BizHasStatusColumn
        {
            get { return (bool)GetValue(BizHasStatusColumnProperty); }
            set { SetValue(BizHasStatusColumnProperty, value); }
        }
        public bool BizHasDeleteColumn
        {
            get { return (bool)GetValue(BizHasDeleteColumnProperty); }
            set { SetValue(BizHasDeleteColumnProperty, value); }
        }
        public bool AllowedToDeleteRow
        {
            get { return (bool)GetValue(AllowedToDeleteRowProperty); }
            set { SetValue(AllowedToDeleteRowProperty, value); }
        }

        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }

        public Visibility AllButtonsVisibility
        {
            get { return (Visibility)GetValue(AllButtonsVisibilityProperty); }
            set { SetValue(AllButtonsVisibilityProperty, value); }
        }

        public ContentPresenter OtherSettingsContainer   
        {
            get { return (ContentPresenter)GetValue(OtherSettingsContainerProperty); }
            set { SetValue(OtherSettingsContainerProperty, value); }
        }

        public ContentPresenter SameLineSettingsContainer
        {
            get { return (ContentPresenter)GetValue(SameLineSettingsContainerProperty); }
            set { SetValue(SameLineSettingsContainerProperty, value); }
        }

        public object BizGridIcon
        {
            get { return (object)GetValue(BizGridIconProperty); }
            set { SetValue(BizGridIconProperty, value); }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set {SetValue(TitleProperty, value);}
        }


        public int BizGridCount
        {
            // Each read first writes Items.Count into the dependency property, so the value tracks
            // the grid's current view. With 120 source rows filtered down to 15, it reads 15. The
            // write also raises change notification for any binding on it.
            get { BizGridCount = Items.Count; return (int)GetValue(BizGridCountProperty); }
            set {SetValue(BizGridCountProperty, value);}
        }

        public string BizCreateNewText
        {
            get { return (string)GetValue(BizCreateNewTextProperty); }
            set { SetValue(BizCreateNewTextProperty, value); }
        }

        public string BizCreateNewItem
        {
            get { return (string)GetValue(BizCreateNewItemProperty); }
            set { SetValue(BizCreateNewItemProperty, value); }
        }
        public string BizExpanderText
        {
            get { return (string)GetValue(BizExpanderTextProperty); }
            set { SetValue(BizExpanderTextProperty, value); }
        }

        public Visibility BizExpanderVisibility
        {
            get { return (Visibility)GetValue(ExpanderVisibilityProperty); }
            set {SetValue(ExpanderVisibilityProperty, value);}
        }

        public Visibility BizFirstHeaderVisibility
        {
            get { return (Visibility)GetValue(Biz_FirstHeaderVisibilityProperty); }
            set { SetValue(Biz_FirstHeaderVisibilityProperty, value); }
        }

    /// <summary>
    /// Read by BizMouseWheelEventHandler to decide whether wheel input is passed on to the
    /// enclosing ScrollViewer.
    /// </summary>
    public bool BizFreezeUnderScrollView
        {
            get { return (bool)GetValue(FreezeUnderScrollViewProperty); }
            set { SetValue(FreezeUnderScrollViewProperty, value); }
        }



        public bool BizSourceIsDataTable
        {
            get { return (bool)GetValue(BizSourceIsDataTableProperty); }
            set { SetValue(BizSourceIsDataTableProperty, value); }
        }


        /// <summary>
        /// Backed by __BACKClickEvent, which RaiseClickEvent fires from DATE_START_ValueChanged.
        /// Handlers of Biz_DateChanged therefore run whenever that date picker's value changes.
        /// </summary>
        public event RoutedEventHandler Biz_DateChanged
        {
            add { AddHandler(__BACKClickEvent, value); }
            remove { RemoveHandler(__BACKClickEvent, value); }
        }

         public event RoutedEventHandler Biz_Filtered
        {
            add { AddHandler(__FILTEREDEvent, value); }
            remove { RemoveHandler(__FILTEREDEvent, value); }
        }

         public event RoutedEventHandler BizRowDoubleClickEvent
        {
            // The flag follows only the last add or remove, not a count. Removing one of two
            // subscribed handlers sets it to false while the other is still attached.
            add { AddHandler(__RowMouseDoubleClickEvent, value); rowMouseClickIsSubscribed = true;  }
            remove { RemoveHandler(__RowMouseDoubleClickEvent, value); rowMouseClickIsSubscribed = false; }
        }

        /// <summary>
        /// The row is passed as the event source, so handlers read the double-clicked DataGridRow
        /// from e.Source.
        /// </summary>
        protected virtual void RaiseMouseDoubleClickEvent(DataGridRow r)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__RowMouseDoubleClickEvent, r);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseSearchFocusedEvent()
        {
            // No source is given, so RaiseEvent sets the grid itself as Source. The same holds for
            // the unfocused, filtered and click events below.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__SearchFocusedEvent);
            RaiseEvent(newEventArgs);
        }

        public event RoutedEventHandler Biz_SearchFocused
        {
            add { AddHandler(__SearchFocusedEvent, value); }
            remove { RemoveHandler(__SearchFocusedEvent, value); }
        }

        protected virtual void RaiseSearchUnFocusedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__SearchUnFocusedEvent);
            RaiseEvent(newEventArgs);
        }

        public event RoutedEventHandler Biz_SearchUnFocused
        {
            add { AddHandler(__SearchUnFocusedEvent, value); }
            remove { RemoveHandler(__SearchUnFocusedEvent, value); }
        }

        protected virtual void RaiseFilteredEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__FILTEREDEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__BACKClickEvent);
            RaiseEvent(newEventArgs);
        }

        private void DATE_START_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            RaiseClickEvent();

        }
         public DateTime? Biz_SelectedDate_Start
        {
            get { return (DateTime?)GetValue(Biz_SelectedDate_StartProperty); }
            set 
            {
                // Keeps the start no later than the end. If End is day 10 and Start is set to day
                // 15, Start is stored as day 10. A null on either side makes the comparison false,
                // so the value is stored unchanged. The clamp runs only through this CLR setter,
                // not when bindings or XAML set the dependency property directly.
                DateTime? myTime = ((DateTime?)GetValue(Biz_SelectedDate_EndProperty) < value) ? 
                                                                            (DateTime?)GetValue(Biz_SelectedDate_EndProperty): value;
                SetValue(Biz_SelectedDate_StartProperty, myTime); 
            }
        }
        public DateTime? Biz_SelectedDate_End
        {
            get 
            {                
                return (DateTime?)GetValue(Biz_SelectedDate_EndProperty); 
            }
            set 
            {
                 // Keeps the end no earlier than the start. If Start is day 10 and End is set to
                 // day 5, End is stored as day 10; a null on either side leaves the value
                 // unchanged.
                 DateTime? myTime = ((DateTime?)GetValue(Biz_SelectedDate_StartProperty) > value) ?
                                                                           (DateTime?)GetValue(Biz_SelectedDate_StartProperty) : value;
                SetValue(Biz_SelectedDate_EndProperty, myTime);  
            }
        }

       

        // BUTTON STUFF
        public Visibility BizPERIOD_IsVisible
        {
            // These Visibility wrappers are the toolbar's show/hide switches, one per button whose
            // Name is tested in BTN_BACK_Click.
            get { return (Visibility)GetValue(BizPERIODVisibilityProperty); }
            set { SetValue(BizPERIODVisibilityProperty, value); }
        }

        public Visibility BizPRINT_IsVisible
        {
            get { return (Visibility)GetValue(BizPRINTVisibilityProperty); }
            set { SetValue(BizPRINTVisibilityProperty, value); }
        }

        public Visibility BizCREATE_IsVisible
        {
            get { return (Visibility)GetValue(BizCREATEVisibilityProperty); }
            set { SetValue(BizCREATEVisibilityProperty, value); }
        }

        public Visibility BizDESIGN_IsVisible
        {
            get { return (Visibility)GetValue(BizDESIGNVisibilityProperty); }
            set { SetValue(BizDESIGNVisibilityProperty, value); }
        }

        public Visibility BizEXPORT_IsVisible
        {
            get { return (Visibility)GetValue(BizEXPORTVisibilityProperty) ; }
            set { SetValue(BizEXPORTVisibilityProperty, value); }
        }

        public Visibility BizSAVE_IsVisible
        {
            get { return (Visibility)GetValue(BizSAVEVisibilityProperty); }
            set { SetValue(BizSAVEVisibilityProperty, value); }
        }


        public Visibility BizRELOAD_IsVisible
        {
            get { return (Visibility)GetValue(BizRELOADVisibilityProperty); }
            set { SetValue(BizRELOADVisibilityProperty, value); }
        }

        public Visibility BizCLEAR_IsVisible
        {
            get { return (Visibility)GetValue(BizCLEARVisibilityProperty); }
            set { SetValue(BizCLEARVisibilityProperty, value); }
        }

      
        public Visibility BizSEND_TO_BUFFER_IsVisible
        {
            get { return (Visibility)GetValue(BizSEND_TO_BUFFER_IsVisibleProperty); }
            set { SetValue(BizSEND_TO_BUFFER_IsVisibleProperty, value); }
        }

        public Visibility BizGET_FROM_BUFFER_IsVisible
        {
            get { return (Visibility)GetValue(BizGET_FROM_BUFFER_IsVisibleProperty); }
            set { SetValue(BizGET_FROM_BUFFER_IsVisibleProperty, value); }
        }

        public Visibility BizGET_FROM_XL_IsVisible
        {
            get { return (Visibility)this.GetValue(BizGET_FROM_XL_IsVisibleProperty); }
            set { SetValue(BizGET_FROM_XL_IsVisibleProperty, value); }
        }
        public Visibility BizCUSTOM_BUTTON_ONE_IsVisible
        {
            get { return (Visibility)GetValue(BizCUSTOM_BUTTON_ONE_IsVisibleProperty); }
            set { SetValue(BizCUSTOM_BUTTON_ONE_IsVisibleProperty, value); }
        }

        public PackIconKind BizCUSTOM_BUTTON_ONE_ICON
        {
            get { return (PackIconKind)GetValue(BizCUSTOM_BUTTON_ONE_ICONProperty); }
            set { SetValue(BizCUSTOM_BUTTON_ONE_ICONProperty, value); }
        }

        public string BizCUSTOM_BUTTON_ONE_TEXT
        {
            get { return (string)GetValue(BizCUSTOM_BUTTON_ONE_TEXTProperty); }
            set { SetValue(BizCUSTOM_BUTTON_ONE_TEXTProperty, value); }
        }

        public Visibility BizXL_TEMPLATE_IsVisible
        {
            get { return (Visibility)GetValue(BizXL_TEMPLATE_IsVisibleProperty); }
            set { SetValue(BizXL_TEMPLATE_IsVisibleProperty, value); }
        }

       
        // OTHERS

        public string BizSearchedText
        {
            // The search text is stored in TextBoxTextProperty, not in a property named after
            // BizSearchedText.
            get { return (string)GetValue(TextBoxTextProperty); }
            set { SetValue(TextBoxTextProperty, value); }
        }

        public int BizSearchColumn
        {
            get { return (int)GetValue(BizSearchColumnProperty); }
            set { SetValue(BizSearchColumnProperty, value); }
        }
        public int BizIDColumn
        {
            get { return (int)GetValue(BizIDColumnProperty); }
            set { SetValue(BizIDColumnProperty, value); }
        }

        // Everything will end up here to take action

        private void BTN_BACK_Click(object sender, RoutedEventArgs e)
        {

            // Routes every toolbar click by the sender's Name. Each test is a separate if, so any
            // sender whose Name is not listed is ignored. BTN_CREATE and BTN_CREATE_BIG both
            // create a new item; the non-short-circuit | evaluates both comparisons with the same
            // result as ||.
            if (sender is Button)
            {
                if (((Button)sender).Name == "BTN_PRINT")
                {
                    RaisePRINTClickEvent(); 
                }
                if (((Button)sender).Name == "BTN_CLEAR")
                {
                    // Clearing ItemsSource triggers the ItemsSource watcher, which redraws and
                    // re-enables the grid.
                    this.ItemsSource = null;
                };
                if (((Button)sender).Name == "BTN_DESIGN")
                {
                    RaiseDESIGNClickEvent();
                }
                if (((Button)sender).Name == "BTN_EXPORT")
                {
                    RaiseEXPORTClickEvent();
                }
                if (((Button)sender).Name == "BTN_SEND_TO_BUFFER")
                {
                    RaiseSEND_TO_BUFFERClickEvent();
                }
                if (((Button)sender).Name == "BTN_GET_FROM_BUFFER")
                {
                    RaiseGET_FROM_BUFFERClickEvent();
                }
                if (((Button)sender).Name == "BTN_GET_FROM_XL")
                {
                    RaiseGET_FROM_XLClickEvent();
                }
                if (((Button)sender).Name == "BTN_XL_TEMPLATE")
                {
                    RaiseXL_TEMPLATEClickEvent();
                }
                if (((Button)sender).Name == "BTN_CUSTOM_BUTTON_ONE")
                {
                    RaiseCUSTOM_BUTTON_ONE_ClickEvent();
                }


                if (((Button)sender).Name == "BTN_RELOAD")
                {
                    RaiseRELOADClickEvent();
                }

                if (((Button)sender).Name == "BTN_CREATE" | ((Button)sender).Name == "BTN_CREATE_BIG")
                {
                    RaiseCREATENEWClickEvent();
                }

                if (((Button)sender).Name == "BTN_SAVE")
                {
                    RaiseSAVEClickEvent();
                }

               
            }

            // The search box is a TetrSearchBoxWithWatermark rather than a Button, so it gets its
            // own type test. Only one named BTN_SEARCH raises the button event.
            if (sender is TetrSearchBoxWithWatermark)
            {
                if(((TetrSearchBoxWithWatermark)sender).Name == "BTN_SEARCH")
                {
                    RaiseBizButtonClickEvent();
                }
            }


            
        }

        public event RoutedEventHandler BizPRINT_Clicked
        {
            add { AddHandler(__PRINTClickEvent, value); }
            remove { RemoveHandler(__PRINTClickEvent, value); }
        }

        /// <summary>
        /// The grid and its Title are handed to PrintDG.printDG before the routed event fires, so
        /// BizPRINT_Clicked handlers run only after that call returns. If the call throws, the
        /// event is not raised.
        /// </summary>
        protected virtual void RaisePRINTClickEvent()
        {
            PrintDG prtdg = new PrintDG();
            prtdg.printDG(this, Title);
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__PRINTClickEvent);
            RaiseEvent(newEventArgs);
        }
        public event RoutedEventHandler BizDESIGN_Clicked
        {
            add { AddHandler(__DESIGNClickEvent, value); }
            remove { RemoveHandler(__DESIGNClickEvent, value); }
        }

        /// <summary>
        /// Raises only the routed event; nothing else happens inside the grid for a design click.
        /// </summary>
        protected virtual void RaiseDESIGNClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(QuaberexUltraGrid.__DESIGNClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Fired through RaiseEXPORTClickEvent from the BTN_EXPORT branch of BTN_BACK_Click.
        /// </summary>
        public event RoutedEventHandler BizEXPORT_Clicked
        {
            add { AddHandler(__EXPORTClickEvent, value); }
            remove { RemoveHandler(__EXPORTClickEvent, value); }
        }


        /// <summary>
        /// Fired by RaiseSEND_TO_BUFFERClickEvent from the BTN_SEND_TO_BUFFER branch.
        /// </summary>
        public event RoutedEventHandler BizSEND_TO_BUFFER__Clicked
        {
            add { AddHandler(__SEND_TO_BUFFER_ClickEvent, value); }
            remove { RemoveHandler(__SEND_TO_BUFFER_ClickEvent, value); }
        }

        /// <summary>
        /// Fired by RaiseGET_FROM_BUFFERClickEvent from the BTN_GET_FROM_BUFFER branch.
        /// </summary>
        public event RoutedEventHandler BizGET_FROM_BUFFER__Clicked
        {
            add { AddHandler(__GET_FROM_BUFFER_ClickEvent, value); }
            remove { RemoveHandler(__GET_FROM_BUFFER_ClickEvent, value); }
        }

        /// <summary>
        /// Fired by RaiseGET_FROM_XLClickEvent from the BTN_GET_FROM_XL branch.
        /// </summary>
        public event RoutedEventHandler BizGET_FROM_XL__Clicked
        {
            add { AddHandler(__GET_FROM_XL_ClickEvent, value); }
            remove { RemoveHandler(__GET_FROM_XL_ClickEvent, value); }
        }


    }
}
