/*
 * A ListView with double buffering turned on from construction, so frequent repaints flicker less.
 */
using System;
using System.Windows.Forms;

namespace ModuleReaderManager
{
    /// <summary>
    /// 双缓冲ListView,刷新时不闪烁
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
