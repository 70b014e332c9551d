/*
 * Builds two preset shape outlines as ChartModel objects whose strings hold DrawingML shape-guide
 * formulas, not computed coordinates. Each method fills the same parts in the same order: adjust
 * values in Items, guide formulas in SecondaryItems, connection points in LegendDetails, four
 * guide names in TitleText, and one point path in Entries. Every later part refers to earlier
 * entries only by name, so names must match exactly. Neither method reads or changes shared state;
 * each call returns a new, independent model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a seven-vertex closed outline that is scaled separately across and down by the
        /// adjust values hf and vf. With w = h = 1000, the points come out near (0, 643), (99,
        /// 198), (500, 0), (901, 198), (1000, 643), (723, 1000) and (277, 1000).
        /// </summary>
        private ChartModel CreateFrameGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // Adjust values use the "val n" form. The guides below read hf and vf as scale factors
            // in 100000ths, so 102572 stretches the half-width by about 2.6 percent.
            NameValuePair hfAdjust = new NameValuePair();
            hfAdjust.Name = "hf";
            hfAdjust.Value = "val 102572";
            geometry.Items.Items.Add(hfAdjust);
            NameValuePair vfAdjust = new NameValuePair();
            vfAdjust.Name = "vf";
            vfAdjust.Value = "val 105210";
            geometry.Items.Items.Add(vfAdjust);
            // Guides are listed so that each one names only adjust values, built-in names such as
            // wd2, hc or b, or guides listed before it. Keep that order when inserting new guides.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideSwd2 = new NameValuePair();
            guideSwd2.Name = "swd2";
            guideSwd2.Value = "*/ wd2 hf 100000";
            geometry.SecondaryItems.Items.Add(guideSwd2);
            NameValuePair guideShd2 = new NameValuePair();
            guideShd2.Name = "shd2";
            guideShd2.Value = "*/ hd2 vf 100000";
            geometry.SecondaryItems.Items.Add(guideShd2);
            NameValuePair guideSvc = new NameValuePair();
            guideSvc.Name = "svc";
            // svc scales the vertical centre itself rather than the half-height. With vc = 500,
            // svc is about 526.1, which moves the figure down so that y3 lands on the bottom edge.
            guideSvc.Value = "*/ vc vf 100000";
            geometry.SecondaryItems.Items.Add(guideSvc);
            NameValuePair guideDx1 = new NameValuePair();
            guideDx1.Name = "dx1";
            // The dx and dy factors are fixed fractions in 100000ths applied to the scaled
            // half-sizes. With swd2 about 512.9, dx1, dx2 and dx3 come out near 500.0, 401.0 and
            // 222.5.
            guideDx1.Value = "*/ swd2 97493 100000";
            geometry.SecondaryItems.Items.Add(guideDx1);
            NameValuePair guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ swd2 78183 100000";
            geometry.SecondaryItems.Items.Add(guideDx2);
            NameValuePair guideDx3 = new NameValuePair();
            guideDx3.Name = "dx3";
            guideDx3.Value = "*/ swd2 43388 100000";
            geometry.SecondaryItems.Items.Add(guideDx3);
            NameValuePair guideDy1 = new NameValuePair();
            guideDy1.Name = "dy1";
            guideDy1.Value = "*/ shd2 62349 100000";
            geometry.SecondaryItems.Items.Add(guideDy1);
            NameValuePair guideDy2 = new NameValuePair();
            guideDy2.Name = "dy2";
            guideDy2.Value = "*/ shd2 22252 100000";
            geometry.SecondaryItems.Items.Add(guideDy2);
            NameValuePair guideDy3 = new NameValuePair();
            guideDy3.Name = "dy3";
            guideDy3.Value = "*/ shd2 90097 100000";
            geometry.SecondaryItems.Items.Add(guideDy3);
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            // "+- a b c" is a+b-c. x1, x2 and x3 step left of the centre hc by dx1, dx2 and dx3,
            // and x4, x5 and x6 mirror them to the right. With hc = 500, x1 is about 0 and x6
            // about 1000.
            guideX1.Value = "+- hc 0 dx1";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "+- hc 0 dx3";
            geometry.SecondaryItems.Items.Add(guideX3);
            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- hc dx3 0";
            geometry.SecondaryItems.Items.Add(guideX4);
            NameValuePair guideX5 = new NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(guideX5);
            NameValuePair guideX6 = new NameValuePair();
            guideX6.Name = "x6";
            guideX6.Value = "+- hc dx1 0";
            geometry.SecondaryItems.Items.Add(guideX6);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            // y1 sits above svc, and y2 and y3 sit below it. With svc about 526.1, y1 is about
            // 198.1, y2 about 643.1 and y3 about 1000.0.
            guideY1.Value = "+- svc 0 dy1";
            geometry.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- svc dy2 0";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+- svc dy3 0";
            geometry.SecondaryItems.Items.Add(guideY3);
            NameValuePair guideIb = new NameValuePair();
            guideIb.Name = "ib";
            // ib mirrors y1 up from the bottom edge b, giving about 802 for h = 1000, so the four
            // TitleText names bound an inner box from (x2, y1) to (x5, ib).
            guideIb.Value = "+- b 0 y1";
            geometry.SecondaryItems.Items.Add(guideIb);
            // Each LinkedStyle pairs a Name with a point whose Address is the x guide and whose
            // DisplayText is the y guide. All seven points reuse the path's vertices.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "0";
            site1.Link = new LinkTarget();
            site1.Link.Address = "x5";
            site1.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "0";
            site2.Link = new LinkTarget();
            site2.Link.Address = "x6";
            site2.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            // In DrawingML, 0, cd4, cd2 and 3cd4 name no turn, a quarter turn, a half turn and a
            // three-quarter turn. The sites on the lower edge use cd4, the left ones use cd2, and
            // the top vertex uses 3cd4.
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd4";
            site3.Link = new LinkTarget();
            site3.Link.Address = "x4";
            site3.Link.DisplayText = "y3";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd4";
            site4.Link = new LinkTarget();
            site4.Link.Address = "x3";
            site4.Link.DisplayText = "y3";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "cd2";
            site5.Link = new LinkTarget();
            site5.Link.Address = "x1";
            site5.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site5);
            LinkedStyle site6 = new LinkedStyle();
            site6.Name = "cd2";
            site6.Link = new LinkTarget();
            site6.Link.Address = "x2";
            site6.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(site6);
            LinkedStyle site7 = new LinkedStyle();
            site7.Name = "3cd4";
            site7.Link = new LinkTarget();
            site7.Link.Address = "hc";
            site7.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site7);
            // These FontSettings fields carry guide names rather than font values: Family and Size
            // give the top-left corner (x2, y1), and Color and Style give the bottom-right corner
            // (x5, ib).
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x2";
            geometry.TitleText.Size = "y1";
            geometry.TitleText.Color = "x5";
            geometry.TitleText.Style = "ib";
            // A single SeriesEntry holds the outline. Its Items run in drawing order: one
            // PathMove, then PathLine points, then a final item that carries no point.
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 moveSegment = new DataSeries2();
            // Range is set to a PathSegmentType to choose the segment kind, and the point goes
            // into Values as a LinkTarget using the same Address and DisplayText pairing as the
            // sites.
            moveSegment.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "x1";
            movePoint.DisplayText = "y2";
            moveSegment.Values.Add(movePoint);
            path.Items.Add(moveSegment);
            DataSeries2 lineSegment1 = new DataSeries2();
            lineSegment1.Range = PathSegmentType.PathLine;
            LinkTarget linePoint1 = new LinkTarget();
            linePoint1.Address = "x2";
            linePoint1.DisplayText = "y1";
            lineSegment1.Values.Add(linePoint1);
            path.Items.Add(lineSegment1);
            // The apex (hc, t) is the only vertex on the top edge. The path visits the vertices
            // clockwise from the lower left.
            DataSeries2 lineSegment2 = new DataSeries2();
            lineSegment2.Range = PathSegmentType.PathLine;
            LinkTarget linePoint2 = new LinkTarget();
            linePoint2.Address = "hc";
            linePoint2.DisplayText = "t";
            lineSegment2.Values.Add(linePoint2);
            path.Items.Add(lineSegment2);
            DataSeries2 lineSegment3 = new DataSeries2();
            lineSegment3.Range = PathSegmentType.PathLine;
            LinkTarget linePoint3 = new LinkTarget();
            linePoint3.Address = "x5";
            linePoint3.DisplayText = "y1";
            lineSegment3.Values.Add(linePoint3);
            path.Items.Add(lineSegment3);
            DataSeries2 lineSegment4 = new DataSeries2();
            lineSegment4.Range = PathSegmentType.PathLine;
            LinkTarget linePoint4 = new LinkTarget();
            linePoint4.Address = "x6";
            linePoint4.DisplayText = "y2";
            lineSegment4.Values.Add(linePoint4);
            path.Items.Add(lineSegment4);
            DataSeries2 lineSegment5 = new DataSeries2();
            lineSegment5.Range = PathSegmentType.PathLine;
            LinkTarget linePoint5 = new LinkTarget();
            linePoint5.Address = "x4";
            linePoint5.DisplayText = "y3";
            lineSegment5.Values.Add(linePoint5);
            path.Items.Add(lineSegment5);
            DataSeries2 lineSegment6 = new DataSeries2();
            lineSegment6.Range = PathSegmentType.PathLine;
            LinkTarget linePoint6 = new LinkTarget();
            linePoint6.Address = "x3";
            linePoint6.DisplayText = "y3";
            lineSegment6.Values.Add(linePoint6);
            path.Items.Add(lineSegment6);
            // An OptionalExtension ends the item list after the last line to (x3, y3). It has no
            // point of its own.
            OptionalExtension closeSegment = new OptionalExtension();
            path.Items.Add(closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
        /// <summary>
        /// Returns a six-vertex closed outline with pointed left and right ends. The adjust value
        /// adj sets how far the four slanted corners sit in from the sides, and vf stretches its
        /// height.
        /// </summary>
        private ChartModel CreateAdjustableGeometry2()
        {
            ChartModel geometry = new ChartModel();
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            // adj defaults to 25000, read as 100000ths of the shorter side ss, and vf to 115470 in
            // 100000ths of the half-height.
            NameValuePair adjAdjust = new NameValuePair();
            adjAdjust.Name = "adj";
            adjAdjust.Value = "val 25000";
            geometry.Items.Items.Add(adjAdjust);
            NameValuePair vfAdjust = new NameValuePair();
            vfAdjust.Name = "vf";
            vfAdjust.Value = "val 115470";
            geometry.Items.Items.Add(vfAdjust);
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // maxAdj = 50000*w/ss caps adj so that x1 can reach at most half the width. For w =
            // 200 and h = 100, ss = 100 and maxAdj = 100000.
            NameValuePair guideMaxAdj = new NameValuePair();
            guideMaxAdj.Name = "maxAdj";
            guideMaxAdj.Value = "*/ 50000 w ss";
            geometry.SecondaryItems.Items.Add(guideMaxAdj);
            NameValuePair guideA = new NameValuePair();
            guideA.Name = "a";
            // "pin x y z" clamps y into the range x to z, so a stays between 0 and maxAdj even
            // when adj is out of range. For the example, a = 25000.
            guideA.Value = "pin 0 adj maxAdj";
            geometry.SecondaryItems.Items.Add(guideA);
            NameValuePair guideShd2 = new NameValuePair();
            guideShd2.Name = "shd2";
            guideShd2.Value = "*/ hd2 vf 100000";
            geometry.SecondaryItems.Items.Add(guideShd2);
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            // x1 = ss*a/100000, which is 25 in the example, and x2 = r - x1, which is 175. These
            // are the slanted corners' inner x positions.
            guideX1.Value = "*/ ss a 100000";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- r 0 x1";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideDy1 = new NameValuePair();
            guideDy1.Name = "dy1";
            // "sin x y" is x times the sine of y, with the angle in 60000ths of a degree, so
            // 3600000 is 60 degrees. For h = 100, shd2 = 50*115470/100000, about 57.7, which makes
            // dy1 about 50, y1 = 0 and y2 = 100.
            guideDy1.Value = "sin shd2 3600000";
            geometry.SecondaryItems.Items.Add(guideDy1);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "+- vc 0 dy1";
            geometry.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- vc dy1 0";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideQ1 = new NameValuePair();
            guideQ1.Name = "q1";
            // q1 to q8 derive the inset ratio for the inner box from a. In the example, q1 =
            // -50000 and q2 = a + q1 = -25000.
            guideQ1.Value = "*/ maxAdj -1 2";
            geometry.SecondaryItems.Items.Add(guideQ1);
            NameValuePair guideQ2 = new NameValuePair();
            guideQ2.Name = "q2";
            guideQ2.Value = "+- a q1 0";
            geometry.SecondaryItems.Items.Add(guideQ2);
            NameValuePair guideQ3 = new NameValuePair();
            guideQ3.Name = "q3";
            // "?: x y z" yields y when x is above zero and z otherwise. With q2 = -25000, q3 = 2,
            // q4 = 2 and q5 = 0.
            guideQ3.Value = "?: q2 4 2";
            geometry.SecondaryItems.Items.Add(guideQ3);
            NameValuePair guideQ4 = new NameValuePair();
            guideQ4.Name = "q4";
            guideQ4.Value = "?: q2 3 2";
            geometry.SecondaryItems.Items.Add(guideQ4);
            NameValuePair guideQ5 = new NameValuePair();
            guideQ5.Name = "q5";
            guideQ5.Value = "?: q2 q1 0";
            geometry.SecondaryItems.Items.Add(guideQ5);
            NameValuePair guideQ6 = new NameValuePair();
            guideQ6.Name = "q6";
            // "+/ a b c" is (a+b)/c, so q6 = (25000 + 0)/-50000 = -0.5. Then q7 = -0.5*2/-1 = 1,
            // and q8 = q3 + q7 = 3.
            guideQ6.Value = "+/ a q5 q1";
            geometry.SecondaryItems.Items.Add(guideQ6);
            NameValuePair guideQ7 = new NameValuePair();
            guideQ7.Name = "q7";
            guideQ7.Value = "*/ q6 q4 -1";
            geometry.SecondaryItems.Items.Add(guideQ7);
            NameValuePair guideQ8 = new NameValuePair();
            guideQ8.Name = "q8";
            guideQ8.Value = "+- q3 q7 0";
            geometry.SecondaryItems.Items.Add(guideQ8);
            NameValuePair guideIl = new NameValuePair();
            guideIl.Name = "il";
            // il and it take q8 twenty-fourths of the width and height, giving 25 and 12.5 in the
            // example. ir = r - il = 175 and ib = b - it = 87.5 then close the box.
            guideIl.Value = "*/ w q8 24";
            geometry.SecondaryItems.Items.Add(guideIl);
            NameValuePair guideIt = new NameValuePair();
            guideIt.Name = "it";
            guideIt.Value = "*/ h q8 24";
            geometry.SecondaryItems.Items.Add(guideIt);
            NameValuePair guideIr = new NameValuePair();
            guideIr.Name = "ir";
            guideIr.Value = "+- r 0 il";
            geometry.SecondaryItems.Items.Add(guideIr);
            NameValuePair guideIb = new NameValuePair();
            guideIb.Name = "ib";
            guideIb.Value = "+- b 0 it";
            geometry.SecondaryItems.Items.Add(guideIb);
            // A single TextStyle holds adj in FontFamily, 0 in FontSize and maxAdj in FontColor,
            // matching the pin range used for guide a, with its point at (x1, t) on the top edge.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            TextStyle handle = new TextStyle();
            handle.FontFamily = "adj";
            handle.FontSize = "0";
            handle.FontColor = "maxAdj";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "t";
            geometry.PlotDetails.TextStyles.Add(handle);
            // The six sites are the six vertices: the right point (r, vc) at 0, the bottom pair at
            // cd4, the left point at cd2, and the top pair at 3cd4.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "0";
            site1.Link = new LinkTarget();
            site1.Link.Address = "r";
            site1.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "x2";
            site2.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd4";
            site3.Link = new LinkTarget();
            site3.Link.Address = "x1";
            site3.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd2";
            site4.Link = new LinkTarget();
            site4.Link.Address = "l";
            site4.Link.DisplayText = "vc";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "3cd4";
            site5.Link = new LinkTarget();
            site5.Link.Address = "x1";
            site5.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(site5);
            LinkedStyle site6 = new LinkedStyle();
            site6.Name = "3cd4";
            site6.Link = new LinkTarget();
            site6.Link.Address = "x2";
            site6.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(site6);
            // As in the seven-vertex shape, the four fields name guides, here giving the box from
            // (il, it) to (ir, ib).
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "il";
            geometry.TitleText.Size = "it";
            geometry.TitleText.Color = "ir";
            geometry.TitleText.Style = "ib";
            geometry.Entries = new List<SeriesEntry>();
            // The path starts at the left point (l, vc), runs clockwise over the top pair, the
            // right point and the bottom pair, and ends with the same pointless OptionalExtension
            // item.
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 moveSegment = new DataSeries2();
            moveSegment.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "vc";
            moveSegment.Values.Add(movePoint);
            path.Items.Add(moveSegment);
            DataSeries2 lineSegment1 = new DataSeries2();
            lineSegment1.Range = PathSegmentType.PathLine;
            LinkTarget linePoint1 = new LinkTarget();
            linePoint1.Address = "x1";
            linePoint1.DisplayText = "y1";
            lineSegment1.Values.Add(linePoint1);
            path.Items.Add(lineSegment1);
            DataSeries2 lineSegment2 = new DataSeries2();
            lineSegment2.Range = PathSegmentType.PathLine;
            LinkTarget linePoint2 = new LinkTarget();
            linePoint2.Address = "x2";
            linePoint2.DisplayText = "y1";
            lineSegment2.Values.Add(linePoint2);
            path.Items.Add(lineSegment2);
            DataSeries2 lineSegment3 = new DataSeries2();
            lineSegment3.Range = PathSegmentType.PathLine;
            LinkTarget linePoint3 = new LinkTarget();
            linePoint3.Address = "r";
            linePoint3.DisplayText = "vc";
            lineSegment3.Values.Add(linePoint3);
            path.Items.Add(lineSegment3);
            DataSeries2 lineSegment4 = new DataSeries2();
            lineSegment4.Range = PathSegmentType.PathLine;
            LinkTarget linePoint4 = new LinkTarget();
            linePoint4.Address = "x2";
            linePoint4.DisplayText = "y2";
            lineSegment4.Values.Add(linePoint4);
            path.Items.Add(lineSegment4);
            DataSeries2 lineSegment5 = new DataSeries2();
            lineSegment5.Range = PathSegmentType.PathLine;
            LinkTarget linePoint5 = new LinkTarget();
            linePoint5.Address = "x1";
            linePoint5.DisplayText = "y2";
            lineSegment5.Values.Add(linePoint5);
            path.Items.Add(lineSegment5);
            OptionalExtension closeSegment = new OptionalExtension();
            path.Items.Add(closeSegment);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
