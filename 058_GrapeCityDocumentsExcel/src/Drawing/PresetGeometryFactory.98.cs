/*
 * Builds, as a fresh object graph, a parameterised seven-pointed star outline written in DrawingML
 * shape-guide formula syntax. Three default adjust values feed an ordered chain of computed
 * guides. Those guides yield seven outer points spread around the centre and seven inner points
 * whose distance from the centre scales with adj. One path visits outer and inner points
 * alternately. The other sections reuse the same guide names for an adj-driven point, seven
 * angle-tagged outer points and a pair of inner corner points, so renaming a guide means updating
 * every section that names it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {

        /// <summary>
        /// Takes no input and reads no instance state, so every call returns a separate, identical
        /// model that one caller can change without affecting another.
        /// </summary>
        private OOModels.ChartModel CreateShapeDefinition2()
        {
            return new OOModels.ChartModel()
            {
                Items = new OOModels.NameValueList()
                {
                    Items = new List<OOModels.NameValuePair>()
                    {
                        new OOModels.NameValuePair(){Name="adj",Value="val 34601"},
                        new OOModels.NameValuePair(){Name="hf",Value="val 102572"},
                        new OOModels.NameValuePair(){Name="vf",Value="val 105210"}
                    }
                },
                SecondaryItems = new OOModels.NameValueList()
                {
                    Items = new List<OOModels.NameValuePair>()
                    {
                        new OOModels.NameValuePair(){Name="a",Value="pin 0 adj 50000"},
                        new OOModels.NameValuePair(){Name="swd2",Value="*/ wd2 hf 100000"},
                        new OOModels.NameValuePair(){Name="shd2",Value="*/ hd2 vf 100000"},
                        new OOModels.NameValuePair(){Name="svc",Value="*/ vc vf 100000"},
                        new OOModels.NameValuePair(){Name="dx1",Value="*/ swd2 97493 100000"},
                        new OOModels.NameValuePair(){Name="dx2",Value="*/ swd2 78183 100000"},
                        new OOModels.NameValuePair(){Name="dx3",Value="*/ swd2 43388 100000"},
                        new OOModels.NameValuePair(){Name="dy1",Value="*/ shd2 62349 100000"},
                        new OOModels.NameValuePair(){Name="dy2",Value="*/ shd2 22252 100000"},
                        new OOModels.NameValuePair(){Name="dy3",Value="*/ shd2 90097 100000"},
                        new OOModels.NameValuePair(){Name="x1",Value="+- hc 0 dx1"},
                        new OOModels.NameValuePair(){Name="x2",Value="+- hc 0 dx2"},
                        new OOModels.NameValuePair(){Name="x3",Value="+- hc 0 dx3"},
                        new OOModels.NameValuePair(){Name="x4",Value="+- hc dx3 0"},
                        new OOModels.NameValuePair(){Name="x5",Value="+- hc dx2 0"},
                        new OOModels.NameValuePair(){Name="x6",Value="+- hc dx1 0"},
                        new OOModels.NameValuePair(){Name="y1",Value="+- svc 0 dy1"},
                        new OOModels.NameValuePair(){Name="y2",Value="+- svc dy2 0"},
                        new OOModels.NameValuePair(){Name="y3",Value="+- svc dy3 0"},
                        new OOModels.NameValuePair(){Name="iwd2",Value="*/ swd2 a 50000"},
                        new OOModels.NameValuePair(){Name="ihd2",Value="*/ shd2 a 50000"},
                        new OOModels.NameValuePair(){Name="sdx1",Value="*/ iwd2 97493 100000"},
                        new OOModels.NameValuePair(){Name="sdx2",Value="*/ iwd2 78183 100000"},
                        new OOModels.NameValuePair(){Name="sdx3",Value="*/ iwd2 43388 100000"},
                        new OOModels.NameValuePair(){Name="sx1",Value="+- hc 0 sdx1"},
                        new OOModels.NameValuePair(){Name="sx2",Value="+- hc 0 sdx2"},
                        new OOModels.NameValuePair(){Name="sx3",Value="+- hc 0 sdx3"},
                        new OOModels.NameValuePair(){Name="sx4",Value="+- hc sdx3 0"},
                        new OOModels.NameValuePair(){Name="sx5",Value="+- hc sdx2 0"},
                        new OOModels.NameValuePair(){Name="sx6",Value="+- hc sdx1 0"},
                        new OOModels.NameValuePair(){Name="sdy1",Value="*/ ihd2 90097 100000"},
                        new OOModels.NameValuePair(){Name="sdy2",Value="*/ ihd2 22252 100000"},
                        new OOModels.NameValuePair(){Name="sdy3",Value="*/ ihd2 62349 100000"},
                        new OOModels.NameValuePair(){Name="sy1",Value="+- svc 0 sdy1"},
                        new OOModels.NameValuePair(){Name="sy2",Value="+- svc 0 sdy2"},
                        new OOModels.NameValuePair(){Name="sy3",Value="+- svc sdy3 0"},
                        new OOModels.NameValuePair(){Name="sy4",Value="+- svc ihd2 0"},
                        new OOModels.NameValuePair(){Name="yAdj",Value="+- svc 0 ihd2"},
                    }
                },
                PlotDetails = new OOModels.StyleList()
                {
                    TextStyles = new List<OOModels.TextStyle>()
                    {
                        new OOModels.TextStyle()
                        {
                            // Pairs adj with the bounds 0 and 50000, the same bounds the pin in
                            // guide a applies, and with the point (hc, yAdj). yAdj is svc minus
                            // ihd2, and ihd2 grows with a. With the default adj 34601 the pin
                            // keeps a at 34601, so ihd2 is shd2*34601/50000, about 69% of shd2,
                            // and the point sits that far above svc. Values of adj outside
                            // 0..50000 are clamped by the pin before any inner guide uses them.
                            FontStyle="adj",Alignment="0",Spacing="50000",
                            Link=new OOModels.LinkTarget(){Address="hc",DisplayText="yAdj"}
                        }
                    },
                    ParagraphStyles = new List<OOModels.ParagraphStyle>()
                },
                LegendDetails = new OOModels.StyleSet()
                {
                    LinkedStyles = new List<OOModels.LinkedStyle>()
                    {
                        new OOModels.LinkedStyle(){Name="0", Link=new OOModels.LinkTarget(){Address="x5",DisplayText="y1"}},
                        new OOModels.LinkedStyle(){Name="0", Link=new OOModels.LinkTarget(){Address="x6",DisplayText="y2"}},
                        new OOModels.LinkedStyle(){Name="cd4", Link=new OOModels.LinkTarget(){Address="x4",DisplayText="y3"}},
                        new OOModels.LinkedStyle(){Name="cd4", Link=new OOModels.LinkTarget(){Address="x3",DisplayText="y3"}},
                        new OOModels.LinkedStyle(){Name="cd2", Link=new OOModels.LinkTarget(){Address="x1",DisplayText="y2"}},
                        new OOModels.LinkedStyle(){Name="cd2", Link=new OOModels.LinkTarget(){Address="x2",DisplayText="y1"}},
                        new OOModels.LinkedStyle(){Name="3cd4", Link=new OOModels.LinkTarget(){Address="hc",DisplayText="t"}},
                    }
                },
                TitleText = new OOModels.FontSettings()
                {
                    Family = "sx2",
                    Size = "sy1",
                    Color = "sx5",
                    Style = "sy3"
                },
                Entries = new List<OOModels.SeriesEntry>()
                {
                    new OOModels.SeriesEntry()
                    {
                        // Traces fourteen points in order, starting at an outer point and then
                        // alternating inner and outer. The outer ones are (x1,y2), (x2,y1),
                        // (hc,t), (x5,y1), (x6,y2), (x4,y3) and (x3,y3), the same seven points
                        // listed with angle names in LegendDetails. The inner ones use the sx/sy
                        // guides and the centre-line point (hc,sy4). Swapping two entries would
                        // cross the edges instead of producing a star. The list ends with an
                        // OptionalExtension item, not a line back to (x1,y2).
                        Items = new List<OOModels.CloneableBase>()
                        {
                            new OOModels.DataSeries2()
                            {
                                // The first point is a move, not a line, so no edge is drawn into
                                // (x1,y2). Every later entry draws a straight line from the
                                // previous point. Moving this entry elsewhere in the list would
                                // leave a stray segment from wherever the path began.
                                Range = OOModels.PathSegmentType.PathMove,
                                Values = {new OOModels.LinkTarget(){Address="x1",DisplayText="y2"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx1",DisplayText="sy2"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="x2",DisplayText="y1"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx3",DisplayText="sy1"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="hc",DisplayText="t"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx4",DisplayText="sy1"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="x5",DisplayText="y1"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx6",DisplayText="sy2"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="x6",DisplayText="y2"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx5",DisplayText="sy3"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="x4",DisplayText="y3"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="hc",DisplayText="sy4"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="x3",DisplayText="y3"}}
                            },
                            new OOModels.DataSeries2()
                            {
                                Range = OOModels.PathSegmentType.PathLine,
                                Values = {new OOModels.LinkTarget(){Address="sx2",DisplayText="sy3"}}
                            },
                            new OOModels.OptionalExtension()
                        }
                    }
                }
            };
        }
    }
}
