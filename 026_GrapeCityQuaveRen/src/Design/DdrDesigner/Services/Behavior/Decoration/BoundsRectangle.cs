/*
 * Draws an outline rectangle for fixed bounds with either the rubber-band pen or the default
 * decoration pen, and reports an area to invalidate for it. The painted size is grown by half the
 * pen width, and the invalidated area is grown by one pixel in each dimension.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using Defaults = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.Defaults;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.Decoration
{
	internal sealed class BoundsRectangle : IDecorationItem
	{
		private readonly Rectangle _bounds;

		private readonly bool _isRubberBand;

		/// <summary>
		/// Leaves _isRubberBand false, so painting uses the default decoration pen.
		/// </summary>
		public BoundsRectangle(Rectangle bounds)
		{
			this._bounds = bounds;
		}

		public BoundsRectangle(Rectangle bounds, bool isRubberBand)
		{
			this._bounds = bounds;
			this._isRubberBand = isRubberBand;
		}

		public void PaintImpl(Graphics graphics)
		{
			Pen pen = _isRubberBand ? Defaults.RubberPen : Defaults.DecorationPen;
			// Half the pen width, rounded down. For a 3-pixel pen, 1.5 floors to 1; for a 1-pixel
			// pen it is 0, so the size stays unchanged.
			int delta = (int)Math.Floor((double)(pen.Width / 2));
			Size size = _bounds.Size + new Size(delta, delta);
			Rectangle inflatedRectangle = new Rectangle(_bounds.Location, size);
			graphics.DrawRectangle(pen, inflatedRectangle);
		}

		public void UpdateScreenArea(IInvalidAreaContainer path)
		{
			Rectangle bounds = _bounds;
			// DrawRectangle paints the right and bottom edges at X+Width and Y+Height, so one
			// extra pixel is added to bring them into the invalidated area.
			bounds.Width += 1;
			bounds.Height += 1;
			path.AddRectangle(bounds);
		}
	}
}
