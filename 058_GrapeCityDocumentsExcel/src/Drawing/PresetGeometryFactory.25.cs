/*
 * Builds two shape definitions, each a rectangle with an attached leader line, as ChartModel
 * objects whose geometry is kept as strings rather than computed here. Each method fills the same
 * sections in order: adjust defaults, guide formulas that turn the adjusts into x and y
 * coordinates, entries tying adjust pairs to guide points, four edge points and a text box, and
 * finally two paths. The guide names made in the formula section are what the later sections point
 * at, so the sections stay linked only through matching name strings. The two methods differ in
 * using three or four adjust pairs, guides, handle entries and leader points, and in some default
 * values.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        
        /// <summary>
        /// Returns a new model on every call, so a caller can change it without touching any other
        /// shape; six adjusts form three x/y pairs that drive a three-point leader line.
        /// </summary>
        private ChartModel CreateSixAdjustShape()
        {
            ChartModel shape = new ChartModel();

            // Adjust defaults are stored as "val n" strings; odd-numbered adjusts feed y guides
            // and even-numbered ones feed x guides, as the formulas below show.
            shape.Items = new NameValueList();
            shape.Items.Items = new List<NameValuePair>();
            shape.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 18750" });
            // A negative default scales the width by a negative fraction, so the matching x guide
            // lands left of the box; adj5 at 112500 likewise puts y3 beyond the full height.
            shape.Items.Items.Add(new NameValuePair { Name = "adj2", Value = "val -8333" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj3", Value = "val 18750" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj4", Value = "val -16667" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj5", Value = "val 112500" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj6", Value = "val -46667" });

            // Each formula names an adjust from the list above, so renaming an adjust there
            // without updating these strings breaks the link.
            shape.SecondaryItems = new NameValueList();
            shape.SecondaryItems.Items = new List<NameValuePair>();
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y1", Value = "*/ h adj1 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x1", Value = "*/ w adj2 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y2", Value = "*/ h adj3 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x2", Value = "*/ w adj4 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y3", Value = "*/ h adj5 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x3", Value = "*/ w adj6 100000" });

            // ParagraphStyles is created empty; only TextStyles receives entries.
            shape.PlotDetails = new StyleList();
            shape.PlotDetails.TextStyles = new List<TextStyle>();
            shape.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Each entry describes one adjust pair: FontFamily names the x adjust and FontStyle
            // the y adjust, FontSize and FontColor hold the low and high values paired with x,
            // Alignment and Spacing those paired with y, and Link places the entry at the matching
            // guide point.
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj2",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj1",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x1", DisplayText = "y1" }
            });
            // Second pair, adj4 for x and adj3 for y, sits at (x2, y2).
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj4",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj3",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x2", DisplayText = "y2" }
            });
            // Third pair sits at the last leader point (x3, y3).
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj6",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj5",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x3", DisplayText = "y3" }
            });

            // The four linked styles are named 0, cd4, cd2 and 3cd4 and placed at right-middle,
            // bottom-center, left-middle and top-center using the built-in names l, t, r, b, hc
            // and vc, stepping round the box in quarter turns.
            shape.LegendDetails = new StyleSet();
            shape.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } });

            // The text box spans the whole box from left/top to right/bottom, so leader points
            // outside it do not shrink the text area.
            shape.TitleText = new FontSettings();
            shape.TitleText.Family = "l";
            shape.TitleText.Size = "t";
            shape.TitleText.Color = "r";
            shape.TitleText.Style = "b";

            // Two paths are added in drawing order: the rectangle first, then the leader line.
            shape.Entries = new List<SeriesEntry>();

            // The rectangle path has IsVisible false; it moves to the top-left corner, draws three
            // sides and ends with an OptionalExtension entry that has no settings.
            SeriesEntry outline = new SeriesEntry();
            outline.IsVisible = false;
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "t" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "b" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "b" } } });
            outline.Items.Add(new OptionalExtension());
            shape.Entries.Add(outline);

            // The leader path gets no extension entry, so it stays an open run of segments from
            // (x1, y1) through (x2, y2) to (x3, y3).
            SeriesEntry pointer = new SeriesEntry();
            // Enum.Parse is case-sensitive here, so ColorModification must have a member spelled
            // exactly "none"; otherwise this throws ArgumentException on every call.
            pointer.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            pointer.IsLocked = false;
            pointer.Items = new List<CloneableBase>();
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "x1", DisplayText = "y1" } } });
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "y2" } } });
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "y3" } } });
            shape.Entries.Add(pointer);

            return shape;
        }
        
        /// <summary>
        /// Same layout as the six-adjust builder, extended with a fourth adjust pair, guide pair,
        /// handle entry and leader point, so the leader line bends twice before it reaches (x4,
        /// y4).
        /// </summary>
        private ChartModel CreateEightAdjustShape()
        {
            ChartModel shape = new ChartModel();

            shape.Items = new NameValueList();
            shape.Items.Items = new List<NameValuePair>();
            shape.Items.Items.Add(new NameValuePair { Name = "adj1", Value = "val 18750" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj2", Value = "val -8333" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj3", Value = "val 18750" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj4", Value = "val -16667" });
            // Defaults differ from the six-adjust shape from adj5 on: adj5 at 100000 puts y3
            // exactly at the full height, and adj6 at -16667 gives x3 the same left offset as x2.
            shape.Items.Items.Add(new NameValuePair { Name = "adj5", Value = "val 100000" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj6", Value = "val -16667" });
            // adj7 at 112963 sends y4 just past the height: with h = 200, y4 = 200 * 112963 /
            // 100000, about 225.9.
            shape.Items.Items.Add(new NameValuePair { Name = "adj7", Value = "val 112963" });
            shape.Items.Items.Add(new NameValuePair { Name = "adj8", Value = "val -8333" });

            shape.SecondaryItems = new NameValueList();
            shape.SecondaryItems.Items = new List<NameValuePair>();
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y1", Value = "*/ h adj1 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x1", Value = "*/ w adj2 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y2", Value = "*/ h adj3 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x2", Value = "*/ w adj4 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y3", Value = "*/ h adj5 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x3", Value = "*/ w adj6 100000" });
            // The fourth guide pair follows the same pattern; the handle entry and leader point
            // below depend on the names y4 and x4.
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "y4", Value = "*/ h adj7 100000" });
            shape.SecondaryItems.Items.Add(new NameValuePair { Name = "x4", Value = "*/ w adj8 100000" });

            shape.PlotDetails = new StyleList();
            shape.PlotDetails.TextStyles = new List<TextStyle>();
            shape.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj2",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj1",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x1", DisplayText = "y1" }
            });
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj4",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj3",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x2", DisplayText = "y2" }
            });
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj6",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj5",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x3", DisplayText = "y3" }
            });
            // The fourth entry pairs adj8 for x with adj7 for y, keeping the odd-y, even-x pattern
            // of the others.
            shape.PlotDetails.TextStyles.Add(new TextStyle
            {
                FontFamily = "adj8",
                FontSize = "-2147483647",
                FontColor = "2147483647",
                FontStyle = "adj7",
                Alignment = "-2147483647",
                Spacing = "2147483647",
                Link = new LinkTarget { Address = "x4", DisplayText = "y4" }
            });

            // The edge points and text box match the six-adjust shape value for value, but they
            // are separate copies, so a change to one method is not shared with the other.
            shape.LegendDetails = new StyleSet();
            shape.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } });
            shape.LegendDetails.LinkedStyles.Add(new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } });

            shape.TitleText = new FontSettings();
            shape.TitleText.Family = "l";
            shape.TitleText.Size = "t";
            shape.TitleText.Color = "r";
            shape.TitleText.Style = "b";

            shape.Entries = new List<SeriesEntry>();

            // The rectangle path is built the same way as in the six-adjust shape, including the
            // trailing OptionalExtension entry.
            SeriesEntry outline = new SeriesEntry();
            outline.IsVisible = false;
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "t" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "b" } } });
            outline.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "b" } } });
            outline.Items.Add(new OptionalExtension());
            shape.Entries.Add(outline);

            SeriesEntry pointer = new SeriesEntry();
            pointer.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            pointer.IsLocked = false;
            pointer.Items = new List<CloneableBase>();
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "x1", DisplayText = "y1" } } });
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "y2" } } });
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "y3" } } });
            // This fourth segment is the only path difference from the six-adjust shape.
            pointer.Items.Add(new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x4", DisplayText = "y4" } } });
            shape.Entries.Add(pointer);

            return shape;
        }
    }
}
