// Stand-in for the DevComponents DotNetBar suite: the enums and style objects that the designer
// code sets. They are plain values and change nothing else.
using System;
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public enum eCornerType { Square }

    public enum eDotNetBarStyle { OfficeMobile2014 }

    public enum eButtonColor { OrangeWithBackground }

    public enum eColorSchemePart { PanelBackground, PanelBorder, PanelText }

    public enum eBorderType { SingleLine }

    [Flags]
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Bottom = 4 }

    public enum eDockSide { Document }

    public enum eTabStripStyle { Metro }

    public enum eTabLayoutType { FixedWithNavigationBox }

    public class ColorEx
    {
        public Color Color { get; set; }

        public eColorSchemePart ColorSchemePart { get; set; }
    }

    public class ElementStyle
    {
        public string Class { get; set; }

        public eCornerType CornerType { get; set; }

        public StringAlignment Alignment { get; set; }

        public ColorEx BackColor1 { get; } = new ColorEx();

        public ColorEx BorderColor { get; } = new ColorEx();

        public ColorEx ForeColor { get; } = new ColorEx();

        public eBorderType Border { get; set; }

        public eBorderSide BorderSide { get; set; }

        public int GradientAngle { get; set; }
    }
}
