// Stand-in for the DevComponents DotNetBar suite: each control is the Windows Forms control of its
// kind; the styling members are plain values.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        public ButtonX()
        {
            // Mono leaves out a caption whose fallback Chinese font is taller than the text area;
            // a negative padding gives it the button's full height.
            Padding = new Padding(0, -4, 0, -4);
        }

        public eButtonColor ColorTable { get; set; }

        public eDotNetBarStyle Style { get; set; }
    }

    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    public class PanelEx : Panel
    {
        public Color CanvasColor { get; set; }

        public eDotNetBarStyle ColorSchemeStyle { get; set; }

        public Color DisabledBackColor { get; set; }

        public ElementStyle Style { get; } = new ElementStyle();
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Each row is drawn in its first sub-item's font, as on Windows, where the two are one;
        /// Mono keeps them apart and draws the row in the item's own font.
        /// </summary>
        public ListViewEx()
        {
            OwnerDraw = true;
            DrawColumnHeader += (sender, e) => e.DrawDefault = true;
            DrawItem += (sender, e) =>
            {
                var font = e.Item.SubItems[0].Font;
                if (!font.Equals(e.Item.Font)) e.Item.Font = font;
                e.DrawDefault = true;
            };
        }

        public ElementStyle Border { get; } = new ElementStyle();

        public Color DisabledBackColor { get; set; }

        /// <summary>
        /// Mono leaves the header unshown when the list was laid out inside a hidden page: laying
        /// the header out anew shows it.
        /// </summary>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible || HeaderStyle == ColumnHeaderStyle.None) return;
            var style = HeaderStyle;
            HeaderStyle = ColumnHeaderStyle.None;
            HeaderStyle = style;
        }
    }

    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }

        /// <summary>
        /// A plain value: the items are drawn by the combo box itself.
        /// </summary>
        public new DrawMode DrawMode { get; set; }

        /// <summary>
        /// Choosing an item changes the text, so TextChanged follows, as on Windows.
        /// </summary>
        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (DropDownStyle == ComboBoxStyle.DropDownList) OnTextChanged(e);
        }
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();

        public Color DisabledBackColor { get; set; }

        public bool PreventEnterBeep { get; set; }

        public string WatermarkText { get; set; }
    }
}
