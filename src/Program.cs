/*
 * Runs the batch EPC write window on the reader named by args[0]; with no argument, indexing args
 * throws before any window opens.
 */
using System;
using System.Windows.Forms;

namespace ModuleReaderManager
{
    static class Program
    {
        /// <summary>
        /// 打开第一个参数给出的读写器,显示批量写EPC窗口
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new Form_WriteEPC(ModuleTech.Reader.Create(args[0]), new ReaderParams()));
        }
    }
}
