/*
 * Drives Form_WriteEPC through its own controls. Open builds a reader from a temp file listing the
 * field's tags; StartBatch picks ant1, sets the count and clicks button1; Pump runs the message
 * loop until a condition holds. Inventoried EPCs appear in lvTags, and the rewritten ones, prefix
 * plus a four-digit running number, appear in lvTags2. button1 stays disabled until the batch
 * ends. Tests run one at a time because each opens a window and a background reading thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ModuleReaderManager;
using ModuleTech;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WriteEPCTests
{
    // Opens the window as Program.Main joins it, on a reader whose field lists the given tags.
    static Form_WriteEPC Open(out Reader reader, params string[] field)
    {
        // The reader takes its field from this file, one tag per line, so each test sets up its
        // own tags.
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, field);
        reader = Reader.Create(path);
        Form_WriteEPC form = new Form_WriteEPC(reader, new ReaderParams());
        form.Show();
        return form;
    }

    static T Find<T>(Form form, string name) where T : Control
    {
        // searchAllChildren finds controls nested in panels or group boxes; indexing [0] throws if
        // no control has that name.
        return (T)form.Controls.Find(name, true)[0];
    }

    static void Pump(Func<bool> done, int every = 10)
    {
        // The 20 s deadline and the final assert turn a stuck batch into a failure instead of a
        // hung test. DoEvents lets work posted to the UI thread run between checks.
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(every);
        }
        Assert.True(done());
    }

    static void StartBatch(Form_WriteEPC form, string count)
    {
        Find<ComboBox>(form, "ANTS").SelectedIndex = 0;
        Find<TextBox>(form, "textBox1").Text = count;
        // PerformClick returns once the batch has started, so callers Pump until button1 is
        // enabled again.
        Find<Button>(form, "button1").PerformClick();
    }

    static string[] Items(Form form, string name)
    {
        return Find<ListView>(form, name).Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
    }

    [Fact]
    public void InventoryThenWriteGivesRunningSuffixes()
    {
        Reader reader;
        Form_WriteEPC form = Open(out reader, "E20000000000000000000001", "E20000000000000000000002", "E20000000000000000000003");
        Assert.Equal(new[] { "ant1", "ant2", "ant3", "ant4" }, Find<ComboBox>(form, "ANTS").Items.Cast<string>());
        Button button = Find<Button>(form, "button1");
        StartBatch(form, "3");
        Assert.False(button.Enabled);
        Pump(() => button.Enabled);

        Assert.Equal(new[] { "E20000000000000000000001", "E20000000000000000000002", "E20000000000000000000003" }, Items(form, "lvTags"));
        Assert.Equal("3", Find<Label>(form, "getEpcCount").Text);
        // Written EPCs are numbered from 0001 in field order, and textBox3 moves on to 0004, the
        // next number after three writes.
        Assert.Equal(new[] { "ABCD0001", "ABCD0002", "ABCD0003" }, Items(form, "lvTags2"));
        Assert.Equal("3", Find<Label>(form, "setEpcCount").Text);
        Assert.Equal("0004", Find<TextBox>(form, "textBox3").Text);
        form.Close();

        // A window opened again on the same reader, its UI thread slow to take each write's result.
        form = new Form_WriteEPC(reader, new ReaderParams());
        form.Show();
        button = Find<Button>(form, "button1");
        StartBatch(form, "3");
        Pump(() => button.Enabled, 700);
        Assert.Equal(new[] { "ABCD0001", "ABCD0002", "ABCD0003" }, Items(form, "lvTags2"));
        form.Close();
    }

    [Fact]
    public void EmptyCountAsksForItAndEmptyPrefixDoesNothing()
    {
        Reader reader;
        Form_WriteEPC form = Open(out reader, "E20000000000000000000001");
        Button button = Find<Button>(form, "button1");
        Find<ComboBox>(form, "ANTS").SelectedIndex = 0;

        string shown = null;
        // The count prompt is modal, so PerformClick blocks until it closes; the timer still fires
        // inside the dialog's loop, finds the dialog among open forms, reads the prompt text from
        // its private string fields, and closes it.
        System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
        closer.Tick += (sender, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form_WriteEPC));
            if (box == null)
                return;
            shown = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Select(f => f.GetValue(box) as string).FirstOrDefault(text => text == "请输入标签数量");
            box.Close();
        };
        closer.Start();
        button.PerformClick();
        closer.Stop();
        Assert.Equal("请输入标签数量", shown);

        Find<TextBox>(form, "textBox1").Text = "1";
        // With a count set but textBox2 empty, the click is expected to return at once with
        // nothing started and button1 still enabled.
        Find<TextBox>(form, "textBox2").Text = "";
        button.PerformClick();
        Assert.True(button.Enabled);
        Assert.False(form.isStartReading);
        form.Close();
    }

    [Fact]
    public void LockedTagIsListedWithItsErrorAndThePassGoesOn()
    {
        Reader reader;
        // The locked tag is listed first, so its write fails before the writable tag is reached.
        Form_WriteEPC form = Open(out reader, "E20000000000000000000009 locked", "E20000000000000000000001");
        Button button = Find<Button>(form, "button1");
        StartBatch(form, "2");
        Pump(() => button.Enabled);

        string[] written = Items(form, "lvTags2");
        Assert.Equal(2, written.Length);
        // The failed tag's row carries the reader's error text; the next tag still gets ABCD0001,
        // so a failed write does not use up a number.
        Assert.Contains("E20000000000000000000009 is locked", written[0]);
        Assert.Equal("ABCD0001", written[1]);
        form.Close();
    }

    [Fact]
    public void NextBatchStartsAtOnePressAndClosingMidInventoryStopsTheReader()
    {
        Reader reader;
        Form_WriteEPC form = Open(out reader, "E20000000000000000000001", "E20000000000000000000002");
        Button button = Find<Button>(form, "button1");
        StartBatch(form, "2");
        Pump(() => button.Enabled);

        // The field now holds only ABCD0001 and ABCD0002, but three tags are asked for, so the
        // second batch is expected to stay in inventory with button1 disabled.
        StartBatch(form, "3");
        Pump(() => Items(form, "lvTags").SequenceEqual(new[] { "ABCD0001", "ABCD0002" }));
        Assert.False(button.Enabled);

        int reads = 0;
        reader.TagsRead += (sender, e) => Interlocked.Increment(ref reads);
        form.Close();
        // The first 200 ms allows any round already in progress to finish; if reading went on
        // after Close, the next 300 ms would raise the count.
        Thread.Sleep(200);
        int afterClose = reads;
        Thread.Sleep(300);
        Assert.Equal(afterClose, reads);
    }
}
