/*
 * Builds one preset shape definition as a ChartModel whose general-purpose properties carry guide
 * formulas, connection sites, a text box and drawing paths. Guides are computed from the built-in
 * ss, hc and vc values, and each guide refers only to built-in values or to guides listed above
 * it. The paths then name those guides as coordinates, so the order of SecondaryItems matters. The
 * result is a rectangular frame around an inner six-sided outline with three strokes fanning out
 * to its right.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a fresh model on each call, assembled entirely from literal strings; the only
        /// step that can throw is Enum.Parse on the two kind names.
        /// </summary>
        private ChartModel CreateGeometry12()
        {
            var geometry = new ChartModel();

            geometry.SecondaryItems = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair { Name = "dx2", Value = "*/ ss 3 8" },
                    new NameValuePair { Name = "g9", Value = "+- vc 0 dx2" },
                    new NameValuePair { Name = "g10", Value = "+- vc dx2 0" },
                    new NameValuePair { Name = "g11", Value = "+- hc 0 dx2" },
                    new NameValuePair { Name = "g12", Value = "+- hc dx2 0" },
                    new NameValuePair { Name = "g13", Value = "*/ ss 3 4" },
                    new NameValuePair { Name = "g14", Value = "*/ g13 1 8" },
                    new NameValuePair { Name = "g15", Value = "*/ g13 5 16" },
                    new NameValuePair { Name = "g16", Value = "*/ g13 5 8" },
                    new NameValuePair { Name = "g17", Value = "*/ g13 11 16" },
                    new NameValuePair { Name = "g18", Value = "*/ g13 3 4" },
                    new NameValuePair { Name = "g19", Value = "*/ g13 7 8" },
                    new NameValuePair { Name = "g20", Value = "+- g9 g14 0" },
                    new NameValuePair { Name = "g21", Value = "+- g9 g15 0" },
                    new NameValuePair { Name = "g22", Value = "+- g9 g17 0" },
                    new NameValuePair { Name = "g23", Value = "+- g9 g19 0" },
                    new NameValuePair { Name = "g24", Value = "+- g11 g15 0" },
                    new NameValuePair { Name = "g25", Value = "+- g11 g16 0" },
                    new NameValuePair { Name = "g26", Value = "+- g11 g18 0" }
                }
            };

            // Four connection sites, one per edge midpoint, named by angle: 0 at right centre, cd4
            // at bottom centre, cd2 at left centre and 3cd4 at top centre. In every LinkTarget
            // here, Address holds the x guide and DisplayText holds the y guide.
            geometry.LegendDetails = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle>
                {
                    new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } },
                    new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } },
                    new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } },
                    new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } }
                }
            };

            // The text area spans the whole box, from l,t to r,b.
            geometry.TitleText = new FontSettings { Family = "l", Size = "t", Color = "r", Style = "b" };

            // Four paths are emitted in order. The second holds only the inner outline and has a
            // darken kind, giving a shaded fill with no stroke. The third, with kind none, redraws
            // that outline in reverse point order. It then adds three open strokes, each started
            // by its own PathMove. With the sample numbers these run (1100,575)-(1400,350),
            // (1100,800)-(1400,800) and (1100,1025)-(1400,1250). The fourth repeats the outer
            // rectangle with kind none and leaves IsVisible and IsLocked at their defaults.
            geometry.Entries = new List<SeriesEntry>
            {
                new SeriesEntry
                {
                    // This first path is hidden and holds two subpaths, each followed by an
                    // OptionalExtension item: the outer rectangle and the inner outline. With the
                    // sample numbers, the inner outline runs (200,575), (200,1025), (575,1025),
                    // (950,1400), (950,200), (575,575). That is a box on the left widening into a
                    // trapezoid on the right. The second and third paths reuse these same six
                    // points, so changing a guide reshapes all three consistently.
                    IsVisible = false,
                    IsLocked = false,
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "t" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "b" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "b" } } },
                        new OptionalExtension(),
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g11", DisplayText = "g21" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g11", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g10" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g9" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g21" } } },
                        new OptionalExtension()
                    }
                },
                new SeriesEntry
                {
                    IsVisible = false,
                    Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken"),
                    IsLocked = false,
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g11", DisplayText = "g21" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g11", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g10" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g9" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g21" } } },
                        new OptionalExtension()
                    }
                },
                new SeriesEntry
                {
                    Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none"),
                    IsLocked = false,
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g11", DisplayText = "g21" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g21" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g9" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g25", DisplayText = "g10" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g24", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g11", DisplayText = "g22" } } },
                        new OptionalExtension(),
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g26", DisplayText = "g21" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g12", DisplayText = "g20" } } },
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g26", DisplayText = "vc" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g12", DisplayText = "vc" } } },
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "g26", DisplayText = "g22" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "g12", DisplayText = "g23" } } }
                    }
                },
                new SeriesEntry
                {
                    Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none"),
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "t" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "b" } } },
                        new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "b" } } },
                        new OptionalExtension()
                    }
                }
            };

            // The geometry has no shared state with other calls, so a caller can modify the
            // returned model freely.
            return geometry;
        }
    }
}
