/*
 * Drawable element that fills its bounds with a Backdrop, skipped when there is none or a
 * picture-style backdrop has no picture. Layout refits the fill to the new bounds. A mouse
 * handler, if set, is bound to the filled rectangle.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using GrapeCity.QuaveRen.Chart.Graphics;
	using System;
	using System.Drawing;

	internal sealed class BackdropElement : DrawableElement, ICloneable
	{
		// The name the renderers use for this member.
		internal Backdrop babj => Backdrop;

		private Backdrop backdrop;
		public Backdrop Backdrop
		{
			get
			{
				return backdrop;
			}
			set
			{
				backdrop = value;
			}
		}

		private BackdropElement() { }
		public BackdropElement(Backdrop value)
		{
			Backdrop = value;
		}

		public override void Draw(ChartRendererBase renderer)
		{
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			// Runs at most once; break serves as an early exit.
			while (backdrop != null)
			{
				if (backdrop.Style == BackdropStyle.Picture && backdrop.GraphicsPicture == null)
					break;
				// With a handler, the rectangle is added between ResetViewport and
				// DrawWithHandler.
				if (base.MouseHandler != null)
					renderer.ResetViewport();
				renderer.AddItem(new RectanglePolygon(null, backdrop, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height));
				if (base.MouseHandler != null)
					renderer.DrawWithHandler(base.MouseHandler);
				break;
			}
		}

		public override void __n3114c4ff5dc468eb97abec67(ChartRendererBase renderer, RectangleF bounds)
		{
			base.__n3114c4ff5dc468eb97abec67(renderer, bounds);
			// When a backdrop is set, the fill is refitted each time the bounds are laid out.
			if (backdrop != null)
				backdrop.FitToRectangle(Bounds);
		}
		#region ICloneable Members

		public object Clone()
		{
			// Shallow copy: the clone shares the same Backdrop object.
			return this.MemberwiseClone();
		}

		#endregion
	}
}
