namespace X.CommLib.Ctrl.WebControls
{
    partial class WebControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.innerWebBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // innerWebBrowser
            // 
            this.innerWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.innerWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.innerWebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.innerWebBrowser.Name = "innerWebBrowser";
            this.innerWebBrowser.Size = new System.Drawing.Size(773, 647);
            this.innerWebBrowser.TabIndex = 0;
            this.innerWebBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.innerWebBrowser_DocumentCompleted);
            // 
            // WebControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.innerWebBrowser);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "WebControl";
            this.Size = new System.Drawing.Size(773, 647);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser innerWebBrowser;
    }
}
