namespace PinterestRankTool
{
    partial class StringListViewUserControl
    {
        System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.clearItemsButtonX = new DevComponents.DotNetBar.ButtonX();
            this.importItemsButtonX = new DevComponents.DotNetBar.ButtonX();
            this.deleteItemButtonX = new DevComponents.DotNetBar.ButtonX();
            this.addItemButtonX = new DevComponents.DotNetBar.ButtonX();
            this.itemListView = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.firstColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.titleLabelX = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // clearItemsButtonX
            // 
            this.clearItemsButtonX.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.clearItemsButtonX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.clearItemsButtonX.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.clearItemsButtonX.Location = new System.Drawing.Point(360, 119);
            this.clearItemsButtonX.Name = "clearItemsButtonX";
            this.clearItemsButtonX.Size = new System.Drawing.Size(75, 23);
            this.clearItemsButtonX.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.clearItemsButtonX.TabIndex = 35;
            this.clearItemsButtonX.Click += new System.EventHandler(this.ClearItemsButtonXClick);
            // 
            // importItemsButtonX
            // 
            this.importItemsButtonX.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.importItemsButtonX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.importItemsButtonX.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.importItemsButtonX.Location = new System.Drawing.Point(360, 61);
            this.importItemsButtonX.Name = "importItemsButtonX";
            this.importItemsButtonX.Size = new System.Drawing.Size(75, 23);
            this.importItemsButtonX.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.importItemsButtonX.TabIndex = 34;
            this.importItemsButtonX.Click += new System.EventHandler(this.ImportItemsButtonXClick);
            // 
            // deleteItemButtonX
            // 
            this.deleteItemButtonX.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.deleteItemButtonX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteItemButtonX.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.deleteItemButtonX.Location = new System.Drawing.Point(360, 90);
            this.deleteItemButtonX.Name = "deleteItemButtonX";
            this.deleteItemButtonX.Size = new System.Drawing.Size(75, 23);
            this.deleteItemButtonX.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.deleteItemButtonX.TabIndex = 33;
            this.deleteItemButtonX.Click += new System.EventHandler(this.DeleteItemButtonXClick);
            // 
            // addItemButtonX
            // 
            this.addItemButtonX.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.addItemButtonX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addItemButtonX.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.addItemButtonX.Location = new System.Drawing.Point(360, 32);
            this.addItemButtonX.Name = "addItemButtonX";
            this.addItemButtonX.Size = new System.Drawing.Size(75, 23);
            this.addItemButtonX.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeMobile2014;
            this.addItemButtonX.TabIndex = 32;
            this.addItemButtonX.Click += new System.EventHandler(this.AddItemButtonXClick);
            // 
            // itemListView
            // 
            this.itemListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.itemListView.BackColor = System.Drawing.Color.White;
            this.itemListView.Border.Class = "ListViewBorder";
            this.itemListView.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.firstColumnHeader});
            this.itemListView.DisabledBackColor = System.Drawing.Color.Empty;
            this.itemListView.ForeColor = System.Drawing.Color.Black;
            this.itemListView.Location = new System.Drawing.Point(3, 32);
            this.itemListView.Name = "itemListView";
            this.itemListView.Size = new System.Drawing.Size(351, 150);
            this.itemListView.TabIndex = 31;
            this.itemListView.UseCompatibleStateImageBehavior = false;
            this.itemListView.View = System.Windows.Forms.View.Details;
            // 
            // titleLabelX
            // 
            this.titleLabelX.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabelX.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.titleLabelX.Location = new System.Drawing.Point(3, 3);
            this.titleLabelX.Name = "titleLabelX";
            this.titleLabelX.Size = new System.Drawing.Size(432, 23);
            this.titleLabelX.TabIndex = 30;
            // 
            // StringListViewUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.clearItemsButtonX);
            this.Controls.Add(this.importItemsButtonX);
            this.Controls.Add(this.deleteItemButtonX);
            this.Controls.Add(this.addItemButtonX);
            this.Controls.Add(this.itemListView);
            this.Controls.Add(this.titleLabelX);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "StringListViewUserControl";
            this.Size = new System.Drawing.Size(438, 185);
            this.Load += new System.EventHandler(this.StringListViewUserControlLoad);
            this.ResumeLayout(false);
        }

        DevComponents.DotNetBar.ButtonX clearItemsButtonX;
        DevComponents.DotNetBar.ButtonX importItemsButtonX;
        DevComponents.DotNetBar.ButtonX deleteItemButtonX;
        DevComponents.DotNetBar.ButtonX addItemButtonX;
        DevComponents.DotNetBar.Controls.ListViewEx itemListView;
        System.Windows.Forms.ColumnHeader firstColumnHeader;
        DevComponents.DotNetBar.LabelX titleLabelX;
    }
}
