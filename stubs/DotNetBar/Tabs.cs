// Stand-in for the DevComponents DotNetBar suite: a tab control whose tabs are buttons on a strip,
// each showing its TabItem's AttachedControl as the page.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TabItem : Component
    {
        public TabItem(IContainer container)
        {
            container?.Add(this);
        }

        public Control AttachedControl { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }
    }

    public class TabControlPanel : Panel
    {
        public Color DisabledBackColor { get; set; }

        public ElementStyle Style { get; } = new ElementStyle();

        public TabItem TabItem { get; set; }
    }

    public class TabControl : Control, ISupportInitialize
    {
        private readonly FlowLayoutPanel strip = new FlowLayoutPanel { Location = Point.Empty, Height = 29, WrapContents = false };

        private int selectedTabIndex = -1;

        public TabControl()
        {
            Tabs = new TabsCollection(this);
            Padding = new Padding(0, strip.Height, 0, 0);
            strip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(strip);
        }

        public TabsCollection Tabs { get; }

        /// <summary>
        /// The area below the strip, where the docked pages lie: Mono's Control leaves out the padding.
        /// </summary>
        public override Rectangle DisplayRectangle => new Rectangle(Padding.Left, Padding.Top,
            ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);

        public bool CanReorderTabs { get; set; }

        public Font SelectedTabFont { get; set; }

        public eTabStripStyle Style { get; set; }

        public eTabLayoutType TabLayoutType { get; set; }

        public int ScrollOffset { get; set; }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                RecalcLayout();
            }
        }

        /// <summary>
        /// Shows the selected tab's page, captions every button with its tab's text and marks the selected one.
        /// </summary>
        public void RecalcLayout()
        {
            strip.Width = Width;
            if (selectedTabIndex >= Tabs.Count) selectedTabIndex = Tabs.Count - 1;
            for (var i = 0; i < Tabs.Count; i++)
            {
                var selected = i == selectedTabIndex;
                var button = strip.Controls[i];
                button.Text = Tabs[i].Text;
                button.Font = selected && SelectedTabFont != null ? SelectedTabFont : Font;
                if (Tabs[i].AttachedControl != null) Tabs[i].AttachedControl.Visible = selected;
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            strip.Width = Width;
        }

        internal void AddTab(TabItem item)
        {
            var button = new Button { AutoSize = true, Tag = item, FlatStyle = FlatStyle.System };
            button.Click += (sender, e) => SelectedTabIndex = Tabs.IndexOf(item);
            strip.Controls.Add(button);
            if (item.AttachedControl != null && !Controls.Contains(item.AttachedControl))
                Controls.Add(item.AttachedControl);
            if (selectedTabIndex < 0) selectedTabIndex = 0;
            RecalcLayout();
        }

        internal void RemoveTab(int index)
        {
            strip.Controls[index].Dispose();
            if (selectedTabIndex >= index && selectedTabIndex > 0) selectedTabIndex--;
            RecalcLayout();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            RecalcLayout();
        }
    }

    public class TabsCollection : IEnumerable
    {
        private readonly List<TabItem> items = new List<TabItem>();

        private readonly TabControl owner;

        internal TabsCollection(TabControl owner)
        {
            this.owner = owner;
        }

        public int Count => items.Count;

        public TabItem this[int index] => items[index];

        public void Add(TabItem item)
        {
            items.Add(item);
            owner.AddTab(item);
        }

        public void Remove(TabItem item)
        {
            var index = items.IndexOf(item);
            if (index < 0) return;
            items.RemoveAt(index);
            owner.RemoveTab(index);
        }

        public int IndexOf(TabItem item) => items.IndexOf(item);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
