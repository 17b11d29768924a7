using System;
using System.Collections.Generic;
using Xunit;

public class Csv2FlagsTests
{
    [Fact]
    public void RowsAfterTheSkippedLinesBecomeStartAndEnd()
    {
        Dictionary<string, int[]> flags = Csv2Flags.SplitCsvGrid("Flags\nname,start,length\nIdle,10,5\r\nshort,1\n\"Up,Loop\",20,3\n", 2);

        Assert.Equal(new[] { "Idle", "Up,Loop" }, flags.Keys);
        Assert.Equal(new[] { 10, 15 }, flags["Idle"]);
        Assert.Equal(new[] { 20, 23 }, flags["Up,Loop"]);
    }

    [Fact]
    public void AnEmptyFieldKeepsItsPlace()
    {
        Assert.Equal(new[] { "a", "", "c" }, Csv2Flags.SplitCsvLine("a,,c"));
    }

    [Fact]
    public void ARepeatedNameOrANonNumberThrows()
    {
        Assert.Throws<ArgumentException>(() => Csv2Flags.SplitCsvGrid("x\nIdle,1,2\nIdle,3,4", 1));
        Assert.Throws<FormatException>(() => Csv2Flags.SplitCsvGrid("x\nIdle,one,2", 1));
    }

    [Fact]
    public void DebugOutputGridWritesAGridThatIsNotSquare()
    {
        System.IO.StringWriter output = new System.IO.StringWriter();
        Console.SetOut(output);
        Csv2Flags.DebugOutputGrid(new[,] { { "a", "b", "c" }, { "d", "e", "f" } });
        Assert.Equal("a|d|\nb|e|\nc|f|\n" + Environment.NewLine, output.ToString());
    }
}
