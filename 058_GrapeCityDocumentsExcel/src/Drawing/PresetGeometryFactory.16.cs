/*
 * Builds the formula-driven description of an arc outline as plain string lists, using the
 * shape-guide notation of DrawingML preset geometry, where 21600000 is a full turn. Two adjustable
 * angles feed a chain of guide formulas. Those formulas produce the arc's end points, its sweep
 * and a bounding box clipped to the quadrants the arc crosses. Handles, linked points, a
 * four-guide box and a path refer back to these guide names, and all of it is packed into one
 * ChartModel.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Each call creates new lists, so callers can change the result without touching later
        /// calls' output.
        /// </summary>
        private ChartModel BuildArcGeometry3()
        {
            // Default angles: a start of 16200000 and an end of 0 give a quarter-turn arc from the
            // top clockwise to the right.
            var adjLst = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair {Name = "adj1", Value = "val 16200000"},
                    new NameValuePair {Name = "adj2", Value = "val 0"}
                }
            };

            // Each guide names only earlier guides or built-ins such as wd2, hd2, hc, vc, cd2 and
            // cd4, so moving a line above the guides it uses would leave a reference undefined.
            // With the defaults, sw11 = 0 - 16200000 is not positive, so swAng takes sw12 =
            // 5400000. Then sw0 = 5400000 and da1 = 0, so ir falls back to max(x1, x2). The ib, il
            // and it chains work the same way against the 90°, 180° and 270° marks.
            var gdLst = new NameValueList
            {
                Items = new List<NameValuePair>
                {
                    new NameValuePair {Name = "stAng", Value = "pin 0 adj1 21599999"},
                    new NameValuePair {Name = "enAng", Value = "pin 0 adj2 21599999"},
                    new NameValuePair {Name = "sw11", Value = "+- enAng 0 stAng"},
                    new NameValuePair {Name = "sw12", Value = "+- sw11 21600000 0"},
                    new NameValuePair {Name = "swAng", Value = "?: sw11 sw11 sw12"},
                    new NameValuePair {Name = "wt1", Value = "sin wd2 stAng"},
                    new NameValuePair {Name = "ht1", Value = "cos hd2 stAng"},
                    new NameValuePair {Name = "dx1", Value = "cat2 wd2 ht1 wt1"},
                    new NameValuePair {Name = "dy1", Value = "sat2 hd2 ht1 wt1"},
                    new NameValuePair {Name = "wt2", Value = "sin wd2 enAng"},
                    new NameValuePair {Name = "ht2", Value = "cos hd2 enAng"},
                    new NameValuePair {Name = "dx2", Value = "cat2 wd2 ht2 wt2"},
                    new NameValuePair {Name = "dy2", Value = "sat2 hd2 ht2 wt2"},
                    new NameValuePair {Name = "x1", Value = "+- hc dx1 0"},
                    new NameValuePair {Name = "y1", Value = "+- vc dy1 0"},
                    new NameValuePair {Name = "x2", Value = "+- hc dx2 0"},
                    new NameValuePair {Name = "y2", Value = "+- vc dy2 0"},
                    new NameValuePair {Name = "sw0", Value = "+- 21600000 0 stAng"},
                    new NameValuePair {Name = "da1", Value = "+- swAng 0 sw0"},
                    new NameValuePair {Name = "g1", Value = "max x1 x2"},
                    new NameValuePair {Name = "ir", Value = "?: da1 r g1"},
                    new NameValuePair {Name = "sw1", Value = "+- cd4 0 stAng"},
                    new NameValuePair {Name = "sw2", Value = "+- 27000000 0 stAng"},
                    new NameValuePair {Name = "sw3", Value = "?: sw1 sw1 sw2"},
                    new NameValuePair {Name = "da2", Value = "+- swAng 0 sw3"},
                    new NameValuePair {Name = "g5", Value = "max y1 y2"},
                    new NameValuePair {Name = "ib", Value = "?: da2 b g5"},
                    new NameValuePair {Name = "sw4", Value = "+- cd2 0 stAng"},
                    new NameValuePair {Name = "sw5", Value = "+- 32400000 0 stAng"},
                    new NameValuePair {Name = "sw6", Value = "?: sw4 sw4 sw5"},
                    new NameValuePair {Name = "da3", Value = "+- swAng 0 sw6"},
                    new NameValuePair {Name = "g9", Value = "min x1 x2"},
                    new NameValuePair {Name = "il", Value = "?: da3 l g9"},
                    new NameValuePair {Name = "sw7", Value = "+- 3cd4 0 stAng"},
                    new NameValuePair {Name = "sw8", Value = "+- 37800000 0 stAng"},
                    new NameValuePair {Name = "sw9", Value = "?: sw7 sw7 sw8"},
                    new NameValuePair {Name = "da4", Value = "+- swAng 0 sw9"},
                    new NameValuePair {Name = "g13", Value = "min y1 y2"},
                    new NameValuePair {Name = "it", Value = "?: da4 t g13"},
                    new NameValuePair {Name = "cang1", Value = "+- stAng 0 cd4"},
                    new NameValuePair {Name = "cang2", Value = "+- enAng cd4 0"},
                    new NameValuePair {Name = "cang3", Value = "+/ cang1 cang2 2"}
                }
            };

            // Two entries tie adj1 and adj2 to the points (x1,y1) and (x2,y2), one for each end of
            // the arc.
            var handleList = new StyleList
            {
                TextStyles = new List<TextStyle>(),
                ParagraphStyles = new List<ParagraphStyle>
                {
                    new ParagraphStyle
                    {
                        // The bounds 0 and 21599999 match the pin limits on stAng and enAng, so a
                        // dragged value stays within one turn.
                        FontStyle = "adj1",
                        Alignment = "0",
                        Spacing = "21599999",
                        Link = new LinkTarget { Address = "x1", DisplayText = "y1" }
                    },
                    new ParagraphStyle
                    {
                        FontStyle = "adj2",
                        Alignment = "0",
                        Spacing = "21599999",
                        Link = new LinkTarget { Address = "x2", DisplayText = "y2" }
                    }
                }
            };

            // Three named angles are paired with points: the start, the middle (cang3, the average
            // of cang1 and cang2) and the end, each offset by cd4 from its angle.
            var guideList = new StyleSet
            {
                LinkedStyles = new List<LinkedStyle>
                {
                    new LinkedStyle { Name = "cang1", Link = new LinkTarget { Address = "x1", DisplayText = "y1" } },
                    new LinkedStyle { Name = "cang3", Link = new LinkTarget { Address = "hc", DisplayText = "vc" } },
                    new LinkedStyle { Name = "cang2", Link = new LinkTarget { Address = "x2", DisplayText = "y2" } }
                }
            };

            // These four guide names come from the quadrant checks above, giving left, top, right
            // and bottom edges that hug the drawn arc.
            var cnxList = new FontSettings
            {
                Family = "il",
                Size = "it",
                Color = "ir",
                Style = "ib"
            };

            // A single subpath: it moves to the start point, then passes the two radii with the
            // start and sweep angles.
            var pathList = new List<SeriesEntry>
            {
                new SeriesEntry
                {
                    // Enum.Parse is case-sensitive here and throws if ColorModification has no
                    // member named "none".
                    Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none"),
                    Items = new List<CloneableBase>
                    {
                        new DataSeries2
                        {
                            // Starting at (x1,y1) makes the following radius/angle entry begin on
                            // the arc's computed start point.
                            Range = PathSegmentType.PathMove,
                            Values = { new LinkTarget { Address = "x1", DisplayText = "y1" } }
                        },
                        new CellTextStyle
                        {
                            FontName = "wd2",
                            FontSize = "hd2",
                            FontColor = "stAng",
                            FontStyle = "swAng"
                        }
                    }
                }
            };

            // The six parts are stored by reference in the returned model.
            return new ChartModel
            {
                Items = adjLst,
                SecondaryItems = gdLst,
                PlotDetails = handleList,
                LegendDetails = guideList,
                TitleText = cnxList,
                Entries = pathList
            };
        }
    }
}
