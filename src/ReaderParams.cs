/*
 * Reader settings kept as public mutable fields with defaults; Program.Main passes a fresh default
 * instance, and FRTMeta and GpiTriiger stay null until something assigns them.
 */
using System;
using ModuleTech;

namespace ModuleReaderManager
{
    /// <summary>
    /// 读写器参数
    /// </summary>
    public class ReaderParams
    {
        public int antcnt = 4;
        public int weightgen2 = 30;
        public bool isFastRead = false;
        public bool is1200hdstmd = false;
        public bool istagfoucs = false;
        public bool isfastid = false;
        public int readdur = 50;
        public int sleepdur = 0;
        public FRTMetadata FRTMeta = null;
        public GPITrigger GpiTriiger = null;
    }
}
