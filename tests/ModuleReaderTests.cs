/*
 * Tests ProgramLog's log rotation and its CSV and Excel exports, ReaderExceptionChecker's error
 * window, and protocol ordering with TagInfoCompPotl. Each export test writes under a fresh Guid
 * name, then reads the file back through ExportedLines, which also deletes it. The Excel exports
 * run inside Export, which tolerates the COM-release failure on Mono only after the file has been
 * saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ModuleReaderManager;
using ModuleTech;
using Xunit;

public class ModuleReaderTests
{
    // Exports land in the dated folder beside the program's assembly.
    static string[] ExportedLines(string name)
    {
        // The folder is derived from ProgramLog's assembly location plus today's date in
        // yyyy-MM-dd form, matching where the exports are expected to land.
        string folder = Path.Combine(Path.GetDirectoryName(typeof(ProgramLog).Assembly.Location), DateTime.Now.ToString("yyyy-MM-dd"));
        string[] lines = File.ReadAllLines(Path.Combine(folder, name + ".csv"));
        // The file is deleted once read, so the folder does not accumulate test files; the "_0"
        // check still works because both exports finish before either file is read.
        File.Delete(Path.Combine(folder, name + ".csv"));
        return lines;
    }

    // Mono has no COM, so the releases at the end of the Excel exports throw there, after saving.
    static void Export(Action export)
    {
        // The exception filter applies only when the Mono.Runtime type exists, so on other
        // runtimes an ArgumentException still fails the test.
        try { export(); }
        catch (ArgumentException) when (Type.GetType("Mono.Runtime") != null) { }
    }

    [Fact]
    public void LogPrunesOlderFilesAndWritesTimestampedLines()
    {
        // ProgramLog is given the bare name "debuglog" and the test touches the files by relative
        // name, so the current directory is switched to an empty temp folder and restored in
        // finally to keep other tests unaffected.
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        string before = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        try
        {
            // GetFiles lists a folder in no set order, so the kept log goes by several names.
            for (int k = 0; k < 8; k++)
            {
                // Clearing the folder on each round also removes the log the previous round
                // created, so every round starts with exactly the two seeded files.
                foreach (string file in Directory.GetFiles(folder))
                    File.Delete(file);
                File.WriteAllText("debuglog_older", "");
                // The two-day-old file is expected to be pruned and the one-day-old file kept, so
                // the kept name changes every round while the pruned name stays the same.
                File.SetLastWriteTime("debuglog_older", DateTime.Now.AddDays(-2));
                File.WriteAllText("debuglog_" + k, "");
                File.SetLastWriteTime("debuglog_" + k, DateTime.Now.AddDays(-1));

                ProgramLog log = new ProgramLog(4, "debuglog");
                log.WriteLine("reader opened");

                Assert.False(File.Exists("debuglog_older"));
                Assert.Equal("debuglog_" + k, log.GetOldLog());
                Assert.StartsWith("debuglog_" + DateTime.Now.ToString("yyyy-MM-dd"), log.GetCurLog());
                // FileShare.ReadWrite lets this read succeed even if the log still holds its file
                // open for writing.
                using (StreamReader reader = new StreamReader(new FileStream(log.GetCurLog(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.EndsWith("--reader opened", reader.ReadLine());
            }
        }
        finally
        {
            Environment.CurrentDirectory = before;
        }
    }

    [Fact]
    public void CsvExportWritesHeaderAndRowsAndNeverOverwrites()
    {
        string name = Guid.NewGuid().ToString();
        ProgramLog.addCsv(name, "EPC,天线", new List<string> { "E200,1", "E201,2" });
        // A second export under the same name must not replace the first; it is expected to go to
        // name_0 with its own header.
        ProgramLog.addCsv(name, "EPC,天线", new List<string> { "E202,3" });

        Assert.Equal(new[] { "EPC,天线", "E200,1", "E201,2" }, ExportedLines(name));
        Assert.Equal(new[] { "EPC,天线", "E202,3" }, ExportedLines(name + "_0"));
    }

    [Fact]
    public void TagReadExportGivesPhaseAsIQDegreesOrAsDegrees()
    {
        string name = Guid.NewGuid().ToString();
        // The same reading is exported twice: with the flag true the phase cell holds two values
        // joined by a slash, and with false it holds only the first. The empty EMDDataString shows
        // up as an empty CSV field.
        List<TagReadData> reads = new List<TagReadData> { new TagReadData { ReadCount = 3, EPCString = "E200", Antenna = 1, EMDDataString = "", Rssi = -60, Frequency = 915250, Phase = 0x04000820, ReadOffset = 12 } };
        Export(() => ProgramLog.addXlsx(name, reads, true));
        Export(() => ProgramLog.addXlsx(name, reads, false));

        string[] iq = ExportedLines(name), degrees = ExportedLines(name + "_0");
        Assert.Equal("读次数,EPC Id,天线,附加数据,RSSI,频率,相位,时间戳", iq[0]);
        Assert.Equal("3,E200,1,,-60,915250,90/182.81,12", iq[1]);
        Assert.Equal("3,E200,1,,-60,915250,90,12", degrees[1]);
    }

    [Fact]
    public void AntennaCheckExportGivesStandingWaveRatio()
    {
        string name = Guid.NewGuid().ToString();
        // AntRl 200 read as 20.0 dB return loss gives a reflection coefficient of 10^(-20/20) =
        // 0.1, and (1+0.1)/(1-0.1) ≈ 1.22, which is the expected ratio; the return loss column
        // keeps the raw 200.
        List<ModuleReadData> checks = new List<ModuleReadData> { new ModuleReadData { Antx = 1, Fre = 915250, AntConect = true, AntRl = 200, ModuTemp = 40, Time = "12:00" } };
        Export(() => ProgramLog.addXlsx2(name, checks));

        Assert.Equal(new[] { "天线Id,频率,天线连接状态,return loss,驻波比,模块温度,时间戳", "1,915250,True,200,1.22,40,12:00" }, ExportedLines(name));
    }

    [Fact]
    public void ErrorCheckerTriggersOnlyWhenErrorsComeInsideTheWindow()
    {
        ReaderExceptionChecker spread = new ReaderExceptionChecker(3, 1);
        spread.AddErr();
        Assert.False(spread.IsTrigger());
        // With 1.1 s between the two errors, the second one is expected not to trigger; the same
        // two errors back to back are expected to trigger.
        Thread.Sleep(1100);
        spread.AddErr();
        Assert.False(spread.IsTrigger());

        ReaderExceptionChecker often = new ReaderExceptionChecker(3, 1);
        often.AddErr();
        Assert.False(often.IsTrigger());
        often.AddErr();
        Assert.True(often.IsTrigger());
    }

    [Fact]
    public void TagsAreOrderedByProtocol()
    {
        // The GEN2 tag is listed second, so the assertion only passes if the sort actually moves
        // it ahead of the ISO180006B tag.
        List<TagInfo> tags = new List<TagInfo>
        {
            new TagInfo("E201", 1, 1, DateTime.Now, TagProtocol.ISO180006B, ""),
            new TagInfo("E200", 1, 1, DateTime.Now, TagProtocol.GEN2, ""),
        };
        tags.Sort(new TagInfoCompPotl());
        Assert.Equal(new[] { "E200", "E201" }, tags.Select(tag => tag.epcid));
    }
}
