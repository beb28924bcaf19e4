/*
 * Builds an edit form at run time for any object. The constructor reads the object's property and
 * attribute list and makes the object the DataContext, then FILL_CONTROLS adds bound controls to
 * the CONTROLS and CONTROLS_IMAGES panels, choosing each control from the property's type and
 * attribute flags. Lists for combo and multi-choice fields, the current user and the database name
 * are read by reflection from the host object in GMInstance. On save, the form records its
 * new-or-edit state, diffs the object against a deep copy taken while building, and hands the
 * object to QuaberexServerActions; the handler on NAVFillForm's BizSAVE_Clicked then logs that
 * diff. Delete sets Deleted = 1 in SQL and takes the object out of the host's matching collection,
 * and the back buttons remove the form from its parent Grid.
 */
using AutoGrid;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace GarlaNix
{
    /// <summary>
    /// Interaction logic for QuaberexFillFormGlobal.xaml
    /// </summary>
    public partial class QuaberexFillFormGlobal : UserControl
    {
        /// <summary>
        /// The object being edited. It is also the DataContext, so every binding path built in
        /// FILL_CONTROLS is a property name on it, and save and delete pass this same reference on.
        /// </summary>
        public object _current_item;
        /// <summary>
        /// Copied from EDITMODE.IsNew just before each save, so it still tells whether the row was
        /// new after the save has switched the form to edit mode.
        /// </summary>
        public bool _IsNew;
        /// <summary>
        /// Static: every form built with a non-null item overwrites it, so all instances share the
        /// parent from the latest constructor. It is passed to SaveOrUpdateOneItemOfAClass on save.
        /// </summary>
        public static UIElement _parentControl;
        public string _DB_;
        /// <summary>
        /// Column name used in the delete statement's WHERE clause. FILL_CONTROLS sets it from the
        /// key property's NameInSql, or from the property name when NameInSql is null. It stays
        /// null if FILL_CONTROLS returned before reaching the key.
        /// </summary>
        public string _PrimaryKeyName;
        private string forcedVMtable;


        /// <summary>
        /// Host object that the form reads by reflection: lists for combo and multi-choice fields,
        /// looked up by property name, and __CURRENT_USER and _DB_ for the save log and for delete.
        /// The constructor sets it before FILL_CONTROLS, which needs it for those lists.
        /// </summary>
        public object GMInstance
        {
            get { return GetValue(GMInstanceProperty); }
            set { SetValue(GMInstanceProperty, value); }
        }
        public static readonly DependencyProperty GMInstanceProperty =
       DependencyProperty.Register
        (
            nameof(GMInstance),
            typeof(object),
            typeof(QuaberexFillFormGlobal)
        );


        public string DB
        {
            get { return (string)GetValue(DBProperty); }
            set { SetValue(DBProperty, value); }
        }
        public static readonly DependencyProperty DBProperty =
       DependencyProperty.Register
        (
            nameof(DB),
            typeof(string),
            typeof(QuaberexFillFormGlobal)
        );


        //akcje do przechwycenia, opcjonalnie
        public event EventHandler<object> OnMainSaveStart;
        /// <summary>
        /// Raised only after a save that returned no error text, with the edited object as the
        /// argument.
        /// </summary>
        public event EventHandler<object> MainSaveCompleted;

        public static event Action<LeftMessage> OnLeftMessageTriggered;

        private object gmInstance = null;
        /// <summary>
        /// Deep copy of the item taken at the start of FILL_CONTROLS. Saves compare the live item
        /// against it to get ObjectDifferences. It is not taken again after a save, so each save in
        /// the same form lists every change made since the form was built.
        /// </summary>
        private object originalInstance = null;

        #region moje objetosci
        /// <summary>
        /// The save handler reads this after raising OnMainSaveStart. When it is false the save is
        /// skipped and ValidationText is shown instead.
        /// </summary>
        public bool IsValid = true;
        public string ValidationText;
        #endregion
        /// <summary>
        /// One entry per property of the item, with that property's display attributes.
        /// FILL_CONTROLS walks the list in order, so controls appear in the list's order.
        /// </summary>
        private List<PropertyAndAttributeInfo> propsandattributes = new List<PropertyAndAttributeInfo>();

        public QuaberexFillFormGlobal(object _CURRENT_ITEM, UIElement parentControl, SqlConnectionSettings sqlsett, object gm = null, bool isAdmin = false, string _forcedVMtable = null)
        {
            // Both early returns come before InitializeComponent. A null item, or a class with no
            // described properties, therefore gives an empty control whose named parts are never
            // created.
            if (_CURRENT_ITEM == null) { return; }
          
            // This setting is static and shared by all server actions, so the connection settings
            // of the most recently built form apply everywhere.
            QuaberexServerActions.sqlsett = sqlsett;

            _current_item = _CURRENT_ITEM;
            _parentControl = parentControl;
            forcedVMtable = _forcedVMtable;
            propsandattributes = QuaberexFetcher.Fill_PropertiesAndAttributes(_current_item, isAdmin);
            // A null list counts as empty here, because (null ?? 0) == 0.
            if ((propsandattributes?.Count ?? 0) == 0)
            {
                return;
            }
            // The order matters. InitializeComponent creates NAVFillForm, EDITMODE and the panels.
            // DataContext must be set before the bindings made in FILL_CONTROLS resolve against
            // it, and GMInstance must be set before FILL_CONTROLS reads its lists.
            InitializeComponent();
            DataContext = _CURRENT_ITEM;
            GMInstance = gm;
            FILL_CONTROLS();

            // Subscribed only after the controls exist. This handler writes the change log and
            // nothing else.
            NAVFillForm.BizSAVE_Clicked += NAVFillForm_BizSAVE_Clicked;
        }


        private async void NAVFillForm_BizSAVE_Clicked(object sender, RoutedEventArgs e)
        {
            // Reads the current user, its ID and the database name from the host by property name.
            // If the host lacks any of them, GetProperty returns null and the following GetValue
            // call throws.
            var currentUser = GMInstance.GetType().GetProperty("__CURRENT_USER").GetValue(GMInstance);
            var userID = currentUser.GetType().GetProperty("ID").GetValue(currentUser);
            var _DB_ = GMInstance.GetType().GetProperty("_DB_").GetValue(GMInstance);
            // When ObjectDifferences is null, Count() is not called and null > 0 evaluates to
            // false, so nothing is logged.
            if (NAVFillForm.ObjectDifferences?.Count() > 0)
            {
                // The save has run by now and an insert has already turned the form to edit mode,
                // so Create or Update follows _IsNew, the form's state before the save.
                await QuaberexServerActions.SaveLog(NAVFillForm.BizClassType, NAVFillForm.BizEntityID, Convert.ToInt32(userID.ToString()), _IsNew ? OperationNature.Create : OperationNature.Update , NAVFillForm.BizDocType, _DB_.ToString(), NAVFillForm.ObjectDifferences);
            }
        }


        #region fill_grid
        public void FILL_CONTROLS()
        {
            // NAVFillForm needs the class type for the change log.
            NAVFillForm.BizClassType = _current_item.GetType();
            var itemProperties = _current_item.GetType().GetProperties();
            // Without a host object no field has a list to choose from.
            var gmProperties = GMInstance?.GetType().GetProperties() ?? new PropertyInfo[0];

            // Taken before any control is bound, so the copy holds the values the item had when
            // the form opened.
            originalInstance = ClassComparer.DeepCopyReflection(_current_item);

            DisplayClassAsAttribute[] attr = (DisplayClassAsAttribute[])_current_item.GetType().GetCustomAttributes(typeof(DisplayClassAsAttribute), false);
            // The title comes from the class's DisplayClassAs translation key, looked up as a
            // resource. Without the attribute, the bare class name is used.
            EDITMODE.BizTitle = attr.Length > 0 ?
                (TryFindResource($"{attr[0].Translation ?? ".."}") as string) :
                _current_item.GetType().Name;

            string toFind = attr.Length == 0 ? "XX" : attr[0].Translation ?? "XX";
            // This dynamic resource reference then replaces that local value. It follows the
            // resource named by Translation, or the one named "XX" when the attribute or its
            // Translation is missing.
            EDITMODE.SetResourceReference(QuaberexEditOrNewMode.BizTitleProperty, toFind);

            bool canBeEasilyDeleted = attr.Length > 0 ? attr[0].CanBeEasilyDeleted : false;

            // Takes the first property flagged as primary key and reads its value from the item.
            var primaryvalue = propsandattributes?.FirstOrDefault(o => o.IsPrimaryKey == true)?.PropertyInfo.GetValue(_current_item);
            // A missing key property or a null key value stops here, before any field control is
            // built. The form then stays empty and _PrimaryKeyName stays unset. A new row with an
            // int key of 0 passes, because a boxed 0 is not null.
            if (primaryvalue == null)
            {
                return;
            }
            NAVFillForm.Biz_DELETE_IsVisible = (primaryvalue != null && canBeEasilyDeleted ? Visibility.Visible : Visibility.Collapsed);
            // The key's text is parsed as an int, so a key of 42 gives 42. A key whose text is not
            // a whole number makes Convert.ToInt32 throw FormatException.
            NAVFillForm.BizEntityID = Convert.ToInt32(primaryvalue?.ToString() ?? "0");
            // The branches below are separate ifs, not an else chain, so one property can take
            // more than one of them. isItNormal records whether any of them did.
            foreach (var prop_attr in propsandattributes)
            {
                // Main editors are built only for visible, permitted, ordinary fields. Key, icon,
                // image and display-only fields are handled by the blocks after this one. The
                // single & still gives a plain AND of all six tests.
                if (prop_attr.Show && prop_attr.HaveRightToSee && !prop_attr.IsPrimaryKey && !prop_attr.IsIcon && !prop_attr.IsImage & !prop_attr.ShowButNotSave)
                {
                    bool isItNormal = false;
                     ////////////////////BOOL////////////////////////
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Boolean"))
                    {
                        QuaberexLabeledCheckBox lcb = new QuaberexLabeledCheckBox()
                        {
                            Biz_LabelWidth = 200,
                            IsEnabled = prop_attr.IsEnabled
                        };
                        // Properties without a setter bind OneWay, so the control never tries to
                        // write them. The same CanWrite rule repeats for every editor below.
                        lcb.SetBinding(QuaberexLabeledCheckBox.IsCheckedProperty, new Binding
                        {
                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        });

                        lcb.SetResourceReference(QuaberexLabeledCheckBox.BizIconProperty, "ICON_YES_NO");
                        lcb.SetResourceReference(QuaberexLabeledCheckBox.LabelContentProperty, prop_attr.TranslationTag);
                        CONTROLS.Children.Add(lcb);
                        isItNormal = true;
                    }
                    //////////////////////////////////////
                    /////////////////////////////////////
                    ////////////////////STRING ZWYKLY////////////////////////
                    if (prop_attr.PropertyInfo.PropertyType.ToString() == "System.String" & prop_attr.ComboItemsSource == "" & prop_attr.MultiItemsSource == "")
                    {
                        // Secret strings get a password box instead of a text box.
                        if (!prop_attr.IsSecret)
                        {
                            QuaberexLabelTextBox labtex = new QuaberexLabelTextBox()
                            {
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_START"),
                                Biz_LabelWidth = 200,
                                IsEnabled = prop_attr.IsEnabled,
                                Biz_TextIsReadOnly = !prop_attr.IsEnabled
                                
                            };

                            CONTROLS.Children.Add(labtex);
                            // Added to the panel before binding, yet the binding still resolves
                            // through the inherited DataContext. ValidatesOnDataErrors lets an
                            // item that implements IDataErrorInfo mark this box with its error for
                            // the property.
                            labtex.SetBinding(QuaberexLabelTextBox.TextBoxTextProperty, new Binding
                            {
                                Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                                Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                ValidatesOnDataErrors = true,
                                NotifyOnTargetUpdated = true
                            });
                            // A Binding with no Path uses the whole item as its source. The
                            // converter receives the property name as its parameter and turns the
                            // item into the required flag. Because the source is the item itself
                            // and not one of its properties, the flag is computed when the
                            // DataContext is set, not on each property change.
                            labtex.SetBinding(QuaberexUserControl.Biz_IsRequiredProperty, new Binding
                            {
                                Converter = new PropertyFailedValidationConverter(),
                                ConverterParameter = prop_attr.PropertyInfo.Name
                            });
                            labtex.SetResourceReference(QuaberexUserControl.LabelContentProperty, prop_attr.TranslationTag);
                            isItNormal = true;
                        }
                        else
                        {
                            // The secret layout has three parts: an icon, a plain-text label taken
                            // from Translation rather than from a resource reference, and a
                            // password box that fills the remaining width.
                            AutoGrid.StackPanel sp = new AutoGrid.StackPanel() { Orientation = Orientation.Horizontal };
                            CONTROLS.Children.Add(sp);
                            ContentPresenter img = new ContentPresenter
                            {
                                Margin = new Thickness(5, 5, 5, 5),
                                Height = 14,
                                Width = 14,
                                Content = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_LOCK")
                            };
                            sp.Children.Add(img);

                            TextBlock lb = new TextBlock();
                            lb.Text = prop_attr.Translation;
                            lb.VerticalAlignment = VerticalAlignment.Center;
                            lb.Width = 100;
                            sp.Children.Add(lb);

                            PasswordBox pb = new PasswordBox
                            {
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Width = 130,
                                BorderBrush = new SolidColorBrush(Colors.Transparent),
                                BorderThickness = new Thickness(0, 0, 0, 0),
                                Background = new SolidColorBrush(Colors.LightGray),
                                Padding = new Thickness(5, 5, 5, 5),
                            };
                            AutoGrid.StackPanel.SetFill(pb, StackPanelFill.Fill);

                            // PasswordBox.Password is not a dependency property and cannot be a
                            // binding target. The binding therefore goes on PasswordHelper's
                            // attached Password property, which SetAttach switches on first.
                            PasswordHelper.SetAttach(pb, true);
                            // This binding is always TwoWay, whatever CanWrite says. FallbackValue
                            // is shown when the path cannot give a value.
                            BindingOperations.SetBinding(pb, PasswordHelper.PasswordProperty, new Binding
                            {
                                Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                                Mode = BindingMode.TwoWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                FallbackValue = "000"
                            });
                            sp.Children.Add(pb);
                            isItNormal = true;
                        }
                    }
                    //////////////////////////////////////
                    /////////////////////////////////////
                    /////////////ENUM/////////////////////////
                    if (prop_attr.PropertyInfo.PropertyType.IsEnum)
                    {
                        var type = prop_attr.PropertyInfo.PropertyType;
                        QuaberexLabeledComboBox lc = new QuaberexLabeledComboBox()
                        {
                            BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_COMBO"),
                            ItemsSource = Enum.GetValues(type),
                            Biz_LabelWidth = 200,
                            Biz_NeedAddItem = prop_attr.ComboCannotBeAdded ? Visibility.Collapsed : Visibility.Visible,
                            Biz_ComboEditable = false,
                            IsEnabled = prop_attr.IsEnabled
                        };
                        lc.SetBinding(QuaberexLabeledComboBox.BizSelectedValueProperty, new Binding
                        {
                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                        lc.SetBinding(QuaberexLabeledComboBox.Biz_IsRequiredProperty, new Binding
                        {
                            Converter = new PropertyFailedValidationConverter(),
                            ConverterParameter = prop_attr.PropertyInfo.Name
                        });
                        lc.SetResourceReference(QuaberexLabeledComboBox.LabelContentProperty, prop_attr.TranslationTag);

                        // Item template: each value shows as a TextBlock whose pathless binding
                        // hands the enum value itself to EnumDescriptionAsResourceConverter.
                        DataTemplate datatemp = new DataTemplate();
                        FrameworkElementFactory stackFactory = new FrameworkElementFactory(typeof(TextBlock));

                        var binding = new Binding();
                        binding.Converter = new EnumDescriptionAsResourceConverter();
                        stackFactory.SetValue(TextBlock.TextProperty, binding);
                        datatemp.VisualTree = stackFactory;
                        lc.BizItemTemplate = datatemp;

                        // The combo's side button forwards to the hosting window's
                        // GLOBAL_FORM_FILL.
                        lc.BizFromButtonClick += El_BizFromButtonClick;

                        CONTROLS.Children.Add(lc);
                        isItNormal = true;
                    }
                    //////////////////////////////////////
                    /// /////////////////////////////////////

                    ////////////////////DATETIME////////////////////////
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.DateTime"))
                    {

                        QuaberexLabeledDateTime labdate = new QuaberexLabeledDateTime
                        {
                            Biz_LabelContent = prop_attr.Translation,
                            BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_MODEL"),
                            Biz_LabelWidth = 200,
                            IsEnabled=prop_attr.IsEnabled
                        };
                      
                        CONTROLS.Children.Add(labdate);
                        labdate.SetBinding(QuaberexLabeledDateTime.Biz_ValueProperty, new Binding
                        {
                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });

                        labdate.SetResourceReference(QuaberexLabeledDateTime.LabelContentProperty, prop_attr.TranslationTag);
                        isItNormal = true;
                    }
                    //////////////////////////////////////
                    /// /////////////////////////////////////
                    if (prop_attr.ComboItemsSource == "" && (prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Int") |
                    prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Byte")))
                    {
                        // "N0" shows no decimals and uses group separators, so 12345 appears as
                        // 12,345 under an English culture.
                        QuaberexLabeledNumericUpDown labint = new QuaberexLabeledNumericUpDown()
                        {
                            BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_MODEL"),
                            Biz_LabelWidth = 200,
                            Biz_FormatString = "N0",
                            IsEnabled = prop_attr.IsEnabled
                        };

                        CONTROLS.Children.Add(labint);
                        labint.SetBinding(QuaberexLabeledNumericUpDown.BizValueProperty, new Binding
                        {
                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                        labint.SetResourceReference(QuaberexLabeledNumericUpDown.LabelContentProperty, prop_attr.TranslationTag);
                        isItNormal = true;
                    }

                    ////////////////////COMBO ITEMSSOURCE////////////////////////
                    if (prop_attr.ComboItemsSource != "")
                    {
                        dynamic lis_Vm = gmProperties.FirstOrDefault(p => p.Name == prop_attr.ComboItemsSource);
                        // When the host has no such property, or there is no host at all, the rest
                        // of this field's branches are skipped. The field then gets no control and
                        // no fallback text.
                        if (lis_Vm == null) { continue; }
                        var valFromVm = lis_Vm.GetValue(GMInstance);
                        if (lis_Vm != null)
                        {
                            QuaberexLabeledComboBox lc = new QuaberexLabeledComboBox()
                            {
                                BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_COMBO"),
                                ItemsSource = prop_attr.SearchIsVisible == Visibility.Collapsed ? valFromVm : null,
                                ItemsSourceLazy = prop_attr.SearchIsVisible == Visibility.Collapsed ? null : valFromVm,
                                BizSelectedValuePath = prop_attr.ComboSelectedPath,
                                Biz_DisplayMemberPath = prop_attr.ComboDisplayMemberPath,
                                Biz_LabelWidth = 200,
                                Biz_NeedAddItem = prop_attr.ComboCannotBeAdded ? Visibility.Collapsed : Visibility.Visible,
                                Biz_ComboEditable = false,
                                IsEnabled = prop_attr.IsEnabled,
                                Biz_SearchBoxVisibility=prop_attr.SearchIsVisible
                            };
                            lc.SetBinding(QuaberexLabeledComboBox.BizSelectedValueProperty, new Binding
                            {
                                Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                                Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                            });
                            lc.SetBinding(QuaberexLabeledComboBox.Biz_IsRequiredProperty, new Binding
                            {
                                Converter = new PropertyFailedValidationConverter(),
                                ConverterParameter = prop_attr.PropertyInfo.Name
                            });
                            lc.SetResourceReference(QuaberexLabeledComboBox.LabelContentProperty, prop_attr.TranslationTag);
                            lc.BizFromButtonClick += El_BizFromButtonClick;
                            CONTROLS.Children.Add(lc);
                            isItNormal = true;
                        }
                    }

                    ////////////////////MULTI ITEMSSOURCE//////////////////////// 
                    if (prop_attr.MultiItemsSource != "")
                    {
                        dynamic lis_Vm = gmProperties.FirstOrDefault(p => p.Name == prop_attr.MultiItemsSource);
                        var valFromVm = lis_Vm?.GetValue(GMInstance);
                        if (lis_Vm != null)
                        {
                            QuaberexLabeledMultiChoice lc = new QuaberexLabeledMultiChoice()
                            {
                                BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_COMBO"),
                                BizSelectedValuePath = prop_attr.MultiSelectedPath,
                                Biz_DisplayMemberPath = prop_attr.MultiDisplayMemberPath,
                                Biz_LabelWidth = 200
                            };
                            // SelectedIds carries the chosen values to and from the property.
                            lc.SetBinding(QuaberexLabeledMultiChoice.SelectedIdsProperty, new Binding
                            {
                                Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                                Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                            });
                            lc.SetBinding(QuaberexLabeledMultiChoice.Biz_IsRequiredProperty, new Binding
                            {
                                Converter = new PropertyFailedValidationConverter(),
                                ConverterParameter = prop_attr.PropertyInfo.Name
                            });
                            lc.SetResourceReference(QuaberexLabeledMultiChoice.LabelContentProperty, prop_attr.TranslationTag);
                            // The list is assigned after the bindings as a plain value, not
                            // through a binding. If the host later replaces its list, this control
                            // does not see the new one.
                            lc.ItemsSource = valFromVm;
                            lc.BizFromButtonClick += El_BizFromButtonClick;
                            CONTROLS.Children.Add(lc);
                        }
                        isItNormal = true;
                    }

                    //////////////////DECIMAL//////////////////////// 
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Decimal"))
                    {
                        if (prop_attr.ComboItemsSource == "")
                        {
                            QuaberexLabeledNumericUpDown labint = new QuaberexLabeledNumericUpDown()
                            {
                                Biz_FormatString = "N5",
                                BizIcon = TryFindResource(prop_attr.IconString) ?? TryFindResource("ICON_MODEL"),
                                Biz_LabelWidth = 200,
                                IsEnabled = prop_attr.IsEnabled
                            };

                            CONTROLS.Children.Add(labint);
                            labint.SetBinding(QuaberexLabeledNumericUpDown.BizValueProperty, new Binding
                            {
                                Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                                Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                            });
                            labint.SetResourceReference(QuaberexLabeledNumericUpDown.LabelContentProperty, prop_attr.TranslationTag);
                        }
                        isItNormal = true;
                    }
                    /////////////LIST ONLY///////////
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("`1[GarlaNix.QuaberexMoney]"))
                    {
                        QuaberexUltraGrid grid = new QuaberexUltraGrid()
                        {
                            Margin = new Thickness(25, 0, 0, 0),
                            RowHeight = 25,
                            Foreground = new SolidColorBrush(Colors.Black),
                            IsEnabled = prop_attr.IsEnabled,
                            AutoGenerateColumns = true,
                            BizAutoGenerateHeader=true,
                            IsReadOnly=false
                        };
                        grid.SetBinding(QuaberexUltraGrid.ItemsSourceProperty, new Binding
                        {
                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                        grid.SetResourceReference(QuaberexUltraGrid.TitleProperty, prop_attr.TranslationTag);
                       
                        CONTROLS.Children.Add(grid);
                        isItNormal = true;
                        // continue skips the later list branches, which would otherwise add a
                        // ListView for a List of QuaberexMoney as well, and also skips the grid
                        // and fallback checks.
                        continue;
                    }
                    // A list of XMLLangString from either namespace gets the language grid.
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("`1[RFCommon.XMLLangString]") |
                    prop_attr.PropertyInfo.PropertyType.ToString().Contains("`1[GarlaNix.XMLLangString]"))
                    {
                        QuaberexLangDataGrid grid = new QuaberexLangDataGrid()
                        {
                            Margin = new Thickness(0, 0, 0, 0),
                            Foreground = new SolidColorBrush(Colors.Black),
                            Biz_LabelWidth = 200,
                            Biz_ItemsSource = prop_attr.PropertyInfo.GetValue(_current_item) != null ? (prop_attr.PropertyInfo.GetValue(_current_item) as List<XMLLangString>) : "".Quaberex_XMLToListFromStringApp(),

                            BizIconColumnVisibility = prop_attr.UseIconColumnForEachLanguage ? Visibility.Visible : Visibility.Collapsed,
                            BizIconInfoColumnVisibility = prop_attr.UseIconTextColumnForEachLanguage ? Visibility.Visible : Visibility.Collapsed,
                            IsEnabled = prop_attr.IsEnabled
                        };
                        // ItemsSource is bound too, so the grid follows the property after this
                        // initial fill.
                        grid.SetBinding(QuaberexLangDataGrid.ItemsSourceProperty, new Binding
                        {

                            Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                            Mode = prop_attr.PropertyInfo.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        });
                        grid.SetResourceReference(QuaberexLangDataGrid.LabelContentProperty, prop_attr.TranslationTag);
                        CONTROLS.Children.Add(grid);
                        isItNormal = true;
                    }
                    else
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("List`"))
                    {
                        TextBlock tx1 = new TextBlock() { Margin = new Thickness(50, 0, 0, 0) };
                        tx1.SetResourceReference(TextBlock.TextProperty, prop_attr.TranslationTag);
                        CONTROLS.Children.Add(tx1);

                        // This ListView is fed once with the current list and is not bound. If the
                        // property is later given a new list, the view keeps showing the old one.
                        // The cast throws InvalidCastException for a value that is not an IList,
                        // and a null value gives an empty view.
                        var grid = new ListView()
                        {
                            Margin = new Thickness(50, 0, 0, 0),
                            Foreground = new SolidColorBrush(Colors.Gray),
                            ItemsSource = (System.Collections.IList)prop_attr.PropertyInfo.GetValue(_current_item)

                        };
                        CONTROLS.Children.Add(grid);
                        isItNormal = true;
                    }
                    else
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("ObservableCollection"))
                    {
                        TextBlock tx1 = new TextBlock() { Margin = new Thickness(50, 0, 0, 0) };
                        tx1.SetResourceReference(TextBlock.TextProperty, prop_attr.TranslationTag);
                        CONTROLS.Children.Add(tx1);

                        var grid = new ListView()
                        {
                            Margin = new Thickness(50, 0, 0, 0),
                            BorderBrush = new SolidColorBrush(Colors.White),
                            Foreground = new SolidColorBrush(Colors.Gray),
                            ItemsSource = (System.Collections.IList)prop_attr.PropertyInfo.GetValue(_current_item)

                        };
                        CONTROLS.Children.Add(grid);
                        isItNormal = true;
                    }

                    /////////////DATAGRID ONLY///////////
                    if (prop_attr.DisplayAsGrid == true)
                    {
                        DataGrid grid = new DataGrid()
                        {
                            Margin = new Thickness(25, 0, 0, 0),
                            Foreground = new SolidColorBrush(Colors.Black),
                            Width = 450,
                            ItemsSource = prop_attr.PropertyInfo.GetValue(_current_item) as IEnumerable<object>,
                            AutoGenerateColumns = false,
                            IsEnabled = prop_attr.IsEnabled
                        };
                        //Tworzenie kolumn na podstawie prop_attr.DisplayAsGridColumn
                        foreach (var arr_grid_column in prop_attr.DisplayAsGridColumns.Split(','))
                        {
                            DataGridTextColumn okolumna = new DataGridTextColumn();
                            okolumna.Header = arr_grid_column;
                            okolumna.Binding = new Binding(arr_grid_column);
                            grid.Columns.Add(okolumna);
                        }


                        CONTROLS.Children.Add(grid);
                        isItNormal = true;
                    }
                    // No branch claimed the field, so a TextBlock shows its translation and type
                    // name. A double property, for example, shows its translation followed by "=>
                    // System.Double".
                    if (!isItNormal)
                    {
                        CONTROLS.Children.Add(new TextBlock { Text = $"{prop_attr.Translation} => {prop_attr.PropertyInfo.PropertyType.ToString()}", Foreground = new SolidColorBrush(Colors.Black) });
                    }
                }
                // Display-only values are checked regardless of Show and HaveRightToSee. Only
                // numeric and string types are shown, as text read once when the form is built, so
                // later changes to the property do not update it.
                if (prop_attr.ShowButNotSave)
                {
                    if (prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Int") |
                    prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Byte") |
                    prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.Decimal") |
                    prop_attr.PropertyInfo.PropertyType.ToString().Contains("System.String"))
                    {
                        QuaberexLabeledInfo inf = new QuaberexLabeledInfo()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Biz_LabelWidth = 200,
                            Biz_TextBoxText = prop_attr.PropertyInfo.GetValue(_current_item)?.ToString() ?? ""
                        };
                        inf.SetResourceReference(QuaberexLabeledInfo.LabelContentProperty, prop_attr.TranslationTag);

                        CONTROLS.Children.Add(inf);
                    }
                }
                /////////////////////PRIMARY KEY///////////////////// 
                if (prop_attr.IsPrimaryKey)
                {
                    // TwoWay, so an ID set on EDITMODE flows back into the item's key property.
                    EDITMODE.SetBinding(QuaberexEditOrNewMode.IDProperty, new Binding
                    {
                        Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    });
                    // IsNew is derived from the same key value through NumberToBooleanConverter
                    // with the "Reverse" parameter.
                    EDITMODE.SetBinding(QuaberexEditOrNewMode.IsNewProperty, new Binding
                    {
                        Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new NumberToBooleanConverter(),
                        ConverterParameter = "Reverse"
                    });
                    // NameInSql is used when present. For example, property Id with NameInSql
                    // "ITEM_ID" gives ITEM_ID.
                    _PrimaryKeyName = prop_attr.NameInSql == null ? prop_attr.PropertyInfo.Name : prop_attr.NameInSql;
                }
                // | binds tighter than &&, so this reads as (IsIcon | IsImage) && the type, such as
                // System.Byte[], contains "Byte".
                if (prop_attr.IsIcon | prop_attr.IsImage
                    && prop_attr.PropertyInfo.PropertyType.ToString().Contains("Byte"))
                {
                    // Picks the editor height. A positive HeightPixels is used as given, so 150
                    // gives 150. Otherwise images get 300 and icons get 100.
                    int height = 100;
                    if (prop_attr.HeightPixels > 0)
                    {
                        height = prop_attr.HeightPixels;
                    }
                    else
                    {
                        height = prop_attr.IsImage ? 300 : 100;
                    }
                    // Wraps the raw bytes in a CLASS_IMAGE_EDITABLE, which the editor binds to
                    // through JoinImage.
                    CLASS_IMAGE_EDITABLE imgedtit1 = new CLASS_IMAGE_EDITABLE
                    {
                        SizeInPixels = height,
                        Title = prop_attr.Translation,
                        ShowOrdinalNo = false,
                        AutoChangeColor = prop_attr.AutoChangeColor,
                        ImageBin = prop_attr.PropertyInfo.GetValue(_current_item) as byte[],
                        Tag = prop_attr.GetType().Name
                    };
                    QuaberexImageEditable imgcont = new QuaberexImageEditable()
                    {
                        Width = 220,
                        DataContext = imgedtit1,
                        Tag = prop_attr.GetType().Name
                    };
                    imgcont.SetResourceReference(QuaberexImageEditable.BizTitLeProperty, prop_attr.TranslationTag);
                    JoinImage(imgcont);
                    // The field keeps what the editor stores.
                    if (prop_attr.PropertyInfo.PropertyType == typeof(byte[]))
                        imgedtit1.PropertyChanged += (s, ev) => { if (ev.PropertyName == "ImageBin") prop_attr.PropertyInfo.SetValue(_current_item, imgedtit1.ImageBin); };
                    CONTROLS_IMAGES.Children.Add(imgcont);
                    // A second, read-only preview bound directly to the property.
                    Image img = new Image()
                    {
                        Height = 100,
                        Width = 100,
                        Stretch = Stretch.Uniform,
                    };
                    img.SetBinding(Image.SourceProperty, new Binding
                    {
                        Path = new PropertyPath(prop_attr.PropertyInfo.Name),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    });
                    CONTROLS_IMAGES.Children.Add(img);
                }
                // A property that already holds a CLASS_IMAGE_EDITABLE becomes the editor's
                // DataContext directly, so the editor writes into that object.
                if (prop_attr.IsIcon | prop_attr.IsImage && prop_attr.PropertyInfo.PropertyType.ToString().Contains("CLASS_IMAGE_EDITABLE"))
                {
                    int height = 100;
                    if (prop_attr.HeightPixels > 0)
                    {
                        height = prop_attr.HeightPixels;
                    }
                    else
                    {
                        height = prop_attr.IsImage ? 300 : 100;
                    }
                    QuaberexImageEditable imgcont = new QuaberexImageEditable()
                    {
                        Height = 80,

                        DataContext =
                        _current_item.GetType().GetProperty(prop_attr.PropertyInfo.Name)
                        .GetValue(_current_item)
                    };
                    JoinImage(imgcont);

                    CONTROLS_IMAGES.Children.Add(imgcont);
                }
            }
        }
        #endregion

        /// <summary>
        /// The editor shows and stores its picture through its BizImageSource and BizImageInBytes;
        /// both are joined to its CLASS_IMAGE_EDITABLE DataContext, whose ImageBin is saved.
        /// </summary>
        private static void JoinImage(QuaberexImageEditable editor)
        {
            // Both bindings are TwoWay, so edits in the editor flow back into the wrapper. For
            // byte[] fields, the ImageBin change is then copied into the item by the handler set
            // up in FILL_CONTROLS.
            editor.SetBinding(QuaberexImageEditable.BizImageSourceProperty, new Binding("ImageBinSource") { Mode = BindingMode.TwoWay });
            editor.SetBinding(QuaberexImageEditable.BizImageInBytesProperty, new Binding("ImageBin") { Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// Returns true for the eleven numeric type codes; Char, Boolean, String and the rest give
        /// false. Type.GetTypeCode reports an enum's underlying type, so a value of an int-based
        /// enum returns true. A null argument throws NullReferenceException at GetType.
        /// </summary>
        public static bool IsNumericType(object o)
        {
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// *******************************
        /// handles sample buttons for users
        /// *******************************
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Samplebutton_Click(object sender, RoutedEventArgs e)
        {
            // Each sample button carries a SampleInjection in its Tag, naming the target text box
            // and the text to put in it. A sender or Tag of another type makes the as casts yield
            // null, and the next member access throws.
            var ssender = sender as Button;
            var data = ssender.Tag as SampleInjection;
            var lb = data.Control as QuaberexLabelTextBox;
            lb.Biz_TextBoxText = data.SampleString;
        }

        private void El_BizEditClicked(object sender, RoutedEventArgs e)
        {
            QuaberexImageEditable quaberexImg = ((QuaberexImageEditable)sender);
            // Only a BitmapSource is converted. The as cast yields null for any other kind of
            // image source.
            var imgsrc = quaberexImg.BizImageSource as BitmapSource;
            // Stores the picture's bytes back on the editor, and the editor's TwoWay ImageBin
            // binding passes them on.
            quaberexImg.BizImageInBytes = imgsrc.BitmapSource_to_ByteArray();
        }

        private void El_BizFromButtonClick(object sender, RoutedEventArgs e)
        {
            // The call is dynamic, so GLOBAL_FORM_FILL is resolved at run time on the hosting
            // window. A window without that method throws RuntimeBinderException.
            dynamic MW = QuaberexVisualHelper.FindParent<Window>(this);
            MW.GLOBAL_FORM_FILL(sender, e);
        }
        private void BizNavigator_BizBACK_Clicked(object sender, RoutedEventArgs e)
        {
            // Closes the form by removing it from its nearest parent Grid.
            Grid _GRID = QuaberexVisualHelper.FindParent<Grid>(this);
            _GRID.Children.Remove(this);
            if (_GRID.Children.Count == 0)
            {
                // NaN is WPF's automatic width, so an emptied Grid sizes itself to its content
                // instead of keeping a fixed width.
                _GRID.Width = double.NaN;
            }
        }

        private void BizNavigator_BizSAVE_Clicked(object sender, RoutedEventArgs e)
        {
            // Raised before IsValid is read, so a handler can still change IsValid or
            // ValidationText for this save.
            OnMainSaveStart?.Invoke(this, _current_item);
            if (IsValid)
            {
                // Captured before saving, because the save may switch EDITMODE to edit mode.
                _IsNew = EDITMODE.IsNew;
                // The diff is stored on NAVFillForm, where the log handler reads it.
                NAVFillForm.ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances(originalInstance, _current_item);
                // An empty string means success. Any other text is the error shown to the user.
                err = QuaberexServerActions.SaveOrUpdateOneItemOfAClass(this._current_item, GMInstance, _parentControl, EDITMODE, false);
                if (err == "")
                {
                    // The log carries the saved row's ID, which an insert has just given.
                    NAVFillForm.BizEntityID = EDITMODE.ID;
                    // The confirmation text comes from the C_SAVED resource.
                    string _text = TryFindResource("C_SAVED") as string;
                    MessageBox.Show(_text);
                    MainSaveCompleted?.Invoke(this, _current_item);
                }
                else
                {
                    MessageBox.Show(err);
                }
            }
            else
            {
                MessageBox.Show(ValidationText);
            }
        }

        /// <summary>
        /// Result of the last save: empty on success, otherwise the error text.
        /// </summary>
        private string err = "";
        /// <summary>
        /// Asks the hosting window, through dynamic calls, to redraw its grids for location and
        /// party classes. The class is matched with Contains on the full type name, and a window
        /// without those grids throws at run time.
        /// </summary>
        private void RefreshDataGrids()
        {
            dynamic MW = QuaberexVisualHelper.FindParent<Window>(this);
            if (_current_item.GetType().ToString().Contains("DATA_LOCATION_CLASS"))
            {
                MW.DG_LOCATIONS.Items.Refresh();
            }
            // Party objects appear in both the customer grid and the supplier grid, so both are
            // refreshed.
            if (_current_item.GetType().ToString().Contains("CLASS_PARTY"))
            {
                MW.DG_CUSTOMERS.Items.Refresh();
                MW.DG_SUPPLIERS.Items.Refresh();
            }
        }
        #region other_buttons
        /// <summary>
        /// Closes the form the same way as the back button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Grid _GRID = QuaberexVisualHelper.FindParent<Grid>(this);
            _GRID.Children.Remove(this);
            if (_GRID.Children.Count == 0)
            {
                _GRID.Width = double.NaN;
            }
        }
        private void NAVFillForm_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            // The database name comes from the host's _DB_ property.
            var gmdb = GMInstance.GetType().GetProperty("_DB_").GetValue(GMInstance);
            DisplayClassAsAttribute[] attr = (DisplayClassAsAttribute[])_current_item.GetType().GetCustomAttributes(typeof(DisplayClassAsAttribute), false);
            // These fallback texts are used when the class has no DisplayClassAs attribute.
            string classSQLTable = (attr.Length > 0 ? attr[0].SqlTable : "noSqlTableFound");
            string classVMTable = (attr.Length > 0 ? attr[0].VmTable : "noVmTableFound");
            // A row that was never saved has nothing to delete, so nothing happens and no message
            // is shown.
            if (!EDITMODE.IsNew)
            {
                // Soft delete: the row stays and its Deleted column is set to 1. For example,
                // database Db, table Items, key column ID and ID 7 give UPDATE [Db].[dbo].[Items]
                // SET Deleted = 1 WHERE ID=7;.
                QuaberexServerActions.TSQL_NONQUERY
                ($@"UPDATE [{gmdb}].[dbo].[{classSQLTable}]
                                 SET Deleted = 1
                                 WHERE {_PrimaryKeyName}={EDITMODE.ID};");

                var gmProperties = GMInstance.GetType().GetProperties();
                try
                {
                    // Removes the object from the host collection named by VmTable, treated first
                    // as an IList. IList.Remove finds the entry by Equals.
                    if (classVMTable != "noVmTableFound")
                    {
                        var gmStoreCollection = gmProperties.First(p => p.Name == classVMTable);
                        var gmIList = gmStoreCollection.GetValue(GMInstance);
                        var gmIListConverted = (IList)gmIList;
                        gmIListConverted.Remove(_current_item);
                        // The same collection object is written back through the host's property
                        // setter.
                        gmStoreCollection.SetValue(GMInstance, gmIListConverted);
                    }
                }
                catch (Exception e1)
                {
                    // When the IList attempt throws, for example on an invalid cast, this retries
                    // with a dictionary keyed by the ID. A missing host property makes First throw
                    // in both attempts, and every failure here is swallowed.
                    try
                    {
                        if (classVMTable != "noVmTableFound")
                        {
                            var gmStoreCollection = gmProperties.First(p => p.Name == classVMTable);
                            var gmIList = gmStoreCollection.GetValue(GMInstance);
                            var gmIListConverted = (IDictionary)gmIList;
                            gmIListConverted.Remove(EDITMODE.ID);
                            gmStoreCollection.SetValue(GMInstance, gmIListConverted);
                        }
                    }
                    catch (Exception) { }
                }

                // The deleted message appears once the SQL call has returned, whether or not the
                // in-memory removal worked.
                MessageBox.Show(this.TryFindResource("MS_OK_DELETED") as string);

            }
        }



        #endregion

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A further mouse press clears EDITMODE's just-saved flag. The check skips the write
            // when the flag is already false.
            if (EDITMODE.IsJustNowSaved)
            {
                EDITMODE.IsJustNowSaved = false;
            }
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Same clearing of the just-saved flag on a key press.
            if (EDITMODE.IsJustNowSaved)
            {
                EDITMODE.IsJustNowSaved = false;
            }
        }

        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ;
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same clearing of the just-saved flag on release of the left mouse button.
            if (EDITMODE.IsJustNowSaved)
            {
                EDITMODE.IsJustNowSaved = false;
            }
        }
    }
}
