/*
 * Builds a fixed description of a twelve-pointed star outline whose inner radius depends on one
 * adjust value. CreateShapeGeometry3 fills a new ChartModel in one pass: the adjust default, named
 * guide formulas in DrawingML guide syntax, one drag handle, twelve connection sites, a four-name
 * box and one path of 24 vertices. Later parts link to earlier ones only through name strings such
 * as "sx2" or "yAdj", so renaming a guide means updating every string that cites it. Nothing is
 * read from outside, and each call returns a newly built model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Takes no arguments and reads no fields, so the result depends only on the literals below
        /// and is a new object on every call.
        /// </summary>
        private ChartModel CreateShapeGeometry3()
        {
              ChartModel model = new ChartModel();
              // Each list is created before anything is added to it, so Add is never called on a
              // list that was not set up here.
              model.Items = new NameValueList();
              model.Items.Items = new List<NameValuePair>();
              NameValuePair adjust = new NameValuePair();
              adjust.Name = "adj";
              // The default adjust value of 37500 becomes the inner radius ratio: as traced in
              // guide a below, it makes the inner vertices sit at 37500/50000, or three quarters,
              // of the outer half-width and half-height.
              adjust.Value = "val 37500";
              model.Items.Items.Add(adjust);
              // Each guide uses only the built-in names (w, h, wd2, hd2, hc, vc and so on) or
              // guides listed above it. DrawingML evaluates guides in list order, so moving one
              // above a guide it depends on would leave a name undefined.
              model.SecondaryItems = new NameValueList();
              model.SecondaryItems.Items = new List<NameValuePair>();
              NameValuePair guideA = new NameValuePair();
              guideA.Name = "a";
              // "pin 0 adj 50000" clamps adj to the range 0 to 50000. The default 37500 passes
              // through unchanged, 60000 becomes 50000 and -5 becomes 0, so the inner radius can
              // never exceed the outer one.
              guideA.Value = "pin 0 adj 50000";
              model.SecondaryItems.Items.Add(guideA);
              NameValuePair guideDx1 = new NameValuePair();
              guideDx1.Name = "dx1";
              // Angles are in 60000ths of a degree, so 1800000 is 30 degrees. For a 200 by 200
              // shape, wd2 is 100, so dx1 is about 86.6, which gives x1 about 13.4 and x4 about
              // 186.6 for the outer points at 30 degrees from the horizontal.
              guideDx1.Value = "cos wd2 1800000";
              model.SecondaryItems.Items.Add(guideDx1);
              NameValuePair guideDy1 = new NameValuePair();
              guideDy1.Name = "dy1";
              // 3600000 is 60 degrees, so dy1 is also about 86.6 for a 200-high shape, which gives
              // y1 about 13.4 and y4 about 186.6. The outer points at 60 degrees need no trig
              // guide: cos 60 is one half, so they use wd4 and x3.
              guideDy1.Value = "sin hd2 3600000";
              model.SecondaryItems.Items.Add(guideDy1);
              NameValuePair guideX1 = new NameValuePair();
              guideX1.Name = "x1";
              guideX1.Value = "+- hc 0 dx1";
              model.SecondaryItems.Items.Add(guideX1);
              NameValuePair guideX3 = new NameValuePair();
              guideX3.Name = "x3";
              // x3 is three quarters of the width and y3 three quarters of the height. With wd4
              // and hd4 they place the outer vertices that lie half a radius from the center along
              // one axis. With w of 200, x3 is 150, matching hc plus half of wd2.
              guideX3.Value = "*/ w 3 4";
              model.SecondaryItems.Items.Add(guideX3);
              NameValuePair guideX4 = new NameValuePair();
              guideX4.Name = "x4";
              guideX4.Value = "+- hc dx1 0";
              model.SecondaryItems.Items.Add(guideX4);
              NameValuePair guideY1 = new NameValuePair();
              guideY1.Name = "y1";
              guideY1.Value = "+- vc 0 dy1";
              model.SecondaryItems.Items.Add(guideY1);
              NameValuePair guideY3 = new NameValuePair();
              guideY3.Name = "y3";
              guideY3.Value = "*/ h 3 4";
              model.SecondaryItems.Items.Add(guideY3);
              NameValuePair guideY4 = new NameValuePair();
              guideY4.Name = "y4";
              guideY4.Value = "+- vc dy1 0";
              model.SecondaryItems.Items.Add(guideY4);
              NameValuePair guideIwd2 = new NameValuePair();
              guideIwd2.Name = "iwd2";
              // iwd2 and ihd2 are the inner radii. With wd2 at 100 and a at 37500, iwd2 is 75.
              // With a at 0, the inner vertices collapse onto the center, and with a at 50000 they
              // reach the outer radius.
              guideIwd2.Value = "*/ wd2 a 50000";
              model.SecondaryItems.Items.Add(guideIwd2);
              NameValuePair guideIhd2 = new NameValuePair();
              guideIhd2.Name = "ihd2";
              guideIhd2.Value = "*/ hd2 a 50000";
              model.SecondaryItems.Items.Add(guideIhd2);
              NameValuePair guideSdx1 = new NameValuePair();
              guideSdx1.Name = "sdx1";
              // The inner vertices lie at 15, 45 and 75 degrees, halfway between neighbouring
              // outer points. With iwd2 at 75, sdx1 is about 72.4, sdx2 about 53.0 and sdx3 about
              // 19.4.
              guideSdx1.Value = "cos iwd2 900000";
              model.SecondaryItems.Items.Add(guideSdx1);
              NameValuePair guideSdx2 = new NameValuePair();
              guideSdx2.Name = "sdx2";
              guideSdx2.Value = "cos iwd2 2700000";
              model.SecondaryItems.Items.Add(guideSdx2);
              NameValuePair guideSdx3 = new NameValuePair();
              guideSdx3.Name = "sdx3";
              guideSdx3.Value = "cos iwd2 4500000";
              model.SecondaryItems.Items.Add(guideSdx3);
              NameValuePair guideSdy1 = new NameValuePair();
              guideSdy1.Name = "sdy1";
              // The sine guides are listed in the reverse angle order of the cosine guides, so
              // sdy1 (75 degrees) pairs with sdx1 (15 degrees) only through the path below. Each
              // inner vertex in the path combines an sx and an sy whose angles differ.
              guideSdy1.Value = "sin ihd2 4500000";
              model.SecondaryItems.Items.Add(guideSdy1);
              NameValuePair guideSdy2 = new NameValuePair();
              guideSdy2.Name = "sdy2";
              guideSdy2.Value = "sin ihd2 2700000";
              model.SecondaryItems.Items.Add(guideSdy2);
              NameValuePair guideSdy3 = new NameValuePair();
              guideSdy3.Name = "sdy3";
              guideSdy3.Value = "sin ihd2 900000";
              model.SecondaryItems.Items.Add(guideSdy3);
              NameValuePair guideSx1 = new NameValuePair();
              guideSx1.Name = "sx1";
              // sx1 to sx3 lie left of center and sx4 to sx6 mirror them on the right in reverse
              // order. With hc at 100 and the values above, sx1 is about 27.6 and sx6 about 172.4.
              guideSx1.Value = "+- hc 0 sdx1";
              model.SecondaryItems.Items.Add(guideSx1);
              NameValuePair guideSx2 = new NameValuePair();
              guideSx2.Name = "sx2";
              guideSx2.Value = "+- hc 0 sdx2";
              model.SecondaryItems.Items.Add(guideSx2);
              NameValuePair guideSx3 = new NameValuePair();
              guideSx3.Name = "sx3";
              guideSx3.Value = "+- hc 0 sdx3";
              model.SecondaryItems.Items.Add(guideSx3);
              NameValuePair guideSx4 = new NameValuePair();
              guideSx4.Name = "sx4";
              // sx4 uses sdx3 and sx6 uses sdx1, so sx4 is the right-hand inner point nearest the
              // vertical center line. This mirrors sx3 on the left.
              guideSx4.Value = "+- hc sdx3 0";
              model.SecondaryItems.Items.Add(guideSx4);
              NameValuePair guideSx5 = new NameValuePair();
              guideSx5.Name = "sx5";
              guideSx5.Value = "+- hc sdx2 0";
              model.SecondaryItems.Items.Add(guideSx5);
              NameValuePair guideSx6 = new NameValuePair();
              guideSx6.Name = "sx6";
              guideSx6.Value = "+- hc sdx1 0";
              model.SecondaryItems.Items.Add(guideSx6);
              NameValuePair guideSy1 = new NameValuePair();
              guideSy1.Name = "sy1";
              // sy1 to sy3 lie above center and sy4 to sy6 below it. sy1, from the 75-degree sdy1,
              // is the highest inner point. With vc at 100 and ihd2 at 75, sy1 is about 27.6.
              guideSy1.Value = "+- vc 0 sdy1";
              model.SecondaryItems.Items.Add(guideSy1);
              NameValuePair guideSy2 = new NameValuePair();
              guideSy2.Name = "sy2";
              guideSy2.Value = "+- vc 0 sdy2";
              model.SecondaryItems.Items.Add(guideSy2);
              NameValuePair guideSy3 = new NameValuePair();
              guideSy3.Name = "sy3";
              guideSy3.Value = "+- vc 0 sdy3";
              model.SecondaryItems.Items.Add(guideSy3);
              NameValuePair guideSy4 = new NameValuePair();
              guideSy4.Name = "sy4";
              guideSy4.Value = "+- vc sdy3 0";
              model.SecondaryItems.Items.Add(guideSy4);
              NameValuePair guideSy5 = new NameValuePair();
              guideSy5.Name = "sy5";
              guideSy5.Value = "+- vc sdy2 0";
              model.SecondaryItems.Items.Add(guideSy5);
              NameValuePair guideSy6 = new NameValuePair();
              guideSy6.Name = "sy6";
              guideSy6.Value = "+- vc sdy1 0";
              model.SecondaryItems.Items.Add(guideSy6);
              NameValuePair guideYAdj = new NameValuePair();
              guideYAdj.Name = "yAdj";
              // yAdj places the handle on the vertical center line at the top inner radius. For a
              // 200-high shape, the default gives 100 minus 75, or 25. Adj at 50000 moves it to 0,
              // the top edge, and adj at 0 moves it to the center.
              guideYAdj.Value = "+- vc 0 ihd2";
              model.SecondaryItems.Items.Add(guideYAdj);
              model.PlotDetails = new StyleList();
              model.PlotDetails.TextStyles = new List<TextStyle>();
              model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
              // The single handle is stored as a TextStyle: FontStyle names the adjust value it
              // changes, and Alignment and Spacing carry its limits.
              TextStyle handle = new TextStyle();
              handle.FontStyle = "adj";
              handle.Alignment = "0";
              // The limits 0 and 50000 match the clamp in guide a, so dragging and clamping agree
              // on the same range.
              handle.Spacing = "50000";
              handle.Link = new LinkTarget();
              // The handle position (hc, yAdj) is derived from adj through ihd2, so the handle
              // moves with the value it edits.
              handle.Link.Address = "hc";
              handle.Link.DisplayText = "yAdj";
              model.PlotDetails.TextStyles.Add(handle);
              // Twelve connection sites are stored as LinkedStyle entries. Each Name holds an
              // angle name (0, cd4, cd2 or 3cd4), and each Link holds an outer vertex as the x
              // guide in Address and the y guide in DisplayText.
              model.LegendDetails = new StyleSet();
              model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
              LinkedStyle site1 = new LinkedStyle();
              // The three sites on the right side of the outline (x4/hd4, r/vc and x4/y3) share
              // angle 0.
              site1.Name = "0";
              site1.Link = new LinkTarget();
              site1.Link.Address = "x4";
              site1.Link.DisplayText = "hd4";
              model.LegendDetails.LinkedStyles.Add(site1);
              LinkedStyle site2 = new LinkedStyle();
              site2.Name = "0";
              site2.Link = new LinkTarget();
              site2.Link.Address = "r";
              site2.Link.DisplayText = "vc";
              model.LegendDetails.LinkedStyles.Add(site2);
              LinkedStyle site3 = new LinkedStyle();
              site3.Name = "0";
              site3.Link = new LinkTarget();
              site3.Link.Address = "x4";
              site3.Link.DisplayText = "y3";
              model.LegendDetails.LinkedStyles.Add(site3);
              LinkedStyle site4 = new LinkedStyle();
              // The three sites on the lower side (x3/y4, hc/b and wd4/y4) share cd4, a quarter
              // turn in DrawingML angle names.
              site4.Name = "cd4";
              site4.Link = new LinkTarget();
              site4.Link.Address = "x3";
              site4.Link.DisplayText = "y4";
              model.LegendDetails.LinkedStyles.Add(site4);
              LinkedStyle site5 = new LinkedStyle();
              site5.Name = "cd4";
              site5.Link = new LinkTarget();
              site5.Link.Address = "hc";
              site5.Link.DisplayText = "b";
              model.LegendDetails.LinkedStyles.Add(site5);
              LinkedStyle site6 = new LinkedStyle();
              site6.Name = "cd4";
              site6.Link = new LinkTarget();
              site6.Link.Address = "wd4";
              site6.Link.DisplayText = "y4";
              model.LegendDetails.LinkedStyles.Add(site6);
              LinkedStyle site7 = new LinkedStyle();
              // The three sites on the left side share cd2, a half turn. They are the same outer
              // points the path visits at x1/y3, l/vc and x1/hd4.
              site7.Name = "cd2";
              site7.Link = new LinkTarget();
              site7.Link.Address = "x1";
              site7.Link.DisplayText = "y3";
              model.LegendDetails.LinkedStyles.Add(site7);
              LinkedStyle site8 = new LinkedStyle();
              site8.Name = "cd2";
              site8.Link = new LinkTarget();
              site8.Link.Address = "l";
              site8.Link.DisplayText = "vc";
              model.LegendDetails.LinkedStyles.Add(site8);
              LinkedStyle site9 = new LinkedStyle();
              site9.Name = "cd2";
              site9.Link = new LinkTarget();
              site9.Link.Address = "x1";
              site9.Link.DisplayText = "hd4";
              model.LegendDetails.LinkedStyles.Add(site9);
              LinkedStyle site10 = new LinkedStyle();
              // The three sites on the upper side share 3cd4, three quarters of a turn. All twelve
              // sites are outer vertices, so none move when adj changes.
              site10.Name = "3cd4";
              site10.Link = new LinkTarget();
              site10.Link.Address = "wd4";
              site10.Link.DisplayText = "y1";
              model.LegendDetails.LinkedStyles.Add(site10);
              LinkedStyle site11 = new LinkedStyle();
              site11.Name = "3cd4";
              site11.Link = new LinkTarget();
              site11.Link.Address = "hc";
              site11.Link.DisplayText = "t";
              model.LegendDetails.LinkedStyles.Add(site11);
              LinkedStyle site12 = new LinkedStyle();
              site12.Name = "3cd4";
              site12.Link = new LinkTarget();
              site12.Link.Address = "x3";
              site12.Link.DisplayText = "y1";
              model.LegendDetails.LinkedStyles.Add(site12);
              // The four FontSettings fields hold guide names, not font data. Together they are
              // the corners sx2/sy2 and sx5/sy5, the inner vertices at 45 degrees. With the
              // default adjust, on a 200-square shape, they bound a box from about 47 to 153 on
              // each axis.
              model.TitleText = new FontSettings();
              model.TitleText.Family = "sx2";
              model.TitleText.Size = "sy2";
              model.TitleText.Color = "sx5";
              model.TitleText.Style = "sy5";
              // One SeriesEntry holds the whole outline as an ordered list. Each DataSeries2
              // carries a segment type in Range and one point in Values, with the x guide in
              // Address and the y guide in DisplayText.
              model.Entries = new List<SeriesEntry>();
              SeriesEntry path = new SeriesEntry();
              path.Items = new List<CloneableBase>();
              DataSeries2 moveTo = new DataSeries2();
              // The path starts at the left-most outer vertex (l, vc). Every later point
              // alternates inner, outer, inner, so the 24 points form 12 spikes.
              moveTo.Range = PathSegmentType.PathMove;
              LinkTarget point0 = new LinkTarget();
              point0.Address = "l";
              point0.DisplayText = "vc";
              moveTo.Values.Add(point0);
              path.Items.Add(moveTo);
              DataSeries2 lineTo1 = new DataSeries2();
              // The first inner point (sx1, sy3) sits at 15 degrees above the left horizontal,
              // between the outer points at 0 and 30 degrees.
              lineTo1.Range = PathSegmentType.PathLine;
              LinkTarget point1 = new LinkTarget();
              point1.Address = "sx1";
              point1.DisplayText = "sy3";
              lineTo1.Values.Add(point1);
              path.Items.Add(lineTo1);
              DataSeries2 lineTo2 = new DataSeries2();
              lineTo2.Range = PathSegmentType.PathLine;
              LinkTarget point2 = new LinkTarget();
              point2.Address = "x1";
              point2.DisplayText = "hd4";
              lineTo2.Values.Add(point2);
              path.Items.Add(lineTo2);
              DataSeries2 lineTo3 = new DataSeries2();
              lineTo3.Range = PathSegmentType.PathLine;
              LinkTarget point3 = new LinkTarget();
              point3.Address = "sx2";
              point3.DisplayText = "sy2";
              lineTo3.Values.Add(point3);
              path.Items.Add(lineTo3);
              DataSeries2 lineTo4 = new DataSeries2();
              lineTo4.Range = PathSegmentType.PathLine;
              LinkTarget point4 = new LinkTarget();
              point4.Address = "wd4";
              // The points run from left, through the top, to the right. Each outer x/y pair here
              // also appears among the connection sites, so a site and a path corner stay at the
              // same spot.
              point4.DisplayText = "y1";
              lineTo4.Values.Add(point4);
              path.Items.Add(lineTo4);
              DataSeries2 lineTo5 = new DataSeries2();
              lineTo5.Range = PathSegmentType.PathLine;
              LinkTarget point5 = new LinkTarget();
              point5.Address = "sx3";
              point5.DisplayText = "sy1";
              lineTo5.Values.Add(point5);
              path.Items.Add(lineTo5);
              DataSeries2 lineTo6 = new DataSeries2();
              lineTo6.Range = PathSegmentType.PathLine;
              LinkTarget point6 = new LinkTarget();
              point6.Address = "hc";
              point6.DisplayText = "t";
              // (hc, t) is the top spike and (hc, b) further on is the bottom one. These are the
              // only outer vertices on the vertical center line.
              lineTo6.Values.Add(point6);
              path.Items.Add(lineTo6);
              DataSeries2 lineTo7 = new DataSeries2();
              lineTo7.Range = PathSegmentType.PathLine;
              LinkTarget point7 = new LinkTarget();
              point7.Address = "sx4";
              point7.DisplayText = "sy1";
              lineTo7.Values.Add(point7);
              path.Items.Add(lineTo7);
              DataSeries2 lineTo8 = new DataSeries2();
              lineTo8.Range = PathSegmentType.PathLine;
              LinkTarget point8 = new LinkTarget();
              point8.Address = "x3";
              point8.DisplayText = "y1";
              lineTo8.Values.Add(point8);
              path.Items.Add(lineTo8);
              DataSeries2 lineTo9 = new DataSeries2();
              lineTo9.Range = PathSegmentType.PathLine;
              LinkTarget point9 = new LinkTarget();
              point9.Address = "sx5";
              point9.DisplayText = "sy2";
              lineTo9.Values.Add(point9);
              path.Items.Add(lineTo9);
              DataSeries2 lineTo10 = new DataSeries2();
              lineTo10.Range = PathSegmentType.PathLine;
              LinkTarget point10 = new LinkTarget();
              point10.Address = "x4";
              point10.DisplayText = "hd4";
              lineTo10.Values.Add(point10);
              path.Items.Add(lineTo10);
              DataSeries2 lineTo11 = new DataSeries2();
              lineTo11.Range = PathSegmentType.PathLine;
              LinkTarget point11 = new LinkTarget();
              point11.Address = "sx6";
              point11.DisplayText = "sy3";
              lineTo11.Values.Add(point11);
              path.Items.Add(lineTo11);
              DataSeries2 lineTo12 = new DataSeries2();
              lineTo12.Range = PathSegmentType.PathLine;
              LinkTarget point12 = new LinkTarget();
              point12.Address = "r";
              point12.DisplayText = "vc";
              lineTo12.Values.Add(point12);
              // (r, vc) is the right-most outer vertex, directly opposite the starting point. From
              // here the path returns along the lower half.
              path.Items.Add(lineTo12);
              DataSeries2 lineTo13 = new DataSeries2();
              lineTo13.Range = PathSegmentType.PathLine;
              LinkTarget point13 = new LinkTarget();
              point13.Address = "sx6";
              point13.DisplayText = "sy4";
              lineTo13.Values.Add(point13);
              path.Items.Add(lineTo13);
              DataSeries2 lineTo14 = new DataSeries2();
              lineTo14.Range = PathSegmentType.PathLine;
              LinkTarget point14 = new LinkTarget();
              point14.Address = "x4";
              point14.DisplayText = "y3";
              lineTo14.Values.Add(point14);
              path.Items.Add(lineTo14);
              DataSeries2 lineTo15 = new DataSeries2();
              lineTo15.Range = PathSegmentType.PathLine;
              LinkTarget point15 = new LinkTarget();
              point15.Address = "sx5";
              point15.DisplayText = "sy5";
              lineTo15.Values.Add(point15);
              path.Items.Add(lineTo15);
              DataSeries2 lineTo16 = new DataSeries2();
              lineTo16.Range = PathSegmentType.PathLine;
              LinkTarget point16 = new LinkTarget();
              point16.Address = "x3";
              point16.DisplayText = "y4";
              lineTo16.Values.Add(point16);
              path.Items.Add(lineTo16);
              DataSeries2 lineTo17 = new DataSeries2();
              lineTo17.Range = PathSegmentType.PathLine;
              LinkTarget point17 = new LinkTarget();
              point17.Address = "sx4";
              point17.DisplayText = "sy6";
              lineTo17.Values.Add(point17);
              path.Items.Add(lineTo17);
              DataSeries2 lineTo18 = new DataSeries2();
              lineTo18.Range = PathSegmentType.PathLine;
              LinkTarget point18 = new LinkTarget();
              point18.Address = "hc";
              point18.DisplayText = "b";
              lineTo18.Values.Add(point18);
              path.Items.Add(lineTo18);
              DataSeries2 lineTo19 = new DataSeries2();
              lineTo19.Range = PathSegmentType.PathLine;
              LinkTarget point19 = new LinkTarget();
              point19.Address = "sx3";
              point19.DisplayText = "sy6";
              lineTo19.Values.Add(point19);
              path.Items.Add(lineTo19);
              DataSeries2 lineTo20 = new DataSeries2();
              lineTo20.Range = PathSegmentType.PathLine;
              LinkTarget point20 = new LinkTarget();
              point20.Address = "wd4";
              point20.DisplayText = "y4";
              lineTo20.Values.Add(point20);
              path.Items.Add(lineTo20);
              DataSeries2 lineTo21 = new DataSeries2();
              lineTo21.Range = PathSegmentType.PathLine;
              LinkTarget point21 = new LinkTarget();
              point21.Address = "sx2";
              point21.DisplayText = "sy5";
              lineTo21.Values.Add(point21);
              path.Items.Add(lineTo21);
              DataSeries2 lineTo22 = new DataSeries2();
              lineTo22.Range = PathSegmentType.PathLine;
              LinkTarget point22 = new LinkTarget();
              point22.Address = "x1";
              point22.DisplayText = "y3";
              lineTo22.Values.Add(point22);
              path.Items.Add(lineTo22);
              DataSeries2 lineTo23 = new DataSeries2();
              lineTo23.Range = PathSegmentType.PathLine;
              LinkTarget point23 = new LinkTarget();
              point23.Address = "sx1";
              point23.DisplayText = "sy4";
              lineTo23.Values.Add(point23);
              path.Items.Add(lineTo23);
              // After the 23rd line ends at (sx1, sy4), the inner point just below the start, an
              // OptionalExtension is appended as the path's last item and the only one that is not
              // a DataSeries2.
              OptionalExtension close = new OptionalExtension();
              path.Items.Add(close);
              model.Entries.Add(path);
            // The model is returned fully filled, with no part left null. Guide names are left as
            // text for whatever evaluates the formulas against a concrete width and height.
            return model;
        }
    }
}
