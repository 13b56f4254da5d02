// Stand-in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel), which
// can't be had here. A workbook holds one sheet whose cells keep what is set; SaveAs writes them
// to the file it is given as comma-separated rows in UTF-8. There is no COM behind it, so
// Marshal.ReleaseComObject refuses these objects under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignLeft = -4131 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class Application
    {
        public Workbooks Workbooks = new Workbooks();

        /// <summary>
        /// Quit does nothing in this stub, whereas Excel's Quit closes the running application.
        /// </summary>
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Add(object template)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Sheets = new Sheets();

        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            // Every argument except filename is ignored here, while Excel honours fileFormat and
            // the other options; also, a sheet with no cells set makes ToCsv's Max throw, where
            // Excel would save an empty workbook.
            File.WriteAllText((string)filename, ((Worksheet)Sheets[1]).ToCsv(), new UTF8Encoding(false));
        }

        public void Close(object saveChanges, object filename, object routeWorkbook) { }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        public object this[object index]
        {
            get { return sheets[Convert.ToInt32(index) - 1]; }
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> values = new Dictionary<Tuple<int, int>, object>();

        public Range Cells
        {
            get { return new Range(this, 0, 0); }
        }

        internal string ToCsv()
        {
            StringBuilder csv = new StringBuilder();
            int rows = values.Keys.Max(k => k.Item1), columns = values.Keys.Max(k => k.Item2);
            for (int row = 1; row <= rows; row++)
            {
                for (int column = 1; column <= columns; column++)
                {
                    object value;
                    string text = values.TryGetValue(Tuple.Create(row, column), out value) ? Convert.ToString(value) : "";
                    if (text.IndexOfAny(new char[] { ',', '"', '\n' }) >= 0)
                        text = "\"" + text.Replace("\"", "\"\"") + "\"";
                    csv.Append(column > 1 ? "," : "").Append(text);
                }
                csv.Append("\r\n");
            }
            return csv.ToString();
        }
    }

    /// <summary>A single cell, or with row and column 0 all the cells of a sheet.</summary>
    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int row, column;

        internal Range(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public dynamic this[object rowIndex, object columnIndex]
        {
            get { return new Range(sheet, Convert.ToInt32(rowIndex), Convert.ToInt32(columnIndex)); }
            set { new Range(sheet, Convert.ToInt32(rowIndex), Convert.ToInt32(columnIndex)).set_Value(Type.Missing, value); }
        }

        /// <summary>
        /// Alignment and width are only stored in this stub and never reach the saved file; Excel
        /// applies them to the cells.
        /// </summary>
        public object HorizontalAlignment { get; set; }

        public object ColumnWidth { get; set; }

        public void set_Value(object rangeValueDataType, object value)
        {
            sheet.values[Tuple.Create(row, column)] = value;
        }
    }
}
