/*
 * Builds one preset shape definition as an OOModels.ChartModel whose string fields hold
 * DrawingML-style guide formulas: two adjust defaults, a chain of derived guides, one drag handle,
 * five connection points, a text rectangle and one outline path. Guides read the adjusts and
 * earlier guides by name, and the handle, connection points, text rectangle and path refer to
 * guide names rather than to numbers. The outline is a rectangle with break points and a wedge
 * point on every side. The guides choose which side's wedge reaches out to the tip at (xPos, yPos)
 * and collapse the other three onto their edges. Nothing is evaluated here; the strings are only
 * stored for whatever consumes the model.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a newly allocated model on every call and takes no input, so two calls never
        /// share lists or entries.
        /// </summary>
        private OOModels.ChartModel CreateGeometry9()
        {
            OOModels.ChartModel model = new OOModels.ChartModel();
            // Items holds the adjust defaults as "val n" strings. Through dxPos and dyPos below,
            // adj1 scales the width and adj2 the height, in units of 1/100000 of that side.
            model.Items = new OOModels.NameValueList();
            model.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adjust1 = new OOModels.NameValuePair();
            adjust1.Name = "adj1";
            // With a width of 1200, dxPos = 1200 * -20833 / 100000 ≈ -250, so by default the tip
            // sits about a fifth of the width left of centre.
            adjust1.Value = "val -20833";
            model.Items.Items.Add(adjust1);
            OOModels.NameValuePair adjust2 = new OOModels.NameValuePair();
            adjust2.Name = "adj2";
            // With a height of 800, dyPos = 800 * 62500 / 100000 = 500, so yPos = 400 + 500 = 900,
            // below the bottom edge at 800. The default tip therefore lies outside the rectangle.
            adjust2.Value = "val 62500";
            model.Items.Items.Add(adjust2);
            // Each guide uses only built-in names (w, h, hc, vc, l, t, r, b) or guides listed
            // before it. Keeping this order lets the list be resolved in one pass from first to
            // last.
            model.SecondaryItems = new OOModels.NameValueList();
            model.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair guideDxPos = new OOModels.NameValuePair();
            guideDxPos.Name = "dxPos";
            guideDxPos.Value = "*/ w adj1 100000";
            model.SecondaryItems.Items.Add(guideDxPos);
            OOModels.NameValuePair guideDyPos = new OOModels.NameValuePair();
            guideDyPos.Name = "dyPos";
            guideDyPos.Value = "*/ h adj2 100000";
            model.SecondaryItems.Items.Add(guideDyPos);
            OOModels.NameValuePair guideXPos = new OOModels.NameValuePair();
            guideXPos.Name = "xPos";
            // "+- a b c" means a + b - c, and hc and vc are the centre. The tip's absolute
            // position in the running example (w 1200, h 800) is therefore (350, 900).
            guideXPos.Value = "+- hc dxPos 0";
            model.SecondaryItems.Items.Add(guideXPos);
            OOModels.NameValuePair guideYPos = new OOModels.NameValuePair();
            guideYPos.Name = "yPos";
            guideYPos.Value = "+- vc dyPos 0";
            model.SecondaryItems.Items.Add(guideYPos);
            OOModels.NameValuePair guideDx = new OOModels.NameValuePair();
            guideDx.Name = "dx";
            guideDx.Value = "+- xPos 0 hc";
            model.SecondaryItems.Items.Add(guideDx);
            OOModels.NameValuePair guideDy = new OOModels.NameValuePair();
            guideDy.Name = "dy";
            guideDy.Value = "+- yPos 0 vc";
            model.SecondaryItems.Items.Add(guideDy);
            OOModels.NameValuePair guideDq = new OOModels.NameValuePair();
            guideDq.Name = "dq";
            // dq rescales dxPos by h / w so it can be compared with dyPos in the same proportion:
            // -250 * 800 / 1200 ≈ -167.
            guideDq.Value = "*/ dxPos h w";
            model.SecondaryItems.Items.Add(guideDq);
            OOModels.NameValuePair guideAdy = new OOModels.NameValuePair();
            guideAdy.Name = "ady";
            guideAdy.Value = "abs dyPos";
            model.SecondaryItems.Items.Add(guideAdy);
            OOModels.NameValuePair guideAdq = new OOModels.NameValuePair();
            guideAdq.Name = "adq";
            guideAdq.Value = "abs dq";
            model.SecondaryItems.Items.Add(guideAdq);
            OOModels.NameValuePair guideDz = new OOModels.NameValuePair();
            guideDz.Name = "dz";
            // dz = |dyPos| - |dq| chooses the axis that gets the wedge. A positive value means the
            // tip lies more above or below than sideways, so the wedge goes on the top or bottom
            // side. In the example, 500 - 167 = 333 selects the bottom, because dyPos > 0. When dz
            // is zero or negative, the sign of dxPos picks the left or right side instead.
            guideDz.Value = "+- ady 0 adq";
            model.SecondaryItems.Items.Add(guideDz);
            OOModels.NameValuePair guideXg1 = new OOModels.NameValuePair();
            guideXg1.Name = "xg1";
            // "?: a b c" yields b when a > 0 and c otherwise. With the tip left of centre, xg1 = 2
            // and xg2 = 5, so the wedge base on the top and bottom spans 2/12 to 5/12 of the width
            // (x1 = 200, x2 = 500). A tip right of centre moves the base to 7/12 and 10/12.
            guideXg1.Value = "?: dxPos 7 2";
            model.SecondaryItems.Items.Add(guideXg1);
            OOModels.NameValuePair guideXg2 = new OOModels.NameValuePair();
            guideXg2.Name = "xg2";
            guideXg2.Value = "?: dxPos 10 5";
            model.SecondaryItems.Items.Add(guideXg2);
            OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w xg1 12";
            model.SecondaryItems.Items.Add(guideX1);
            OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "*/ w xg2 12";
            model.SecondaryItems.Items.Add(guideX2);
            OOModels.NameValuePair guideYg1 = new OOModels.NameValuePair();
            guideYg1.Name = "yg1";
            // The same choice applies to the left and right sides. Here dyPos = 500 > 0 picks 7
            // and 10, giving y1 ≈ 467 and y2 ≈ 667 for h = 800.
            guideYg1.Value = "?: dyPos 7 2";
            model.SecondaryItems.Items.Add(guideYg1);
            OOModels.NameValuePair guideYg2 = new OOModels.NameValuePair();
            guideYg2.Name = "yg2";
            guideYg2.Value = "?: dyPos 10 5";
            model.SecondaryItems.Items.Add(guideYg2);
            OOModels.NameValuePair guideY1 = new OOModels.NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h yg1 12";
            model.SecondaryItems.Items.Add(guideY1);
            OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h yg2 12";
            model.SecondaryItems.Items.Add(guideY2);
            // Each side uses a helper tN that takes the tip coordinate when the tip is on that
            // side's half and an edge coordinate otherwise. The side's wedge point then falls back
            // to an edge point when dz selects the other axis. For the left side, the wedge
            // reaches (xPos, yPos) only when dz ≤ 0 and dxPos ≤ 0.
            OOModels.NameValuePair guideT1 = new OOModels.NameValuePair();
            guideT1.Name = "t1";
            guideT1.Value = "?: dxPos l xPos";
            model.SecondaryItems.Items.Add(guideT1);
            OOModels.NameValuePair guideXl = new OOModels.NameValuePair();
            guideXl.Name = "xl";
            guideXl.Value = "?: dz l t1";
            model.SecondaryItems.Items.Add(guideXl);
            OOModels.NameValuePair guideT2 = new OOModels.NameValuePair();
            guideT2.Name = "t2";
            // Top wedge point: it is (xPos, yPos) only when dz > 0 and dyPos ≤ 0, and (x1, t) in
            // every other case. In the example it is (200, 0), which coincides with the break
            // before it.
            guideT2.Value = "?: dyPos x1 xPos";
            model.SecondaryItems.Items.Add(guideT2);
            OOModels.NameValuePair guideXt = new OOModels.NameValuePair();
            guideXt.Name = "xt";
            guideXt.Value = "?: dz t2 x1";
            model.SecondaryItems.Items.Add(guideXt);
            OOModels.NameValuePair guideT3 = new OOModels.NameValuePair();
            guideT3.Name = "t3";
            // Right wedge point: it is (xPos, yPos) only when dz ≤ 0 and dxPos > 0, and (r, y1)
            // otherwise. That is also its value in the example.
            guideT3.Value = "?: dxPos xPos r";
            model.SecondaryItems.Items.Add(guideT3);
            OOModels.NameValuePair guideXr = new OOModels.NameValuePair();
            guideXr.Name = "xr";
            guideXr.Value = "?: dz r t3";
            model.SecondaryItems.Items.Add(guideXr);
            OOModels.NameValuePair guideT4 = new OOModels.NameValuePair();
            guideT4.Name = "t4";
            // Bottom wedge point: it is (xPos, yPos) only when dz > 0 and dyPos > 0, and (x1, b)
            // otherwise. The example takes this case, so xb = 350 and yb = 900.
            guideT4.Value = "?: dyPos xPos x1";
            model.SecondaryItems.Items.Add(guideT4);
            OOModels.NameValuePair guideXb = new OOModels.NameValuePair();
            guideXb.Name = "xb";
            guideXb.Value = "?: dz t4 x1";
            model.SecondaryItems.Items.Add(guideXb);
            OOModels.NameValuePair guideT5 = new OOModels.NameValuePair();
            guideT5.Name = "t5";
            guideT5.Value = "?: dxPos y1 yPos";
            model.SecondaryItems.Items.Add(guideT5);
            OOModels.NameValuePair guideYl = new OOModels.NameValuePair();
            guideYl.Name = "yl";
            guideYl.Value = "?: dz y1 t5";
            model.SecondaryItems.Items.Add(guideYl);
            OOModels.NameValuePair guideT6 = new OOModels.NameValuePair();
            guideT6.Name = "t6";
            guideT6.Value = "?: dyPos t yPos";
            model.SecondaryItems.Items.Add(guideT6);
            OOModels.NameValuePair guideYt = new OOModels.NameValuePair();
            guideYt.Name = "yt";
            guideYt.Value = "?: dz t6 t";
            model.SecondaryItems.Items.Add(guideYt);
            OOModels.NameValuePair guideT7 = new OOModels.NameValuePair();
            guideT7.Name = "t7";
            guideT7.Value = "?: dxPos yPos y1";
            model.SecondaryItems.Items.Add(guideT7);
            OOModels.NameValuePair guideYr = new OOModels.NameValuePair();
            guideYr.Name = "yr";
            guideYr.Value = "?: dz y1 t7";
            model.SecondaryItems.Items.Add(guideYr);
            OOModels.NameValuePair guideT8 = new OOModels.NameValuePair();
            guideT8.Name = "t8";
            guideT8.Value = "?: dyPos yPos b";
            model.SecondaryItems.Items.Add(guideT8);
            OOModels.NameValuePair guideYb = new OOModels.NameValuePair();
            guideYb.Name = "yb";
            guideYb.Value = "?: dz t8 b";
            model.SecondaryItems.Items.Add(guideYb);
            // The single handle drives adj1 through FontFamily and adj2 through FontStyle. The
            // paired numeric fields give each adjust a span of ±2147483647, the widest 32-bit
            // signed range, so dragging is in effect unbounded. Link places the handle at the tip
            // (xPos, yPos).
            model.PlotDetails = new OOModels.StyleList();
            model.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            OOModels.TextStyle handle = new OOModels.TextStyle();
            handle.FontFamily = "adj1";
            handle.FontSize = "-2147483647";
            handle.FontColor = "2147483647";
            handle.FontStyle = "adj2";
            handle.Alignment = "-2147483647";
            handle.Spacing = "2147483647";
            handle.Link = new OOModels.LinkTarget();
            handle.Link.Address = "xPos";
            handle.Link.DisplayText = "yPos";
            model.PlotDetails.TextStyles.Add(handle);
            // Five connection points are stored, each with an angle token in Name and an (x, y)
            // guide pair in Link. Four sit at the middle of the top, left, bottom and right edges,
            // and the fifth sits at the tip. Under the standard's angle constants, 3cd4 is three
            // quarters of a circle, cd2 a half and cd4 a quarter.
            model.LegendDetails = new OOModels.StyleSet();
            model.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle connectionTop = new OOModels.LinkedStyle();
            connectionTop.Name = "3cd4";
            connectionTop.Link = new OOModels.LinkTarget();
            connectionTop.Link.Address = "hc";
            connectionTop.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(connectionTop);
            OOModels.LinkedStyle connectionLeft = new OOModels.LinkedStyle();
            connectionLeft.Name = "cd2";
            connectionLeft.Link = new OOModels.LinkTarget();
            connectionLeft.Link.Address = "l";
            connectionLeft.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(connectionLeft);
            OOModels.LinkedStyle connectionBottom = new OOModels.LinkedStyle();
            connectionBottom.Name = "cd4";
            connectionBottom.Link = new OOModels.LinkTarget();
            connectionBottom.Link.Address = "hc";
            connectionBottom.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(connectionBottom);
            OOModels.LinkedStyle connectionRight = new OOModels.LinkedStyle();
            connectionRight.Name = "0";
            connectionRight.Link = new OOModels.LinkTarget();
            connectionRight.Link.Address = "r";
            connectionRight.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(connectionRight);
            // The tip point reuses cd4, the same angle token as the bottom midpoint.
            OOModels.LinkedStyle connectionTip = new OOModels.LinkedStyle();
            connectionTip.Name = "cd4";
            connectionTip.Link = new OOModels.LinkTarget();
            connectionTip.Link.Address = "xPos";
            connectionTip.Link.DisplayText = "yPos";
            model.LegendDetails.LinkedStyles.Add(connectionTip);
            // The text rectangle is the full bounding box (l, t, r, b), so text layout ignores the
            // wedge.
            model.TitleText = new OOModels.FontSettings();
            model.TitleText.Family = "l";
            model.TitleText.Size = "t";
            model.TitleText.Color = "r";
            model.TitleText.Style = "b";
            // The outline is one path that starts with a move to the top-left corner and then runs
            // clockwise in lines. Each side goes corner, first break, wedge point, second break,
            // next corner. On the three sides whose wedge point collapsed onto the edge, that
            // detour adds nothing visible.
            model.Entries = new List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry path = new OOModels.SeriesEntry();
            path.Items = new List<OOModels.CloneableBase>();
            OOModels.DataSeries2 segment1 = new OOModels.DataSeries2();
            segment1.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget point1 = new OOModels.LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "t";
            segment1.Values.Add(point1);
            path.Items.Add(segment1);
            OOModels.DataSeries2 segment2 = new OOModels.DataSeries2();
            segment2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point2 = new OOModels.LinkTarget();
            point2.Address = "x1";
            point2.DisplayText = "t";
            segment2.Values.Add(point2);
            path.Items.Add(segment2);
            // Top wedge point (xt, yt), between the breaks at x1 and x2.
            OOModels.DataSeries2 segment3 = new OOModels.DataSeries2();
            segment3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point3 = new OOModels.LinkTarget();
            point3.Address = "xt";
            point3.DisplayText = "yt";
            segment3.Values.Add(point3);
            path.Items.Add(segment3);
            OOModels.DataSeries2 segment4 = new OOModels.DataSeries2();
            segment4.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point4 = new OOModels.LinkTarget();
            point4.Address = "x2";
            point4.DisplayText = "t";
            segment4.Values.Add(point4);
            path.Items.Add(segment4);
            OOModels.DataSeries2 segment5 = new OOModels.DataSeries2();
            segment5.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point5 = new OOModels.LinkTarget();
            point5.Address = "r";
            point5.DisplayText = "t";
            segment5.Values.Add(point5);
            path.Items.Add(segment5);
            // Right side, going down: break at y1, wedge point (xr, yr), break at y2, then the
            // bottom-right corner.
            OOModels.DataSeries2 segment6 = new OOModels.DataSeries2();
            segment6.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point6 = new OOModels.LinkTarget();
            point6.Address = "r";
            point6.DisplayText = "y1";
            segment6.Values.Add(point6);
            path.Items.Add(segment6);
            OOModels.DataSeries2 segment7 = new OOModels.DataSeries2();
            segment7.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point7 = new OOModels.LinkTarget();
            point7.Address = "xr";
            point7.DisplayText = "yr";
            segment7.Values.Add(point7);
            path.Items.Add(segment7);
            OOModels.DataSeries2 segment8 = new OOModels.DataSeries2();
            segment8.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point8 = new OOModels.LinkTarget();
            point8.Address = "r";
            point8.DisplayText = "y2";
            segment8.Values.Add(point8);
            path.Items.Add(segment8);
            OOModels.DataSeries2 segment9 = new OOModels.DataSeries2();
            segment9.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point9 = new OOModels.LinkTarget();
            point9.Address = "r";
            point9.DisplayText = "b";
            segment9.Values.Add(point9);
            path.Items.Add(segment9);
            // The bottom side is drawn right to left, so x2 comes before x1 here.
            OOModels.DataSeries2 segment10 = new OOModels.DataSeries2();
            segment10.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point10 = new OOModels.LinkTarget();
            point10.Address = "x2";
            point10.DisplayText = "b";
            segment10.Values.Add(point10);
            path.Items.Add(segment10);
            // In the example this is the only point off the rectangle. The path leaves the bottom
            // at (500, 800), reaches the tip (350, 900), and rejoins at (200, 800).
            OOModels.DataSeries2 segment11 = new OOModels.DataSeries2();
            segment11.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point11 = new OOModels.LinkTarget();
            point11.Address = "xb";
            point11.DisplayText = "yb";
            segment11.Values.Add(point11);
            path.Items.Add(segment11);
            OOModels.DataSeries2 segment12 = new OOModels.DataSeries2();
            segment12.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point12 = new OOModels.LinkTarget();
            point12.Address = "x1";
            point12.DisplayText = "b";
            segment12.Values.Add(point12);
            path.Items.Add(segment12);
            OOModels.DataSeries2 segment13 = new OOModels.DataSeries2();
            segment13.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point13 = new OOModels.LinkTarget();
            point13.Address = "l";
            point13.DisplayText = "b";
            segment13.Values.Add(point13);
            path.Items.Add(segment13);
            // Left side, going up: break at y2, wedge point (xl, yl), then break at y1.
            OOModels.DataSeries2 segment14 = new OOModels.DataSeries2();
            segment14.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point14 = new OOModels.LinkTarget();
            point14.Address = "l";
            point14.DisplayText = "y2";
            segment14.Values.Add(point14);
            path.Items.Add(segment14);
            OOModels.DataSeries2 segment15 = new OOModels.DataSeries2();
            segment15.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point15 = new OOModels.LinkTarget();
            point15.Address = "xl";
            point15.DisplayText = "yl";
            segment15.Values.Add(point15);
            path.Items.Add(segment15);
            OOModels.DataSeries2 segment16 = new OOModels.DataSeries2();
            segment16.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget point16 = new OOModels.LinkTarget();
            point16.Address = "l";
            point16.DisplayText = "y1";
            segment16.Values.Add(point16);
            path.Items.Add(segment16);
            // The last item, stored in close, follows the sixteenth point and finishes the
            // outline. No explicit line back to (l, t) is added.
            OOModels.OptionalExtension close = new OOModels.OptionalExtension();
            path.Items.Add(close);
            model.Entries.Add(path);
            return model;
        }
    }
}
