/*
 * Builds a new ChartModel that describes a preset shape: one adjust value, a chain of guide
 * formulas derived from it, one handle, four sites, a four-field text box and three item lists in
 * Entries. The strings follow DrawingML shape-guide syntax. Names such as ch, x6 or y4 in later
 * parts refer to guides declared here, and l, r, t, b, hc, vc, ss, cd2, cd4 and 3cd4 are the
 * standard frame and angle names. Nothing is evaluated in this method, so every coordinate stays a
 * guide name until the guides are resolved against a real frame size.
 */
namespace GrapeCity.Documents.Excel.Drawing {
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory {
        /// <summary>
        /// Allocates every object on each call and touches no fields, so each caller gets an
        /// independent model and may change it freely. Each list is created before anything is
        /// added to it.
        /// </summary>
        private ChartModel BuildGeometry14() {
            var model = new ChartModel();
            model.Items = new NameValueList();
            model.Items.Items = new List<NameValuePair>();
            // The single adjust value, with default 12500; every guide below descends from it
            // through a.
            var adjust = new NameValuePair();
            adjust.Name = "adj";
            adjust.Value = "val 12500";
            model.Items.Items.Add(adjust);
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            var guideA = new NameValuePair();
            guideA.Name = "a";
            // pin keeps adj within 0..25000, so an adjust value of 40000 is treated as 25000, and
            // ch can never exceed a quarter of the shorter side.
            guideA.Value = "pin 0 adj 25000";
            model.SecondaryItems.Items.Add(guideA);
            var guideCh = new NameValuePair();
            guideCh.Name = "ch";
            // ch scales the shorter side ss by a per 100000. For a 400 by 200 frame with the
            // default a of 12500, ch = 200 * 12500 / 100000 = 25, the value used in the examples
            // below.
            guideCh.Value = "*/ ss a 100000";
            model.SecondaryItems.Items.Add(guideCh);
            var guideCh2 = new NameValuePair();
            guideCh2.Name = "ch2";
            // ch2 = ch * 1 / 2 and ch4 = ch * 1 / 4, which give 12.5 and 6.25 for ch 25 in exact
            // arithmetic.
            guideCh2.Value = "*/ ch 1 2";
            model.SecondaryItems.Items.Add(guideCh2);
            var guideCh4 = new NameValuePair();
            guideCh4.Name = "ch4";
            guideCh4.Value = "*/ ch 1 4";
            model.SecondaryItems.Items.Add(guideCh4);
            var guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            // x3 = ch + ch2 and x4 = ch + ch, both measured from the left edge; for ch 25 these
            // are 37.5 and 50.
            guideX3.Value = "+- ch ch2 0";
            model.SecondaryItems.Items.Add(guideX3);
            var guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- ch ch 0";
            model.SecondaryItems.Items.Add(guideX4);
            var guideX6 = new NameValuePair();
            guideX6.Name = "x6";
            // x6 and x7 mirror ch and ch2 in from the right edge r; for width 400 and ch 25 they
            // are 375 and 387.5.
            guideX6.Value = "+- r 0 ch";
            model.SecondaryItems.Items.Add(guideX6);
            var guideX7 = new NameValuePair();
            guideX7.Name = "x7";
            guideX7.Value = "+- r 0 ch2";
            model.SecondaryItems.Items.Add(guideX7);
            // x5 is built from x6, which is listed just above it, so the guides stay in dependency
            // order even though the names do not sort that way. With x6 at 375 and ch2 at 12.5, x5
            // is 362.5.
            var guideX5 = new NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "+- x6 0 ch2";
            model.SecondaryItems.Items.Add(guideX5);
            var guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            // y3 and y4 measure ch and ch2 up from the bottom edge b; for height 200 they are 175
            // and 187.5. No guide mirrors them down from the top, because the items below use ch
            // and ch2 directly as y values near t.
            guideY3.Value = "+- b 0 ch";
            model.SecondaryItems.Items.Add(guideY3);
            var guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- b 0 ch2";
            model.SecondaryItems.Items.Add(guideY4);
            // ParagraphStyles is created but left empty; the only entry this method adds goes into
            // TextStyles.
            model.PlotDetails = new StyleList();
            model.PlotDetails.TextStyles = new List<TextStyle>();
            model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // FontStyle names adj, the value declared above, and Alignment and Spacing hold 0 and
            // 25000, the same bounds as the pin in guide a. The Link pair places it at l across
            // and ch down, so its position follows ch as adj changes.
            var handle = new TextStyle();
            handle.FontStyle = "adj";
            handle.Alignment = "0";
            handle.Spacing = "25000";
            handle.Link = new LinkTarget();
            handle.Link.Address = "l";
            handle.Link.DisplayText = "ch";
            model.PlotDetails.TextStyles.Add(handle);
            // Each LinkedStyle keeps an angle name in Name, an x guide in Link.Address and a y
            // guide in Link.DisplayText. The side entries sit at ch and x6 rather than on l and r,
            // so they move inward as adj grows.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            var siteTop = new LinkedStyle();
            siteTop.Name = "3cd4";
            siteTop.Link = new LinkTarget();
            siteTop.Link.Address = "hc";
            siteTop.Link.DisplayText = "t";
            model.LegendDetails.LinkedStyles.Add(siteTop);
            var siteLeft = new LinkedStyle();
            siteLeft.Name = "0";
            siteLeft.Link = new LinkTarget();
            siteLeft.Link.Address = "ch";
            siteLeft.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(siteLeft);
            var siteBottom = new LinkedStyle();
            siteBottom.Name = "cd4";
            siteBottom.Link = new LinkTarget();
            siteBottom.Link.Address = "hc";
            siteBottom.Link.DisplayText = "b";
            model.LegendDetails.LinkedStyles.Add(siteBottom);
            var siteRight = new LinkedStyle();
            siteRight.Name = "cd2";
            siteRight.Link = new LinkTarget();
            siteRight.Link.Address = "x6";
            siteRight.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(siteRight);
            // The four fields take ch, ch, x6 and y4. Read as a rectangle for the 400 by 200 frame
            // with ch 25, this spans 25..375 across and 25..187.5 down, and it shrinks as adj
            // grows.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "ch";
            model.TitleText.Size = "ch";
            model.TitleText.Color = "x6";
            model.TitleText.Style = "y4";
            // Entries holds three item lists, added in this order: outline, shading, lines.
            model.Entries = new List<SeriesEntry>();

            // Both flags are false here. Within each item list, a DataSeries2 carries one point in
            // Values (Address as x, DisplayText as y) and a PathSegmentType that selects PathMove
            // or PathLine. A CellTextStyle carries four strings, and an OptionalExtension ends the
            // current subpath.
            var outline = new SeriesEntry();
            outline.IsVisible = false;
            outline.IsLocked = false;
            outline.Items = new List<CloneableBase>();
            var outlineMove1 = new DataSeries2();
            outlineMove1.Range = PathSegmentType.PathMove;
            var outlinePoint1 = new LinkTarget();
            outlinePoint1.Address = "ch2";
            outlinePoint1.DisplayText = "b";
            outlineMove1.Values.Add(outlinePoint1);
            outline.Items.Add(outlineMove1);
            // Each CellTextStyle repeats one guide in FontName and FontSize and puts two angle
            // values in FontColor and FontStyle. Here FontStyle is a literal number rather than a
            // guide name, so it does not scale with adj.
            var outlineArc1 = new CellTextStyle();
            outlineArc1.FontName = "ch2";
            outlineArc1.FontSize = "ch2";
            outlineArc1.FontColor = "cd4";
            outlineArc1.FontStyle = "-5400000";
            outline.Items.Add(outlineArc1);
            var outlineLine1 = new DataSeries2();
            outlineLine1.Range = PathSegmentType.PathLine;
            var outlinePoint2 = new LinkTarget();
            outlinePoint2.Address = "ch2";
            outlinePoint2.DisplayText = "y4";
            outlineLine1.Values.Add(outlinePoint2);
            outline.Items.Add(outlineLine1);
            // This entry uses ch4, half the ch2 used by the neighbouring CellTextStyle entries, so
            // its extent is half theirs.
            var outlineArc2 = new CellTextStyle();
            outlineArc2.FontName = "ch4";
            outlineArc2.FontSize = "ch4";
            outlineArc2.FontColor = "cd4";
            outlineArc2.FontStyle = "-10800000";
            outline.Items.Add(outlineArc2);
            var outlineLine2 = new DataSeries2();
            outlineLine2.Range = PathSegmentType.PathLine;
            var outlinePoint3 = new LinkTarget();
            outlinePoint3.Address = "ch";
            outlinePoint3.DisplayText = "y3";
            outlineLine2.Values.Add(outlinePoint3);
            outline.Items.Add(outlineLine2);
            // Two PathLine items follow each other. Starting from (ch, y3), this one runs up the
            // same x to (ch, ch2), giving a straight left edge whose length shrinks as ch grows.
            var outlineLine3 = new DataSeries2();
            outlineLine3.Range = PathSegmentType.PathLine;
            var outlinePoint4 = new LinkTarget();
            outlinePoint4.Address = "ch";
            outlinePoint4.DisplayText = "ch2";
            outlineLine3.Values.Add(outlinePoint4);
            outline.Items.Add(outlineLine3);
            // The angle fields here are guide names (cd2, cd4) rather than literals, unlike the
            // first two CellTextStyle entries of this list.
            var outlineArc3 = new CellTextStyle();
            outlineArc3.FontName = "ch2";
            outlineArc3.FontSize = "ch2";
            outlineArc3.FontColor = "cd2";
            outlineArc3.FontStyle = "cd4";
            outline.Items.Add(outlineArc3);
            var outlineLine4 = new DataSeries2();
            outlineLine4.Range = PathSegmentType.PathLine;
            var outlinePoint5 = new LinkTarget();
            outlinePoint5.Address = "x7";
            outlinePoint5.DisplayText = "t";
            outlineLine4.Values.Add(outlinePoint5);
            outline.Items.Add(outlineLine4);
            // This entry turns from (x7, t) toward (x6, ch); the next PathLine starts from that
            // point.
            var outlineArc4 = new CellTextStyle();
            outlineArc4.FontName = "ch2";
            outlineArc4.FontSize = "ch2";
            outlineArc4.FontColor = "3cd4";
            outlineArc4.FontStyle = "cd2";
            outline.Items.Add(outlineArc4);
            var outlineLine5 = new DataSeries2();
            outlineLine5.Range = PathSegmentType.PathLine;
            var outlinePoint6 = new LinkTarget();
            outlinePoint6.Address = "x6";
            outlinePoint6.DisplayText = "ch";
            outlineLine5.Values.Add(outlinePoint6);
            outline.Items.Add(outlineLine5);
            var outlineLine6 = new DataSeries2();
            outlineLine6.Range = PathSegmentType.PathLine;
            var outlinePoint7 = new LinkTarget();
            outlinePoint7.Address = "x6";
            outlinePoint7.DisplayText = "y4";
            outlineLine6.Values.Add(outlinePoint7);
            outline.Items.Add(outlineLine6);
            // This is the last segment before the first close. It ends near the bottom right
            // without a line back to (ch2, b), and the following OptionalExtension supplies that
            // closing edge.
            var outlineArc5 = new CellTextStyle();
            outlineArc5.FontName = "ch2";
            outlineArc5.FontSize = "ch2";
            outlineArc5.FontColor = "0";
            outlineArc5.FontStyle = "cd4";
            outline.Items.Add(outlineArc5);
            // The first OptionalExtension ends the first subpath. The next PathMove starts a
            // second subpath at (x4, ch2) with no connecting line.
            var outlineClose1 = new OptionalExtension();
            outline.Items.Add(outlineClose1);
            var outlineMove2 = new DataSeries2();
            outlineMove2.Range = PathSegmentType.PathMove;
            var outlinePoint8 = new LinkTarget();
            outlinePoint8.Address = "x4";
            outlinePoint8.DisplayText = "ch2";
            outlineMove2.Values.Add(outlinePoint8);
            outline.Items.Add(outlineMove2);
            var outlineArc6 = new CellTextStyle();
            outlineArc6.FontName = "ch2";
            outlineArc6.FontSize = "ch2";
            outlineArc6.FontColor = "0";
            outlineArc6.FontStyle = "cd4";
            outline.Items.Add(outlineArc6);
            var outlineArc7 = new CellTextStyle();
            outlineArc7.FontName = "ch4";
            outlineArc7.FontSize = "ch4";
            outlineArc7.FontColor = "cd4";
            outlineArc7.FontStyle = "cd2";
            outline.Items.Add(outlineArc7);
            // The second subpath consists only of a move and two CellTextStyle entries, so this
            // close supplies its straight return edge.
            var outlineClose2 = new OptionalExtension();
            outline.Items.Add(outlineClose2);
            // The outline is added only after all of its items, so Entries never holds a partly
            // built list.
            model.Entries.Add(outline);

            // The first subpath of shading repeats the second subpath of outline, from (x4, ch2)
            // with the same two CellTextStyle entries. The second subpath is new: it starts at
            // (ch, y4) near the bottom left.
            var shading = new SeriesEntry();
            // Enum.Parse is case sensitive in this overload and throws ArgumentException if
            // ColorModification has no member named darkenLess. A renamed member therefore fails
            // when this method runs, not at compile time.
            shading.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            shading.IsVisible = false;
            shading.IsLocked = false;
            shading.Items = new List<CloneableBase>();
            var shadingMove1 = new DataSeries2();
            shadingMove1.Range = PathSegmentType.PathMove;
            var shadingPoint1 = new LinkTarget();
            shadingPoint1.Address = "x4";
            shadingPoint1.DisplayText = "ch2";
            shadingMove1.Values.Add(shadingPoint1);
            shading.Items.Add(shadingMove1);
            var shadingArc1 = new CellTextStyle();
            shadingArc1.FontName = "ch2";
            shadingArc1.FontSize = "ch2";
            shadingArc1.FontColor = "0";
            shadingArc1.FontStyle = "cd4";
            shading.Items.Add(shadingArc1);
            var shadingArc2 = new CellTextStyle();
            shadingArc2.FontName = "ch4";
            shadingArc2.FontSize = "ch4";
            shadingArc2.FontColor = "cd4";
            shadingArc2.FontStyle = "cd2";
            shading.Items.Add(shadingArc2);
            var shadingClose1 = new OptionalExtension();
            shading.Items.Add(shadingClose1);
            // A second PathMove starts a fresh subpath, so the close above is what stops the first
            // one from joining this point.
            var shadingMove2 = new DataSeries2();
            shadingMove2.Range = PathSegmentType.PathMove;
            var shadingPoint2 = new LinkTarget();
            shadingPoint2.Address = "ch";
            shadingPoint2.DisplayText = "y4";
            shadingMove2.Values.Add(shadingPoint2);
            shading.Items.Add(shadingMove2);
            // The angle pairs here are 0 with 3cd4 and then 3cd4 with cd2, against 0 with cd4 and
            // cd4 with cd2 in the first subpath.
            var shadingArc3 = new CellTextStyle();
            shadingArc3.FontName = "ch2";
            shadingArc3.FontSize = "ch2";
            shadingArc3.FontColor = "0";
            shadingArc3.FontStyle = "3cd4";
            shading.Items.Add(shadingArc3);
            var shadingArc4 = new CellTextStyle();
            shadingArc4.FontName = "ch4";
            shadingArc4.FontSize = "ch4";
            shadingArc4.FontColor = "3cd4";
            shadingArc4.FontStyle = "cd2";
            shading.Items.Add(shadingArc4);
            var shadingClose2 = new OptionalExtension();
            shading.Items.Add(shadingClose2);
            model.Entries.Add(shading);

            // Unlike the other two lists, IsVisible is left at its default here, and Kind is
            // parsed from none under the same Enum.Parse rules as above.
            var lines = new SeriesEntry();
            lines.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            lines.IsLocked = false;
            lines.Items = new List<CloneableBase>();
            // The first subpath starts at (ch, y3), which outline reaches after its first two
            // CellTextStyle entries. It follows the same lines and entries round to (x6, y4), then
            // runs to (ch2, b) and back up before its close.
            var linesMove1 = new DataSeries2();
            linesMove1.Range = PathSegmentType.PathMove;
            var linesPoint1 = new LinkTarget();
            linesPoint1.Address = "ch";
            linesPoint1.DisplayText = "y3";
            linesMove1.Values.Add(linesPoint1);
            lines.Items.Add(linesMove1);
            var linesLine1 = new DataSeries2();
            linesLine1.Range = PathSegmentType.PathLine;
            var linesPoint2 = new LinkTarget();
            linesPoint2.Address = "ch";
            linesPoint2.DisplayText = "ch2";
            linesLine1.Values.Add(linesPoint2);
            lines.Items.Add(linesLine1);
            var linesArc1 = new CellTextStyle();
            linesArc1.FontName = "ch2";
            linesArc1.FontSize = "ch2";
            linesArc1.FontColor = "cd2";
            linesArc1.FontStyle = "cd4";
            lines.Items.Add(linesArc1);
            var linesLine2 = new DataSeries2();
            linesLine2.Range = PathSegmentType.PathLine;
            var linesPoint3 = new LinkTarget();
            linesPoint3.Address = "x7";
            linesPoint3.DisplayText = "t";
            linesLine2.Values.Add(linesPoint3);
            lines.Items.Add(linesLine2);
            var linesArc2 = new CellTextStyle();
            linesArc2.FontName = "ch2";
            linesArc2.FontSize = "ch2";
            linesArc2.FontColor = "3cd4";
            linesArc2.FontStyle = "cd2";
            lines.Items.Add(linesArc2);
            var linesLine3 = new DataSeries2();
            linesLine3.Range = PathSegmentType.PathLine;
            var linesPoint4 = new LinkTarget();
            linesPoint4.Address = "x6";
            linesPoint4.DisplayText = "ch";
            linesLine3.Values.Add(linesPoint4);
            lines.Items.Add(linesLine3);
            var linesLine4 = new DataSeries2();
            linesLine4.Range = PathSegmentType.PathLine;
            var linesPoint5 = new LinkTarget();
            linesPoint5.Address = "x6";
            linesPoint5.DisplayText = "y4";
            linesLine4.Values.Add(linesPoint5);
            lines.Items.Add(linesLine4);
            var linesArc3 = new CellTextStyle();
            linesArc3.FontName = "ch2";
            linesArc3.FontSize = "ch2";
            linesArc3.FontColor = "0";
            linesArc3.FontStyle = "cd4";
            lines.Items.Add(linesArc3);
            // For the 400 by 200 frame this runs to (12.5, 200), the point where outline's first
            // subpath starts.
            var linesLine5 = new DataSeries2();
            linesLine5.Range = PathSegmentType.PathLine;
            var linesPoint6 = new LinkTarget();
            linesPoint6.Address = "ch2";
            linesPoint6.DisplayText = "b";
            linesLine5.Values.Add(linesPoint6);
            lines.Items.Add(linesLine5);
            var linesArc4 = new CellTextStyle();
            linesArc4.FontName = "ch2";
            linesArc4.FontSize = "ch2";
            linesArc4.FontColor = "cd4";
            linesArc4.FontStyle = "cd2";
            lines.Items.Add(linesArc4);
            // Only this first subpath of lines is closed. The four that follow have no
            // OptionalExtension, so each stays open and ends where its last segment ends.
            var linesClose1 = new OptionalExtension();
            lines.Items.Add(linesClose1);
            // This subpath starts at (x3, t) and, after two CellTextStyle entries, ends with a
            // line to (x4, ch2), the start point of outline's second subpath.
            var linesMove2 = new DataSeries2();
            linesMove2.Range = PathSegmentType.PathMove;
            var linesPoint7 = new LinkTarget();
            linesPoint7.Address = "x3";
            linesPoint7.DisplayText = "t";
            linesMove2.Values.Add(linesPoint7);
            lines.Items.Add(linesMove2);
            var linesArc5 = new CellTextStyle();
            linesArc5.FontName = "ch2";
            linesArc5.FontSize = "ch2";
            linesArc5.FontColor = "3cd4";
            linesArc5.FontStyle = "cd2";
            lines.Items.Add(linesArc5);
            var linesArc6 = new CellTextStyle();
            linesArc6.FontName = "ch4";
            linesArc6.FontSize = "ch4";
            linesArc6.FontColor = "cd4";
            linesArc6.FontStyle = "cd2";
            lines.Items.Add(linesArc6);
            var linesLine6 = new DataSeries2();
            linesLine6.Range = PathSegmentType.PathLine;
            var linesPoint8 = new LinkTarget();
            linesPoint8.Address = "x4";
            linesPoint8.DisplayText = "ch2";
            linesLine6.Values.Add(linesPoint8);
            lines.Items.Add(linesLine6);
            // A move followed by one line gives a single horizontal stroke at height ch, from x6
            // back to x3; for the example frame that is from 375 to 37.5 at y 25.
            var linesMove3 = new DataSeries2();
            linesMove3.Range = PathSegmentType.PathMove;
            var linesPoint9 = new LinkTarget();
            linesPoint9.Address = "x6";
            linesPoint9.DisplayText = "ch";
            linesMove3.Values.Add(linesPoint9);
            lines.Items.Add(linesMove3);
            var linesLine7 = new DataSeries2();
            linesLine7.Range = PathSegmentType.PathLine;
            var linesPoint10 = new LinkTarget();
            linesPoint10.Address = "x3";
            linesPoint10.DisplayText = "ch";
            linesLine7.Values.Add(linesPoint10);
            lines.Items.Add(linesLine7);
            // This subpath starts at (ch2, y3), turns through a ch4 entry and ends with a line to
            // (ch, y4), the start of shading's second subpath.
            var linesMove4 = new DataSeries2();
            linesMove4.Range = PathSegmentType.PathMove;
            var linesPoint11 = new LinkTarget();
            linesPoint11.Address = "ch2";
            linesPoint11.DisplayText = "y3";
            linesMove4.Values.Add(linesPoint11);
            lines.Items.Add(linesMove4);
            var linesArc7 = new CellTextStyle();
            linesArc7.FontName = "ch4";
            linesArc7.FontSize = "ch4";
            linesArc7.FontColor = "3cd4";
            linesArc7.FontStyle = "cd2";
            lines.Items.Add(linesArc7);
            var linesLine8 = new DataSeries2();
            linesLine8.Range = PathSegmentType.PathLine;
            var linesPoint12 = new LinkTarget();
            linesPoint12.Address = "ch";
            linesPoint12.DisplayText = "y4";
            linesLine8.Values.Add(linesPoint12);
            lines.Items.Add(linesLine8);
            // The last subpath repeats outline's opening move and first CellTextStyle from (ch2,
            // b). It ends at (ch, y3), where the first subpath of lines began, so the strokes meet
            // at that point.
            var linesMove5 = new DataSeries2();
            linesMove5.Range = PathSegmentType.PathMove;
            var linesPoint13 = new LinkTarget();
            linesPoint13.Address = "ch2";
            linesPoint13.DisplayText = "b";
            linesMove5.Values.Add(linesPoint13);
            lines.Items.Add(linesMove5);
            var linesArc8 = new CellTextStyle();
            linesArc8.FontName = "ch2";
            linesArc8.FontSize = "ch2";
            linesArc8.FontColor = "cd4";
            linesArc8.FontStyle = "-5400000";
            lines.Items.Add(linesArc8);
            var linesLine9 = new DataSeries2();
            linesLine9.Range = PathSegmentType.PathLine;
            var linesPoint14 = new LinkTarget();
            linesPoint14.Address = "ch";
            linesPoint14.DisplayText = "y3";
            linesLine9.Values.Add(linesPoint14);
            lines.Items.Add(linesLine9);
            // lines is added last of the three entries.
            model.Entries.Add(lines);
            // The model is returned with all guides still symbolic, so the same instance stays
            // valid for any frame size it is later resolved against.
            return model;
        }
    }
}
