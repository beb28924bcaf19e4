/*
 * Backs a WPF user control that shows whether a record is new or being edited, whether it was just
 * saved, and a title, each as a bindable dependency property. Setting ID derives IsNew, and
 * setting IsJustNowSaved derives two opposite Visibility values. These derivations run only in the
 * CLR setters, because a binding or XAML assignment writes the dependency property directly and
 * leaves IsNew and the visibilities unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarlaNix;
/// <summary>
/// QuaberexEditOrNewMode.xaml에 대한 상호 작용 논리
/// </summary>
public partial class QuaberexEditOrNewMode : UserControl
{
    public QuaberexEditOrNewMode() {
        InitializeComponent();
    }
    /// <summary>
    /// With no default metadata, IsNew reads false until ID is assigned through its setter, even
    /// though ID starts at 0.
    /// </summary>
    public static readonly DependencyProperty IsNewProperty =
                    DependencyProperty.Register("IsNew",
                            typeof(bool), typeof(QuaberexEditOrNewMode));
    public bool IsNew
    {
        get { return (bool)GetValue(IsNewProperty); }
        set { SetValue(IsNewProperty, value); }
    }
    /// <summary>
    /// Registered under the name IsJustNowSaved, which is the name bindings must use; it differs
    /// from this field's name.
    /// </summary>
    public static readonly DependencyProperty IsSavedJustNowProperty =
                    DependencyProperty.Register("IsJustNowSaved",
                            typeof(bool), typeof(QuaberexEditOrNewMode));
    public bool IsJustNowSaved
    {
        get { return (bool)GetValue(IsSavedJustNowProperty); }
        set
        {
            SetValue(IsSavedJustNowProperty, value);
            // True gives Visible here and Collapsed for the opposite property, and false swaps
            // them, which matches the registered defaults of Collapsed and Visible.
            IsJustNowSavedVisibility = value ? Visibility.Visible : Visibility.Collapsed;
            IsNOTJustNowSavedVisibility = value ? Visibility.Collapsed : Visibility.Visible;
        }
    }
    public static readonly DependencyProperty IsJustNowSavedVisibilityProperty =
                    DependencyProperty.Register("IsJustNowSavedVisibility",
                            typeof(Visibility), typeof(QuaberexEditOrNewMode)
                           , new PropertyMetadata(Visibility.Collapsed));
    public Visibility IsJustNowSavedVisibility
    {
        get { return (Visibility)GetValue(IsJustNowSavedVisibilityProperty); }
        set { SetValue(IsJustNowSavedVisibilityProperty, value); }
    }
    public static readonly DependencyProperty IsNOTJustNowSavedVisibilityProperty =
                    DependencyProperty.Register("IsNOTJustNowSavedVisibility",
                            typeof(Visibility), typeof(QuaberexEditOrNewMode)
                            , new PropertyMetadata(Visibility.Visible));
    public Visibility IsNOTJustNowSavedVisibility
    {
        get { return (Visibility)GetValue(IsNOTJustNowSavedVisibilityProperty); }
        set { SetValue(IsNOTJustNowSavedVisibilityProperty, value); }
    }
    public static readonly DependencyProperty IDProperty =
                    DependencyProperty.Register("ID",
                            typeof(int), typeof(QuaberexEditOrNewMode));
    public int ID
    {
        get { return (int)GetValue(IDProperty); }
        set 
        { 
            SetValue(IDProperty, value);
            // Any positive ID marks an existing record, so ID 5 sets IsNew to false, while 0 or a
            // negative value sets it to true.
            if (value > 0)
            {
                IsNew = false;
            }
            else IsNew = true;
        }
    }
    /// <summary>
    /// Shows the placeholder "..." until a title is assigned.
    /// </summary>
    public static readonly DependencyProperty BizTitleProperty =
                DependencyProperty.Register("BizTitle",
                        typeof(string), typeof(QuaberexEditOrNewMode)
                        , new PropertyMetadata("..."));
    public string BizTitle
    {
        get { return (string)GetValue(BizTitleProperty); }
        set { SetValue(BizTitleProperty, value); }
    }



}
