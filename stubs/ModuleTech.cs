// Stand-in for the reader module's SDK (namespace ModuleTech) and for the reader device itself,
// which can't be had here. The reader's address is the path of a text file listing the tags in
// its field, one hex EPC a line; the word "locked" after an EPC marks a tag whose EPC bank
// refuses writes. Only the members that the program calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ModuleTech.Gen2;

namespace ModuleTech
{
    public enum TagProtocol { GEN2, ISO180006B }

    public struct AntPower
    {
        public byte AntId;
        public ushort ReadPower;
        public ushort WritePower;
    }

    public class TagReadData
    {
        public string EPCString;
        public int ReadCount;
        public int Antenna;
        public string EMDDataString;
        public int Rssi;
        public int Frequency;
        public int Phase;
        public int ReadOffset;
    }

    public class SimpleReadPlan
    {
        internal readonly int[] Ants;

        public SimpleReadPlan(TagProtocol protocol, int[] ants, int weight)
        {
            Ants = ants;
        }
    }

    /// <summary>Which metadata fast read reports; the stand-in reports all of it.</summary>
    public class FRTMetadata { }

    /// <summary>GPI trigger for background reading; the stand-in has no GPI.</summary>
    public class GPITrigger { }

    public class BackReadOption
    {
        public bool IsFastRead;
        public int FastReadDutyRation;
        public ushort ReadDuration = 50;
        public uint ReadInterval;
        public FRTMetadata FRTMetadata;
    }

    public abstract class TagFilter
    {
        internal abstract bool Matches(byte[] epc);
    }

    public class TagData
    {
        internal readonly string EPCString;

        public TagData(string hexEpc)
        {
            EPCString = hexEpc.ToUpperInvariant();
        }
    }

    public static class ByteFormat
    {
        public static byte[] FromHex(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return data;
        }
    }

    public class Reader
    {
        public enum Module_Type { M6E_NANO, MICRO, E710, ASW_FSK_G6, M5E_C, M5E_I, STAND_IN }

        public class HardwareDetails
        {
            public Module_Type module = Module_Type.STAND_IN;
        }

        public class TagsReadEventArgs : EventArgs
        {
            public TagReadData[] Tags;
        }

        public event EventHandler<TagsReadEventArgs> TagsRead;
        public HardwareDetails HwDetails = new HardwareDetails();

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<string> epcs = new List<string>();
        private readonly List<bool> locked = new List<bool>();
        private volatile object currentRun;

        /// <summary>Opens the reader whose field is listed in the file at address.</summary>
        public static Reader Create(string address)
        {
            Reader reader = new Reader();
            foreach (string line in File.ReadAllLines(address))
            {
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                reader.epcs.Add(words[0].ToUpperInvariant());
                reader.locked.Add(words.Length > 1 && words[1] == "locked");
            }
            return reader;
        }

        public void ParamSet(string key, object value)
        {
            lock (parameters)
                parameters[key] = value;
        }

        private T Param<T>(string key, T otherwise) where T : class
        {
            object value;
            lock (parameters)
                return parameters.TryGetValue(key, out value) && value is T ? (T)value : otherwise;
        }

        /// <summary>Reads the field in rounds on a background thread until StopReading.</summary>
        public void StartReading()
        {
            object run = new object();
            currentRun = run;
            BackReadOption option = Param("BackReadOption", new BackReadOption());
            SimpleReadPlan plan = Param("ReadPlan", new SimpleReadPlan(TagProtocol.GEN2, new int[] { 1 }, 30));
            new Thread(() =>
            {
                while (currentRun == run)
                {
                    Thread.Sleep(option.ReadDuration);
                    if (currentRun != run)
                        break;
                    TagReadData[] tags;
                    lock (epcs)
                        tags = epcs.Select(epc => new TagReadData { EPCString = epc, ReadCount = 1, Antenna = plan.Ants[0] }).ToArray();
                    EventHandler<TagsReadEventArgs> handler = TagsRead;
                    if (handler != null)
                        handler(this, new TagsReadEventArgs { Tags = tags });
                    Thread.Sleep((int)option.ReadInterval);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Only signals the reading thread, so it may be called from a TagsRead handler.</summary>
        public void StopReading()
        {
            currentRun = null;
        }

        /// <summary>Writes the EPC of the first tag in the field that the filter selects.</summary>
        public void WriteTag(TagFilter filter, TagData data)
        {
            Thread.Sleep(30);
            lock (epcs)
            {
                int index = epcs.FindIndex(epc => filter.Matches(ByteFormat.FromHex(epc)));
                if (index < 0)
                    throw new Exception("no tag in the field matches the filter");
                if (locked[index])
                    throw new Exception("tag " + epcs[index] + " is locked");
                epcs[index] = data.EPCString;
            }
        }
    }
}
