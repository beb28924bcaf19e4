/*
 * Adds the grid's bindable settings, bubbling button events, text search, per-column value
 * filters, grouping, export and column totals. Search and filters share the criteria dictionary:
 * the search sits under "__search" and each filtered column under its field name, and
 * RefreshFilter applies them all to the default view of ItemsSource. GlobalFilterList mirrors the
 * column entries for the remove commands, while currentFilter carries the popup's choices from
 * ShowFilterCommand to ApplyFilterCommand. Typing restarts aTimer, and OnUserFinish then builds
 * the search criterion on the UI thread. DataGrid_CollectionChanged recounts rows and recomputes
 * totals whenever TotalledColumns changes or the template is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using static GarlaNix.QuaberexGridRules;

namespace GarlaNix
{
    /// <summary>
    /// The header text of an auto-generated column: the resource key of its translation and the
    /// property it shows.
    /// </summary>
    public class ColumnHeaderAndWidth
    {
        public string ResourceKey { get; set; }
        public System.Reflection.PropertyInfo PropertyInfo { get; set; }
    }

    /// <summary>
    /// The running total of one column named in TotalledColumns.
    /// </summary>
    public class PropertyAndTotal
    {
        public string PropertyName { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// Formats with the current culture to two decimals: a total of 1234.5 for "Amount" reads
        /// "Amount: 1,234.50" under an English culture.
        /// </summary>
        public override string ToString() => PropertyName + ": " + Total.ToString("N2");
    }

    /// <summary>
    /// The filter of one column: its distinct values, each checked or not.
    /// </summary>
    public class FilterCommon
    {
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, so bound checkboxes update when
        /// CheckedAllCommand sets every item at once.
        /// </summary>
        public class Item : INotifyPropertyChanged
        {
            /// <summary>
            /// A new value starts checked, so a column with no filter yet shows all of its values
            /// ticked.
            /// </summary>
            private bool isChecked = true;
            public string Text { get; set; }
            public bool IsChecked { get => isChecked; set { isChecked = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked")); } }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        public string FieldName { get; set; }
        public List<Item> Values { get; set; } = new List<Item>();
        /// <summary>
        /// Builds a new set on each read, so it is a snapshot: ApplyFilterCommand keeps the set it
        /// read, and later ticks in the popup do not change a filter already applied.
        /// </summary>
        public HashSet<string> Checked => new HashSet<string>(Values.Where(v => v.IsChecked).Select(v => v.Text));
    }

    public partial class QuaberexUltraGrid
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Restarted on each change of the search text; the search itself runs in OnUserFinish, on
        /// the timer's thread, once typing pauses.
        /// </summary>
        private System.Timers.Timer aTimer;
        private Type myListElementType;
        private object instance;
        /// <summary>
        /// X and Y are used as the filter popup's width and height.
        /// </summary>
        private Point popUpSize;
        /// <summary>
        /// Row double-clicks raise the grid's event only while this is true.
        /// </summary>
        private bool rowMouseClickIsSubscribed;
        private string createNewFromResource;
        private Popup filterPopup;
        /// <summary>
        /// Created by ShowFilterCommand for the open popup and read by the apply, check-all and
        /// remove handlers until the popup is opened again.
        /// </summary>
        private FilterCommon currentFilter;

        public static readonly RoutedCommand ShowGroup = new RoutedCommand("ShowGroup", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand ShowFilter = new RoutedCommand("ShowFilter", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand ApplyFilter = new RoutedCommand("ApplyFilter", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand CancelFilter = new RoutedCommand("CancelFilter", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand RemoveFilter = new RoutedCommand("RemoveFilter", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand IsChecked = new RoutedCommand("IsChecked", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand ClearSearchBox = new RoutedCommand("ClearSearchBox", typeof(QuaberexUltraGrid));
        public static readonly RoutedCommand RemoveAllFilter = new RoutedCommand("RemoveAllFilter", typeof(QuaberexUltraGrid));

        /// <summary>Only a property that the grid itself writes binds two-way by default.</summary>
        static DependencyProperty Register<T>(string name, T defaultValue = default, PropertyChangedCallback changed = null, bool twoWay = false) =>
            DependencyProperty.Register(name, typeof(T), typeof(QuaberexUltraGrid), new FrameworkPropertyMetadata(defaultValue,
                twoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : FrameworkPropertyMetadataOptions.None, changed));

        public static readonly DependencyProperty EnableFullTextSearchProperty = Register<bool>("EnableFullTextSearch");
        public static readonly DependencyProperty ProgressVisibilityProperty = Register("ProgressVisibility", Visibility.Collapsed);
        public static readonly DependencyProperty BizBigCreateButtonEnabledProperty = Register("BizBigCreateButtonEnabled", true);
        public static readonly DependencyProperty BizBigButtonHeightProperty = Register<double?>("BizBigButtonHeight");
        public static readonly DependencyProperty IsUsingClassObjectProperty = Register<bool>("IsUsingClassObject");
        public static readonly DependencyProperty IsAutoSearchedProperty = Register<bool>("IsAutoSearched");
        /// <summary>
        /// A change of TotalledColumns recomputes the count and totals at once, passing null event
        /// args.
        /// </summary>
        public static readonly DependencyProperty TotalledColumnsProperty = Register<string>("TotalledColumns", null, (d, e) => ((QuaberexUltraGrid)d).DataGrid_CollectionChanged(d, null));
        /// <summary>
        /// Written by the grid in OnUserFinish, hence two-way, so a bound source sees when a search
        /// is active.
        /// </summary>
        public static readonly DependencyProperty IsSearchingProperty = Register<bool>("IsSearching", twoWay: true);
        public static readonly DependencyProperty IsDeepSearchedProperty = Register<bool>("IsDeepSearched");
        public static readonly DependencyProperty BizAutoGenerateHeadersProperty = Register<bool>("BizAutoGenerateHeader");
        public static readonly DependencyProperty BizHasEditColumnProperty = Register<bool>("BizHasEditColumn");
        public static readonly DependencyProperty BizHasStatusColumnProperty = Register<bool>("BizHasStatusColumn");
        public static readonly DependencyProperty BizHasDeleteColumnProperty = Register<bool>("BizHasDeleteColumn");
        public static readonly DependencyProperty AllowedToDeleteRowProperty = Register<bool>("AllowedToDeleteRow");
        /// <summary>
        /// With no default given, a Visibility property starts as default(Visibility), which is
        /// Visible; the buttons meant to start hidden pass Collapsed instead.
        /// </summary>
        public static readonly DependencyProperty TitleVisibilityProperty = Register<Visibility>("TitleVisibility");
        public static readonly DependencyProperty AllButtonsVisibilityProperty = Register<Visibility>("AllButtonsVisibility");
        public static readonly DependencyProperty OtherSettingsContainerProperty = Register<ContentPresenter>("OtherSettingsContainer");
        public static readonly DependencyProperty SameLineSettingsContainerProperty = Register<ContentPresenter>("SameLineSettingsContainer");
        public static readonly DependencyProperty BizGridIconProperty = Register<object>("BizGridIcon");
        public static readonly DependencyProperty TitleProperty = Register<string>("Title");
        /// <summary>
        /// Written by the grid in DataGrid_CollectionChanged, hence two-way.
        /// </summary>
        public static readonly DependencyProperty BizGridCountProperty = Register<int>("BizGridCount", twoWay: true);
        public static readonly DependencyProperty BizCreateNewTextProperty = Register<string>("BizCreateNewText", twoWay: true);
        public static readonly DependencyProperty BizCreateNewItemProperty = Register<string>("BizCreateNewItem");
        public static readonly DependencyProperty BizExpanderTextProperty = Register<string>("BizExpanderText");
        public static readonly DependencyProperty ExpanderVisibilityProperty = Register("BizExpanderVisibility", Visibility.Collapsed);
        public static readonly DependencyProperty Biz_FirstHeaderVisibilityProperty = Register<Visibility>("BizFirstHeaderVisibility");
        public static readonly DependencyProperty FreezeUnderScrollViewProperty = Register<bool>("BizFreezeUnderScrollView");
        public static readonly DependencyProperty BizSourceIsDataTableProperty = Register<bool>("BizSourceIsDataTable");
        public static readonly DependencyProperty Biz_SelectedDate_StartProperty = Register<DateTime?>("Biz_SelectedDate_Start", twoWay: true);
        public static readonly DependencyProperty Biz_SelectedDate_EndProperty = Register<DateTime?>("Biz_SelectedDate_End", twoWay: true);
        public static readonly DependencyProperty BizPERIODVisibilityProperty = Register("BizPERIOD_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizPRINTVisibilityProperty = Register<Visibility>("BizPRINT_IsVisible");
        public static readonly DependencyProperty BizCREATEVisibilityProperty = Register<Visibility>("BizCREATE_IsVisible");
        public static readonly DependencyProperty BizDESIGNVisibilityProperty = Register("BizDESIGN_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizEXPORTVisibilityProperty = Register<Visibility>("BizEXPORT_IsVisible");
        public static readonly DependencyProperty BizSAVEVisibilityProperty = Register("BizSAVE_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizRELOADVisibilityProperty = Register<Visibility>("BizRELOAD_IsVisible");
        public static readonly DependencyProperty BizCLEARVisibilityProperty = Register("BizCLEAR_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizSEND_TO_BUFFER_IsVisibleProperty = Register("BizSEND_TO_BUFFER_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizGET_FROM_BUFFER_IsVisibleProperty = Register("BizGET_FROM_BUFFER_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizGET_FROM_XL_IsVisibleProperty = Register("BizGET_FROM_XL_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizCUSTOM_BUTTON_ONE_IsVisibleProperty = Register("BizCUSTOM_BUTTON_ONE_IsVisible", Visibility.Collapsed);
        public static readonly DependencyProperty BizCUSTOM_BUTTON_ONE_ICONProperty = Register<PackIconKind>("BizCUSTOM_BUTTON_ONE_ICON");
        public static readonly DependencyProperty BizCUSTOM_BUTTON_ONE_TEXTProperty = Register<string>("BizCUSTOM_BUTTON_ONE_TEXT");
        public static readonly DependencyProperty BizXL_TEMPLATE_IsVisibleProperty = Register("BizXL_TEMPLATE_IsVisible", Visibility.Collapsed);
        /// <summary>
        /// Each change of the search text restarts the timer instead of searching at once; two-way,
        /// so a bound text box writes its text back here.
        /// </summary>
        public static readonly DependencyProperty TextBoxTextProperty = Register<string>("BizSearchedText", null, (d, e) => ((QuaberexUltraGrid)d).RestartSearchTimer(), true);
        public static readonly DependencyProperty BizSearchColumnProperty = Register<int>("BizSearchColumn");
        public static readonly DependencyProperty BizIDColumnProperty = Register<int>("BizIDColumn");

        /// <summary>
        /// Every event here bubbles and uses the plain RoutedEventHandler signature, so a parent
        /// element can handle it.
        /// </summary>
        static RoutedEvent Event(string name) => EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexUltraGrid));

        public static readonly RoutedEvent __BACKClickEvent = Event("Biz_DateChanged");
        public static readonly RoutedEvent __FILTEREDEvent = Event("Biz_Filtered");
        public static readonly RoutedEvent __RowMouseDoubleClickEvent = Event("BizRowDoubleClickEvent");
        public static readonly RoutedEvent __SearchFocusedEvent = Event("Biz_SearchFocused");
        public static readonly RoutedEvent __SearchUnFocusedEvent = Event("Biz_SearchUnFocused");
        public static readonly RoutedEvent __PRINTClickEvent = Event("BizPRINT_Clicked");
        public static readonly RoutedEvent __DESIGNClickEvent = Event("BizDESIGN_Clicked");
        public static readonly RoutedEvent __EXPORTClickEvent = Event("BizEXPORT_Clicked");
        public static readonly RoutedEvent __SEND_TO_BUFFER_ClickEvent = Event("BizSEND_TO_BUFFER__Clicked");
        public static readonly RoutedEvent __GET_FROM_BUFFER_ClickEvent = Event("BizGET_FROM_BUFFER__Clicked");
        public static readonly RoutedEvent __GET_FROM_XL_ClickEvent = Event("BizGET_FROM_XL__Clicked");
        public static readonly RoutedEvent __XL_TEMPLATE_ClickEvent = Event("BizXL_TEMPLATE__Clicked");
        public static readonly RoutedEvent __CUSTOM_BUTTON_ONE_ClickEvent = Event("BizCUSTOM_BUTTON_ONE__Clicked");
        public static readonly RoutedEvent __RELOADClickEvent = Event("BizRELOAD_Clicked");
        public static readonly RoutedEvent __CREATENEWClickEvent = Event("BizCREATENEW_Clicked");
        public static readonly RoutedEvent __SAVEClickEvent = Event("BizSAVE_Clicked");
        public static readonly RoutedEvent __SEARCHClickEvent = Event("BizSEARCH_Clicked");

        /// <summary>
        /// These wrappers attach the handlers to the grid's routed events, so XAML can subscribe by
        /// event name.
        /// </summary>
        public event RoutedEventHandler BizXL_TEMPLATE__Clicked { add { AddHandler(__XL_TEMPLATE_ClickEvent, value); } remove { RemoveHandler(__XL_TEMPLATE_ClickEvent, value); } }
        public event RoutedEventHandler BizCUSTOM_BUTTON_ONE__Clicked { add { AddHandler(__CUSTOM_BUTTON_ONE_ClickEvent, value); } remove { RemoveHandler(__CUSTOM_BUTTON_ONE_ClickEvent, value); } }
        public event RoutedEventHandler BizRELOAD_Clicked { add { AddHandler(__RELOADClickEvent, value); } remove { RemoveHandler(__RELOADClickEvent, value); } }
        public event RoutedEventHandler BizCREATENEW_Clicked { add { AddHandler(__CREATENEWClickEvent, value); } remove { RemoveHandler(__CREATENEWClickEvent, value); } }
        public event RoutedEventHandler BizSAVE_Clicked { add { AddHandler(__SAVEClickEvent, value); } remove { RemoveHandler(__SAVEClickEvent, value); } }
        public event RoutedEventHandler BizSEARCH_Clicked { add { AddHandler(__SEARCHClickEvent, value); } remove { RemoveHandler(__SEARCHClickEvent, value); } }


        /// <summary>Exports the shown rows and columns, headers as shown, then raises BizEXPORT_Clicked.</summary>
        protected virtual void RaiseEXPORTClickEvent()
        {
            // Takes only visible columns, ordered by DisplayIndex, so the export follows the
            // on-screen order after the user drags columns; a header that is not a string, such as
            // a TextBlock, falls back to the column's SortMemberPath.
            var columns = Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).Select(c => (c.Header as string ?? c.SortMemberPath, c.SortMemberPath));
            // Items is the grid's view, so the export holds only rows that pass the current search
            // and filters, in the shown order; the new-item placeholder row is left out because it
            // holds no data.
            myXL_EPPlus.ExportDataTableToExcel(ExportTable(Items.Cast<object>().Where(i => i != CollectionView.NewItemPlaceholder), columns, TotalledColumns));
            // Subscribers hear of the export only after the export call returns.
            RaiseEvent(new RoutedEventArgs(__EXPORTClickEvent));
        }
        protected virtual void RaiseSEND_TO_BUFFERClickEvent() => RaiseEvent(new RoutedEventArgs(__SEND_TO_BUFFER_ClickEvent));
        protected virtual void RaiseGET_FROM_BUFFERClickEvent() => RaiseEvent(new RoutedEventArgs(__GET_FROM_BUFFER_ClickEvent));
        protected virtual void RaiseGET_FROM_XLClickEvent() => RaiseEvent(new RoutedEventArgs(__GET_FROM_XL_ClickEvent));
        protected virtual void RaiseXL_TEMPLATEClickEvent() => RaiseEvent(new RoutedEventArgs(__XL_TEMPLATE_ClickEvent));
        protected virtual void RaiseCUSTOM_BUTTON_ONE_ClickEvent() => RaiseEvent(new RoutedEventArgs(__CUSTOM_BUTTON_ONE_ClickEvent));
        protected virtual void RaiseRELOADClickEvent() => RaiseEvent(new RoutedEventArgs(__RELOADClickEvent));
        protected virtual void RaiseCREATENEWClickEvent() => RaiseEvent(new RoutedEventArgs(__CREATENEWClickEvent));
        protected virtual void RaiseSAVEClickEvent() => RaiseEvent(new RoutedEventArgs(__SAVEClickEvent));
        protected virtual void RaiseBizButtonClickEvent() => RaiseEvent(new RoutedEventArgs(__SEARCHClickEvent));

        private void Row_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            // A Run, such as a group header's text, is no Visual: the search starts from the element that holds it.
            while (source is ContentElement) source = LogicalTreeHelper.GetParent(source);
            var row = QuaberexVisualHelper.FindParent<DataGridRow>(source);
            // A double-click on a header or empty space finds no row and raises nothing.
            if (row != null && rowMouseClickIsSubscribed) RaiseMouseDoubleClickEvent(row);
        }

        private void BTN_SEARCH_GotFocus(object sender, RoutedEventArgs e) => RaiseSearchFocusedEvent();
        private void BTN_SEARCH_LostFocus(object sender, RoutedEventArgs e) => RaiseSearchUnFocusedEvent();

        /// <summary>
        /// Stop then Start restarts the full interval, so typing several letters in quick
        /// succession runs a single search after the last keystroke; with no timer nothing happens.
        /// </summary>
        private void RestartSearchTimer()
        {
            aTimer?.Stop();
            aTimer?.Start();
        }

        private void RefreshFilter()
        {
            var view = CollectionViewSource.GetDefaultView(ItemsSource);
            if (view == null) return;
            // The view of a DataView takes no Filter predicate, but RowFilter text.
            if (view.CanFilter) view.Filter = criteria.Count == 0 ? null : item => criteria.Values.All(c => c.Test(item));
            else if (view is BindingListCollectionView list && list.CanCustomFilter) list.CustomFilter = string.Join(" AND ", criteria.Values.Select(c => c.RowFilter));
            // Raised after each refresh, whichever filter path ran.
            RaiseFilteredEvent();
        }

        /// <summary>A new list, as on a reload, keeps the search and filters that are set.</summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // The default view belongs to the list it wraps, so a new list arrives unfiltered; the
            // stored criteria are applied again to it.
            if (criteria.Count > 0) RefreshFilter();
        }

        private void OnUserFinish(object sender, ElapsedEventArgs e)
        {
            // The timer fires off the UI thread, and the dependency properties and columns read
            // here must be used on the dispatcher's thread.
            Dispatcher.Invoke(() =>
            {
                string text = BizSearchedText;
                // An empty search removes only the search criterion; column filters stay.
                if (string.IsNullOrEmpty(text))
                    criteria.Remove("__search");
                else
                {
                    // Full-text search looks at every column; otherwise only the column at
                    // BizSearchColumn. With an index past the last column the list is empty, and
                    // then no row matches.
                    var paths = EnableFullTextSearch
                        ? Columns.Select(c => c.SortMemberPath).ToList()
                        : Columns.Count > BizSearchColumn ? new List<string> { Columns[BizSearchColumn].SortMemberPath } : new List<string>();
                    // Matching is a case-insensitive substring test in the current culture: "abc"
                    // matches "xABCy". The paths are read now, so column changes take effect only
                    // on the next search.
                    criteria["__search"] = (item => paths.Any(p => TextOf(ValueOf(item, p)).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0), SearchRowFilter(paths, text));
                }
                // Also writes back to the bound source through the two-way property.
                IsSearching = !string.IsNullOrEmpty(text);
                RefreshFilter();
            });
        }

        /// <summary>
        /// A column yields its SortMemberPath, a string is taken as the field itself, and anything
        /// else gives null.
        /// </summary>
        private static string FieldOf(object parameter) => parameter is DataGridColumn c ? c.SortMemberPath : parameter as string;

        private void CanShowFilter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ItemsSource != null && !string.IsNullOrEmpty(FieldOf(e.Parameter));
        }

        private void ShowFilterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            string field = FieldOf(e.Parameter);
            // The column's earlier selection is reused: if A and B were allowed and the values are
            // now A, B and C, C starts unchecked; with no earlier filter every value starts
            // checked.
            var existing = GlobalFilterList.FirstOrDefault(f => f.FieldName == field);
            var checkedBefore = existing?.Checked;
            currentFilter = new FilterCommon
            {
                FieldName = field,
                // A filtered DataView holds only the rows shown: the values come from all of its table's rows.
                Values = (ItemsSource is DataView dv ? new DataView(dv.Table) : ItemsSource).Cast<object>().Select(i => TextOf(ValueOf(i, field))).Distinct().OrderBy(t => t)
                    .Select(t => new FilterCommon.Item { Text = t, IsChecked = checkedBefore == null || checkedBefore.Contains(t) }).ToList()
            };
            // The popup comes from a resource once and is then reused; as a logical child it has
            // the grid as its logical parent, the path that routed commands and inherited
            // properties take out of a popup's own visual tree.
            if (filterPopup == null)
            {
                filterPopup = (Popup)TryFindResource("FilterPopup");
                AddLogicalChild(filterPopup);
            }
            filterPopup.Width = popUpSize.X;
            filterPopup.Height = popUpSize.Y;
            filterPopup.DataContext = currentFilter;
            // The popup opens next to the element that raised the command, such as a header
            // button.
            filterPopup.PlacementTarget = e.OriginalSource as UIElement;
            filterPopup.IsOpen = true;
        }

        private void CanApplyFilter(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is disabled while nothing is checked, so an applied filter always allows at
            // least one value.
            e.CanExecute = currentFilter != null && currentFilter.Values.Any(v => v.IsChecked);
        }

        private void ApplyFilterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The old entry goes first, so the list never holds two filters for one field.
            GlobalFilterList.RemoveAll(f => f.FieldName == currentFilter.FieldName);
            // All values checked means no restriction: the criterion is dropped and the column is
            // not listed as filtered.
            if (currentFilter.Values.All(v => v.IsChecked))
                criteria.Remove(currentFilter.FieldName);
            else
            {
                GlobalFilterList.Add(currentFilter);
                var field = currentFilter.FieldName;
                var allowed = currentFilter.Checked;
                // The criterion carries both a predicate and RowFilter text, since RefreshFilter
                // uses one or the other depending on the view.
                criteria[field] = (item => allowed.Contains(TextOf(ValueOf(item, field))), OneOfRowFilter(field, allowed));
            }
            filterPopup.IsOpen = false;
            RefreshFilter();
        }

        private void CancelFilterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (filterPopup != null) filterPopup.IsOpen = false;
        }

        private void CheckedAllCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a bool checks every value.
            bool check = e.Parameter as bool? ?? true;
            currentFilter?.Values.ForEach(v => v.IsChecked = check);
        }

        private void CanRemoveFilter(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no column or field in the parameter, the field of the popup last opened is
            // used.
            string field = FieldOf(e.Parameter) ?? currentFilter?.FieldName;
            e.CanExecute = GlobalFilterList.Any(f => f.FieldName == field);
        }

        private void RemoveFilterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            string field = FieldOf(e.Parameter) ?? currentFilter?.FieldName;
            GlobalFilterList.RemoveAll(f => f.FieldName == field);
            criteria.Remove(field);
            if (filterPopup != null) filterPopup.IsOpen = false;
            RefreshFilter();
        }

        private void CanRemoveAllFilter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = GlobalFilterList.Count > 0;
        }

        private void RemoveAllFilterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Only column filters are removed; the "__search" criterion stays, so the search text
            // still applies.
            foreach (var filter in GlobalFilterList) criteria.Remove(filter.FieldName);
            GlobalFilterList.Clear();
            RefreshFilter();
        }

        private void ClearSearchBoxClick(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting null goes through the property's changed callback and restarts the timer, so
            // the search criterion is removed after the pause like any other edit.
            BizSearchedText = null;
        }

        private void ShowGroupCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(ItemsSource);
            string field = FieldOf(e.Parameter);
            // Grouping toggles and keeps at most one level: grouping by A and then B leaves only
            // B, and choosing B again removes grouping.
            bool already = view.GroupDescriptions.OfType<PropertyGroupDescription>().Any(g => g.PropertyName == field);
            view.GroupDescriptions.Clear();
            if (!already) view.GroupDescriptions.Add(new PropertyGroupDescription(field));
        }

        private void DataGrid_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The count comes from Items, the grid's view, so it follows the current search and
            // filters.
            BizGridCount = Items.Count;
            PropertiesWithTotals = TotalledNames(TotalledColumns)
                .Select(n => new PropertyAndTotal
                {
                    PropertyName = n,
                    Total = Items.Cast<object>().Select(i => ValueOf(i, n)).Where(v => v != null && !(v is DBNull) && decimal.TryParse(v.ToString(), out _)).Sum(v => Convert.ToDecimal(v))
                }).ToList();
            // The TOTALS part exists only after the template is applied, which is why
            // OnApplyTemplate runs this method again.
            if (GetTemplateChild("TOTALS") is ItemsControl totals) totals.ItemsSource = PropertiesWithTotals;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Fills the totals once the TOTALS part is present, since a run before the template
            // was applied found no part to fill.
            DataGrid_CollectionChanged(this, null);
        }
    }
}
