/*
 * Defines the theme property tree for data filter styles. The root node adds two focus-border
 * settings, then nested style nodes for each visual part of the filter. The range slider node adds
 * a bar color plus a Thumb node. Both classes fill Children in InitChildren and return
 * ThemeItemAttrs.InitChildren from Attrs.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace C1.Win.Themes
{
    //===================================================================================================
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DataFilterStylesPropBag : ThemeItem
    {
        #region InitChildren
        /// <summary>
        /// Header and Filter share C1DataFilterTextStylePropBag, so both expose the same entries
        /// under different names. The order here sets the order of all eleven children.
        /// </summary>
        protected override void InitChildren()
        {
            Children.AddInt(new BoolProp() { Name = "ShowFocusBorder" });
            Children.AddInt(new ColorProp() { Name = "FocusBorderColor" });
            Children.AddInt(new C1DataFilterElementStylePropBag() { Name = "Common" });
            Children.AddInt(new C1DataFilterTextStylePropBag() { Name = "Header" });
            Children.AddInt(new C1DataFilterCaptionStylePropBag() { Name = "FilterCaption" });
            Children.AddInt(new C1DataFilterTextStylePropBag() { Name = "Filter" });
            Children.AddInt(new C1DataFilterCheckBoxStylePropBag() { Name = "CheckBox" });
            Children.AddInt(new C1DataFilterButtonStylePropBag() { Name = "Button" });
            Children.AddInt(new C1DataFilterRangeSliderStylePropBag() { Name = "RangeSlider" });
            Children.AddInt(new C1DataFilterEditorStylePropBag() { Name = "Editor" });
            Children.AddInt(new C1DataFilterScrollBarStylePropBag() { Name = "ScrollBar" });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
        #endregion
    }

    //-----------------------------------------------------------------------------------------------
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class C1DataFilterRangeSliderStylePropBag : ThemeItem
    {
        #region InitChildren
        protected override void InitChildren()
        {
            Children.AddInt(new ColorProp() { Name = "BarColor" });
            // Thumb reuses the button style node, so the slider thumb has the same entries as the
            // root's Button child.
            Children.AddInt(new C1DataFilterButtonStylePropBag() { Name = "Thumb" });
        }
        public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
        #endregion
    }
}
