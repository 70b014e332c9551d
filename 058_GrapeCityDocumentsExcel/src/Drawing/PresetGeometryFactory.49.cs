namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a downward-pointing triangle. In its 2-by-2 grid the points (0,0), (2,0) and
        /// (1,2) are two top corners and an apex at the bottom middle; stretched to a 200-by-100
        /// shape they trace (0,0), (200,0) and (100,100). It also holds one width formula, four
        /// named positions, and three step lists that carry different flags.
        /// </summary>
        private ChartModel CreateTriangleGeometry()
        {
            // Every list in the model is created before the first Add, so none is left null. Each
            // NameValuePair defines one named formula, and later strings such as "x4" refer to it
            // by that exact name, so a rename must be made at every use.
            var piFlowChartConnector = new ChartModel();
            piFlowChartConnector.SecondaryItems = new NameValueList();
            piFlowChartConnector.SecondaryItems.Items = new List<NameValuePair>();
            var piFlowChartConnector_gd_wd4 = new NameValuePair();
            piFlowChartConnector_gd_wd4.Name = "x4";
            // Evaluates to three quarters of the width: for w = 200 that is 200 * 3 / 4 = 150. At
            // half the grid height the right edge from (2,0) to (1,2) is at x = 1.5 of 2, which is
            // also three quarters, so x4 lies on that edge.
            piFlowChartConnector_gd_wd4.Value = "*/ w 3 4";
            piFlowChartConnector.SecondaryItems.Items.Add(piFlowChartConnector_gd_wd4);
            // Each LinkedStyle pairs a name, either the literal "0" or a named value such as
            // "cd4", with a position whose x is Link.Address and whose y is Link.DisplayText. This
            // is the same x-then-y order the path points use below.
            piFlowChartConnector.LegendDetails = new StyleSet();
            piFlowChartConnector.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX = new LinkedStyle();
            // This position takes its x from the x4 formula defined above, so it moves with the
            // width; for w = 200 its x is 150.
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX.Name = "0";
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX.Link = new LinkTarget();
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX.Link.Address = "x4";
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX.Link.DisplayText = "vc";
            piFlowChartConnector.LegendDetails.LinkedStyles.Add(piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX);
            var piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY = new LinkedStyle();
            // The remaining three positions are "cd4" at (hc, b), "cd2" at (wd4, vc) and "3cd4" at
            // (hc, t). They are added in that order, after the "0" entry, so the list runs 0, cd4,
            // cd2, 3cd4.
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY.Name = "cd4";
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY.Link = new LinkTarget();
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY.Link.Address = "hc";
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY.Link.DisplayText = "b";
            piFlowChartConnector.LegendDetails.LinkedStyles.Add(piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY);
            var piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2 = new LinkedStyle();
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2.Name = "cd2";
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2.Link = new LinkTarget();
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2.Link.Address = "wd4";
            piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2.Link.DisplayText = "vc";
            piFlowChartConnector.LegendDetails.LinkedStyles.Add(piFlowChartConnector_ahLst_ahXY_gdRefX_minX_maxX2);
            var piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2 = new LinkedStyle();
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2.Name = "3cd4";
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2.Link = new LinkTarget();
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2.Link.Address = "hc";
            piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2.Link.DisplayText = "t";
            piFlowChartConnector.LegendDetails.LinkedStyles.Add(piFlowChartConnector_ahLst_ahXY_gdRefY_minY_maxY2);
            // TitleText's Family, Size, Color and Style receive the names wd4, t, x4 and vc, not
            // font data. With w = 200 the third value, x4, resolves to 150, the same x as the "0"
            // position.
            piFlowChartConnector.TitleText = new FontSettings();
            piFlowChartConnector.TitleText.Family = "wd4";
            piFlowChartConnector.TitleText.Size = "t";
            piFlowChartConnector.TitleText.Color = "x4";
            piFlowChartConnector.TitleText.Style = "vc";
            // Three step lists are appended in order and nothing here reorders them. Entries[0] is
            // the 2-by-2 outline, Entries[1] is the 5-by-5 single stroke, and Entries[2] is the
            // flagged repeat of the outline.
            piFlowChartConnector.Entries = new List<SeriesEntry>();
            var piFlowChartConnector_pathLst_path_default = new SeriesEntry();
            // This is the only list in the file whose IsVisible is assigned, and it is set to
            // false. Its IsLocked is also false, unlike the third list, which repeats the same
            // points with IsLocked true and Kind none.
            piFlowChartConnector_pathLst_path_default.IsVisible = false;
            piFlowChartConnector_pathLst_path_default.IsLocked = false;
            // Offset and Length are both 2, so the points below use values from 0 to 2 on each
            // axis, and (1,2) is the bottom middle.
            piFlowChartConnector_pathLst_path_default.Offset = 2;
            piFlowChartConnector_pathLst_path_default.Length = 2;
            // Items is a List<CloneableBase>, so every step type added to it derives from
            // CloneableBase. In this file that means DataSeries2, OptionalExtension and, in the
            // arc method, CellTextStyle. Steps are kept in the order they are added.
            piFlowChartConnector_pathLst_path_default.Items = new List<CloneableBase>();
            // A DataSeries2 is one move or line step: Range holds the step type, and Values holds
            // a single LinkTarget point. The list opens with a move, which gives the outline its
            // start point.
            var piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0 = new DataSeries2();
            piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0.Range = PathSegmentType.PathMove;
            var piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0_pt_x_y.Address = "0";
            piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0_pt_x_y.DisplayText = "0";
            // Values is never created in this file, so this Add relies on DataSeries2 already
            // holding a list; a null Values would throw here.
            piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0.Values.Add(piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0_pt_x_y);
            piFlowChartConnector_pathLst_path_default.Items.Add(piFlowChartConnector_pathLst_path_default_path1_MoveTo_0_0);
            // A line step to (2,0), the top-right corner of the grid.
            var piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0 = new DataSeries2();
            piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0.Range = PathSegmentType.PathLine;
            var piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0_pt_x_y.Address = "2";
            piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0_pt_x_y.DisplayText = "0";
            piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0.Values.Add(piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0_pt_x_y);
            piFlowChartConnector_pathLst_path_default.Items.Add(piFlowChartConnector_pathLst_path_default_path1_LineTo_2_0);
            // A line step to (1,2), the apex at the bottom middle; the grid width of 2 puts x = 1
            // exactly halfway.
            var piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2 = new DataSeries2();
            piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2.Range = PathSegmentType.PathLine;
            var piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2_pt_x_y.Address = "1";
            piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2_pt_x_y.DisplayText = "2";
            piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2.Values.Add(piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2_pt_x_y);
            piFlowChartConnector_pathLst_path_default.Items.Add(piFlowChartConnector_pathLst_path_default_path1_LineTo_1_2);
            // An OptionalExtension with no settings is appended after the last line step and ends
            // this list; it carries no point of its own.
            var piFlowChartConnector_pathLst_path_default_path1_close = new OptionalExtension();
            piFlowChartConnector_pathLst_path_default.Items.Add(piFlowChartConnector_pathLst_path_default_path1_close);
            piFlowChartConnector.Entries.Add(piFlowChartConnector_pathLst_path_default);
            var piFlowChartConnector_pathLst_path_none_false = new SeriesEntry();
            // Enum.Parse looks up the member by its exact, case-sensitive name at run time. It
            // throws ArgumentException if ColorModification has no member spelled "none", so
            // renaming that member breaks this line without a compile error.
            piFlowChartConnector_pathLst_path_none_false.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            piFlowChartConnector_pathLst_path_none_false.IsLocked = false;
            // In a 5-by-5 grid, the step from (2,4) to (3,4) is one horizontal stroke at four
            // fifths of the height, running from two fifths to three fifths of the width. In a
            // 200-by-100 shape that is (80,80) to (120,80).
            piFlowChartConnector_pathLst_path_none_false.Offset = 5;
            piFlowChartConnector_pathLst_path_none_false.Length = 5;
            piFlowChartConnector_pathLst_path_none_false.Items = new List<CloneableBase>();
            var piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4 = new DataSeries2();
            piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4.Range = PathSegmentType.PathMove;
            var piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4_pt_x_y.Address = "2";
            piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4_pt_x_y.DisplayText = "4";
            piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4.Values.Add(piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4_pt_x_y);
            piFlowChartConnector_pathLst_path_none_false.Items.Add(piFlowChartConnector_pathLst_path_none_false_path1_MoveTo_2_4);
            var piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4 = new DataSeries2();
            piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4.Range = PathSegmentType.PathLine;
            var piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4_pt_x_y.Address = "3";
            piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4_pt_x_y.DisplayText = "4";
            piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4.Values.Add(piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4_pt_x_y);
            // No OptionalExtension follows this step, so this list ends at (3,4). It is the only
            // list in the file without one.
            piFlowChartConnector_pathLst_path_none_false.Items.Add(piFlowChartConnector_pathLst_path_none_false_path1_LineTo_3_4);
            piFlowChartConnector.Entries.Add(piFlowChartConnector_pathLst_path_none_false);
            var piFlowChartConnector_pathLst_path_none_true = new SeriesEntry();
            // The same runtime enum lookup as above; it fails in the same way if the member name
            // changes.
            piFlowChartConnector_pathLst_path_none_true.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            // This list repeats the first list's three points and closing item, but with IsLocked
            // true and Kind none. The two lists are built separately, so editing the points of one
            // leaves the other unchanged.
            piFlowChartConnector_pathLst_path_none_true.IsLocked = true;
            piFlowChartConnector_pathLst_path_none_true.Offset = 2;
            piFlowChartConnector_pathLst_path_none_true.Length = 2;
            piFlowChartConnector_pathLst_path_none_true.Items = new List<CloneableBase>();
            var piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0 = new DataSeries2();
            piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0.Range = PathSegmentType.PathMove;
            var piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0_pt_x_y.Address = "0";
            piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0_pt_x_y.DisplayText = "0";
            piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0.Values.Add(piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0_pt_x_y);
            piFlowChartConnector_pathLst_path_none_true.Items.Add(piFlowChartConnector_pathLst_path_none_true_path1_MoveTo_0_0);
            var piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0 = new DataSeries2();
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0.Range = PathSegmentType.PathLine;
            var piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0_pt_x_y.Address = "2";
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0_pt_x_y.DisplayText = "0";
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0.Values.Add(piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0_pt_x_y);
            piFlowChartConnector_pathLst_path_none_true.Items.Add(piFlowChartConnector_pathLst_path_none_true_path1_LineTo_2_0);
            var piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2 = new DataSeries2();
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2.Range = PathSegmentType.PathLine;
            var piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2_pt_x_y = new LinkTarget();
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2_pt_x_y.Address = "1";
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2_pt_x_y.DisplayText = "2";
            piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2.Values.Add(piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2_pt_x_y);
            piFlowChartConnector_pathLst_path_none_true.Items.Add(piFlowChartConnector_pathLst_path_none_true_path1_LineTo_1_2);
            var piFlowChartConnector_pathLst_path_none_true_path1_close = new OptionalExtension();
            piFlowChartConnector_pathLst_path_none_true.Items.Add(piFlowChartConnector_pathLst_path_none_true_path1_close);
            piFlowChartConnector.Entries.Add(piFlowChartConnector_pathLst_path_none_true);
            // The returned graph is created entirely inside this call, so each caller receives its
            // own lists.
            return piFlowChartConnector;
        }
        /// <summary>
        /// Returns a five-sided outline in a 10-by-10 grid. The top four fifths form a rectangle,
        /// and its lower corners (10,8) and (0,8) meet at a point (5,10) in the bottom middle. The
        /// model has one formula, four named positions and a single step list, and it assigns no
        /// IsVisible, IsLocked or Kind on that list.
        /// </summary>
        private ChartModel CreateArrowGeometry()
        {
            var piFlowChartExtract = new ChartModel();
            piFlowChartExtract.SecondaryItems = new NameValueList();
            piFlowChartExtract.SecondaryItems.Items = new List<NameValuePair>();
            var piFlowChartExtract_gd_hd5 = new NameValuePair();
            piFlowChartExtract_gd_hd5.Name = "y1";
            // y1 = h * 4 / 5; for h = 50 that is 50 * 4 / 5 = 40. This matches the grid row 8 of
            // 10 where the side edges end, since 8 / 10 * 50 = 40 too.
            piFlowChartExtract_gd_hd5.Value = "*/ h 4 5";
            piFlowChartExtract.SecondaryItems.Items.Add(piFlowChartExtract_gd_hd5);
            piFlowChartExtract.LegendDetails = new StyleSet();
            piFlowChartExtract.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX = new LinkedStyle();
            // Four positions in the order 3cd4, cd2, cd4 and 0, at (hc, t), (l, vc), (hc, b) and
            // (r, vc). Unlike the triangle, none of them uses this model's own formula.
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX.Name = "3cd4";
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX.Link = new LinkTarget();
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX.Link.Address = "hc";
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX.Link.DisplayText = "t";
            piFlowChartExtract.LegendDetails.LinkedStyles.Add(piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX);
            var piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2 = new LinkedStyle();
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2.Name = "cd2";
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2.Link = new LinkTarget();
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2.Link.Address = "l";
            piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2.Link.DisplayText = "vc";
            piFlowChartExtract.LegendDetails.LinkedStyles.Add(piFlowChartExtract_ahLst_ahXY_gdRefX_minX_maxX2);
            var piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY = new LinkedStyle();
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY.Name = "cd4";
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY.Link = new LinkTarget();
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY.Link.Address = "hc";
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY.Link.DisplayText = "b";
            piFlowChartExtract.LegendDetails.LinkedStyles.Add(piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY);
            var piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2 = new LinkedStyle();
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2.Name = "0";
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2.Link = new LinkTarget();
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2.Link.Address = "r";
            piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2.Link.DisplayText = "vc";
            piFlowChartExtract.LegendDetails.LinkedStyles.Add(piFlowChartExtract_ahLst_ahXY_gdRefY_minY_maxY2);
            // TitleText receives the names l, t, r and y1. The fourth name is the y1 formula
            // rather than b, as in the third method, so with h = 50 it resolves to 40 and stops
            // where the pointed part starts.
            piFlowChartExtract.TitleText = new FontSettings();
            piFlowChartExtract.TitleText.Family = "l";
            piFlowChartExtract.TitleText.Size = "t";
            piFlowChartExtract.TitleText.Color = "r";
            piFlowChartExtract.TitleText.Style = "y1";
            piFlowChartExtract.Entries = new List<SeriesEntry>();
            var piFlowChartExtract_pathLst_path_default = new SeriesEntry();
            // Grid of 10 by 10. With w = 200 and h = 50, (10,8) maps to (200,40) and (5,10) maps
            // to (100,50).
            piFlowChartExtract_pathLst_path_default.Offset = 10;
            piFlowChartExtract_pathLst_path_default.Length = 10;
            piFlowChartExtract_pathLst_path_default.Items = new List<CloneableBase>();
            var piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0 = new DataSeries2();
            piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0.Range = PathSegmentType.PathMove;
            var piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0_pt_x_y = new LinkTarget();
            piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0_pt_x_y.Address = "0";
            piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0_pt_x_y.DisplayText = "0";
            piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0.Values.Add(piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0_pt_x_y);
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_MoveTo_0_0);
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0 = new DataSeries2();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0.Range = PathSegmentType.PathLine;
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0_pt_x_y = new LinkTarget();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0_pt_x_y.Address = "10";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0_pt_x_y.DisplayText = "0";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0.Values.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0_pt_x_y);
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_10_0);
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8 = new DataSeries2();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8.Range = PathSegmentType.PathLine;
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8_pt_x_y = new LinkTarget();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8_pt_x_y.Address = "10";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8_pt_x_y.DisplayText = "8";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8.Values.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8_pt_x_y);
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_10_8);
            // The only step whose y reaches the full grid height; the sides meet here at the
            // bottom middle.
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10 = new DataSeries2();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10.Range = PathSegmentType.PathLine;
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10_pt_x_y = new LinkTarget();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10_pt_x_y.Address = "5";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10_pt_x_y.DisplayText = "10";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10.Values.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10_pt_x_y);
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_5_10);
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8 = new DataSeries2();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8.Range = PathSegmentType.PathLine;
            var piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8_pt_x_y = new LinkTarget();
            piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8_pt_x_y.Address = "0";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8_pt_x_y.DisplayText = "8";
            piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8.Values.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8_pt_x_y);
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_LineTo_0_8);
            // The closing item follows (0,8) directly; no line step back to (0,0) is listed.
            var piFlowChartExtract_pathLst_path_default_path1_close = new OptionalExtension();
            piFlowChartExtract_pathLst_path_default.Items.Add(piFlowChartExtract_pathLst_path_default_path1_close);
            piFlowChartExtract.Entries.Add(piFlowChartExtract_pathLst_path_default);
            return piFlowChartExtract;
        }
        /// <summary>
        /// Returns an outline in a 6-by-6 grid built from two line steps and two arc steps. A line
        /// runs along the top from (1,0) to (6,0), then comes an arc, then a line to (1,6), and
        /// then a second arc before the closing item.
        /// </summary>
        private ChartModel CreateArcGeometry()
        {
            var piFlowChartInternalStorage = new ChartModel();
            piFlowChartInternalStorage.SecondaryItems = new NameValueList();
            piFlowChartInternalStorage.SecondaryItems.Items = new List<NameValuePair>();
            var piFlowChartInternalStorage_gd_wd6 = new NameValuePair();
            piFlowChartInternalStorage_gd_wd6.Name = "x2";
            // x2 = w * 5 / 6; for w = 120 that is 120 * 5 / 6 = 100. It is used as the x of the
            // "0" position and as TitleText's third value.
            piFlowChartInternalStorage_gd_wd6.Value = "*/ w 5 6";
            piFlowChartInternalStorage.SecondaryItems.Items.Add(piFlowChartInternalStorage_gd_wd6);
            piFlowChartInternalStorage.LegendDetails = new StyleSet();
            piFlowChartInternalStorage.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // The positions use the same names and order as the arrow method, except that the "0"
            // entry takes its x from x2 instead of r.
            var piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX = new LinkedStyle();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX.Name = "3cd4";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX.Link = new LinkTarget();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX.Link.Address = "hc";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX.Link.DisplayText = "t";
            piFlowChartInternalStorage.LegendDetails.LinkedStyles.Add(piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX);
            var piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2 = new LinkedStyle();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2.Name = "cd2";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2.Link = new LinkTarget();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2.Link.Address = "l";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2.Link.DisplayText = "vc";
            piFlowChartInternalStorage.LegendDetails.LinkedStyles.Add(piFlowChartInternalStorage_ahLst_ahXY_gdRefX_minX_maxX2);
            var piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY = new LinkedStyle();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY.Name = "cd4";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY.Link = new LinkTarget();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY.Link.Address = "hc";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY.Link.DisplayText = "b";
            piFlowChartInternalStorage.LegendDetails.LinkedStyles.Add(piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY);
            var piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2 = new LinkedStyle();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2.Name = "0";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2.Link = new LinkTarget();
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2.Link.Address = "x2";
            piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2.Link.DisplayText = "vc";
            piFlowChartInternalStorage.LegendDetails.LinkedStyles.Add(piFlowChartInternalStorage_ahLst_ahXY_gdRefY_minY_maxY2);
            piFlowChartInternalStorage.TitleText = new FontSettings();
            // TitleText receives wd6, t, x2 and b. With w = 120 its third value, x2, resolves to
            // 100.
            piFlowChartInternalStorage.TitleText.Family = "wd6";
            piFlowChartInternalStorage.TitleText.Size = "t";
            piFlowChartInternalStorage.TitleText.Color = "x2";
            piFlowChartInternalStorage.TitleText.Style = "b";
            piFlowChartInternalStorage.Entries = new List<SeriesEntry>();
            var piFlowChartInternalStorage_pathLst_path_default = new SeriesEntry();
            // Grid of 6 by 6. The straight edges start one unit in from the left at x = 1, and the
            // arc height value of 3 used below is half of the grid's 6.
            piFlowChartInternalStorage_pathLst_path_default.Offset = 6;
            piFlowChartInternalStorage_pathLst_path_default.Length = 6;
            piFlowChartInternalStorage_pathLst_path_default.Items = new List<CloneableBase>();
            var piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0 = new DataSeries2();
            piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0.Range = PathSegmentType.PathMove;
            var piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0_pt_x_y = new LinkTarget();
            piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0_pt_x_y.Address = "1";
            piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0_pt_x_y.DisplayText = "0";
            piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0.Values.Add(piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0_pt_x_y);
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_MoveTo_1_0);
            var piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0 = new DataSeries2();
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0.Range = PathSegmentType.PathLine;
            var piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0_pt_x_y = new LinkTarget();
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0_pt_x_y.Address = "6";
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0_pt_x_y.DisplayText = "0";
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0.Values.Add(piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0_pt_x_y);
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_6_0);
            // Arc steps are CellTextStyle objects whose four string fields carry the arc values in
            // order: FontName 1, FontSize 3, FontColor 3cd4 and FontStyle -10800000. None of these
            // is a font setting. An arc step holds no point, so it starts from wherever the
            // previous step ended, here (6,0).
            var piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000 = new CellTextStyle();
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000.FontName = "1";
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000.FontSize = "3";
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000.FontColor = "3cd4";
            // The fourth value is a signed literal, while the second arc uses the named value cd2
            // in that slot. These two arcs are the only steps in the file that are not DataSeries2
            // or OptionalExtension items.
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000.FontStyle = "-10800000";
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_3cd4_n10800000);
            // The line step runs to (1,6), one unit in from the left on the bottom row, which
            // mirrors the start point (1,0) on the top row.
            var piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6 = new DataSeries2();
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6.Range = PathSegmentType.PathLine;
            var piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6_pt_x_y = new LinkTarget();
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6_pt_x_y.Address = "1";
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6_pt_x_y.DisplayText = "6";
            piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6.Values.Add(piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6_pt_x_y);
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_LineTo_1_6);
            // The second arc uses the same first two values, 1 and 3, with cd4 and cd2 for the
            // last two. It starts from (1,6), where the preceding line step ended.
            var piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2 = new CellTextStyle();
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2.FontName = "1";
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2.FontSize = "3";
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2.FontColor = "cd4";
            piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2.FontStyle = "cd2";
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_arcTo_3_4_cd4_cd2);
            // The closing item follows the second arc; no line step back to the start point (1,0)
            // is listed.
            var piFlowChartInternalStorage_pathLst_path_default_path1_close = new OptionalExtension();
            piFlowChartInternalStorage_pathLst_path_default.Items.Add(piFlowChartInternalStorage_pathLst_path_default_path1_close);
            piFlowChartInternalStorage.Entries.Add(piFlowChartInternalStorage_pathLst_path_default);
            // The model is built entirely inside this call and shares nothing with the other two
            // methods' results.
            return piFlowChartInternalStorage;
        }
    }
}
