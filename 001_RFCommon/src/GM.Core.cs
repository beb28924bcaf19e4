/*
 * Drives the forklift simulation from tag IDs. The constructor publishes the instance as GM.gm,
 * creates the queues, result lists and entity lists, and then loads the settings. Both drivers
 * hand batches of tag IDs to RunSimCycle, which passes each tag to SimQueueEnque and keeps only
 * the snapshots that became a new tail of __SimQueue. It then gives that batch to SimCycle.Process
 * along with the packets and bingo lists, which Process fills. DoRandomSimulation draws the IDs
 * from the known zones, pallets and forks, while DoRealSimulation takes them from a TagReader and
 * also records them in __SimBuffer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AForge.Video.DirectShow;
using GarlaNix;
using RFIDReader;

namespace RFCommon
{
    public partial class GM
    {
        /// <summary>The one GM of the program, set by the constructor.</summary>
        public static GM gm;
        /// <summary>
        /// Sets the capacity of the raw, aggregated and result queues when the constructor builds
        /// them. Changing it after construction does not resize queues that already exist.
        /// </summary>
        public int LLRPQueueSize = 500;
        private ObservableCollection<Situation> mSituationsFound;
        private ObservableCollection<ThreePropCollection> mBingoLeftInNewPlace;
        private ObservableCollection<ThreePropCollection> mBingoSimplyFound;
        private ObservableCollection<ThreePropCollection> mBingoOnForkLiftButNotOffloaded;
        private ObservableCollection<ThreePropCollection> mBingoThird;
        private ObservableCollection<ITag> mSimBuffer;
        private FixedSizedQueue<SituationMatrix> mSimQueue;
        private FixedSizedQueue<SituationMatrix> mSimAggregatedQueue;
        private ObservableCollection<SimPacket> m_SimPackets;
        public FixedSizedQueue<RFAlert> __SimResults;
        private readonly Random random = new Random();

        public GM()
        {
            // Set before the remaining steps run, so anything they reach through GM.gm finds this
            // instance.
            gm = this;
            StartSimulationCommand = new ActionCommand(OnStartSimulation);
            StartRealSimulationCommand = new ActionCommand(OnStartRealSimulation);
            StartRealSimulationCS203XCommand = new ActionCommand(OnStartRealSimulationCS203X);
            ClearSimBufferCommand = new ActionCommand(o => __SimBuffer.Clear());
            __SimQueue = new FixedSizedQueue<SituationMatrix>(LLRPQueueSize);
            __SimAggregatedQueue = new FixedSizedQueue<SituationMatrix>(LLRPQueueSize);
            __SimResults = new FixedSizedQueue<RFAlert>(LLRPQueueSize);
            MakeFreshSimPacket();
            SituationsFound = new ObservableCollection<Situation>();
            __SimBuffer = new ObservableCollection<ITag>();
            __BingoLeftInNewPlace = new ObservableCollection<ThreePropCollection>();
            __BingoSimplyFound = new ObservableCollection<ThreePropCollection>();
            __BingoOnForkLiftButNotOffloaded = new ObservableCollection<ThreePropCollection>();
            __BingoThird = new ObservableCollection<ThreePropCollection>();
            __ZONES = new ObservableCollection<Zone>();
            __OBJECTS_INDIVIDUAL = new ObservableCollection<IndividualObject>();
            __MOBILE_EQUIPMENT = new ObservableCollection<MobileEquipment>();
            QualitySettings = new ObservableCollection<string>(new[] { "144p", "360p", "480p", "720p" });
            // Lists the video input devices present at construction, so a camera plugged in later
            // does not appear here.
            VideoDevices = new ObservableCollection<FilterInfo>(new FilterInfoCollection(FilterCategory.VideoInputDevice));
            // Runs last, once every collection above exists.
            LoadSettings();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event with the name it is given. The setters below pass their own names as
        /// literals, so renaming a property means updating its string too.
        /// </summary>
        public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        public void OnPropertyChanged(string propertyName) => RaisePropertyChanged(propertyName);

        public bool __CAMERA_IS_ACTIVE { get => mCAMERA_IS_ACTIVE; set { mCAMERA_IS_ACTIVE = value; RaisePropertyChanged("__CAMERA_IS_ACTIVE"); } }
        public ObservableCollection<Zone> __ZONES { get => mZONES; set { mZONES = value; RaisePropertyChanged("__ZONES"); } }
        public ObservableCollection<IndividualObject> __OBJECTS_INDIVIDUAL { get => mOBJECTS_INDIVIDUAL; set { mOBJECTS_INDIVIDUAL = value; RaisePropertyChanged("__OBJECTS_INDIVIDUAL"); } }
        public ObservableCollection<MobileEquipment> __MOBILE_EQUIPMENT { get => mMOBILE_EQUIPMENT; set { mMOBILE_EQUIPMENT = value; RaisePropertyChanged("__MOBILE_EQUIPMENT"); } }

        /// <summary>The signed-in member of staff; the edit form reads its ID by name.</summary>
        public TetrStaff __CURRENT_USER { get => mCURRENT_USER; set { mCURRENT_USER = value; RaisePropertyChanged("__CURRENT_USER"); } }
        /// <summary>The database of DBSettings; the edit form reads it by name.</summary>
        public string _DB_ => DBSettings?.DB;

        /// <summary>One reading cycle: the snapshots it enqueued are processed by SimCycle.</summary>
        private void RunSimCycle(IEnumerable<string> tags)
        {
            var cycle = new List<SituationMatrix>();
            foreach (var tag in tags)
            {
                // A tag counts only if the tail of __SimQueue changes by reference after
                // SimQueueEnque. A tag that leaves the same last item in place adds nothing to the
                // cycle.
                var before = __SimQueue.LastOrDefault();
                SimQueueEnque(tag);
                var after = __SimQueue.LastOrDefault();
                if (!ReferenceEquals(before, after)) cycle.Add(after);
            }
            // A cycle with no new snapshot is skipped entirely: nothing is aggregated, no packet
            // is fed and no result is queued.
            if (cycle.Count == 0) return;
            // A completed packet reads nothing more: detection starts afresh for the next movement,
            // and until then the packet list shows the completion.
            if (__SimPackets.Any(p => p.Completed)) MakeFreshSimPacket();
            // Completions of the first packet land in __BingoLeftInNewPlace and completions of the
            // second in __BingoOnForkLiftButNotOffloaded, by Process's index rule. Plain
            // pallet-at-cell sightings go to __BingoSimplyFound.
            SimCycle.Process(cycle, __SimAggregatedQueue, Situations, SituationsFound, __SimPackets, __SimResults,
                __BingoLeftInNewPlace, __BingoOnForkLiftButNotOffloaded, __BingoSimplyFound);
            RefreshSimAggregatedQueue();
        }

        /// <summary>TimesOfCycles cycles, each of a few readings drawn at random from the known tags.</summary>
        public void DoRandomSimulation()
        {
            // Pools the tag IDs of all zones, pallets and forks. An ID held by two things appears
            // twice, so it is drawn twice as often.
            var all = __ZONES.SelectMany(z => z.TagsBox).Concat(__OBJECTS_INDIVIDUAL.SelectMany(o => o.TagsBox))
                .Concat(__MOBILE_EQUIPMENT.SelectMany(m => m.TagsBox)).Select(t => t.tagid).ToList();
            // With no tags there is nothing to draw from, and indexing the empty list would throw.
            if (all.Count == 0) return;
            for (int i = 0; i < TimesOfCycles; i++)
                RunSimCycle(Enumerable.Range(0, random.Next(1, 6)).Select(_ => all[random.Next(all.Count)]).ToList());
        }

        /// <summary>TimesOfCycles inventory rounds on the reader of that model; every tag read is buffered and processed.</summary>
        public void DoRealSimulation(string model)
        {
            var reader = new TagReader(model);
            for (int i = 0; i < TimesOfCycles; i++)
            {
                var read = reader.Inventory();
                // Tags are buffered before processing, so __SimBuffer lists every read, even in
                // rounds that yield no new snapshot.
                foreach (var tag in read) __SimBuffer.Add(new RFTag(tag));
                RunSimCycle(read);
            }
        }
    }
}
