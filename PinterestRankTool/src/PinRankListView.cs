/*
 * A WinForms user control that shows ranking results in a five-column details list and lets the
 * user open or copy a row's data from a right-click menu. Callers add batches of PinRankItem with
 * AddPinRankItems and empty the list with Clear. Each row keeps its item in Tag, and main-domain
 * rows use one shared bold font. A mouse click stores the item under the pointer, and the menu
 * actions and double-click later read that stored item, so they need a click to have come first.
 * Errors from the clipboard or from opening a link are shown in an error box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using X.CommLib.Ctrl.Forms;

namespace PinterestRankTool
{
    public class PinRankListView : UserControl
    {
        /// <summary>
        /// Set only by the mouse-click handler and null when the last click hit no row; every menu
        /// action and double-click reads it.
        /// </summary>
        PinRankItem lastSelectPinRankItem;

        /// <summary>
        /// Designer-owned components, released in Dispose.
        /// </summary>
        IContainer components;
        ListViewEx itemListViewEx;
        ColumnHeader domainColumnHeader;
        ColumnHeader columnHeader2;
        ColumnHeader columnHeader3;
        ColumnHeader outurlColumnHeader;
        ColumnHeader columnHeader5;
        ContextMenuBar contextMenuBar1;
        ButtonItem listRightButtonItem;
        ButtonItem openOutUrlButtonItem;
        ButtonItem openPinUrlButtonItem;
        ButtonItem copyItemInfoButtonItem;

        public PinRankListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built on first use in BoldListViewItem from the control's Font; a caller may set it
        /// first to supply a different bold font.
        /// </summary>
        Font boldFont;
        public Font BoldFont { get => boldFont; set => boldFont = value; }

        public void AddPinRankItems(params PinRankItem[] items)
        {
            // Rows are built on the calling thread; only the AddRange runs through
            // WinFormExtension.Invoke.
            ListViewItem[] viewItems = Array.ConvertAll(items, CreateListViewItem);
            WinFormExtension.Invoke(itemListViewEx, new MethodInvoker(delegate { itemListViewEx.Items.AddRange(viewItems); }));
        }

        /// <summary>
        /// Uses the same WinFormExtension.Invoke wrapper as AddPinRankItems and removes only the
        /// rows.
        /// </summary>
        public void Clear()
        {
            WinFormExtension.Invoke(itemListViewEx, new MethodInvoker(() => itemListViewEx.Items.Clear()));
        }

        /// <summary>
        /// Sets the font on every cell, including the first, which holds the row's own text.
        /// </summary>
        void BoldListViewItem(ListViewItem item)
        {
            lock (this)
            {
                // The bold font is built once from the control's font and shared by every
                // main-domain row; the lock keeps concurrent builders from each creating one.
                var boldFont = BoldFont ?? (BoldFont = new Font(Font, FontStyle.Bold));

                foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                {
                    subItem.Font = boldFont;
                }
            }
        }

        /// <summary>
        /// Copies the same GetDetailInfo text that the row shows as its tooltip; does nothing when
        /// no row was clicked.
        /// </summary>
        void CopyItemInfoButtonItemClick(object sender, EventArgs e)
        {
            var item = TryGetSelectedPinRankItem();
            if (item == null)
            {
                return;
            }
            try
            {
                // Clipboard failures, including an empty detail string, end in the error box
                // rather than escaping the menu click.
                Clipboard.SetText(item.GetDetailInfo());
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(this, "复制失败！", "复制失败！", ex, true, null);
            }
        }

        ListViewItem CreateListViewItem(PinRankItem item)
        {
            // Order must match the columns: Domain, Keyword, Rank, Out URL, Pin URL. Rank uses the
            // invariant culture, so 12 always shows as "12".
            var subItems = new string[] {
                item.Domain, item.Keyword,
                item.Index.ToString(System.Globalization.CultureInfo.InvariantCulture),
                item.Url, item.PinUrl,
            };
            var viewItem = new ListViewItem(subItems)
            {
                ToolTipText = item.GetDetailInfo(),
                Tag = item,
            };
            // Only rows flagged IdMainDomain are bolded; other rows keep the control's font.
            if (item.IdMainDomain)
            {
                BoldListViewItem(viewItem);
            }
            return viewItem;
        }

        void ItemListViewExMouseClick(object sender, MouseEventArgs e)
        {
            var listView = itemListViewEx;

            // Reads the current cursor position and converts it to list coordinates, so a click
            // between rows gives a null item.
            var mousePoint = listView.PointToClient(Control.MousePosition);
            var item = listView.GetItemAt(mousePoint.X, mousePoint.Y);
            // The menu and double-click act on the row under the last click, not on the list's
            // selection; a click on empty space clears it, so those actions then do nothing.
            lastSelectPinRankItem = item == null ? null : item.Tag as PinRankItem;
        }

        void OpenOutUrlButtonItemClick(object sender, EventArgs e)
        {
            var item = TryGetSelectedPinRankItem();
            // With no clicked row, the empty string makes TryOpenUrl return without opening
            // anything.
            TryOpenUrl(item == null ? string.Empty : item.Url);
        }

        void OpenPinUrlButtonItemClick(object sender, EventArgs e)
        {
            var item = TryGetSelectedPinRankItem();
            TryOpenUrl(item == null ? string.Empty : item.PinUrl);
        }

        void PinRankListViewLoad(object sender, EventArgs e)
        {
            // Runs on Load, after InitializeComponent has added the columns, so the Out URL column
            // exists when it is sized.
            itemListViewEx.SetListViewColumnAutoWidth(outurlColumnHeader, 120);
        }

        /// <summary>
        /// Returns the row from the last click, whatever the list's own selection shows.
        /// </summary>
        PinRankItem TryGetSelectedPinRankItem() => lastSelectPinRankItem;

        void TryOpenUrl(string url)
        {
            // Empty means no row was clicked, so nothing opens.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                // Any launch failure, such as a malformed URL, is caught and shown in the error
                // box.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(this, "打开链接失败！", "打开链接失败！", ex, true, null);
            }
        }

        void ItemListViewExMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Relies on the MouseClick handler having already recorded the row under the pointer.
            OpenPinUrlButtonItemClick(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are added in the same order in which CreateListViewItem fills cells, and the
        /// three menu entries and both mouse handlers are wired here.
        /// </summary>
        void InitializeComponent()
        {
            itemListViewEx = new ListViewEx();
            domainColumnHeader = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            outurlColumnHeader = new ColumnHeader();
            columnHeader5 = new ColumnHeader();
            contextMenuBar1 = new ContextMenuBar();
            listRightButtonItem = new ButtonItem();
            openOutUrlButtonItem = new ButtonItem();
            openPinUrlButtonItem = new ButtonItem();
            copyItemInfoButtonItem = new ButtonItem();
            ((ISupportInitialize)contextMenuBar1).BeginInit();
            SuspendLayout();
            // 
            // itemListViewEx
            // 
            itemListViewEx.BackColor = Color.White;
            itemListViewEx.Border.Class = "ListViewBorder";
            itemListViewEx.Border.CornerType = eCornerType.Square;
            itemListViewEx.Columns.AddRange(new ColumnHeader[] {
                domainColumnHeader,
                columnHeader2,
                columnHeader3,
                outurlColumnHeader,
                columnHeader5 });
            contextMenuBar1.SetContextMenuEx(itemListViewEx, listRightButtonItem);
            itemListViewEx.DisabledBackColor = Color.Empty;
            itemListViewEx.Dock = DockStyle.Fill;
            itemListViewEx.ForeColor = Color.Black;
            itemListViewEx.FullRowSelect = true;
            itemListViewEx.GridLines = true;
            itemListViewEx.Location = new Point(0, 0);
            itemListViewEx.Name = "itemListViewEx";
            itemListViewEx.ShowItemToolTips = true;
            itemListViewEx.Size = new Size(836, 307);
            itemListViewEx.TabIndex = 13;
            itemListViewEx.UseCompatibleStateImageBehavior = false;
            itemListViewEx.View = View.Details;
            itemListViewEx.MouseClick += new MouseEventHandler(ItemListViewExMouseClick);
            itemListViewEx.MouseDoubleClick += new MouseEventHandler(ItemListViewExMouseDoubleClick);
            // 
            // domainColumnHeader
            // 
            domainColumnHeader.Text = "Domain";
            domainColumnHeader.Width = 180;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Keyword";
            columnHeader2.Width = 180;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Rank";
            columnHeader3.Width = 70;
            // 
            // outurlColumnHeader
            // 
            outurlColumnHeader.Text = "Out URL";
            outurlColumnHeader.Width = 128;
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "Pin URL";
            columnHeader5.Width = 150;
            // 
            // contextMenuBar1
            // 
            contextMenuBar1.AntiAlias = true;
            contextMenuBar1.Font = new Font("Microsoft YaHei", 9f);
            contextMenuBar1.Items.AddRange(new BaseItem[] { listRightButtonItem });
            contextMenuBar1.Location = new Point(568, 86);
            contextMenuBar1.Name = "contextMenuBar1";
            contextMenuBar1.Size = new Size(172, 29);
            contextMenuBar1.Stretch = true;
            contextMenuBar1.Style = eDotNetBarStyle.OfficeMobile2014;
            contextMenuBar1.TabIndex = 14;
            contextMenuBar1.TabStop = false;
            contextMenuBar1.Text = "contextMenuBar1";
            // 
            // listRightButtonItem
            // 
            listRightButtonItem.AutoExpandOnClick = true;
            listRightButtonItem.Name = "listRightButtonItem";
            listRightButtonItem.SubItems.AddRange(new BaseItem[] {
                openOutUrlButtonItem,
                openPinUrlButtonItem,
                copyItemInfoButtonItem });
            listRightButtonItem.Text = "listRightButtonItem";
            // 
            // openOutUrlButtonItem
            // 
            openOutUrlButtonItem.Name = "openOutUrlButtonItem";
            openOutUrlButtonItem.Text = "Open out URL";
            openOutUrlButtonItem.Click += new EventHandler(OpenOutUrlButtonItemClick);
            // 
            // openPinUrlButtonItem
            // 
            openPinUrlButtonItem.Name = "openPinUrlButtonItem";
            openPinUrlButtonItem.Text = "Open pin URL";
            openPinUrlButtonItem.Click += new EventHandler(OpenPinUrlButtonItemClick);
            // 
            // copyItemInfoButtonItem
            // 
            copyItemInfoButtonItem.Name = "copyItemInfoButtonItem";
            copyItemInfoButtonItem.Text = "Copy item info";
            copyItemInfoButtonItem.Click += new EventHandler(CopyItemInfoButtonItemClick);
            // 
            // PinRankListView
            // 
            AutoScaleDimensions = new SizeF(7f, 17f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(contextMenuBar1);
            Controls.Add(itemListViewEx);
            Font = new Font("Microsoft YaHei", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            Margin = new Padding(3, 4, 3, 4);
            Name = "PinRankListView";
            Size = new Size(836, 307);
            Load += new EventHandler(PinRankListViewLoad);
            ((ISupportInitialize)contextMenuBar1).EndInit();
            ResumeLayout(false);
        }
    }
}
