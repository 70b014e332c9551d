/*
 * Builds a new ChartModel on each call that describes one shape geometry as strings in the
 * DrawingML shape-guide formula syntax, and returns it. Two adjust values feed a chain of named
 * guide formulas. PlotDetails, LegendDetails, TitleText and most path points in Entries refer to
 * those guides only by name, so they take numbers only once the names are resolved against a width
 * and height. The method reads and writes no fields of the partial class, so calls share no state
 * and need no order.
 */
using System;
using System.Collections.Generic;
using M = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Fills the model in this order: the adjust values, then the guides that read them, then
        /// the sections that name guides, then five SeriesEntry objects appended to Entries. Only
        /// the order inside each list is carried into the returned data.
        /// </summary>
        private M.ChartModel CreateGeometry3()
        {
            M.ChartModel model = new M.ChartModel();
            // Items holds the adjust values adj1 and adj2 as "val" strings. The guide formulas and
            // the PlotDetails entry read them by these exact names, so renaming one here means
            // renaming every string that mentions it.
            model.Items = new M.NameValueList
            {
                Items = new List<M.NameValuePair>
                {
                    new M.NameValuePair
                    {
                        // dxPos and dyPos divide by 100000. So adj1 = -20833 shifts xPos from hc
                        // by about -0.208 of the width, and adj2 = 62500 shifts yPos from vc by
                        // 0.625 of the height.
                        Name = "adj1",
                        Value = "val -20833"
                    },
                    new M.NameValuePair
                    {
                        Name = "adj2",
                        Value = "val 62500"
                    }
                }
            };
            model.SecondaryItems = new M.NameValueList
            {
                Items = new List<M.NameValuePair>
                {
                    new M.NameValuePair
                    {
                        // Trace with w = h = 21600, so ss = 21600 and hc, vc, wd2 and hd2 are all
                        // 10800. Then dxPos ≈ -4500 and dyPos = 13500, so (xPos, yPos) ≈ (6300,
                        // 24300). ht and wt scale the direction of (dxPos, dyPos) by the half
                        // sizes, and g2 and g3 turn it into an offset onto the ellipse inscribed
                        // in the box, giving (g4, g5) ≈ (7385, 21046). g6 and g7 form the vector
                        // from (xPos, yPos) to that ellipse point, and g8 is its length, about
                        // 3430.
                        Name = "dxPos",
                        Value = "*/ w adj1 100000"
                    },
                    new M.NameValuePair
                    {
                        Name = "dyPos",
                        Value = "*/ h adj2 100000"
                    },
                    new M.NameValuePair
                    {
                        Name = "xPos",
                        Value = "+- hc dxPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "yPos",
                        Value = "+- vc dyPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "ht",
                        Value = "cat2 hd2 dxPos dyPos"
                    },
                    new M.NameValuePair
                    {
                        Name = "wt",
                        Value = "sat2 wd2 dxPos dyPos"
                    },
                    new M.NameValuePair
                    {
                        Name = "g2",
                        Value = "cat2 wd2 ht wt"
                    },
                    new M.NameValuePair
                    {
                        Name = "g3",
                        Value = "sat2 hd2 ht wt"
                    },
                    new M.NameValuePair
                    {
                        Name = "g4",
                        Value = "+- hc g2 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g5",
                        Value = "+- vc g3 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g6",
                        Value = "+- g4 0 xPos"
                    },
                    new M.NameValuePair
                    {
                        Name = "g7",
                        Value = "+- g5 0 yPos"
                    },
                    new M.NameValuePair
                    {
                        Name = "g8",
                        Value = "mod g6 g7 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g9",
                        Value = "*/ ss 6600 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g10",
                        Value = "+- g8 0 g9"
                    },
                    new M.NameValuePair
                    {
                        Name = "g11",
                        Value = "*/ g10 1 3"
                    },
                    new M.NameValuePair
                    {
                        Name = "g12",
                        Value = "*/ ss 1800 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g13",
                        Value = "+- g11 g12 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g14",
                        Value = "*/ g13 g6 g8"
                    },
                    new M.NameValuePair
                    {
                        Name = "g15",
                        Value = "*/ g13 g7 g8"
                    },
                    new M.NameValuePair
                    {
                        Name = "g16",
                        Value = "+- g14 xPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g17",
                        Value = "+- g15 yPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g18",
                        Value = "*/ ss 4800 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g19",
                        Value = "*/ g11 2 1"
                    },
                    new M.NameValuePair
                    {
                        Name = "g20",
                        Value = "+- g18 g19 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g21",
                        Value = "*/ g20 g6 g8"
                    },
                    new M.NameValuePair
                    {
                        Name = "g22",
                        Value = "*/ g20 g7 g8"
                    },
                    new M.NameValuePair
                    {
                        Name = "g23",
                        Value = "+- g21 xPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g24",
                        Value = "+- g22 yPos 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "g25",
                        Value = "*/ ss 1200 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g26",
                        Value = "*/ ss 600 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "x23",
                        Value = "+- xPos g26 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "x24",
                        Value = "+- g16 g25 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "x25",
                        Value = "+- g23 g12 0"
                    },
                    new M.NameValuePair
                    {
                        Name = "il",
                        Value = "*/ w 2977 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "it",
                        Value = "*/ h 3262 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "ir",
                        Value = "*/ w 17087 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "ib",
                        Value = "*/ h 17337 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g27",
                        Value = "*/ w 67 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g28",
                        Value = "*/ h 21577 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g29",
                        Value = "*/ w 21582 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "g30",
                        Value = "*/ h 1235 21600"
                    },
                    new M.NameValuePair
                    {
                        Name = "pang",
                        Value = "at2 dxPos dyPos"
                    }
                }
            };
            // PlotDetails holds one TextStyle whose fields carry names rather than font data.
            // FontFamily and FontStyle name adj1 and adj2, and the Link points at (xPos, yPos),
            // the point those two adjust values move through dxPos and dyPos.
            model.PlotDetails = new M.StyleList
            {
                TextStyles = new List<M.TextStyle>
                {
                    new M.TextStyle
                    {
                        // FontSize and Alignment are -2147483647, and FontColor and Spacing are
                        // 2147483647, which equals int.MaxValue. The two values are negatives of
                        // each other at the edge of the 32-bit signed range, and they are stored
                        // here only as strings.
                        FontFamily = "adj1",
                        FontSize = "-2147483647",
                        FontColor = "2147483647",
                        FontStyle = "adj2",
                        Alignment = "-2147483647",
                        Spacing = "2147483647",
                        Link = new M.LinkTarget
                        {
                            Address = "xPos",
                            DisplayText = "yPos"
                        }
                    }
                },
                ParagraphStyles = new List<M.ParagraphStyle>()
            };
            // LegendDetails lists five LinkedStyle entries, each a name plus an
            // Address/DisplayText pair of guide names. The first four pair hc or vc with a guide
            // that is a fixed fraction of w or h. The last repeats (xPos, yPos) under the name
            // pang, which is also the guide holding the angle of (dxPos, dyPos).
            model.LegendDetails = new M.StyleSet
            {
                LinkedStyles = new List<M.LinkedStyle>
                {
                    new M.LinkedStyle
                    {
                        // g27 = w·67/21600 and g28 = h·21577/21600, so with w = h = 21600 they are
                        // 67 and 21577. g29 and g30 follow the same pattern, and none of the four
                        // depends on adj1 or adj2.
                        Name = "cd2",
                        Link = new M.LinkTarget
                        {
                            Address = "g27",
                            DisplayText = "vc"
                        }
                    },
                    new M.LinkedStyle
                    {
                        Name = "cd4",
                        Link = new M.LinkTarget
                        {
                            Address = "hc",
                            DisplayText = "g28"
                        }
                    },
                    new M.LinkedStyle
                    {
                        Name = "0",
                        Link = new M.LinkTarget
                        {
                            Address = "g29",
                            DisplayText = "vc"
                        }
                    },
                    new M.LinkedStyle
                    {
                        Name = "3cd4",
                        Link = new M.LinkTarget
                        {
                            Address = "hc",
                            DisplayText = "g30"
                        }
                    },
                    new M.LinkedStyle
                    {
                        Name = "pang",
                        Link = new M.LinkTarget
                        {
                            Address = "xPos",
                            DisplayText = "yPos"
                        }
                    }
                }
            };
            // TitleText names four guides, each a fixed fraction of w or h. Because 2977 < 17087
            // and 3262 < 17337, il < ir and it < ib for any positive width and height. For
            // example, w = h = 21600 gives il = 2977, it = 3262, ir = 17087 and ib = 17337.
            model.TitleText = new M.FontSettings
            {
                Family = "il",
                Size = "it",
                Color = "ir",
                Style = "ib"
            };
            // Entries starts empty and gets the five SeriesEntry objects in build order, and the
            // caller receives them in that order.
            model.Entries = new List<M.SeriesEntry>();
            // The first entry sets Offset and Length to 43200. Its ordered Items list holds one
            // PathMove point, then eleven CellTextStyle items, then an OptionalExtension.
            M.SeriesEntry item = new M.SeriesEntry
            {
                Offset = 43200L,
                Length = 43200L,
                Items = new List<M.CloneableBase>()
            };
            // Every DataSeries2 in this method uses PathMove for Range, and its point is the
            // single LinkTarget added to Values.
            M.DataSeries2 series = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            // Unlike entries two to four, this point uses numeric literals rather than guide
            // names, so it does not move with adj1 or adj2.
            M.LinkTarget target = new M.LinkTarget
            {
                Address = "3900",
                DisplayText = "14370"
            };
            // Values is never assigned in this method, so this Add relies on DataSeries2 already
            // holding a list.
            series.Values.Add(target);
            item.Items.Add(series);
            // Each CellTextStyle carries four numeric strings in FontName, FontSize, FontColor and
            // FontStyle. FontName/FontSize pairs recur: 6753 with 9190 appears here and again in
            // the last two styles of entry five.
            M.CellTextStyle textStyle = new M.CellTextStyle();
            textStyle.FontName = "6753";
            textStyle.FontSize = "9190";
            textStyle.FontColor = "-11429249";
            textStyle.FontStyle = "7426832";
            item.Items.Add(textStyle);
            M.CellTextStyle textStyle2 = new M.CellTextStyle();
            textStyle2.FontName = "5333";
            textStyle2.FontSize = "7267";
            textStyle2.FontColor = "-8646143";
            textStyle2.FontStyle = "5396714";
            item.Items.Add(textStyle2);
            M.CellTextStyle textStyle3 = new M.CellTextStyle();
            textStyle3.FontName = "4365";
            textStyle3.FontSize = "5945";
            textStyle3.FontColor = "-8748475";
            textStyle3.FontStyle = "5983381";
            item.Items.Add(textStyle3);
            M.CellTextStyle textStyle4 = new M.CellTextStyle();
            textStyle4.FontName = "4857";
            textStyle4.FontSize = "6595";
            textStyle4.FontColor = "-7859164";
            textStyle4.FontStyle = "7034504";
            item.Items.Add(textStyle4);
            M.CellTextStyle textStyle5 = new M.CellTextStyle();
            textStyle5.FontName = "5333";
            textStyle5.FontSize = "7273";
            textStyle5.FontColor = "-4722533";
            textStyle5.FontStyle = "6541615";
            item.Items.Add(textStyle5);
            M.CellTextStyle textStyle6 = new M.CellTextStyle();
            textStyle6.FontName = "6775";
            textStyle6.FontSize = "9220";
            textStyle6.FontColor = "-2776035";
            textStyle6.FontStyle = "7816140";
            item.Items.Add(textStyle6);
            M.CellTextStyle textStyle7 = new M.CellTextStyle();
            textStyle7.FontName = "5785";
            textStyle7.FontSize = "7867";
            textStyle7.FontColor = "37501";
            textStyle7.FontStyle = "6842000";
            item.Items.Add(textStyle7);
            M.CellTextStyle textStyle8 = new M.CellTextStyle();
            textStyle8.FontName = "6752";
            textStyle8.FontSize = "9215";
            textStyle8.FontColor = "1347096";
            textStyle8.FontStyle = "6910353";
            item.Items.Add(textStyle8);
            M.CellTextStyle textStyle9 = new M.CellTextStyle();
            textStyle9.FontName = "7720";
            textStyle9.FontSize = "10543";
            textStyle9.FontColor = "3974558";
            textStyle9.FontStyle = "4542661";
            item.Items.Add(textStyle9);
            M.CellTextStyle textStyle10 = new M.CellTextStyle();
            textStyle10.FontName = "4360";
            textStyle10.FontSize = "5918";
            textStyle10.FontColor = "-16496525";
            textStyle10.FontStyle = "8804134";
            item.Items.Add(textStyle10);
            M.CellTextStyle textStyle11 = new M.CellTextStyle();
            textStyle11.FontName = "4345";
            textStyle11.FontSize = "5945";
            textStyle11.FontColor = "-14809710";
            textStyle11.FontStyle = "9151131";
            item.Items.Add(textStyle11);
            // Each of the first four entries ends with an empty OptionalExtension after its style
            // items, while entry five adds none.
            M.OptionalExtension extension = new M.OptionalExtension();
            item.Items.Add(extension);
            model.Entries.Add(item);
            // Entries two to four each hold one guide-named PathMove point, one CellTextStyle and
            // an OptionalExtension. They set neither Offset nor Length, so both keep whatever
            // SeriesEntry starts with.
            M.SeriesEntry item2 = new M.SeriesEntry
            {
                Items = new List<M.CloneableBase>()
            };
            M.DataSeries2 series2 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            // x23 is xPos + g26, where g26 = ss·600/21600. This puts the point g26 further along x
            // than (xPos, yPos), using the same g26 the next style names twice. In the 21600
            // trace, g26 = 600 and the point is about (6900, 24300).
            M.LinkTarget target2 = new M.LinkTarget
            {
                Address = "x23",
                DisplayText = "yPos"
            };
            series2.Values.Add(target2);
            item2.Items.Add(series2);
            // FontName and FontSize both name g26, and FontColor and FontStyle are the literals 0
            // and 21600000. Entries three and four repeat this shape with g25 and g12 in place of
            // g26.
            M.CellTextStyle textStyle12 = new M.CellTextStyle();
            textStyle12.FontName = "g26";
            textStyle12.FontSize = "g26";
            textStyle12.FontColor = "0";
            textStyle12.FontStyle = "21600000";
            item2.Items.Add(textStyle12);
            M.OptionalExtension extension2 = new M.OptionalExtension();
            item2.Items.Add(extension2);
            model.Entries.Add(item2);
            M.SeriesEntry item3 = new M.SeriesEntry
            {
                Items = new List<M.CloneableBase>()
            };
            M.DataSeries2 series3 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            // g16 and g17 move a distance g13 from (xPos, yPos) along the unit vector (g6/g8,
            // g7/g8), where g13 = (g8 − g9)/3 + g12, g9 = ss·6600/21600 and g12 = ss·1800/21600.
            // In the trace g13 ≈ (3430 − 6600)/3 + 1800 ≈ 743, so (g16, g17) ≈ (6535, 23595), and
            // x24 adds g25 = 1200. g14 and g15 divide by g8, which is zero only when (xPos, yPos)
            // equals (g4, g5).
            M.LinkTarget target3 = new M.LinkTarget
            {
                Address = "x24",
                DisplayText = "g17"
            };
            series3.Values.Add(target3);
            item3.Items.Add(series3);
            M.CellTextStyle textStyle13 = new M.CellTextStyle();
            textStyle13.FontName = "g25";
            textStyle13.FontSize = "g25";
            textStyle13.FontColor = "0";
            textStyle13.FontStyle = "21600000";
            item3.Items.Add(textStyle13);
            M.OptionalExtension extension3 = new M.OptionalExtension();
            item3.Items.Add(extension3);
            model.Entries.Add(item3);
            M.SeriesEntry item4 = new M.SeriesEntry
            {
                Items = new List<M.CloneableBase>()
            };
            M.DataSeries2 series4 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            // g23 and g24 use the same unit vector with distance g20 = ss·4800/21600 + 2·g11. In
            // the trace g20 ≈ 4800 − 2113 ≈ 2687, giving (g23, g24) ≈ (7150, 21751). x25 then adds
            // g12, the guide this entry's style names twice.
            M.LinkTarget target4 = new M.LinkTarget
            {
                Address = "x25",
                DisplayText = "g24"
            };
            series4.Values.Add(target4);
            item4.Items.Add(series4);
            // g12 is the same ss·1800/21600 that went into g13 and x25.
            M.CellTextStyle textStyle14 = new M.CellTextStyle();
            textStyle14.FontName = "g12";
            textStyle14.FontSize = "g12";
            textStyle14.FontColor = "0";
            textStyle14.FontStyle = "21600000";
            item4.Items.Add(textStyle14);
            M.OptionalExtension extension4 = new M.OptionalExtension();
            item4.Items.Add(extension4);
            model.Entries.Add(item4);
            // The fifth entry reuses 43200 for Offset and Length and sets Kind with Enum.Parse on
            // "none". Enum.Parse matches member names case-sensitively and throws
            // ArgumentException if ColorModification has no member of that name. Renaming that
            // member would therefore break this method at run time, not at compile time.
            M.SeriesEntry item5 = new M.SeriesEntry
            {
                Offset = 43200L,
                Length = 43200L,
                Kind = (M.ColorModification)Enum.Parse(typeof(M.ColorModification), "none"),
                IsLocked = false,
                Items = new List<M.CloneableBase>()
            };
            // From here Items alternates a PathMove point and one CellTextStyle, giving eleven
            // pairs from series5 to series15. Like the first entry's point, each point is a pair
            // of literals rather than guide names.
            M.DataSeries2 series5 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target5 = new M.LinkTarget
            {
                Address = "4693",
                DisplayText = "26177"
            };
            series5.Values.Add(target5);
            item5.Items.Add(series5);
            // This style reuses the 4345/5945 pair of the first entry's eleventh style, with
            // different FontColor and FontStyle values. Each later style in this entry likewise
            // repeats a FontName/FontSize pair from the first entry.
            M.CellTextStyle textStyle15 = new M.CellTextStyle();
            textStyle15.FontName = "4345";
            textStyle15.FontSize = "5945";
            textStyle15.FontColor = "5204520";
            textStyle15.FontStyle = "1585770";
            item5.Items.Add(textStyle15);
            M.DataSeries2 series6 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target6 = new M.LinkTarget
            {
                Address = "6928",
                DisplayText = "34899"
            };
            series6.Values.Add(target6);
            item5.Items.Add(series6);
            // Each pair gets its own DataSeries2 and LinkTarget, and the next style follows its
            // point directly in Items.
            M.CellTextStyle textStyle16 = new M.CellTextStyle();
            textStyle16.FontName = "4360";
            textStyle16.FontSize = "5918";
            textStyle16.FontColor = "4416628";
            textStyle16.FontStyle = "686848";
            item5.Items.Add(textStyle16);
            M.DataSeries2 series7 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target7 = new M.LinkTarget
            {
                Address = "16478",
                DisplayText = "39090"
            };
            series7.Values.Add(target7);
            item5.Items.Add(series7);
            M.CellTextStyle textStyle17 = new M.CellTextStyle();
            textStyle17.FontName = "6752";
            textStyle17.FontSize = "9215";
            textStyle17.FontColor = "8257449";
            textStyle17.FontStyle = "844866";
            item5.Items.Add(textStyle17);
            M.DataSeries2 series8 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target8 = new M.LinkTarget
            {
                Address = "28827",
                DisplayText = "34751"
            };
            series8.Values.Add(target8);
            item5.Items.Add(series8);
            M.CellTextStyle textStyle18 = new M.CellTextStyle();
            textStyle18.FontName = "6752";
            textStyle18.FontSize = "9215";
            textStyle18.FontColor = "387196";
            textStyle18.FontStyle = "959901";
            item5.Items.Add(textStyle18);
            M.DataSeries2 series9 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target9 = new M.LinkTarget
            {
                Address = "34129",
                DisplayText = "22954"
            };
            series9.Values.Add(target9);
            item5.Items.Add(series9);
            M.CellTextStyle textStyle19 = new M.CellTextStyle();
            textStyle19.FontName = "5785";
            textStyle19.FontSize = "7867";
            textStyle19.FontColor = "-4217541";
            textStyle19.FontStyle = "4255042";
            item5.Items.Add(textStyle19);
            M.DataSeries2 series10 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target10 = new M.LinkTarget
            {
                Address = "41798",
                DisplayText = "15354"
            };
            series10.Values.Add(target10);
            item5.Items.Add(series10);
            M.CellTextStyle textStyle20 = new M.CellTextStyle();
            textStyle20.FontName = "5333";
            textStyle20.FontSize = "7273";
            textStyle20.FontColor = "1819082";
            textStyle20.FontStyle = "1665090";
            item5.Items.Add(textStyle20);
            M.DataSeries2 series11 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target11 = new M.LinkTarget
            {
                Address = "38324",
                DisplayText = "5426"
            };
            series11.Values.Add(target11);
            item5.Items.Add(series11);
            M.CellTextStyle textStyle21 = new M.CellTextStyle();
            textStyle21.FontName = "4857";
            textStyle21.FontSize = "6595";
            textStyle21.FontColor = "-824660";
            textStyle21.FontStyle = "891534";
            item5.Items.Add(textStyle21);
            M.DataSeries2 series12 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target12 = new M.LinkTarget
            {
                Address = "29078",
                DisplayText = "3952"
            };
            series12.Values.Add(target12);
            item5.Items.Add(series12);
            M.CellTextStyle textStyle22 = new M.CellTextStyle();
            textStyle22.FontName = "4857";
            textStyle22.FontSize = "6595";
            textStyle22.FontColor = "-8950887";
            textStyle22.FontStyle = "1091722";
            item5.Items.Add(textStyle22);
            M.DataSeries2 series13 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target13 = new M.LinkTarget
            {
                Address = "22141",
                DisplayText = "4720"
            };
            series13.Values.Add(target13);
            item5.Items.Add(series13);
            M.CellTextStyle textStyle23 = new M.CellTextStyle();
            textStyle23.FontName = "4365";
            textStyle23.FontSize = "5945";
            textStyle23.FontColor = "-9809656";
            textStyle23.FontStyle = "1061181";
            item5.Items.Add(textStyle23);
            M.DataSeries2 series14 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target14 = new M.LinkTarget
            {
                Address = "14000",
                DisplayText = "5192"
            };
            series14.Values.Add(target14);
            item5.Items.Add(series14);
            M.CellTextStyle textStyle24 = new M.CellTextStyle();
            textStyle24.FontName = "6753";
            textStyle24.FontSize = "9190";
            textStyle24.FontColor = "-4002417";
            textStyle24.FontStyle = "739161";
            item5.Items.Add(textStyle24);
            M.DataSeries2 series15 = new M.DataSeries2
            {
                Range = M.PathSegmentType.PathMove
            };
            M.LinkTarget target15 = new M.LinkTarget
            {
                Address = "4127",
                DisplayText = "15789"
            };
            series15.Values.Add(target15);
            item5.Items.Add(series15);
            M.CellTextStyle textStyle25 = new M.CellTextStyle();
            textStyle25.FontName = "6753";
            textStyle25.FontSize = "9190";
            textStyle25.FontColor = "9459261";
            textStyle25.FontStyle = "711490";
            item5.Items.Add(textStyle25);
            // Entry five is appended last, after the three guide-based entries, so Entries ends
            // with five items.
            model.Entries.Add(item5);
            // The model is not stored by this method, so each call returns an independent graph
            // that the caller may change freely.
            return model;
        }
    }
}
