/*
 * Fills the element's laid-out rectangle with a Backdrop. Layout fits the backdrop to the new
 * bounds, so it has to run before DrawContent for the fill to match. When the element has a mouse
 * handler, the drawing sits between a flush and the handler's registration.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class BackdropElement : ChartElement, ICloneable
	{
		public Backdrop Backdrop
		{
			get
			{
				return this.backdrop;
			}

			set
			{
				this.backdrop = value;
			}
		}

		#region fields and their accessors

		private Backdrop backdrop;

		#endregion

		private BackdropElement()
		{
		}

		public BackdropElement(Backdrop backdrop)
		{
			Backdrop = backdrop;
		}

		public override void PrepareRender(ChartRendererBase renderer)
		{
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			// Nothing is drawn without a backdrop, or when a picture-style backdrop does not
			// render as a picture.
			if (this.backdrop == null || (this.backdrop.Style == BackdropStyle.Picture && this.backdrop.RenderStyle != BackdropStyle.Picture))
			{
				return;
			}

			if (base.MouseHandler != null)
			{
				renderer.OnFlush();
			}
			renderer.DrawItem(new RectangleShape(null, this.backdrop, this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height));
			if (base.MouseHandler != null)
			{
				renderer.OnRegisterMouseHandler(base.MouseHandler);
			}
		}

		public override void Layout(ChartRendererBase renderer, RectangleF bounds)
		{
			base.Layout(renderer, bounds);
			// When a backdrop is set, the picture or gradient is fitted to the laid-out
			// bounds.
			if (this.backdrop != null)
			{
				this.backdrop.FitToRectangle(this.Bounds);
			}
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the same Backdrop instance.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
