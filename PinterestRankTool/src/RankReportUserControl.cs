/*
 * Shows pin rank results in a tab control: an overall tab whose list view receives every item,
 * plus one tab per domain, created the first time that domain appears. AddPinRankItems feeds both;
 * AddPinRankItem finds or creates the domain's list view under a lock inside Invoke, and
 * CreatePinRankListView builds its tab and panel on the UI thread. The pinRankListViews dictionary
 * links domains to their views; Clear empties it and removes every tab except the overall one, so
 * later items rebuild domain tabs.
 */
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using X.CommLib.Ctrl.Forms;

namespace PinterestRankTool
{
	public class RankReportUserControl : UserControl
	{
		/// <summary>
		/// Maps each domain to the list view shown in its tab; written only inside lock(this).
		/// </summary>
		private readonly IDictionary<string, PinRankListView> pinRankListViews;

        private IContainer components;

        public RankReportUserControl()
		{
			// Keys ignore case, so domains differing only in letter case share one tab.
			pinRankListViews = new Dictionary<string, PinRankListView>(StringComparer.OrdinalIgnoreCase);
			InitializeComponent();
		}

		/// <summary>
		/// Items go to the overall list in one batch, then one at a time to their domain's list:
		/// two a.com items and one b.com item give three items overall, two in a tab a.com and one
		/// in b.com. An empty array adds nothing and creates no tab.
		/// </summary>
		public void AddPinRankItems(PinRankItem[] pinRankItems)
		{
            mainPinRankListView.AddPinRankItems(pinRankItems);
            foreach (var pinRankItem in pinRankItems)
            {
                AddPinRankItem(pinRankItem.Domain, pinRankItem);
            }
		}

		public void Clear()
		{
			// The overall list view is emptied but its tab stays; only domain tabs are removed
			// below.
			mainPinRankListView.Clear();
			lock (this)
			{
				this.pinRankListViews.Clear();
				this.Invoke((() =>
				{
					this.mainTabControl.ScrollOffset = 0;
					IEnumerable<TabItem> tabs = this.mainTabControl.Tabs.Cast<TabItem>().Where(tab => tab != mainTabItem);
					// Materialize the query before removing, since the Where filter reads the Tabs
					// collection being changed.
					TabItem[] tabItems = tabs as TabItem[] ?? tabs.ToArray();

					tabItems.ToList().ForEach(item => this.mainTabControl.Tabs.Remove(item));
					// Each tab's attached panel must also leave Controls, or it stays inside the
					// tab control.
					tabItems.ToList().ForEach(item => this.mainTabControl.Controls.Remove(item.AttachedControl));
					// The removed tabs are disposed with their panels and list views, freeing their windows.
					tabItems.ToList().ForEach(item => { item.AttachedControl.Dispose(); item.Dispose(); });
				}));
			}
		}

		private void AddPinRankItem(string domain, PinRankItem pinRankItem)
		{
			PinRankListView listView = null;

			// The check and the add share one lock, so two threads adding the same domain get a
			// single tab. Both run on the UI thread, so no worker waits for it while holding the
			// lock that Clear takes there.
			this.Invoke(() =>
			{
				lock (this)
				{
					if (!pinRankListViews.TryGetValue(domain, out listView))
					{
						listView = CreatePinRankListView(domain);
						pinRankListViews.Add(domain, listView);
					}
				}
			});

			// The item is added outside both the lock and the Invoke, on the caller's thread.
			listView.AddPinRankItems(new [] { pinRankItem });
		}

		private PinRankListView CreatePinRankListView(string domain)
		{
			PinRankListView listView = null;
			// The controls are built inside Invoke, and listView is read only after that call
			// returns.
			this.Invoke(() =>
			{
				listView = new PinRankListView
				{
					Dock = DockStyle.Fill
				};
				TabControlPanel tabControlPanel = new TabControlPanel();
				// Passing components registers the tab item in the container that Dispose
				// releases.
				TabItem tabItem = new TabItem(this.components)
				{
					Text = domain,
					AttachedControl = listView
				};

				tabControlPanel.Controls.Add(listView);
				// This replaces the list view set above, so the attached control ends as the
				// panel.
				tabItem.AttachedControl = tabControlPanel;
				tabControlPanel.TabItem = tabItem;
				tabControlPanel.DisabledBackColor = System.Drawing.Color.Empty;
				tabControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
				// Location and Size repeat the designer's values for the main panel; Dock Fill
				// sizes the panel to the tab control.
				tabControlPanel.Location = new System.Drawing.Point(0, 29);
				tabControlPanel.Padding = new System.Windows.Forms.Padding(1);
				tabControlPanel.Size = new System.Drawing.Size(740, 384);
				tabControlPanel.Style.GradientAngle = 90;

				this.mainTabControl.Tabs.Add(tabItem);
				this.mainTabControl.RecalcLayout();
			});

			return listView;
		}

