using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Legend
{
    /// <summary>
    /// The class is used when the Auto Layout option is chosen for the map legend.
    /// </summary>
    /// <remarks>
    /// In this layout mode, the legend visualizes rows and columns more naturally.
    /// According to the legend size and position in the map, the rows are laid out horizontally and columns are laid out vertically or vice versa.
    ///
    /// <see cref="WideTableLayout"/> is chosen
    /// when the legend is docked to the top or bottom edge of the map frame.
    /// if docked to the left or right edge the legend chooses Tall table layout (rows are laid out horizontally)
    ///
    /// </remarks>
    /// <example >
    /// In this example, the dock window is on the left and the column headers are arranged vertically,
    /// the cells within a row are arranged vertically, and the rows are arranged horizontally.
    /// +-+-----+
    /// | | row |
    /// | | row |
    /// | |     |
    /// | | col |
    /// +-+-----+
    /// </example>
    // should not be used by a report author explicitly
    internal class AutoTableLayout : IMapLegendLayout
    {
        private readonly IMapLegend _legend;
        private readonly IItemCollection<MapLegendRow> _legendRows;
        private WideTableLayout _wideTable;
        private TallTableLayout _tallTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoTableLayout"/> class.
        /// </summary>
        /// <param name="legend">The legend to layout.</param>
        /// <param name="legendRows">Rows which the legend represents.</param>
        /// <exception cref="System.ArgumentNullException">When the argument is null.</exception>
        public AutoTableLayout(IMapLegend legend, IItemCollection<MapLegendRow> legendRows)
        {
            if (legend == null)
                throw new ArgumentNullException("legend");
            if (legendRows == null)
                throw new ArgumentNullException("legendRows");

            _legend = legend;
            _legendRows = legendRows;
        }

        #region IMapLegendLayout

        /// <see cref="IMapLegendLayout.Measure"/>
        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints, out bool isFit)
        {
            // Measure and Arrange each pick the layout from the size they are given, so the two
            // calls can choose different layouts if the sizes differ in orientation.
            return GetActualLayout(constraints).Measure(tm, canvas, constraints, out isFit);
        }

        /// <see cref="IMapLegendLayout.Arrange"/>
        public void Arrange(ITextMetricsProvider tm, IDrawingCanvas canvas, RectangleF bounds, out bool isFit)
        {
            GetActualLayout(new SizeF(bounds.Width, bounds.Height)).Arrange(tm, canvas, bounds, out isFit);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Each concrete layout is created lazily once and then reused for the lifetime of this
        /// instance.
        /// </summary>
        private IMapLegendLayout WideTableLayout => _wideTable ?? (_wideTable = new WideTableLayout(_legend, _legendRows));

        private IMapLegendLayout TallTableLayout => _tallTable ?? (_tallTable = new TallTableLayout(_legend, _legendRows));

        private IMapLegendLayout GetActualLayout(SizeF legendSize)
        {
            // A docked legend takes its orientation from the edge it is docked to, and the size is
            // ignored.
            if (_legend.IsDocked())
            {
                switch (_legend.Position)
                {
                    case MapPosition.TopCenter:
                    case MapPosition.TopLeft:
                    case MapPosition.TopRight:
                    case MapPosition.BottomRight:
                    case MapPosition.BottomCenter:
                    case MapPosition.BottomLeft:
                        return WideTableLayout;
                    case MapPosition.LeftTop:
                    case MapPosition.LeftCenter:
                    case MapPosition.LeftBottom:
                    case MapPosition.RightTop:
                    case MapPosition.RightCenter:
                    case MapPosition.RightBottom:
                        return TallTableLayout;
                    default:
                        // Any position outside the twelve edge positions is rejected while the
                        // legend is docked.
                        throw new InvalidOperationException("Legend has invalid position");
                }
            }

            // An undocked legend goes tall only when strictly taller than wide, so a square size
            // gets the wide layout.
            return legendSize.Width < legendSize.Height ? TallTableLayout : WideTableLayout;
        }

        #endregion
    }
}
