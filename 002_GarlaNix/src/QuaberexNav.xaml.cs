/*
 * Acts as a toolbar control that turns clicks on named buttons into bubbling routed events, and
 * holds dependency properties that let a host show, hide, enable or label those buttons. One click
 * handler, BTN_BACK_Click, reads the clicked Button's or ToggleButton's Name and calls the
 * matching protected Raise method, which raises one of the static RoutedEvent fields from this
 * control. Each public Biz..._Clicked event only forwards subscriptions to AddHandler and
 * RemoveHandler for that same routed event, so code subscribing on the control and ancestors
 * handling the bubbled event by its registered name receive the same raise. The dependency
 * properties carry no logic; they are state a host sets or binds, and back, save, clean and delete
 * start Visible while the other buttons start Collapsed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarlaNix
{
    /// <summary>
    /// Interaction logic for QuaberexNav.xaml
    /// </summary>
    public partial class QuaberexNav : UserControl
    {
        object mw = Application.Current.MainWindow;

        /// <summary>
        /// Builds the control from its markup; named elements declared there exist only after
        /// InitializeComponent returns, so nothing that touches them may run before it.
        /// </summary>
        public QuaberexNav()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has no delegate field of its own: subscriptions are stored in this element's
        /// routed-handler store for __SERIALClickEvent, so there is nothing to null-check before
        /// raising and a handler attached here runs when SerialClick passes through this control.
        /// </summary>
        public event RoutedEventHandler BizSERIAL_Clicked
        {
            // Adding the same delegate twice registers it twice, so it runs twice per raise;
            // RemoveHandler removes one registration at a time.
            add { AddHandler(__SERIALClickEvent, value); }
            remove { RemoveHandler(__SERIALClickEvent, value); }
        }


        /// <summary>
        /// Same forwarding pattern as BizSERIAL_Clicked, bound to __TASKClickEvent, which BTN_TASK
        /// clicks raise.
        /// </summary>
        public event RoutedEventHandler BizTASK_Clicked
        {
            add { AddHandler(__TASKClickEvent, value); }
            remove { RemoveHandler(__TASKClickEvent, value); }
        }
        /// <summary>
        /// Creates the args with no Source; RaiseEvent fills Source with this control, so listeners
        /// see the toolbar rather than the inner button as the origin of SerialClick.
        /// </summary>
        protected virtual void RaiseSERIALClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__SERIALClickEvent);
            RaiseEvent(newEventArgs);
        }
        /// <summary>
        /// Being protected virtual, a subclass can override this to act before, after or instead of
        /// raising TaskClick, and BTN_BACK_Click reaches the override through the virtual call.
        /// </summary>
        protected virtual void RaiseTASKClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__TASKClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __BACKClickEvent; because the event bubbles, an ancestor that handles it and
        /// sets Handled stops it from reaching handlers further up the tree.
        /// </summary>
        public event RoutedEventHandler BizBACK_Clicked
        {
            add { AddHandler(__BACKClickEvent, value); }
            remove { RemoveHandler(__BACKClickEvent, value); }
        }

        //To Raise Custom Click event
        protected virtual void RaiseClickEvent()
        {
            // Raises BackClick, the event behind BizBACK_Clicked; BTN_BACK_Click calls this only
            // for the Button named BTN_BACK.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__BACKClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __SAVEClickEvent, raised by RaiseSAVEClickEvent when BTN_SAVE is clicked.
        /// </summary>
        public event RoutedEventHandler BizSAVE_Clicked
        {
            add { AddHandler(__SAVEClickEvent, value); }
            remove { RemoveHandler(__SAVEClickEvent, value); }
        }

        /// <summary>
        /// The two payment events use separate routed events, so a host can subscribe to one
        /// without seeing the other.
        /// </summary>
        public event RoutedEventHandler BizGET_PAYMENT_Clicked
        {
            add { AddHandler(__GET_PAYMENTClickEvent, value); }
            remove { RemoveHandler(__GET_PAYMENTClickEvent, value); }
        }

        public event RoutedEventHandler BizMAKE_PAYMENT_Clicked
        {
            add { AddHandler(__MAKE_PAYMENTClickEvent, value); }
            remove { RemoveHandler(__MAKE_PAYMENTClickEvent, value); }
        }

        protected virtual async void RaiseSAVEClickEvent()
        {
            // The method is marked async but contains no await, so RaiseEvent and every handler
            // run synchronously before it returns; an exception thrown by a handler is not
            // returned to the caller but rethrown on the captured synchronization context.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__SAVEClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __CLEANClickEvent; the clean button starts Visible, so this event can fire
        /// without the host opting the button in.
        /// </summary>
        public event RoutedEventHandler BizCLEAN_Clicked
        {
            add { AddHandler(__CLEANClickEvent, value); }
            remove { RemoveHandler(__CLEANClickEvent, value); }
        }

        protected virtual void RaiseCLEANClickEvent()
        {
            // Raises CleanClick for clicks on the Button named BTN_CLEAN.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__CLEANClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __COPYClickEvent; the copy button starts Collapsed, so this fires only after
        /// a host makes Biz_COPY_IsVisible Visible.
        /// </summary>
        public event RoutedEventHandler BizCOPY_Clicked
        {
            add { AddHandler(__COPYClickEvent, value); }
            remove { RemoveHandler(__COPYClickEvent, value); }
        }

        protected virtual void RaiseCOPYClickEvent()
        {
            // Raises CopyClick for clicks on the Button named BTN_COPY.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__COPYClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __EDITClickEvent; like copy, the edit button starts Collapsed.
        /// </summary>
        public event RoutedEventHandler BizEDIT_Clicked
        {
            add { AddHandler(__EDITClickEvent, value); }
            remove { RemoveHandler(__EDITClickEvent, value); }
        }

        protected virtual void RaiseEDITClickEvent()
        {
            // Raises EditClick for clicks on the Button named BTN_EDIT.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__EDITClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __DELETEClickEvent, which RaiseClearClickEvent raises.
        /// </summary>
        public event RoutedEventHandler BizDELETE_Clicked
        {
            add { AddHandler(__DELETEClickEvent, value); }
            remove { RemoveHandler(__DELETEClickEvent, value); }
        }

        protected virtual void RaiseClearClickEvent()
        {
            // Despite the method name, this raises DeleteClick, the event behind
            // BizDELETE_Clicked; BTN_BACK_Click calls it for BTN_DELETE.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__DELETEClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Forwards to __PRINTClickEvent; BTN_BACK_Click raises this only when the sender is a
        /// ToggleButton named BTN_PRINT.
        /// </summary>
        public event RoutedEventHandler BizPRINT_Clicked
        {
            add { AddHandler(__PRINTClickEvent, value); }
            remove { RemoveHandler(__PRINTClickEvent, value); }
        }
        public event RoutedEventHandler BizARCHIVE_Clicked
        {
            add { AddHandler(__ARCHIVEClickEvent, value); }
            remove { RemoveHandler(__ARCHIVEClickEvent, value); }
        }
        /// <summary>
        /// Forwards to __ECR_PRINTClickEvent; like print, it is raised only from a ToggleButton,
        /// here one named BTN_ECR_PRINT.
        /// </summary>
        public event RoutedEventHandler BizECR_PRINT_Clicked
        {
            add { AddHandler(__ECR_PRINTClickEvent, value); }
            remove { RemoveHandler(__ECR_PRINTClickEvent, value); }
        }
        public event RoutedEventHandler BizWARRANTY_Clicked
        {
            add { AddHandler(__WARRANTYClickEvent, value); }
            remove { RemoveHandler(__WARRANTYClickEvent, value); }
        }

        public event RoutedEventHandler BizATTACH_Clicked
        {
            add { AddHandler(__ATTACHClickEvent, value); }
            remove { RemoveHandler(__ATTACHClickEvent, value); }
        }

        /// <summary>
        /// Forwards to __CUSTOM1ClickEvent; the caption and icon for this button come from
        /// Biz_CUSTOM1_TEXT and Biz_CUSTOM1_ICON.
        /// </summary>
        public event RoutedEventHandler BizCUSTOM1_Clicked
        {
            add { AddHandler(__CUSTOM1ClickEvent, value); }
            remove { RemoveHandler(__CUSTOM1ClickEvent, value); }
        }


        public event RoutedEventHandler BizCONVERT_Clicked
        {
            add { AddHandler(__CONVERTClickEvent, value); }
            remove { RemoveHandler(__CONVERTClickEvent, value); }
        }


        /// <summary>
        /// Import and export have separate routed events, raised by buttons named BTN_XL_IMPORT and
        /// BTN_XL_EXPORT; the event names differ from those button names by an underscore.
        /// </summary>
        public event RoutedEventHandler BizXLIMPORT_Clicked
        {
            add { AddHandler(__XLIMPORTClickEvent, value); }
            remove { RemoveHandler(__XLIMPORTClickEvent, value); }
        }


        public event RoutedEventHandler BizXLEXPORT_Clicked
        {
            add { AddHandler(__XLEXPORTClickEvent, value); }
            remove { RemoveHandler(__XLEXPORTClickEvent, value); }
        }

        protected virtual void RaisePRINTClickEvent()
        {
            // Raises PrintClick; it runs inside the toggle button's Click, after the button has
            // already flipped its checked state.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__PRINTClickEvent);
            RaiseEvent(newEventArgs);
        }
        protected virtual void RaiseARCHIVEClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__ARCHIVEClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseECR_PRINTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__ECR_PRINTClickEvent);
            // Raises ECRPrintClick, reached only through the ToggleButton branch of
            // BTN_BACK_Click.
            RaiseEvent(newEventArgs);
        }
        protected virtual void RaiseGET_PAYMENTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__GET_PAYMENTClickEvent);
            RaiseEvent(newEventArgs);
        }
        protected virtual void RaiseMAKE_PAYMENTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__MAKE_PAYMENTClickEvent);
            RaiseEvent(newEventArgs);
        }
        protected virtual void RaiseWARRANTYClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__WARRANTYClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseATTACHClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__ATTACHClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseCUSTOM1ClickEvent()
        {
            // Raises CUSTOM1Click; the event carries no data, so handlers must read the host's own
            // state to know what the custom action applies to.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__CUSTOM1ClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseCONVERTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__CONVERTClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseXLIMPORTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__XLIMPORTClickEvent);
            RaiseEvent(newEventArgs);
        }
        protected virtual void RaiseXLEXPORTClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(__XLEXPORTClickEvent);
            RaiseEvent(newEventArgs);
        }
        /// <summary>
        /// Serves as the one dispatcher for every toolbar button, not only back: it maps the
        /// sender's Name to a Raise method, then the original Click keeps bubbling because
        /// e.Handled is never set here.
        /// </summary>
        private void BTN_BACK_Click(object sender, RoutedEventArgs e)
        {
            // ToggleButton does not derive from Button, as both derive from ButtonBase, so a
            // toggle button skips this block and can match only the names in the block further
            // down.
            if (sender is Button)
            {
                // Names are compared with string ==, which is ordinal and case-sensitive, so
                // BTN_Back would match nothing; a name that matches no check raises no event.
                if (((Button)sender).Name == "BTN_BACK")
                {
                    RaiseClickEvent();
                }
                // The checks are separate ifs rather than else-if, but since all the names differ,
                // at most one Raise method runs per click.
                if (((Button)sender).Name == "BTN_SAVE")
                {
                    RaiseSAVEClickEvent();
                }

                if (((Button)sender).Name == "BTN_EDIT")
                {
                    RaiseEDITClickEvent();
                }
                if (((Button)sender).Name == "BTN_CLEAN")
                {
                    RaiseCLEANClickEvent();
                }
                if (((Button)sender).Name == "BTN_COPY")
                {
                    RaiseCOPYClickEvent();
                }
                if (((Button)sender).Name == "BTN_DELETE")
                {
                    RaiseClearClickEvent();
                }
                if (((Button)sender).Name == "BTN_ARCHIVE")
                {
                    RaiseARCHIVEClickEvent();
                }
                if (((Button)sender).Name == "BTN_GET_PAYMENT")
                {
                    RaiseGET_PAYMENTClickEvent();
                }
                if (((Button)sender).Name == "BTN_MAKE_PAYMENT")
                {
                    RaiseMAKE_PAYMENTClickEvent();
                }
                if (((Button)sender).Name == "BTN_XL_IMPORT")
                {
                    RaiseXLIMPORTClickEvent();
                }
                if (((Button)sender).Name == "BTN_XL_EXPORT")
                {
                    RaiseXLEXPORTClickEvent();
                }

                // Serial and task are dispatched like the other Button names; whether a click can
                // arrive at all depends on Biz_SERIAL_IsEnabled and Biz_TASK_IsEnabled, both true
                // by default.
                if (((Button)sender).Name == "BTN_SERIAL")
                {
                    RaiseSERIALClickEvent();
                }
                if (((Button)sender).Name == "BTN_TASK")
                {
                    RaiseTASKClickEvent();
                }
                if (((Button)sender).Name == "BTN_WARRANTY")
                {
                    RaiseWARRANTYClickEvent();
                }
                if (((Button)sender).Name == "BTN_ATTACH")
                {
                    RaiseATTACHClickEvent();
                }

                if (((Button)sender).Name == "BTN_CUSTOM1")
                {
                    RaiseCUSTOM1ClickEvent();
                }

                if (((Button)sender).Name == "BTN_CONVERT")
                {
                    RaiseCONVERTClickEvent();
                }
            }


            // Only BTN_ECR_PRINT and BTN_PRINT are handled as toggle buttons; a Button carrying
            // either name, or a ToggleButton with any other name, raises nothing.
            if (sender is System.Windows.Controls.Primitives.ToggleButton)
            {
                if (((System.Windows.Controls.Primitives.ToggleButton)sender).Name == "BTN_ECR_PRINT")
                {
                    RaiseECR_PRINTClickEvent();
                }

                if (((System.Windows.Controls.Primitives.ToggleButton)sender).Name == "BTN_PRINT")
                {
                    RaisePRINTClickEvent();
                }
            }
        }

        /// <summary>
        /// All toolbar events bubble, so any ancestor of the control, such as the host window or
        /// page, can handle them through the CLR events or by name with AddHandler. Each
        /// registration name must be unique for the owner type QuaberexNav. Registering a duplicate
        /// name throws when the type is first initialised.
        /// </summary>
        public static readonly RoutedEvent __BACKClickEvent = EventManager.RegisterRoutedEvent("BackClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        /// <summary>
        /// An ancestor in XAML attaches to this by its registered name, QuaberexNav.SaveClick,
        /// while code on the control uses BizSAVE_Clicked; the C# field name plays no part in that
        /// lookup.
        /// </summary>
        public static readonly RoutedEvent __SAVEClickEvent = EventManager.RegisterRoutedEvent("SaveClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        public static readonly RoutedEvent __CLEANClickEvent = EventManager.RegisterRoutedEvent("CleanClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        public static readonly RoutedEvent __COPYClickEvent = EventManager.RegisterRoutedEvent("CopyClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        public static readonly RoutedEvent __EDITClickEvent = EventManager.RegisterRoutedEvent("EditClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        /// <summary>
        /// Registered as DeleteClick and raised by RaiseClearClickEvent, so searches for a clear
        /// event lead here.
        /// </summary>
        public static readonly RoutedEvent __DELETEClickEvent = EventManager.RegisterRoutedEvent("DeleteClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        public static readonly RoutedEvent __PRINTClickEvent = EventManager.RegisterRoutedEvent("PrintClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        public static readonly RoutedEvent __ARCHIVEClickEvent = EventManager.RegisterRoutedEvent("ArchiveClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        /// <summary>
        /// The registered name is ECRPrintClick, without the underscore in the field name;
        /// AddHandler by name or XAML attachment must use this spelling.
        /// </summary>
        public static readonly RoutedEvent __ECR_PRINTClickEvent = EventManager.RegisterRoutedEvent("ECRPrintClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __GET_PAYMENTClickEvent = EventManager.RegisterRoutedEvent("GetPaymentClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __MAKE_PAYMENTClickEvent = EventManager.RegisterRoutedEvent("MakePaymentClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __WARRANTYClickEvent = EventManager.RegisterRoutedEvent("WarrantyClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __ATTACHClickEvent = EventManager.RegisterRoutedEvent("AttachClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        /// <summary>
        /// Registered in capitals as CUSTOM1Click, unlike the mixed-case names around it, which
        /// matters when attaching by name.
        /// </summary>
        public static readonly RoutedEvent __CUSTOM1ClickEvent = EventManager.RegisterRoutedEvent("CUSTOM1Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __CONVERTClickEvent = EventManager.RegisterRoutedEvent("ConvertClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __XLIMPORTClickEvent = EventManager.RegisterRoutedEvent("XLImportClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __XLEXPORTClickEvent = EventManager.RegisterRoutedEvent("XLExportClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));

        /// <summary>
        /// The serial and task events are registered after the others; since every registration
        /// here is a static initializer, order only decides when each runs during type
        /// initialisation, not how the events behave.
        /// </summary>
        public static readonly RoutedEvent __SERIALClickEvent = EventManager.RegisterRoutedEvent("SerialClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));
        public static readonly RoutedEvent __TASKClickEvent = EventManager.RegisterRoutedEvent("TaskClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QuaberexNav));


        /// <summary>
        /// Carries a Type for whatever hosts or bindings read it; no metadata is given, so it reads
        /// null until set.
        /// </summary>
        public static readonly DependencyProperty BizClassTypeProperty
             = DependencyProperty.Register("BizClassType"
             , typeof(Type), typeof(QuaberexNav));

        /// <summary>
        /// XAML bindings, styles and animations call GetValue and SetValue on the registered
        /// property directly, so logic added to this getter or setter would be skipped for them.
        /// </summary>
        public Type BizClassType
        {
            get { return (Type)GetValue(BizClassTypeProperty); }
            set { SetValue(BizClassTypeProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so it reads 0 until set; SetValue with a value that is not an int
        /// throws rather than converting it.
        /// </summary>
        public static readonly DependencyProperty BizEntityIDProperty
             = DependencyProperty.Register("BizEntityID"
             , typeof(int), typeof(QuaberexNav));
        public int BizEntityID
        {
            get { return (int)GetValue(BizEntityIDProperty); }
            set { SetValue(BizEntityIDProperty, value); }
        }

        /// <summary>
        /// Back, save, clean and delete default to Visible; every other visibility property in this
        /// class defaults to Collapsed, so a host must opt those buttons in.
        /// </summary>
        public static readonly DependencyProperty Biz_BACKVisibilityProperty
             = DependencyProperty.Register("Biz_BACK_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Visible));
        public Visibility Biz_BACK_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_BACKVisibilityProperty);
            }
            set
            {
                SetValue(Biz_BACKVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Visible by default, so the save button shows unless the host collapses it.
        /// </summary>
        public static readonly DependencyProperty Biz_SAVEVisibilityProperty
             = DependencyProperty.Register("Biz_SAVE_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Visible));
        public Visibility Biz_SAVE_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_SAVEVisibilityProperty);
            }
            set
            {
                SetValue(Biz_SAVEVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Holds per-key pairs of an original and a new value; its default is null, so readers must
        /// handle a missing dictionary.
        /// </summary>
        public static readonly DependencyProperty ObjectDifferencesProperty
             = DependencyProperty.Register("ObjectDifferences"
             , typeof(Dictionary<string, (object Original, object New)>), typeof(QuaberexNav));

        /// <summary>
        /// The property system compares the old and new value with Equals, which for this
        /// dictionary is reference equality, so mutating the same instance and assigning it again
        /// raises no change; assign a new dictionary to notify bindings.
        /// </summary>
        public Dictionary<string, (object Original, object New)> ObjectDifferences
        {
            get { return (Dictionary<string, (object Original, object New)>)GetValue(ObjectDifferencesProperty); }
            set { SetValue(ObjectDifferencesProperty, value); }
        }

        /// <summary>
        /// Visible by default, like back, save and delete.
        /// </summary>
        public static readonly DependencyProperty Biz_CLEANVisibilityProperty
             = DependencyProperty.Register("Biz_CLEAN_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Visible));
        public Visibility Biz_CLEAN_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_CLEANVisibilityProperty);
            }
            set
            {
                SetValue(Biz_CLEANVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Collapsed by default; Hidden would keep the button's layout space, while Collapsed gives
        /// it up.
        /// </summary>
        public static readonly DependencyProperty Biz_COPYVisibilityProperty
             = DependencyProperty.Register("Biz_COPY_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_COPY_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_COPYVisibilityProperty);
            }
            set
            {
                SetValue(Biz_COPYVisibilityProperty, value);
            }
        }


        public static readonly DependencyProperty Biz_EDITVisibilityProperty
             = DependencyProperty.Register("Biz_EDIT_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_EDIT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_EDITVisibilityProperty);
            }
            set
            {
                SetValue(Biz_EDITVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Visible by default, so the delete button shows unless the host collapses it.
        /// </summary>
        public static readonly DependencyProperty Biz_DELETEVisibilityProperty
             = DependencyProperty.Register("Biz_DELETE_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Visible));
        public Visibility Biz_DELETE_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_DELETEVisibilityProperty);
            }
            set
            {
                SetValue(Biz_DELETEVisibilityProperty, value);
            }
        }


        /// <summary>
        /// Collapsed by default; this governs the print ToggleButton, the only sender that raises
        /// PrintClick.
        /// </summary>
        public static readonly DependencyProperty Biz_PRINTVisibilityProperty
             = DependencyProperty.Register("Biz_PRINT_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_PRINT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_PRINTVisibilityProperty);
            }
            set
            {
                SetValue(Biz_PRINTVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty Biz_ECR_PRINTVisibilityProperty
             = DependencyProperty.Register("Biz_ECR_PRINT_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_ECR_PRINT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_ECR_PRINTVisibilityProperty);
            }
            set
            {
                SetValue(Biz_ECR_PRINTVisibilityProperty, value);
            }
        }

        public static readonly DependencyProperty Biz_ARCHIVEVisibilityProperty
             = DependencyProperty.Register("Biz_ARCHIVE_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_ARCHIVE_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_ARCHIVEVisibilityProperty);
            }
            set
            {
                SetValue(Biz_ARCHIVEVisibilityProperty, value);
            }
        }

        /// <summary>
        /// The field name ends in _IsVisibleProperty rather than VisibilityProperty, but the
        /// registered name still matches the wrapper, which is what bindings use.
        /// </summary>
        public static readonly DependencyProperty Biz_GET_PAYMENT_IsVisibleProperty
             = DependencyProperty.Register("Biz_GET_PAYMENT_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_GET_PAYMENT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_GET_PAYMENT_IsVisibleProperty);
            }
            set
            {
                SetValue(Biz_GET_PAYMENT_IsVisibleProperty, value);
            }
        }
        public static readonly DependencyProperty Biz_MAKE_PAYMENT_IsVisibleProperty
                  = DependencyProperty.Register("Biz_MAKE_PAYMENT_IsVisible"
                  , typeof(Visibility), typeof(QuaberexNav)
                  , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_MAKE_PAYMENT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_MAKE_PAYMENT_IsVisibleProperty);
            }
            set
            {
                SetValue(Biz_MAKE_PAYMENT_IsVisibleProperty, value);
            }
        }

        public static readonly DependencyProperty Biz_WARRANTYVisibilityProperty
             = DependencyProperty.Register("Biz_WARRANTY_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_WARRANTY_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_WARRANTYVisibilityProperty);
            }
            set
            {
                SetValue(Biz_WARRANTYVisibilityProperty, value);
            }
        }
        public static readonly DependencyProperty Biz_ATTACHVisibilityProperty
             = DependencyProperty.Register("Biz_ATTACH_IsVisible"
             , typeof(Visibility), typeof(QuaberexNav)
             , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_ATTACH_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_ATTACHVisibilityProperty);
            }
            set
            {
                SetValue(Biz_ATTACHVisibilityProperty, value);
            }
        }


        /// <summary>
        /// Collapsed by default, so the custom button stays hidden until a host sets a caption and
        /// makes it visible.
        /// </summary>
        public static readonly DependencyProperty Biz_CUSTOM1VisibilityProperty
            = DependencyProperty.Register("Biz_CUSTOM1_IsVisible"
            , typeof(Visibility), typeof(QuaberexNav)
            , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_CUSTOM1_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_CUSTOM1VisibilityProperty);
            }
            set
            {
                SetValue(Biz_CUSTOM1VisibilityProperty, value);
            }
        }

        /// <summary>
        /// No metadata is given, so the caption is null until set.
        /// </summary>
        public static readonly DependencyProperty Biz_CUSTOM1TextProperty
                      = DependencyProperty.Register("Biz_CUSTOM1_TEXT"
                      , typeof(string), typeof(QuaberexNav));
        public string Biz_CUSTOM1_TEXT
        {
            get
            {
                return ((string)GetValue(Biz_CUSTOM1TextProperty));
            }
            set
            {
                SetValue(Biz_CUSTOM1TextProperty, value);
            }
        }

        /// <summary>
        /// Typed as object, so it accepts any value, whether an image, a geometry or other content,
        /// and the property system does no type check on it.
        /// </summary>
        public static readonly DependencyProperty Biz_CUSTOM1IconProperty
                      = DependencyProperty.Register("Biz_CUSTOM1_Icon"
                      , typeof(object), typeof(QuaberexNav));
        public object Biz_CUSTOM1_ICON
        {
            get
            {
                return (GetValue(Biz_CUSTOM1IconProperty));
            }
            set
            {
                SetValue(Biz_CUSTOM1IconProperty, value);
            }
        }


        /// <summary>
        /// The default is looked up once, when the type is first initialised, from the current
        /// application's resources; Application.Current must exist then, a missing key or a
        /// non-string resource yields a null default, and later changes to that resource do not
        /// change the default.
        /// </summary>
        public static readonly DependencyProperty Biz_CONVERT_TEXTProperty
        = DependencyProperty.Register("Biz_CONVERT_TEXT"
        , typeof(string), typeof(QuaberexNav)
        , new UIPropertyMetadata(Application.Current.TryFindResource("C_CONVERT") as string));
        public string Biz_CONVERT_TEXT
        {
            get
            {
                return ((string)GetValue(Biz_CONVERT_TEXTProperty));
            }
            set
            {
                SetValue(Biz_CONVERT_TEXTProperty, value);
            }
        }


        /// <summary>
        /// Collapsed by default; making it Visible shows the button whose caption comes from
        /// Biz_CONVERT_TEXT.
        /// </summary>
        public static readonly DependencyProperty Biz_CONVERTVisibilityProperty
                    = DependencyProperty.Register("Biz_CONVERT_IsVisible"
                    , typeof(Visibility), typeof(QuaberexNav)
                    , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_CONVERT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_CONVERTVisibilityProperty);
            }
            set
            {
                SetValue(Biz_CONVERTVisibilityProperty, value);
            }
        }





        /// <summary>
        /// Registered as Biz_XL_EXPORT_IsVisible with an underscore that the field name lacks;
        /// bindings must use the registered name.
        /// </summary>
        public static readonly DependencyProperty Biz_XLEXPORTVisibilityProperty
            = DependencyProperty.Register("Biz_XL_EXPORT_IsVisible"
            , typeof(Visibility), typeof(QuaberexNav)
            , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_XL_EXPORT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_XLEXPORTVisibilityProperty);
            }
            set
            {
                SetValue(Biz_XLEXPORTVisibilityProperty, value);
            }
        }


        /// <summary>
        /// Collapsed by default, like export; both are registered with an underscore after XL.
        /// </summary>
        public static readonly DependencyProperty Biz_XLIMPORTVisibilityProperty
            = DependencyProperty.Register("Biz_XL_IMPORT_IsVisible"
            , typeof(Visibility), typeof(QuaberexNav)
            , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_XL_IMPORT_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_XLIMPORTVisibilityProperty);
            }
            set
            {
                SetValue(Biz_XLIMPORTVisibilityProperty, value);
            }
        }


        /// <summary>
        /// Collapsed by default; its enabled state is kept apart in Biz_SERIAL_IsEnabled, so the
        /// button can be visible but disabled.
        /// </summary>
        public static readonly DependencyProperty Biz_SERIALVisibilityProperty
            = DependencyProperty.Register("Biz_SERIAL_IsVisible"
            , typeof(Visibility), typeof(QuaberexNav)
            , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_SERIAL_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_SERIALVisibilityProperty);
            }
            set
            {
                SetValue(Biz_SERIALVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Defaults to true, so a visible serial button accepts clicks until the host disables it.
        /// </summary>
        public static readonly DependencyProperty Biz_SERIALIsEnabledProperty
    = DependencyProperty.Register("Biz_SERIAL_IsEnabled"
    , typeof(bool), typeof(QuaberexNav)
    , new UIPropertyMetadata(true));
        public bool Biz_SERIAL_IsEnabled
        {
            get
            {
                return (bool)GetValue(Biz_SERIALIsEnabledProperty);
            }
            set
            {
                SetValue(Biz_SERIALIsEnabledProperty, value);
            }
        }

        public static readonly DependencyProperty Biz_TASKVisibilityProperty
    = DependencyProperty.Register("Biz_TASK_IsVisible"
    , typeof(Visibility), typeof(QuaberexNav)
    , new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility Biz_TASK_IsVisible
        {
            get
            {
                return (Visibility)GetValue(Biz_TASKVisibilityProperty);
            }
            set
            {
                SetValue(Biz_TASKVisibilityProperty, value);
            }
        }
        /// <summary>
        /// No metadata is given, so it reads that type's default value, null for a reference type,
        /// until set.
        /// </summary>
        public static readonly DependencyProperty BizDocTypeProperty
     = DependencyProperty.Register("BizDocType"
     , typeof(QuaberexDocTypes), typeof(QuaberexNav));
        public QuaberexDocTypes BizDocType
        {
            get { return (QuaberexDocTypes)GetValue(BizDocTypeProperty); }
            set { SetValue(BizDocTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to true; a disabled button raises no Click, so TaskClick cannot fire while this
        /// is false.
        /// </summary>
        public static readonly DependencyProperty Biz_TASKIsEnabledProperty
        = DependencyProperty.Register("Biz_TASK_IsEnabled"
        , typeof(bool), typeof(QuaberexNav)
        , new UIPropertyMetadata(true));
        public bool Biz_TASK_IsEnabled
        {
            get
            {
                return (bool)GetValue(Biz_TASKIsEnabledProperty);
            }
            set
            {
                SetValue(Biz_TASKIsEnabledProperty, value);
            }
        }


        /// <summary>
        /// Defaults to true, like the other IsEnabled properties; visibility and enabled state of
        /// the warranty button are set independently.
        /// </summary>
        public static readonly DependencyProperty Biz_WARRANTYIsEnabledProperty
                = DependencyProperty.Register("Biz_WARRANTY_IsEnabled"
                , typeof(bool), typeof(QuaberexNav)
                , new UIPropertyMetadata(true));
        public bool Biz_WARRANTY_IsEnabled
        {
            get
            {
                return (bool)GetValue(Biz_WARRANTYIsEnabledProperty);
            }
            set
            {
                SetValue(Biz_WARRANTYIsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true; together with Biz_ATTACH_IsVisible it decides whether AttachClick can
        /// be raised at all.
        /// </summary>
        public static readonly DependencyProperty Biz_ATTACHIsEnabledProperty
                = DependencyProperty.Register("Biz_ATTACH_IsEnabled"
                , typeof(bool), typeof(QuaberexNav)
                , new UIPropertyMetadata(true));
        public bool Biz_ATTACH_IsEnabled
        {
            get
            {
                return (bool)GetValue(Biz_ATTACHIsEnabledProperty);
            }
            set
            {
                SetValue(Biz_ATTACHIsEnabledProperty, value);
            }
        }

        private void CBX_SELL_INVOICE_TEMPLATE_BizFromButtonClick(object sender, RoutedEventArgs e)
        {
        }

        private void LBX_AVAILABLE_PRINTERS_Biz_ComboSelectionChanged(object sender, RoutedEventArgs e)
        {

        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }

}
