/*
 * Checks the simulation pieces in GarlaNix: a queue of fixed size, the merging of snapshots of
 * situation flags, and SimPacket, which moves through its steps as snapshots are fed one by one
 * and raises an alert when it completes. PacketTests builds a five-step packet and feeds it runs
 * of timed snapshots from Hold. Hold's shared static clock keeps times rising across calls and
 * tests. The last test drives SimCycle.Process twice with the same output collections to show that
 * a situation is recorded only once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GarlaNix;
using RFCommon;
using Xunit;

public class SimulationTests
{
    [Fact]
    public void QueueDropsItsOldestItemOnceFull()
    {
        // Capacity 3 and five items: enqueuing 4 drops 1 and enqueuing 5 drops 2, leaving 3, 4, 5
        // in order.
        var queue = new FixedSizedQueue<int>(3);
        foreach (var i in Enumerable.Range(1, 5)) queue.Enqueue(i);
        Assert.Equal(new[] { 3, 4, 5 }, queue.ToArray());
    }

    [Fact]
    public void MergingACycleOrsItsFlags()
    {
        var cell = new Zone { Name = "C1" };
        var fork = new MobileEquipment { Name = "F1" };
        // Each snapshot sets one flag and one reference; the merge is expected to OR the flags,
        // keep both references and take the later time.
        var merged = SituationMatrix.Aggregate(new[]
        {
            new SituationMatrix { CellOK = true, Cell = cell, Time = new DateTime(2026, 1, 1, 10, 0, 0) },
            new SituationMatrix { ForkTagOK = true, Fork = fork, Time = new DateTime(2026, 1, 1, 10, 0, 5) },
        });
        Assert.True(merged.CellOK && merged.ForkTagOK && !merged.PaletteOK);
        Assert.Same(cell, merged.Cell);
        Assert.Same(fork, merged.Fork);
        Assert.Equal(new DateTime(2026, 1, 1, 10, 0, 5), merged.Time);
    }
}

public class PacketTests
{
    /// <summary>
    /// Shared so that Hold and the alert checks refer to the same objects; the names P7 and C3 are
    /// looked for in the alert text.
    /// </summary>
    static readonly IndividualObject Pallet = new IndividualObject { Name = "P7" };
    static readonly Zone Cell = new Zone { Name = "C3" };

    /// <summary>The put-into-cell steps of GM.__SimPacket_To_Cell, with smaller counts.</summary>
    static SimPacket PutIntoCell() => new SimPacket
    {
        PacketName = "into cell",
        SimPacketItems = new ObservableCollection<SimPacketItem>(new[]
        {
            Step(true, false, false, true),
            Step(false, true, false, true),
            Step(false, true, true, true),
            Step(true, false, true, false),
            Step(true, false, false, true),
        })
    };

    /// <summary>
    /// Every step needs three matching snapshots held for at least 10 seconds; a step with
    /// needToPass false may be passed over, as the fourth (fork and cell) is in the first packet
    /// test.
    /// </summary>
    static SimPacketItem Step(bool fork, bool pallet, bool cell, bool needToPass) => new SimPacketItem
    {
        ExpectedMatrix = new SituationMatrix { ForkTagOK = fork, PaletteOK = pallet, CellOK = cell },
        MinMatches = 3, MinSustainSeconds = 10, NeedToPass = needToPass
    };

    /// <summary>
    /// Static and advanced by Hold, so snapshot times keep rising across every call; tests read it
    /// back after feeding to find the last time used.
    /// </summary>
    static DateTime clock = new DateTime(2026, 5, 1, 8, 0, 0);

    /// <summary>Four snapshots of the flags, 5 seconds apart: three matches held for 10 seconds and one more.</summary>
    static IEnumerable<SituationMatrix> Hold(bool fork, bool pallet, bool cell) => Enumerable.Range(0, 4).Select(_ => new SituationMatrix
    {
        ForkTagOK = fork, PaletteOK = pallet, CellOK = cell,
        Pallete = pallet ? Pallet : null, Cell = cell ? Cell : null, Time = clock = clock.AddSeconds(5)
    });

    /// <summary>
    /// Flattens the runs in order, feeds each snapshot to the packet and keeps only the alerts that
    /// are not null; ToList forces the lazy Hold sequences, so the clock moves here.
    /// </summary>
    static List<RFAlert> Feed(SimPacket packet, params IEnumerable<SituationMatrix>[] runs) =>
        runs.SelectMany(r => r).Select(packet.Feed).Where(a => a != null).ToList();

    [Fact]
    public void SnapshotsFollowingThePutIntoCellStepsCompleteThePacket()
    {
        var packet = PutIntoCell();
        var announced = new List<string>();
        packet.PropertyChanged += (s, e) => announced.Add(e.PropertyName);
        // The runs match steps 0, 1, 2 and 4; no run shows fork and cell together, so the optional
        // fourth step has to be passed over.
        var alerts = Feed(packet, Hold(true, false, false), Hold(false, true, false), Hold(false, true, true), Hold(true, false, false));

        Assert.True(packet.Completed);
        Assert.Equal(packet.SimPacketItems.Count, announced.Count(n => n == nameof(SimPacket.CurrentStep)));
        Assert.Contains(nameof(SimPacket.Completed), announced);
        // The last run's snapshots fall at clock-15, clock-10, clock-5 and clock; the third match,
        // at clock-5, is 10 seconds after the first, which completes the last step.
        Assert.Equal(clock.AddSeconds(-5), packet.CompletedTime);
        var alert = Assert.Single(alerts);
        Assert.Contains("into cell", alert.Message);
        Assert.Contains("P7", alert.Message);
        Assert.Contains("C3", alert.Message);
    }

    [Fact]
    public void ABrokenStepThatMustPassKeepsThePacketOpen()
    {
        var packet = PutIntoCell();
        // The fork run passes step 0, but step 1 wants the pallet alone and the next run also
        // shows a cell; since step 1 must pass, the packet stays on it.
        var alerts = Feed(packet, Hold(true, false, false), Hold(false, true, true), Hold(true, false, true), Hold(true, false, false));

        Assert.False(packet.Completed);
        Assert.Empty(alerts);
        Assert.Equal(1, packet.CurrentStep);
    }

    [Fact]
    public void MatchesHeldTooShortDoNotPassAStep()
    {
        var packet = PutIntoCell();
        // Ten fork-only matches one second apart span just 9 seconds, short of the 10 that step 0
        // needs, even though there are more than three matches.
        var quick = Enumerable.Range(0, 10).Select(i => new SituationMatrix { ForkTagOK = true, Time = new DateTime(2026, 5, 1, 9, 0, i) });
        Feed(packet, quick);
        Assert.Equal(0, packet.CurrentStep);
    }

    [Fact]
    public void ACycleShowingAPalletAtACellIsFoundOnceAndItsSituationRecorded()
    {
        var situations = new List<Situation> { new Situation { SituationNature = SituationNature.ForkHasBroughtPaletteWithTagNearToCell, SituationMatrix = new SituationMatrix { PaletteOK = true, CellOK = true } } };
        var found = new ObservableCollection<Situation>();
        var simplyFound = new ObservableCollection<ThreePropCollection>();
        var aggregated = new FixedSizedQueue<SituationMatrix>(10);
        // Each call gets a fresh packet and alert queue but shares aggregated, found and
        // simplyFound, so the second cycle shows what repeats.
        for (int i = 0; i < 2; i++)
            SimCycle.Process(new[] { new SituationMatrix { PaletteOK = true, Pallete = Pallet }, new SituationMatrix { CellOK = true, Cell = Cell } },
                aggregated, situations, found, new List<SimPacket> { PutIntoCell() }, new FixedSizedQueue<RFAlert>(10),
                new List<ThreePropCollection>(), new List<ThreePropCollection>(), simplyFound);

        // One merged snapshot per call: the two snapshots of each cycle become one.
        Assert.Equal(2, aggregated.Count);
        Assert.Single(found);
        // The pallet and the cell come from different snapshots of a cycle and end up together in
        // one record.
        var bingo = Assert.Single(simplyFound);
        Assert.Same(Pallet, bingo.Pallete);
        Assert.Same(Cell, bingo.Cell);
    }
}
