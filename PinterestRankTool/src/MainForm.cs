using System;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Ctrl.Logs;

namespace PinterestRankTool
{
    /// <summary>
    /// The program's window: the work panel, a status line with its log and a progress bar.
    /// </summary>
    public class MainForm : Form
    {
        private readonly LogStatusBarHelper logStatusBarHelper = new LogStatusBarHelper();
        private WorkUserControl workUserControl;
        private Panel statusPanel;
        private Label statusLabel;
        private ProgressBar progressBar;

        public MainForm()
        {
            InitializeComponent();

            logStatusBarHelper.AttachStatusBar(statusLabel);
            workUserControl.OnLogginEvent += (sender, args) => logStatusBarHelper.AddLog(args);
            workUserControl.OnProgressChanged += (sender, args) =>
                WinFormExtension.BeginInvoke(progressBar, () => progressBar.Value = args.ProgressPercentage);
        }

        private void MainFormLoad(object sender, EventArgs e)
        {
            // The panel's own Load has filled its drop-down lists by now, so the saved values show.
            workUserControl.Init(WorkSetting.LoadDefaultSetting());
        }

        private void InitializeComponent()
        {
            this.workUserControl = new WorkUserControl();
            this.statusPanel = new Panel();
            this.statusLabel = new Label();
            this.progressBar = new ProgressBar();
            this.statusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // workUserControl
            // 
            this.workUserControl.Dock = DockStyle.Fill;
            this.workUserControl.Name = "workUserControl";
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.statusLabel);
            this.statusPanel.Controls.Add(this.progressBar);
            this.statusPanel.Dock = DockStyle.Bottom;
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(774, 24);
            // 
            // statusLabel
            // 
            this.statusLabel.Dock = DockStyle.Fill;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar
            // 
            this.progressBar.Dock = DockStyle.Right;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(200, 24);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 538);
            this.Controls.Add(this.workUserControl);
            this.Controls.Add(this.statusPanel);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pinterest 排名工具";
            this.Load += this.MainFormLoad;
            this.statusPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
