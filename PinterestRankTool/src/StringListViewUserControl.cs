/*
 * Hosts an editable list of strings in a single-column list view, with add, import, delete and
 * clear buttons whose captions and prompts use ItemType as the noun. Callers set ItemType and
 * Title, fill or read the list through Items, and subscribe to OnItemNumberChangedEvent. The
 * designer wires the four button clicks and the Load handler. On Load the captions are built and
 * the list view is configured, so ItemType should be set before the control loads. Every button
 * action that changes the list ends by raising the count-changed event.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Net;

#endregion

namespace PinterestRankTool
{
    public partial class StringListViewUserControl : UserControl
    {
        /// <summary>
        /// Raised after an add, delete, clear or import made through the buttons; assigning Items
        /// does not raise it.
        /// </summary>
        public EventHandler<EventArgs> OnItemNumberChangedEvent;
        /// <summary>
        /// Folder the import dialog opens in next; it stays empty until the first confirmed
        /// selection, and until then the desktop is used.
        /// </summary>
        string lastOpenDirectory;
        string itemType;

        public StringListViewUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Noun inserted into button captions, dialog titles and messages; the captions read it
        /// only in the Load handler, so a later change affects prompts but not button text.
        /// </summary>
        public string ItemType
        {
            get { return this.itemType; }
            set
            {
                this.itemType = value;
            }
        }

        public string[] Items
        {
            get
            {
                // Returns the item texts in the list view's current order, read through
                // GetControlValue.
                return this.itemListView.GetControlValue(listView =>
                    listView.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
            }
            set
            {
                // Blank or whitespace-only entries are dropped and the rest are trimmed, so { " a
                // ", "", "b" } becomes the two items "a" and "b"; a null array throws from
                // Array.FindAll. Existing items are replaced rather than merged, and no duplicate
                // check is made.
                string[] itemValues = Array.FindAll(value, line => !string.IsNullOrWhiteSpace(line));
                ListViewItem[] items = Array.ConvertAll(itemValues, line => new ListViewItem(line.Trim()));

                try
                {
                    // BeginUpdate and EndUpdate sit in try/finally so redrawing resumes even if
                    // adding the items throws.
                    this.itemListView.BeginUpdate();
                    this.itemListView.Items.Clear();
                    this.itemListView.Items.AddRange(items);
                }
                finally
                {
                    this.itemListView.EndUpdate();
                }
            }
        }

        public string Title
        {
            get { return this.titleLabelX.Text; }
            set { this.titleLabelX.Text = value; }
        }

        void AddItemButtonXClick(object sender, EventArgs e)
        {
            var addWindow = new AddListViewItemForm()
            {
                ItemType = this.ItemType,
            };

            if (addWindow.ShowDialog() != DialogResult.OK)
            {
                addWindow.Dispose();
                return;
            }

            // The value is read before the form is disposed, then added as returned, without the
            // trimming or duplicate check that import applies.
            string itemValue = addWindow.ItemValue;
            addWindow.Dispose();

            ListViewItem newItem = new ListViewItem(itemValue);
            this.itemListView.Items.Add(newItem);

            // Only the new item is left selected, so a following Delete acts on it alone.
            this.itemListView.SelectedItems.Clear();
            newItem.Selected = true;

            this.SendItemNumberChangedEvent();
        }

        void ClearItemsButtonXClick(object sender, EventArgs e)
        {
            // An empty list only shows a notice; otherwise the user must answer Yes before
            // everything is removed.
            int count = this.itemListView.Items.Count;
            if (count <= 0)
            {
                MessageBoxHelper.ShowInfo(this, string.Format("没有任何{0}", this.ItemType), "清空提示");
                return;
            }

            string question = string.Format("共检测到{0}个{1},确定清空?", count, this.ItemType);

            DialogResult result = MessageBoxHelper.ShowQuestion(this,
                question,
                 "删除提示");

            if (result != DialogResult.Yes)
            {
                return;
            }

            this.itemListView.Items.Clear();

            this.SendItemNumberChangedEvent();
        }

        List<ListViewItem> CreateImportListViewItems(IEnumerable<string> fileNames)
        {
            // The seen-set starts with the current items and compares case-insensitively, so lines
            // are rejected if they duplicate the list or an earlier line in any chosen file.
            // Example: the list holds "Cat" and a file has " cat ", "Dog", "dog"; after trimming,
            // "cat" and "dog" are rejected and only "Dog" is returned.
            HashSet<string> itemSet = new HashSet<string>(this.Items, StringComparer.OrdinalIgnoreCase);
            List<ListViewItem> items = new List<ListViewItem>();

            foreach (string fileName in fileNames)
            {
                // Each file is read whole; a missing or unreadable file throws here, before
                // anything is added, and the import handler reports it.
                string[] lines = File.ReadAllLines(fileName);
                lines = Array.ConvertAll(lines, line => line.Trim());
                lines = Array.FindAll(lines, line => line.Length > 0);

                foreach (string line in lines)
                {
                    if (itemSet.Add(line))
                    {
                        var listViewItem = new ListViewItem(line);
                        items.Add(listViewItem);
                    }
                }
            }

            return items;
        }

        void DeleteItemButtonXClick(object sender, EventArgs e)
        {
            // The selected items are copied to an array first because removing them from Items
            // also changes SelectedItems.
            var items = new ListViewItem[this.itemListView.SelectedItems.Count];
            this.itemListView.SelectedItems.CopyTo(items, 0);

            if (items.Length <= 0)
            {
                MessageBoxHelper.ShowInfo(this, string.Format("请先选择需要删除的{0}", this.ItemType), "提示");
                return;
            }

            string question = string.Format("确定移除这{0}个{1}吗?", items.Length, this.ItemType);

            DialogResult result = MessageBoxHelper.ShowQuestion(this,
                question,
                 "删除提示");

            if (result != DialogResult.Yes)
            {
                return;
            }

            Array.ForEach(items, item => this.itemListView.Items.Remove(item));

            this.SendItemNumberChangedEvent();
        }

        void ImportItemsButtonXClick(object sender, EventArgs e)
        {
            try
            {
                string[] fileNames = this.SelectImportFiles();
                // Cancelling the dialog returns here without raising the count event, though the
                // finally block still runs.
                if (!fileNames.Any())
                {
                    return;
                }

                List<ListViewItem> items = this.CreateImportListViewItems(fileNames);
                this.itemListView.BeginUpdate();
                this.itemListView.SelectedItems.Clear();
                // The new items are marked selected before being added, so after an import only
                // they are highlighted.
                items.ForEach(item => item.Selected = true);

                this.itemListView.Items.AddRange(items.ToArray());

                // The count covers only new, non-duplicate lines, not every line read.
                string message = string.Format("从文件中读取了{0}个{1}", items.Count, this.ItemType);
                MessageBoxHelper.ShowInfo(this, message, "成功");
            }
            catch (Exception ex)
            {
                string message = string.Format("导入{0}失败.", this.ItemType);
                MessageBoxHelper.ShowError(this, message, "导入出错", ex, true, null);
            }
            finally
            {
                this.itemListView.EndUpdate();
            }

            // Reached after success and after a reported error, so listeners are notified even
            // when nothing was added.
            this.SendItemNumberChangedEvent();
        }

        void InitStringListView()
        {
            ListViewEx list = this.itemListView;
            // With ascending sorting, items appear alphabetically rather than in the order they
            // were added or imported.
            list.Sorting = SortOrder.Ascending;
            // Keeping the selection visible when the list loses focus, as it does when a button is
            // clicked, shows which items Delete will remove.
            list.HideSelection = false;
            list.View = View.Details;
            list.FullRowSelect = true;
            list.Items.Clear();
            list.HeaderStyle = ColumnHeaderStyle.None;
            this.itemListView.SetListViewColumnAutoWidth(this.firstColumnHeader, 120);
        }

        string[] SelectImportFiles()
        {
            string initialDirectory = string.IsNullOrWhiteSpace(this.lastOpenDirectory) ?
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop) : this.lastOpenDirectory;

            var ofd = new OpenFileDialog()
            {
                Title = string.Format("选择含{0}的文件", this.ItemType),
                Filter = "所有文件|*.*|逗号分割|*.csv|Text|*.txt",
                InitialDirectory = initialDirectory,
                Multiselect = true
            };

            if (ofd.ShowDialog(this) != DialogResult.OK)
            {
                // An empty array rather than null signals cancel, which the caller tests with
                // Any().
                return new string[] { };
            }

            // With several files, the directory of the last one is kept.
            foreach (string fileName in ofd.FileNames)
            {
                string directory = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrWhiteSpace(directory))
                {
                    this.lastOpenDirectory = directory;
                }
            }

            return ofd.FileNames;
        }

        void SendItemNumberChangedEvent()
        {
            // The delegate is copied to a local before the null check so it cannot become null
            // between the check and the call.
            EventHandler<EventArgs> handler = this.OnItemNumberChangedEvent;
            if (handler == null)
            {
                return;
            }

            handler(this, new EventArgs());
        }

        void StringListViewUserControlLoad(object sender, EventArgs e)
        {
            this.addItemButtonX.Text = string.Format("添加{0}", this.ItemType);
            this.importItemsButtonX.Text = string.Format("导入{0}", this.ItemType);
            this.deleteItemButtonX.Text = string.Format("删除{0}", this.ItemType);
            this.clearItemsButtonX.Text = string.Format("清空{0}", this.ItemType);
            this.InitStringListView();
        }
    }
}
