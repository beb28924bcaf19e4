/*
 * Drives a webcam preview for a WPF view and holds the data for a tag-reading simulation, as one
 * part of the partial GM class that also keeps many fields of wider application state. Device,
 * resolution, quality and mirror choices go through property setters that stop, requery and
 * restart an AForge capture source, and persist the choices to application settings. Frames arrive
 * on the capture thread in video_NewFrame, where they are copied, optionally mirrored, frozen and
 * handed to the UI thread through videostream. On the simulation side, SimQueueEnque classifies
 * each read tag by the zone, individual object or mobile equipment that carries it and queues the
 * resulting SituationMatrix. Two static packets describe expected step sequences, and lists
 * exposed for binding are snapshot copies that update only when the Refresh methods raise change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using GarlaNix;
using Quaberex_GarlaNix;
using System.Data;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing;
using AForge.Video;
using AForge.Video.DirectShow;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using System.Security.Policy;
using System.Windows.Input;
using System.Threading;
using System.Text.Json;
using System.Runtime.CompilerServices;
using System.Net.Http;

namespace RFCommon
{
    public partial class GM : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds a copy of the most recent camera frame, after any mirroring; video_NewFrame
        /// disposes the previous copy before storing a new one, so this field owns the bitmap it
        /// points to.
        /// </summary>
        public Bitmap _currentFrame;
        /// <summary>
        /// The capture source in use; StartCamera creates a new one on every call, and StopCamera
        /// clears it only when it was running.
        /// </summary>
        public IVideoSource _videoSource;
        /// <summary>
        /// Set to true by the Resolutions handler that LoadSettings installs, once the list holds
        /// items.
        /// </summary>
        private bool _resolutionsLoaded;
        public Window _CameraWindow;

        private bool errorResultFired;
        public int mllrpcounter;
        private int mSimProgress;
        private bool? mUseRemote;
        private bool? mUseWindowsIntegratedSecurity;
        private string mLocalDBHost;
        private int mCommandTimeout;
        private bool mIsGMLoaded;
        private string bTickColor;
        private string aTickColor;
        private string cTickColor;
        private TetrStaff mCURRENT_USER;
        public bool mIsSuperAdmin;
        private RFMessageInfo mRFMessageInfo;
        private int counter;
        public static bool blockCTimer;
        public bool api_flag;
        private DataTable mActsByRows;
        private string mSTATUS_INDIVIDUAL;
        private byte[] mCurrentOriginalImage;
        private DEFSETTING_CLASS m_DefSetting;
        private ObservableCollection<DATA_CURRENCY_CLASS> m_CURRENCIES;
        private static ObservableCollection<DATA_WEBLANGUAGES_CLASS> mAppLanguagesCollection;
        private DATA_COMPANY_INFO m_COMPANYINFO;
        private List<XMLLangString> mTargmanutyun;
        private byte[] mCurrentFinalImage;
        private int mTBControler;
        private int mOBControler;
        private int mOBCControler;
        public bool currentwarningforcampaingsisdone;
        private bool m_iscombocampaigndropdownopen;
        private int mProcessIDObjectFamily;
        private byte[] mCurrentSmallerImage;
        private string mCaptured;
        /// <summary>
        /// Static, so every GM instance shares one set of connection settings.
        /// </summary>
        public static SqlConnectionSettings DBSettings;
        private ObservableCollection<int> mC_Pos;
        private ObservableCollection<RFReader> mDEVICES;
        private RFReader mAGreader;
        private CSL mcurrentCSL;
        private string mCSLtext;
        private Zone mCurrent_Zone;
        private Zone mCurrent_Zone_Tagged;
        private MobileEquipment mCurrent_Mobile_Equipment;
        private MobileEquipment mCurrent_Mobile_Equipment_Tagged;
        private ObjectFamily mCurrent_ObjectFamily;
        private ObjectFamily mCurrent_Category;
        private IndividualObject mCurrent_IndividualObject;
        public IndividualObject __CURRENT_INDIVIDUAL_OBJECT_originalInstance;
        public Dictionary<string, (object, object)> mCURRENT_INDIVIDUAL_OBJECT_Differences;
        private ObjectFamily mCurrent_IndividualObject_to_Add;
        private string mSCANNED_JUST_NOW;
        private string mSCANNED_JUST_NOW_B;
        private string m_search_in_objects;
        private string m_one_search_in_objects;
        private string m_inv_process_search_text;
        private bool m_inv_process_also_for_id_inventory;
        private HashSet<string> m_search_in_objects_dic;
        private HashSet<string> m_one_search_in_objects_dic;
        private HashSet<string> m_inv_process_search_in_objects_dic;
        private HashSet<TagAndObjectData> m_TAOD_one_search_in_objects_dic;
        private ObservableCollection<ITag> m_one_search_tags;
        private bool m_search_in_objects_popup_is_open;
        private bool m_one_search_in_objects_popup_is_open;
        private bool m_inv_process_search_in_objects_popup_is_open;
        private string m_search_in_objects_one_epc;
        private string mSCANNED_JUST_NOW_C;
        public int mFoundPercentOfAll;
        public string mTagsPerSession;
        private IndividualObject mCurrent_IndividualObject_To_Search;
        private ObservableCollection<Positions> mPOSITIONS;
        private ObservableCollection<ObjectFamily> mCATEGORIES;
        private ObservableCollection<ObjectFamily> mCATEGORIESTemp;
        private ObservableCollection<ObjectFamily> mCATEGORIESFiltered;
        private bool mIsStateSaveButtonEnabled;
        private string mDBSizes;
        private ObservableCollection<ObjectFamily> mOBJECT_FAMILIES;
        private SingularObject mCurrent_Object;
        private ObservableCollection<RFPhrase> mPhrases;
        private ObservableCollection<RFPhrase> mTempPhrases;
        private ObservableCollection<IndividualObject> mOBJECTS_INDIVIDUAL;
        private ObservableCollection<IndividualObject> mOBJECTS_INDIVIDUAL_NOT_IN_PLACE;
        private Visibility m__SHOW_NOT_IN_PLACE_PART;
        private ObservableCollection<IndividualObject> mOBJECTS_INDIVIDUAL_DELETED;
        private ObservableCollection<SingularObject> mOBJECTS;
        private int mOptImageCount;
        private CLASS_IMAGE_TYPE m_ACTIVE_IMAGE_TYPE;
        private List<CLASS_IMAGE_TYPE> mIMAGE_TYPES;
        private ObservableCollection<Zone> mZONES;
        private ObservableCollection<Zone> ZONESFilltered;
        private ObservableCollection<Zone> ZONESTempForFillter;
        private ObservableCollection<Positions> POSITIONSTempForFillter;
        private ObservableCollection<Positions> mPOSITIONSTemp;
        private ObservableCollection<Positions> mPOSITIONSFilter;
        private ObservableCollection<InventoryStatus> mInventoryStatuses;
        private List<LifeCycleStatus> mLifeCycleStatuses;
        private ObservableCollection<MobileEquipment> mMOBILE_EQUIPMENT;
        private ObservableCollection<CategoryAttribute> m_ATTRIBUTES;
        private Positions mCURRENT_POSITION;
        private RFPhrase mCURRENT_PHRASE;
        public ObservableCollection<PhraseNature> mADDITION_NOTES;
        public ObservableCollection<PhraseNature> mIMPORTANCE_LVL;
        private InventoryStatus mCURRENT_STATUS;
        private CategoryAttribute mCURRENT_ATTRIBUTE;
        private ObservableCollection<PossibleValue> m_POSSIBLE_VALUES;
        private ObservableCollection<DATA_UNIT_Class> m_UNITS;
        private ObservableCollection<Campaign> mCAMPAIGNS;
        private Campaign mCURRENT_CAMPAIGN;
        private ObservableCollection<Zone> mZONES_OPERATIVE;
        public ObservableCollection<int> All_Zone_Children_ID;
        private ObservableCollection<Responsible> mRESPONSIBLES_OPERATIVE;
        private ObservableCollection<Responsible> mRESPONSIBLES;
        private ObservableCollection<Responsible> mRESPONSIBLESTemp;
        private ObservableCollection<Responsible> mRESPONSIBLESFilter;
        private ObservableCollection<Responsible> mRESPONSIBLES_UPPER;
        private Responsible mCURRENT_RESPONSIBLE;
        private ObservableCollection<Positions> mPOSIITIONS_UPPER;
        private int? mBulkSelectedStatus;
        private int? mBulkSelectedResponsibleId;
        private int? mBulkSelectedZoneId;
        private int? mBulkCommentId;
        private string mBulkComment;
        private int? mBulkObjectFamilyID;
        private int? mBulkSelectedCategoryId;
        public static int currentSimpleIndex;
        private bool isProgressSeen_MissingItems;
        private bool isProgressSeen_FreshItems;
        private bool inv_process_also_for_id_inventory1;
        private ObservableCollection<PhraseNature> mImportance_LVL;
        public static string Lang;
        private ObservableCollection<XLog> m_Logs;
        private Dictionary<int, Type> mImportantTypes;
        private Type[] mNamespaceTypes;
        private string mSyncProgress;
        private string mSyncProgressLine;
        private bool mCONN_LAN_ACTIVE;
        private string mCONN_STATUS;
        private long mMEMORY;
        private string mCPU_USED;
        private ObservableCollection<FONT_CLASS> m_SYSTEM_FONTS;
        private bool mlocalDB_Is_Active;
        private bool mlocalDB_Is_Enabled;
        private double mObjectSize;
        private double mboxsize;
        private bool mCAMERA_IS_ACTIVE;
        private Dictionary<int, TetrStaff> m_d_STAFF;
        private ObservableCollection<TetrStaff> mStaff;

        /// <summary>
        /// Both collections start empty and are changed in place, so bindings to them stay
        /// attached; GetResolutions clears and refills Resolutions for each device.
        /// </summary>
        public ObservableCollection<FilterInfo> VideoDevices { get; set; } = new ObservableCollection<FilterInfo>();
        public ObservableCollection<VideoCapabilities> Resolutions { get; set; } = new ObservableCollection<VideoCapabilities>();

        public ObservableCollection<string> mQualitySettings;
        public ObservableCollection<string> QualitySettings
        {
            get
            {
                return mQualitySettings;
            }
            set
            {
                mQualitySettings = value;
                RaisePropertyChanged("QualitySettings");
            }
        }

        public BitmapImage mvideostream = null;
        /// <summary>
        /// Bound image of the latest frame; video_NewFrame assigns it on the UI thread with a
        /// frozen BitmapImage, and ClearImageControl sets it to null.
        /// </summary>
        public BitmapImage videostream
        {
            get
            {
                return mvideostream;
            }
            set
            {
                mvideostream = value;
                RaisePropertyChanged("videostream");
            }
        }


        private FilterInfo _currentDevice;
        public FilterInfo CurrentDevice
        {
            get => _currentDevice;

            // There is no equality check, so assigning the same device again still stops,
            // requeries and restarts the camera. The order matters: the old source stops first,
            // resolutions are loaded for the new device, and then capture starts. Applying the
            // quality to the new resolutions may already have started it, so it is restarted.
            set
            {
                _currentDevice = value;
                OnPropertyChanged("CurrentDevice");
                StopCamera();
                GetResolutions();
                RestartCamera();
            }
        }

        private VideoCapabilities _currentResolution;
        /// <summary>
        /// Only a different value restarts capture. ChangeResolutionBasedOnQuality assigns this
        /// property, so picking a new quality restarts the camera through this setter.
        /// </summary>
        public VideoCapabilities CurrentResolution
        {
            get => _currentResolution;

            set
            {
                if (_currentResolution != value)
                {
                    _currentResolution = value;
                    OnPropertyChanged("CurrentResolution");
                    // Restart the video capture
                    RestartCamera();
                }
            }
        }

        public event EventHandler RunCamera;
        /// <summary>
        /// Handlers run first and the active flag is set afterwards, only when a quality is
        /// selected; with SelectedQuality null the flag keeps its previous value.
        /// </summary>
        public void RaiseRunCamera()
        {
            RunCamera?.Invoke(this, new EventArgs());
            if (SelectedQuality != null) __CAMERA_IS_ACTIVE = true;
        }

        public event EventHandler CloseCamera;
        /// <summary>
        /// Unlike RaiseRunCamera, this clears the active flag in every case, whether or not any
        /// handler is attached.
        /// </summary>
        public void RaiseCloseCamera()
        {
            CloseCamera?.Invoke(this, new EventArgs());
            __CAMERA_IS_ACTIVE = false;
        }

        /// <summary>
        /// Starts at 144p, the smallest size in the quality table. The setter has no equality
        /// check, so assigning the current value again still reapplies the resolution and saves all
        /// settings.
        /// </summary>
        private string _selectedQuality = "144p";
        public string SelectedQuality
        {
            get => _selectedQuality;
            set
            {
                {
                    _selectedQuality = value;
                    RaisePropertyChanged("SelectedQuality");
                    ChangeResolutionBasedOnQuality(SelectedQuality);
                    SaveSettings();
                }
            }
        }


        public bool _isMirrorMode = false;
        /// <summary>
        /// Only a real change notifies and saves. The flag is read for each frame in
        /// video_NewFrame, so a change takes effect on the next frame without restarting capture.
        /// </summary>
        public bool IsMirrorMode
        {
            get
            {
                return _isMirrorMode;
            }
            set
            {
                if (_isMirrorMode != value)
                {
                    _isMirrorMode = value;
                    OnPropertyChanged("IsMirrorMode");
                    RaisePropertyChanged("IsMirrorMode");
                    SaveSettings();
                }
            }
        }

        /// <summary>
        /// Runs once per frame on the capture source's own thread, not on the UI thread, so every
        /// UI update from here has to be sent through the dispatcher.
        /// </summary>
        public void video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            try
            {
                BitmapImage bi;
                // The frame is cloned so this copy can be flipped and kept without touching the
                // bitmap held in the event args.
                using (Bitmap bitmap = (Bitmap)eventArgs.Frame.Clone())
                {

                    if (IsMirrorMode)
                    {

                        // Обдзеркалюємо кадр по горизонталі
                        bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    }


                    // This second clone outlives the using block, which disposes the working copy;
                    // it replaces, and frees, the previous frame's.
                    _currentFrame?.Dispose();
                    _currentFrame = (Bitmap)bitmap.Clone();
                    bi = CONVERTER_BITMAP_BYTE.ToBitmapImage(_currentFrame);
                }
                // Freezing makes the BitmapImage usable from the UI thread even though it was
                // created on the capture thread.
                bi.Freeze();
                // BeginInvoke queues the assignment and returns at once, so the capture thread is
                // not held up waiting for the UI.
                Application.Current.Dispatcher.BeginInvoke(new ThreadStart(delegate
                {
                    videostream = bi;
                }));
            }
            catch (Exception exc)
            {
                // After any frame error, a message is shown and capture stops, so frames stop
                // arriving until the camera is started again. StopCamera waits for this capture
                // thread to end, so the UI thread runs it.
                MessageBox.Show("Error on _videoSource_NewFrame:\n" + exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Application.Current.Dispatcher.BeginInvoke(new Action(StopCamera));
            }
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so the caller waits until the UI thread has cleared
        /// the image; when called on the UI thread it runs directly.
        /// </summary>
        public void ClearImageControl()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                videostream = null;
            }));
        }

        /// <summary>
        /// Builds a new capture device from the selected device's moniker and the current
        /// resolution, attaches the frame handler and starts capture on the source's own thread.
        /// With no device selected it only shows an error message and nothing starts.
        /// </summary>
        public void StartCamera()
        {
            if (CurrentDevice != null)
            {
                _videoSource = new VideoCaptureDevice(CurrentDevice.MonikerString) { VideoResolution = CurrentResolution };
                _videoSource.NewFrame += video_NewFrame;
                _videoSource.Start();
                return;
            }
            MessageBox.Show("Error on CurrentDevice or CurrentResolution :\n");
        }

        /// <summary>
        /// WaitForStop blocks until the capture thread has ended, and only then is the handler
        /// detached and the field cleared. A source that is not running is left in place unchanged.
        /// </summary>
        public void StopCamera()
        {
            if (_videoSource != null && _videoSource.IsRunning)
            {
                _videoSource.SignalToStop();
                _videoSource.WaitForStop();
                _videoSource.NewFrame -= video_NewFrame;
                _videoSource = null;
            }
        }

        /// <summary>
        /// Maps a quality label to a fixed frame size and picks the first capability of the current
        /// device with exactly that width and height. For example, 480p gives 640 by 480; if the
        /// device lists that size, CurrentResolution becomes that capability and its setter
        /// restarts the camera. An unknown label, a size the device lacks, an empty list or no
        /// device leaves the resolution unchanged.
        /// </summary>
        public void ChangeResolutionBasedOnQuality(string quality)
        {
            if (gm.CurrentDevice == null || gm.Resolutions == null || !gm.Resolutions.Any() || string.IsNullOrEmpty(quality))
                return;

            var qualityResolutions = new Dictionary<string, (int Width, int Height)>
            {
                { "144p", (176, 144) },
                { "360p", (352, 288) },
                { "480p", (640, 480) },
                { "720p", (1280, 720) }
            };

            if (qualityResolutions.TryGetValue(quality, out var resolution))
            {
                var matchingResolution = gm.Resolutions.FirstOrDefault(r => r.FrameSize.Width == resolution.Width && r.FrameSize.Height == resolution.Height);
                // The Equals check skips the assignment when the matching capability is already
                // current, so no needless restart happens.
                if (matchingResolution != null && !matchingResolution.Equals(gm.CurrentResolution))
                {
                    gm.CurrentResolution = matchingResolution;
                }
            }
        }

        /// <summary>
        /// Always builds a new source through StartCamera, even when nothing was running before.
        /// </summary>
        public void RestartCamera()
        {
            StopCamera();
            StartCamera();
        }

        /// <summary>
        /// A separate, unstarted capture device is used only to read capabilities. The result
        /// refills the one Resolutions collection, so its bindings and handlers see the new list.
        /// </summary>
        public void GetResolutions()
        {
            // With no device selected, Resolutions keeps whatever items it already holds.
            if (gm.CurrentDevice != null)
            {
                var captureDevice = new VideoCaptureDevice(gm.CurrentDevice.MonikerString);
                // Clear and each Add raise separate change events, so the handler installed by
                // LoadSettings runs after every added capability and can pick the quality's
                // resolution as soon as it appears in the list.
                gm.Resolutions.Clear();
                foreach (var capabilities in captureDevice.VideoCapabilities) gm.Resolutions.Add(capabilities);
            }
        }

        /// <summary>
        /// Restores device, then quality, then mirror mode. Setting the device stops, requeries and
        /// restarts the camera, and setting the quality picks the matching resolution and calls
        /// SaveSettings, so loading also writes settings back. VideoDevices must already be filled,
        /// or the saved device is not found and stays unset.
        /// </summary>
        public void LoadSettings()
        {
            string savedDevice = Properties.Settings.Default.SelectedDevice;
            string savedQuality = Properties.Settings.Default.SelectedQuality;
            bool savedMirrorMode = Properties.Settings.Default.IsInMirrorMode;

            if (!string.IsNullOrEmpty(savedDevice))
            {
                // Devices are matched by moniker string; a saved device that is not in the list is
                // simply not selected.
                var device = VideoDevices.FirstOrDefault(d => d.MonikerString == savedDevice);
                if (device != null)
                {
                    CurrentDevice = device;
                }
            }

            if (!string.IsNullOrEmpty(savedQuality))
            {
                SelectedQuality = savedQuality;
            }

            // GetResolutions refills this list for each device chosen later. Once it has items, the
            // selected quality is reapplied.
            Resolutions.CollectionChanged += (s, e) =>
            {
                // The event raised by Clear sees an empty list and is skipped here. Because this
                // handler is attached after the saved device is applied, that first refill does
                // not run it.
                if (Resolutions.Any())
                {
                    ChangeResolutionBasedOnQuality(SelectedQuality);
                    _resolutionsLoaded = true;
                }
            };

            // Mirror mode is restored last; its setter saves it over the value that the quality's
            // save wrote.
            IsMirrorMode = savedMirrorMode;
        }

        /// <summary>
        /// Writes only what is set: a null device or an empty quality leaves the value stored
        /// earlier, while mirror mode is always written. Save persists the settings so LoadSettings
        /// can read them back.
        /// </summary>
        public void SaveSettings()
        {
            if (CurrentDevice != null)
            {
                Properties.Settings.Default.SelectedDevice = CurrentDevice.MonikerString;
            }
            if (!string.IsNullOrEmpty(SelectedQuality))
            {
                Properties.Settings.Default.SelectedQuality = SelectedQuality;
            }
            Properties.Settings.Default.IsInMirrorMode = IsMirrorMode;
            Properties.Settings.Default.Save();
        }

        public int TimesOfCycles { get; set; }
        public int ReadPower { get; set; }

        public List<Situation> mSituations;
        /// <summary>
        /// Built once on the first read and then kept: eight situations, one for each combination
        /// of the fork tag, palette and cell flags, from all false to all true. Assigning through
        /// the setter replaces the list and raises no change notification.
        /// </summary>
        public List<Situation> Situations
        {
            get
            {
                if (mSituations == null)
                {
                    mSituations = new List<Situation>(new Situation[] {

                        new Situation(){SituationNature=  SituationNature.ForkHasPaletteWithoutTag,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=false,PaletteOK=false,CellOK=false }
                        },


                        new Situation(){SituationNature=SituationNature.ForkHasBroughtPalettWithoutTagToCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=false,PaletteOK=false,CellOK=true }
                        },


                         new Situation(){SituationNature=SituationNature.ForkHasPaletteWithTagNotNearToCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=false,PaletteOK=true,CellOK=false }
                        },


                         new Situation(){SituationNature=SituationNature.ForkHasBroughtPaletteWithTagNearToCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=false,PaletteOK=true,CellOK=true }
                        },

                         new Situation(){SituationNature=SituationNature.ForkDoesntHavePaletteAndIsFarFromCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=true,PaletteOK=false,CellOK=false }
                        },


                         new Situation(){SituationNature=SituationNature.ForkDoesntHavePaletteAndIsNearCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=true,PaletteOK=false,CellOK=true }
                        },


                         new Situation(){SituationNature=SituationNature.ForkDoesntHavePaletteButNearIsAvailable,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=true,PaletteOK=true,CellOK=false }
                        },

                         new Situation(){SituationNature=SituationNature.ForkIsNearToPaletteAndCell,
                            SituationMatrix= new SituationMatrix(){ ForkTagOK=true,PaletteOK=true,CellOK=true }
                        }}); };
                return mSituations;
            }
            set
            {
                mSituations = value;
            }
        }
        public ObservableCollection<Situation> SituationsFound
        {
            get
            {
                return mSituationsFound;
            }
            set
            {
                mSituationsFound = value;
                RaisePropertyChanged("SituationsFound");
            }
        }

        public ICommand StartSimulationCommand { get; }
        public ICommand StartRealSimulationCommand { get; }

        public ICommand StartRealSimulationCS203XCommand { get; }

        public ICommand ClearSimBufferCommand { get; }

        /// <summary>
        /// The argument is ignored; the command only starts DoRandomSimulation.
        /// </summary>
        public void OnStartSimulation(object io)
        {
            DoRandomSimulation();
        }

        /// <summary>
        /// Unlike the CS203X command, this keeps the existing queues, so entries from earlier runs
        /// stay in them.
        /// </summary>
        public void OnStartRealSimulation(object io)
        {
            DoRealSimulation("CS461");
        }

        /// <summary>
        /// Both queues are replaced with new ones sized by LLRPQueueSize before the run starts, so
        /// it begins with no earlier matrices. The setters notify bindings of the new instances.
        /// </summary>
        public void OnStartRealSimulationCS203X(object io)
        {
            gm.__SimQueue = new FixedSizedQueue<SituationMatrix>(LLRPQueueSize);
            gm.__SimAggregatedQueue = new FixedSizedQueue<SituationMatrix>(LLRPQueueSize);

            DoRealSimulation("CS203X");
        }

        public ObservableCollection<ThreePropCollection> __BingoLeftInNewPlace { get => mBingoLeftInNewPlace; set { mBingoLeftInNewPlace = value; RaisePropertyChanged("__BingoLeftInNewPlace"); } }

        public ObservableCollection<ThreePropCollection> __BingoSimplyFound
        {
            get
            {
                return mBingoSimplyFound;
            }
            set
            {
                mBingoSimplyFound = value;
                RaisePropertyChanged("__BingoSimplyFound");
            }
        }


        public ObservableCollection<ThreePropCollection> __BingoOnForkLiftButNotOffloaded
        {
            get
            {
                return mBingoOnForkLiftButNotOffloaded;
            }
            set
            {
                mBingoOnForkLiftButNotOffloaded = value;
                RaisePropertyChanged("__BingoOnForkLiftButNotOffloaded");
            }
        }

        public ObservableCollection<ThreePropCollection> __BingoThird
        {
            get
            {
                return mBingoThird;
            }
            set
            {
                mBingoThird = value;
                RaisePropertyChanged("__BingoThird");
            }
        }


        public ObservableCollection<ITag> __SimBuffer
        {
            get
            {
                return mSimBuffer;
            }
            set
            {
                mSimBuffer = value;
                RaisePropertyChanged("__SimBuffer");
            }
        }

        public FixedSizedQueue<SituationMatrix> __SimQueue
        {
            get
            {
                return mSimQueue;
            }
            set
            {
                mSimQueue = value;
                RaisePropertyChanged("__SimQueue");
            }
        }
        /// <summary>
        /// Returns a new list copy on each read, so bindings see queue changes only after
        /// RefreshSimQueue raises a notification for this name.
        /// </summary>
        public List<SituationMatrix> __SimQueueList { get { return __SimQueue.ToList(); } }

        public FixedSizedQueue<SituationMatrix> __SimAggregatedQueue
        {
            get
            {
                return mSimAggregatedQueue;
            }
            set
            {
                mSimAggregatedQueue = value;
                RaisePropertyChanged("__SimAggregatedQueue");
            }
        }
        /// <summary>
        /// Also a fresh copy per read, refreshed by RefreshSimAggregatedQueue.
        /// </summary>
        public List<SituationMatrix> __SimAggregatedQueueList { get { return __SimAggregatedQueue.ToList(); } }
        /// <summary>
        /// Also a fresh copy per read; RefreshSimAggregatedQueue raises its notification together
        /// with the aggregated queue and packets.
        /// </summary>
        public List<RFAlert> __SimResultsList { get { return __SimResults.ToList(); } }


        /// <summary>
        /// Each read builds and returns a new packet with five new steps. The expected flags run
        /// fork alone, then palette alone, palette and cell, fork and cell, then fork alone again;
        /// only step 4 has NeedToPass false.
        /// </summary>
        public static SimPacket __SimPacket_To_Cell
        {
            get
            {
                var steps = new ObservableCollection<SimPacketItem>(new SimPacketItem[] {

                    new SimPacketItem()
         {

             ID = 1,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = true,PaletteOK=false,CellOK=false
             },
             MinMatches = 30,
             MinSustainSeconds = 10,
             Name = "Կառը դատարկ է",
             NeedToPass = true

         },

                new SimPacketItem()
         {

             ID = 2,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = false,PaletteOK=true,CellOK=false
             },
             MinMatches = 40,
             MinSustainSeconds = 30,
             Name = "Պալետը վերցրեց",
             NeedToPass = true

         },

                      new SimPacketItem()
         {

             ID = 3,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = false,PaletteOK=true,CellOK=true
             },
             MinMatches = 30,
             MinSustainSeconds = 60,
             Name = "Պալետը բջջի մոտ է",
             NeedToPass = true

         },
                   new SimPacketItem()
         {

             ID = 4,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = true, PaletteOK=false, CellOK=true
             },
             MinMatches = 20,
             MinSustainSeconds = 15,
             Name = "Պալետը դրվեց բջջում !!!",
             NeedToPass = false

         },
                           new SimPacketItem()
         {

             ID = 5,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = true, PaletteOK=false, CellOK=false
             },
             MinMatches = 20,
             MinSustainSeconds = 10,
             Name = "Կառը դատարկ է",
             NeedToPass = true

         }

                });

                return new SimPacket() { SimPacketItems = steps, PacketName = "Դրվեց բջջում" };
            }
        }
        /// <summary>
        /// Also built fresh on each read. The expected flags run fork alone, fork and cell, palette
        /// and cell, palette alone, then fork alone; only step 2 has NeedToPass false.
        /// </summary>
        public static SimPacket __SimPacket_From_Cell
        {
            get
            {
                var steps = new ObservableCollection<SimPacketItem>(new SimPacketItem[] {

                    new SimPacketItem()
         {
                    ID = 1,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = true,PaletteOK=false,CellOK=false
             },
             MinMatches = 30,
             MinSustainSeconds = 10,
             Name = "Կառը դատարկ է",
             NeedToPass = true

         },
                  new SimPacketItem()
         {
                    ID = 2,

             ExpectedMatrix=new SituationMatrix()
             {
                  ForkTagOK = true,PaletteOK=false,CellOK=true
             },
             MinMatches = 30,
             MinSustainSeconds = 60,
             Name = "Կառը բջջի մոտ է",
             NeedToPass = false

         },
                   new SimPacketItem()
         {
                    ID = 3,

             ExpectedMatrix=new SituationMatrix()
             {
                  ForkTagOK = false, PaletteOK=true, CellOK=true
             },
             MinMatches = 20,
             MinSustainSeconds = 15,
             Name = "Պալետը վերցվեց բջջից",
             NeedToPass = true

         },
                 new SimPacketItem()
         {
                    ID = 4,

             ExpectedMatrix=new SituationMatrix()
             {
                  ForkTagOK = false,PaletteOK=true,CellOK=false
             },
             MinMatches = 40,
             MinSustainSeconds = 30,
             Name = "Պալետը հեռացվեց բջջից",
             NeedToPass = true

         },
                           new SimPacketItem()
         {

                    ID = 5,

             ExpectedMatrix=new SituationMatrix()
             {
                 ForkTagOK = true, PaletteOK=false, CellOK=false
             },
             MinMatches = 20,
             MinSustainSeconds = 10,
             Name = "Կառը դատարկ է",
             NeedToPass = true

         }


                });
                return new SimPacket() { SimPacketItems = steps, PacketName = "Հանվեց բջջից" };
            }
        }

        /// <summary>
        /// Has no setter; MakeFreshSimPacket replaces the backing list and raises the notification
        /// for this name.
        /// </summary>
        public ObservableCollection<SimPacket> __SimPackets { get { return m_SimPackets; } }

        /// <summary>
        /// Builds the packet list from new reads of the two static packets, to-cell first and
        /// from-cell second, then notifies __SimPackets so bindings reread it.
        /// </summary>
        public void MakeFreshSimPacket()
        {
            __SimPacket_To_Cell.Completed = false;
            __SimPacket_To_Cell.CompletedTime = default(DateTime);
            __SimPacket_From_Cell.Completed = false;
            __SimPacket_From_Cell.CompletedTime = default(DateTime);
            m_SimPackets = new ObservableCollection<SimPacket>(new SimPacket[] { __SimPacket_To_Cell, __SimPacket_From_Cell });

            RaisePropertyChanged("__SimPackets");
        }

        /// <summary>
        /// The queue itself raises nothing when items are added, so this notification is what makes
        /// the bound snapshot list update.
        /// </summary>
        public void RefreshSimQueue() { RaisePropertyChanged("__SimQueueList"); }
        /// <summary>
        /// Notifies the aggregated queue, the packets and the results together, so one call
        /// refreshes all three bound views.
        /// </summary>
        public void RefreshSimAggregatedQueue() { RaisePropertyChanged("__SimAggregatedQueueList"); RaisePropertyChanged("__SimPackets"); RaisePropertyChanged("__SimResultsList"); }

        /// <summary>
        /// Looks the tag up in zones, individual objects and mobile equipment, taking the first
        /// item of each kind whose TagsBox holds a matching non-null tag ID. For example, a tag
        /// found only on a zone gives CellOK true with Cell set, and the other flags false with
        /// their items null. A tag carried by items of several kinds sets several flags in one
        /// matrix.
        /// </summary>
        public void SimQueueEnque(string tag)
        {
            var cell = __ZONES.FirstOrDefault(o => o.TagsBox.Where(oo => oo.tagid != null && oo.tagid == tag).Any());
            var palete = __OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.TagsBox.Where(oo => oo.tagid != null && oo.tagid == tag).Any());
            var fork = __MOBILE_EQUIPMENT.FirstOrDefault(o => o.TagsBox.Where(oo => oo.tagid != null && oo.tagid == tag).Any());

            // Time is stamped at lookup with local time, not the reader's own read time.
            SituationMatrix sm = new SituationMatrix() { CellOK = cell != null, ForkTagOK = fork != null, PaletteOK = palete != null, Cell = cell, Pallete = palete, Fork = fork, Time = DateTime.Now };

            // A matrix with all three flags false is dropped, so the queue holds only reads tied
            // to a known item; the refresh below still runs either way.
            if (sm.PaletteOK || sm.CellOK || sm.ForkTagOK)
                __SimQueue.Enqueue(sm);

            RefreshSimQueue();
        }
    }

    //MimicMobile SDK
    public enum STATE : int
    {
        /// <summary>
        /// Values are explicit, so reordering the members leaves their numbers unchanged.
        /// </summary>
        START = 0,
        STOP = 1,
        WAIT = 2
    };

    public enum DB_VIEWS : int
    {
        ALL_TABLES = 0,
        OBJECT_FAMILY = 1,
        COMPANY_RESPONSIBLE = 2,
        DEFAULT_SETTINGS = 3,
        SELECTIVE_TABLES = 4
    };

    public enum DB_CONNECTION : int
    {
        /// <summary>
        /// WITH_CREDENTIALS is 0, the default value of an unset field of this type.
        /// </summary>
        WITH_CREDENTIALS = 0,
        WITH_WINDOWS = 1
    };

    public partial class SimPacketItem
    {
        /// <summary>
        /// In both shown packets, IDs number the steps from 1 to 5 in order.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Holds the three flags expected at this step; MinMatches and MinSustainSeconds hold a
        /// count and seconds per step, for example 30 and 10 for the first step of both packets.
        /// </summary>
        public SituationMatrix ExpectedMatrix { get; set; }
        public int MinMatches { get; set; }
        public double MinSustainSeconds { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// False on exactly one step of each shown packet, true on all others.
        /// </summary>
        public bool NeedToPass { get; set; }
    }
}
