/*
 * Builds, as a new object model, the preset geometry of a rounded rectangle with a pointer tip,
 * written as DrawingML-style formula strings. The model holds three adjust defaults, a chain of
 * guide formulas derived from them, one drag handle, five connection sites, an inset text
 * rectangle and one outline path. The guides decide which side of the rectangle carries the tip.
 * The path visits a tip point on every side, so only the chosen side's point moves out to the tip
 * while the other three fall onto points already on the outline. Nothing is shared between calls.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
internal partial class PresetGeometryFactory {
/// <summary>
/// Every call allocates a new model and fills it from top to bottom. The order of the guides and of
/// the path segments matters, so entries must not be reordered. The worked numbers below use a 1200
/// by 600 shape, where l = t = 0, r = 1200, b = 600, hc = 600, vc = 300 and ss = min(w, h) = 600,
/// as DrawingML defines these built-in names.
/// </summary>
private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel BuildBevelGeometry() {
GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel model = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();
// Adjust defaults, each a literal in the form "val n". adj1 and adj2 set the tip's offset from the
// centre in 1/100000 of the width and height, so the negative adj1 puts the tip left of centre.
// adj2 = 62500 exceeds 50000, so it puts the tip below the bottom edge. adj3 sets the corner
// radius in 1/100000 of ss.
model.Items = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
model.Items.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair adjust1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
adjust1.Name = "adj1";
adjust1.Value = "val -20833";
model.Items.Items.Add(adjust1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair adjust2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
adjust2.Name = "adj2";
adjust2.Value = "val 62500";
model.Items.Items.Add(adjust2);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair adjust3 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
adjust3.Name = "adj3";
adjust3.Value = "val 16667";
model.Items.Items.Add(adjust3);
model.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();
model.SecondaryItems.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();
// Tip offset from the centre: dxPos = 1200 * -20833 / 100000 ≈ -250 and dyPos = 600 * 62500 /
// 100000 = 375.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideDxPos = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideDxPos.Name = "dxPos";
guideDxPos.Value = "*/ w adj1 100000";
model.SecondaryItems.Items.Add(guideDxPos);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideDyPos = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideDyPos.Name = "dyPos";
guideDyPos.Value = "*/ h adj2 100000";
model.SecondaryItems.Items.Add(guideDyPos);
// Absolute tip position: xPos = 600 + (-250) = 350 and yPos = 300 + 375 = 675. That lies below b =
// 600, since the tip may sit outside the box.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXPos = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXPos.Name = "xPos";
guideXPos.Value = "+- hc dxPos 0";
model.SecondaryItems.Items.Add(guideXPos);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYPos = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYPos.Name = "yPos";
guideYPos.Value = "+- vc dyPos 0";
model.SecondaryItems.Items.Add(guideYPos);
// dq rescales the horizontal offset by h / w so that both offsets compare on one scale: dq = -250
// * 600 / 1200 = -125. Then dz = |dyPos| - |dq| = 375 - 125 = 250. A positive dz means the tip
// lies mainly above or below the box; zero or negative means mainly left or right.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideDq = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideDq.Name = "dq";
guideDq.Value = "*/ dxPos h w";
model.SecondaryItems.Items.Add(guideDq);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideAdy = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideAdy.Name = "ady";
guideAdy.Value = "abs dyPos";
model.SecondaryItems.Items.Add(guideAdy);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideAdq = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideAdq.Name = "adq";
guideAdq.Value = "abs dq";
model.SecondaryItems.Items.Add(guideAdq);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideDz = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideDz.Name = "dz";
guideDz.Value = "+- ady 0 adq";
model.SecondaryItems.Items.Add(guideDz);
// Places the pointer's base on the top or bottom edge in twelfths of the width: 2/12 to 5/12 when
// dxPos <= 0, and 7/12 to 10/12 when dxPos > 0, so the base leans toward the tip. In the example
// dxPos = -250 gives x1 = 1200 * 2 / 12 = 200 and x2 = 1200 * 5 / 12 = 500.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXg1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXg1.Name = "xg1";
guideXg1.Value = "?: dxPos 7 2";
model.SecondaryItems.Items.Add(guideXg1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXg2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXg2.Name = "xg2";
guideXg2.Value = "?: dxPos 10 5";
model.SecondaryItems.Items.Add(guideXg2);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideX1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideX1.Name = "x1";
guideX1.Value = "*/ w xg1 12";
model.SecondaryItems.Items.Add(guideX1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideX2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideX2.Name = "x2";
guideX2.Value = "*/ w xg2 12";
model.SecondaryItems.Items.Add(guideX2);
// Makes the same choice for a base on the left or right edge, in twelfths of the height. In the
// example dyPos = 375 > 0 gives y1 = 600 * 7 / 12 = 350 and y2 = 600 * 10 / 12 = 500.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYg1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYg1.Name = "yg1";
guideYg1.Value = "?: dyPos 7 2";
model.SecondaryItems.Items.Add(guideYg1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYg2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYg2.Name = "yg2";
guideYg2.Value = "?: dyPos 10 5";
model.SecondaryItems.Items.Add(guideYg2);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideY1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideY1.Name = "y1";
guideY1.Value = "*/ h yg1 12";
model.SecondaryItems.Items.Add(guideY1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideY2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideY2.Name = "y2";
guideY2.Value = "*/ h yg2 12";
model.SecondaryItems.Items.Add(guideY2);
// The t1 to t8 guides feed four tip points, one per side. When dz > 0, only the bottom point (if
// dyPos > 0) or the top point (otherwise) becomes (xPos, yPos). When dz <= 0, it is the right
// point if dxPos > 0 and the left point otherwise. Because "?:" tests > 0, dz = 0 takes the
// left/right branch and dxPos = 0 picks the left side. Each other side falls back to a base corner
// the path already visits, (x1, t), (r, y1), (x1, b) or (l, y1), so that side draws straight.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT1.Name = "t1";
guideT1.Value = "?: dxPos l xPos";
model.SecondaryItems.Items.Add(guideT1);
// For the left point, dz > 0 gives l whatever t1 holds. t1 only matters when dz <= 0, where it
// gives l if the tip is on the right (dxPos > 0) and xPos otherwise. In the example (xl, yl) = (0,
// 350).
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXl = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXl.Name = "xl";
guideXl.Value = "?: dz l t1";
model.SecondaryItems.Items.Add(guideXl);
// For the top point, dz = 250 > 0 and dyPos = 375 > 0 make t2 = x1 = 200, so xt = 200 and yt = t.
// The top point is (200, 0), the same as the (x1, t) corner.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT2.Name = "t2";
guideT2.Value = "?: dyPos x1 xPos";
model.SecondaryItems.Items.Add(guideT2);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXt = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXt.Name = "xt";
guideXt.Value = "?: dz t2 x1";
model.SecondaryItems.Items.Add(guideXt);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT3 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT3.Name = "t3";
guideT3.Value = "?: dxPos xPos r";
model.SecondaryItems.Items.Add(guideT3);
// t3 and t7 move the right point to (xPos, yPos) only when dz <= 0 and dxPos > 0. In the example
// (xr, yr) = (r, y1) = (1200, 350).
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXr = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXr.Name = "xr";
guideXr.Value = "?: dz r t3";
model.SecondaryItems.Items.Add(guideXr);
// For the bottom point, dz > 0 and dyPos > 0 give t4 = xPos and t8 = yPos. So (xb, yb) = (350,
// 675), the only side whose point leaves the outline in the example.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT4 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT4.Name = "t4";
guideT4.Value = "?: dyPos xPos x1";
model.SecondaryItems.Items.Add(guideT4);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideXb = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideXb.Name = "xb";
guideXb.Value = "?: dz t4 x1";
model.SecondaryItems.Items.Add(guideXb);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT5 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT5.Name = "t5";
guideT5.Value = "?: dxPos y1 yPos";
model.SecondaryItems.Items.Add(guideT5);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYl = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYl.Name = "yl";
guideYl.Value = "?: dz y1 t5";
model.SecondaryItems.Items.Add(guideYl);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT6 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT6.Name = "t6";
guideT6.Value = "?: dyPos t yPos";
model.SecondaryItems.Items.Add(guideT6);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYt = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYt.Name = "yt";
guideYt.Value = "?: dz t6 t";
model.SecondaryItems.Items.Add(guideYt);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT7 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT7.Name = "t7";
guideT7.Value = "?: dxPos yPos y1";
model.SecondaryItems.Items.Add(guideT7);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYr = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYr.Name = "yr";
guideYr.Value = "?: dz y1 t7";
model.SecondaryItems.Items.Add(guideYr);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideT8 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideT8.Name = "t8";
guideT8.Value = "?: dyPos yPos b";
model.SecondaryItems.Items.Add(guideT8);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideYb = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideYb.Name = "yb";
guideYb.Value = "?: dz t8 b";
model.SecondaryItems.Items.Add(guideYb);
// Corner radius: u1 = 600 * 16667 / 100000 ≈ 100. So u2 = r - u1 ≈ 1100 and v2 = b - u1 ≈ 500,
// where the right and bottom corner arcs begin or end.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideU1 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideU1.Name = "u1";
guideU1.Value = "*/ ss adj3 100000";
model.SecondaryItems.Items.Add(guideU1);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideU2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideU2.Name = "u2";
guideU2.Value = "+- r 0 u1";
model.SecondaryItems.Items.Add(guideU2);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideV2 = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideV2.Name = "v2";
guideV2.Value = "+- b 0 u1";
model.SecondaryItems.Items.Add(guideV2);
// Text inset: il = u1 * 29289 / 100000 ≈ 29.3 for u1 = 100, which gives ir ≈ 1170.7 and ib ≈
// 570.7. These values feed the text rectangle set on TitleText.
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideIl = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideIl.Name = "il";
guideIl.Value = "*/ u1 29289 100000";
model.SecondaryItems.Items.Add(guideIl);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideIr = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideIr.Name = "ir";
guideIr.Value = "+- r 0 il";
model.SecondaryItems.Items.Add(guideIr);
GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair guideIb = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
guideIb.Name = "ib";
guideIb.Value = "+- b 0 il";
model.SecondaryItems.Items.Add(guideIb);
// A single handle entry in the shape of a DrawingML XY handle. FontFamily holds adj1 for the
// horizontal direction and FontStyle holds adj2 for the vertical, each with a pair of bounds
// beside it. Link holds the handle position (xPos, yPos), the tip itself.
model.PlotDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleList();
model.PlotDetails.TextStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle>();
model.PlotDetails.ParagraphStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.ParagraphStyle>();
GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
handle.FontFamily = "adj1";
// The bounds are ±int.MaxValue, which leaves adj1 and adj2 effectively unbounded. This matches the
// example, where yPos = 675 lies outside the box.
handle.FontSize = "-2147483647";
handle.FontColor = "2147483647";
handle.FontStyle = "adj2";
handle.Alignment = "-2147483647";
handle.Spacing = "2147483647";
handle.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
handle.Link.Address = "xPos";
handle.Link.DisplayText = "yPos";
model.PlotDetails.TextStyles.Add(handle);
// Connection sites, each an angle guide name with a point. In DrawingML, 3cd4, cd2, cd4 and 0 mean
// 270°, 180°, 90° and 0°. The sites are placed at the top centre, left centre, bottom centre and
// right centre, then at the tip.
model.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();
model.LegendDetails.LinkedStyles = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();
GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle connectionTop = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
connectionTop.Name = "3cd4";
connectionTop.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
connectionTop.Link.Address = "hc";
connectionTop.Link.DisplayText = "t";
model.LegendDetails.LinkedStyles.Add(connectionTop);
GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle connectionLeft = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
connectionLeft.Name = "cd2";
connectionLeft.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
connectionLeft.Link.Address = "l";
connectionLeft.Link.DisplayText = "vc";
model.LegendDetails.LinkedStyles.Add(connectionLeft);
GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle connectionBottom = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
connectionBottom.Name = "cd4";
connectionBottom.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
connectionBottom.Link.Address = "hc";
connectionBottom.Link.DisplayText = "b";
model.LegendDetails.LinkedStyles.Add(connectionBottom);
GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle connectionRight = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
connectionRight.Name = "0";
connectionRight.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
connectionRight.Link.Address = "r";
connectionRight.Link.DisplayText = "vc";
model.LegendDetails.LinkedStyles.Add(connectionRight);
// The fifth site sits at (xPos, yPos), the same point as the handle, so it moves with adj1 and
// adj2.
GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle connectionTip = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
connectionTip.Name = "cd4";
connectionTip.Link = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
connectionTip.Link.Address = "xPos";
connectionTip.Link.DisplayText = "yPos";
model.LegendDetails.LinkedStyles.Add(connectionTip);
// Text rectangle as left, top, right, bottom: (il, il, ir, ib), about (29.3, 29.3, 1170.7, 570.7)
// in the example.
model.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
model.TitleText.Family = "il";
model.TitleText.Size = "il";
model.TitleText.Color = "ir";
model.TitleText.Style = "ib";
// One path: a move, then corner arcs and straight lines clockwise from the left edge, then a final
// entry. Each side is drawn as base corner, tip point, base corner, so swapping two segments would
// kink the outline.
model.Entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();
GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry path = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
path.Items = new System.Collections.Generic.List<GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();
// Starts on the left edge where the top-left corner arc begins: (l, u1) = (0, 100).
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 moveToStart = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
moveToStart.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget startPoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
startPoint.Address = "l";
startPoint.DisplayText = "u1";
moveToStart.Values.Add(startPoint);
path.Items.Add(moveToStart);
// Corner arc: FontName and FontSize hold the two radii (u1, u1), FontColor the start angle and
// FontStyle the sweep. Starting at cd2 and sweeping cd4 from (0, 100) ends at (u1, t) = (100, 0)
// on the top edge.
GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle arcTopLeft = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
arcTopLeft.FontName = "u1";
arcTopLeft.FontSize = "u1";
arcTopLeft.FontColor = "cd2";
arcTopLeft.FontStyle = "cd4";
path.Items.Add(arcTopLeft);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineTopX1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineTopX1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointTopX1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointTopX1.Address = "x1";
pointTopX1.DisplayText = "t";
lineTopX1.Values.Add(pointTopX1);
path.Items.Add(lineTopX1);
// Top tip point. In the example it equals the previous point (x1, t), so this line has zero length
// and the top edge stays straight.
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineTopTip = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineTopTip.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointTopTip = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointTopTip.Address = "xt";
pointTopTip.DisplayText = "yt";
lineTopTip.Values.Add(pointTopTip);
path.Items.Add(lineTopTip);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineTopX2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineTopX2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointTopX2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointTopX2.Address = "x2";
pointTopX2.DisplayText = "t";
lineTopX2.Values.Add(pointTopX2);
path.Items.Add(lineTopX2);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineTopU2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineTopU2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointTopU2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointTopU2.Address = "u2";
pointTopU2.DisplayText = "t";
lineTopU2.Values.Add(pointTopU2);
path.Items.Add(lineTopU2);
// Top-right corner: starting at 3cd4 from (u2, t) = (1100, 0) and sweeping cd4 ends at (r, u1) =
// (1200, 100).
GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle arcTopRight = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
arcTopRight.FontName = "u1";
arcTopRight.FontSize = "u1";
arcTopRight.FontColor = "3cd4";
arcTopRight.FontStyle = "cd4";
path.Items.Add(arcTopRight);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineRightY1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineRightY1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointRightY1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointRightY1.Address = "r";
pointRightY1.DisplayText = "y1";
lineRightY1.Values.Add(pointRightY1);
path.Items.Add(lineRightY1);
// Right tip point. It is (r, y1) = (1200, 350) in the example, the same as the previous point, so
// this line has zero length.
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineRightTip = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineRightTip.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointRightTip = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointRightTip.Address = "xr";
pointRightTip.DisplayText = "yr";
lineRightTip.Values.Add(pointRightTip);
path.Items.Add(lineRightTip);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineRightY2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineRightY2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointRightY2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointRightY2.Address = "r";
pointRightY2.DisplayText = "y2";
lineRightY2.Values.Add(pointRightY2);
path.Items.Add(lineRightY2);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineRightV2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineRightV2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointRightV2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointRightV2.Address = "r";
pointRightV2.DisplayText = "v2";
lineRightV2.Values.Add(pointRightV2);
path.Items.Add(lineRightV2);
// Bottom-right corner: from (r, v2) = (1200, 500), starting at 0 and sweeping cd4 ends at (u2, b)
// = (1100, 600).
GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle arcBottomRight = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
arcBottomRight.FontName = "u1";
arcBottomRight.FontSize = "u1";
arcBottomRight.FontColor = "0";
arcBottomRight.FontStyle = "cd4";
path.Items.Add(arcBottomRight);
// The bottom edge runs right to left, so x2 comes before x1.
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineBottomX2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineBottomX2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointBottomX2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointBottomX2.Address = "x2";
pointBottomX2.DisplayText = "b";
lineBottomX2.Values.Add(pointBottomX2);
path.Items.Add(lineBottomX2);
// In the example this draws from (500, 600) to (350, 675) and then to (200, 600), the only visible
// pointer.
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineBottomTip = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineBottomTip.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointBottomTip = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointBottomTip.Address = "xb";
pointBottomTip.DisplayText = "yb";
lineBottomTip.Values.Add(pointBottomTip);
path.Items.Add(lineBottomTip);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineBottomX1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineBottomX1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointBottomX1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointBottomX1.Address = "x1";
pointBottomX1.DisplayText = "b";
lineBottomX1.Values.Add(pointBottomX1);
path.Items.Add(lineBottomX1);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineBottomU1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineBottomU1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointBottomU1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointBottomU1.Address = "u1";
pointBottomU1.DisplayText = "b";
lineBottomU1.Values.Add(pointBottomU1);
path.Items.Add(lineBottomU1);
// Bottom-left corner: from (u1, b) = (100, 600), starting at cd4 and sweeping cd4 ends at (l, v2)
// = (0, 500).
GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle arcBottomLeft = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
arcBottomLeft.FontName = "u1";
arcBottomLeft.FontSize = "u1";
arcBottomLeft.FontColor = "cd4";
arcBottomLeft.FontStyle = "cd4";
path.Items.Add(arcBottomLeft);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineLeftY2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineLeftY2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointLeftY2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointLeftY2.Address = "l";
pointLeftY2.DisplayText = "y2";
lineLeftY2.Values.Add(pointLeftY2);
path.Items.Add(lineLeftY2);
// Left tip point. With dz > 0 it equals (l, y1), so the left edge stays straight.
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineLeftTip = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineLeftTip.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointLeftTip = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointLeftTip.Address = "xl";
pointLeftTip.DisplayText = "yl";
lineLeftTip.Values.Add(pointLeftTip);
path.Items.Add(lineLeftTip);
GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2 lineLeftY1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
lineLeftY1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;
GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget pointLeftY1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
pointLeftY1.Address = "l";
pointLeftY1.DisplayText = "y1";
lineLeftY1.Values.Add(pointLeftY1);
path.Items.Add(lineLeftY1);
// The last path entry carries no coordinates. The segments stop at (l, y1), so the stretch from y1
// back up to the start (l, u1) depends on this entry ending the figure.
GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension closePath = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();
path.Items.Add(closePath);
// Each call returns its own instance, so a caller may change it without affecting later calls.
model.Entries.Add(path);
return model;
}
}
}
