/*
 * Builds, from scratch on each call, a shape definition made of formula strings in the DrawingML
 * preset-geometry syntax. The shape is a band that curves in elliptical arcs from the left edge
 * and ends in a triangular head at the right edge. Three adjust values feed an ordered chain of
 * guide formulas. Adjust handles, connection sites, the text rectangle and three paths refer to
 * those guides by name. Nothing is evaluated here: names such as w, h, ss, hd2, l, t, r, b, cd2
 * and cd4 are left as text inside the returned model.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;


namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        #region preset geometry
        /// <summary>
        /// Takes no input and allocates every list and entry it returns, so a caller may change the
        /// result without affecting later calls. The model's property names do not match their
        /// roles; the roles noted below follow from the values stored in them.
        /// </summary>
        private OOModels.ChartModel BuildGeometry2()
        {
            OOModels.ChartModel result = new OOModels.ChartModel();
            // Items holds the adjust values as "val n" literals in 100000ths. adj1 and adj3 start
            // at 25000, a quarter of the short side ss once scaled, and adj2 starts at 50000.
            result.Items = new OOModels.NameValueList();
            result.Items.Items = new List<OOModels.NameValuePair>();
            OOModels.NameValuePair adj1Value = new OOModels.NameValuePair();
            adj1Value.Name = "adj1";
            adj1Value.Value = "val 25000";
            result.Items.Items.Add(adj1Value);
            OOModels.NameValuePair adj2Value = new OOModels.NameValuePair();
            adj2Value.Name = "adj2";
            adj2Value.Value = "val 50000";
            result.Items.Items.Add(adj2Value);
            OOModels.NameValuePair adj3Value = new OOModels.NameValuePair();
            adj3Value.Name = "adj3";
            adj3Value.Value = "val 25000";
            result.Items.Items.Add(adj3Value);
            result.SecondaryItems = new OOModels.NameValueList();
            result.SecondaryItems.Items = new List<OOModels.NameValuePair>();
            // maxAdj2 is 50000*h/ss. When h <= w, ss equals h and the limit is exactly 50000. The
            // worked numbers below use w=100 and h=200, so ss=100, hd2=100 and maxAdj2=100000.
            OOModels.NameValuePair maxAdj2Guide = new OOModels.NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            maxAdj2Guide.Value = "*/ 50000 h ss";
            result.SecondaryItems.Items.Add(maxAdj2Guide);
            OOModels.NameValuePair a2Guide = new OOModels.NameValuePair();
            a2Guide.Name = "a2";
            // a2 is pinned to 0..maxAdj2, which gives 50000 with the defaults. a1 is then pinned
            // to 0..a2, so the band thickness th can never exceed the head width aw.
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            result.SecondaryItems.Items.Add(a2Guide);
            OOModels.NameValuePair a1Guide = new OOModels.NameValuePair();
            a1Guide.Name = "a1";
            a1Guide.Value = "pin 0 adj1 a2";
            result.SecondaryItems.Items.Add(a1Guide);
            OOModels.NameValuePair thGuide = new OOModels.NameValuePair();
            thGuide.Name = "th";
            // Both widths are fractions of ss: th=100*25000/100000=25 and aw=100*50000/100000=50.
            thGuide.Value = "*/ ss a1 100000";
            result.SecondaryItems.Items.Add(thGuide);
            OOModels.NameValuePair awGuide = new OOModels.NameValuePair();
            awGuide.Name = "aw";
            awGuide.Value = "*/ ss a2 100000";
            result.SecondaryItems.Items.Add(awGuide);
            OOModels.NameValuePair q1Guide = new OOModels.NameValuePair();
            q1Guide.Name = "q1";
            q1Guide.Value = "+/ th aw 4";
            result.SecondaryItems.Items.Add(q1Guide);
            // hR is the vertical arc radius: half the height minus a quarter of th+aw, so
            // 100-(25+50)/4=81.25.
            OOModels.NameValuePair hRGuide = new OOModels.NameValuePair();
            hRGuide.Name = "hR";
            hRGuide.Value = "+- hd2 0 q1";
            result.SecondaryItems.Items.Add(hRGuide);
            // q7..q11 compute sqrt((2*hR)^2 - th^2): q7=162.5, q8=26406.25, q9=625, q10=25781.25,
            // q11≈160.57.
            OOModels.NameValuePair q7Guide = new OOModels.NameValuePair();
            q7Guide.Name = "q7";
            q7Guide.Value = "*/ hR 2 1";
            result.SecondaryItems.Items.Add(q7Guide);
            OOModels.NameValuePair q8Guide = new OOModels.NameValuePair();
            q8Guide.Name = "q8";
            q8Guide.Value = "*/ q7 q7 1";
            result.SecondaryItems.Items.Add(q8Guide);
            OOModels.NameValuePair q9Guide = new OOModels.NameValuePair();
            q9Guide.Name = "q9";
            q9Guide.Value = "*/ th th 1";
            result.SecondaryItems.Items.Add(q9Guide);
            OOModels.NameValuePair q10Guide = new OOModels.NameValuePair();
            q10Guide.Name = "q10";
            q10Guide.Value = "+- q8 0 q9";
            result.SecondaryItems.Items.Add(q10Guide);
            OOModels.NameValuePair q11Guide = new OOModels.NameValuePair();
            q11Guide.Name = "q11";
            q11Guide.Value = "sqrt q10";
            result.SecondaryItems.Items.Add(q11Guide);
            // idx rescales q11 by w/q7, giving about 160.57*100/162.5≈98.81. maxAdj3 expresses
            // that as 100000ths of ss, about 98810, which is the upper limit for adj3.
            OOModels.NameValuePair idxGuide = new OOModels.NameValuePair();
            idxGuide.Name = "idx";
            idxGuide.Value = "*/ q11 w q7";
            result.SecondaryItems.Items.Add(idxGuide);
            OOModels.NameValuePair maxAdj3Guide = new OOModels.NameValuePair();
            maxAdj3Guide.Name = "maxAdj3";
            maxAdj3Guide.Value = "*/ 100000 idx ss";
            result.SecondaryItems.Items.Add(maxAdj3Guide);
            OOModels.NameValuePair a3Guide = new OOModels.NameValuePair();
            a3Guide.Name = "a3";
            // With the defaults the pin leaves adj3 at 25000, so the head length ah is 25.
            // y3=hR+th=106.25 is the lower edge of the band at the left.
            a3Guide.Value = "pin 0 adj3 maxAdj3";
            result.SecondaryItems.Items.Add(a3Guide);
            OOModels.NameValuePair ahGuide = new OOModels.NameValuePair();
            ahGuide.Name = "ah";
            ahGuide.Value = "*/ ss a3 100000";
            result.SecondaryItems.Items.Add(ahGuide);
            OOModels.NameValuePair y3Guide = new OOModels.NameValuePair();
            y3Guide.Name = "y3";
            y3Guide.Value = "+- hR th 0";
            result.SecondaryItems.Items.Add(y3Guide);
            // q2..q5 compute sqrt(w^2-ah^2)≈96.82, and dy scales it by hR/w to about 78.67. dy is
            // the vertical offset on an ellipse of radii w and hR at horizontal distance ah from
            // its center. The arcs therefore meet x1 at y5=hR+dy≈159.92 and y7=y3+dy≈184.92.
            OOModels.NameValuePair q2Guide = new OOModels.NameValuePair();
            q2Guide.Name = "q2";
            q2Guide.Value = "*/ w w 1";
            result.SecondaryItems.Items.Add(q2Guide);
            OOModels.NameValuePair q3Guide = new OOModels.NameValuePair();
            q3Guide.Name = "q3";
            q3Guide.Value = "*/ ah ah 1";
            result.SecondaryItems.Items.Add(q3Guide);
            OOModels.NameValuePair q4Guide = new OOModels.NameValuePair();
            q4Guide.Name = "q4";
            q4Guide.Value = "+- q2 0 q3";
            result.SecondaryItems.Items.Add(q4Guide);
            OOModels.NameValuePair q5Guide = new OOModels.NameValuePair();
            q5Guide.Name = "q5";
            q5Guide.Value = "sqrt q4";
            result.SecondaryItems.Items.Add(q5Guide);
            OOModels.NameValuePair dyGuide = new OOModels.NameValuePair();
            dyGuide.Name = "dy";
            dyGuide.Value = "*/ q5 hR w";
            result.SecondaryItems.Items.Add(dyGuide);
            OOModels.NameValuePair y5Guide = new OOModels.NameValuePair();
            y5Guide.Name = "y5";
            y5Guide.Value = "+- hR dy 0";
            result.SecondaryItems.Items.Add(y5Guide);
            OOModels.NameValuePair y7Guide = new OOModels.NameValuePair();
            y7Guide.Name = "y7";
            y7Guide.Value = "+- y3 dy 0";
            result.SecondaryItems.Items.Add(y7Guide);
            // dh is half of aw-th, (50-25)/2=12.5. It widens the head past the band on both sides:
            // y4≈147.42 and y8≈197.42, so y8-y4 equals aw=50.
            OOModels.NameValuePair q6Guide = new OOModels.NameValuePair();
            q6Guide.Name = "q6";
            q6Guide.Value = "+- aw 0 th";
            result.SecondaryItems.Items.Add(q6Guide);
            OOModels.NameValuePair dhGuide = new OOModels.NameValuePair();
            dhGuide.Name = "dh";
            dhGuide.Value = "*/ q6 1 2";
            result.SecondaryItems.Items.Add(dhGuide);
            OOModels.NameValuePair y4Guide = new OOModels.NameValuePair();
            y4Guide.Name = "y4";
            y4Guide.Value = "+- y5 0 dh";
            result.SecondaryItems.Items.Add(y4Guide);
            OOModels.NameValuePair y8Guide = new OOModels.NameValuePair();
            y8Guide.Name = "y8";
            y8Guide.Value = "+- y7 dh 0";
            result.SecondaryItems.Items.Add(y8Guide);
            // The head tip is at the right edge, halfway across the head width from the bottom:
            // y6=b-aw/2=200-25=175. x1=r-ah=75 is where the head starts.
            OOModels.NameValuePair aw2Guide = new OOModels.NameValuePair();
            aw2Guide.Name = "aw2";
            aw2Guide.Value = "*/ aw 1 2";
            result.SecondaryItems.Items.Add(aw2Guide);
            OOModels.NameValuePair y6Guide = new OOModels.NameValuePair();
            y6Guide.Name = "y6";
            y6Guide.Value = "+- b 0 aw2";
            result.SecondaryItems.Items.Add(y6Guide);
            OOModels.NameValuePair x1Guide = new OOModels.NameValuePair();
            x1Guide.Name = "x1";
            x1Guide.Value = "+- r 0 ah";
            result.SecondaryItems.Items.Add(x1Guide);
            // Angles are in 60000ths of a degree, with cd2 as 180 degrees and cd4 as 90 degrees.
            // swAng is the angle of (ah, dy), stAng is 180 degrees minus swAng, and mswAng is
            // swAng negated for the first arc's reverse sweep.
            OOModels.NameValuePair swAngGuide = new OOModels.NameValuePair();
            swAngGuide.Name = "swAng";
            swAngGuide.Value = "at2 ah dy";
            result.SecondaryItems.Items.Add(swAngGuide);
            OOModels.NameValuePair stAngGuide = new OOModels.NameValuePair();
            stAngGuide.Name = "stAng";
            stAngGuide.Value = "+- cd2 0 swAng";
            result.SecondaryItems.Items.Add(stAngGuide);
            OOModels.NameValuePair mswAngGuide = new OOModels.NameValuePair();
            mswAngGuide.Name = "mswAng";
            mswAngGuide.Value = "+- 0 0 swAng";
            result.SecondaryItems.Items.Add(mswAngGuide);
            // ix is r-idx and iy is the midpoint of hR and y3: (81.25+106.25)/2=93.75. iy places
            // the left connection site midway across the band.
            OOModels.NameValuePair ixGuide = new OOModels.NameValuePair();
            ixGuide.Name = "ix";
            ixGuide.Value = "+- r 0 idx";
            result.SecondaryItems.Items.Add(ixGuide);
            OOModels.NameValuePair iyGuide = new OOModels.NameValuePair();
            iyGuide.Name = "iy";
            iyGuide.Value = "+/ hR y3 2";
            result.SecondaryItems.Items.Add(iyGuide);
            // q12 is half of th, 12.5. dang2 is the angle of (idx, q12), and the three guides
            // after it derive the start and sweep angles for the arcs that use the inner radius.
            OOModels.NameValuePair q12Guide = new OOModels.NameValuePair();
            q12Guide.Name = "q12";
            q12Guide.Value = "*/ th 1 2";
            result.SecondaryItems.Items.Add(q12Guide);
            OOModels.NameValuePair dang2Guide = new OOModels.NameValuePair();
            dang2Guide.Name = "dang2";
            dang2Guide.Value = "at2 idx q12";
            result.SecondaryItems.Items.Add(dang2Guide);
            OOModels.NameValuePair swAng2Guide = new OOModels.NameValuePair();
            swAng2Guide.Name = "swAng2";
            swAng2Guide.Value = "+- dang2 0 cd4";
            result.SecondaryItems.Items.Add(swAng2Guide);
            OOModels.NameValuePair swAng3Guide = new OOModels.NameValuePair();
            swAng3Guide.Name = "swAng3";
            swAng3Guide.Value = "+- cd4 dang2 0";
            result.SecondaryItems.Items.Add(swAng3Guide);
            OOModels.NameValuePair stAng3Guide = new OOModels.NameValuePair();
            stAng3Guide.Name = "stAng3";
            stAng3Guide.Value = "+- cd2 0 dang2";
            result.SecondaryItems.Items.Add(stAng3Guide);
            // Each TextStyle entry is an adjust handle. Its first three strings are the adjust
            // value it moves, the lower limit and the upper limit; these match the pin guides
            // above. Link gives the handle position, with the x guide in Address and the y guide
            // in DisplayText.
            result.PlotDetails = new OOModels.StyleList();
            result.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
            result.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
            // Handle 1 moves adj1 within 0..a2 and sits at (x1, y5), where the outer arc meets the
            // head.
            OOModels.TextStyle handle1 = new OOModels.TextStyle();
            handle1.FontStyle = "adj1";
            handle1.Alignment = "0";
            handle1.Spacing = "a2";
            handle1.Link = new OOModels.LinkTarget();
            handle1.Link.Address = "x1";
            handle1.Link.DisplayText = "y5";
            result.PlotDetails.TextStyles.Add(handle1);
            // Handle 2 moves adj2 within 0..maxAdj2 at (r, y4), the right edge level with the
            // head's upper corner.
            OOModels.TextStyle handle2 = new OOModels.TextStyle();
            handle2.FontStyle = "adj2";
            handle2.Alignment = "0";
            handle2.Spacing = "maxAdj2";
            handle2.Link = new OOModels.LinkTarget();
            handle2.Link.Address = "r";
            handle2.Link.DisplayText = "y4";
            result.PlotDetails.TextStyles.Add(handle2);
            // Handle 3 stores its adjust name and limits in FontFamily, FontSize and FontColor
            // instead of the trio used by the first two handles. The trios are not
            // interchangeable: keep handle 3 in this trio when editing. It moves adj3 within
            // 0..maxAdj3 from (x1, b).
            OOModels.TextStyle handle3 = new OOModels.TextStyle();
            handle3.FontFamily = "adj3";
            handle3.FontSize = "0";
            handle3.FontColor = "maxAdj3";
            handle3.Link = new OOModels.LinkTarget();
            handle3.Link.Address = "x1";
            handle3.Link.DisplayText = "b";
            result.PlotDetails.TextStyles.Add(handle3);
            // Each LinkedStyle is a connection site. Name holds its angle, either a built-in angle
            // name or 0, and Link holds its position as x and y guides.
            result.LegendDetails = new OOModels.StyleSet();
            result.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
            // The five sites sit at the left end of the band (l, iy) facing 180 degrees and the
            // lower head corner (x1, y8) facing 90 degrees. Three sites face 0 degrees: the tip
            // (r, y6), the upper head corner (x1, y4) and the point (r, q12).
            OOModels.LinkedStyle site1 = new OOModels.LinkedStyle();
            site1.Name = "cd2";
            site1.Link = new OOModels.LinkTarget();
            site1.Link.Address = "l";
            site1.Link.DisplayText = "iy";
            result.LegendDetails.LinkedStyles.Add(site1);
            OOModels.LinkedStyle site2 = new OOModels.LinkedStyle();
            site2.Name = "cd4";
            site2.Link = new OOModels.LinkTarget();
            site2.Link.Address = "x1";
            site2.Link.DisplayText = "y8";
            result.LegendDetails.LinkedStyles.Add(site2);
            OOModels.LinkedStyle site3 = new OOModels.LinkedStyle();
            site3.Name = "0";
            site3.Link = new OOModels.LinkTarget();
            site3.Link.Address = "r";
            site3.Link.DisplayText = "y6";
            result.LegendDetails.LinkedStyles.Add(site3);
            OOModels.LinkedStyle site4 = new OOModels.LinkedStyle();
            site4.Name = "0";
            site4.Link = new OOModels.LinkTarget();
            site4.Link.Address = "x1";
            site4.Link.DisplayText = "y4";
            result.LegendDetails.LinkedStyles.Add(site4);
            OOModels.LinkedStyle site5 = new OOModels.LinkedStyle();
            site5.Name = "0";
            site5.Link = new OOModels.LinkTarget();
            site5.Link.Address = "r";
            site5.Link.DisplayText = "q12";
            result.LegendDetails.LinkedStyles.Add(site5);
            // The text rectangle spans the whole bounding box, from l,t to r,b.
            result.TitleText = new OOModels.FontSettings();
            result.TitleText.Family = "l";
            result.TitleText.Size = "t";
            result.TitleText.Color = "r";
            result.TitleText.Style = "b";
            // Entries holds three paths, each an ordered list of segments. A DataSeries2 is a move
            // or line whose Range is the segment kind; its single LinkTarget point stores x in
            // Address and y in DisplayText. A CellTextStyle is an arc with width radius in
            // FontName, height radius in FontSize, start angle in FontColor and sweep in
            // FontStyle. An OptionalExtension closes the subpath.
            result.Entries = new List<OOModels.SeriesEntry>();
            // The filled outline sets IsVisible and IsLocked to false and leaves Kind at its
            // default.
            OOModels.SeriesEntry outlinePath = new OOModels.SeriesEntry();
            outlinePath.IsVisible = false;
            outlinePath.IsLocked = false;
            outlinePath.Items = new List<OOModels.CloneableBase>();
            // The outline path starts at (l, hR)=(0, 81.25). It arcs with radii w and hR from 180
            // degrees by -swAng down to (x1, y5), then runs through the head corners (x1, y4), (r,
            // y6) and (x1, y8) to (x1, y7). It then arcs back from stAng by swAng and closes.
            OOModels.DataSeries2 outlineMove = new OOModels.DataSeries2();
            outlineMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget outlineMovePoint = new OOModels.LinkTarget();
            outlineMovePoint.Address = "l";
            outlineMovePoint.DisplayText = "hR";
            outlineMove.Values.Add(outlineMovePoint);
            outlinePath.Items.Add(outlineMove);
            // The arc's radii are w and hR, not hd2. This makes the ellipse reach the right edge,
            // so the arc ends exactly where dy was computed.
            OOModels.CellTextStyle outlineArc1 = new OOModels.CellTextStyle();
            outlineArc1.FontName = "w";
            outlineArc1.FontSize = "hR";
            outlineArc1.FontColor = "cd2";
            outlineArc1.FontStyle = "mswAng";
            outlinePath.Items.Add(outlineArc1);
            OOModels.DataSeries2 outlineLine1 = new OOModels.DataSeries2();
            outlineLine1.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget outlineLine1Point = new OOModels.LinkTarget();
            outlineLine1Point.Address = "x1";
            outlineLine1Point.DisplayText = "y4";
            outlineLine1.Values.Add(outlineLine1Point);
            outlinePath.Items.Add(outlineLine1);
            OOModels.DataSeries2 outlineLine2 = new OOModels.DataSeries2();
            outlineLine2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget outlineLine2Point = new OOModels.LinkTarget();
            outlineLine2Point.Address = "r";
            outlineLine2Point.DisplayText = "y6";
            outlineLine2.Values.Add(outlineLine2Point);
            outlinePath.Items.Add(outlineLine2);
            OOModels.DataSeries2 outlineLine3 = new OOModels.DataSeries2();
            outlineLine3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget outlineLine3Point = new OOModels.LinkTarget();
            outlineLine3Point.Address = "x1";
            outlineLine3Point.DisplayText = "y8";
            outlineLine3.Values.Add(outlineLine3Point);
            outlinePath.Items.Add(outlineLine3);
            OOModels.DataSeries2 outlineLine4 = new OOModels.DataSeries2();
            outlineLine4.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget outlineLine4Point = new OOModels.LinkTarget();
            outlineLine4Point.Address = "x1";
            outlineLine4Point.DisplayText = "y7";
            outlineLine4.Values.Add(outlineLine4Point);
            outlinePath.Items.Add(outlineLine4);
            OOModels.CellTextStyle outlineArc2 = new OOModels.CellTextStyle();
            outlineArc2.FontName = "w";
            outlineArc2.FontSize = "hR";
            outlineArc2.FontColor = "stAng";
            outlineArc2.FontStyle = "swAng";
            outlinePath.Items.Add(outlineArc2);
            OOModels.OptionalExtension outlineClose = new OOModels.OptionalExtension();
            outlinePath.Items.Add(outlineClose);
            result.Entries.Add(outlinePath);
            // The shade path uses the darkenLess mode. Enum.Parse throws ArgumentException if
            // ColorModification has no member with that exact name.
            OOModels.SeriesEntry shadePath = new OOModels.SeriesEntry();
            shadePath.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "darkenLess");
            shadePath.IsVisible = false;
            shadePath.IsLocked = false;
            shadePath.Items = new List<OOModels.CloneableBase>();
            // The shade path starts at (r, th)=(100, 25) and draws two arcs with the same radii.
            // The first starts at 270 degrees (3cd4) and sweeps swAng2; the second starts at
            // stAng3 and sweeps swAng3. The path then closes.
            OOModels.DataSeries2 shadeMove = new OOModels.DataSeries2();
            shadeMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget shadeMovePoint = new OOModels.LinkTarget();
            shadeMovePoint.Address = "r";
            shadeMovePoint.DisplayText = "th";
            shadeMove.Values.Add(shadeMovePoint);
            shadePath.Items.Add(shadeMove);
            OOModels.CellTextStyle shadeArc1 = new OOModels.CellTextStyle();
            shadeArc1.FontName = "w";
            shadeArc1.FontSize = "hR";
            shadeArc1.FontColor = "3cd4";
            shadeArc1.FontStyle = "swAng2";
            shadePath.Items.Add(shadeArc1);
            OOModels.CellTextStyle shadeArc2 = new OOModels.CellTextStyle();
            shadeArc2.FontName = "w";
            shadeArc2.FontSize = "hR";
            shadeArc2.FontColor = "stAng3";
            shadeArc2.FontStyle = "swAng3";
            shadePath.Items.Add(shadeArc2);
            OOModels.OptionalExtension shadeClose = new OOModels.OptionalExtension();
            shadePath.Items.Add(shadeClose);
            result.Entries.Add(shadePath);
            // The frame path sets Kind to "none" and leaves IsVisible unset, unlike the other two
            // paths. Its segments must keep the same points as the outline so the frame lines up
            // with the fill.
            OOModels.SeriesEntry framePath = new OOModels.SeriesEntry();
            framePath.Kind = (OOModels.ColorModification)Enum.Parse(typeof(OOModels.ColorModification), "none");
            framePath.IsLocked = false;
            framePath.Items = new List<OOModels.CloneableBase>();
            // The frame repeats the outline's segments up to the second arc. It then lines back to
            // (l, hR), arcs a quarter turn from 180 degrees, lines to (r, th) and ends with the
            // 3cd4 arc. No close segment is added to this path.
            OOModels.DataSeries2 frameMove = new OOModels.DataSeries2();
            frameMove.Range = OOModels.PathSegmentType.PathMove;
            OOModels.LinkTarget frameMovePoint = new OOModels.LinkTarget();
            frameMovePoint.Address = "l";
            frameMovePoint.DisplayText = "hR";
            frameMove.Values.Add(frameMovePoint);
            framePath.Items.Add(frameMove);
            OOModels.CellTextStyle frameArc1 = new OOModels.CellTextStyle();
            frameArc1.FontName = "w";
            frameArc1.FontSize = "hR";
            frameArc1.FontColor = "cd2";
            frameArc1.FontStyle = "mswAng";
            framePath.Items.Add(frameArc1);
            OOModels.DataSeries2 frameLine1 = new OOModels.DataSeries2();
            frameLine1.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine1Point = new OOModels.LinkTarget();
            frameLine1Point.Address = "x1";
            frameLine1Point.DisplayText = "y4";
            frameLine1.Values.Add(frameLine1Point);
            framePath.Items.Add(frameLine1);
            OOModels.DataSeries2 frameLine2 = new OOModels.DataSeries2();
            frameLine2.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine2Point = new OOModels.LinkTarget();
            frameLine2Point.Address = "r";
            frameLine2Point.DisplayText = "y6";
            frameLine2.Values.Add(frameLine2Point);
            framePath.Items.Add(frameLine2);
            OOModels.DataSeries2 frameLine3 = new OOModels.DataSeries2();
            frameLine3.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine3Point = new OOModels.LinkTarget();
            frameLine3Point.Address = "x1";
            frameLine3Point.DisplayText = "y8";
            frameLine3.Values.Add(frameLine3Point);
            framePath.Items.Add(frameLine3);
            OOModels.DataSeries2 frameLine4 = new OOModels.DataSeries2();
            frameLine4.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine4Point = new OOModels.LinkTarget();
            frameLine4Point.Address = "x1";
            frameLine4Point.DisplayText = "y7";
            frameLine4.Values.Add(frameLine4Point);
            framePath.Items.Add(frameLine4);
            OOModels.CellTextStyle frameArc2 = new OOModels.CellTextStyle();
            frameArc2.FontName = "w";
            frameArc2.FontSize = "hR";
            frameArc2.FontColor = "stAng";
            frameArc2.FontStyle = "swAng";
            framePath.Items.Add(frameArc2);
            OOModels.DataSeries2 frameLine5 = new OOModels.DataSeries2();
            frameLine5.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine5Point = new OOModels.LinkTarget();
            frameLine5Point.Address = "l";
            frameLine5Point.DisplayText = "hR";
            frameLine5.Values.Add(frameLine5Point);
            framePath.Items.Add(frameLine5);
            OOModels.CellTextStyle frameArc3 = new OOModels.CellTextStyle();
            frameArc3.FontName = "w";
            frameArc3.FontSize = "hR";
            frameArc3.FontColor = "cd2";
            frameArc3.FontStyle = "cd4";
            framePath.Items.Add(frameArc3);
            OOModels.DataSeries2 frameLine6 = new OOModels.DataSeries2();
            frameLine6.Range = OOModels.PathSegmentType.PathLine;
            OOModels.LinkTarget frameLine6Point = new OOModels.LinkTarget();
            frameLine6Point.Address = "r";
            frameLine6Point.DisplayText = "th";
            frameLine6.Values.Add(frameLine6Point);
            framePath.Items.Add(frameLine6);
            OOModels.CellTextStyle frameArc4 = new OOModels.CellTextStyle();
            frameArc4.FontName = "w";
            frameArc4.FontSize = "hR";
            frameArc4.FontColor = "3cd4";
            frameArc4.FontStyle = "swAng2";
            framePath.Items.Add(frameArc4);
            result.Entries.Add(framePath);
            // The returned model shares no objects with other calls, because every list, entry and
            // LinkTarget above is newly created.
            return result;
        }
        #endregion
    }
}