		private void RankReportUserControlLoad(object sender, EventArgs e)
		{
			// Load clears at once, which drops the designer's placeholder tabItem1 and leaves only
			// the overall tab.
			Clear();
		}

        /// <summary>
        /// Disposing components also releases the tab items created with it, before the base class
        /// disposes child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.mainTabControl = new DevComponents.DotNetBar.TabControl();
            this.mainTabControlPanel = new DevComponents.DotNetBar.TabControlPanel();
            this.mainPinRankListView = new PinRankListView();
            this.mainTabItem = new DevComponents.DotNetBar.TabItem(components);
            this.tabItem1 = new DevComponents.DotNetBar.TabItem(components);
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl)).BeginInit();
            this.mainTabControl.SuspendLayout();
            this.mainTabControlPanel.SuspendLayout();
            this.SuspendLayout();
            // mainTabControl
            this.mainTabControl.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.mainTabControl.CanReorderTabs = true;
            this.mainTabControl.Controls.Add(this.tabControlPanel1);
            this.mainTabControl.Controls.Add(this.mainTabControlPanel);
            this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabControl.ForeColor = System.Drawing.Color.Black;
            this.mainTabControl.Location = new System.Drawing.Point(0, 0);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedTabFont = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Bold);
            this.mainTabControl.SelectedTabIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(740, 413);
            this.mainTabControl.Style = DevComponents.DotNetBar.eTabStripStyle.Metro;
            this.mainTabControl.TabIndex = 0;
            this.mainTabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.mainTabControl.Tabs.Add(this.mainTabItem);
            this.mainTabControl.Tabs.Add(this.tabItem1);
            this.mainTabControl.Text = "tabControl";
            // mainTabControlPanel
            this.mainTabControlPanel.Controls.Add(this.mainPinRankListView);
            this.mainTabControlPanel.DisabledBackColor = System.Drawing.Color.Empty;
            this.mainTabControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabControlPanel.Location = new System.Drawing.Point(0, 29);
            this.mainTabControlPanel.Name = "mainTabControlPanel";
            this.mainTabControlPanel.Padding = new System.Windows.Forms.Padding(1);
            this.mainTabControlPanel.Size = new System.Drawing.Size(740, 384);
            this.mainTabControlPanel.Style.BackColor1.Color = System.Drawing.Color.FromArgb(255, 255, 255);
            this.mainTabControlPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.mainTabControlPanel.Style.BorderColor.Color = System.Drawing.Color.FromArgb(204, 204, 204);
            this.mainTabControlPanel.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.mainTabControlPanel.Style.GradientAngle = 90;
            this.mainTabControlPanel.TabIndex = 1;
            this.mainTabControlPanel.TabItem = this.mainTabItem;
            // mainPinRankListView
            this.mainPinRankListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPinRankListView.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mainPinRankListView.Location = new System.Drawing.Point(1, 1);
            this.mainPinRankListView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mainPinRankListView.Name = "mainPinRankListView";
            this.mainPinRankListView.Size = new System.Drawing.Size(738, 382);
            this.mainPinRankListView.TabIndex = 0;
            // mainTabItem
            this.mainTabItem.AttachedControl = this.mainTabControlPanel;
            this.mainTabItem.Name = "mainTabItem";
            this.mainTabItem.Text = "전체";
            // tabItem1
            this.tabItem1.AttachedControl = this.tabControlPanel1;
            this.tabItem1.Name = "tabItem1";
            this.tabItem1.Text = "tabItem1";
            // tabControlPanel1
            this.tabControlPanel1.DisabledBackColor = System.Drawing.Color.Empty;
            this.tabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlPanel1.Location = new System.Drawing.Point(0, 29);
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Padding = new System.Windows.Forms.Padding(1);
            this.tabControlPanel1.Size = new System.Drawing.Size(740, 384);
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(255, 255, 255);
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(204, 204, 204);
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right) 
            | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabIndex = 2;
            this.tabControlPanel1.TabItem = this.tabItem1;
            // RankReportUserControl
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTabControl);
            this.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "RankReportUserControl";
            this.Size = new System.Drawing.Size(740, 413);
            this.Load += new System.EventHandler(this.RankReportUserControlLoad);
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl)).EndInit();
            this.mainTabControl.ResumeLayout(false);
            this.mainTabControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.TabControl mainTabControl;
        private DevComponents.DotNetBar.TabControlPanel mainTabControlPanel;
        private DevComponents.DotNetBar.TabItem mainTabItem;
        private PinRankListView mainPinRankListView;
        private TabControlPanel tabControlPanel1;
        private TabItem tabItem1;
	}
}
