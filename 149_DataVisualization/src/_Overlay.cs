/*
 * Base for overlays attached to a plot view. It keeps the plot view, the overlay option, the
 * position read from that option at construction, and min and max extents for x and y. Subclasses
 * fill the extents in ___prepareOverlay, and callers read them through the accessors. The prepare,
 * layout and render steps do nothing here, so each subclass overrides them.
 */
using System.Drawing;


namespace DataVisualization
{
    internal class _Overlay: _View
    {
        protected _PlotView ___plotview;
        protected options.IOverlayOption ___option;
        protected string ___type;
        protected OverlayPosition ___position;
        /// <summary>
        /// The extents start at 0 until a subclass's prepare step sets them; the reference line
        /// overlay uses NaN for "no extent".
        /// </summary>
        protected double ___maxy;
        protected double ___maxx;
        protected double ___miny;
        protected double ___minx;
        public _Overlay(_PlotView plotview,options.IOverlayOption option)
        {
            this.___plotview = plotview;
            this.___option = option;
            this.___position = this.___option.position;
        }

        public virtual void ___prepareOverlay()
        {
        }

        public _PlotView _plotview()
        {
            return this.___plotview;
        }

        public string _type()
        {
            return this.___type;
        }

        public OverlayPosition _position()
        {
            return this.___position;
        }

        public double _maxy()
        {
            return this.___maxy;
        }

        public double _maxx()
        {
            return this.___maxx;
        }

        public double _miny()
        {
            return this.___miny;
        }

        public double _minx()
        {
            return this.___minx;
        }

        public override void _layout(IRender engine, RectangleF rectangle)
        {
        }

        public override void _render(_RenderContext engine)
        {
        }
    }
}
