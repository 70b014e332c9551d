/*
 * Builds two preset shape geometries in memory as ChartModel objects, written in DrawingML
 * guide-formula syntax. Each builder fills the model in the same order. Items holds the starting
 * adj1/adj2 values and SecondaryItems holds the named formulas derived from them. The style lists
 * and TitleText refer to those names, and Entries holds one path whose points are pairs of names.
 * The first model is a band with wavy top and bottom edges; the second is an arrow pointing down.
 * Each formula uses only built-in names or names added above it, so the list order must be kept
 * when editing.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;
    #region ShapesGenerated

    #pragma warning disable
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model for a band whose top and bottom edges are each drawn as two cubic
        /// Bézier humps. adj1 sets the wave height and adj2 shifts the top and bottom edges
        /// sideways against each other. Each call builds fresh objects, so callers can change the
        /// result without affecting later calls.
        /// </summary>
        private ChartModel BuildDefaultGeometry()
        {
            var sp = new ChartModel();
            sp.Items = new NameValueList();
            sp.Items.Items = new List<NameValuePair>();
            // With adj1 at 6250, the a1 pin below keeps the value inside 0..12500. With adj2 at 0,
            // the a2 pin keeps it inside -10000..10000, and the two edges are not offset.
            sp.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 6250" });
            sp.Items.Items.Add(new NameValuePair { Name = "adj2", Value = "val 0" });
            sp.SecondaryItems = new NameValueList();
            sp.SecondaryItems.Items = new List<NameValuePair>();
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "a1", Value = "pin 0 adj1 12500" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "a2", Value = "pin -10000 adj2 10000" });
            // Example with h=1000 and a1=6250: y1 = 1000*6250/100000 = 62.5. The top wave runs
            // along y1, and the bottom wave runs along y4 = b - 62.5.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y1", Value = "*/ h a1 100000" });
            // The Bézier control points sit dy2 = y1*10/3 above and below each baseline. For
            // y1=62.5 this gives dy2 ≈ 208.3, so y2 ≈ -145.8 and y3 ≈ 270.8.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dy2", Value = "*/ y1 10 3" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y2", Value = "+- y1 0 dy2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y3", Value = "+- y1 dy2 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y4", Value = "+- b 0 y1" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y5", Value = "+- y4 0 dy2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y6", Value = "+- y4 dy2 0" });
            // of2 is twice dx1 and keeps the sign of a2. Example with w=2000 and a2=10000: dx1 =
            // 200 and of2 = 400.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx1", Value = "*/ w a2 100000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "of2", Value = "*/ w a2 50000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x1", Value = "abs dx1" });
            // Only one of dx2 and dx8 is nonzero. A positive of2 (400) gives dx2=0 and dx8=400, so
            // the top edge spans 0..1600 and the bottom edge spans 400..2000. A negative of2
            // (-400) gives dx2=-400 and dx8=0, which mirrors the offset.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx2", Value = "?: of2 0 of2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x2", Value = "+- l 0 dx2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx8", Value = "?: of2 of2 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x8", Value = "+- r 0 dx8" });
            // The top span x2..x8 and the bottom span x9..x15 both equal r-l-dx8+dx2 in width.
            // That is why the same dx3 (one sixth) and dx4 (one third) steps serve both edges.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx3", Value = "+/ dx2 x8 6" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x3", Value = "+- x2 dx3 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx4", Value = "+/ dx2 x8 3" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x4", Value = "+- x2 dx4 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x5", Value = "+/ x2 x8 2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x6", Value = "+- x5 dx3 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x7", Value = "+/ x6 x8 2" });
            // x9 and x15 place the bottom edge at the opposite end from the top edge. dx8 moves
            // its left end right, and dx2 (zero or negative) moves its right end left.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x9", Value = "+- l dx8 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x15", Value = "+- r dx2 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x10", Value = "+- x9 dx3 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x11", Value = "+- x9 dx4 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x12", Value = "+/ x9 x15 2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x13", Value = "+- x12 dx3 0" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x14", Value = "+/ x13 x15 2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x16", Value = "+- r 0 x1" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "xAdj", Value = "+- hc dx1 0" });
            // il and ir mark where the top and bottom spans overlap. it and ib sit inward from t
            // and b by twice the wave height y1. Example: with y1=62.5, it=125, and ib = b-125.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "il", Value = "max x2 x9" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "ir", Value = "min x8 x15" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "it", Value = "*/ h a1 50000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "ib", Value = "+- b 0 it" });
            sp.PlotDetails = new StyleList();
            sp.PlotDetails.TextStyles = new List<TextStyle>();
            sp.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // FontStyle names adj1, and Alignment and Spacing hold 0 and 12500, the same bounds
            // the a1 pin uses. The link point (l, y1) places this entry at the left edge on the
            // top wave's baseline.
            sp.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontStyle = "adj1",
                Alignment = "0",
                Spacing = "12500",
                Link = new LinkTarget { Address = "l", DisplayText = "y1" }
            });
            // FontFamily names adj2, and FontSize and FontColor repeat the -10000..10000 pin range
            // of a2. The entry sits at (xAdj, b), where xAdj moves right of hc by dx1 as adj2
            // grows.
            sp.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj2",
                FontSize = "-10000",
                FontColor = "10000",
                Link = new LinkTarget { Address = "xAdj", DisplayText = "b" }
            });
            // Each LinkedStyle pairs a token name with a point built from guide names: the top
            // middle (x12, y1), the left middle (x1, vc), the bottom middle (x5, y4) and the right
            // middle (x16, vc).
            sp.LegendDetails = new StyleSet();
            sp.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "cd4",
                Link = new LinkTarget { Address = "x12", DisplayText = "y1" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "cd2",
                Link = new LinkTarget { Address = "x1", DisplayText = "vc" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "3cd4",
                Link = new LinkTarget { Address = "x5", DisplayText = "y4" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "0",
                Link = new LinkTarget { Address = "x16", DisplayText = "vc" }
            });
            // The four names give the left, top, right and bottom of the overlap box computed from
            // il, it, ir and ib.
            sp.TitleText = new FontSettings
            {
                Family = "il",
                Size = "it",
                Color = "ir",
                Style = "ib"
            };
            sp.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The path starts at the left end of the top wave, (x2, y1). The segment kinds come
            // from PathSegmentType.
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathMove,
                Values =
                {
                    new LinkTarget { Address = "x2", DisplayText = "y1" }
                }
            });
            // Each top hump uses a control point at y2 (above the baseline) followed by one at y3
            // (below it), so the edge swings up and then down between x2, x5 and x8.
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathCubicBez,
                Values =
                {
                    new LinkTarget { Address = "x3", DisplayText = "y2" },
                    new LinkTarget { Address = "x4", DisplayText = "y3" },
                    new LinkTarget { Address = "x5", DisplayText = "y1" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathCubicBez,
                Values =
                {
                    new LinkTarget { Address = "x6", DisplayText = "y2" },
                    new LinkTarget { Address = "x7", DisplayText = "y3" },
                    new LinkTarget { Address = "x8", DisplayText = "y1" }
                }
            });
            // A straight line runs down from the top edge's right end at (x8, y1) to the bottom
            // edge's right end at (x15, y4).
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "x15", DisplayText = "y4" }
                }
            });
            // The bottom wave is traced from right to left, with control points listed in reverse
            // order (y6 before y5). This keeps it parallel to the top wave.
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathCubicBez,
                Values =
                {
                    new LinkTarget { Address = "x14", DisplayText = "y6" },
                    new LinkTarget { Address = "x13", DisplayText = "y5" },
                    new LinkTarget { Address = "x12", DisplayText = "y4" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathCubicBez,
                Values =
                {
                    new LinkTarget { Address = "x11", DisplayText = "y6" },
                    new LinkTarget { Address = "x10", DisplayText = "y5" },
                    new LinkTarget { Address = "x9", DisplayText = "y4" }
                }
            });
            // An OptionalExtension item is added after the last segment, and only then is the path
            // added to Entries.
            path.Items.Add(new OptionalExtension());
            sp.Entries.Add(path);
            return sp;
        }

        /// <summary>
        /// Returns a new model for an arrow pointing down. A shaft between x1 and x2 runs from the
        /// top to y1, and a head spans the full width below y1 and ends at the bottom centre. adj1
        /// sets the shaft width as a share of w, and adj2 sets the head height relative to ss.
        /// </summary>
        private ChartModel BuildAlternateGeometry()
        {
            var sp = new ChartModel();
            sp.Items = new NameValueList();
            sp.Items.Items = new List<NameValuePair>();
            sp.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 50000" });
            sp.Items.Items.Add(new NameValuePair { Name = "adj2", Value = "val 50000" });
            sp.SecondaryItems = new NameValueList();
            sp.SecondaryItems.Items = new List<NameValuePair>();
            // maxAdj2 = 100000*h/ss caps a2 so that dy1 = ss*a2/100000 never exceeds h. Example
            // with w=1000 and h=2000: ss=1000, so maxAdj2=200000, and dy1 can reach 2000 at most.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "maxAdj2", Value = "*/ 100000 h ss" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "a1", Value = "pin 0 adj1 100000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "a2", Value = "pin 0 adj2 maxAdj2" });
            // Example with ss=1000 and a2=50000: dy1 = 500, so the head starts at y1 = b-500,
            // which is 1500 when b=2000.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dy1", Value = "*/ ss a2 100000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y1", Value = "+- b 0 dy1" });
            // The shaft width is w*a1/100000, centred on hc. Example with w=1000 and a1=50000:
            // dx1=250, x1=250 and x2=750.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dx1", Value = "*/ w a1 200000" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x1", Value = "+- hc 0 dx1" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "x2", Value = "+- hc dx1 0" });
            // dy2 scales dy1 by x1/wd2. With x1=250, dy1=500 and wd2=500, dy2=250 and y2=1750.
            // This is how far down the head the shaft's box extends.
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "dy2", Value = "*/ x1 dy1 wd2" });
            sp.SecondaryItems.Items.Add(new NameValuePair { Name = "y2", Value = "+- y1 dy2 0" });
            sp.PlotDetails = new StyleList();
            sp.PlotDetails.TextStyles = new List<TextStyle>();
            sp.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // These values mirror the pins: adj1 has the range 0..100000 at (x1, t), and adj2 has
            // the range 0..maxAdj2 at (l, y1).
            sp.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj1",
                FontSize = "0",
                FontColor = "100000",
                Link = new LinkTarget { Address = "x1", DisplayText = "t" }
            });
            sp.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontStyle = "adj2",
                Alignment = "0",
                Spacing = "maxAdj2",
                Link = new LinkTarget { Address = "l", DisplayText = "y1" }
            });
            // The four points are the shaft top centre, the head's left and right corners, and the
            // arrow tip at (hc, b).
            sp.LegendDetails = new StyleSet();
            sp.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "3cd4",
                Link = new LinkTarget { Address = "hc", DisplayText = "t" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "cd2",
                Link = new LinkTarget { Address = "l", DisplayText = "y1" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "cd4",
                Link = new LinkTarget { Address = "hc", DisplayText = "b" }
            });
            sp.LegendDetails.LinkedStyles.Add(new LinkedStyle
            {
                Name = "0",
                Link = new LinkTarget { Address = "r", DisplayText = "y1" }
            });
            // The box runs from x1 to x2 across and from t to y2 down, which keeps it inside the
            // shaft and the upper part of the head.
            sp.TitleText = new FontSettings
            {
                Family = "x1",
                Size = "t",
                Color = "x2",
                Style = "y2"
            };
            sp.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The outline goes from (l, y1) in to the shaft, up the left side of the shaft, across
            // the top and down its right side. It then goes out to (r, y1) and ends at the tip.
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathMove,
                Values =
                {
                    new LinkTarget { Address = "l", DisplayText = "y1" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "x1", DisplayText = "y1" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "x1", DisplayText = "t" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "x2", DisplayText = "t" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "x2", DisplayText = "y1" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "r", DisplayText = "y1" }
                }
            });
            path.Items.Add(new DataSeries2
            {
                Range = PathSegmentType.PathLine,
                Values =
                {
                    new LinkTarget { Address = "hc", DisplayText = "b" }
                }
            });
            // As in the first builder, OptionalExtension follows the last segment before the path
            // is added.
            path.Items.Add(new OptionalExtension());
            sp.Entries.Add(path);
            return sp;
        }
    }
    #pragma warning restore
    #endregion
}
