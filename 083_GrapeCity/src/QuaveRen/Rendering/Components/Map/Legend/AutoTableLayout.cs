/*
 * Picks either a wide or a tall table layout for a map legend and forwards Measure and Arrange to
 * it. A docked legend chooses by its dock side: top and bottom positions use the wide table, and
 * left and right positions use the tall one. An undocked legend chooses by the shape of the size
 * it is given. Each layout is built on first use and then reused.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Map.Legend;
using GrapeCity.QuaveRen.Rendering.Text;
using ExRows = GrapeCity.QuaveRen.Extensibility.Rendering.Components.IItemCollection<GrapeCity.QuaveRen.Rendering.Components.Map.Legend.MapLegendRow>;
using ExLegend = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapLegend;
using ExPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.MapPosition;
using ExDockableLegend = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMapDockableSubItem;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Legend
{
    internal class AutoTableLayout : IMapLegendLayout
    {
        private readonly ExLegend _legend;
        private readonly ExRows _legendRows;
        /// <summary>
        /// Both layout fields stay null until their property below first returns them, and are
        /// never reset.
        /// </summary>
        private WideTableLayout _wideTable;
        private TallTableLayout _tallTable;

        public AutoTableLayout(ExLegend legend, ExRows legendRows)
        {
            if (legend == null)
                throw new ArgumentNullException("legend");
            if (legendRows == null)
                throw new ArgumentNullException("legendRows");

            _legend = legend;
            _legendRows = legendRows;
        }

        /// <summary>
        /// The constraints pick the layout only when the legend is undocked; isFit comes from
        /// whichever layout is chosen.
        /// </summary>
        public SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constraints, out bool isFit)
        {
            var layout = GetActualLayout(constraints);
            return layout.Measure(tm, constraints, out isFit);
        }

        public void Arrange(ITextMetricsProvider tm, RectangleFEx bounds, out bool isFit)
        {
            // The layout is chosen again from the bounds, so an undocked legend measured in wide
            // constraints but arranged in taller bounds switches to the tall table.
            var layout = GetActualLayout(new SizeFEx(bounds.Width, bounds.Height));
            layout.Arrange(tm, bounds, out isFit);
        }

        private IMapLegendLayout WideTableLayout
        {
            get { return _wideTable ?? (_wideTable = new WideTableLayout(_legend, _legendRows)); }
        }

        private IMapLegendLayout TallTableLayout
        {
            get { return _tallTable ?? (_tallTable = new TallTableLayout(_legend, _legendRows)); }
        }

        private IMapLegendLayout GetActualLayout(SizeFEx legendSize)
        {
            if (_legend.IsDocked())
            {
                switch (((ExDockableLegend) _legend).Position)
                {
                   case ExPosition.Top:
                   case ExPosition.TopLeft:
                   case ExPosition.TopRight:
                   case ExPosition.Bottom:
                   case ExPosition.BottomLeft:
                   case ExPosition.BottomRight:
                        return WideTableLayout;
                   case ExPosition.Left:
                   case ExPosition.LeftTop:
                   case ExPosition.LeftBottom:
                   case ExPosition.Right:
                   case ExPosition.RightTop:
                   case ExPosition.RightBottom:
                        return TallTableLayout;
                    // Only these twelve positions are handled, so any other dock position throws
                    // here.
                    default:
                        throw new InvalidOperationException("Legend has invalid position");
                }
            }

            // Ties go wide: 200×200 gives the wide table, while 100×300 gives the tall one.
            return legendSize.Width >= legendSize.Height ? WideTableLayout : TallTableLayout;
        }
    }
}
