/*
 * Builds, on each call, a new in-memory description of a boxed shape with an extra line pointing
 * away from it, held as DrawingML-style geometry data. That data holds default adjust values,
 * guide formulas that scale those values by the shape's width and height, adjust handles,
 * connection sites, a text rectangle and drawing paths. The two methods differ mainly in how many
 * adjust values they carry, four or six, and so in whether the final path has one segment or two.
 * Later lists refer to names defined in earlier ones: guides read adjust names, and handles and
 * paths read guide names, so names must stay spelled alike across all lists. Nothing is shared
 * between calls, since each call returns a fresh object graph.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Four adjust values feed four guides, and each guide is a multiply-divide formula, so y1
        /// is h times adj1 over 100000. With h = 200 and w = 300, y1 = 200*18750/100000 = 37.5, x1
        /// = 300*-8333/100000 ≈ -25, y2 = 225 and x2 ≈ -115, so the far point lies below and to the
        /// left of the box. The first path outlines the box from (l,t) through (r,t) and (r,b) to
        /// (l,b). The second is a vertical line at x1 from top to bottom, and the third runs from
        /// (x1,y1) to (x2,y2). The last two parse "none" into Kind, which throws if the enum has no
        /// member of that exact name.
        /// </summary>
        OOModels.ChartModel CreateFourAdjustGeometry3() => new OOModels.ChartModel()
        {
            Items = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                        new OOModels.NameValuePair() {Name = @"adj1", Value = @"val 18750"},
                        new OOModels.NameValuePair() {Name = @"adj2", Value = @"val -8333"},
                        new OOModels.NameValuePair() {Name = @"adj3", Value = @"val 112500"},
                        new OOModels.NameValuePair() {Name = @"adj4", Value = @"val -38333"},
                }
            },
            SecondaryItems = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                        new OOModels.NameValuePair() {Name = @"y1", Value = @"*/ h adj1 100000"},
                        new OOModels.NameValuePair() {Name = @"x1", Value = @"*/ w adj2 100000"},
                        new OOModels.NameValuePair() {Name = @"y2", Value = @"*/ h adj3 100000"},
                        new OOModels.NameValuePair() {Name = @"x2", Value = @"*/ w adj4 100000"},
                }
            },
            PlotDetails = new OOModels.StyleList()
            {
                TextStyles = new List<OOModels.TextStyle>()
                {
                        new OOModels.TextStyle()
                        {
                            // Each text style pairs two adjust names with the point they move.
                            // FontFamily names the adjust behind the x guide, FontStyle names the
                            // one behind the y guide, and the link points at (x1,y1), the guides
                            // built from those same adjusts. The bounds -2147483647 and 2147483647
                            // span nearly the whole Int32 range, so the value is in effect
                            // unclamped, which fits defaults like -8333 and 112500 lying outside 0
                            // to 100000. Renaming an adjust here without changing the guides would
                            // break this pairing.
                            FontFamily = @"adj2",FontSize = @"-2147483647",FontColor = @"2147483647",FontStyle = @"adj1",Alignment = @"-2147483647",Spacing = @"2147483647",
                            Link = new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"y1",},
                        },
                        new OOModels.TextStyle()
                        {
                            FontFamily = @"adj4",FontSize = @"-2147483647",FontColor = @"2147483647",FontStyle = @"adj3",Alignment = @"-2147483647",Spacing = @"2147483647",
                            Link = new OOModels.LinkTarget() {Address = @"x2",DisplayText = @"y2",},
                        },
                },
                ParagraphStyles = new List<OOModels.ParagraphStyle>()
                {
                },
            },
            LegendDetails = new OOModels.StyleSet()
            {
                LinkedStyles = new List<OOModels.LinkedStyle>()
                {
                        new OOModels.LinkedStyle() {Name = @"0",Link = new OOModels.LinkTarget() {Address = @"r",DisplayText = @"vc",},},
                        new OOModels.LinkedStyle() {Name = @"cd4",Link = new OOModels.LinkTarget() {Address = @"hc",DisplayText = @"b",},},
                        new OOModels.LinkedStyle() {Name = @"cd2",Link = new OOModels.LinkTarget() {Address = @"l",DisplayText = @"vc",},},
                        new OOModels.LinkedStyle() {Name = @"3cd4",Link = new OOModels.LinkTarget() {Address = @"hc",DisplayText = @"t",},},
                }
            },
            TitleText = new OOModels.FontSettings()
            {
                Family = @"l",
                Size = @"t",
                Color = @"r",
                Style = @"b",
            },
            Entries = new List<OOModels.SeriesEntry>()
            {
                new OOModels.SeriesEntry() {IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"l",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"r",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"r",DisplayText = @"b",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"l",DisplayText = @"b",}, }, },
                    new OOModels.OptionalExtension(){ },
                },},
                new OOModels.SeriesEntry() {Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification),"none"),IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"b",}, }, },
                },},
                new OOModels.SeriesEntry() {Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification),"none"),IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"y1",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"x2",DisplayText = @"y2",}, }, },
                },},
            },
        };
        /// <summary>
        /// This method keeps the four-adjust layout and adds two adjust values, adj5 and adj6,
        /// which become guides y3 and x3 by the same h*adj/100000 and w*adj/100000 rule. Here adj3
        /// defaults to 18750 and adj4 to -16667 instead of 112500 and -38333, so (x2,y2) sits level
        /// with (x1,y1) and further left. With w = 300 and h = 200 this gives x1 ≈ -25, x2 ≈ -50,
        /// y1 = y2 = 37.5, then x3 ≈ -140 and y3 = 225. The third path therefore runs through three
        /// points as a two-segment line.
        /// </summary>
        OOModels.ChartModel CreateSixAdjustGeometry2() => new OOModels.ChartModel()
        {
            Items = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                        new OOModels.NameValuePair() {Name = @"adj1", Value = @"val 18750"},
                        new OOModels.NameValuePair() {Name = @"adj2", Value = @"val -8333"},
                        new OOModels.NameValuePair() {Name = @"adj3", Value = @"val 18750"},
                        new OOModels.NameValuePair() {Name = @"adj4", Value = @"val -16667"},
                        new OOModels.NameValuePair() {Name = @"adj5", Value = @"val 112500"},
                        new OOModels.NameValuePair() {Name = @"adj6", Value = @"val -46667"},
                }
            },
            SecondaryItems = new OOModels.NameValueList()
            {
                Items = new List<OOModels.NameValuePair>()
                {
                        new OOModels.NameValuePair() {Name = @"y1", Value = @"*/ h adj1 100000"},
                        new OOModels.NameValuePair() {Name = @"x1", Value = @"*/ w adj2 100000"},
                        new OOModels.NameValuePair() {Name = @"y2", Value = @"*/ h adj3 100000"},
                        new OOModels.NameValuePair() {Name = @"x2", Value = @"*/ w adj4 100000"},
                        new OOModels.NameValuePair() {Name = @"y3", Value = @"*/ h adj5 100000"},
                        new OOModels.NameValuePair() {Name = @"x3", Value = @"*/ w adj6 100000"},
                }
            },
            PlotDetails = new OOModels.StyleList()
            {
                TextStyles = new List<OOModels.TextStyle>()
                {
                        new OOModels.TextStyle()
                        {
                            // The three handle entries follow the same pairing rule, one per
                            // point: adj2/adj1 move (x1,y1), adj4/adj3 move (x2,y2) and adj6/adj5
                            // move (x3,y3). The connection sites, the text rectangle, the box
                            // outline and the vertical line at x1 repeat the four-adjust version
                            // unchanged, so a change to any of these must be made in both methods
                            // to keep the two shapes alike.
                            FontFamily = @"adj2",FontSize = @"-2147483647",FontColor = @"2147483647",FontStyle = @"adj1",Alignment = @"-2147483647",Spacing = @"2147483647",
                            Link = new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"y1",},
                        },
                        new OOModels.TextStyle()
                        {
                            FontFamily = @"adj4",FontSize = @"-2147483647",FontColor = @"2147483647",FontStyle = @"adj3",Alignment = @"-2147483647",Spacing = @"2147483647",
                            Link = new OOModels.LinkTarget() {Address = @"x2",DisplayText = @"y2",},
                        },
                        new OOModels.TextStyle()
                        {
                            FontFamily = @"adj6",FontSize = @"-2147483647",FontColor = @"2147483647",FontStyle = @"adj5",Alignment = @"-2147483647",Spacing = @"2147483647",
                            Link = new OOModels.LinkTarget() {Address = @"x3",DisplayText = @"y3",},
                        },
                },
                ParagraphStyles = new List<OOModels.ParagraphStyle>()
                {
                },
            },
            LegendDetails = new OOModels.StyleSet()
            {
                LinkedStyles = new List<OOModels.LinkedStyle>()
                {
                        new OOModels.LinkedStyle() {Name = @"0",Link = new OOModels.LinkTarget() {Address = @"r",DisplayText = @"vc",},},
                        new OOModels.LinkedStyle() {Name = @"cd4",Link = new OOModels.LinkTarget() {Address = @"hc",DisplayText = @"b",},},
                        new OOModels.LinkedStyle() {Name = @"cd2",Link = new OOModels.LinkTarget() {Address = @"l",DisplayText = @"vc",},},
                        new OOModels.LinkedStyle() {Name = @"3cd4",Link = new OOModels.LinkTarget() {Address = @"hc",DisplayText = @"t",},},
                }
            },
            TitleText = new OOModels.FontSettings()
            {
                Family = @"l",
                Size = @"t",
                Color = @"r",
                Style = @"b",
            },
            Entries = new List<OOModels.SeriesEntry>()
            {
                new OOModels.SeriesEntry() {IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"l",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"r",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"r",DisplayText = @"b",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"l",DisplayText = @"b",}, }, },
                    new OOModels.OptionalExtension(){ },
                },},
                new OOModels.SeriesEntry() {Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification),"none"),IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"t",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"b",}, }, },
                },},
                new OOModels.SeriesEntry() {Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification),"none"),IsLocked = false,Items = new List<OOModels.CloneableBase>()
                {
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathMove,Values = { new OOModels.LinkTarget() {Address = @"x1",DisplayText = @"y1",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"x2",DisplayText = @"y2",}, }, },
                    new OOModels.DataSeries2() {Range = OOModels.PathSegmentType.PathLine,Values = { new OOModels.LinkTarget() {Address = @"x3",DisplayText = @"y3",}, }, },
                },},
            },
        };
    }
}
