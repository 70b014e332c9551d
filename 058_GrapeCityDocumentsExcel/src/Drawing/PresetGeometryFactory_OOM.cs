/*
 * Builds one preset shape definition in the DrawingML geometry form and returns it. The parts are
 * one adjust value, a chain of guide formulas, one adjust handle, four connection sites, a text
 * rectangle, and three paths made of move, line, arc and close commands. BuildShapeDefinition
 * allocates a new ChartModel and fills these parts in that order. It reads and writes no fields,
 * so each call yields an independent object graph. Every coordinate is a guide name or a number
 * stored as a string, and nothing is evaluated here, so the meaning lies entirely in the formulas
 * and names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Takes no input and has no branches, so every call builds the same model. The only calls
        /// that can fail are the two Enum.Parse calls further down. They throw if ColorModification
        /// has no member spelled exactly "darkenLess" or "none".
        /// </summary>
        private ChartModel BuildShapeDefinition()
        {
            // Each list below is allocated and assigned before its first Add. The order of the
            // blocks in this method is therefore also the order of the entries in each list.
            var model = new ChartModel();

            // adjust values
            model.Items = new NameValueList();
            // A single adjust value named adj. Guide a and the handle entry both refer to it by
            // that name, so renaming it means changing all three places together.
            model.Items.Items = new List<NameValuePair>();
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "adj";
                // Uses the literal formula form "val n". The default 12500 lies inside the
                // 0..25000 range that guide a pins to, so it passes through unchanged.
                guide.Value = "val 12500";
                model.Items.Items.Add(guide);
            }

            // guides
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "a";
                // Clamps adj to 0..25000. A stored adj of 40000 acts as 25000, a negative one acts
                // as 0, and the default 12500 stays 12500.
                guide.Value = "pin 0 adj 25000";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "ch";
                // ch is ss*a/100000. Worked example for a 1600 by 800 shape with the default
                // adjust: ss = 800, so ch = 800*12500/100000 = 100.
                guide.Value = "*/ ss a 100000";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "ch2";
                // ch2 is half of ch and ch4 a quarter, 50 and 25 in the 1600 by 800 example. Most
                // arcs below use one of these two as both radii.
                guide.Value = "*/ ch 1 2";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "ch4";
                guide.Value = "*/ ch 1 4";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y3";
                // Offsets measured down from the top edge. y3 = ch + ch2 = 150 and y4 = ch + ch =
                // 200 in the example.
                guide.Value = "+- ch ch2 0";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y4";
                guide.Value = "+- ch ch 0";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y6";
                // y6 and y7 mirror ch and ch2 up from the bottom edge b. In the example they are
                // 800 - 100 = 700 and 800 - 50 = 750.
                guide.Value = "+- b 0 ch";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y7";
                guide.Value = "+- b 0 ch2";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "y5";
                // y5 reads y6, so it has to stay after the y6 entry even though its name sorts
                // earlier. In the example it is 700 - 50 = 650.
                guide.Value = "+- y6 0 ch2";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x3";
                // x3 and x4 mirror ch and ch2 in from the right edge r. In the example they are
                // 1600 - 100 = 1500 and 1600 - 50 = 1550.
                guide.Value = "+- r 0 ch";
                model.SecondaryItems.Items.Add(guide);
            }
            {
                NameValuePair guide = new NameValuePair();
                guide.Name = "x4";
                guide.Value = "+- r 0 ch2";
                model.SecondaryItems.Items.Add(guide);
            }

            // handles
            model.PlotDetails = new StyleList();
            // Only TextStyles receives an entry below; ParagraphStyles is created but left empty.
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            {
                // The handle entry names adj and carries the bounds 0 and 25000. These are the
                // same bounds the pin in guide a applies, so an adjust value pushed past either
                // end is clamped again by that guide.
                TextStyle handle = new TextStyle();
                handle.FontFamily = "adj";
                handle.FontSize = "0";
                handle.FontColor = "25000";

                // position
                handle.Link = new LinkTarget();
                // In this pair, as in every point pair in this method, the first string is the x
                // coordinate and the second the y coordinate. The point pairs below bear this out,
                // with l and r paired with y guides. The handle therefore sits at x = ch on the
                // top edge, 100 in from the left in the example.
                handle.Link.Address = "ch";
                handle.Link.DisplayText = "t";

                model.PlotDetails.TextStyles.Add(handle);
            }

            // connection sites

            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            {
                // Each connection site pairs an angle with an x,y position. cd4, cd2 and 3cd4 are
                // the built-in quarter, half and three-quarter turn guides, and the last site uses
                // 0. This one sits on the top curl line at (hc, ch), which is (800, 100) in the
                // example.
                LinkedStyle site = new LinkedStyle();
                site.Name = "cd4";

                // position
                site.Link = new LinkTarget();
                site.Link.Address = "hc";
                site.Link.DisplayText = "ch";

                model.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                // Left-centre site at (l, vc), facing a half turn.
                site.Name = "cd2";

                // position
                site.Link = new LinkTarget();
                site.Link.Address = "l";
                site.Link.DisplayText = "vc";

                model.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                // Site on the bottom curl line at (hc, y6), which is (800, 700) in the example,
                // facing three quarter turns.
                site.Name = "3cd4";

                // position
                site.Link = new LinkTarget();
                site.Link.Address = "hc";
                site.Link.DisplayText = "y6";

                model.LegendDetails.LinkedStyles.Add(site);
            }
            {
                LinkedStyle site = new LinkedStyle();
                // Right-centre site at (r, vc) with angle 0. Its name is the literal 0 rather than
                // a guide, which is allowed because the angle is just a string.
                site.Name = "0";

                // position
                site.Link = new LinkTarget();
                site.Link.Address = "r";
                site.Link.DisplayText = "vc";

                model.LegendDetails.LinkedStyles.Add(site);
            }

            // text rectangle
            model.TitleText = new FontSettings();
            // The text rectangle spans left ch, top ch, right x4 and bottom y6. This keeps text
            // inside the insets made by ch and ch2 on every side, from (100, 100) to (1550, 700)
            // in the example.
            model.TitleText.Family = "ch";
            model.TitleText.Size = "ch";
            model.TitleText.Color = "x4";
            model.TitleText.Style = "y6";

            // Three paths follow. Within each path the order of Items is the drawing order, so
            // commands must not be reordered or moved between the blocks.
            model.Entries = new List<SeriesEntry>();
            // path
            {
                // First path: a closed outline that starts at (r, ch2) and returns near it, then a
                // second closed sub-path starting at (ch2, y4). IsVisible and IsLocked are set to
                // false explicitly, and Kind is never assigned, so it keeps its default.
                var path = new SeriesEntry();

                path.IsVisible = false;

                path.IsLocked = false;

                // commands
                path.Items = new List<CloneableBase>();

                // moveTo
                {
                    // Move and line commands are DataSeries2 entries with one point in Values.
                    // Values.Add is called without creating the list, so this code requires that a
                    // new DataSeries2 already holds a Values list.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "r";
                        point.DisplayText = "ch2";
                    }
                }

                // arcTo
                {
                    // Arc commands are CellTextStyle entries whose four strings are set in
                    // DrawingML arcTo order: width radius, height radius, start angle, then swing
                    // angle. Angles are in 60000ths of a degree, so -5400000 is a quarter turn
                    // counter-clockwise and -10800000 a half turn. This arc has radius ch2, starts
                    // at 0 and swings through cd4, a quarter turn.
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd4";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    // The line runs from the end of the previous arc to (x4, ch2), which is (1550,
                    // 50) in the example, along the top of the shape.
                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x4";
                        point.DisplayText = "ch2";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    // Uses the smaller radius ch4 = 25 in the example, with a half-turn swing
                    // given by the cd2 guide.
                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd2";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x3";
                        point.DisplayText = "ch";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch2";
                        point.DisplayText = "ch";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "3cd4";

                    // Here the start angle is a guide (3cd4) and the swing is a literal number.
                    // Both fields accept either form because every value is kept as a string.
                    arc.FontStyle = "-5400000";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        // Goes down the left edge to (l, y7), which is (0, 750) in the example,
                        // near the bottom.
                        point.Address = "l";
                        point.DisplayText = "y7";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd2";

                    // A swing of -10800000 is minus a half turn, so this arc sweeps 180 degrees
                    // with radius ch2 = 50 in the example.
                    arc.FontStyle = "-10800000";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch";
                        point.DisplayText = "y6";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x4";
                        // Runs along the bottom curl line y6 to x4, from (100, 700) to (1550, 700)
                        // in the example.
                        point.DisplayText = "y6";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd4";

                    arc.FontStyle = "-5400000";
                }

                // close

                var close1 = new OptionalExtension();
                // An OptionalExtension with no settings ends the current sub-path. The moveTo that
                // follows opens a second region inside the same path rather than continuing the
                // outline.
                path.Items.Add(close1);

                // moveTo
                {
                    // The second sub-path is a small closed loop starting at (ch2, y4), which is
                    // (50, 200) in the example. It is made from one ch2 arc and one ch4 arc.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch2";
                        point.DisplayText = "y4";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd4";

                    arc.FontStyle = "-5400000";
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "0";

                    arc.FontStyle = "-10800000";
                }

                // close

                var close2 = new OptionalExtension();
                path.Items.Add(close2);

                // Entries receives the paths in the order they are built, so this path comes
                // first.
                model.Entries.Add(path);
            }

            // path
            {
                // Second path: it repeats the small loop at (ch2, y4) and adds a second closed
                // loop at (x4, ch). It is the only path given the darkenLess kind. Like the first
                // path, it sets IsVisible and IsLocked to false.
                var path = new SeriesEntry();

                // Enum.Parse without an ignoreCase argument is case-sensitive and throws
                // ArgumentException when no member matches. The string must therefore match a
                // ColorModification member exactly.
                path.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");

                path.IsVisible = false;

                path.IsLocked = false;

                // commands
                path.Items = new List<CloneableBase>();

                // moveTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch2";
                        point.DisplayText = "y4";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd4";

                    arc.FontStyle = "-5400000";
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "0";

                    arc.FontStyle = "-10800000";
                }

                // close

                var close1 = new OptionalExtension();
                path.Items.Add(close1);

                // moveTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        // The loop starts at (x4, ch), which is (1550, 100) in the example, at the
                        // top-right corner.
                        point.Address = "x4";
                        point.DisplayText = "ch";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd4";

                    // A swing of -16200000 is minus three quarter turns, a 270 degree sweep.
                    arc.FontStyle = "-16200000";
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "cd2";

                    arc.FontStyle = "-10800000";
                }

                // close

                var close2 = new OptionalExtension();
                path.Items.Add(close2);

                model.Entries.Add(path);
            }

            // path
            {
                // Third path: only IsLocked is set, IsVisible keeps its default, and Kind is
                // parsed from "none". It combines one closed outline with open strokes. After its
                // single close, four moveTo commands begin segments that are never closed.
                var path = new SeriesEntry();

                path.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");

                path.IsLocked = false;

                // commands
                path.Items = new List<CloneableBase>();

                // moveTo
                {
                    // Starts on the left edge at y3, which is (0, 150) in the example. It then
                    // arcs with radius ch2, from start angle cd2 through a swing of cd4.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "l";
                        point.DisplayText = "y3";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd2";

                    arc.FontStyle = "cd4";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x3";
                        point.DisplayText = "ch";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        // Goes down the line x3 from ch to ch2, so it moves up from (1500, 100) to
                        // (1500, 50) in the example.
                        point.Address = "x3";
                        point.DisplayText = "ch2";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd2";

                    arc.FontStyle = "cd2";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "r";
                        // Goes down the right edge to (r, y5), which is (1600, 650) in the
                        // example.
                        point.DisplayText = "y5";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd4";
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch";
                        point.DisplayText = "y6";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch";
                        point.DisplayText = "y7";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd2";
                }

                // close

                var close1 = new OptionalExtension();
                // The only close in this path. Everything after it is open line and arc strokes.
                path.Items.Add(close1);

                // moveTo
                {
                    // The first open stroke runs from (x3, ch) to (x4, ch) and then arcs. The
                    // moveTo after it lifts the pen, so no line joins this stroke to the next one.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x3";
                        point.DisplayText = "ch";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x4";
                        point.DisplayText = "ch";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "cd4";

                    arc.FontStyle = "-5400000";
                }

                // moveTo
                {
                    // Restarts at (x4, ch), the point where the previous stroke began its arc, to
                    // draw a separate stroke down to (x4, ch2).
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x4";
                        point.DisplayText = "ch";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "x4";
                        point.DisplayText = "ch2";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd2";
                }

                // moveTo
                {
                    // This stroke runs from (ch2, y4) to (ch2, y3), which is from (50, 200) to
                    // (50, 150) in the example. Two arcs follow it, a ch4 one and then a ch2 one.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch2";
                        point.DisplayText = "y4";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch2";
                        point.DisplayText = "y3";
                    }
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch4";
                    arc.FontSize = "ch4";
                    arc.FontColor = "cd2";

                    arc.FontStyle = "cd2";
                }

                // arcTo
                {
                    var arc = new CellTextStyle();
                    path.Items.Add(arc);

                    arc.FontName = "ch2";
                    arc.FontSize = "ch2";
                    arc.FontColor = "0";

                    arc.FontStyle = "cd2";
                }

                // moveTo
                {
                    // The last stroke is a straight vertical line at x = ch from y3 to y6, which
                    // is from (100, 150) to (100, 700) in the example. It is left open, and the
                    // path ends here.
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathMove;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch";
                        point.DisplayText = "y3";
                    }
                }

                // lnTo
                {
                    var segment = new DataSeries2();
                    path.Items.Add(segment);

                    segment.Range = PathSegmentType.PathLine;

                    // pt
                    {
                        var point = new LinkTarget();
                        segment.Values.Add(point);

                        point.Address = "ch";
                        point.DisplayText = "y6";
                    }
                }

                // The third and last path is added to Entries.
                model.Entries.Add(path);
            }

            // The caller receives the only reference to the model; this method keeps no copy or
            // cache.
            return model;
        }
    }
}
