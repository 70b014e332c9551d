/*
 * Models drawing brushes as cloneable BrushEx objects: a solid color, or a hatch pattern with fore
 * and back colors. Each one can be turned into a GrapeCity.Documents.Drawing brush on demand.
 * GraphicsBrush declares MapBrush, which takes a target rectangle. Both subclasses shown here
 * ignore that rectangle and build a new library brush from their stored values on every call.
 * Clone copies those same values into a new instance.
 */
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using DashStyle = GrapeCity.Documents.Drawing.DashStyle;
using Rectangle = System.Drawing.Rectangle;
using SolidBrush = System.Drawing.SolidBrush;

namespace GrapeCity.QuaveRen.Drawing.Core.Canvas
{
	internal abstract class GraphicsBrush : BrushEx
	{
		/// <summary>
		/// Produces the library brush used to paint within targetRect; an implementation may read
		/// the rectangle or ignore it, as both subclasses here do.
		/// </summary>
		public abstract GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF targetRect);
	}

	internal sealed class GraphicsSolidBrush : GraphicsBrush
	{
		public GraphicsSolidBrush(Color color)
		{
			Color = color;
		}

		public Color Color { get; private set; }

		public override object Clone()
		{
			return new GraphicsSolidBrush(Color);
		}

		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF f) => new GrapeCity.Documents.Drawing.SolidBrush(Color);
	}

	internal sealed class GraphicsHatchBrush : GraphicsBrush
	{
		public GraphicsHatchBrush(Color foreColor, Color backColor, GrapeCity.Documents.Drawing.HatchStyle style)
		{
			ForeColor = foreColor;
			BackColor = backColor;
			Style = style;
		}

		public Color ForeColor { get; private set; }
		public Color BackColor { get; private set; }
		public GrapeCity.Documents.Drawing.HatchStyle Style { get; private set; }

		public override object Clone()
		{
			return new GraphicsHatchBrush(ForeColor, BackColor, Style);
		}

		/// <summary>
		/// The pattern style goes to the HatchBrush constructor, while both colors are assigned
		/// through the object initializer.
		/// </summary>
		public override GrapeCity.Documents.Drawing.Brush MapBrush(RectangleF f) => new GrapeCity.Documents.Drawing.HatchBrush(Style) {ForeColor = ForeColor, BackColor = BackColor };
	}
}
