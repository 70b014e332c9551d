/*
 * Builds a fresh model for a 24-point star each time it is called, using DrawingML-style guide
 * formulas. One adjustable value sets the inner radius as a fraction of the half width and half
 * height. A chain of named guides turns that value and the shape's size into vertex coordinates,
 * and the path then walks outer and inner vertices in turn. The model also holds an entry tied to
 * the adjust value, four angle and point pairs at the shape's edge midpoints, and a four-guide box
 * inside the inner ellipse. Every value is stored as a string, either a name or a formula, so
 * nothing is computed here.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new, unshared object graph on every call, so callers may change the result
        /// without affecting later calls.
        /// </summary>
        private ChartModel BuildShapeGeometry2()
        {
            ChartModel model = new ChartModel();
            model.Items = new NameValueList();
            model.Items.Items = new List<NameValuePair>();
            // The single adjust value "adj" defaults to 37500. Guide "a" clamps it to the range 0
            // to 50000, and the inner radius scales by a/50000. With the default this gives 0.75
            // of the outer half size.
            model.Items.Items.Add(new NameValuePair { Name = "adj", Value = "val 37500" });

            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            List<NameValuePair> guides = model.SecondaryItems.Items;
            guides.Add(new NameValuePair { Name = "a", Value = "pin 0 adj 50000" });
            // Angles 900000 through 4500000 are 15°, 30°, 45°, 60° and 75°. dx4 uses wd4 directly
            // because cos 60° is one half. For example, with width 1000, wd2 = 500, so dx1 =
            // 500·cos15° ≈ 483.
            guides.Add(new NameValuePair { Name = "dx1", Value = "cos wd2 900000" });
            guides.Add(new NameValuePair { Name = "dx2", Value = "cos wd2 1800000" });
            guides.Add(new NameValuePair { Name = "dx3", Value = "cos wd2 2700000" });
            guides.Add(new NameValuePair { Name = "dx4", Value = "val wd4" });
            guides.Add(new NameValuePair { Name = "dx5", Value = "cos wd2 4500000" });
            // The y offsets run in the reverse angle order to the x offsets: dy1 is sin 75° and
            // dy5 is sin 15°. Each outer vertex k therefore pairs x-offset dxk with y-offset
            // dy(6-k), both at the same angle from the horizontal.
            guides.Add(new NameValuePair { Name = "dy1", Value = "sin hd2 4500000" });
            guides.Add(new NameValuePair { Name = "dy2", Value = "sin hd2 3600000" });
            guides.Add(new NameValuePair { Name = "dy3", Value = "sin hd2 2700000" });
            guides.Add(new NameValuePair { Name = "dy4", Value = "val hd4" });
            guides.Add(new NameValuePair { Name = "dy5", Value = "sin hd2 900000" });
            // x1..x5 lie left of center and run from the far left inward; x6..x10 mirror them to
            // the right. With width 1000, x1 = 500 - 483 ≈ 17.
            guides.Add(new NameValuePair { Name = "x1", Value = "+- hc 0 dx1" });
            guides.Add(new NameValuePair { Name = "x2", Value = "+- hc 0 dx2" });
            guides.Add(new NameValuePair { Name = "x3", Value = "+- hc 0 dx3" });
            guides.Add(new NameValuePair { Name = "x4", Value = "+- hc 0 dx4" });
            guides.Add(new NameValuePair { Name = "x5", Value = "+- hc 0 dx5" });
            guides.Add(new NameValuePair { Name = "x6", Value = "+- hc dx5 0" });
            guides.Add(new NameValuePair { Name = "x7", Value = "+- hc dx4 0" });
            guides.Add(new NameValuePair { Name = "x8", Value = "+- hc dx3 0" });
            guides.Add(new NameValuePair { Name = "x9", Value = "+- hc dx2 0" });
            guides.Add(new NameValuePair { Name = "x10", Value = "+- hc dx1 0" });
            // y1..y5 lie above the vertical center and run from near the top downward; y6..y10
            // mirror them below. With height 600, dy5 ≈ 77.6, so y5 ≈ 222.4.
            guides.Add(new NameValuePair { Name = "y1", Value = "+- vc 0 dy1" });
            guides.Add(new NameValuePair { Name = "y2", Value = "+- vc 0 dy2" });
            guides.Add(new NameValuePair { Name = "y3", Value = "+- vc 0 dy3" });
            guides.Add(new NameValuePair { Name = "y4", Value = "+- vc 0 dy4" });
            guides.Add(new NameValuePair { Name = "y5", Value = "+- vc 0 dy5" });
            guides.Add(new NameValuePair { Name = "y6", Value = "+- vc dy5 0" });
            guides.Add(new NameValuePair { Name = "y7", Value = "+- vc dy4 0" });
            guides.Add(new NameValuePair { Name = "y8", Value = "+- vc dy3 0" });
            guides.Add(new NameValuePair { Name = "y9", Value = "+- vc dy2 0" });
            guides.Add(new NameValuePair { Name = "y10", Value = "+- vc dy1 0" });
            // iwd2 and ihd2 are the inner ellipse's half axes. With the default a = 37500 and
            // width 1000, iwd2 = 500·37500/50000 = 375. If a is 0, every inner vertex collapses
            // onto the center.
            guides.Add(new NameValuePair { Name = "iwd2", Value = "*/ wd2 a 50000" });
            guides.Add(new NameValuePair { Name = "ihd2", Value = "*/ hd2 a 50000" });
            // The factors 99144, 92388, 79335, 60876, 38268 and 13053 are 100000 times the cosines
            // of 7.5°, 22.5°, 37.5°, 52.5°, 67.5° and 82.5°. This places each inner vertex at the
            // angle halfway between two neighbouring outer vertices. Example: sdx1 =
            // 375·99144/100000 ≈ 371.8.
            guides.Add(new NameValuePair { Name = "sdx1", Value = "*/ iwd2 99144 100000" });
            guides.Add(new NameValuePair { Name = "sdx2", Value = "*/ iwd2 92388 100000" });
            guides.Add(new NameValuePair { Name = "sdx3", Value = "*/ iwd2 79335 100000" });
            guides.Add(new NameValuePair { Name = "sdx4", Value = "*/ iwd2 60876 100000" });
            guides.Add(new NameValuePair { Name = "sdx5", Value = "*/ iwd2 38268 100000" });
            guides.Add(new NameValuePair { Name = "sdx6", Value = "*/ iwd2 13053 100000" });
            // The y offsets reuse the same cosine table against ihd2. The path pairs sdx k with
            // sdy(7-k), so the cosine of one angle serves as the sine of its complement.
            guides.Add(new NameValuePair { Name = "sdy1", Value = "*/ ihd2 99144 100000" });
            guides.Add(new NameValuePair { Name = "sdy2", Value = "*/ ihd2 92388 100000" });
            guides.Add(new NameValuePair { Name = "sdy3", Value = "*/ ihd2 79335 100000" });
            guides.Add(new NameValuePair { Name = "sdy4", Value = "*/ ihd2 60876 100000" });
            guides.Add(new NameValuePair { Name = "sdy5", Value = "*/ ihd2 38268 100000" });
            guides.Add(new NameValuePair { Name = "sdy6", Value = "*/ ihd2 13053 100000" });
            // sx1..sx6 are left of center, from farthest to nearest. sx7..sx12 mirror them on the
            // right, in order of increasing distance.
            guides.Add(new NameValuePair { Name = "sx1", Value = "+- hc 0 sdx1" });
            guides.Add(new NameValuePair { Name = "sx2", Value = "+- hc 0 sdx2" });
            guides.Add(new NameValuePair { Name = "sx3", Value = "+- hc 0 sdx3" });
            guides.Add(new NameValuePair { Name = "sx4", Value = "+- hc 0 sdx4" });
            guides.Add(new NameValuePair { Name = "sx5", Value = "+- hc 0 sdx5" });
            guides.Add(new NameValuePair { Name = "sx6", Value = "+- hc 0 sdx6" });
            guides.Add(new NameValuePair { Name = "sx7", Value = "+- hc sdx6 0" });
            guides.Add(new NameValuePair { Name = "sx8", Value = "+- hc sdx5 0" });
            guides.Add(new NameValuePair { Name = "sx9", Value = "+- hc sdx4 0" });
            guides.Add(new NameValuePair { Name = "sx10", Value = "+- hc sdx3 0" });
            guides.Add(new NameValuePair { Name = "sx11", Value = "+- hc sdx2 0" });
            guides.Add(new NameValuePair { Name = "sx12", Value = "+- hc sdx1 0" });
            // sy1..sy6 are above center, from nearest the top downward, and sy7..sy12 mirror them
            // below.
            guides.Add(new NameValuePair { Name = "sy1", Value = "+- vc 0 sdy1" });
            guides.Add(new NameValuePair { Name = "sy2", Value = "+- vc 0 sdy2" });
            guides.Add(new NameValuePair { Name = "sy3", Value = "+- vc 0 sdy3" });
            guides.Add(new NameValuePair { Name = "sy4", Value = "+- vc 0 sdy4" });
            guides.Add(new NameValuePair { Name = "sy5", Value = "+- vc 0 sdy5" });
            guides.Add(new NameValuePair { Name = "sy6", Value = "+- vc 0 sdy6" });
            guides.Add(new NameValuePair { Name = "sy7", Value = "+- vc sdy6 0" });
            guides.Add(new NameValuePair { Name = "sy8", Value = "+- vc sdy5 0" });
            guides.Add(new NameValuePair { Name = "sy9", Value = "+- vc sdy4 0" });
            guides.Add(new NameValuePair { Name = "sy10", Value = "+- vc sdy3 0" });
            guides.Add(new NameValuePair { Name = "sy11", Value = "+- vc sdy2 0" });
            guides.Add(new NameValuePair { Name = "sy12", Value = "+- vc sdy1 0" });
            // idx and idy come from the 45° point on the inner ellipse. With iwd2 = 375, idx ≈
            // 265.2, so il = 500 - 265.2 ≈ 234.8.
            guides.Add(new NameValuePair { Name = "idx", Value = "cos iwd2 2700000" });
            guides.Add(new NameValuePair { Name = "idy", Value = "sin ihd2 2700000" });
            // il, it, ir and ib bound the box inscribed in the inner ellipse at its 45° points.
            // They are referenced again by name in TitleText below.
            guides.Add(new NameValuePair { Name = "il", Value = "+- hc 0 idx" });
            guides.Add(new NameValuePair { Name = "it", Value = "+- vc 0 idy" });
            guides.Add(new NameValuePair { Name = "ir", Value = "+- hc idx 0" });
            guides.Add(new NameValuePair { Name = "ib", Value = "+- vc idy 0" });
            // yAdj is the top of the inner ellipse on the vertical center line. With height 600
            // and ihd2 = 225 it is 75, and it moves downward as a shrinks.
            guides.Add(new NameValuePair { Name = "yAdj", Value = "+- vc 0 ihd2" });

            // This single entry refers to "adj" by name and sits at point (hc, yAdj). Its position
            // therefore follows the inner radius the adjust value produces.
            model.PlotDetails = new StyleList();
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            model.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontStyle = "adj",
                Alignment = "0",
                Spacing = "ssd2",
                Link = new LinkTarget { Address = "hc", DisplayText = "yAdj" }
            });

            // Each entry pairs an angle name with a point: 3cd4 at the top center, cd2 at the left
            // middle, cd4 at the bottom center and 0 at the right middle. These four points are
            // also outer star tips on the path.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } });
            model.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } });

            // The four fields hold the guide names il, it, ir and ib, not font data, so together
            // they name the box inside the inner ellipse.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "il";
            model.TitleText.Size = "it";
            model.TitleText.Color = "ir";
            model.TitleText.Style = "ib";

            // The model holds one path made of a move, 47 line segments and a final
            // OptionalExtension item, 48 vertices in all: 24 outer tips and 24 inner vertices,
            // alternating.
            model.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The path starts at the left-middle tip (l, vc). It then runs through the upper-left
            // quadrant toward the top, going clockwise on screen.
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "vc" } } });
            // Each inner vertex sits between two tips. (sx1, sy6) is 7.5° above the left axis, on
            // the ellipse of radius iwd2 by ihd2.
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx1", DisplayText = "sy6" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y5" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx2", DisplayText = "sy5" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "y4" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx3", DisplayText = "sy4" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "y3" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx4", DisplayText = "sy3" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x4", DisplayText = "y2" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx5", DisplayText = "sy2" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x5", DisplayText = "y1" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx6", DisplayText = "sy1" } } });
            // The top tip (hc, t) lies between inner vertices sx6 and sx7, which are mirror images
            // around hc.
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "t" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx7", DisplayText = "sy1" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x6", DisplayText = "y1" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx8", DisplayText = "sy2" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x7", DisplayText = "y2" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx9", DisplayText = "sy3" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x8", DisplayText = "y3" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx10", DisplayText = "sy4" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x9", DisplayText = "y4" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx11", DisplayText = "sy5" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x10", DisplayText = "y5" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx12", DisplayText = "sy6" } } });
            // At the right tip (r, vc) the path turns down. From here it reuses the same x guides
            // in reverse with the mirrored y guides y6..y10 and sy7..sy12.
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "vc" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx12", DisplayText = "sy7" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x10", DisplayText = "y6" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx11", DisplayText = "sy8" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x9", DisplayText = "y7" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx10", DisplayText = "sy9" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x8", DisplayText = "y8" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx9", DisplayText = "sy10" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x7", DisplayText = "y9" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx8", DisplayText = "sy11" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x6", DisplayText = "y10" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx7", DisplayText = "sy12" } } });
            // The bottom tip (hc, b) mirrors the top tip. The remaining segments retrace the left
            // half using y6..y10 and sy7..sy12.
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "hc", DisplayText = "b" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx6", DisplayText = "sy12" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x5", DisplayText = "y10" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx5", DisplayText = "sy11" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x4", DisplayText = "y9" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx4", DisplayText = "sy10" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "y8" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx3", DisplayText = "sy9" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "y7" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx2", DisplayText = "sy8" } } });
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y6" } } });
            // The last line ends at (sx1, sy7), the inner vertex 7.5° below the left axis and
            // adjacent to the starting tip (l, vc).
            path.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "sx1", DisplayText = "sy7" } } });
            // The path ends with this OptionalExtension item after the last line segment.
            path.Items.Add(new OptionalExtension());
            model.Entries.Add(path);
            return model;
        }
    }
}
