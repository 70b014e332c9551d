/*
 * Defines internal theme property bags for map styles. The base style has two back colors, a
 * gradient style, a fore color and a nested border bag of color, dash style and width; a variant
 * adds one corners value. Each bag lists its children in InitChildren and sets no defaults.
 */
using System.Drawing;
using System.Drawing.Design;

namespace C1.Win.C1Themes
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  internal class MapCornersStylePropBag : MapStylePropBag
  {
    protected override void InitChildren()
    {
      // The base list is built first, so Corners comes after the inherited properties.
      base.InitChildren();
      Children.AddInt(new IntProp() { Name = "Corners" });
    }
    public override ThemeItemAttrs Attrs
    {
      get
      {
        return ThemeItemAttrs.InitChildren;
      }
    }
  }
 
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  internal class MapStylePropBag : ThemeItem
  {
    protected override void InitChildren()
    {
      Children.AddInt(new ColorProp() {Name = "BackColor"});
      Children.AddInt(new ColorProp() {Name = "BackColor2"});
      Children.AddInt(new MapBorderStylePropBag() {Name = "Border"});
      Children.AddInt(new ColorProp() { Name = "ForeColor" });
      Children.AddInt(new EnumProp<C1MapGradientStyle>() { Name = "GradientStyle" });
    }

    public override ThemeItemAttrs Attrs
    {
      get
      {
        return ThemeItemAttrs.InitChildren;
      }
    }
  }

  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  internal class MapBorderStylePropBag : ThemeItem
  {
    protected override void InitChildren()
    {
      Children.AddInt(new ColorProp() {Name = "Color"});
      Children.AddInt(new EnumProp<C1MapDashStyle>() {Name = "Style"});
      // Width is a DoubleProp, while Corners in the derived bag is an IntProp.
      Children.AddInt(new DoubleProp() {Name = "Width"});
    }

    public override ThemeItemAttrs Attrs
    {
      get
      {
        return ThemeItemAttrs.InitChildren;
      }
    }
  }
}
