/*
 * Builds the labelled fields of the edit form in code. Each control registers its dependency
 * properties, creates an editor, binds that editor to properties on the control itself through
 * Own, and passes it to Build. Build puts the editor in one row after the icon, label and required
 * mark. Values travel from the editor to the control's property through Own's two-way binding, and
 * on to the form's data through the properties registered with BindsTwoWayByDefault. The combo box
 * and multi-choice fields add a "+" button that raises the bubbling BizFromButtonClick event; the
 * combo can also filter ItemsSourceLazy by typed text, and the multi-choice keeps a
 * comma-separated value string in step with its check boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace GarlaNix
{
    /// <summary>
    /// One labelled field of the edit form: its icon, its label at Biz_LabelWidth, a red mark while
    /// Biz_IsRequired is Visible, and the editor that a derived control puts beside them.
    /// </summary>
    public class QuaberexUserControl : UserControl
    {
        /// <summary>
        /// Typed object, so the label can be text or any element; Build shows it through a
        /// ContentPresenter.
        /// </summary>
        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("LabelContent", typeof(object), typeof(QuaberexUserControl));
        /// <summary>
        /// A Visibility rather than a bool, so it binds straight to the red mark's Visibility. It
        /// is Collapsed by default, so a field is unmarked unless the form sets it.
        /// </summary>
        public static readonly DependencyProperty Biz_IsRequiredProperty = DependencyProperty.Register("Biz_IsRequired", typeof(Visibility), typeof(QuaberexUserControl), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Defaults to 200 device-independent pixels. Fields that share one width line up their
        /// editors in a column.
        /// </summary>
        public static readonly DependencyProperty Biz_LabelWidthProperty = DependencyProperty.Register("Biz_LabelWidth", typeof(double), typeof(QuaberexUserControl), new PropertyMetadata(200.0));
        public static readonly DependencyProperty BizIconProperty = DependencyProperty.Register("BizIcon", typeof(object), typeof(QuaberexUserControl));

        public object LabelContent { get => GetValue(LabelContentProperty); set => SetValue(LabelContentProperty, value); }
        public Visibility Biz_IsRequired { get => (Visibility)GetValue(Biz_IsRequiredProperty); set => SetValue(Biz_IsRequiredProperty, value); }
        public double Biz_LabelWidth { get => (double)GetValue(Biz_LabelWidthProperty); set => SetValue(Biz_LabelWidthProperty, value); }
        public object BizIcon { get => GetValue(BizIconProperty); set => SetValue(BizIconProperty, value); }

        /// <summary>
        /// Binds to a property of this control, not of its DataContext.
        /// UpdateSourceTrigger.PropertyChanged pushes each keystroke or click back at once instead
        /// of on focus loss. Since TwoWay is the default, display-only targets pass OneWay.
        /// </summary>
        protected Binding Own(string path, BindingMode mode = BindingMode.TwoWay) =>
            new Binding(path) { Source = this, Mode = mode, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

        /// <summary>Lays out icon, label, required mark and the editor in one row.</summary>
        protected void Build(UIElement editor)
        {
            // Docking order decides the layout: icon, label and mark dock left in that order.
            var row = new DockPanel { Margin = new Thickness(2) };
            var icon = new ContentPresenter { Width = 16, Height = 16, Margin = new Thickness(2, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
            icon.SetBinding(ContentPresenter.ContentProperty, Own("BizIcon", BindingMode.OneWay));
            var label = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };
            label.SetBinding(ContentPresenter.ContentProperty, Own("LabelContent", BindingMode.OneWay));
            label.SetBinding(WidthProperty, Own("Biz_LabelWidth", BindingMode.OneWay));
            var mark = new TextBlock { Text = "*", Foreground = Brushes.Red, Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
            mark.SetBinding(VisibilityProperty, Own("Biz_IsRequired", BindingMode.OneWay));
            foreach (var part in new UIElement[] { icon, label, mark })
            {
                DockPanel.SetDock(part, Dock.Left);
                row.Children.Add(part);
            }
            // The editor is added last and undocked, so it fills the rest of the row because a
            // DockPanel's LastChildFill is true by default.
            row.Children.Add(editor);
            // Each call replaces the whole content. Every constructor below calls Build once, as
            // its last step.
            Content = row;
        }

        /// <summary>
        /// Bubble routing lets a panel or window above the fields handle every add button with one
        /// handler. The event's source is the field control, so that handler can tell which field
        /// asked.
        /// </summary>
        public static readonly RoutedEvent BizFromButtonClickEvent = EventManager.RegisterRoutedEvent("BizFromButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexUserControl));

        /// <summary>Raised by the field's add button: the host opens a form for a new item of the field's list.</summary>
        public event RoutedEventHandler BizFromButtonClick { add { AddHandler(BizFromButtonClickEvent, value); } remove { RemoveHandler(BizFromButtonClickEvent, value); } }

        /// <summary>An item's text at the path, the item's own text for no path, and an empty text for none.</summary>
        protected static string TextAt(object item, string path) =>
            (string.IsNullOrEmpty(path) ? item : item?.GetType().GetProperty(path)?.GetValue(item))?.ToString() ?? "";

        /// <summary>
        /// The button docks right, so in the panels that add it first it sits at the far right
        /// while later children take the remaining space.
        /// </summary>
        protected Button AddButton()
        {
            var add = new Button { Content = "+", Width = 22, Margin = new Thickness(2, 0, 0, 0) };
            add.Click += (s, e) => RaiseEvent(new RoutedEventArgs(BizFromButtonClickEvent, this));
            DockPanel.SetDock(add, Dock.Right);
            return add;
        }
    }

    /// <summary>
    /// A labelled check box. IsChecked is bool?, so a three-state source can bind, although it
    /// starts as false.
    /// </summary>
    public class QuaberexLabeledCheckBox : QuaberexUserControl
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(QuaberexLabeledCheckBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public QuaberexLabeledCheckBox()
        {
            var box = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            // The inner box and IsChecked follow each other both ways, and the form's own binding
            // on IsChecked carries the value on to its data.
            box.SetBinding(ToggleButton.IsCheckedProperty, Own("IsChecked"));
            Build(box);
        }
    }

    public class QuaberexLabelTextBox : QuaberexUserControl
    {
        /// <summary>
        /// Registered as "Biz_TextBoxText", which is the name Own binds to and XAML uses. The
        /// static field's own name plays no part in binding.
        /// </summary>
        public static readonly DependencyProperty TextBoxTextProperty = DependencyProperty.Register("Biz_TextBoxText", typeof(string), typeof(QuaberexLabelTextBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty Biz_TextIsReadOnlyProperty = DependencyProperty.Register("Biz_TextIsReadOnly", typeof(bool), typeof(QuaberexLabelTextBox));
        public string Biz_TextBoxText { get => (string)GetValue(TextBoxTextProperty); set => SetValue(TextBoxTextProperty, value); }
        public bool Biz_TextIsReadOnly { get => (bool)GetValue(Biz_TextIsReadOnlyProperty); set => SetValue(Biz_TextIsReadOnlyProperty, value); }

        public QuaberexLabelTextBox()
        {
            var box = new TextBox();
            // Each keystroke updates Biz_TextBoxText, because Own sets
            // UpdateSourceTrigger.PropertyChanged.
            box.SetBinding(TextBox.TextProperty, Own("Biz_TextBoxText"));
            box.SetBinding(TextBoxBase.IsReadOnlyProperty, Own("Biz_TextIsReadOnly", BindingMode.OneWay));
            Build(box);
        }
    }

    /// <summary>
    /// A labelled, read-only text. Unlike QuaberexLabelTextBox, its Biz_TextBoxText is not two-way
    /// by default and its TextBlock is bound OneWay, so it only shows what the form binds to it.
    /// </summary>
    public class QuaberexLabeledInfo : QuaberexUserControl
    {
        public static readonly DependencyProperty Biz_TextBoxTextProperty = DependencyProperty.Register("Biz_TextBoxText", typeof(string), typeof(QuaberexLabeledInfo));
        public string Biz_TextBoxText { get => (string)GetValue(Biz_TextBoxTextProperty); set => SetValue(Biz_TextBoxTextProperty, value); }

        public QuaberexLabeledInfo()
        {
            var text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, Own("Biz_TextBoxText", BindingMode.OneWay));
            Build(text);
        }
    }

    /// <summary>
    /// A labelled DatePicker. Biz_Value is null while no date is chosen, and SelectedDate's
    /// DateTime? matches it with no conversion.
    /// </summary>
    public class QuaberexLabeledDateTime : QuaberexUserControl
    {
        public static readonly DependencyProperty Biz_ValueProperty = DependencyProperty.Register("Biz_Value", typeof(DateTime?), typeof(QuaberexLabeledDateTime),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public DateTime? Biz_Value { get => (DateTime?)GetValue(Biz_ValueProperty); set => SetValue(Biz_ValueProperty, value); }
        /// <summary>
        /// A string view of LabelContent: reading it gives null when the label is not a string, and
        /// setting it replaces the label.
        /// </summary>
        public string Biz_LabelContent { get => LabelContent as string; set => LabelContent = value; }

        public QuaberexLabeledDateTime()
        {
            var picker = new DatePicker();
            picker.SetBinding(DatePicker.SelectedDateProperty, Own("Biz_Value"));
            Build(picker);
        }
    }

    /// <summary>
    /// A labelled number box with up and down buttons. The box shows BizValue formatted by
    /// Biz_FormatString.
    /// </summary>
    public class QuaberexLabeledNumericUpDown : QuaberexUserControl
    {
        public static readonly DependencyProperty BizValueProperty = DependencyProperty.Register("BizValue", typeof(decimal?), typeof(QuaberexLabeledNumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// A change of format rebinds the text box, because a WPF binding cannot be altered once it
        /// is in use and so its StringFormat cannot be swapped in place.
        /// </summary>
        public static readonly DependencyProperty Biz_FormatStringProperty = DependencyProperty.Register("Biz_FormatString", typeof(string), typeof(QuaberexLabeledNumericUpDown),
            new PropertyMetadata(null, (d, e) => ((QuaberexLabeledNumericUpDown)d).BindText()));
        public decimal? BizValue { get => (decimal?)GetValue(BizValueProperty); set => SetValue(BizValueProperty, value); }
        public string Biz_FormatString { get => (string)GetValue(Biz_FormatStringProperty); set => SetValue(Biz_FormatStringProperty, value); }

        /// <summary>
        /// Created by the field initializer before the constructor body runs, so BindText always
        /// has a box to bind, even from the property callback.
        /// </summary>
        private readonly TextBox box = new TextBox { HorizontalContentAlignment = HorizontalAlignment.Right };

        public QuaberexLabeledNumericUpDown()
        {
            var up = new RepeatButton { Content = "▲", Width = 20 };
            var down = new RepeatButton { Content = "▼", Width = 20 };
            // A null value counts as 0, so the first up click on an empty field gives 1 and the
            // first down click gives -1. Each repeat of a held RepeatButton steps by 1 again.
            up.Click += (s, e) => BizValue = (BizValue ?? 0) + 1;
            down.Click += (s, e) => BizValue = (BizValue ?? 0) - 1;
            var panel = new DockPanel();
            // Both buttons dock right in the order they are added, so up sits at the far right,
            // down sits to its left, and the box fills the rest.
            DockPanel.SetDock(up, Dock.Right);
            DockPanel.SetDock(down, Dock.Right);
            panel.Children.Add(up);
            panel.Children.Add(down);
            panel.Children.Add(box);
            // Binds once with no format, because Biz_FormatString is still null here. A format set
            // later replaces this binding through the callback.
            BindText();
            Build(panel);
        }

        private void BindText()
        {
            var binding = Own("BizValue");
            // Wraps the bare format in composite form, so "N2" becomes "{0:N2}" and 3.5 shows as
            // "3.50" under en-US. Typed text that does not convert to a decimal leaves BizValue
            // unchanged.
            binding.StringFormat = string.IsNullOrEmpty(Biz_FormatString) ? null : "{0:" + Biz_FormatString + "}";
            box.SetBinding(TextBox.TextProperty, binding);
        }
    }

    /// <summary>
    /// A labelled combo box with an optional search box and an optional add button.
    /// </summary>
    public class QuaberexLabeledComboBox : QuaberexUserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(QuaberexLabeledComboBox));
        /// <summary>
        /// The selected value and the selected item both bind two-way by default, so a form can
        /// bind whichever one it needs.
        /// </summary>
        public static readonly DependencyProperty BizSelectedValueProperty = DependencyProperty.Register("BizSelectedValue", typeof(object), typeof(QuaberexLabeledComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty Biz_SelectedItemProperty = DependencyProperty.Register("Biz_SelectedItem", typeof(object), typeof(QuaberexLabeledComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty BizSelectedValuePathProperty = DependencyProperty.Register("BizSelectedValuePath", typeof(string), typeof(QuaberexLabeledComboBox));
        public static readonly DependencyProperty Biz_DisplayMemberPathProperty = DependencyProperty.Register("Biz_DisplayMemberPath", typeof(string), typeof(QuaberexLabeledComboBox));
        public static readonly DependencyProperty BizItemTemplateProperty = DependencyProperty.Register("BizItemTemplate", typeof(DataTemplate), typeof(QuaberexLabeledComboBox));
        /// <summary>
        /// No default is given, so it takes Visible, the Visibility enum's default value. The add
        /// button therefore shows unless the form collapses it.
        /// </summary>
        public static readonly DependencyProperty Biz_NeedAddItemProperty = DependencyProperty.Register("Biz_NeedAddItem", typeof(Visibility), typeof(QuaberexLabeledComboBox));
        public static readonly DependencyProperty Biz_ComboEditableProperty = DependencyProperty.Register("Biz_ComboEditable", typeof(bool), typeof(QuaberexLabeledComboBox));
        /// <summary>
        /// Collapsed by default, unlike Biz_NeedAddItem, so the search box appears only where a
        /// form asks for it.
        /// </summary>
        public static readonly DependencyProperty Biz_SearchBoxVisibilityProperty = DependencyProperty.Register("Biz_SearchBoxVisibility", typeof(Visibility), typeof(QuaberexLabeledComboBox),
            new PropertyMetadata(Visibility.Collapsed));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object BizSelectedValue { get => GetValue(BizSelectedValueProperty); set => SetValue(BizSelectedValueProperty, value); }
        public object Biz_SelectedItem { get => GetValue(Biz_SelectedItemProperty); set => SetValue(Biz_SelectedItemProperty, value); }
        public string BizSelectedValuePath { get => (string)GetValue(BizSelectedValuePathProperty); set => SetValue(BizSelectedValuePathProperty, value); }
        public string Biz_DisplayMemberPath { get => (string)GetValue(Biz_DisplayMemberPathProperty); set => SetValue(Biz_DisplayMemberPathProperty, value); }
        public DataTemplate BizItemTemplate { get => (DataTemplate)GetValue(BizItemTemplateProperty); set => SetValue(BizItemTemplateProperty, value); }
        public Visibility Biz_NeedAddItem { get => (Visibility)GetValue(Biz_NeedAddItemProperty); set => SetValue(Biz_NeedAddItemProperty, value); }
        public bool Biz_ComboEditable { get => (bool)GetValue(Biz_ComboEditableProperty); set => SetValue(Biz_ComboEditableProperty, value); }
        public Visibility Biz_SearchBoxVisibility { get => (Visibility)GetValue(Biz_SearchBoxVisibilityProperty); set => SetValue(Biz_SearchBoxVisibilityProperty, value); }

        /// <summary>The full item list of a searchable field; it becomes ItemsSource, filtered, once the user searches.</summary>
        public object ItemsSourceLazy { get; set; }

        public QuaberexLabeledComboBox()
        {
            var combo = new ComboBox();
            combo.SetBinding(ItemsControl.ItemsSourceProperty, Own("ItemsSource", BindingMode.OneWay));
            // The selection is looked up through BizSelectedValuePath. For example, with path "ID"
            // and value 7, the combo selects the item whose ID is 7.
            combo.SetBinding(Selector.SelectedValueProperty, Own("BizSelectedValue"));
            combo.SetBinding(Selector.SelectedItemProperty, Own("Biz_SelectedItem"));
            combo.SetBinding(Selector.SelectedValuePathProperty, Own("BizSelectedValuePath", BindingMode.OneWay));
            combo.SetBinding(ItemsControl.DisplayMemberPathProperty, Own("Biz_DisplayMemberPath", BindingMode.OneWay));
            combo.SetBinding(ItemsControl.ItemTemplateProperty, Own("BizItemTemplate", BindingMode.OneWay));
            combo.SetBinding(ComboBox.IsEditableProperty, Own("Biz_ComboEditable", BindingMode.OneWay));
            var search = new TextBox { Width = 80, Margin = new Thickness(0, 0, 2, 0) };
            search.SetBinding(VisibilityProperty, Own("Biz_SearchBoxVisibility", BindingMode.OneWay));
            // Each keystroke refilters the full list from ItemsSourceLazy and opens the drop-down,
            // so the matches show without a further click.
            search.TextChanged += (s, e) =>
            {
                // A null or non-enumerable ItemsSourceLazy counts as an empty list, so a search
                // then empties the combo.
                var all = (ItemsSourceLazy as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
                // Matching is a substring test that ignores case in the current culture. An empty
                // search text keeps every item because IndexOf of "" is 0. With no
                // Biz_DisplayMemberPath, TextAt uses the item's own ToString.
                ItemsSource = all.Where(o => TextAt(o, Biz_DisplayMemberPath).IndexOf(search.Text, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
                combo.IsDropDownOpen = true;
            };
            DockPanel.SetDock(search, Dock.Left);
            var add = AddButton();
            add.SetBinding(VisibilityProperty, Own("Biz_NeedAddItem", BindingMode.OneWay));
            var panel = new DockPanel();
            // The order of adding sets the layout: the add button docks right, the search box
            // docks left, and the combo, added last, fills the space between them.
            panel.Children.Add(add);
            panel.Children.Add(search);
            panel.Children.Add(combo);
            Build(panel);
        }
    }

    /// <summary>
    /// A list of check boxes, one per item; SelectedIds holds the checked items' values of
    /// BizSelectedValuePath, comma-separated, and checks the items that it names.
    /// </summary>
    public class QuaberexLabeledMultiChoice : QuaberexUserControl
    {
        /// <summary>
        /// A new list moves the collection-changed subscription from the old list to the new one
        /// and then rebuilds the boxes.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(QuaberexLabeledMultiChoice),
            new PropertyMetadata(null, (d, e) => ((QuaberexLabeledMultiChoice)d).FollowList(e)));
        /// <summary>
        /// Every change of SelectedIds calls Rebuild, whether it comes from the form or from
        /// Collect. The updating flag turns the call from Collect into a no-op, so the box being
        /// clicked is not torn down under the click.
        /// </summary>
        public static readonly DependencyProperty SelectedIdsProperty = DependencyProperty.Register("SelectedIds", typeof(string), typeof(QuaberexLabeledMultiChoice),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((QuaberexLabeledMultiChoice)d).Rebuild()));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string SelectedIds { get => (string)GetValue(SelectedIdsProperty); set => SetValue(SelectedIdsProperty, value); }
        /// <summary>
        /// Plain properties with no callback, read only when Rebuild runs. Setting them after the
        /// boxes exist has no effect until the next rebuild.
        /// </summary>
        public string BizSelectedValuePath { get; set; }
        public string Biz_DisplayMemberPath { get; set; }

        private readonly WrapPanel boxes = new WrapPanel();
        /// <summary>
        /// True only while Collect writes SelectedIds.
        /// </summary>
        private bool updating;

        public QuaberexLabeledMultiChoice()
        {
            var panel = new DockPanel();
            panel.Children.Add(AddButton());
            panel.Children.Add(boxes);
            Build(panel);
        }

        /// <summary>Rebuilds on the list's own changes too, so an item added from the field's form gets its box.</summary>
        private void FollowList(DependencyPropertyChangedEventArgs e)
        {
            // CollectionChangedEventManager holds the subscription weakly, so a list does not keep
            // this control alive. Removing the old handler first stops a replaced list from still
            // triggering rebuilds here.
            if (e.OldValue is INotifyCollectionChanged oldList) CollectionChangedEventManager.RemoveHandler(oldList, ListChanged);
            if (e.NewValue is INotifyCollectionChanged newList) CollectionChangedEventManager.AddHandler(newList, ListChanged);
            Rebuild();
        }

        private void ListChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        private void Rebuild()
        {
            if (updating) return;
            // Parses SelectedIds into a set: " 3, 5,,7" gives {"3","5","7"}, and null or empty
            // checks nothing. Matching is by exact text, so an item whose value text is "03" does
            // not match "3".
            var selected = new HashSet<string>((SelectedIds ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0));
            // Clearing discards the old boxes together with their handlers, so handlers do not
            // pile up across rebuilds.
            boxes.Children.Clear();
            foreach (var item in ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                // Tag keeps the item's value text for Collect to read back. With no
                // BizSelectedValuePath, the item's own text serves as its value.
                var box = new CheckBox { Content = TextAt(item, Biz_DisplayMemberPath), Tag = TextAt(item, BizSelectedValuePath), IsChecked = selected.Contains(TextAt(item, BizSelectedValuePath)), Margin = new Thickness(0, 0, 8, 0) };
                // The handlers are attached after the initializer has set IsChecked, so building
                // the boxes does not fire Collect and rewrite SelectedIds.
                box.Checked += (s, e) => Collect();
                box.Unchecked += (s, e) => Collect();
                boxes.Children.Add(box);
            }
        }

        private void Collect()
        {
            updating = true;
            // Joins the checked values in list order. With items 3, 5 and 7 and the first and last
            // checked, SelectedIds becomes "3,7". Any value in SelectedIds that no box carries
            // drops out on the next click.
            SelectedIds = string.Join(",", boxes.Children.OfType<CheckBox>().Where(b => b.IsChecked == true).Select(b => b.Tag));
            // Reset right after the write, because the Rebuild that the write triggered has
            // already run and returned early.
            updating = false;
        }
    }

    /// <summary>
    /// One row per XMLLangString: its language, its translation and, where shown, its icon.
    /// </summary>
    public class QuaberexLangDataGrid : QuaberexUserControl
    {
        /// <summary>
        /// Typed List&lt;XMLLangString&gt;, which raises no collection changes, so the grid sees
        /// rows added or removed only when a new list is assigned.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("Biz_ItemsSource", typeof(List<XMLLangString>), typeof(QuaberexLangDataGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Neither column visibility has a default, so both take Visible and the icon columns show
        /// unless a form collapses them.
        /// </summary>
        public static readonly DependencyProperty BizIconColumnVisibilityProperty = DependencyProperty.Register("BizIconColumnVisibility", typeof(Visibility), typeof(QuaberexLangDataGrid));
        public static readonly DependencyProperty BizIconInfoColumnVisibilityProperty = DependencyProperty.Register("BizIconInfoColumnVisibility", typeof(Visibility), typeof(QuaberexLangDataGrid));
        public List<XMLLangString> Biz_ItemsSource { get => (List<XMLLangString>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Visibility BizIconColumnVisibility { get => (Visibility)GetValue(BizIconColumnVisibilityProperty); set => SetValue(BizIconColumnVisibilityProperty, value); }
        public Visibility BizIconInfoColumnVisibility { get => (Visibility)GetValue(BizIconInfoColumnVisibilityProperty); set => SetValue(BizIconInfoColumnVisibilityProperty, value); }

        public QuaberexLangDataGrid()
        {
            // Rows cannot be added in the grid, and with no headers each row reads as language,
            // translation, icon and size.
            var grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, HeadersVisibility = DataGridHeadersVisibility.None };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, Own("Biz_ItemsSource", BindingMode.OneWay));
            // Column bindings resolve against each row's XMLLangString, not against this control.
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("LangNative"), IsReadOnly = true });
            // The translation column takes the remaining width as one star and writes each
            // keystroke back to Translated.
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("Translated") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            // Built with FrameworkElementFactory because the template is made in code. Each cell
            // gets its own Image, 16 pixels high, bound to that row's IconSource.
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(HeightProperty, 16.0);
            image.SetBinding(Image.SourceProperty, new Binding("IconSource"));
            var iconColumn = new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = image } };
            // Shows the icon's byte count, for example "2048 B". A row whose Icon is null yields
            // no value, so its cell stays empty.
            var infoColumn = new DataGridTextColumn { Binding = new Binding("Icon.Length") { StringFormat = "{0} B" }, IsReadOnly = true };
            // A DataGridColumn is not in the visual tree and inherits no DataContext. Its
            // visibility is therefore bound through BindingOperations, with this control as the
            // explicit Source that Own sets.
            BindingOperations.SetBinding(iconColumn, DataGridColumn.VisibilityProperty, Own("BizIconColumnVisibility", BindingMode.OneWay));
            BindingOperations.SetBinding(infoColumn, DataGridColumn.VisibilityProperty, Own("BizIconInfoColumnVisibility", BindingMode.OneWay));
            grid.Columns.Add(iconColumn);
            grid.Columns.Add(infoColumn);
            Build(grid);
        }
    }
}
