using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Arrangement for map's top-level components.
    /// </summary>
    internal class LegendLayout2 : LayoutBase
    {
        private readonly IMapLegend _legend;
        private readonly IItemCollection<CellRow> _legendRows;
        private ColumnLegendLayout2 _verticalArrangement;
        private RowLegendLayout2 _horizontalArrangement;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendLayout2"/> class.
        /// </summary>
        /// <param name="legend">
        /// The map legend.
        /// </param>
        /// <param name="legendRows">
        /// Legend rows of the map legend.
        /// </param>
        public LegendLayout2(IMapLegend legend, IItemCollection<CellRow> legendRows)
        {
            if (legend == null)
                throw new ArgumentNullException(nameof(legend));

            if (legendRows == null)
                throw new ArgumentNullException(nameof(legendRows));

            _legend = legend;
            _legendRows = legendRows;
        }

        /// <summary>
        /// Measures the map and its components.
        /// </summary>
        /// <param name="tm">
        /// The tm.
        /// </param>
        /// <param name="canvas">
        /// The canvas.
        /// </param>
        /// <param name="constraints">
        /// The constraints.
        /// </param>
        /// <param name="isFit">
        /// The is fit.
        /// </param>
        /// <returns>
        /// The <see cref="SizeF"/>.
        /// </returns>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
        {
            // Measure and Arrange choose the layout again from their own sizes, so they can pick
            // different layouts when the measured and arranged sizes differ in shape.
            return GetLegendArrangement(constraints)
                .Measure(tm, canvas, constraints, out isFit);
        }

        /// <summary>
        /// Arranges the map and its components.
        /// </summary>
        /// <param name="tm">
        /// The tm.
        /// </param>
        /// <param name="canvas">
        /// The canvas.
        /// </param>
        /// <param name="bounds">
        /// The bounds.
        /// </param>
        /// <param name="isFit">
        /// The is fit.
        /// </param>
        public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFit)
        {
            // Only the bounds size affects the choice of layout; the position of the bounds plays
            // no part in it.
            GetLegendArrangement(new SizeF(bounds.Width, bounds.Height))
                    .Arrange(tm, canvas, bounds, out isFit);
        }

        /// <summary>
        /// Gets the vertical arrangement.
        /// </summary>
        /// <value>
        /// The vertical arrangement.
        /// </value>
        private LayoutBase VerticalArrangement =>
            _verticalArrangement ?? (_verticalArrangement = new ColumnLegendLayout2(_legend, _legendRows));

        /// <summary>
        /// Gets the horizontal arrangement.
        /// </summary>
        /// <value>
        /// The horizontal arrangement.
        /// </value>
        private LayoutBase HorizontalArrangement =>
            _horizontalArrangement ?? (_horizontalArrangement = new RowLegendLayout2(_legend, _legendRows));

        /// <summary>
        /// A docked legend gets its layout from its position; otherwise the available shape
        /// decides.
        /// </summary>
        private LayoutBase GetLegendArrangement(SizeF legendSize)
        {
            // There is a choice between:
            // 
            // [rectangle]  [list]   or   [list]
            // text text                  text text
            //
            bool forceHorizontal = MapSubItemExtensions.IsDocked(_legend);

            // Top and bottom docking use the horizontal row layout and left and right docking use
            // the vertical column layout, so the legend runs along the map edge it is docked to.
            if (forceHorizontal)
            {
                switch (_legend.Position)
                {
                    case MapPosition.TopCenter:
                    case MapPosition.TopLeft:
                    case MapPosition.TopRight:
                    case MapPosition.BottomRight:
                    case MapPosition.BottomCenter:
                    case MapPosition.BottomLeft:
                        return HorizontalArrangement;

                    case MapPosition.LeftTop:
                    case MapPosition.LeftCenter:
                    case MapPosition.LeftBottom:
                    case MapPosition.RightTop:
                    case MapPosition.RightCenter:
                    case MapPosition.RightBottom:
                        return VerticalArrangement;

                    default:
                        // Any position not listed, such as a future enum value, is rejected rather
                        // than given a default layout.
                        throw new InvalidOperationException("Legend has invalid position");
                }
            }
            else
            {
                // A taller-than-wide area gets the column layout; a square area, such as 100 by
                // 100, falls through to the row layout.
                if (legendSize.Width < legendSize.Height)
                    return VerticalArrangement;

                return HorizontalArrangement;
            }
        }
    }
}
