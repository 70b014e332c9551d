/*
 * Base for drawable chart parts. Layout stores the rectangle an element is given, and Draw runs
 * BeforeDraw, OnBeginDraw, DrawContent and OnEndDraw in that order, so the anti-alias state and
 * the Drawing and Drawn events wrap each subclass's own content.
 */
#region Using Directives

using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class ChartElement : HandlerHost
	{
		// Methods

		public abstract void PrepareRender(ChartRendererBase renderer);
		protected abstract void DrawContent(ChartRendererBase renderer);

		protected virtual void BeforeDraw(ChartRendererBase renderer)
		{
		}

		public void Draw(ChartRendererBase renderer)
		{
			this.BeforeDraw(renderer);

			this.OnBeginDraw(renderer);
			this.DrawContent(renderer);
			this.OnEndDraw(renderer);
		}

		/// <summary>
		/// Overrides should call this base so that Bounds stays current.
		/// </summary>
		public virtual void Layout(ChartRendererBase renderer, RectangleF bounds)
		{
			this.bounds = bounds;
		}

		// Properties

		public System.Drawing.RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		// Fields

		public bool Visible = true;
		protected System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0, 0, 0, 0);
	}
}
