/*
 * Holds validation and message state for view models, plus a bindable SQL connection record.
 * BaseViewModel keeps two separate error stores: ValidationErrors, an observable list of prefixed
 * messages for on-screen display, and _localerrors, a per-property dictionary that backs
 * INotifyDataErrorInfo. HasErrors and GetErrors read only the dictionary, so SetError and
 * ClearErrors never change them. AddError and RemoveError edit the dictionary and then raise
 * ErrorsChanged. CLASS_SQL_CONNECTION is a property bag whose every setter raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Documents;
using System.Xml.Serialization;
using GarlaNix;

namespace GarlaNix
{
    // =========================
    // Base View Model
    // =========================
    public class BaseViewModel : INotifyPropertyChanged, INotifyDataErrorInfo, IAlert
    {
        // ---------------------------------
        // Validation
        // ---------------------------------
        [XmlIgnore]
        [IgnoreRender(true)]
        public System.Collections.ObjectModel.ObservableCollection<ValidationErrorObject> ValidationErrors
        {
            get => _validationErrors;
            // Replacing the whole collection raises a change so bound lists switch to the new
            // instance; entries from the old collection are not carried over.
            set
            {
                _validationErrors = value;
                RaisePropertyChanged(nameof(ValidationErrors));
            }
        }

        public void SetError(ValidationErrorObject obj)
        {
            // Stored entries already carry the prefix, so the duplicate test compares against the
            // prefixed text. For example, SetError with Property "Name" and Error "Required"
            // stores "🛈 Required", and a second identical call finds that match and adds nothing.
            // The passed object itself is modified before being added.
            if (!ValidationErrors.Where(o => o.Property == obj.Property && o.Error == $"🛈 {obj.Error}").Any())
            {
                obj.Error = $"🛈 {obj.Error}";
                ValidationErrors.Add(obj);
            }
        }

        public void ClearErrors(string propName)
        {
            // Each pass removes only the first match, so the loop repeats until no entry with this
            // Property remains; when there are none it does nothing.
            while (ValidationErrors.FirstOrDefault(o => o.Property == propName) != null)
            {
                ValidationErrors.Remove(ValidationErrors.FirstOrDefault(o => o.Property == propName));
            }
        }

        /// <summary>
        /// Counts only the dictionary filled by AddError, and no PropertyChanged is raised for it
        /// when that dictionary changes.
        /// </summary>
        [IgnoreRender(true)]
        public bool HasErrors => _localerrors.Count > 0;

        [IgnoreRender(true)]
        public string Message
        {
            get => mMessage;
            set
            {
                mMessage = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        [IgnoreRender(true)]
        public string MessageColor
        {
            get => mColor;
            set
            {
                mColor = value;
                RaisePropertyChanged(nameof(MessageColor));
            }
        }

        /// <summary>
        /// Initialised here so SetError and ClearErrors can use it before any setter runs.
        /// </summary>
        private ObservableCollection<ValidationErrorObject> _validationErrors = new ObservableCollection<ValidationErrorObject>();

        // ---------------------------------
        // Local validation fields
        // ---------------------------------
        [XmlIgnore]
        private Dictionary<string, List<string>> _localerrors = new Dictionary<string, List<string>>();

        private string mMessage;
        /// <summary>
        /// Default colour for Message until a caller sets MessageColor.
        /// </summary>
        private string mColor = "DodgerBlue";

        // ---------------------------------
        // Notifications
        // ---------------------------------
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        protected virtual void RaiseAllPropertiesChanged()
        {
            // A null property name in PropertyChangedEventArgs tells bindings that every property
            // may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can call this
        /// without an argument.
        /// </summary>
        public virtual void RaisePropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // ---------------------------------
        // Indexing
        // ---------------------------------
        [IgnoreRender(true)]
        public int SimpleIndex { get; set; }

        // ---------------------------------
        // INotifyDataErrorInfo (manual)
        // ---------------------------------
        public virtual System.Collections.IEnumerable GetErrors(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // A null or empty name returns an empty sequence rather than object-level errors, as
            // does a name that has no entry.
            if (!string.IsNullOrEmpty(propertyName) && _localerrors.ContainsKey(propertyName))
                return _localerrors[propertyName];

            return Enumerable.Empty<object>();
        }

        public void AddError(string propertyName, string error)
        {
            // Assigns a new single-item list, so a second AddError for the same property replaces
            // the first message instead of appending to it.
            _localerrors[propertyName] = new List<string> { error };
            OnErrorsChanged(propertyName);
        }

        public void RemoveError(string propertyName)
        {
            // ErrorsChanged below is raised even when nothing was removed, so listeners re-query
            // on every call.
            if (_localerrors.ContainsKey(propertyName))
                _localerrors.Remove(propertyName);

            OnErrorsChanged(propertyName);
        }

        protected void OnErrorsChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Without an argument, CallerMemberName passes the calling member's name as the
            // changed property.
            OnErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Virtual, so a subclass can intercept or reroute every ErrorsChanged notification raised
        /// through the overload above.
        /// </summary>
        protected virtual void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ErrorsChanged?.Invoke(sender, e);
        }

        public virtual void ForceValidation()
        {
            // Passing null has the same effect as RaiseAllPropertiesChanged: bound views re-read
            // every property.
            RaisePropertyChanged(null);
        }
    }

    // =========================
    // SQL Connection Model
    // =========================
    public class CLASS_SQL_CONNECTION : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below; each is written only through its setter, which
        /// then raises PropertyChanged.
        /// </summary>
        private int mID;
        private string mLinkName;
        private string mServerPath;
        private string mServerUser;
        private string mServerPassword;
        private string mDatabase;
        private int mTimeOut;
        private bool mIsUsingLinkedServer;
        private string mLinkedServer;
        /// <summary>
        /// ushort keeps Port within 0 to 65535, so negative values cannot be assigned.
        /// </summary>
        private ushort mPort;
        private ObservableCollection<Combo_ITEMS> mLinkedServers;
        /// <summary>
        /// Lets one connection object also carry a list of other connection objects for binding.
        /// </summary>
        private ObservableCollection<CLASS_SQL_CONNECTION> mSavedConnections;
        /// <summary>
        /// Stored as a byte, so values range from 0 to 255; nothing in this class gives them a
        /// meaning.
        /// </summary>
        private byte mDBType;

        public int ID
        {
            get => mID;
            set
            {
                mID = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        public string LinkName
        {
            get => mLinkName;
            set
            {
                mLinkName = value;
                RaisePropertyChanged(nameof(LinkName));
            }
        }

        public string ServerPath
        {
            get => mServerPath;
            set
            {
                mServerPath = value;
                RaisePropertyChanged(nameof(ServerPath));
            }
        }

        public ushort Port
        {
            get => mPort;
            set
            {
                mPort = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        public string ServerUser
        {
            get => mServerUser;
            set
            {
                mServerUser = value;
                RaisePropertyChanged(nameof(ServerUser));
            }
        }

        public string ServerPassword
        {
            get => mServerPassword;
            set
            {
                mServerPassword = value;
                RaisePropertyChanged(nameof(ServerPassword));
            }
        }

        public string Database
        {
            get => mDatabase;
            set
            {
                mDatabase = value;
                RaisePropertyChanged(nameof(Database));
            }
        }

        public string LinkedServer
        {
            get => mLinkedServer;
            set
            {
                mLinkedServer = value;
                RaisePropertyChanged(nameof(LinkedServer));
            }
        }

        public bool IsUsingLinkedServer
        {
            get => mIsUsingLinkedServer;
            set
            {
                mIsUsingLinkedServer = value;
                RaisePropertyChanged(nameof(IsUsingLinkedServer));
            }
        }

        public int TimeOut
        {
            get => mTimeOut;
            set
            {
                mTimeOut = value;
                RaisePropertyChanged(nameof(TimeOut));
            }
        }

        public ObservableCollection<Combo_ITEMS> LinkedServers
        {
            get => mLinkedServers;
            set
            {
                mLinkedServers = value;
                RaisePropertyChanged(nameof(LinkedServers));
            }
        }

        public ObservableCollection<CLASS_SQL_CONNECTION> SavedConnections
        {
            get => mSavedConnections;
            set
            {
                mSavedConnections = value;
                RaisePropertyChanged(nameof(SavedConnections));
            }
        }

        public byte DBType
        {
            get => mDBType;
            set
            {
                mDBType = value;
                RaisePropertyChanged(nameof(DBType));
            }
        }

        /// <summary>
        /// Setters do not compare old and new values, so assigning the same value still raises a
        /// notification.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The only notification this class offers; it has no error-reporting interface like
        /// BaseViewModel.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
