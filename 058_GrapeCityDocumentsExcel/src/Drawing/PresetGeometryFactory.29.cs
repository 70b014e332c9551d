/*
 * Builds, from fixed data, a ChartModel that describes one preset shape geometry. It is filled in
 * three passes. First comes a list of named formulas. Then come the entries that refer to those
 * formulas by name: four link records and a four-name text setting. Last come two path entries
 * made of move and curve items. The method reads no input and touches no shared state. Every
 * object it returns is allocated inside the call, so callers can change the result without
 * affecting the next call. Each name string must match the formula it refers to, or the reference
 * dangles.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model on each call; the object graph and every string in it are
        /// hard-coded, so the result never depends on arguments or prior calls.
        /// </summary>
        private ChartModel CreateGeometry2()
        {
            ChartModel model = new ChartModel();
            // SecondaryItems holds the named formulas; items added later reference them by the
            // Name strings set here, so renaming one means updating every matching string below.
            model.SecondaryItems = new NameValueList();
            model.SecondaryItems.Items = new List<NameValuePair>();
            NameValuePair insetLeft = new NameValuePair();
            insetLeft.Name = "il";
            insetLeft.Value = "*/ w 2977 21600";
            model.SecondaryItems.Items.Add(insetLeft);
            NameValuePair insetTop = new NameValuePair();
            insetTop.Name = "it";
            insetTop.Value = "*/ h 3262 21600";
            model.SecondaryItems.Items.Add(insetTop);
            NameValuePair insetRight = new NameValuePair();
            insetRight.Name = "ir";
            insetRight.Value = "*/ w 17087 21600";
            model.SecondaryItems.Items.Add(insetRight);
            NameValuePair insetBottom = new NameValuePair();
            insetBottom.Name = "ib";
            insetBottom.Value = "*/ h 17337 21600";
            model.SecondaryItems.Items.Add(insetBottom);
            // The g27 to g30 formulas follow the same pattern; for example, g28 = h*21577/21600
            // lands just short of the full height, and g27 = w*67/21600 lands just inside the left
            // edge.
            NameValuePair connectionLeft = new NameValuePair();
            connectionLeft.Name = "g27";
            connectionLeft.Value = "*/ w 67 21600";
            model.SecondaryItems.Items.Add(connectionLeft);
            NameValuePair connectionBottom = new NameValuePair();
            connectionBottom.Name = "g28";
            connectionBottom.Value = "*/ h 21577 21600";
            model.SecondaryItems.Items.Add(connectionBottom);
            NameValuePair connectionRight = new NameValuePair();
            connectionRight.Name = "g29";
            connectionRight.Value = "*/ w 21582 21600";
            model.SecondaryItems.Items.Add(connectionRight);
            NameValuePair connectionTop = new NameValuePair();
            connectionTop.Name = "g30";
            connectionTop.Value = "*/ h 1235 21600";
            model.SecondaryItems.Items.Add(connectionTop);
            // Each LinkedStyle pairs a Name with an Address/DisplayText pair, and the pair mixes
            // guides defined above (g27 to g30) with names such as vc, hc, cd2, cd4 and 3cd4 that
            // this list does not define, so whatever reads the model must resolve those itself; in
            // DrawingML they are built-in guides.
            model.LegendDetails = new StyleSet();
            model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle siteRight = new LinkedStyle();
            siteRight.Name = "0";
            siteRight.Link = new LinkTarget();
            siteRight.Link.Address = "g29";
            siteRight.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(siteRight);
            // Here the pair is ordered hc then g28, the reverse of the right-hand record where the
            // defined guide comes first; the slot a name occupies is what matters, so keep each
            // pair's order when editing.
            LinkedStyle siteBottom = new LinkedStyle();
            siteBottom.Name = "cd4";
            siteBottom.Link = new LinkTarget();
            siteBottom.Link.Address = "hc";
            siteBottom.Link.DisplayText = "g28";
            model.LegendDetails.LinkedStyles.Add(siteBottom);
            LinkedStyle siteLeft = new LinkedStyle();
            siteLeft.Name = "cd2";
            siteLeft.Link = new LinkTarget();
            siteLeft.Link.Address = "g27";
            siteLeft.Link.DisplayText = "vc";
            model.LegendDetails.LinkedStyles.Add(siteLeft);
            LinkedStyle siteTop = new LinkedStyle();
            siteTop.Name = "3cd4";
            siteTop.Link = new LinkTarget();
            siteTop.Link.Address = "hc";
            siteTop.Link.DisplayText = "g30";
            model.LegendDetails.LinkedStyles.Add(siteTop);
            // The four FontSettings slots carry guide names, not font data; each must equal a Name
            // added to SecondaryItems above (il, it, ir, ib), or the reference has nothing to
            // resolve to.
            model.TitleText = new FontSettings();
            model.TitleText.Family = "il";
            model.TitleText.Size = "it";
            model.TitleText.Color = "ir";
            model.TitleText.Style = "ib";
            // Entries receives two SeriesEntry objects in order: the outline, which begins with
            // one move and ends with a closing item, and the detail entry, which has none of that
            // closing item.
            model.Entries = new List<SeriesEntry>();
            SeriesEntry outline = new SeriesEntry();
            // Offset and Length are both 43200, and every move coordinate in both entries (for
            // example 3900,14370 or 41798,15354) falls inside 0..43200, so the points are
            // expressed in that square's units.
            outline.Offset = 43200L;
            outline.Length = 43200L;
            outline.Items = new List<CloneableBase>();
            // The move must be the first item, since the CellTextStyle items that follow continue
            // from the current point it sets.
            DataSeries2 outlineMove = new DataSeries2();
            outlineMove.Range = PathSegmentType.PathMove;
            LinkTarget outlineStart = new LinkTarget();
            outlineStart.Address = "3900";
            outlineStart.DisplayText = "14370";
            outlineMove.Values.Add(outlineStart);
            outline.Items.Add(outlineMove);
            // Each CellTextStyle stores four numeric strings in FontName, FontSize, FontColor and
            // FontStyle. Nothing here parses or range-checks them, and the third value may be
            // negative (for example -11429249), so its sign must be preserved when editing.
            CellTextStyle outlineArc1 = new CellTextStyle();
            outlineArc1.FontName = "6753";
            outlineArc1.FontSize = "9190";
            outlineArc1.FontColor = "-11429249";
            outlineArc1.FontStyle = "7426832";
            outline.Items.Add(outlineArc1);
            CellTextStyle outlineArc2 = new CellTextStyle();
            outlineArc2.FontName = "5333";
            outlineArc2.FontSize = "7267";
            outlineArc2.FontColor = "-8646143";
            outlineArc2.FontStyle = "5396714";
            outline.Items.Add(outlineArc2);
            CellTextStyle outlineArc3 = new CellTextStyle();
            outlineArc3.FontName = "4365";
            outlineArc3.FontSize = "5945";
            outlineArc3.FontColor = "-8748475";
            outlineArc3.FontStyle = "5983381";
            outline.Items.Add(outlineArc3);
            CellTextStyle outlineArc4 = new CellTextStyle();
            outlineArc4.FontName = "4857";
            outlineArc4.FontSize = "6595";
            outlineArc4.FontColor = "-7859164";
            outlineArc4.FontStyle = "7034504";
            outline.Items.Add(outlineArc4);
            CellTextStyle outlineArc5 = new CellTextStyle();
            outlineArc5.FontName = "5333";
            outlineArc5.FontSize = "7273";
            outlineArc5.FontColor = "-4722533";
            outlineArc5.FontStyle = "6541615";
            outline.Items.Add(outlineArc5);
            CellTextStyle outlineArc6 = new CellTextStyle();
            outlineArc6.FontName = "6775";
            outlineArc6.FontSize = "9220";
            outlineArc6.FontColor = "-2776035";
            outlineArc6.FontStyle = "7816140";
            outline.Items.Add(outlineArc6);
            CellTextStyle outlineArc7 = new CellTextStyle();
            outlineArc7.FontName = "5785";
            outlineArc7.FontSize = "7867";
            // From this item on, the third value turns positive (37501), while the earlier items
            // in this entry carry negative third values.
            outlineArc7.FontColor = "37501";
            outlineArc7.FontStyle = "6842000";
            outline.Items.Add(outlineArc7);
            CellTextStyle outlineArc8 = new CellTextStyle();
            outlineArc8.FontName = "6752";
            outlineArc8.FontSize = "9215";
            outlineArc8.FontColor = "1347096";
            outlineArc8.FontStyle = "6910353";
            outline.Items.Add(outlineArc8);
            CellTextStyle outlineArc9 = new CellTextStyle();
            outlineArc9.FontName = "7720";
            outlineArc9.FontSize = "10543";
            outlineArc9.FontColor = "3974558";
            outlineArc9.FontStyle = "4542661";
            outline.Items.Add(outlineArc9);
            CellTextStyle outlineArc10 = new CellTextStyle();
            outlineArc10.FontName = "4360";
            outlineArc10.FontSize = "5918";
            outlineArc10.FontColor = "-16496525";
            outlineArc10.FontStyle = "8804134";
            outline.Items.Add(outlineArc10);
            CellTextStyle outlineArc11 = new CellTextStyle();
            outlineArc11.FontName = "4345";
            outlineArc11.FontSize = "5945";
            outlineArc11.FontColor = "-14809710";
            outlineArc11.FontStyle = "9151131";
            outline.Items.Add(outlineArc11);
            // The OptionalExtension is added last with no properties set; it is the only item of
            // its type in either entry and marks the end of the outline's item sequence.
            OptionalExtension outlineClose = new OptionalExtension();
            outline.Items.Add(outlineClose);
            model.Entries.Add(outline);
            // The detail entry reuses the same 43200 by 43200 space but, unlike the outline, sets
            // Kind and IsLocked explicitly; the outline leaves them at whatever SeriesEntry's
            // constructor gives.
            SeriesEntry details = new SeriesEntry();
            details.Offset = 43200L;
            details.Length = 43200L;
            // Enum.Parse is case-sensitive by default and throws ArgumentException if
            // ColorModification has no member spelled exactly "none", so this line fails at call
            // time, not at compile time, if that member is renamed.
            details.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            details.IsLocked = false;
            details.Items = new List<CloneableBase>();
            // The items here alternate strictly: a move to a new point, then one CellTextStyle,
            // eleven times over, so each pair forms its own separate stroke instead of one
            // connected outline.
            DataSeries2 move1 = new DataSeries2();
            move1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "4693";
            point1.DisplayText = "26177";
            move1.Values.Add(point1);
            details.Items.Add(move1);
            // Several detail items reuse the first two values of an outline item (here 4345 and
            // 5945, matching outlineArc11), while the third and fourth values differ.
            CellTextStyle arc1 = new CellTextStyle();
            arc1.FontName = "4345";
            arc1.FontSize = "5945";
            arc1.FontColor = "5204520";
            arc1.FontStyle = "1585770";
            details.Items.Add(arc1);
            // Each new move restarts the current point, so a detail item never continues from the
            // end of the previous one; inserting or removing a pair leaves the others unchanged.
            DataSeries2 move2 = new DataSeries2();
            move2.Range = PathSegmentType.PathMove;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "6928";
            point2.DisplayText = "34899";
            move2.Values.Add(point2);
            details.Items.Add(move2);
            CellTextStyle arc2 = new CellTextStyle();
            arc2.FontName = "4360";
            arc2.FontSize = "5918";
            arc2.FontColor = "4416628";
            arc2.FontStyle = "686848";
            details.Items.Add(arc2);
            DataSeries2 move3 = new DataSeries2();
            move3.Range = PathSegmentType.PathMove;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "16478";
            point3.DisplayText = "39090";
            move3.Values.Add(point3);
            details.Items.Add(move3);
            CellTextStyle arc3 = new CellTextStyle();
            arc3.FontName = "6752";
            arc3.FontSize = "9215";
            arc3.FontColor = "8257449";
            arc3.FontStyle = "844866";
            details.Items.Add(arc3);
            DataSeries2 move4 = new DataSeries2();
            move4.Range = PathSegmentType.PathMove;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "28827";
            point4.DisplayText = "34751";
            move4.Values.Add(point4);
            details.Items.Add(move4);
            CellTextStyle arc4 = new CellTextStyle();
            arc4.FontName = "6752";
            arc4.FontSize = "9215";
            arc4.FontColor = "387196";
            arc4.FontStyle = "959901";
            details.Items.Add(arc4);
            DataSeries2 move5 = new DataSeries2();
            move5.Range = PathSegmentType.PathMove;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "34129";
            point5.DisplayText = "22954";
            move5.Values.Add(point5);
            details.Items.Add(move5);
            CellTextStyle arc5 = new CellTextStyle();
            arc5.FontName = "5785";
            arc5.FontSize = "7867";
            arc5.FontColor = "-4217541";
            arc5.FontStyle = "4255042";
            details.Items.Add(arc5);
            DataSeries2 move6 = new DataSeries2();
            move6.Range = PathSegmentType.PathMove;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "41798";
            point6.DisplayText = "15354";
            move6.Values.Add(point6);
            details.Items.Add(move6);
            CellTextStyle arc6 = new CellTextStyle();
            arc6.FontName = "5333";
            arc6.FontSize = "7273";
            arc6.FontColor = "1819082";
            arc6.FontStyle = "1665090";
            details.Items.Add(arc6);
            DataSeries2 move7 = new DataSeries2();
            move7.Range = PathSegmentType.PathMove;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "38324";
            point7.DisplayText = "5426";
            move7.Values.Add(point7);
            details.Items.Add(move7);
            CellTextStyle arc7 = new CellTextStyle();
            arc7.FontName = "4857";
            arc7.FontSize = "6595";
            arc7.FontColor = "-824660";
            arc7.FontStyle = "891534";
            details.Items.Add(arc7);
            DataSeries2 move8 = new DataSeries2();
            move8.Range = PathSegmentType.PathMove;
            LinkTarget point8 = new LinkTarget();
            point8.Address = "29078";
            point8.DisplayText = "3952";
            move8.Values.Add(point8);
            details.Items.Add(move8);
            CellTextStyle arc8 = new CellTextStyle();
            arc8.FontName = "4857";
            arc8.FontSize = "6595";
            arc8.FontColor = "-8950887";
            arc8.FontStyle = "1091722";
            details.Items.Add(arc8);
            DataSeries2 move9 = new DataSeries2();
            move9.Range = PathSegmentType.PathMove;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "22141";
            point9.DisplayText = "4720";
            move9.Values.Add(point9);
            details.Items.Add(move9);
            CellTextStyle arc9 = new CellTextStyle();
            arc9.FontName = "4365";
            arc9.FontSize = "5945";
            arc9.FontColor = "-9809656";
            arc9.FontStyle = "1061181";
            details.Items.Add(arc9);
            // The last three detail pairs return toward the left side (14000,5192 then
            // 4127,15789), reusing the outline's first item values 6753 and 9190 for their curves.
            DataSeries2 move10 = new DataSeries2();
            move10.Range = PathSegmentType.PathMove;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "14000";
            point10.DisplayText = "5192";
            move10.Values.Add(point10);
            details.Items.Add(move10);
            CellTextStyle arc10 = new CellTextStyle();
            arc10.FontName = "6753";
            arc10.FontSize = "9190";
            arc10.FontColor = "-4002417";
            arc10.FontStyle = "739161";
            details.Items.Add(arc10);
            DataSeries2 move11 = new DataSeries2();
            move11.Range = PathSegmentType.PathMove;
            LinkTarget point11 = new LinkTarget();
            point11.Address = "4127";
            point11.DisplayText = "15789";
            move11.Values.Add(point11);
            details.Items.Add(move11);
            // This is the final item of the detail entry; no OptionalExtension follows, so the
            // entry ends on an open curve.
            CellTextStyle arc11 = new CellTextStyle();
            arc11.FontName = "6753";
            arc11.FontSize = "9190";
            arc11.FontColor = "9459261";
            arc11.FontStyle = "711490";
            details.Items.Add(arc11);
            // The outline must already be in Entries so that it stays first; any code reading
            // Entries by position relies on this order.
            model.Entries.Add(details);
            // The model is returned fully populated: the caller receives all eight formulas, four
            // link records, the text setting and both entries.
            return model;
        }
    }
}
