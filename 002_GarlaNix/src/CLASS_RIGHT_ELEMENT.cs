/*
 * Holds one bindable element of a tree of right-side UI items, with its text, type, target element
 * name, colours, flags and child elements. Each setter stores its value and raises PropertyChanged
 * so bound WPF views refresh. The ReType setter also switches the three visibility properties, so
 * the type decides which of the tab, table or button parts shows. The class can be
 * binary-serialized, with the brushes and the event left out, and XML serialization skips the
 * brushes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace GarlaNix
{
    [Serializable]
    public class CLASS_RIGHT_ELEMENT : INotifyPropertyChanged
    {
        private string mReText;
        private string mReType = "TAB";
        /// <summary>
        /// Left at its default, Visibility.Visible, so a new element shows its tab part while the
        /// table and button parts start collapsed.
        /// </summary>
        public Visibility mTabVisibility;
        public Visibility mTableVisibility = Visibility.Collapsed;
        public Visibility mButtonVisibility = Visibility.Collapsed;
        private bool mReIsVisible;
        private bool mReIsEnabled;
        
        // Brushes cannot be serialized; a binary-loaded element has none until they are set.
        [NonSerialized]
        private SolidColorBrush mReBackColor = new SolidColorBrush(Colors.White);
        [NonSerialized]
        private SolidColorBrush mReForeColor = new SolidColorBrush(Colors.Green);
        private string mTargetUIElementName;
        /// <summary>
        /// Null until assigned; each child is another element of this type, so elements nest to any
        /// depth.
        /// </summary>
        private List<CLASS_RIGHT_ELEMENT> mChildrenElements;
        /// <summary>
        /// Keeps the event's backing delegate, and so its subscribers, out of binary serialization.
        /// </summary>
        [field:NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string ReText
        {
            get
            {
                return mReText;
            }

            set
            {
                mReText = value;
                RaisePropertyChanged();
            }
        }

        public string ReType
        {
            get
            {
                return mReType;
            }

            set
            {
                mReType = value;
                // Only "TABLE" and "BUTTON" change the visibilities. Any other value, including
                // the default "TAB", leaves all three as they were, so going from "TABLE" back to
                // "TAB" keeps the table shown.
                if (mReType == "TABLE")
                {
                    TabVisibility = Visibility.Collapsed;
                    TableVisibility = Visibility.Visible;
                    ButtonVisibility = Visibility.Collapsed;
                }
                if (mReType == "BUTTON")
                {
                    TabVisibility = Visibility.Collapsed;
                    TableVisibility = Visibility.Collapsed;
                    ButtonVisibility = Visibility.Visible;
                }
                // Raised after the visibility setters, so listeners get up to three visibility
                // notifications before the one for ReType.
                RaisePropertyChanged();
            }
        }

        public string TargetUIElementName
        {
            get
            {
                return mTargetUIElementName;
            }

            set
            {
                mTargetUIElementName = value;
                RaisePropertyChanged();
            }
        }
        
        public Visibility TabVisibility
        {
            get
            {
                
                return mTabVisibility;
            }

            set
            {
                mTabVisibility = value;
                RaisePropertyChanged();
            }
        }
        public Visibility ButtonVisibility
        {
            get
            {
                return mButtonVisibility;
            }

            set
            {
                mButtonVisibility = value;
                RaisePropertyChanged();
            }
        }  
        
        public Visibility TableVisibility
        {
            get
            {
                return mTableVisibility;
            }

            set
            {
                mTableVisibility = value;
                RaisePropertyChanged();
            }
        }
        
        [XmlIgnore] public SolidColorBrush ReBackColor
        {
            get
            {
                return mReBackColor;
            }

            set
            {
                mReBackColor = value;
                RaisePropertyChanged();
            }
        }

        [XmlIgnore] public SolidColorBrush ReForeColor
        {
            get
            {
                return mReForeColor;
            }

            set
            {
                mReForeColor = value;
                RaisePropertyChanged();
            }
        }
        
        public bool ReIsVisible
        {
            get
            {
                return mReIsVisible;
            }

            set
            {
                mReIsVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool ReIsEnabled
        {
            get
            {
                return mReIsEnabled;
            }

            set
            {
                mReIsEnabled = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Only replacing the whole list raises a notification; adding or removing items in the
        /// existing list does not.
        /// </summary>
        public List<CLASS_RIGHT_ELEMENT> ChildrenElements
        {
            get
            {
                return mChildrenElements;
            }

            set
            {
                mChildrenElements = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so setters call this without
        /// arguments. No old-versus-new comparison is made, so assigning an unchanged value still
        /// notifies.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
    }

}
