/*
 * Builds a shape geometry description as a ChartModel whose parts hold only strings: three adjust
 * values, a chain of guide formulas in DrawingML shape-guide syntax, handle entries,
 * angle-and-point pairs, four rectangle guide names and one drawing path. Nothing is evaluated
 * here, and later parts refer to adjust and guide names only by string. A renamed guide must
 * therefore be renamed everywhere it appears. Each call returns a new model and shares no state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        private ChartModel BuildRoundedCalloutGeometry()
        {
            ChartModel geometry = new ChartModel();

            // All three adjust values default to 25000, so every pin below passes its value
            // through unchanged.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>
            {
                new NameValuePair { Name = "adj1", Value = "val 25000" },
                new NameValuePair { Name = "adj2", Value = "val 25000" },
                new NameValuePair { Name = "adj3", Value = "val 25000" },
            };

            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>
            {
                new NameValuePair { Name = "a2", Value = "pin 0 adj2 50000" },
                new NameValuePair { Name = "maxAdj1", Value = "*/ a2 2 1" },
                new NameValuePair { Name = "a1", Value = "pin 0 adj1 maxAdj1" },
                new NameValuePair { Name = "maxAdj3", Value = "+- 100000 0 maxAdj1" },
                new NameValuePair { Name = "a3", Value = "pin 0 adj3 maxAdj3" },
                new NameValuePair { Name = "x1", Value = "*/ ss a3 100000" },
                new NameValuePair { Name = "dx2", Value = "*/ ss a2 50000" },
                new NameValuePair { Name = "x2", Value = "+- r 0 dx2" },
                new NameValuePair { Name = "y2", Value = "+- b 0 dx2" },
                new NameValuePair { Name = "dx4", Value = "*/ ss a2 100000" },
                new NameValuePair { Name = "x4", Value = "+- r 0 dx4" },
                new NameValuePair { Name = "y4", Value = "+- b 0 dx4" },
                new NameValuePair { Name = "dx3", Value = "*/ ss a1 200000" },
                new NameValuePair { Name = "x3", Value = "+- x4 0 dx3" },
                new NameValuePair { Name = "x5", Value = "+- x4 dx3 0" },
                new NameValuePair { Name = "y3", Value = "+- y4 0 dx3" },
                new NameValuePair { Name = "y5", Value = "+- y4 dx3 0" },
                new NameValuePair { Name = "il", Value = "*/ dx3 x1 dx4" },
                new NameValuePair { Name = "cx1", Value = "+/ x1 x5 2" },
                new NameValuePair { Name = "cy1", Value = "+/ x1 y5 2" },
            };

            // Each entry pairs an adjust name with a lower bound, an upper bound and a position
            // given as two guide names. The bounds match the pins above: adj1 runs from 0 to
            // maxAdj1, adj2 from 0 to 50000, and adj3 from 0 to maxAdj3.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>
            {
                new TextStyle
                {
                    FontStyle = "adj1",
                    Alignment = "0",
                    Spacing = "maxAdj1",
                    Link = new LinkTarget { Address = "x3", DisplayText = "y3" },
                },
                new TextStyle
                {
                    FontFamily = "adj2",
                    FontSize = "0",
                    FontColor = "50000",
                    Link = new LinkTarget { Address = "x2", DisplayText = "t" },
                },
                new TextStyle
                {
                    FontStyle = "adj3",
                    Alignment = "0",
                    Spacing = "maxAdj3",
                    Link = new LinkTarget { Address = "x3", DisplayText = "x1" },
                },
            };
            // Set to an empty list rather than left unset, so there are no paragraph entries.
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();

            // Each entry holds an angle constant name followed by a point given as two guide
            // names. Names may repeat, as 3cd4, cd2, cd4 and 0 each do here.
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>
            {
                new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "x4", DisplayText = "t" } },
                new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "x2", DisplayText = "x1" } },
                new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "x1", DisplayText = "y2" } },
                new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "y4" } },
                new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "x1", DisplayText = "b" } },
                new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "cx1", DisplayText = "y5" } },
                new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "x5", DisplayText = "cy1" } },
                new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "x1" } },
            };

            // These four guide names are stored as they stand and are resolved against the guide
            // list above.
            geometry.TitleText = new FontSettings
            {
                Family = "il",
                Size = "y3",
                Color = "x4",
                Style = "y5",
            };

            geometry.Entries = new List<SeriesEntry>();
            // The collection initializers on Values call Add on the collection each DataSeries2
            // already holds, so Values must be non-null after construction.
            SeriesEntry path = new SeriesEntry();
            // The first segment moves to (l, y4) and every later segment draws a line to a point
            // named by two guides. Reordering these segments changes the outline that is drawn,
            // which runs from (l, y4) to (x1, b).
            path.Items = new List<CloneableBase>
            {
                new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "y4" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y2" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y3" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "y3" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x3", DisplayText = "x1" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "x1" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x4", DisplayText = "t" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "x1" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x5", DisplayText = "x1" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x5", DisplayText = "y5" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y5" } } },
                new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "b" } } },
                new OptionalExtension(),
            };
            // The model has a single path entry, added only after all of its segments are filled
            // in.
            geometry.Entries.Add(path);
            return geometry;
        }
    }
}
