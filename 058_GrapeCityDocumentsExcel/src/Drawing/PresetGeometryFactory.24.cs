/*
 * Builds two shape geometries as ChartModel objects whose fields hold DrawingML-style geometry
 * strings rather than chart data. Items holds named constant inputs ("val N"), SecondaryItems
 * holds formulas over those inputs and the edge names, PlotDetails.TextStyles holds handle-like
 * entries pairing input names with bounds and a point, LegendDetails.LinkedStyles holds four named
 * points, TitleText holds an inner rectangle as four names, and Entries holds the paths. Path
 * steps sit in order in each SeriesEntry.Items list: DataSeries2 with PathMove or PathLine carries
 * one point as a LinkTarget (Address is x, DisplayText is y), CellTextStyle carries four arc
 * values, and OptionalExtension closes the path. Every point coordinate is a name rather than a
 * number, so nothing is resolved here, and each call returns a freshly built model that callers
 * may change without affecting later calls.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Xml.Serialization;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Builds a rectangle whose four corners are arcs of radius x1, plus a second open outline;
        /// the single input adj sets that radius as a share of the shorter side.
        /// </summary>
        ChartModel CreateRoundRectGeometry()
        {
            var right = new ChartModel();
            right.Items = new NameValueList();
            right.Items.Items = new List<NameValuePair>();
            var adjh = new NameValuePair();
            // adj defaults to the constant 16667 and the formulas below read it by name, so
            // renaming it means renaming every "adj" token, including the handle entry's
            // FontStyle.
            adjh.Name = "adj";
            adjh.Value = "val 16667";
            right.Items.Items.Add(adjh);
            right.SecondaryItems = new NameValueList();
            right.SecondaryItems.Items = new List<NameValuePair>();
            var gd = new NameValuePair();
            gd.Name = "a";
            // pin 0 adj 50000 clamps adj into 0..50000: an adj of 60000 gives a = 50000, a
            // negative adj gives 0, and the default 16667 passes through unchanged.
            gd.Value = "pin 0 adj 50000";
            right.SecondaryItems.Items.Add(gd);
            var x1 = new NameValuePair();
            x1.Name = "x1";
            // x1 = ss * a / 100000; with a shorter side of 1000 and the default a, x1 is
            // 1000*16667/100000, about 167. Because a is at most 50000, x1 never exceeds half the
            // shorter side. Each formula refers only to names defined above it (a, then x1, then
            // il), so this order keeps every reference backward.
            x1.Value = "*/ ss a 100000";
            right.SecondaryItems.Items.Add(x1);
            var x2 = new NameValuePair();
            x2.Name = "x2";
            // x2 and y2 mirror x1 from the right and bottom edges: in a box 1000 wide, x2 = 1000 -
            // 167 = 833.
            x2.Value = "+- r 0 x1";
            right.SecondaryItems.Items.Add(x2);
            var y2 = new NameValuePair();
            y2.Name = "y2";
            y2.Value = "+- b 0 x1";
            right.SecondaryItems.Items.Add(y2);
            var il = new NameValuePair();
            il.Name = "il";
            // il scales x1 by 29289/100000, so with x1 = 167 il is about 49; ir and ib then mirror
            // il from the right and bottom edges the way x2 and y2 mirror x1.
            il.Value = "*/ x1 29289 100000";
            right.SecondaryItems.Items.Add(il);
            var ir = new NameValuePair();
            ir.Name = "ir";
            ir.Value = "+- r 0 il";
            right.SecondaryItems.Items.Add(ir);
            var ib = new NameValuePair();
            ib.Name = "ib";
            ib.Value = "+- b 0 il";
            right.SecondaryItems.Items.Add(ib);
            right.PlotDetails = new StyleList();
            right.PlotDetails.TextStyles = new List<TextStyle>();
            right.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // One handle-like entry: FontStyle names the input adj, Alignment and Spacing hold the
            // same 0 and 50000 bounds the a formula clamps to, and Link places it at (l, x1), so
            // it slides down the left edge as adj grows.
            var av = new TextStyle();
            av.FontStyle = "adj";
            av.Alignment = "0";
            av.Spacing = "50000";
            av.Link = new LinkTarget();
            av.Link.Address = "l";
            av.Link.DisplayText = "x1";
            right.PlotDetails.TextStyles.Add(av);
            right.LegendDetails = new StyleSet();
            right.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // Four named points at the middles of the top, left, bottom and right edges (hc and vc
            // name the centre lines); each Name reuses one of the tokens the arc entries below use
            // as their third value.
            var path = new LinkedStyle();
            path.Name = "3cd4";
            path.Link = new LinkTarget();
            path.Link.Address = "hc";
            path.Link.DisplayText = "t";
            right.LegendDetails.LinkedStyles.Add(path);
            path = new LinkedStyle();
            path.Name = "cd2";
            path.Link = new LinkTarget();
            path.Link.Address = "l";
            path.Link.DisplayText = "vc";
            right.LegendDetails.LinkedStyles.Add(path);
            path = new LinkedStyle();
            path.Name = "cd4";
            path.Link = new LinkTarget();
            path.Link.Address = "hc";
            path.Link.DisplayText = "b";
            right.LegendDetails.LinkedStyles.Add(path);
            path = new LinkedStyle();
            path.Name = "0";
            path.Link = new LinkTarget();
            path.Link.Address = "r";
            path.Link.DisplayText = "vc";
            right.LegendDetails.LinkedStyles.Add(path);
            // Inner rectangle given as left, top, right, bottom names: il serves as both left and
            // top, with ir and ib for right and bottom, so it is inset by il on every side; with
            // il = 49 in a 1000 by 600 box it spans 49..951 across and 49..551 down.
            right.TitleText = new FontSettings();
            right.TitleText.Family = "il";
            right.TitleText.Size = "il";
            right.TitleText.Color = "ir";
            right.TitleText.Style = "ib";
            right.Entries = new List<SeriesEntry>();
            var pPath = new SeriesEntry();
            // First path: a closed outline with both flags set false, starting on the left edge at
            // height x1 and alternating corner arcs with straight sides; after the last arc,
            // OptionalExtension closes the path back to the start instead of a final line.
            pPath.IsVisible = false;
            pPath.IsLocked = false;
            pPath.Items = new List<CloneableBase>();
            var pathMove = new DataSeries2();
            pathMove.Range = PathSegmentType.PathMove;
            var pos = new LinkTarget();
            pos.Address = "l";
            pos.DisplayText = "x1";
            pathMove.Values.Add(pos);
            pPath.Items.Add(pathMove);
            // Arc entry: FontName and FontSize are both x1, so every corner uses radius x1 in both
            // directions; FontColor holds the start token and FontStyle the sweep, which stays cd4
            // for all four corners while the start steps through cd2, 3cd4, 0 and cd4.
            var arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "cd2";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            var pathLine = new DataSeries2();
            pathLine.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "x2";
            pos.DisplayText = "t";
            pathLine.Values.Add(pos);
            pPath.Items.Add(pathLine);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "3cd4";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            pathLine = new DataSeries2();
            pathLine.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "r";
            pos.DisplayText = "y2";
            pathLine.Values.Add(pos);
            pPath.Items.Add(pathLine);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "0";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            pathLine = new DataSeries2();
            pathLine.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "x1";
            pos.DisplayText = "b";
            pathLine.Values.Add(pos);
            pPath.Items.Add(pathLine);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "cd4";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            var close = new OptionalExtension();
            pPath.Items.Add(close);
            right.Entries.Add(pPath);

            pPath = new SeriesEntry();
            // Kind is parsed from the string "none"; the two-argument Enum.Parse matches
            // case-sensitively and throws ArgumentException if ColorModification has no such
            // member. This path is never closed and has two open strokes, each arc, line, arc: one
            // from (x1, b) with a line ending at (l, x1), one from (x2, t) with a line ending at
            // (r, y2).
            pPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            pPath.Items = new List<CloneableBase>();
            pathMove = new DataSeries2();
            pathMove.Range = PathSegmentType.PathMove;
            pos = new LinkTarget();
            pos.Address = "x1";
            pos.DisplayText = "b";
            pathMove.Values.Add(pos);
            pPath.Items.Add(pathMove);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "cd4";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            pathLine = new DataSeries2();
            pathLine.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "l";
            pos.DisplayText = "x1";
            pathLine.Values.Add(pos);
            pPath.Items.Add(pathLine);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "cd2";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            pathMove = new DataSeries2();
            pathMove.Range = PathSegmentType.PathMove;
            pos = new LinkTarget();
            pos.Address = "x2";
            pos.DisplayText = "t";
            pathMove.Values.Add(pos);
            pPath.Items.Add(pathMove);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "3cd4";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            pathLine = new DataSeries2();
            pathLine.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "r";
            pos.DisplayText = "y2";
            pathLine.Values.Add(pos);
            pPath.Items.Add(pathLine);
            arcTo = new CellTextStyle();
            arcTo.FontName = "x1";
            arcTo.FontSize = "x1";
            arcTo.FontColor = "0";
            arcTo.FontStyle = "cd4";
            pPath.Items.Add(arcTo);
            right.Entries.Add(pPath);
            return right;
        }
        /// <summary>
        /// Builds a closed box outline plus a separate straight segment whose two ends are set by
        /// four inputs as shares of the width and height.
        /// </summary>
        ChartModel CreateFourAdjustGeometry2()
        {
            var flowChartTerminal = new ChartModel();
            flowChartTerminal.Items = new NameValueList();
            flowChartTerminal.Items.Items = new List<NameValuePair>();
            var guide = new NameValuePair();
            // adj1 and adj3 feed the y formulas, adj2 and adj4 the x formulas, all in units of
            // 1/100000 of a side; negative values and values above 100000 are kept as they are,
            // since no pin formula clamps them.
            guide.Name = "adj1";
            guide.Value = "val 18750";
            flowChartTerminal.Items.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "adj2";
            guide.Value = "val -8333";
            flowChartTerminal.Items.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "adj3";
            guide.Value = "val 112500";
            flowChartTerminal.Items.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "adj4";
            guide.Value = "val -38333";
            flowChartTerminal.Items.Items.Add(guide);

            flowChartTerminal.SecondaryItems = new NameValueList();
            flowChartTerminal.SecondaryItems.Items = new List<NameValuePair>();
            guide = new NameValuePair();
            guide.Name = "y1";
            // Each formula is side * input / 100000: in a 300 by 200 box, y1 = 200*18750/100000 =
            // 37.5, x1 = 300*-8333/100000, about -25, y2 = 225 and x2 about -115, so with l and t
            // at 0 the default ends fall left of and below the box.
            guide.Value = "*/ h adj1 100000";
            flowChartTerminal.SecondaryItems.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "x1";
            guide.Value = "*/ w adj2 100000";
            flowChartTerminal.SecondaryItems.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "y2";
            guide.Value = "*/ h adj3 100000";
            flowChartTerminal.SecondaryItems.Items.Add(guide);
            guide = new NameValuePair();
            guide.Name = "x2";
            guide.Value = "*/ w adj4 100000";
            flowChartTerminal.SecondaryItems.Items.Add(guide);

            flowChartTerminal.PlotDetails = new StyleList();
            flowChartTerminal.PlotDetails.TextStyles = new List<TextStyle>();
            flowChartTerminal.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Two handle-like entries, one per end of the segment: FontFamily names the x input
            // and FontStyle the y input, all four bound fields hold minus or plus 2147483647
            // (int.MaxValue) so the inputs are in effect unbounded, and Link sits at that end's
            // point.
            var handle = new TextStyle();
            handle.FontFamily = "adj2";
            handle.FontSize = "-2147483647";
            handle.FontColor = "2147483647";
            handle.FontStyle = "adj1";
            handle.Alignment = "-2147483647";
            handle.Spacing = "2147483647";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x1";
            handle.Link.DisplayText = "y1";
            flowChartTerminal.PlotDetails.TextStyles.Add(handle);
            handle = new TextStyle();
            handle.FontFamily = "adj4";
            handle.FontSize = "-2147483647";
            handle.FontColor = "2147483647";
            handle.FontStyle = "adj3";
            handle.Alignment = "-2147483647";
            handle.Spacing = "2147483647";
            handle.Link = new LinkTarget();
            handle.Link.Address = "x2";
            handle.Link.DisplayText = "y2";
            flowChartTerminal.PlotDetails.TextStyles.Add(handle);

            flowChartTerminal.LegendDetails = new StyleSet();
            flowChartTerminal.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            // The same four mid-edge points as the rounded rectangle, listed in reverse order:
            // right, bottom, left, top.
            var cxn = new LinkedStyle();
            cxn.Name = "0";
            cxn.Link = new LinkTarget();
            cxn.Link.Address = "r";
            cxn.Link.DisplayText = "vc";
            flowChartTerminal.LegendDetails.LinkedStyles.Add(cxn);

            cxn = new LinkedStyle();
            cxn.Name = "cd4";
            cxn.Link = new LinkTarget();
            cxn.Link.Address = "hc";
            cxn.Link.DisplayText = "b";
            flowChartTerminal.LegendDetails.LinkedStyles.Add(cxn);

            cxn = new LinkedStyle();
            cxn.Name = "cd2";
            cxn.Link = new LinkTarget();
            cxn.Link.Address = "l";
            cxn.Link.DisplayText = "vc";
            flowChartTerminal.LegendDetails.LinkedStyles.Add(cxn);

            cxn = new LinkedStyle();
            cxn.Name = "3cd4";
            cxn.Link = new LinkTarget();
            cxn.Link.Address = "hc";
            cxn.Link.DisplayText = "t";
            flowChartTerminal.LegendDetails.LinkedStyles.Add(cxn);

            flowChartTerminal.TitleText = new FontSettings();
            // The inner rectangle here is the full box, l, t, r, b, with no inset.
            flowChartTerminal.TitleText.Family = "l";
            flowChartTerminal.TitleText.Size = "t";
            flowChartTerminal.TitleText.Color = "r";
            flowChartTerminal.TitleText.Style = "b";

            flowChartTerminal.Entries = new List<SeriesEntry>();

            // First path: the box outline, a move to the top-left corner, three lines through the
            // other corners, then OptionalExtension back to the start.
            var path = new SeriesEntry();
            path.IsVisible = false;
            path.IsLocked = false;
            path.Items = new List<CloneableBase>();
            var path_func = new DataSeries2();
            path_func.Range = PathSegmentType.PathMove;
            var pos = new LinkTarget();
            pos.Address = "l";
            pos.DisplayText = "t";
            path_func.Values.Add(pos);
            path.Items.Add(path_func);

            DataSeries2 lineTo = new DataSeries2();
            lineTo.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "r";
            pos.DisplayText = "t";
            lineTo.Values.Add(pos);
            path.Items.Add(lineTo);

            lineTo = new DataSeries2();
            lineTo.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "r";
            pos.DisplayText = "b";
            lineTo.Values.Add(pos);
            path.Items.Add(lineTo);

            lineTo = new DataSeries2();
            lineTo.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "l";
            pos.DisplayText = "b";
            lineTo.Values.Add(pos);
            path.Items.Add(lineTo);

            OptionalExtension close = new OptionalExtension();
            path.Items.Add(close);
            flowChartTerminal.Entries.Add(path);

            // Second path: one open straight segment from (x1, y1) to (x2, y2); Kind is parsed
            // from "none" as above, and IsVisible is not set here, so it keeps whatever default
            // SeriesEntry gives it.
            path = new SeriesEntry();
            path.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path.IsLocked = false;
            path.Items = new List<CloneableBase>();
            path_func = new DataSeries2();
            path_func.Range = PathSegmentType.PathMove;
            pos = new LinkTarget();
            pos.Address = "x1";
            pos.DisplayText = "y1";
            path_func.Values.Add(pos);
            path.Items.Add(path_func);

            lineTo = new DataSeries2();
            lineTo.Range = PathSegmentType.PathLine;
            pos = new LinkTarget();
            pos.Address = "x2";
            pos.DisplayText = "y2";
            lineTo.Values.Add(pos);
            path.Items.Add(lineTo);

            flowChartTerminal.Entries.Add(path);
            return flowChartTerminal;
        }
    }
}
