/*
 * Drop-down editor for GradientStyle values that paints an icon for each value. For each value it
 * fetches the horizontal gradient element for that style and fills the icon rectangle from red to
 * blue with a GradientRenderer.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Drawing;
using System;
using System.Drawing;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class GradientStyleEditor : UIEnumerationEditor
    {
        protected override Type EnumType
        {
            get { return typeof(GradientStyle); }
        }

        protected override void PaintEnumIcon(Graphics graphics, Rectangle rectangle, Enum value)
        {
            var element = GradientEffect.GetGradientElement((GradientStyle)value, GradientDirection.Horizontal);
            var renderer = new GradientRenderer(element);
            renderer.FillRectangle(graphics, rectangle, Color.Red, Color.Blue, Color.Empty);
        }
    }
}
