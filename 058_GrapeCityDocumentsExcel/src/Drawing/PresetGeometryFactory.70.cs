/*
 * Builds in-memory DrawingML-style preset shape geometry models. Each method returns a new
 * ChartModel with up to four parts: SecondaryItems hold named guide formulas, and LegendDetails
 * hold connection sites, each an angle plus an (x, y) pair. TitleText holds four guide references,
 * and Entries hold paths made of a move followed by line segments. The methods share no state and
 * can be called in any order, and every call allocates fresh objects. Coordinates are strings
 * naming a guide defined in the same model, a built-in edge such as l, t, r or b, or a literal
 * number.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        private OOModels.ChartModel BuildFullGeometry()
        {
            ChartModel geometry = new ChartModel();
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair guideX1 = new NameValuePair();
            guideX1.Name = "x1";
            guideX1.Value = "*/ w 5022 21600";
            geometry.SecondaryItems.Items.Add(guideX1);
            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "*/ w 8472 21600";
            geometry.SecondaryItems.Items.Add(guideX3);
            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "*/ w 8757 21600";
            geometry.SecondaryItems.Items.Add(guideX4);
            NameValuePair guideX5 = new NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "*/ w 10012 21600";
            geometry.SecondaryItems.Items.Add(guideX5);
            NameValuePair guideX8 = new NameValuePair();
            guideX8.Name = "x8";
            guideX8.Value = "*/ w 12860 21600";
            geometry.SecondaryItems.Items.Add(guideX8);
            NameValuePair guideX9 = new NameValuePair();
            guideX9.Name = "x9";
            guideX9.Value = "*/ w 13917 21600";
            geometry.SecondaryItems.Items.Add(guideX9);
            NameValuePair guideX11 = new NameValuePair();
            guideX11.Name = "x11";
            guideX11.Value = "*/ w 16577 21600";
            geometry.SecondaryItems.Items.Add(guideX11);
            // Vertical guides scale by h instead of w; with h = 21600, y1 gives exactly 3890, the
            // y of the last explicit vertex.
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "*/ h 3890 21600";
            geometry.SecondaryItems.Items.Add(guideY1);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "*/ h 6080 21600";
            geometry.SecondaryItems.Items.Add(guideY2);
            NameValuePair guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "*/ h 7437 21600";
            geometry.SecondaryItems.Items.Add(guideY4);
            NameValuePair guideY6 = new NameValuePair();
            guideY6.Name = "y6";
            guideY6.Value = "*/ h 9705 21600";
            geometry.SecondaryItems.Items.Add(guideY6);
            NameValuePair guideY7 = new NameValuePair();
            guideY7.Name = "y7";
            guideY7.Value = "*/ h 12007 21600";
            geometry.SecondaryItems.Items.Add(guideY7);
            NameValuePair guideY10 = new NameValuePair();
            guideY10.Name = "y10";
            guideY10.Value = "*/ h 14277 21600";
            geometry.SecondaryItems.Items.Add(guideY10);
            NameValuePair guideY11 = new NameValuePair();
            guideY11.Name = "y11";
            guideY11.Value = "*/ h 14915 21600";
            geometry.SecondaryItems.Items.Add(guideY11);
            // For each connection site, Name holds the angle: a quarter-circle constant such as
            // cd4, cd2 or 3cd4, or the literal 0. Link.Address holds the x and Link.DisplayText
            // the y. Each x and y is either a guide defined above or a built-in edge name, so
            // renaming a guide means updating the sites that use it.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "3cd4";
            site1.Link = new LinkTarget();
            site1.Link.Address = "x3";
            site1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "3cd4";
            site2.Link = new LinkTarget();
            site2.Link.Address = "l";
            site2.Link.DisplayText = "y1";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd2";
            site3.Link = new LinkTarget();
            site3.Link.Address = "x1";
            site3.Link.DisplayText = "y6";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "cd2";
            site4.Link = new LinkTarget();
            site4.Link.Address = "x5";
            site4.Link.DisplayText = "y11";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            // This site uses the built-in r and b, the bottom-right corner that coincides with the
            // (21600, 21600) vertex of the path.
            LinkedStyle site5 = new LinkedStyle();
            site5.Name = "cd4";
            site5.Link = new LinkTarget();
            site5.Link.Address = "r";
            site5.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(site5);
            LinkedStyle site6 = new LinkedStyle();
            site6.Name = "0";
            site6.Link = new LinkTarget();
            site6.Link.Address = "x11";
            site6.Link.DisplayText = "y7";
            geometry.LegendDetails.LinkedStyles.Add(site6);
            LinkedStyle site7 = new LinkedStyle();
            site7.Name = "0";
            site7.Link = new LinkTarget();
            site7.Link.Address = "x8";
            site7.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site7);
            // These four properties take guide names rather than font values: x4, y4, x9 and y10.
            // All four are defined above, and removing any of them would leave a reference to an
            // undefined name.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x4";
            geometry.TitleText.Size = "y4";
            geometry.TitleText.Color = "x9";
            geometry.TitleText.Style = "y10";
            // There is a single path. Offset and Length are both 21600, the same denominator the
            // guides use. The literal vertex numbers below are therefore in a 21600 by 21600 grid
            // that is stretched to the shape's size, instead of being computed from w and h.
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Offset = 21600L;
            path.Length = 21600L;
            path.Items = new List<CloneableBase>();
            // The path starts with a move to (8472, 0), the x3/t point of the first connection
            // site; as with the sites, Address carries x and DisplayText carries y.
            DataSeries2 move = new DataSeries2();
            move.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "8472";
            movePoint.DisplayText = "0";
            move.Values.Add(movePoint);
            path.Items.Add(move);
            DataSeries2 line1 = new DataSeries2();
            line1.Range = PathSegmentType.PathLine;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "12860";
            point1.DisplayText = "6080";
            line1.Values.Add(point1);
            path.Items.Add(line1);
            DataSeries2 line2 = new DataSeries2();
            line2.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "11050";
            point2.DisplayText = "6797";
            line2.Values.Add(point2);
            path.Items.Add(line2);
            // (16577, 12007) is the x11/y7 point that the site with angle 0 refers to.
            DataSeries2 line3 = new DataSeries2();
            line3.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "16577";
            point3.DisplayText = "12007";
            line3.Values.Add(point3);
            path.Items.Add(line3);
            DataSeries2 line4 = new DataSeries2();
            line4.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "14767";
            point4.DisplayText = "12877";
            line4.Values.Add(point4);
            path.Items.Add(line4);
            // This vertex is the far corner of the grid, (21600, 21600).
            DataSeries2 line5 = new DataSeries2();
            line5.Range = PathSegmentType.PathLine;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "21600";
            point5.DisplayText = "21600";
            line5.Values.Add(point5);
            path.Items.Add(line5);
            DataSeries2 line6 = new DataSeries2();
            line6.Range = PathSegmentType.PathLine;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "10012";
            point6.DisplayText = "14915";
            line6.Values.Add(point6);
            path.Items.Add(line6);
            DataSeries2 line7 = new DataSeries2();
            line7.Range = PathSegmentType.PathLine;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "12222";
            point7.DisplayText = "13987";
            line7.Values.Add(point7);
            path.Items.Add(line7);
            // (5022, 9705) matches the x1/y6 guides of the first cd2 site.
            DataSeries2 line8 = new DataSeries2();
            line8.Range = PathSegmentType.PathLine;
            LinkTarget point8 = new LinkTarget();
            point8.Address = "5022";
            point8.DisplayText = "9705";
            line8.Values.Add(point8);
            path.Items.Add(line8);
            DataSeries2 line9 = new DataSeries2();
            line9.Range = PathSegmentType.PathLine;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "7602";
            point9.DisplayText = "8382";
            line9.Values.Add(point9);
            path.Items.Add(line9);
            // The last explicit vertex, (0, 3890), is the l/y1 point of the second site.
            DataSeries2 line10 = new DataSeries2();
            line10.Range = PathSegmentType.PathLine;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "0";
            point10.DisplayText = "3890";
            line10.Values.Add(point10);
            path.Items.Add(line10);
            // A coordinate-free item ends the list after the tenth line. Only this method appends
            // one, so the two paths below end at their line's endpoint.
            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Builds one straight segment from the top-left corner (l, t) to the bottom-right corner
        /// (r, b), with a connection site at each end at angles cd4 and 3cd4. It defines no guides
        /// and no text references, and it leaves the path's Offset and Length unset. Its
        /// coordinates therefore depend only on the built-in edge names.
        /// </summary>
        private OOModels.ChartModel BuildBasicPath()
        {
            ChartModel geometry = new ChartModel();
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle startSite = new LinkedStyle();
            startSite.Name = "cd4";
            startSite.Link = new LinkTarget();
            startSite.Link.Address = "l";
            startSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(startSite);
            LinkedStyle endSite = new LinkedStyle();
            endSite.Name = "3cd4";
            endSite.Link = new LinkTarget();
            endSite.Link.Address = "r";
            endSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(endSite);
            geometry.Entries = new List<SeriesEntry>();
            SeriesEntry path = new SeriesEntry();
            path.Items = new List<CloneableBase>();
            DataSeries2 move = new DataSeries2();
            move.Range = PathSegmentType.PathMove;
            LinkTarget movePoint = new LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "t";
            move.Values.Add(movePoint);
            path.Items.Add(move);
            DataSeries2 line = new DataSeries2();
            line.Range = PathSegmentType.PathLine;
            LinkTarget linePoint = new LinkTarget();
            linePoint.Address = "r";
            linePoint.DisplayText = "b";
            line.Values.Add(linePoint);
            path.Items.Add(line);
            geometry.Entries.Add(path);
            return geometry;
        }

        /// <summary>
        /// Has the same structure as BuildBasicPath but with the y values swapped, so the segment
        /// runs from bottom-left (l, b) to top-right (r, t). The site angles stay cd4 at the start
        /// and 3cd4 at the end. The move point shares (l, b) with the start site, and the line
        /// point shares (r, t) with the end site.
        /// </summary>
        private OOModels.ChartModel BuildMirroredPath()
        {
            OOModels.ChartModel geometry = new OOModels.ChartModel();
            geometry.LegendDetails = new OOModels.StyleSet();
            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List<OOModels.LinkedStyle>();
            OOModels.LinkedStyle startSite = new OOModels.LinkedStyle();
            startSite.Name = "cd4";
            startSite.Link = new OOModels.LinkTarget();
            startSite.Link.Address = "l";
            startSite.Link.DisplayText = "b";
            geometry.LegendDetails.LinkedStyles.Add(startSite);
            OOModels.LinkedStyle endSite = new OOModels.LinkedStyle();
            endSite.Name = "3cd4";
            endSite.Link = new OOModels.LinkTarget();
            endSite.Link.Address = "r";
            endSite.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(endSite);
            geometry.Entries = new System.Collections.Generic.List<OOModels.SeriesEntry>();
            OOModels.SeriesEntry path = new OOModels.SeriesEntry();
            path.Items = new System.Collections.Generic.List<OOModels.CloneableBase>();
            OOModels.DataSeries2 move = new OOModels.DataSeries2();
            move.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget movePoint = new OOModels.LinkTarget();
            movePoint.Address = "l";
            movePoint.DisplayText = "b";
            move.Values.Add(movePoint);
            path.Items.Add(move);
            OOModels.DataSeries2 line = new OOModels.DataSeries2();
            line.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget linePoint = new OOModels.LinkTarget();
            linePoint.Address = "r";
            linePoint.DisplayText = "t";
            line.Values.Add(linePoint);
            path.Items.Add(line);
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
