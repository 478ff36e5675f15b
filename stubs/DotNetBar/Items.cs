// Stand-in for the DevComponents DotNetBar suite: menu items, and the context menu bar that shows
// a ButtonItem's SubItems as a right-click menu.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BaseItem : Component
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public List<BaseItem> SubItems { get; } = new List<BaseItem>();

        public event EventHandler Click;

        public void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ButtonItem : BaseItem
    {
        public bool AutoExpandOnClick { get; set; }
    }

    public class ContextMenuBar : Control, ISupportInitialize
    {
        public ContextMenuBar()
        {
            Visible = false;
        }

        public bool AntiAlias { get; set; }

        public eDockSide DockSide { get; set; }

        public List<BaseItem> Items { get; } = new List<BaseItem>();

        public bool Stretch { get; set; }

        public eDotNetBarStyle Style { get; set; }

        /// <summary>
        /// A right click on the control shows the item's SubItems, as they are at that moment.
        /// </summary>
        public void SetContextMenuEx(Control control, ButtonItem item)
        {
            control.MouseUp += (sender, e) =>
            {
                if (e.Button != MouseButtons.Right) return;

                var menu = new ContextMenuStrip();
                foreach (var subItem in item.SubItems)
                {
                    var source = subItem;
                    menu.Items.Add(source.Text, null, (o, args) => source.RaiseClick());
                }
                menu.Show(control, e.Location);
            };
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
