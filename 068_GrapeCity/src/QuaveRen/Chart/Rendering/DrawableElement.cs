/*
 * Abstract drawable element with layout bounds. Paint runs OnBeforeDraw, then BeforeRender (which
 * also applies the anti-aliasing mode), then DrawContent, then AfterRender (which resets it).
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class DrawableElement : MouseAwareElement
    {
        public abstract void Draw (ChartRendererBase p0);
        protected abstract void DrawContent (ChartRendererBase p0);

        protected virtual void OnBeforeDraw (ChartRendererBase a)
        {
        }

        public void Paint (ChartRendererBase a)
        {
            this.OnBeforeDraw (a);
            RaiseBeforeRender (a);
            DrawContent (a);
            RaiseAfterRender (a);
        }

		/// <summary>
		/// The base version only stores b, which LayoutBounds then returns.
		/// </summary>
		public virtual void __n3114c4ff5dc468eb97abec67 (ChartRendererBase a, System.Drawing.RectangleF b)
        {
            Bounds = b;
        }

        public System.Drawing.RectangleF LayoutBounds
        {
            get
            {
                return Bounds;
            }
        }

        public bool IsVisible = true;

        /// <summary>
        /// Zero-sized until set.
        /// </summary>
        protected System.Drawing.RectangleF Bounds = new System.Drawing.RectangleF (0, 0, 0, 0);
    }
}
