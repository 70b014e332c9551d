/*
 * Builds two shape definitions as object graphs whose string fields hold DrawingML guide formulas
 * and guide names instead of numbers, so sizes resolve later against the shape's actual bounds.
 * Each method returns a fresh ChartModel holding named guides, connection points, an inner box and
 * path entries of move, line and arc steps, each entry ending in an OptionalExtension. Nothing is
 * shared between the methods or between calls. Guides refer only to built-ins such as w, h, l, t,
 * r, b, ss, hc and vc, or to guides listed earlier in the same list, so list order matters.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Produces a shape with no adjustable values: four separate sub-paths, one per corner,
        /// each joining a short straight stub to a quarter arc whose radius scales with the shape's
        /// diagonal.
        /// </summary>
        private ChartModel CreateBasicGeometry2()
        {
            // md is the diagonal, since "mod w h 0" is sqrt(w²+h²+0); dx is md/20; y1 and x1 sit
            // dx in from the bottom and right edges. For w=300, h=400: md=500, dx=25, so with
            // l=t=0, y1=375 and x1=275. The twelve connection points sit along the edges at those
            // offsets, facing cd2 (180°, left), 3cd4 (270°, top), cd4 (90°, bottom) and 0 (right).
            // The inner box spans from dx,dx to x1,y1.
            return new ChartModel { SecondaryItems = new NameValueList { Items = new List<NameValuePair> { new NameValuePair { Name = "md", Value = "mod w h 0" }, new NameValuePair { Name = "dx", Value = "*/ 1 md 20" }, new NameValuePair { Name = "y1", Value = "+- 0 b dx" }, new NameValuePair { Name = "x1", Value = "+- 0 r dx" } } }, LegendDetails = new StyleSet { LinkedStyles = new List<LinkedStyle> { new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "t" } }, new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "dx" } }, new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "y1" } }, new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "b" } }, new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "dx", DisplayText = "t" } }, new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "x1", DisplayText = "t" } }, new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "dx", DisplayText = "b" } }, new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "x1", DisplayText = "b" } }, new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "t" } }, new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "dx" } }, new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "y1" } }, new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "b" } } } }, TitleText = new FontSettings { Family = "dx", Size = "dx", Color = "x1", Style = "y1" }, Entries = new List<SeriesEntry> { new SeriesEntry
            {
                // Each arc step's four fields read as two radii (dx, dx), a start angle and a
                // sweep. Every sweep is cd4, a quarter turn, so each corner bends through 90°. An
                // arc continues from the current pen point, so reordering the arc against its move
                // or line changes where the curve lands.
                Items = new List<CloneableBase>
                {
                    new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "t" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "dx", DisplayText = "t" } } }, new CellTextStyle { FontName = "dx", FontSize = "dx", FontColor = "0", FontStyle = "cd4" }, new OptionalExtension()
                }
            }, new SeriesEntry { Items = new List<CloneableBase> { new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "y1" } } }, new CellTextStyle { FontName = "dx", FontSize = "dx", FontColor = "3cd4", FontStyle = "cd4" }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "b" } } }, new OptionalExtension() } }, new SeriesEntry { Items = new List<CloneableBase> { new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "r", DisplayText = "t" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "dx" } } }, new CellTextStyle { FontName = "dx", FontSize = "dx", FontColor = "cd4", FontStyle = "cd4" }, new OptionalExtension() } }, new SeriesEntry { Items = new List<CloneableBase> { new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "x1", DisplayText = "b" } } }, new CellTextStyle { FontName = "dx", FontSize = "dx", FontColor = "cd2", FontStyle = "cd4" }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "b" } } }, new OptionalExtension() } } } };
        }
        /// <summary>
        /// Produces a cross outline whose arm inset is set by one adjustable value, with one drag
        /// handle and a text box that picks its inset from the aspect ratio.
        /// </summary>
        private ChartModel CreateAdjustableGeometry3()
        {
            // adj defaults to 25000 and pin clamps it to 0..50000, so x1 = ss*a/100000 is at most
            // half the shorter side. For w=200, h=100 and l=t=0: ss=100, x1=25, x2=175, y2=75.
            // d=w-h=100 is positive, so ?: picks il=l, ir=r, it=x1, ib=y2. A square or taller
            // shape gets x1, x2, t, b instead. The handle binds adj to 0..50000 at (x1,t). The
            // twelve points trace the cross clockwise from (l,x1), with x1 serving as both an x
            // and a y inset.
            return new ChartModel
            {
                Items = new NameValueList { Items = new List<NameValuePair> { new NameValuePair { Name = "adj", Value = "val 25000" } } },
                SecondaryItems = new NameValueList { Items = new List<NameValuePair> { new NameValuePair { Name = "a", Value = "pin 0 adj 50000" }, new NameValuePair { Name = "x1", Value = "*/ ss a 100000" }, new NameValuePair { Name = "x2", Value = "+- r 0 x1" }, new NameValuePair { Name = "y2", Value = "+- b 0 x1" }, new NameValuePair { Name = "d", Value = "+- w 0 h" }, new NameValuePair { Name = "il", Value = "?: d l x1" }, new NameValuePair { Name = "ir", Value = "?: d r x2" }, new NameValuePair { Name = "it", Value = "?: d x1 t" }, new NameValuePair { Name = "ib", Value = "?: d y2 b" } } },
                PlotDetails = new StyleList { TextStyles = new List<TextStyle> { new TextStyle { FontFamily = "adj", FontSize = "0", FontColor = "50000", Link = new LinkTarget { Address = "x1", DisplayText = "t" } } }, ParagraphStyles = new List<ParagraphStyle>() },
                LegendDetails = new StyleSet { LinkedStyles = new List<LinkedStyle>() { new LinkedStyle { Name = "3cd4", Link = new LinkTarget { Address = "hc", DisplayText = "t" } }, new LinkedStyle { Name = "cd2", Link = new LinkTarget { Address = "l", DisplayText = "vc" } }, new LinkedStyle { Name = "cd4", Link = new LinkTarget { Address = "hc", DisplayText = "b" } }, new LinkedStyle { Name = "0", Link = new LinkTarget { Address = "r", DisplayText = "vc" } } } },
                TitleText = new FontSettings { Family = "il", Size = "it", Color = "ir", Style = "ib" },
                Entries = new List<SeriesEntry> { new SeriesEntry { Items = new List<CloneableBase> { new DataSeries2 { Range = PathSegmentType.PathMove, Values = { new LinkTarget { Address = "l", DisplayText = "x1" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "x1" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "t" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "t" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "x1" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "x1" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "r", DisplayText = "y2" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "y2" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x2", DisplayText = "b" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "b" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "x1", DisplayText = "y2" } } }, new DataSeries2 { Range = PathSegmentType.PathLine, Values = { new LinkTarget { Address = "l", DisplayText = "y2" } } }, new OptionalExtension() } } }
            };
        }
    }
}
