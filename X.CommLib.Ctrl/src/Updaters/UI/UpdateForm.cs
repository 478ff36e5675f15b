using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Logs;

namespace X.CommLib.Ctrl.Updaters.UI
{
    /// <summary>
    /// Shows the progress and the log of an Updater that runs off the UI thread, then closes and
    /// hands on its result or its error.
    /// </summary>
    public class UpdateForm : Form, IUpdater
    {
        private ProgressBar progressBar;
        private ListBox logListBox;

        public UpdateForm()
        {
            InitializeComponent();
        }

        public event LoggingEventHandler OnLogginEvent;

        public string IndexUrl { get; set; }

        public string Target { get; set; }

        public Version LocalVersion { get; set; }

        public bool IsBusy { get; private set; }

        public UpdateResult Start()
        {
            var updater = new Updater { IndexUrl = IndexUrl, Target = Target, LocalVersion = LocalVersion };
            updater.OnLogginEvent += (sender, args) =>
            {
                WinFormExtension.BeginInvoke(logListBox, () => logListBox.Items.Add(args.Message));
                OnLogginEvent?.Invoke(this, args);
            };
            updater.OnDownloadProcessEvent += (sender, args) =>
                WinFormExtension.BeginInvoke(progressBar, () => progressBar.Value = args.Index * 100 / args.Count);

            UpdateResult result = null;
            Exception error = null;
            Shown += (sender, args) => new Thread(() =>
            {
                try
                {
                    result = updater.Start();
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                WinFormExtension.BeginInvoke(this, Close);
            }) { IsBackground = true }.Start();

            try
            {
                IsBusy = true;
                ShowDialog();
            }
            finally
            {
                IsBusy = false;
            }

            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();

            return result;
        }

        private void InitializeComponent()
        {
            this.progressBar = new ProgressBar();
            this.logListBox = new ListBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Dock = DockStyle.Top;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(480, 23);
            // 
            // logListBox
            // 
            this.logListBox.Dock = DockStyle.Fill;
            this.logListBox.Name = "logListBox";
            // 
            // UpdateForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 240);
            this.Controls.Add(this.logListBox);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "升级";
            this.ResumeLayout(false);
        }
    }
}
