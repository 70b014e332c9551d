/*
 * Holds the settings for drawing tick marks on a chart axis, and IsVisible combines them into a
 * single yes-or-no check on whether ticks should be drawn.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    // The render item Line of the enclosing namespace would hide the chart's.
    using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("GrapeCity.QuaveRen.Rendering.Analyzers.Core", "GC0017:IComponentMethodRule")]
    internal sealed class Tick
    {
        /// <summary>
        /// Starts at 0, so a new Tick fails IsVisible until a positive step is assigned.
        /// </summary>
        private double _step = 0.0;

        /// <summary>
        /// Also defaults to 0, which fails IsVisible.
        /// </summary>
        private float _tickLength;

        private TickStyle _tickStyle;

        /// <summary>
        /// The setter accepts null, which IsVisible guards against.
        /// </summary>
        private Line _line = new Line();

        /// <summary>
        /// IsVisible does not read this flag, so gridlines can be on while ticks are hidden.
        /// </summary>
        private bool _showGridlines = true;

        public Line Line
        {
            get
            {
                return _line;
            }
            set
            {
                _line = value;
            }
        }

        public double Step
        {
            get
            {
                return _step;
            }
            set
            {
                _step = value;
            }
        }

        public float TickLength
        {
            get
            {
                return _tickLength;
            }
            set
            {
                _tickLength = value;
            }
        }

        public TickStyle TickStyle
        {
            get
            {
                return _tickStyle;
            }
            set
            {
                _tickStyle = value;
            }
        }
        public bool ShowGridlines
        {
            get
            {
                return _showGridlines;
            }
            set
            {
                _showGridlines = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                // All five tests must pass. For example, Step 0.5 with TickLength 3 and non-None
                // styles gives true. The null test comes before Line.Style, so short-circuiting
                // avoids a null dereference.
                return TickStyle != TickStyle.None
                    && Step > 0
                    && Line != null
                    && Line.Style != LineStyle.None
                    && TickLength > 0;
            }
        }
    }
}
