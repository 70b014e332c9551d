/*
 * Builds, from fixed data, one shape geometry model whose parts refer to each other by name. Three
 * adjust values with defaults feed an ordered list of named formulas written in DrawingML guide
 * syntax. The results of those formulas are then used by name as handle bounds and positions,
 * connection points, a text frame and three drawing paths (outline, shade and stroke). The model
 * holds only strings and enum values, so every number is worked out later by whatever evaluates
 * the formula names. Nothing is shared between calls, and each call returns a new object graph.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new model on each call and reads no fields, so callers may change the result
        /// without affecting later calls. The model is filled in this order: adjust defaults,
        /// formulas, handles, connection sites, text frame, then paths.
        /// </summary>
        private GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel CreateGeometryDefinition()
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel
            geometry = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartModel();

            // Items holds the three adjust values. Their names adj1, adj2 and adj3 are the inputs
            // that the formulas in SecondaryItems clamp and scale, so renaming one here means
            // renaming every reference below.
            geometry.Items = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();

            geometry.Items.Items = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            adj1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            adj1Guide.Name = "adj1";
            // "val 25000" is a constant formula. Adjust values are on a 100000-based scale, so
            // this default is one quarter of the reference length the later formulas multiply it
            // by.
            adj1Guide.Value = "val 25000";
            geometry.Items.Items.Add(adj1Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            adj2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            adj2Guide.Name = "adj2";
            adj2Guide.Value = "val 50000";
            geometry.Items.Items.Add(adj2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            adj3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            adj3Guide.Name = "adj3";
            adj3Guide.Value = "val 25000";
            geometry.Items.Items.Add(adj3Guide);

            // SecondaryItems is an ordered formula list. Each entry refers only to adjust values,
            // built-in names (w, h, ss, wd2, t, r, cd4) or entries added before it. Keep that
            // order when inserting or moving an entry. The worked numbers below use w = 800 and h
            // = 400, so ss (the smaller side) = 400, with adj values at their defaults.
            geometry.SecondaryItems = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValueList();

            geometry.SecondaryItems.Items = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair>();

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            maxAdj2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj2Guide.Name = "maxAdj2";
            maxAdj2Guide.Value = "*/ 50000 w ss";
            geometry.SecondaryItems.Items.Add(maxAdj2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            a2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a2Guide.Name = "a2";
            // "pin lo x hi" clamps x into [lo, hi]. adj2 = 50000 stays 50000 here. On a square
            // shape maxAdj2 would be 50000, so an adj2 of 150000 would be cut to 50000.
            a2Guide.Value = "pin 0 adj2 maxAdj2";
            geometry.SecondaryItems.Items.Add(a2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            a1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a1Guide.Name = "a1";
            // adj1 is clamped to 0..100000 regardless of shape size, unlike adj2 and adj3, whose
            // upper bounds are computed.
            a1Guide.Value = "pin 0 adj1 100000";
            geometry.SecondaryItems.Items.Add(a1Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            thGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            thGuide.Name = "th";
            // th and aw turn the clamped values into lengths scaled by ss. Worked numbers: th =
            // 400*25000/100000 = 100 and aw = 400*50000/100000 = 200.
            thGuide.Value = "*/ ss a1 100000";
            geometry.SecondaryItems.Items.Add(thGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            awGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            awGuide.Name = "aw";
            awGuide.Value = "*/ ss a2 100000";
            geometry.SecondaryItems.Items.Add(awGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q1Guide.Name = "q1";
            // "+/ a b c" means (a+b)/c, so q1 = (100+200)/4 = 75.
            q1Guide.Value = "+/ th aw 4";
            geometry.SecondaryItems.Items.Add(q1Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            wRGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            wRGuide.Name = "wR";
            // "+- a b c" means a+b-c, so wR = wd2 - q1 = 400 - 75 = 325. wR is the horizontal
            // radius that every arc in all three paths uses.
            wRGuide.Value = "+- wd2 0 q1";
            geometry.SecondaryItems.Items.Add(wRGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q7Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q7Guide.Name = "q7";
            // q7 through q11 compute sqrt((2*wR)^2 - th^2). With the worked numbers: q7 = 650, q8
            // = 422500, q9 = 10000, q10 = 412500, and q11 is about 642.3.
            q7Guide.Value = "*/ wR 2 1";
            geometry.SecondaryItems.Items.Add(q7Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q8Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q8Guide.Name = "q8";
            q8Guide.Value = "*/ q7 q7 1";
            geometry.SecondaryItems.Items.Add(q8Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q9Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q9Guide.Name = "q9";
            q9Guide.Value = "*/ th th 1";
            geometry.SecondaryItems.Items.Add(q9Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q10Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q10Guide.Name = "q10";
            q10Guide.Value = "+- q8 0 q9";
            geometry.SecondaryItems.Items.Add(q10Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q11Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q11Guide.Name = "q11";
            q11Guide.Value = "sqrt q10";
            geometry.SecondaryItems.Items.Add(q11Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            idyGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            idyGuide.Name = "idy";
            // idy scales q11 by h/q7, giving about 642.3*400/650, roughly 395.2. It becomes the
            // inner y offset iy and the upper bound for adj3.
            idyGuide.Value = "*/ q11 h q7";
            geometry.SecondaryItems.Items.Add(idyGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            maxAdj3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            maxAdj3Guide.Name = "maxAdj3";
            // maxAdj3 converts idy back to the 100000-based adjust scale relative to ss: about
            // 100000*395.2/400, roughly 98800. This makes adj3's limit depend on the other two
            // adjust values.
            maxAdj3Guide.Value = "*/ 100000 idy ss";
            geometry.SecondaryItems.Items.Add(maxAdj3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            a3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            a3Guide.Name = "a3";
            // The default adj3 of 25000 is below roughly 98800, so a3 stays 25000 in the worked
            // case.
            a3Guide.Value = "pin 0 adj3 maxAdj3";
            geometry.SecondaryItems.Items.Add(a3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            ahGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            ahGuide.Name = "ah";
            // ah = 400*25000/100000 = 100. It is the y offset from the top used by y1 and by the
            // swAng angle.
            ahGuide.Value = "*/ ss a3 100000";
            geometry.SecondaryItems.Items.Add(ahGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x3Guide.Name = "x3";
            // x3 = wR + th = 425. x3 sits one thickness to the right of x = wR.
            x3Guide.Value = "+- wR th 0";
            geometry.SecondaryItems.Items.Add(x3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q2Guide.Name = "q2";
            // q2 through q5 compute sqrt(h^2 - ah^2): 160000 - 10000 = 150000, whose square root
            // is about 387.3.
            q2Guide.Value = "*/ h h 1";
            geometry.SecondaryItems.Items.Add(q2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q3Guide.Name = "q3";
            q3Guide.Value = "*/ ah ah 1";
            geometry.SecondaryItems.Items.Add(q3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q4Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q4Guide.Name = "q4";
            q4Guide.Value = "+- q2 0 q3";
            geometry.SecondaryItems.Items.Add(q4Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q5Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q5Guide.Name = "q5";
            q5Guide.Value = "sqrt q4";
            geometry.SecondaryItems.Items.Add(q5Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            dxGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dxGuide.Name = "dx";
            // dx rescales that root by wR/h, giving about 387.3*325/400, roughly 314.7. dx is the
            // horizontal shift applied to both wR and x3.
            dxGuide.Value = "*/ q5 wR h";
            geometry.SecondaryItems.Items.Add(dxGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x5Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x5Guide.Name = "x5";
            // x5 is about 639.7 and x7 (from x3) is about 739.7. These two x values are a
            // thickness apart.
            x5Guide.Value = "+- wR dx 0";
            geometry.SecondaryItems.Items.Add(x5Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x7Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x7Guide.Name = "x7";
            x7Guide.Value = "+- x3 dx 0";
            geometry.SecondaryItems.Items.Add(x7Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q6Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q6Guide.Name = "q6";
            // dh = (aw - th)/2 = 50. Subtracting it from x5 and adding it to x7 spreads the pair
            // outward: x4 is about 589.7 and x8 about 789.7.
            q6Guide.Value = "+- aw 0 th";
            geometry.SecondaryItems.Items.Add(q6Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            dhGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dhGuide.Name = "dh";
            dhGuide.Value = "*/ q6 1 2";
            geometry.SecondaryItems.Items.Add(dhGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x4Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x4Guide.Name = "x4";
            x4Guide.Value = "+- x5 0 dh";
            geometry.SecondaryItems.Items.Add(x4Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x8Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x8Guide.Name = "x8";
            x8Guide.Value = "+- x7 dh 0";
            geometry.SecondaryItems.Items.Add(x8Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            aw2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            aw2Guide.Name = "aw2";
            // x6 = r - aw/2 = 800 - 100 = 700, the x used by the move point of the outline path.
            aw2Guide.Value = "*/ aw 1 2";
            geometry.SecondaryItems.Items.Add(aw2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            x6Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            x6Guide.Name = "x6";
            x6Guide.Value = "+- r 0 aw2";
            geometry.SecondaryItems.Items.Add(x6Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            y1Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            y1Guide.Name = "y1";
            // y1 = t + ah, which is 100 when t = 0. The lines that reach x4, x7 and x8 all end at
            // this height.
            y1Guide.Value = "+- t ah 0";
            geometry.SecondaryItems.Items.Add(y1Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            swAngGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            swAngGuide.Name = "swAng";
            // swAng is the angle formed from the two lengths ah and dx. It is the sweep of the
            // last computed arc in the stroke path and the base from which stAng3, swAng2 and
            // swAng3 are derived.
            swAngGuide.Value = "at2 ah dx";
            geometry.SecondaryItems.Items.Add(swAngGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            mswAngGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            mswAngGuide.Name = "mswAng";
            mswAngGuide.Value = "+- 0 0 swAng";
            geometry.SecondaryItems.Items.Add(mswAngGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            iyGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            iyGuide.Name = "iy";
            // iy and ix give the start point of the stroke path. ix = (wR + x3)/2 = (325+425)/2 =
            // 375, midway between the two curves.
            iyGuide.Value = "+- t idy 0";
            geometry.SecondaryItems.Items.Add(iyGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            ixGuide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            ixGuide.Name = "ix";
            ixGuide.Value = "+/ wR x3 2";
            geometry.SecondaryItems.Items.Add(ixGuide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            q12Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            q12Guide.Name = "q12";
            // q12 = th/2 = 50, paired with idy to form the second angle, dang2.
            q12Guide.Value = "*/ th 1 2";
            geometry.SecondaryItems.Items.Add(q12Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            dang2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            dang2Guide.Name = "dang2";
            dang2Guide.Value = "at2 idy q12";
            geometry.SecondaryItems.Items.Add(dang2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            swAng2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            swAng2Guide.Name = "swAng2";
            // swAng2 = dang2 - swAng and stAng2 = cd4 - dang2. The arcs that use this pair start
            // at stAng2 and sweep by swAng2.
            swAng2Guide.Value = "+- dang2 0 swAng";
            geometry.SecondaryItems.Items.Add(swAng2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            mswAng2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            mswAng2Guide.Name = "mswAng2";
            mswAng2Guide.Value = "+- 0 0 swAng2";
            geometry.SecondaryItems.Items.Add(mswAng2Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            stAng3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            stAng3Guide.Name = "stAng3";
            // stAng3 = cd4 - swAng and swAng3 = swAng + dang2. The outline's first arc uses stAng3
            // with swAng3. The stroke path's second arc reuses stAng3 but with swAng alone.
            stAng3Guide.Value = "+- cd4 0 swAng";
            geometry.SecondaryItems.Items.Add(stAng3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            swAng3Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            swAng3Guide.Name = "swAng3";
            swAng3Guide.Value = "+- swAng dang2 0";
            geometry.SecondaryItems.Items.Add(swAng3Guide);

            GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair
            stAng2Guide = new GrapeCity.Documents.Excel.Drawing.OOModels.NameValuePair();
            stAng2Guide.Name = "stAng2";
            stAng2Guide.Value = "+- cd4 0 dang2";
            geometry.SecondaryItems.Items.Add(stAng2Guide);

            // PlotDetails holds the three handle entries. Each names an adjust value, gives two
            // bounds and sets a Link point made of an x name (Address) and a y name (DisplayText).
            geometry.PlotDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleList();

            geometry.PlotDetails.TextStyles = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle>();

            geometry.PlotDetails.ParagraphStyles = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.ParagraphStyle>();

            GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle
            adj1Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            // This handle pairs adj1 with bounds 0 and a2, so its range shrinks as adj2 is
            // clamped. Its point (x7, y1) comes from the formulas above.
            adj1Handle.FontFamily = "adj1";
            adj1Handle.FontSize = "0";
            adj1Handle.FontColor = "a2";

            adj1Handle.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            adj1Handle.Link.Address = "x7";
            adj1Handle.Link.DisplayText = "y1";

            geometry.PlotDetails.TextStyles.Add(adj1Handle);

            GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle
            adj2Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            // This handle pairs adj2 with bounds 0 and maxAdj2, the same bounds that pin applies
            // in a2. It sits at (x4, t).
            adj2Handle.FontFamily = "adj2";
            adj2Handle.FontSize = "0";
            adj2Handle.FontColor = "maxAdj2";

            adj2Handle.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            adj2Handle.Link.Address = "x4";
            adj2Handle.Link.DisplayText = "t";

            geometry.PlotDetails.TextStyles.Add(adj2Handle);

            GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle
            adj3Handle = new GrapeCity.Documents.Excel.Drawing.OOModels.TextStyle();
            // This handle stores adj3, 0 and maxAdj3 in FontStyle, Alignment and Spacing rather
            // than in the three properties the other handles use. Anything that reads handles must
            // look in both places. The bounds match the pin applied in a3.
            adj3Handle.FontStyle = "adj3";
            adj3Handle.Alignment = "0";
            adj3Handle.Spacing = "maxAdj3";

            adj3Handle.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            adj3Handle.Link.Address = "r";
            adj3Handle.Link.DisplayText = "y1";

            geometry.PlotDetails.TextStyles.Add(adj3Handle);

            // LegendDetails holds five connection sites. Each has a Name and a Link point, and the
            // names are angle constants or 0.
            geometry.LegendDetails = new GrapeCity.Documents.Excel.Drawing.OOModels.StyleSet();

            geometry.LegendDetails.LinkedStyles = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle>();

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
            site1 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            // site1, site2 and site3 share the name 3cd4 and differ only in their points: (x6, t),
            // (x4, y1) and (q12, t).
            site1.Name = "3cd4";

            site1.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            site1.Link.Address = "x6";
            site1.Link.DisplayText = "t";

            geometry.LegendDetails.LinkedStyles.Add(site1);

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
            site2 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            site2.Name = "3cd4";

            site2.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            site2.Link.Address = "x4";
            site2.Link.DisplayText = "y1";

            geometry.LegendDetails.LinkedStyles.Add(site2);

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
            site3 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            site3.Name = "3cd4";

            site3.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            site3.Link.Address = "q12";
            site3.Link.DisplayText = "t";

            geometry.LegendDetails.LinkedStyles.Add(site3);

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
            site4 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            // site4 uses cd4 at (ix, b), so it is at the bottom edge and midway between the two
            // curves. site5 uses 0 at (x8, y1).
            site4.Name = "cd4";

            site4.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            site4.Link.Address = "ix";
            site4.Link.DisplayText = "b";

            geometry.LegendDetails.LinkedStyles.Add(site4);

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle
            site5 = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkedStyle();
            site5.Name = "0";

            site5.Link = new
            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();

            site5.Link.Address = "x8";
            site5.Link.DisplayText = "y1";

            geometry.LegendDetails.LinkedStyles.Add(site5);

            // TitleText carries the four frame names l, t, r and b in Family, Size, Color and
            // Style. The text area therefore spans the whole shape box rather than a computed
            // inset.
            geometry.TitleText = new GrapeCity.Documents.Excel.Drawing.OOModels.FontSettings();
            geometry.TitleText.Family = "l";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "r";
            geometry.TitleText.Style = "b";

            // Entries lists three paths in order: outline, shade, then stroke. Each path is a
            // SeriesEntry whose Items are drawn in sequence from a move.
            geometry.Entries = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry>();

            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
            outlinePath = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();
            // The outline path is marked not visible. It is the closed outer region formed by (x6,
            // t), (x8, y1), (x7, y1), two arcs of radius wR by h, then (x4, y1).
            outlinePath.IsVisible = false;
            outlinePath.IsLocked = false;

            outlinePath.Items = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            outlineMove = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            // Each path begins with a PathMove. The following PathLine and arc items continue from
            // the current point, so reordering Items changes the drawn shape.
            outlineMove.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            outlineMovePoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            outlineMovePoint.Address = "x6";
            outlineMovePoint.DisplayText = "t";

            // Each move or line item takes a single LinkTarget point. Address holds the x formula
            // name and DisplayText holds the y formula name.
            outlineMove.Values.Add(outlineMovePoint);

            outlinePath.Items.Add(outlineMove);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            outlineLine1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            outlineLine1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            outlineLine1Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            outlineLine1Point.Address = "x8";
            outlineLine1Point.DisplayText = "y1";

            outlineLine1.Values.Add(outlineLine1Point);

            outlinePath.Items.Add(outlineLine1);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            outlineLine2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            outlineLine2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            outlineLine2Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            outlineLine2Point.Address = "x7";
            outlineLine2Point.DisplayText = "y1";

            outlineLine2.Values.Add(outlineLine2Point);

            outlinePath.Items.Add(outlineLine2);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            outlineArc1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            // A CellTextStyle item here stands for an arc rather than text. FontName and FontSize
            // hold the radii wR and h, and FontColor and FontStyle hold the start and sweep angle
            // names.
            outlineArc1.FontName = "wR";
            outlineArc1.FontSize = "h";
            outlineArc1.FontColor = "stAng3";
            outlineArc1.FontStyle = "swAng3";

            outlinePath.Items.Add(outlineArc1);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            outlineArc2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            outlineArc2.FontName = "wR";
            outlineArc2.FontSize = "h";
            // The second outline arc continues from where the first ends, using stAng2 and swAng2
            // from the dang2 formulas.
            outlineArc2.FontColor = "stAng2";
            outlineArc2.FontStyle = "swAng2";

            outlinePath.Items.Add(outlineArc2);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            outlineLine3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            outlineLine3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            outlineLine3Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            outlineLine3Point.Address = "x4";
            outlineLine3Point.DisplayText = "y1";

            outlineLine3.Values.Add(outlineLine3Point);

            outlinePath.Items.Add(outlineLine3);

            // An OptionalExtension with no settings ends this path's item list. It is the last
            // item in the outline and shade paths, but the stroke path has none.
            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
            outlineClose = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();

            outlinePath.Items.Add(outlineClose);

            geometry.Entries.Add(outlinePath);

            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
            shadePath = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();

            // Enum.Parse with the literal "darkenLess" throws ArgumentException if
            // ColorModification has no member of that name. The value sets how this path's fill is
            // shaded.
            shadePath.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification)System.Enum.
            Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification), "darkenLess");

            // Like the outline, the shade path is marked not visible. It runs from (wR, b),
            // through an arc of sweep cd4 starting at cd4, up to (th, t), then along an arc of
            // start cd2 and sweep -5400000 back.
            shadePath.IsVisible = false;
            shadePath.IsLocked = false;

            shadePath.Items = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            shadeMove = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            shadeMove.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            shadeMovePoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The shade region starts at (wR, b), on the bottom edge at the horizontal radius
            // found in the formulas.
            shadeMovePoint.Address = "wR";
            shadeMovePoint.DisplayText = "b";

            shadeMove.Values.Add(shadeMovePoint);

            shadePath.Items.Add(shadeMove);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            shadeArc1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            shadeArc1.FontName = "wR";
            shadeArc1.FontSize = "h";
            shadeArc1.FontColor = "cd4";
            shadeArc1.FontStyle = "cd4";

            shadePath.Items.Add(shadeArc1);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            shadeLine = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            shadeLine.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            shadeLinePoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            shadeLinePoint.Address = "th";
            shadeLinePoint.DisplayText = "t";

            shadeLine.Values.Add(shadeLinePoint);

            shadePath.Items.Add(shadeLine);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            shadeArc2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            shadeArc2.FontName = "wR";
            shadeArc2.FontSize = "h";
            shadeArc2.FontColor = "cd2";
            // This sweep is a fixed literal rather than a formula name, unlike the other arcs'
            // sweeps. The stroke path's last arc reuses the same start cd2 and literal sweep.
            shadeArc2.FontStyle = "-5400000";

            shadePath.Items.Add(shadeArc2);

            GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension
            shadeClose = new GrapeCity.Documents.Excel.Drawing.OOModels.OptionalExtension();

            shadePath.Items.Add(shadeClose);

            geometry.Entries.Add(shadePath);

            GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry
            strokePath = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry();

            // Kind is "none" for the stroke path. Its IsVisible is left at the type's default,
            // while the other two paths set it explicitly to false.
            strokePath.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification)System.Enum.
            Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ColorModification), "none");

            strokePath.IsLocked = false;

            strokePath.Items = new System.Collections.Generic.List
            <GrapeCity.Documents.Excel.Drawing.OOModels.CloneableBase>();

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeMove = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            strokeMove.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathMove;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeMovePoint = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // The stroke starts at (ix, iy), between the two curves at depth idy, and first
            // follows the stAng2/swAng2 arc.
            strokeMovePoint.Address = "ix";
            strokeMovePoint.DisplayText = "iy";

            strokeMove.Values.Add(strokeMovePoint);

            strokePath.Items.Add(strokeMove);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            strokeArc1 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            strokeArc1.FontName = "wR";
            strokeArc1.FontSize = "h";
            strokeArc1.FontColor = "stAng2";
            strokeArc1.FontStyle = "swAng2";

            strokePath.Items.Add(strokeArc1);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine1 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            strokeLine1.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine1Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            strokeLine1Point.Address = "x4";
            strokeLine1Point.DisplayText = "y1";

            // strokeLine1 through strokeLine4 trace (x4, y1), (x6, t), (x8, y1) and (x7, y1).
            // These are the same points the outline path visits, in a different order.
            strokeLine1.Values.Add(strokeLine1Point);

            strokePath.Items.Add(strokeLine1);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine2 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            strokeLine2.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine2Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            strokeLine2Point.Address = "x6";
            strokeLine2Point.DisplayText = "t";

            strokeLine2.Values.Add(strokeLine2Point);

            strokePath.Items.Add(strokeLine2);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine3 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            strokeLine3.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine3Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            strokeLine3Point.Address = "x8";
            strokeLine3Point.DisplayText = "y1";

            strokeLine3.Values.Add(strokeLine3Point);

            strokePath.Items.Add(strokeLine3);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine4 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            strokeLine4.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine4Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            strokeLine4Point.Address = "x7";
            strokeLine4Point.DisplayText = "y1";

            strokeLine4.Values.Add(strokeLine4Point);

            strokePath.Items.Add(strokeLine4);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            strokeArc2 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            strokeArc2.FontName = "wR";
            strokeArc2.FontSize = "h";
            // This arc starts at stAng3 but sweeps only swAng, not swAng3 as in the outline. It
            // therefore covers a shorter angle than the outline's matching arc.
            strokeArc2.FontColor = "stAng3";
            strokeArc2.FontStyle = "swAng";

            strokePath.Items.Add(strokeArc2);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine5 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();

            strokeLine5.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine5Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            // A line to (wR, b) returns to the start point of the shade path. The two arcs that
            // follow repeat the shade path's arcs and its line to (th, t).
            strokeLine5Point.Address = "wR";
            strokeLine5Point.DisplayText = "b";

            strokeLine5.Values.Add(strokeLine5Point);

            strokePath.Items.Add(strokeLine5);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            strokeArc3 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            strokeArc3.FontName = "wR";
            strokeArc3.FontSize = "h";
            strokeArc3.FontColor = "cd4";
            strokeArc3.FontStyle = "cd4";

            strokePath.Items.Add(strokeArc3);

            GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2
            strokeLine6 = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries2();
            strokeLine6.Range = GrapeCity.Documents.Excel.Drawing.OOModels.PathSegmentType.PathLine;

            GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget
            strokeLine6Point = new GrapeCity.Documents.Excel.Drawing.OOModels.LinkTarget();
            strokeLine6Point.Address = "th";
            strokeLine6Point.DisplayText = "t";

            strokeLine6.Values.Add(strokeLine6Point);

            strokePath.Items.Add(strokeLine6);

            GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle
            strokeArc4 = new GrapeCity.Documents.Excel.Drawing.OOModels.CellTextStyle();
            strokeArc4.FontName = "wR";
            strokeArc4.FontSize = "h";
            strokeArc4.FontColor = "cd2";
            // The stroke path has no closing item after this arc, so whatever reads the path
            // leaves it open.
            strokeArc4.FontStyle = "-5400000";

            strokePath.Items.Add(strokeArc4);

            geometry.Entries.Add(strokePath);

            // The returned model is complete and holds no links to shared state. Its formula names
            // are resolved only when the model is evaluated elsewhere.
            return geometry;
        }
    }
}
