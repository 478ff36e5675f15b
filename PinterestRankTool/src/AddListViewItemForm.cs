using System;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;

namespace PinterestRankTool
{
    /// <summary>
    /// Asks for one value to add to a list; OK on an empty value is refused.
    /// </summary>
    public class AddListViewItemForm : Form
    {
        private string itemType;
        private Label valueLabel;
        private TextBox valueTextBox;
        private Button okButton;
        private Button cancelButton;

        public AddListViewItemForm()
        {
            InitializeComponent();
        }

        public string ItemType
        {
            get { return this.itemType; }
            set
            {
                this.itemType = value;
                this.Text = string.Format("添加{0}", value);
                this.valueLabel.Text = string.Format("{0}：", value);
            }
        }

        public string ItemValue => this.valueTextBox.Text.Trim();

        private void OkButtonClick(object sender, EventArgs e)
        {
            if (this.ItemValue.Length == 0)
            {
                MessageBoxHelper.ShowInfo(this, string.Format("请输入{0}", this.ItemType), "提示");
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.valueLabel = new Label();
            this.valueTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // valueLabel
            // 
            this.valueLabel.AutoSize = true;
            this.valueLabel.Location = new System.Drawing.Point(12, 15);
            this.valueLabel.Name = "valueLabel";
            // 
            // valueTextBox
            // 
            this.valueTextBox.Location = new System.Drawing.Point(12, 38);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(320, 23);
            this.valueTextBox.TabIndex = 0;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(176, 72);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "确定";
            this.okButton.Click += this.OkButtonClick;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(257, 72);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "取消";
            // 
            // AddListViewItemForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 107);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.valueTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddListViewItemForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
