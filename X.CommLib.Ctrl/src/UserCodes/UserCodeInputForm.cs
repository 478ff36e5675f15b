/*
 * Shows a modal dialog with a code image and a text box and returns what the user typed.
 * GetUserCode writes the given bytes to a temp file for the picture box, then blocks in ShowDialog
 * while Load starts a one-minute countdown that the timer ticks down and that cancels the dialog
 * when it runs out. The refresh button, shown only when CodeDataGatter is set at load time,
 * fetches new bytes through it and swaps the temp file. The current temp path is shared between
 * the image update and FormClosing, which deletes the last file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Logs;

namespace X.CommLib.Ctrl.UserCodes
{
    public class UserCodeInputForm : Form
    {
        /// <summary>
        /// Deadline for the countdown, set in Load and compared with the clock on every tick.
        /// </summary>
        private DateTime _exitTime;
        private Container components;
        private Label descLabel;
        private PictureBox userCodePictureBox;
        private TextBox usercodeTextBox;
        private Button okButton;
        private Timer exitTimer;
        private string userCodeImgPath;
        private Label remainTimeLabel;
        private Button refreshButton;

        public UserCodeInputForm()
        {
            InitializeComponent();
        }

        public IGetUserCodeDataGatter CodeDataGatter { get; set; }

        public string GetUserCode(string title, string desc, byte[] userCodeData, IWin32Window owner = null)
        {
            if (!string.IsNullOrEmpty(title))
            {
                Text = title;
            }
            if (!string.IsNullOrEmpty(desc))
            {
                descLabel.Text = desc;
            }
            UpdateUserCodeImage(userCodeData);

            // Any close other than OK, including the timeout, yields an empty string instead of
            // the typed text.
            if (ShowDialog(owner) != DialogResult.OK)
            {
                return string.Empty;
            }

            return usercodeTextBox.Text.Trim();
        }

        private void ExitTimerTick(object sender, EventArgs e)
        {
            // Example: with 12.345 s left the label shows "12.35"; no interval is set, so the
            // timer ticks at its default, and at zero or below the dialog closes as Cancel.
            var second = (_exitTime - DateTime.Now).TotalSeconds;
            if (second <= 0)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            remainTimeLabel.Text = second.ToString("0.00");
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void RefreshButtonClick(object sender, EventArgs e)
        {
            // Read once into a local so the null check and the call use the same gatherer.
            var codeDataGatter = CodeDataGatter;
            if (codeDataGatter == null)
            {
                return;
            }
            try
            {
                // Cleared first, so if the fetch throws the box shows nothing while the previous
                // temp path is kept for closing to delete.
                userCodePictureBox.Image = null;
                var userCodeData = codeDataGatter.GetUserCodeData();
                UpdateUserCodeImage(userCodeData);
            }
            catch (Exception ex)
            {
                
                var userInfo = string.Format("{0}{1}{2}", "获取验证码数据发生错误", Environment.NewLine, ex.Message);
                MessageBox.Show(userInfo,"获取验证码数据发生错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The picture box loads from a path, so the bytes go to a new temp file. The path is kept
        /// so a refresh or FormClosing can delete it. File.WriteAllBytes throws on null data.
        /// </summary>
        private void UpdateUserCodeImage(byte[] userCodeData)
        {
            string tempFileName = Path.GetTempFileName();
            File.WriteAllBytes(tempFileName, userCodeData);
            userCodePictureBox.ImageLocation = tempFileName;
            // The new file is already in place before the old one is deleted; on the first call
            // there is no previous path.
            if (!string.IsNullOrEmpty(userCodeImgPath)) File.Delete(userCodeImgPath);
            userCodeImgPath = tempFileName;
        }

        private void UserCodeInputFormFormClosing(object sender, FormClosingEventArgs e)
        {
            string tempImgPath = userCodeImgPath;
            if (!string.IsNullOrEmpty(tempImgPath) && File.Exists(tempImgPath))
            {
                File.Delete(tempImgPath);
            }
        }

        private void UserCodeInputFormLoad(object sender, EventArgs e)
        {
            _exitTime = DateTime.Now + TimeSpan.FromMinutes(1);
            exitTimer.Start();
            // The gatherer is checked only here, so setting it after Load does not reveal the
            // button.
            refreshButton.Visible = CodeDataGatter != null;
            this.TopWindow();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserCodeInputForm));
            descLabel = new System.Windows.Forms.Label();
            userCodePictureBox = new System.Windows.Forms.PictureBox();
            usercodeTextBox = new System.Windows.Forms.TextBox();
            okButton = new System.Windows.Forms.Button();
            exitTimer = new System.Windows.Forms.Timer(components);
            remainTimeLabel = new System.Windows.Forms.Label();
            refreshButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(userCodePictureBox)).BeginInit();
            SuspendLayout();
            // 
            // descLabel
            // 
            descLabel.Location = new System.Drawing.Point(12, 9);
            descLabel.Name = "descLabel";
            descLabel.Size = new System.Drawing.Size(411, 39);
            descLabel.TabIndex = 0;
            descLabel.Text = "请输入用户识别码";
            // 
            // userCodePictureBox
            // 
            userCodePictureBox.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            userCodePictureBox.Location = new System.Drawing.Point(15, 51);
            userCodePictureBox.Name = "userCodePictureBox";
            userCodePictureBox.Size = new System.Drawing.Size(235, 76);
            userCodePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            userCodePictureBox.TabIndex = 1;
            userCodePictureBox.TabStop = false;
            // 
            // usercodeTextBox
            // 
            usercodeTextBox.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            usercodeTextBox.Location = new System.Drawing.Point(256, 51);
            usercodeTextBox.Name = "usercodeTextBox";
            usercodeTextBox.Size = new System.Drawing.Size(167, 23);
            usercodeTextBox.TabIndex = 2;
            // 
            // okButton
            // 
            okButton.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            okButton.Location = new System.Drawing.Point(348, 104);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 3;
            okButton.Text = "确定";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OkButtonClick;
            // 
            // exitTimer
            // 
            exitTimer.Tick += ExitTimerTick;
            // 
            // remainTimeLabel
            // 
            remainTimeLabel.AutoSize = true;
            remainTimeLabel.Location = new System.Drawing.Point(256, 77);
            remainTimeLabel.Name = "remainTimeLabel";
            remainTimeLabel.Size = new System.Drawing.Size(17, 17);
            remainTimeLabel.TabIndex = 4;
            remainTimeLabel.Text = "...";
            // 
            // refreshButton
            // 
            refreshButton.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            refreshButton.Location = new System.Drawing.Point(259, 104);
            refreshButton.Name = "refreshButton";
            refreshButton.Size = new System.Drawing.Size(75, 23);
            refreshButton.TabIndex = 5;
            refreshButton.Text = "刷新";
            refreshButton.UseVisualStyleBackColor = true;
            refreshButton.Visible = false;
            refreshButton.Click += RefreshButtonClick;
            // 
            // UserCodeInputForm
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(435, 140);
            Controls.Add(refreshButton);
            Controls.Add(remainTimeLabel);
            Controls.Add(okButton);
            Controls.Add(usercodeTextBox);
            Controls.Add(userCodePictureBox);
            Controls.Add(descLabel);
            Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Margin = new Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UserCodeInputForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "输入用户识别码";
            FormClosing += UserCodeInputFormFormClosing;
            Load += UserCodeInputFormLoad;
            ((System.ComponentModel.ISupportInitialize)(userCodePictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
