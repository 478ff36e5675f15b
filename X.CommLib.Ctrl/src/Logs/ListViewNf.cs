using System.Windows.Forms;

namespace X.CommLib.Ctrl.Logs
{
    /// <summary>
    ///     自定义的高性能ListView，以支持双缓存
    /// </summary>
    internal class ListViewNf : ListView
    {
        /// <summary>
        /// 构造一个自定义的高性能 ListView 实例
        /// </summary>
        public ListViewNf()
        {
            // Double buffering reduces flicker when rows are added at a high rate.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
        }

        /// <summary>
        /// 0x14 is WM_ERASEBKGND.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //屏蔽背景擦除消息，以减少高频率刷新的情况下的工作闪烁
            if (m.Msg != 0x14)
                base.WndProc(ref m);
        }
    }
}
