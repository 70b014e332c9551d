/*
 * Builds two preset shape geometries as ChartModel objects whose string fields hold
 * DrawingML-style guide formulas, angle-plus-point entries, a text rectangle and path commands.
 * The formulas are only stored here; they are evaluated later against a concrete shape box. Both
 * methods fill the same slots: SecondaryItems holds named guide formulas,
 * LegendDetails.LinkedStyles holds the angle-plus-point entries, TitleText holds the text
 * rectangle as four guide names, and Entries holds one path of move, line, arc and close items.
 * Values such as x1, dr, hc or cd4 name either guides defined earlier in the same method or
 * built-in shape quantities, so renaming a guide means changing every place it is quoted.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        #region shape presets

        /// <summary>
        /// Builds a closed twelve-vertex polygon inside the shape box from fixed fractions of the
        /// width and height, with no adjustable value. The guides x1..x4 and y1..y4 are shared by
        /// the entries, the text rectangle and the path, so all three use the same twelve points.
        /// </summary>
        private ChartModel CreateEllipseGeometry()
        {
            ChartModel aGeom = new ChartModel();
            aGeom.SecondaryItems = new NameValueList();
            aGeom.SecondaryItems.Items = new List<NameValuePair>();
            var mapPinGd1 = new NameValuePair(); mapPinGd1.Name = "x1"; mapPinGd1.Value = "*/ w 2894 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd1);
            var mapPinGd2 = new NameValuePair(); mapPinGd2.Name = "x2"; mapPinGd2.Value = "*/ w 7906 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd2);
            var mapPinGd3 = new NameValuePair(); mapPinGd3.Name = "x3"; mapPinGd3.Value = "*/ w 13694 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd3);
            var mapPinGd4 = new NameValuePair(); mapPinGd4.Name = "x4"; mapPinGd4.Value = "*/ w 18706 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd4);
            // The y guides repeat the x constants against h, so a square box gets matching x and y
            // offsets, while a wide box stretches only horizontally.
            var mapPinGd5 = new NameValuePair(); mapPinGd5.Name = "y1"; mapPinGd5.Value = "*/ h 2894 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd5);
            var mapPinGd6 = new NameValuePair(); mapPinGd6.Name = "y2"; mapPinGd6.Value = "*/ h 7906 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd6);
            var mapPinGd7 = new NameValuePair(); mapPinGd7.Name = "y3"; mapPinGd7.Value = "*/ h 13694 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd7);
            var mapPinGd8 = new NameValuePair(); mapPinGd8.Name = "y4"; mapPinGd8.Value = "*/ h 18706 21600";
            aGeom.SecondaryItems.Items.Add(mapPinGd8);

            // Twelve entries, one per path vertex below. Name holds the angle as 0, cd4, cd2 or
            // 3cd4 (0, 90, 180 and 270 degrees), and the link holds the point as Address = x guide
            // and DisplayText = y guide. Points on the right edge use 0, the bottom uses cd4, the
            // left uses cd2 and the top uses 3cd4.
            aGeom.LegendDetails = new StyleSet();
            aGeom.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var l1 = new LinkedStyle(); 
            l1.Name = "0"; 
            l1.Link = new LinkTarget();
            l1.Link.Address = "x4"; l1.Link.DisplayText = "y1";
            aGeom.LegendDetails.LinkedStyles.Add(l1);

            var l2 = new LinkedStyle(); 
            l2.Name = "0"; 
            l2.Link = new LinkTarget();
            l2.Link.Address = "r"; l2.Link.DisplayText = "y2";
            aGeom.LegendDetails.LinkedStyles.Add(l2);

            var l3 = new LinkedStyle();
            l3.Name = "0";
            l3.Link = new LinkTarget();
            l3.Link.Address = "r"; l3.Link.DisplayText = "y3";
            aGeom.LegendDetails.LinkedStyles.Add(l3);

            var l4 = new LinkedStyle();
            l4.Name = "0";
            l4.Link = new LinkTarget();
            l4.Link.Address = "x4"; l4.Link.DisplayText = "y4";
            aGeom.LegendDetails.LinkedStyles.Add(l4);

            var l5 = new LinkedStyle();
            l5.Name = "cd4";
            l5.Link = new LinkTarget();
            l5.Link.Address = "x3"; l5.Link.DisplayText = "b";
            aGeom.LegendDetails.LinkedStyles.Add(l5);

            var l6 = new LinkedStyle();
            l6.Name = "cd4";
            l6.Link = new LinkTarget();
            l6.Link.Address = "x2"; l6.Link.DisplayText = "b";
            aGeom.LegendDetails.LinkedStyles.Add(l6);

            var l7 = new LinkedStyle();
            l7.Name = "cd2";
            l7.Link = new LinkTarget();
            l7.Link.Address = "x1"; l7.Link.DisplayText = "y4";
            aGeom.LegendDetails.LinkedStyles.Add(l7);

            var l8 = new LinkedStyle();
            l8.Name = "cd2";
            l8.Link = new LinkTarget();
            l8.Link.Address = "l"; l8.Link.DisplayText = "y3";
            aGeom.LegendDetails.LinkedStyles.Add(l8);

            var l9 = new LinkedStyle();
            l9.Name = "cd2";
            l9.Link = new LinkTarget();
            l9.Link.Address = "l"; l9.Link.DisplayText = "y2";
            aGeom.LegendDetails.LinkedStyles.Add(l9);

            var l10 = new LinkedStyle();
            l10.Name = "cd2";
            l10.Link = new LinkTarget();
            l10.Link.Address = "x1"; l10.Link.DisplayText = "y1";
            aGeom.LegendDetails.LinkedStyles.Add(l10);

            var l11 = new LinkedStyle();
            l11.Name = "3cd4";
            l11.Link = new LinkTarget();
            l11.Link.Address = "x2"; l11.Link.DisplayText = "t";
            aGeom.LegendDetails.LinkedStyles.Add(l11);

            var l12 = new LinkedStyle();
            l12.Name = "3cd4";
            l12.Link = new LinkTarget();
            l12.Link.Address = "x3"; l12.Link.DisplayText = "t";
            aGeom.LegendDetails.LinkedStyles.Add(l12);

            #region rect
            // The text rectangle is given as left, top, right and bottom guide names. It spans the
            // box between (x1, y1) and (x4, y4), so text stays clear of the cut corners.
            aGeom.TitleText = new FontSettings();
            aGeom.TitleText.Family = "x1";
            aGeom.TitleText.Size = "y1";
            aGeom.TitleText.Color = "x4";
            aGeom.TitleText.Style = "y4";
            #endregion

            #region pathLst
            // The path is a single figure: a move to (l, y2), then eleven line segments through
            // the same twelve points as the entries, going from the left edge over the top, down
            // the right edge and along the bottom, then closed.
            aGeom.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // Each DataSeries2 is one path command. Range gives its kind, and Values holds its
            // point as an x guide in Address and a y guide in DisplayText.
            var m1 = new DataSeries2();
            m1.Range = PathSegmentType.PathMove;
            var argm11 = new LinkTarget();
            argm11.Address = "l";
            argm11.DisplayText = "y2";
            m1.Values.Add(argm11);
            path.Items.Add(m1);

            var l21 = new DataSeries2();
            l21.Range = PathSegmentType.PathLine;
            var argl211 = new LinkTarget();
            argl211.Address = "x1";
            argl211.DisplayText = "y1";
            l21.Values.Add(argl211);
            path.Items.Add(l21);

            var l22 = new DataSeries2();
            l22.Range = PathSegmentType.PathLine;
            var argl221 = new LinkTarget();
            argl221.Address = "x2";
            argl221.DisplayText = "t";
            l22.Values.Add(argl221);
            path.Items.Add(l22);

            var l23 = new DataSeries2();
            l23.Range = PathSegmentType.PathLine;
            var argl231 = new LinkTarget();
            argl231.Address = "x3";
            argl231.DisplayText = "t";
            l23.Values.Add(argl231);
            path.Items.Add(l23);

            var l24 = new DataSeries2();
            l24.Range = PathSegmentType.PathLine;
            var argl241 = new LinkTarget();
            argl241.Address = "x4";
            argl241.DisplayText = "y1";
            l24.Values.Add(argl241);
            path.Items.Add(l24);

            var l25 = new DataSeries2();
            l25.Range = PathSegmentType.PathLine;
            var argl251 = new LinkTarget();
            argl251.Address = "r";
            argl251.DisplayText = "y2";
            l25.Values.Add(argl251);
            path.Items.Add(l25);

            var l26 = new DataSeries2();
            l26.Range = PathSegmentType.PathLine;
            var argl261 = new LinkTarget();
            argl261.Address = "r";
            argl261.DisplayText = "y3";
            l26.Values.Add(argl261);
            path.Items.Add(l26);

            var l27 = new DataSeries2();
            l27.Range = PathSegmentType.PathLine;
            var argl271 = new LinkTarget();
            argl271.Address = "x4";
            argl271.DisplayText = "y4";
            l27.Values.Add(argl271);
            path.Items.Add(l27);

            var l28 = new DataSeries2();
            l28.Range = PathSegmentType.PathLine;
            var argl281 = new LinkTarget();
            argl281.Address = "x3";
            argl281.DisplayText = "b";
            l28.Values.Add(argl281);
            path.Items.Add(l28);

            var l29 = new DataSeries2();
            l29.Range = PathSegmentType.PathLine;
            var argl291 = new LinkTarget();
            argl291.Address = "x2";
            argl291.DisplayText = "b";
            l29.Values.Add(argl291);
            path.Items.Add(l29);

            var l30 = new DataSeries2();
            l30.Range = PathSegmentType.PathLine;
            var argl301 = new LinkTarget();
            argl301.Address = "x1";
            argl301.DisplayText = "y4";
            l30.Values.Add(argl301);
            path.Items.Add(l30);

            var l31 = new DataSeries2();
            l31.Range = PathSegmentType.PathLine;
            var argl311 = new LinkTarget();
            argl311.Address = "l";
            argl311.DisplayText = "y3";
            l31.Values.Add(argl311);
            path.Items.Add(l31);

            // Closes the polygon back to (l, y2). Without it, the last edge from (l, y3) would be
            // left open.
            var z = new OptionalExtension();
            path.Items.Add(z);

            aGeom.Entries.Add(path);
            #endregion

            return aGeom;
        }
        /// <summary>
        /// Builds a ring: an outer ellipse filling the box and an inner ellipse inset by dr on
        /// every side, traced in the opposite direction so the inner region is left unfilled. One
        /// adjust value, adj, sets the inset as a fraction of the shorter side.
        /// </summary>
        private ChartModel CreateRoundRectGeometry2()
        {
            ChartModel aGeom = new ChartModel();
            aGeom.Items = new NameValueList();
            aGeom.Items.Items = new List<NameValuePair>();
            // adj defaults to 25000 on the 100000 scale that dr divides by, which gives a ring
            // thickness of a quarter of the shorter side.
            var mapPinGd1 = new NameValuePair(); mapPinGd1.Name = "adj"; mapPinGd1.Value = "val 25000";
            aGeom.Items.Items.Add(mapPinGd1);

            // Adjust handle: FontFamily names the value it drives (adj), FontSize and FontColor
            // give its minimum and maximum (0 and 50000), and the link gives the handle position
            // (dr, vc). That position is the left point of the inner ellipse, so dragging the
            // handle changes the thickness.
            aGeom.PlotDetails = new StyleList();
            aGeom.PlotDetails.TextStyles = new List<TextStyle>();
            aGeom.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

            #region 调整点
            var adj = new ParagraphStyle();
            adj.FontFamily = "adj";
            adj.FontSize = "0";
            adj.FontColor = "50000";
            adj.Link = new LinkTarget();
            adj.Link.Address = "dr";
            adj.Link.DisplayText = "vc";
            aGeom.PlotDetails.ParagraphStyles.Add(adj);
            #endregion

            aGeom.SecondaryItems = new NameValueList();
            aGeom.SecondaryItems.Items = new List<NameValuePair>();
            // Each formula names only guides listed above it or built-ins, so a new guide must
            // come after everything it uses. 'pin 0 adj 50000' clamps adj into 0..50000, matching
            // the handle range, so dr is at most half the shorter side and iwd2 and ihd2 never
            // drop below zero.
            var gd4 = new NameValuePair(); gd4.Name = "a"; gd4.Value = "pin 0 adj 50000"; aGeom.SecondaryItems.Items.Add(gd4);
            // Worked example for a 200 x 100 box with adj 25000: a = 25000, dr = 100 * 25000 /
            // 100000 = 25, iwd2 = 100 - 25 = 75, and ihd2 = 50 - 25 = 25.
            var gd1 = new NameValuePair(); gd1.Name = "dr"; gd1.Value = "*/ ss a 100000";    aGeom.SecondaryItems.Items.Add(gd1);
            var gd2 = new NameValuePair(); gd2.Name = "iwd2"; gd2.Value = "+- wd2 0 dr"; aGeom.SecondaryItems.Items.Add(gd2);
            var gd3 = new NameValuePair(); gd3.Name = "ihd2"; gd3.Value = "+- hd2 0 dr"; aGeom.SecondaryItems.Items.Add(gd3);

            // idx and idy are the offsets of the outer ellipse at 45 degrees (2700000 = 45 *
            // 60000). For the 200 x 100 box, idx = 100 * cos 45° ≈ 70.7 and idy = 50 * sin 45° ≈
            // 35.4.
            var gde = new NameValuePair();
            gde.Name = "idx";
            gde.Value = "cos wd2 2700000";
            aGeom.SecondaryItems.Items.Add(gde);

            var gdf = new NameValuePair();
            gdf.Name = "idy";
            gdf.Value = "sin hd2 2700000";
            aGeom.SecondaryItems.Items.Add(gdf);

            // il, ir, it and ib mark the four 45-degree points on the outer ellipse. For the
            // example box, il ≈ 29.3, ir ≈ 170.7, it ≈ 14.6 and ib ≈ 85.4.
            var gd5 = new NameValuePair(); gd5.Name = "il"; gd5.Value = "+- hc 0 idx"; aGeom.SecondaryItems.Items.Add(gd5);
            var gd6 = new NameValuePair(); gd6.Name = "ir"; gd6.Value = "+- hc idx 0"; aGeom.SecondaryItems.Items.Add(gd6);
            var gd7 = new NameValuePair(); gd7.Name = "it"; gd7.Value = "+- vc 0 idy"; aGeom.SecondaryItems.Items.Add(gd7);
            var gd8 = new NameValuePair(); gd8.Name = "ib"; gd8.Value = "+- vc idy 0"; aGeom.SecondaryItems.Items.Add(gd8);


            // Eight entries on the outer ellipse: the four extreme points (hc, t), (l, vc), (hc,
            // b) and (r, vc), plus the four 45-degree points. Each entry carries the angle of the
            // side it faces.
            aGeom.LegendDetails = new StyleSet();
            aGeom.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var l1 = new LinkedStyle();
            l1.Name = "3cd4";
            l1.Link = new LinkTarget();
            l1.Link.Address = "hc"; l1.Link.DisplayText = "t";
            aGeom.LegendDetails.LinkedStyles.Add(l1);

            var l2 = new LinkedStyle();
            l2.Name = "3cd4";
            l2.Link = new LinkTarget();
            l2.Link.Address = "il"; l2.Link.DisplayText = "it";
            aGeom.LegendDetails.LinkedStyles.Add(l2);

            var l3 = new LinkedStyle();
            l3.Name = "cd2";
            l3.Link = new LinkTarget();
            l3.Link.Address = "l"; l3.Link.DisplayText = "vc";
            aGeom.LegendDetails.LinkedStyles.Add(l3);

            var l4 = new LinkedStyle();
            l4.Name = "cd4";
            l4.Link = new LinkTarget();
            l4.Link.Address = "il"; l4.Link.DisplayText = "ib";
            aGeom.LegendDetails.LinkedStyles.Add(l4);

            var l5 = new LinkedStyle();
            l5.Name = "cd4";
            l5.Link = new LinkTarget();
            l5.Link.Address = "hc"; l5.Link.DisplayText = "b";
            aGeom.LegendDetails.LinkedStyles.Add(l5);

            var l6 = new LinkedStyle();
            l6.Name = "cd4";
            l6.Link = new LinkTarget();
            l6.Link.Address = "ir"; l6.Link.DisplayText = "ib";
            aGeom.LegendDetails.LinkedStyles.Add(l6);

            var l7 = new LinkedStyle();
            l7.Name = "0";
            l7.Link = new LinkTarget();
            l7.Link.Address = "r"; l7.Link.DisplayText = "vc";
            aGeom.LegendDetails.LinkedStyles.Add(l7);

            var l8 = new LinkedStyle();
            l8.Name = "3cd4";
            l8.Link = new LinkTarget();
            l8.Link.Address = "ir"; l8.Link.DisplayText = "it";
            aGeom.LegendDetails.LinkedStyles.Add(l8);

            #region rect
            // The text rectangle spans the 45-degree points, which makes it the largest
            // axis-aligned box whose corners lie on the outer ellipse.
            aGeom.TitleText = new FontSettings();
            aGeom.TitleText.Family = "il";
            aGeom.TitleText.Size = "it";
            aGeom.TitleText.Color = "ir";
            aGeom.TitleText.Style = "ib";
            #endregion

            #region pathLst
            aGeom.Entries = new List<SeriesEntry>();
            var path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            // The outer figure starts at (l, vc), the leftmost point of the outer ellipse, which
            // is where an arc starting at cd2 (180 degrees) has to begin.
            var m1 = new DataSeries2();
            m1.Range = PathSegmentType.PathMove;
            var argm11 = new LinkTarget();
            argm11.Address = "l";
            argm11.DisplayText = "vc";
            m1.Values.Add(argm11);
            path.Items.Add(m1);

            #region arcTo
            // Arc commands: FontName and FontSize hold the horizontal and vertical radii,
            // FontColor holds the start angle and FontStyle holds the sweep. Four 90-degree sweeps
            // starting at cd2, 3cd4, 0 and cd4 each begin where the previous one ended and return
            // to (l, vc), completing the outer ellipse.
            var tarc_rect1 = new CellTextStyle
            {
                FontName = "wd2",
                FontSize = "hd2",
                FontColor = "cd2",
                FontStyle = "cd4",
            };
            path.Items.Add(tarc_rect1);

            var tarc_rect2 = new CellTextStyle
            {
                FontName = "wd2",
                FontSize = "hd2",
                FontColor = "3cd4",
                FontStyle = "cd4",
            };
            path.Items.Add(tarc_rect2);

            var tarc_rect3 = new CellTextStyle
            {
                FontName = "wd2",
                FontSize = "hd2",
                FontColor = "0",
                FontStyle = "cd4",
            };
            path.Items.Add(tarc_rect3);

            var tarc_rect4 = new CellTextStyle
            {
                FontName = "wd2",
                FontSize = "hd2",
                FontColor = "cd4",
                FontStyle = "cd4",
            };
            path.Items.Add(tarc_rect4);
            #endregion

            // Closes the outer ellipse before the inner figure's move, so the two stay separate
            // figures within one path.
            var z1 = new OptionalExtension();
            path.Items.Add(z1);

            // The inner figure starts at (dr, vc). Because hc = wd2, the inner ellipse's leftmost
            // point is hc - iwd2 = wd2 - (wd2 - dr) = dr, so the arcs below start on the curve.
            // For the example box, that point is (25, 50).
            var lline01 = new DataSeries2();
            lline01.Range = PathSegmentType.PathMove;
            var msg011 = new LinkTarget();
            msg011.Address = "dr";
            msg011.DisplayText = "vc";
            lline01.Values.Add(msg011);
            path.Items.Add(lline01);

            #region arcTo
            // The inner arcs use the inset radii and a sweep of -5400000 (-90 degrees), so they
            // run the other way round: 180 to 90, 90 to 0, 0 to -90 and 270 to 180. Reordering
            // these arcs or flipping a sign would break the chain, or would make the inner winding
            // match the outer and fill the hole.
            var tarc = new CellTextStyle
            {
                FontName = "iwd2",
                FontSize = "ihd2",
                FontColor = "cd2",
                FontStyle = "-5400000",
            };
            path.Items.Add(tarc);

            var tarc2 = new CellTextStyle
            {
                FontName = "iwd2",
                FontSize = "ihd2",
                FontColor = "cd4",
                FontStyle = "-5400000",
            };
            path.Items.Add(tarc2);

            var tarc3 = new CellTextStyle
            {
                FontName = "iwd2",
                FontSize = "ihd2",
                FontColor = "0",
                FontStyle = "-5400000",
            };
            path.Items.Add(tarc3);

            var tarc4 = new CellTextStyle
            {
                FontName = "iwd2",
                FontSize = "ihd2",
                FontColor = "3cd4",
                FontStyle = "-5400000",//逆时针
            };
            path.Items.Add(tarc4);
            #endregion

            // Closes the inner ellipse. The single path entry then holds both figures.
            var z = new OptionalExtension();
            path.Items.Add(z);

            aGeom.Entries.Add(path);
            #endregion

            return aGeom;
        }
        #endregion

    }
}
