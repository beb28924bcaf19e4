using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarlaNix;

namespace RFCommon
{
    /// <summary>An enumerable queue that drops its oldest item once it holds its size.</summary>
    public class FixedSizedQueue<T> : IEnumerable<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        public FixedSizedQueue(int size) { Size = size; }
        public int Size { get; }
        public int Count { get { lock (queue) return queue.Count; } }

        public void Enqueue(T item)
        {
            lock (queue)
            {
                queue.Enqueue(item);
                while (queue.Count > Size) queue.Dequeue();
            }
        }

        public IEnumerator<T> GetEnumerator() { lock (queue) return queue.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The eight combinations of the fork, pallet and cell flags.</summary>
    public enum SituationNature
    {
        ForkHasPaletteWithoutTag,
        ForkHasBroughtPalettWithoutTagToCell,
        ForkHasPaletteWithTagNotNearToCell,
        ForkHasBroughtPaletteWithTagNearToCell,
        ForkDoesntHavePaletteAndIsFarFromCell,
        ForkDoesntHavePaletteAndIsNearCell,
        ForkDoesntHavePaletteButNearIsAvailable,
        ForkIsNearToPaletteAndCell
    }

    /// <summary>One snapshot of the three flags, with what was seen and when.</summary>
    public class SituationMatrix
    {
        public bool ForkTagOK { get; set; }
        public bool PaletteOK { get; set; }
        public bool CellOK { get; set; }
        public Zone Cell { get; set; }
        public IndividualObject Pallete { get; set; }
        public MobileEquipment Fork { get; set; }
        public DateTime Time { get; set; }

        public bool SameFlags(SituationMatrix other) =>
            other != null && ForkTagOK == other.ForkTagOK && PaletteOK == other.PaletteOK && CellOK == other.CellOK;

        /// <summary>
        /// Merges the raw snapshots of one reading cycle: each flag is the OR of theirs, the cell,
        /// pallet and fork are the first seen, and the time is the latest.
        /// </summary>
        public static SituationMatrix Aggregate(IEnumerable<SituationMatrix> cycle)
        {
            var all = cycle.ToList();
            return new SituationMatrix
            {
                ForkTagOK = all.Any(s => s.ForkTagOK),
                PaletteOK = all.Any(s => s.PaletteOK),
                CellOK = all.Any(s => s.CellOK),
                Cell = all.Select(s => s.Cell).FirstOrDefault(c => c != null),
                Pallete = all.Select(s => s.Pallete).FirstOrDefault(p => p != null),
                Fork = all.Select(s => s.Fork).FirstOrDefault(f => f != null),
                Time = all.Count > 0 ? all.Max(s => s.Time) : DateTime.Now
            };
        }

        public override string ToString() => $"{Time:HH:mm:ss} F{(ForkTagOK ? 1 : 0)} P{(PaletteOK ? 1 : 0)} C{(CellOK ? 1 : 0)}";
    }

    public class Situation
    {
        public SituationNature SituationNature { get; set; }
        public SituationMatrix SituationMatrix { get; set; }
        public override string ToString() => SituationNature.ToString();
    }

    /// <summary>A pallet, the cell it was seen at and the fork that moved it.</summary>
    public class ThreePropCollection
    {
        public IndividualObject Pallete { get; set; }
        public Zone Cell { get; set; }
        public MobileEquipment Fork { get; set; }
        public override string ToString() => $"{Pallete?.Name} / {Cell?.Name} / {Fork?.Name}";
    }

    /// <summary>
    /// A movement described as steps. Aggregated snapshots are fed in order; a step passes once at
    /// least MinMatches consecutive snapshots equal its ExpectedMatrix over at least
    /// MinSustainSeconds of their own times. A step whose NeedToPass is false is passed over when
    /// the next step's matrix arrives. The packet announces its step and its completion.
    /// </summary>
    public class SimPacket : BaseViewModel
    {
        public string PacketName { get; set; }
        public ObservableCollection<SimPacketItem> SimPacketItems { get; set; }
        public bool Completed { get => mCompleted; set { mCompleted = value; RaisePropertyChanged(); } }
        public DateTime CompletedTime { get => mCompletedTime; set { mCompletedTime = value; RaisePropertyChanged(); } }
        public int CurrentStep { get => mCurrentStep; private set { mCurrentStep = value; RaisePropertyChanged(); } }
        public ThreePropCollection Seen { get; } = new ThreePropCollection();

        private bool mCompleted;
        private DateTime mCompletedTime;
        private int mCurrentStep;
        private int runCount;
        private DateTime runStart;

        /// <summary>Feeds one aggregated snapshot; gives the packet's alert when this snapshot completes it.</summary>
        public RFAlert Feed(SituationMatrix sm)
        {
            if (Completed || SimPacketItems == null || SimPacketItems.Count == 0) return null;
            var step = SimPacketItems[CurrentStep];
            if (!sm.SameFlags(step.ExpectedMatrix))
            {
                runCount = 0;
                if (!step.NeedToPass && CurrentStep + 1 < SimPacketItems.Count && sm.SameFlags(SimPacketItems[CurrentStep + 1].ExpectedMatrix))
                {
                    CurrentStep++;
                    return Feed(sm);
                }
                return null;
            }
            Seen.Pallete = sm.Pallete ?? Seen.Pallete;
            Seen.Cell = sm.Cell ?? Seen.Cell;
            Seen.Fork = sm.Fork ?? Seen.Fork;
            if (runCount++ == 0) runStart = sm.Time;
            if (runCount < step.MinMatches || (sm.Time - runStart).TotalSeconds < step.MinSustainSeconds) return null;
            runCount = 0;
            if (++CurrentStep < SimPacketItems.Count) return null;
            Completed = true;
            CompletedTime = sm.Time;
            return new RFAlert { Message = $"{PacketName}: {Seen.Pallete?.Name} → {Seen.Cell?.Name}", Color = ColorEnum.Green };
        }
    }

    /// <summary>What one reading cycle of the forklift simulation does with its raw snapshots.</summary>
    public static class SimCycle
    {
        /// <summary>
        /// Merges the cycle into one aggregated snapshot and queues it; records the situation it
        /// shows once; feeds it to every packet not yet completed, queuing the alert of each packet
        /// that completes and adding its pallet, cell and fork to that packet's bingo list (the
        /// first packet's to putIntoCell, the second's to takenFromCell); and, when it shows a
        /// pallet at a cell while no packet completed, adds that pair to simplyFound once.
        /// </summary>
        public static SituationMatrix Process(IEnumerable<SituationMatrix> raw, FixedSizedQueue<SituationMatrix> aggregated,
            IEnumerable<Situation> situations, ICollection<Situation> found, IList<SimPacket> packets, FixedSizedQueue<RFAlert> results,
            ICollection<ThreePropCollection> putIntoCell, ICollection<ThreePropCollection> takenFromCell, ICollection<ThreePropCollection> simplyFound)
        {
            var sm = SituationMatrix.Aggregate(raw);
            aggregated.Enqueue(sm);
            var situation = situations.FirstOrDefault(s => s.SituationMatrix.SameFlags(sm));
            if (situation != null && !found.Contains(situation)) found.Add(situation);
            bool anyCompleted = false;
            for (int i = 0; i < packets.Count; i++)
            {
                var alert = packets[i].Feed(sm);
                if (alert == null) continue;
                anyCompleted = true;
                results.Enqueue(alert);
                var seen = new ThreePropCollection { Pallete = packets[i].Seen.Pallete, Cell = packets[i].Seen.Cell, Fork = packets[i].Seen.Fork };
                (i == 0 ? putIntoCell : i == 1 ? takenFromCell : null)?.Add(seen);
            }
            if (!anyCompleted && sm.PaletteOK && sm.CellOK && sm.Pallete != null && sm.Cell != null
                && !simplyFound.Any(b => b.Pallete == sm.Pallete && b.Cell == sm.Cell))
                simplyFound.Add(new ThreePropCollection { Pallete = sm.Pallete, Cell = sm.Cell, Fork = sm.Fork });
            return sm;
        }
    }
}
