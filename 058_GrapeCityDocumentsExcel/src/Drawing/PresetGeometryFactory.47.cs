/*
 * Builds four preset shape geometries as ChartModel objects whose string fields hold
 * DrawingML-style guide formulas and guide names rather than chart data. Each builder fills the
 * same slots: SecondaryItems as named guide formulas, LegendDetails as connection sites (an angle
 * name with an x, y pair), TitleText as the text rectangle's left, top, right and bottom, and one
 * SeriesEntry as the drawing path. Guides are listed so each refers only to built-in names such as
 * w, h, hc, vc, wd2 or cd4, or to a guide listed above it. The methods share no state, and each
 * call returns a newly built model.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a path that starts at the bottom centre, runs four elliptical arcs and then two
        /// straight lines down the right edge, with a text rectangle inset inside the arcs.
        /// </summary>
        private ChartModel BuildEllipseGeometry()
        {
            ChartModel model = new ChartModel();
            // Guides idx and idy are the horizontal and vertical offsets of a point on the ellipse
            // of half-width wd2 and half-height hd2 at the given angle. "+- a b c" is a + b - c,
            // so il = hc - idx and ir = hc + idx, and it and ib do the same around vc, giving a
            // rectangle centred on the shape.
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair pair = new NameValuePair();
            pair.Name = "idx";
            pair.Value = "cos wd2 2700000";
            model.SecondaryItems.Items.Add(pair);
            NameValuePair pair2 = new NameValuePair();
            pair2.Name = "idy";
            pair2.Value = "sin hd2 2700000";
            model.SecondaryItems.Items.Add(pair2);
            NameValuePair pair3 = new NameValuePair();
            pair3.Name = "il";
            pair3.Value = "+- hc 0 idx";
            model.SecondaryItems.Items.Add(pair3);
            NameValuePair pair4 = new NameValuePair();
            pair4.Name = "ir";
            pair4.Value = "+- hc idx 0";
            model.SecondaryItems.Items.Add(pair4);
            NameValuePair pair5 = new NameValuePair();
            pair5.Name = "it";
            pair5.Value = "+- vc 0 idy";
            model.SecondaryItems.Items.Add(pair5);
            NameValuePair pair6 = new NameValuePair();
            pair6.Name = "ib";
            pair6.Value = "+- vc idy 0";
            model.SecondaryItems.Items.Add(pair6);
            // ang1 is the at2 angle from w and h; it is used only as the sweep of the last arc, so
            // that arc stops between the right middle and the bottom instead of running a full
            // quarter.
            NameValuePair pair7 = new NameValuePair();
            pair7.Name = "ang1";
            pair7.Value = "at2 w h";
            model.SecondaryItems.Items.Add(pair7);
            // Four connection sites, each named by its angle guide and placed with Address as x
            // and DisplayText as y: top centre (hc, t), left middle (l, vc), bottom centre (hc, b)
            // and right middle (r, vc).
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle style = new LinkedStyle();
            style.Name = "3cd4";
            style.Link = new LinkTarget();
            style.Link.Address = "hc";
            style.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(style);
            LinkedStyle style2 = new LinkedStyle();
            style2.Name = "cd2";
            style2.Link = new LinkTarget();
            style2.Link.Address = "l";
            style2.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style2);
            LinkedStyle style3 = new LinkedStyle();
            style3.Name = "cd4";
            style3.Link = new LinkTarget();
            style3.Link.Address = "hc";
            style3.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(style3);
            LinkedStyle style4 = new LinkedStyle();
            style4.Name = "0";
            style4.Link = new LinkTarget();
            style4.Link.Address = "r";
            style4.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style4);
            // Family, Size, Color and Style hold the text rectangle's left, top, right and bottom
            // guides, here the inset il, it, ir, ib.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "il";
            model.TitleText.Size = "it";
            model.TitleText.Color = "ir";
            model.TitleText.Style = "ib";
            // Offset and Length stay unset here, unlike the other builders, because every point is
            // given by guide names rather than by small path coordinates.
            model.Entries = new List<SeriesEntry>();
            SeriesEntry entry = new SeriesEntry();
            entry.Items = new List<CloneableBase>();
            DataSeries2 series = new DataSeries2();
            // The path starts at the bottom centre, which is where the first arc begins.
            series.Range = PathSegmentType.PathMove;
            LinkTarget target = new LinkTarget();
            target.Address = "hc";
            target.DisplayText = "b";
            series.Values.Add(target);
            entry.Items.Add(series);
            // Each of these four items carries one arc: half-width wd2, half-height hd2, the start
            // angle in FontColor and the sweep in FontStyle. Each start equals the previous start
            // plus its sweep (cd4, then cd2, then 3cd4), so the arcs join end to end: bottom to
            // left, left to top, top to right.
            CellTextStyle textStyle = new CellTextStyle();
            textStyle.FontName = "wd2";
            textStyle.FontSize = "hd2";
            textStyle.FontColor = "cd4";
            textStyle.FontStyle = "cd4";
            entry.Items.Add(textStyle);
            CellTextStyle textStyle2 = new CellTextStyle();
            textStyle2.FontName = "wd2";
            textStyle2.FontSize = "hd2";
            textStyle2.FontColor = "cd2";
            textStyle2.FontStyle = "cd4";
            entry.Items.Add(textStyle2);
            CellTextStyle textStyle3 = new CellTextStyle();
            textStyle3.FontName = "wd2";
            textStyle3.FontSize = "hd2";
            textStyle3.FontColor = "3cd4";
            textStyle3.FontStyle = "cd4";
            entry.Items.Add(textStyle3);
            // The fourth arc starts at angle 0, the right middle reached by the third arc, and
            // sweeps ang1.
            CellTextStyle textStyle4 = new CellTextStyle();
            textStyle4.FontName = "wd2";
            textStyle4.FontSize = "hd2";
            textStyle4.FontColor = "0";
            textStyle4.FontStyle = "ang1";
            entry.Items.Add(textStyle4);
            // From the end of the arcs the path goes to (r, ib), the right edge at the text
            // rectangle's bottom, then to the bottom right corner (r, b).
            DataSeries2 series2 = new DataSeries2();
            series2.Range = PathSegmentType.PathLine;
            LinkTarget target2 = new LinkTarget();
            target2.Address = "r";
            target2.DisplayText = "ib";
            series2.Values.Add(target2);
            entry.Items.Add(series2);
            DataSeries2 series3 = new DataSeries2();
            series3.Range = PathSegmentType.PathLine;
            LinkTarget target3 = new LinkTarget();
            target3.Address = "r";
            target3.DisplayText = "b";
            series3.Values.Add(target3);
            entry.Items.Add(series3);
            // An OptionalExtension item follows the last segment; every path in this file ends
            // with one.
            OptionalExtension extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            return model;
        }

        /// <summary>
        /// Builds a four-sided path in a 5 by 5 coordinate space whose top edge slopes from one
        /// fifth down on the left to the top right corner.
        /// </summary>
        private ChartModel BuildQuadrilateralGeometry()
        {
            ChartModel model = new ChartModel();
            // The top connection site sits at (hc, hd10) because the top edge is sloped: it runs
            // from y = h/5 at x = 0 to y = 0 at x = w, so at x = w/2 it is at h/10, which is 10
            // for h = 100. The other three sites match the ones in the other builders.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle style = new LinkedStyle();
            style.Name = "3cd4";
            style.Link = new LinkTarget();
            style.Link.Address = "hc";
            style.Link.DisplayText = "hd10";
            model.LegendDetails.LinkedStyles.Add(style);
            LinkedStyle style2 = new LinkedStyle();
            style2.Name = "cd2";
            style2.Link = new LinkTarget();
            style2.Link.Address = "l";
            style2.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style2);
            LinkedStyle style3 = new LinkedStyle();
            style3.Name = "cd4";
            style3.Link = new LinkTarget();
            style3.Link.Address = "hc";
            style3.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(style3);
            LinkedStyle style4 = new LinkedStyle();
            style4.Name = "0";
            style4.Link = new LinkTarget();
            style4.Link.Address = "r";
            style4.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style4);
            // The text rectangle starts at hd5, the lowest point of the sloped top edge, so text
            // stays below it; for h = 100 that top is at 20.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "l";
            model.TitleText.Size = "hd5";
            model.TitleText.Color = "r";
            model.TitleText.Style = "b";
            model.Entries = new List<SeriesEntry>();
            SeriesEntry entry = new SeriesEntry();
            // Offset and Length give the 5 by 5 path space the point values are measured in, so 5
            // is the full width or height and 1 is a fifth of it.
            entry.Offset = 5L;
            entry.Length = 5L;
            entry.Items = new List<CloneableBase>();
            // Points in order: (0, 1), (5, 0), (5, 5), (0, 5), that is the sloped top, the right
            // side and the bottom, ending at the bottom left corner.
            DataSeries2 series = new DataSeries2();
            series.Range = PathSegmentType.PathMove;
            LinkTarget target = new LinkTarget();
            target.Address = "0";
            target.DisplayText = "1";
            series.Values.Add(target);
            entry.Items.Add(series);
            DataSeries2 series2 = new DataSeries2();
            series2.Range = PathSegmentType.PathLine;
            LinkTarget target2 = new LinkTarget();
            target2.Address = "5";
            target2.DisplayText = "0";
            series2.Values.Add(target2);
            entry.Items.Add(series2);
            DataSeries2 series3 = new DataSeries2();
            series3.Range = PathSegmentType.PathLine;
            LinkTarget target3 = new LinkTarget();
            target3.Address = "5";
            target3.DisplayText = "5";
            series3.Values.Add(target3);
            entry.Items.Add(series3);
            DataSeries2 series4 = new DataSeries2();
            series4.Range = PathSegmentType.PathLine;
            LinkTarget target4 = new LinkTarget();
            target4.Address = "0";
            target4.DisplayText = "5";
            series4.Values.Add(target4);
            entry.Items.Add(series4);
            OptionalExtension extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            return model;
        }

        /// <summary>
        /// Builds a trapezoid, full width at the top and narrower at the bottom, in a 5 by 5 path
        /// space, with guides that follow its slanted sides.
        /// </summary>
        private ChartModel BuildPolygonGeometry()
        {
            ChartModel model = new ChartModel();
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair pair = new NameValuePair();
            pair.Name = "x3";
            pair.Value = "*/ w 4 5";
            model.SecondaryItems.Items.Add(pair);
            NameValuePair pair2 = new NameValuePair();
            pair2.Name = "x4";
            pair2.Value = "*/ w 9 10";
            model.SecondaryItems.Items.Add(pair2);
            // The left and right connection sites sit at mid-height on the slanted sides: the left
            // side goes from x = 0 to x = w/5, so at vc it is at wd10, and the right side goes
            // from w to 4w/5, so it is at x4 = 9w/10.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle style = new LinkedStyle();
            style.Name = "3cd4";
            style.Link = new LinkTarget();
            style.Link.Address = "hc";
            style.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(style);
            LinkedStyle style2 = new LinkedStyle();
            style2.Name = "cd2";
            style2.Link = new LinkTarget();
            style2.Link.Address = "wd10";
            style2.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style2);
            LinkedStyle style3 = new LinkedStyle();
            style3.Name = "cd4";
            style3.Link = new LinkTarget();
            style3.Link.Address = "hc";
            style3.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(style3);
            LinkedStyle style4 = new LinkedStyle();
            style4.Name = "0";
            style4.Link = new LinkTarget();
            style4.Link.Address = "x4";
            style4.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style4);
            // The text rectangle spans wd5 to x3, the two bottom corners, over the full height, so
            // for w = 100 it runs from 20 to 80 and never crosses a slanted side.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "wd5";
            model.TitleText.Size = "t";
            model.TitleText.Color = "x3";
            model.TitleText.Style = "b";
            model.Entries = new List<SeriesEntry>();
            SeriesEntry entry = new SeriesEntry();
            // As in the four-sided builder, the path uses a 5 by 5 space, so 1 step is a fifth of
            // the width or height.
            entry.Offset = 5L;
            entry.Length = 5L;
            entry.Items = new List<CloneableBase>();
            // Points (0, 0), (5, 0), (4, 5), (1, 5) give the full-width top and a bottom inset by
            // a fifth on each side, matching wd5 and x3.
            DataSeries2 series = new DataSeries2();
            series.Range = PathSegmentType.PathMove;
            LinkTarget target = new LinkTarget();
            target.Address = "0";
            target.DisplayText = "0";
            series.Values.Add(target);
            entry.Items.Add(series);
            DataSeries2 series2 = new DataSeries2();
            series2.Range = PathSegmentType.PathLine;
            LinkTarget target2 = new LinkTarget();
            target2.Address = "5";
            target2.DisplayText = "0";
            series2.Values.Add(target2);
            entry.Items.Add(series2);
            DataSeries2 series3 = new DataSeries2();
            series3.Range = PathSegmentType.PathLine;
            LinkTarget target3 = new LinkTarget();
            target3.Address = "4";
            target3.DisplayText = "5";
            series3.Values.Add(target3);
            entry.Items.Add(series3);
            DataSeries2 series4 = new DataSeries2();
            series4.Range = PathSegmentType.PathLine;
            LinkTarget target4 = new LinkTarget();
            target4.Address = "1";
            target4.DisplayText = "5";
            series4.Values.Add(target4);
            entry.Items.Add(series4);
            OptionalExtension extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            return model;
        }

        /// <summary>
        /// Builds a triangle with its base along the top and its apex at the bottom centre, in a 2
        /// by 2 path space.
        /// </summary>
        private ChartModel BuildTriangleGeometry()
        {
            ChartModel model = new ChartModel();
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair pair = new NameValuePair();
            // x2 = w * 3 / 4, for example 75 for w = 100; it serves as both the right connection
            // site's x and the text rectangle's right edge.
            pair.Name = "x2";
            pair.Value = "*/ w 3 4";
            model.SecondaryItems.Items.Add(pair);
            // The side connection sites are at mid-height on the slanted sides: the left side runs
            // from (0, 0) to (w/2, h), so at vc its x is w/4, which is wd4, and the right side
            // mirrors it at x2.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle style = new LinkedStyle();
            style.Name = "3cd4";
            style.Link = new LinkTarget();
            style.Link.Address = "hc";
            style.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(style);
            LinkedStyle style2 = new LinkedStyle();
            style2.Name = "cd2";
            style2.Link = new LinkTarget();
            style2.Link.Address = "wd4";
            style2.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style2);
            LinkedStyle style3 = new LinkedStyle();
            style3.Name = "cd4";
            style3.Link = new LinkTarget();
            style3.Link.Address = "hc";
            style3.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(style3);
            LinkedStyle style4 = new LinkedStyle();
            style4.Name = "0";
            style4.Link = new LinkTarget();
            style4.Link.Address = "x2";
            style4.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(style4);
            // The text rectangle covers the upper half, wd4 to x2 and t to vc, where the triangle
            // is still at least half the shape's width.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "wd4";
            model.TitleText.Size = "t";
            model.TitleText.Color = "x2";
            model.TitleText.Style = "vc";
            model.Entries = new List<SeriesEntry>();
            SeriesEntry entry = new SeriesEntry();
            // A 2 by 2 path space is enough because every point lies on a half step, with 1
            // mapping to w/2 or h/2.
            entry.Offset = 2L;
            entry.Length = 2L;
            entry.Items = new List<CloneableBase>();
            // Points (0, 0), (2, 0), (1, 2): across the top edge, then down to the apex at the
            // bottom centre.
            DataSeries2 series = new DataSeries2();
            series.Range = PathSegmentType.PathMove;
            LinkTarget target = new LinkTarget();
            target.Address = "0";
            target.DisplayText = "0";
            series.Values.Add(target);
            entry.Items.Add(series);
            DataSeries2 series2 = new DataSeries2();
            series2.Range = PathSegmentType.PathLine;
            LinkTarget target2 = new LinkTarget();
            target2.Address = "2";
            target2.DisplayText = "0";
            series2.Values.Add(target2);
            entry.Items.Add(series2);
            DataSeries2 series3 = new DataSeries2();
            series3.Range = PathSegmentType.PathLine;
            LinkTarget target3 = new LinkTarget();
            target3.Address = "1";
            target3.DisplayText = "2";
            series3.Values.Add(target3);
            entry.Items.Add(series3);
            OptionalExtension extension = new OptionalExtension();
            entry.Items.Add(extension);
            model.Entries.Add(entry);
            return model;
        }
    }
}
