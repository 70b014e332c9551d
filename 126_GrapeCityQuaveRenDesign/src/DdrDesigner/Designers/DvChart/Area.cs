/*
 * Pairs a component with the whole-pixel rectangle it occupies, which is built from a float
 * rectangle that is first passed through ScalingWithCurrentTwipsPerPx and then rounded.
 */
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal struct Area
    {
        public Rectangle Rectangle;
        public IComponent Component;
        public Area(RectangleF rectangle, IComponent component)
        {
            rectangle = rectangle.ScalingWithCurrentTwipsPerPx();
            // A NaN width or height gives Rectangle.Empty instead of being rounded.
            Rectangle = float.IsNaN(rectangle.Width) || float.IsNaN(rectangle.Height)
                ? Rectangle.Empty
                : Rectangle.Round(rectangle);

            Component = component;
        }
    }
}
