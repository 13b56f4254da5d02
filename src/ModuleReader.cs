/*
 * Holds the tag reader program's small data types and file helpers: per-antenna state, tag records
 * with a comparer by protocol, a log writer, spreadsheet and CSV export, and an error-rate
 * checker. ProgramLog works on files in the working directory whose names start with its prefix,
 * keeps only the newest of them, and appends timestamped lines to a freshly created file. The
 * static export methods either fill the first sheet of a new Excel workbook through COM interop or
 * write text lines directly. Exports go into a folder named for today's date beside the executing
 * assembly, under a file name not yet taken. ReaderExceptionChecker records error times in a fixed
 * array and reports when enough of them fall inside a time window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ModuleTech;
using Excel = Microsoft.Office.Interop.Excel; //导入Excel
using System.IO;

namespace ModuleReaderManager
{
    /// <summary>
    /// Pairs an antenna number with its connection flag; the read and write power fields are not
    /// set by the constructor and start at zero.
    /// </summary>
    public class AntAndBoll
    {
        public int antid=0;
        public bool isConn=false;
        public UInt16 rpower = 0;
        public UInt16 wpower = 0;

        public AntAndBoll(int ant,bool conn)
        {
            antid = ant;
            isConn = conn;
        }

    }
    /// <summary>
    /// Orders TagInfo records by their potl value's CompareTo, so sorting a list with it groups
    /// tags of the same protocol together.
    /// </summary>
    public class TagInfoCompPotl : IComparer<TagInfo>
    {
        public int Compare(TagInfo x, TagInfo y)
        {
            return x.potl.CompareTo(y.potl);
        }
    }
    public class TagInfo
    {
        public string epcid;
        public int readcnt;
        public int antid;
        public TagProtocol potl;
        public DateTime timestamp;
        public string emddatastr;
        public int RssiSum;
        public int RssiRaw;
        public int Frequency;
        public int Phase;
        public int ReadOffset;
        public int crc;

        public bool Isshow;
            
        /// <summary>
        /// Fields not assigned here keep their defaults: the remaining ints are zero and Isshow is
        /// false.
        /// </summary>
        public TagInfo(String epc,int rcnt,int ant,DateTime time,TagProtocol potl_,string emdstr)
        {
            epcid = epc;
            readcnt = rcnt;
            antid = ant;
            timestamp = time;
            potl = potl_;
            emddatastr = emdstr;

            RssiSum = 0;
            crc = 0;

           
        }
    }
    /// <summary>
    /// 按天产生日志
    /// 解析:
    /// 最终文件名preffixname +"_"yyyy-MM-dd HH-mm-ss
    /// logdayscnt表示日志文件保存的天数
    /// preffixname为日志文件前缀
    /// 构造:ProgramLog(4,"debuglog")
    /// </summary>
    public class ProgramLog
    {

        //程序日志文件保存天数
        private readonly int logdayscnt;
        //日志文件名前缀
        private readonly string preffixname = null;
        //程序日志文件更新日
        private DateTime lastupdate = DateTime.Now.Date;
        //当前日志文件
        private StreamWriter curlogfile = null;

        /// <summary>
        /// Old matching files are trimmed before the new file is created, so the file being opened
        /// is never among those deleted.
        /// </summary>
        public ProgramLog(int daycnts,string prefname)
        {
            logdayscnt = daycnts;
            preffixname = prefname;
            DelLogFile();
            // The file name is the prefix, an underscore and the creation time with hyphens
            // instead of colons, with no extension, e.g. "debuglog_2000-01-02 03-04-05" for a
            // prefix of "debuglog".
            curlogfile = File.CreateText(preffixname + "_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
        }
        
      /// <summary>
      /// With no file matching the prefix, lfs[0] throws.
      /// </summary>
      public  string GetOldLog()
      {
          //文件级其他操作
          DirectoryInfo root = null;
          root = new DirectoryInfo(Environment.CurrentDirectory);
          FileInfo[] files = root.GetFiles();
          //文件级其他操作完成
          
          List<DateLogFile> lfs = new List<DateLogFile>();
          // Matching is a plain prefix test on the file name, so any file starting with the prefix
          // counts, not only files this class created.
          foreach (FileInfo file in files)
          {
              //如果文件名有目标前缀,则添加
              if (file.Name.StartsWith(preffixname))
              {
                  lfs.Add(new DateLogFile(file));
              }
          }

          // DateLogFile sorts by creation time ascending, so index 0 is the oldest matching file.
          lfs.Sort();
          return lfs[0].logfi.Name;
      }

      public string GetCurLog()
      {
          //文件级其他操作
          DirectoryInfo root = null;
          root = new DirectoryInfo(Environment.CurrentDirectory);
          FileInfo[] files = root.GetFiles();
          //文件级其他操作完成

          List<DateLogFile> lfs = new List<DateLogFile>();
          foreach (FileInfo file in files)
          {
              //如果文件名有目标前缀,则添加
              if (file.Name.StartsWith(preffixname))
              {
                  lfs.Add(new DateLogFile(file));
              }
          }

          lfs.Sort();
          // The last element after the ascending sort is the most recently created matching file;
          // as in GetOldLog, an empty match list makes this index throw.
          return lfs[lfs.Count-1].logfi.Name;
      }

      /// <summary>
      /// 删除以前的日志文件,只保留最新的一个
      /// </summary>
      private void DelLogFile()
      {
          //文件级其他操作
          DirectoryInfo root = null;
            // Any exception from listing or deleting is caught and ignored, so a locked or missing
            // file does not stop construction or rotation.
            try
            {
                root = new DirectoryInfo(Environment.CurrentDirectory);
                FileInfo[] files = root.GetFiles();
                //文件级其他操作完成

                List<DateLogFile> lfs = new List<DateLogFile>();
                foreach (FileInfo file in files)
                {
                    //如果文件名有目标前缀,则添加
                    if (file.Name.StartsWith(preffixname))
                    {
                        lfs.Add(new DateLogFile(file));
                    }
                }

                //按创建时间升序排列
                lfs.Sort();
                int delcnt = 0;
             
                // With one or no matching file nothing is deleted; with five, the four oldest by
                // creation time are removed and only the newest stays.
                if(lfs.Count>1)
                {
                  //只保留最新的一个文件
                    delcnt = lfs.Count - 1;
                    for (int i = 0; i < delcnt; i++)
                    {
                        lfs[i].logfi.Delete();
                    }   
               }
                
            }
            catch 
            { 
               
            }
          
            finally
            {
           
            }
      }



        public void  WriteLine(String line)
        {
            DateTime time=DateTime.Now;
            time = time.Date;
            // Both sides are whole dates, so Days counts calendar days; with logdayscnt 4 and
            // lastupdate on day 1, rotation first happens on day 6, where the difference 5 exceeds
            // 4.
            if (time.Subtract(lastupdate).Days > logdayscnt)
            {
                // The current writer is released before trimming, so the file it held can be
                // handled by DelLogFile and a new writer replaces it.
                curlogfile.Dispose();
                DelLogFile();
                curlogfile = File.CreateText(preffixname + "_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                lastupdate = DateTime.Now.Date;
            }
            //写当前日志文件
            {
                // Each line gets the current time and "--" in front and is flushed right away, so
                // the file holds every line even if the program stops without disposing the
                // writer.
                curlogfile.WriteLine(DateTime.Now.ToString()+ "--" + line);
                curlogfile.Flush();
            }

           
        }


        //存储已经xlsx文件
        public static void addXlsx(String xlsxName, List<TagReadData> pairs,bool IsEchipPhase)
        {
            // Starts an Excel instance through COM and adds a new workbook; the sheet, workbook
            // and application are released at the end in reverse order of use.
            Excel.Application excel = new Excel.Application();
            Excel.Workbook excelBook = excel.Workbooks.Add(Type.Missing);


            Excel.Worksheet excelSheet =(Excel.Worksheet)excelBook.Sheets[1];
            excelSheet.Cells.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            // Row 1 holds the headers, so the first tag lands in row 2 and each later tag one row
            // lower.
            int i = 1;
            excelSheet.Cells[1, 1] = "读次数";
            excelSheet.Cells[1, 2] = "EPC Id";
            Excel.Range range = excelSheet.Cells[1, 2];
            range.ColumnWidth = 25;
            excelSheet.Cells[1, 3] = "天线";
            excelSheet.Cells[1, 4] = "附加数据";
            excelSheet.Cells[1, 5] = "RSSI";
            excelSheet.Cells[1, 6] = "频率";
            excelSheet.Cells[1, 7] = "相位";
            Excel.Range range2 = excelSheet.Cells[1, 7];
            range2.ColumnWidth = 15;
            excelSheet.Cells[1, 8] = "时间戳";
            foreach (var item in pairs)
            {
                ++i;
                excelSheet.Cells[i, 1] = item.ReadCount;
                excelSheet.Cells[i, 2] = item.EPCString;
                excelSheet.Cells[i, 3] = item.Antenna;
                excelSheet.Cells[i, 4] = item.EMDDataString;
                excelSheet.Cells[i, 5] = item.Rssi;
                excelSheet.Cells[i, 6] = item.Frequency;
                if (IsEchipPhase)
                {
                 // The upper and lower 16 bits of Phase are read as two values, each scaled by
                 // 360/4096 to degrees; an upper half of 1024 gives 90.0 and a lower half of 2048
                 // gives 180.0, shown as "90/180".
                 float phaseI= (float)((item.Phase & (0xFFFF0000U)) >> 16) / 4096 * 360f;
                 float phaseQ = (float)((item.Phase & (0x0000FFFFU)) >> 0) / 4096 * 360f;
                 
                 excelSheet.Cells[i, 7] = Math.Round( phaseI,2).ToString() + "/" + Math.Round(phaseQ,2).ToString();
                }
                else
                {
                // Only the low 6 bits of Phase are used, scaled by 180/64; a value of 32 gives
                // 90.0 degrees.
                float phase = (item.Phase & 0x0000003F) * 180.0f / 64.0f;
                excelSheet.Cells[i, 7] = Math.Round(phase,2).ToString();
                }
                excelSheet.Cells[i, 8] = item.ReadOffset;
            }

            //存储
            string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            // The output folder is named for today's date and sits next to the executing assembly,
            // not in the working directory used by the log.
            string dir = DateTime.Now.ToString("yyyy-MM-dd");
            if (!Directory.Exists(path + "\\" + dir))
            {
                Directory.CreateDirectory(path + "\\" + dir);
            }
            string calPath = path + "\\" + dir + "\\" + xlsxName + ".csv";
            // Tries name.csv first, then name_0.csv, name_1.csv and so on; if name.csv and
            // name_0.csv exist, the loop stops at name_1.csv.
            for (int count = 0; count < int.MaxValue; count++)
            {
               if(!File.Exists(calPath))
                    break;
                else
                    calPath = path + "\\" + dir + "\\" + xlsxName + "_" + count.ToString()+ ".csv";
            }
            
   
                // The workbook is saved to the chosen path ending in .csv; only the access mode is
                // given, every other SaveAs option is left to Excel's defaults.
                excelBook.SaveAs(calPath, Type.Missing, Type.Missing, Type.Missing,
    Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);



            // The workbook is closed and Excel quit before the COM references are released.
            excelBook.Close(Type.Missing, Type.Missing, Type.Missing);
            excel.Quit();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelSheet);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelBook);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excel);
        }

        //存储已经xlsx文件
        public static void addXlsx2(String xlsxName, List<ModuleReadData> pairs)
        {
            Excel.Application excel = new Excel.Application();
            Excel.Workbook excelBook = excel.Workbooks.Add(Type.Missing);

            Excel.Worksheet excelSheet = (Excel.Worksheet)excelBook.Sheets[1];
            excelSheet.Cells.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            // Same layout as addXlsx: headers in row 1 and one row per reading from row 2 on.
            int i = 1;
            excelSheet.Cells[1, 1] = "天线Id";
            excelSheet.Cells[1, 2] = "频率";
            excelSheet.Cells[1, 3] = "天线连接状态";
            excelSheet.Cells[1, 4] = "return loss";
            excelSheet.Cells[1, 5] = "驻波比";
            excelSheet.Cells[1, 6] = "模块温度";
            excelSheet.Cells[1, 7] = "时间戳";
            foreach (var item in pairs)
            {
                ++i;
                excelSheet.Cells[i, 1] = item.Antx;
                excelSheet.Cells[i, 2] = item.Fre;
                excelSheet.Cells[i, 3] = item.AntConect;
                excelSheet.Cells[i, 4] = item.AntRl;
                // Raises 10 to AntRl divided by 10 and then by 20, turning the return loss into an
                // amplitude ratio; for an exponent of 1 the ratio is 10.
                float antRln = 1.0f * (float)Math.Pow(10, item.AntRl / 10 / 20);
                // Turns the ratio into a standing wave ratio as (1+r)/(r-1); a ratio of 10 gives
                // 11/9, written as "1.22".
                excelSheet.Cells[i, 5] = ((1 + antRln) / (antRln - 1)).ToString("#.00");
                excelSheet.Cells[i, 6] = item.ModuTemp;
                excelSheet.Cells[i, 7] = item.Time;
                Excel.Range range = excelSheet.Cells[i, 7];
                // Writes the time a second time through set_Value on the cell range and widens the
                // column to 25 so the value fits.
                range.set_Value(System.Reflection.Missing.Value, item.Time);
                range.ColumnWidth = 25;
            }
            //存储
            string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            string dir = DateTime.Now.ToString("yyyy-MM-dd");
            if (!Directory.Exists(path + "\\" + dir))
            { Directory.CreateDirectory(path + "\\" + dir); }
            // Same free-name search as in addXlsx, giving name.csv or the first name_N.csv not yet
            // present.
            string calPath = path + "\\" + dir + "\\" + xlsxName + ".csv";
            for (int count = 0; count < int.MaxValue; count++)
            {
                if (!File.Exists(calPath))
                    break;
                else
                    calPath = path + "\\" + dir + "\\" + xlsxName + "_" + count.ToString() + ".csv";
            }

            excelBook.SaveAs(calPath, Type.Missing, Type.Missing, Type.Missing,
Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange,
Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            excelBook.Close(Type.Missing, Type.Missing, Type.Missing);
            excel.Quit();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelSheet);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excelBook);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(excel);
        }


        //存储已经csv文件
        public static void addCsv(String csvName, string headline, List<string> wline)
        {
            string basePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            string dir = DateTime.Now.ToString("yyyy-MM-dd");
            if (!Directory.Exists(basePath + "\\" + dir))
                Directory.CreateDirectory(basePath + "\\" + dir);
            // paththe and path are built in parallel for the same name; existence is checked with
            // paththe, while the file is written through path.
            string paththe = basePath + "\\" + dir + "\\" + csvName + ".csv";
            string path = System.IO.Path.Combine(basePath + "\\" + dir, csvName + ".csv");
            for (int count = 0; count < int.MaxValue; count++)
            {
                if (!File.Exists(paththe))
                { break; }
                else { paththe = basePath + "\\" + dir + "\\" + csvName + "_" + count.ToString() + ".csv"; path = System.IO.Path.Combine(basePath + "\\" + dir, string.Format("{0}_{1}.csv", csvName, count)); }
            }
            // An empty file is created and closed, then deleted through FileInfo, and CreateText
            // creates it again for writing.
            File.Create(path).Close();
            FileInfo myFile = new FileInfo(path);
            myFile.Delete();
            // The header comes first, then every entry of wline on its own line, in list order; an
            // empty list leaves a file holding only the header.
            StreamWriter wt = myFile.CreateText();
            wt.WriteLine(headline);
            for (int i = 0; i < wline.Count; i++)
            {
                wt.WriteLine(wline[i]);
            }
            wt.Flush();
            wt.Close();
        }

        //用于判断当天删除的日志文件
        private class DateLogFile:IComparable<DateLogFile>
        {
            public FileInfo logfi;

            public DateLogFile(FileInfo fi)
            {
                logfi = fi;
            }


            /// <summary>
            /// Compares by file creation time, which gives the ascending order that the log methods
            /// rely on to tell oldest from newest.
            /// </summary>
            public int CompareTo(DateLogFile other)
            {
                return logfi.CreationTime.CompareTo(other.logfi.CreationTime);
            }
        }

    }
    /// <summary>
    /// Counts errors in a fixed-size array of timestamps and answers whether a run of them happened
    /// within maxdursec seconds of the first.
    /// </summary>
    class ReaderExceptionChecker
    {
        DateTime[] dts;
        //间隔秒数时间
        readonly int maxdursec;
        int index;
        public ReaderExceptionChecker(int maxerrcnt,int dursec)
        {
            dts = new DateTime[maxerrcnt];
            index=0;
            maxdursec=dursec;
        }

        /// <summary>
        /// Stores the current time at the next slot and advances the count; IsTrigger is what
        /// brings the count back to zero.
        /// </summary>
        public void AddErr()
        {
            dts[index++] = DateTime.Now;
        }

        public bool IsTrigger()
        {
            DateTime dt = DateTime.Now;
            // The check only runs once the count reaches one less than the array length, e.g.
            // after 4 errors for a maxerrcnt of 5.
            if (index == dts.Length-1)
            {
                // True when less than maxdursec seconds have passed since the first recorded
                // error; with a window of 10, a check 8 seconds after it returns true and leaves
                // the count as it is.
                if (dt.Subtract(dts[0]).TotalSeconds < maxdursec)
                {return true; }
                // Past the window the count restarts at zero, so later errors overwrite the stored
                // times from the first slot.
                index = 0;//重新计数
            }
            
            return false;
        }


    }
}
