/*
 * Declares a measurement unit enum and two drawing contracts: IVisual, an element with location,
 * size and visibility that paints itself and hit-tests points, and IAnimatable, which paints the
 * start and end of an animation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    internal enum GraphicsUnit
    {
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6,
        /// <summary>
        /// This is the only negative member; the others run from 0 to 6.
        /// </summary>
        Complex = -1
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	internal interface IVisual
	{
        void Paint(PaintContext context, Rectangle clipRectangle);

        bool Contains(Point point);
		Point Location { get; set; }
		Size Size { get; set; }
		bool Visible { get; set; }

	}

    internal interface IAnimatable
    {
        void PaintAnimationStart(Graphics graphics, Rectangle bounds);
        void PaintAnimationEnd(Graphics graphics, Rectangle bounds);
        bool UseAnimationEffect { get; }
        uint Duration { get; }
    }

}
