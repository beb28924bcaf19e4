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
        var queue = new FixedSizedQueue<int>(3);
        foreach (var i in Enumerable.Range(1, 5)) queue.Enqueue(i);
        Assert.Equal(new[] { 3, 4, 5 }, queue.ToArray());
    }

    [Fact]
    public void MergingACycleOrsItsFlags()
    {
        var cell = new Zone { Name = "C1" };
        var fork = new MobileEquipment { Name = "F1" };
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
