/*
 * Describes a theme property tree that uses chart enumerations. DorviRoStylePropBag registers
 * thirteen named children covering background, foreground, border, font and text layout.
 * DorviRoBorderPropBag supplies the four entries nested under that node's Border child. Both
 * classes override InitChildren to fill Children in a fixed order and return
 * ThemeItemAttrs.InitChildren from Attrs, and neither holds any other state.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.Themes
{
    //===================================================================================================
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class DorviRoStylePropBag : ThemeItem
    {
        #region InitChildren
        /// <summary>
        /// Adds children in declaration order. Most carry a Description string, but Border and Font
        /// are added with only a Name.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp { Name = "BackColor", Description = "Background color." });
            // BackColor2 works with the GradientStyle and HatchStyle entries below, as its
            // description says, to give the second color of a gradient or hatch fill.
            Children.AddInt(new ColorProp { Name = "BackColor2", Description = "Gradient or hatch background color." });
            Children.AddInt(new EnumProp<Chart_GradientStyleEnum>() { Name = "GradientStyle", Description = "Style of the background gradient filling." });
            Children.AddInt(new EnumProp<Chart_HatchStyleEnum>() { Name = "HatchStyle", Description = "Style of the background hatch filling." });
            Children.AddInt(new BoolProp { Name = "Opaque", Description = "Opaqueness of the background." });
            Children.AddInt(new ColorProp { Name = "ForeColor", Description = "Foreground color." });
            // Border is a nested node rather than a leaf, so its four entries sit one level deeper
            // than the other properties of this item.
            Children.AddInt(new DorviRoBorderPropBag { Name = "Border" });
            Children.AddInt(new FontProp { Name = "Font" });
            Children.AddInt(new EnumProp<AlignHorzEnum>() { Name = "HorizontalAlignment", Description = "Horizontal text alignment." });
            Children.AddInt(new EnumProp<AlignVertEnum>() { Name = "VerticalAlignment", Description = "Vertical text alignment." });
            Children.AddInt(new EnumProp<Chart_RotationEnum>() { Name = "Rotation", Description = "Text orientation." });
            Children.AddInt(new BoolProp { Name = "Autowrap", Description = "Indicates whether the text is automatically wrapped." });
            Children.AddInt(new BoolProp { Name = "VerticalText", Description = "Indicates whether the text is displayed vertically." });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
        #endregion
    }
    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class DorviRoBorderPropBag : ThemeItem
    {
        #region InitChildren
        /// <summary>
        /// Holds BorderStyle, Color, Rounding and Thickness in that order. Rounding and Thickness
        /// are plain integers, and no range is enforced here.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new EnumProp<Chart_BorderStyleEnum>() { Name = "BorderStyle", Description = "Border style." });
            Children.AddInt(new ColorProp() { Name = "Color", Description = "Border color." });
            Children.AddInt(new IntProp { Name = "Rounding", Description = "Rounding of border corners." });
            Children.AddInt(new IntProp { Name = "Thickness", Description = "Border thickness." });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
        #endregion
    }
}
