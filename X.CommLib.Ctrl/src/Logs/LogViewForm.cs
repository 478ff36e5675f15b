using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Threader;

namespace X.CommLib.Ctrl.Logs
{
    /// <summary>
    /// Lists each log with its time, message and error.
    /// </summary>
    public class LogViewForm : Form
    {
        private ListViewNf logListView;
        private ColumnHeader timeColumnHeader;
        private ColumnHeader messageColumnHeader;
        private ColumnHeader errorColumnHeader;

        public LogViewForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// May be called from any thread.
        /// </summary>
        public void AddLogs(object sender, params LoggingEventArgs[] argses)
        {
            var items = System.Array.ConvertAll(argses, args => new ListViewItem(new[]
            {
                args.Time.ToString("HH:mm:ss"), args.Message, args.Error == null ? string.Empty : args.Error.Message
            }));
            WinFormExtension.BeginInvoke(logListView, () => logListView.Items.AddRange(items));
        }

        private void InitializeComponent()
        {
            this.logListView = new ListViewNf();
            this.timeColumnHeader = new ColumnHeader();
            this.messageColumnHeader = new ColumnHeader();
            this.errorColumnHeader = new ColumnHeader();
            this.SuspendLayout();
            // 
            // logListView
            // 
            this.logListView.Columns.AddRange(new[] { this.timeColumnHeader, this.messageColumnHeader, this.errorColumnHeader });
            this.logListView.Dock = DockStyle.Fill;
            this.logListView.FullRowSelect = true;
            this.logListView.Name = "logListView";
            this.logListView.View = View.Details;
            // 
            // timeColumnHeader
            // 
            this.timeColumnHeader.Text = "时间";
            this.timeColumnHeader.Width = 80;
            // 
            // messageColumnHeader
            // 
            this.messageColumnHeader.Text = "消息";
            this.messageColumnHeader.Width = 400;
            // 
            // errorColumnHeader
            // 
            this.errorColumnHeader.Text = "错误";
            this.errorColumnHeader.Width = 200;
            // 
            // LogViewForm
            // 
            this.ClientSize = new System.Drawing.Size(700, 400);
            this.Controls.Add(this.logListView);
            this.Name = "LogViewForm";
            this.ShowInTaskbar = false;
            this.Text = "日志";
            this.ResumeLayout(false);
        }
    }
}
