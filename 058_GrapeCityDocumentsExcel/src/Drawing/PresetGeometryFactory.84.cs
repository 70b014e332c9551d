/*
 * Builds one preset shape definition as an object graph and computes nothing itself: every
 * coordinate, radius and angle is stored as a string naming a built-in value, an adjust value or a
 * guide, in the DrawingML guide formula syntax. Two adjust values feed a chain of guide formulas,
 * and the drag handles, connection sites, text area and three paths all refer to those guide
 * names. The lists are linked by name, so renaming or reordering a guide means checking every
 * later guide, handle, site and path point that uses it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    internal partial class PresetGeometryFactory
    {
        /// <summary>
        /// Returns a new, fully populated ChartModel on each call and shares no state, so callers
        /// may change the result freely. Items holds the adjust defaults, SecondaryItems the
        /// guides, PlotDetails the two handles, LegendDetails the connection sites, TitleText the
        /// text area and Entries the paths.
        /// </summary>
        private ChartModel BuildGeometry9()
        {
            // Each collection is created just before it is filled, so no list on the returned
            // object is left null.
            ChartModel geometry = new ChartModel();
            // Adjust values are the only inputs a user can change; "val n" makes the default a
            // literal, here 16667 for adj1 and 50000 for adj2.
            geometry.Items = new NameValueList();
            geometry.Items.Items = new List<NameValuePair>();
            NameValuePair adjust1 = new NameValuePair();
            adjust1.Name = "adj1";
            adjust1.Value = "val 16667";
            geometry.Items.Items.Add(adjust1);
            NameValuePair adjust2 = new NameValuePair();
            adjust2.Name = "adj2";
            adjust2.Value = "val 50000";
            geometry.Items.Items.Add(adjust2);
            // Guides are listed so that each formula uses only built-ins (w, h, l, t, r, b, hc,
            // wd8, wd32), adjust values or guides added above it, because DrawingML evaluates
            // guides in list order. Moving a guide above one it depends on would leave its name
            // unresolved.
            geometry.SecondaryItems = new NameValueList();
            geometry.SecondaryItems.Items = new List<NameValuePair>();
            // pin clamps adj1 into 0..33333; for example adj1 = 50000 gives a1 = 33333, and the
            // default 16667 passes through unchanged.
            NameValuePair guideA1 = new NameValuePair();
            guideA1.Name = "a1";
            guideA1.Value = "pin 0 adj1 33333";
            geometry.SecondaryItems.Items.Add(guideA1);
            // Clamps adj2 into 25000..75000, so adj2 = 10000 gives a2 = 25000 while the default
            // 50000 is kept.
            NameValuePair guideA2 = new NameValuePair();
            guideA2.Name = "a2";
            guideA2.Value = "pin 25000 adj2 75000";
            geometry.SecondaryItems.Items.Add(guideA2);
            // In "+- x y z" the result is x + y − z, so x10 = r − wd8; with w = 1000 and r = 1000
            // this is 1000 − 125 = 875, the inner point of the right-hand notch.
            NameValuePair guideX10 = new NameValuePair();
            guideX10.Name = "x10";
            guideX10.Value = "+- r 0 wd8";
            geometry.SecondaryItems.Items.Add(guideX10);
            NameValuePair guideDx2 = new NameValuePair();
            guideDx2.Name = "dx2";
            guideDx2.Value = "*/ w a2 200000";
            geometry.SecondaryItems.Items.Add(guideDx2);
            // x2 and x9 sit dx2 either side of the horizontal centre: with hc = 500 and dx2 = 250
            // they are 250 and 750.
            NameValuePair guideX2 = new NameValuePair();
            guideX2.Name = "x2";
            guideX2.Value = "+- hc 0 dx2";
            geometry.SecondaryItems.Items.Add(guideX2);
            NameValuePair guideX9 = new NameValuePair();
            guideX9.Name = "x9";
            guideX9.Value = "+- hc dx2 0";
            geometry.SecondaryItems.Items.Add(guideX9);
            // x3 and x8 step wd32 inward from x2 and x9 (31.25 for w = 1000, giving 281.25 and
            // 718.75); the rounded corners of radius wd32 end at these columns.
            NameValuePair guideX3 = new NameValuePair();
            guideX3.Name = "x3";
            guideX3.Value = "+- x2 wd32 0";
            geometry.SecondaryItems.Items.Add(guideX3);
            NameValuePair guideX8 = new NameValuePair();
            guideX8.Name = "x8";
            guideX8.Value = "+- x9 0 wd32";
            geometry.SecondaryItems.Items.Add(guideX8);
            // x5 and x6 step wd8 inward from x2 and x9 (375 and 625 for w = 1000); the vertical
            // edges of the folds drawn by the second and third paths sit on these columns.
            NameValuePair guideX5 = new NameValuePair();
            guideX5.Name = "x5";
            guideX5.Value = "+- x2 wd8 0";
            geometry.SecondaryItems.Items.Add(guideX5);
            NameValuePair guideX6 = new NameValuePair();
            guideX6.Name = "x6";
            guideX6.Value = "+- x9 0 wd8";
            geometry.SecondaryItems.Items.Add(guideX6);
            // x4 = x5 − wd32 and x7 = x6 + wd32 depend on x5 and x6, so they must stay after them;
            // for w = 1000 they are 343.75 and 656.25.
            NameValuePair guideX4 = new NameValuePair();
            guideX4.Name = "x4";
            guideX4.Value = "+- x5 0 wd32";
            geometry.SecondaryItems.Items.Add(guideX4);
            NameValuePair guideX7 = new NameValuePair();
            guideX7.Name = "x7";
            guideX7.Value = "+- x6 wd32 0";
            geometry.SecondaryItems.Items.Add(guideX7);
            // With h = 600 and a1 = 16667, dy1 = 600·16667/200000 ≈ 50 and y1 = b − dy1 ≈ 550 when
            // b = 600.
            NameValuePair guideDy1 = new NameValuePair();
            guideDy1.Name = "dy1";
            guideDy1.Value = "*/ h a1 200000";
            geometry.SecondaryItems.Items.Add(guideDy1);
            NameValuePair guideY1 = new NameValuePair();
            guideY1.Name = "y1";
            guideY1.Value = "+- b 0 dy1";
            geometry.SecondaryItems.Items.Add(guideY1);
            // dy2 is twice dy1, about 100 for h = 600, which gives y2 ≈ 500 measured up from the
            // bottom.
            NameValuePair guideDy2 = new NameValuePair();
            guideDy2.Name = "dy2";
            guideDy2.Value = "*/ h a1 100000";
            geometry.SecondaryItems.Items.Add(guideDy2);
            NameValuePair guideY2 = new NameValuePair();
            guideY2.Name = "y2";
            guideY2.Value = "+- b 0 dy2";
            geometry.SecondaryItems.Items.Add(guideY2);
            // y4 = t + dy2 ≈ 100 is the top of the side sections; since y2 = b − dy2, the side
            // sections span the same height as the centre section, offset down by dy2.
            NameValuePair guideY4 = new NameValuePair();
            guideY4.Name = "y4";
            guideY4.Value = "+- t dy2 0";
            geometry.SecondaryItems.Items.Add(guideY4);
            // In "+/ x y z" the result is (x + y)/z, so y3 is halfway between y4 and b: (100 +
            // 600)/2 = 350, the height of both notch points.
            NameValuePair guideY3 = new NameValuePair();
            guideY3.Name = "y3";
            guideY3.Value = "+/ y4 b 2";
            geometry.SecondaryItems.Items.Add(guideY3);
            // hR = h·a1/400000 ≈ 25 for h = 600 is the vertical arc radius used by every arc,
            // paired with wd32 as the horizontal radius.
            NameValuePair guideHR = new NameValuePair();
            guideHR.Name = "hR";
            guideHR.Value = "*/ h a1 400000";
            geometry.SecondaryItems.Items.Add(guideHR);
            // y6 = b − hR ≈ 575 and y7 = y1 − hR ≈ 525 mark where the fold curves and the vertical
            // fold lines end.
            NameValuePair guideY6 = new NameValuePair();
            guideY6.Name = "y6";
            guideY6.Value = "+- b 0 hR";
            geometry.SecondaryItems.Items.Add(guideY6);
            NameValuePair guideY7 = new NameValuePair();
            guideY7.Name = "y7";
            guideY7.Value = "+- y1 0 hR";
            geometry.SecondaryItems.Items.Add(guideY7);
            // Each handle names one adjust value, a range and a position; its range must match the
            // pin bounds in a1 or a2, or dragging could store values that the guides then clamp.
            geometry.PlotDetails = new StyleList();
            geometry.PlotDetails.TextStyles = new List<TextStyle>();
            geometry.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
            // Drives adj1 between 0 and 33333, matching a1's pin, and sits at (hc, y2), so it
            // moves up and down with the bottom of the centre section.
            TextStyle handle1 = new TextStyle();
            handle1.FontStyle = "adj1";
            handle1.Alignment = "0";
            handle1.Spacing = "33333";
            handle1.Link = new LinkTarget();
            handle1.Link.Address = "hc";
            handle1.Link.DisplayText = "y2";
            geometry.PlotDetails.TextStyles.Add(handle1);
            // Drives adj2 between 25000 and 75000, matching a2's pin; it is stored through a
            // different set of properties than the first handle and sits at (x2, b), on the left
            // edge of the centre section.
            TextStyle handle2 = new TextStyle();
            handle2.FontFamily = "adj2";
            handle2.FontSize = "25000";
            handle2.FontColor = "75000";
            handle2.Link = new LinkTarget();
            handle2.Link.Address = "x2";
            handle2.Link.DisplayText = "b";
            geometry.PlotDetails.TextStyles.Add(handle2);
            // Four connection sites, each an angle name and a point: top centre, the left notch
            // (wd8, y3), bottom of the centre section (hc, y2) and the right notch (x10, y3).
            geometry.LegendDetails = new StyleSet();
            geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
            LinkedStyle site1 = new LinkedStyle();
            site1.Name = "3cd4";
            site1.Link = new LinkTarget();
            site1.Link.Address = "hc";
            site1.Link.DisplayText = "t";
            geometry.LegendDetails.LinkedStyles.Add(site1);
            LinkedStyle site2 = new LinkedStyle();
            site2.Name = "cd2";
            site2.Link = new LinkTarget();
            site2.Link.Address = "wd8";
            site2.Link.DisplayText = "y3";
            geometry.LegendDetails.LinkedStyles.Add(site2);
            LinkedStyle site3 = new LinkedStyle();
            site3.Name = "cd4";
            site3.Link = new LinkTarget();
            site3.Link.Address = "hc";
            site3.Link.DisplayText = "y2";
            geometry.LegendDetails.LinkedStyles.Add(site3);
            LinkedStyle site4 = new LinkedStyle();
            site4.Name = "0";
            site4.Link = new LinkTarget();
            site4.Link.Address = "x10";
            site4.Link.DisplayText = "y3";
            geometry.LegendDetails.LinkedStyles.Add(site4);
            // The four values name the left, top, right and bottom bounds of the text area in
            // turn: columns x2 to x9 and rows t to y2, i.e. the centre section above its lower
            // fold.
            geometry.TitleText = new FontSettings();
            geometry.TitleText.Family = "x2";
            geometry.TitleText.Size = "t";
            geometry.TitleText.Color = "x9";
            geometry.TitleText.Style = "y2";
            // Three paths are added in drawing order: the filled outline, the shaded fold pieces,
            // then an unfilled outline with fold lines drawn over them.
            geometry.Entries = new List<SeriesEntry>();
            // The first path's IsVisible is false and its Kind is left at the default. It traces
            // the full outer boundary once and closes back to (l, b).
            SeriesEntry path1 = new SeriesEntry();
            path1.IsVisible = false;
            path1.IsLocked = false;
            path1.Items = new List<CloneableBase>();
            // Each path or subpath begins with a PathMove; the following PathLine and arc items
            // continue from the current point, so their order defines the shape.
            DataSeries2 move1 = new DataSeries2();
            move1.Range = PathSegmentType.PathMove;
            LinkTarget point1 = new LinkTarget();
            point1.Address = "l";
            point1.DisplayText = "b";
            move1.Values.Add(point1);
            path1.Items.Add(move1);
            DataSeries2 line1 = new DataSeries2();
            line1.Range = PathSegmentType.PathLine;
            LinkTarget point2 = new LinkTarget();
            point2.Address = "x4";
            point2.DisplayText = "b";
            line1.Values.Add(point2);
            path1.Items.Add(line1);
            // The four arc values are, in order, horizontal radius, vertical radius, start angle
            // and sweep angle. Angles are in 60000ths of a degree, so cd4 is 90° and -10800000
            // sweeps back 180°, turning around the bottom-left fold corner.
            CellTextStyle arc1 = new CellTextStyle();
            arc1.FontName = "wd32";
            arc1.FontSize = "hR";
            arc1.FontColor = "cd4";
            arc1.FontStyle = "-10800000";
            path1.Items.Add(arc1);
            DataSeries2 line2 = new DataSeries2();
            line2.Range = PathSegmentType.PathLine;
            LinkTarget point3 = new LinkTarget();
            point3.Address = "x3";
            point3.DisplayText = "y1";
            line2.Values.Add(point3);
            path1.Items.Add(line2);
            CellTextStyle arc2 = new CellTextStyle();
            arc2.FontName = "wd32";
            arc2.FontSize = "hR";
            arc2.FontColor = "cd4";
            arc2.FontStyle = "cd2";
            path1.Items.Add(arc2);
            DataSeries2 line3 = new DataSeries2();
            line3.Range = PathSegmentType.PathLine;
            LinkTarget point4 = new LinkTarget();
            point4.Address = "x8";
            point4.DisplayText = "y2";
            line3.Values.Add(point4);
            path1.Items.Add(line3);
            CellTextStyle arc3 = new CellTextStyle();
            arc3.FontName = "wd32";
            arc3.FontSize = "hR";
            arc3.FontColor = "3cd4";
            arc3.FontStyle = "cd2";
            path1.Items.Add(arc3);
            DataSeries2 line4 = new DataSeries2();
            line4.Range = PathSegmentType.PathLine;
            LinkTarget point5 = new LinkTarget();
            point5.Address = "x7";
            point5.DisplayText = "y1";
            line4.Values.Add(point5);
            path1.Items.Add(line4);
            CellTextStyle arc4 = new CellTextStyle();
            arc4.FontName = "wd32";
            arc4.FontSize = "hR";
            arc4.FontColor = "3cd4";
            arc4.FontStyle = "-10800000";
            path1.Items.Add(arc4);
            // Runs to the bottom-right corner; the next two lines cut the notch into (x10, y3) and
            // back out to (r, y4), mirroring the left notch traced at the end of this path.
            DataSeries2 line5 = new DataSeries2();
            line5.Range = PathSegmentType.PathLine;
            LinkTarget point6 = new LinkTarget();
            point6.Address = "r";
            point6.DisplayText = "b";
            line5.Values.Add(point6);
            path1.Items.Add(line5);
            DataSeries2 line6 = new DataSeries2();
            line6.Range = PathSegmentType.PathLine;
            LinkTarget point7 = new LinkTarget();
            point7.Address = "x10";
            point7.DisplayText = "y3";
            line6.Values.Add(point7);
            path1.Items.Add(line6);
            DataSeries2 line7 = new DataSeries2();
            line7.Range = PathSegmentType.PathLine;
            LinkTarget point8 = new LinkTarget();
            point8.Address = "r";
            point8.DisplayText = "y4";
            line7.Values.Add(point8);
            path1.Items.Add(line7);
            // Climbs the right edge of the centre section from y4 up to hR, where the top-right
            // corner arc begins.
            DataSeries2 line8 = new DataSeries2();
            line8.Range = PathSegmentType.PathLine;
            LinkTarget point9 = new LinkTarget();
            point9.Address = "x9";
            point9.DisplayText = "y4";
            line8.Values.Add(point9);
            path1.Items.Add(line8);
            DataSeries2 line9 = new DataSeries2();
            line9.Range = PathSegmentType.PathLine;
            LinkTarget point10 = new LinkTarget();
            point10.Address = "x9";
            point10.DisplayText = "hR";
            line9.Values.Add(point10);
            path1.Items.Add(line9);
            // A sweep of -5400000 is a 90° turn; the start angle 0 begins the corner at its
            // right-hand side, curving the centre section's top-right corner into the top edge.
            CellTextStyle arc5 = new CellTextStyle();
            arc5.FontName = "wd32";
            arc5.FontSize = "hR";
            arc5.FontColor = "0";
            arc5.FontStyle = "-5400000";
            path1.Items.Add(arc5);
            DataSeries2 line10 = new DataSeries2();
            line10.Range = PathSegmentType.PathLine;
            LinkTarget point11 = new LinkTarget();
            point11.Address = "x3";
            point11.DisplayText = "t";
            line10.Values.Add(point11);
            path1.Items.Add(line10);
            CellTextStyle arc6 = new CellTextStyle();
            arc6.FontName = "wd32";
            arc6.FontSize = "hR";
            arc6.FontColor = "3cd4";
            arc6.FontStyle = "-5400000";
            path1.Items.Add(arc6);
            DataSeries2 line11 = new DataSeries2();
            line11.Range = PathSegmentType.PathLine;
            LinkTarget point12 = new LinkTarget();
            point12.Address = "x2";
            point12.DisplayText = "y4";
            line11.Values.Add(point12);
            path1.Items.Add(line11);
            // Returns along y4 to the left edge, then goes inward to the left notch point (wd8,
            // y3); the closing item then draws the last edge back down to (l, b).
            DataSeries2 line12 = new DataSeries2();
            line12.Range = PathSegmentType.PathLine;
            LinkTarget point13 = new LinkTarget();
            point13.Address = "l";
            point13.DisplayText = "y4";
            line12.Values.Add(point13);
            path1.Items.Add(line12);
            DataSeries2 line13 = new DataSeries2();
            line13.Range = PathSegmentType.PathLine;
            LinkTarget point14 = new LinkTarget();
            point14.Address = "wd8";
            point14.DisplayText = "y3";
            line13.Values.Add(point14);
            path1.Items.Add(line13);
            // The OptionalExtension item closes the current subpath; here it ends the first
            // outline before the path is added to Entries.
            OptionalExtension close1 = new OptionalExtension();
            path1.Items.Add(close1);
            geometry.Entries.Add(path1);
            // The second path draws only the two small pieces folded under the centre section,
            // using "darkenLess" as its Kind so they render darker than the main shape, and like
            // the first path its IsVisible is false.
            SeriesEntry path2 = new SeriesEntry();
            path2.IsVisible = false;
            // Enum.Parse matches the member name exactly and case-sensitively, so a misspelled
            // string throws ArgumentException when this method runs instead of producing a wrong
            // value.
            path2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
            path2.IsLocked = false;
            path2.Items = new List<CloneableBase>();
            // The left fold piece: from (x5, y6) an arc turns up to (x3, y1), a second arc turns
            // to (x5, y2), and the subpath closes down the x5 column.
            DataSeries2 move2 = new DataSeries2();
            move2.Range = PathSegmentType.PathMove;
            LinkTarget point15 = new LinkTarget();
            point15.Address = "x5";
            point15.DisplayText = "y6";
            move2.Values.Add(point15);
            path2.Items.Add(move2);
            CellTextStyle arc7 = new CellTextStyle();
            arc7.FontName = "wd32";
            arc7.FontSize = "hR";
            arc7.FontColor = "0";
            arc7.FontStyle = "-5400000";
            path2.Items.Add(arc7);
            DataSeries2 line14 = new DataSeries2();
            line14.Range = PathSegmentType.PathLine;
            LinkTarget point16 = new LinkTarget();
            point16.Address = "x3";
            point16.DisplayText = "y1";
            line14.Values.Add(point16);
            path2.Items.Add(line14);
            CellTextStyle arc8 = new CellTextStyle();
            arc8.FontName = "wd32";
            arc8.FontSize = "hR";
            arc8.FontColor = "cd4";
            arc8.FontStyle = "cd2";
            path2.Items.Add(arc8);
            DataSeries2 line15 = new DataSeries2();
            line15.Range = PathSegmentType.PathLine;
            LinkTarget point17 = new LinkTarget();
            point17.Address = "x5";
            point17.DisplayText = "y2";
            line15.Values.Add(point17);
            path2.Items.Add(line15);
            OptionalExtension close2 = new OptionalExtension();
            path2.Items.Add(close2);
            // The right fold piece mirrors the left one, starting at (x6, y6) and returning to
            // (x6, y2), so a second PathMove begins a separate closed region inside the same path.
            DataSeries2 move3 = new DataSeries2();
            move3.Range = PathSegmentType.PathMove;
            LinkTarget point18 = new LinkTarget();
            point18.Address = "x6";
            point18.DisplayText = "y6";
            move3.Values.Add(point18);
            path2.Items.Add(move3);
            CellTextStyle arc9 = new CellTextStyle();
            arc9.FontName = "wd32";
            arc9.FontSize = "hR";
            arc9.FontColor = "cd2";
            arc9.FontStyle = "cd4";
            path2.Items.Add(arc9);
            DataSeries2 line16 = new DataSeries2();
            line16.Range = PathSegmentType.PathLine;
            LinkTarget point19 = new LinkTarget();
            point19.Address = "x8";
            point19.DisplayText = "y1";
            line16.Values.Add(point19);
            path2.Items.Add(line16);
            CellTextStyle arc10 = new CellTextStyle();
            arc10.FontName = "wd32";
            arc10.FontSize = "hR";
            arc10.FontColor = "cd4";
            arc10.FontStyle = "-10800000";
            path2.Items.Add(arc10);
            DataSeries2 line17 = new DataSeries2();
            line17.Range = PathSegmentType.PathLine;
            LinkTarget point20 = new LinkTarget();
            point20.Address = "x6";
            point20.DisplayText = "y2";
            line17.Values.Add(point20);
            path2.Items.Add(line17);
            OptionalExtension close3 = new OptionalExtension();
            path2.Items.Add(close3);
            geometry.Entries.Add(path2);
            // The third path uses Kind "none" and leaves IsVisible unset. It traces the outer
            // boundary in the opposite direction to the first path, then adds separate open
            // strokes for the fold edges.
            SeriesEntry path3 = new SeriesEntry();
            path3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
            path3.IsLocked = false;
            path3.Items = new List<CloneableBase>();
            // Goes from (l, b) to the left notch first, unlike the first path, which reached that
            // notch last; the sequence of corners is the first path's read backwards.
            DataSeries2 move4 = new DataSeries2();
            move4.Range = PathSegmentType.PathMove;
            LinkTarget point21 = new LinkTarget();
            point21.Address = "l";
            point21.DisplayText = "b";
            move4.Values.Add(point21);
            path3.Items.Add(move4);
            DataSeries2 line18 = new DataSeries2();
            line18.Range = PathSegmentType.PathLine;
            LinkTarget point22 = new LinkTarget();
            point22.Address = "wd8";
            point22.DisplayText = "y3";
            line18.Values.Add(point22);
            path3.Items.Add(line18);
            DataSeries2 line19 = new DataSeries2();
            line19.Range = PathSegmentType.PathLine;
            LinkTarget point23 = new LinkTarget();
            point23.Address = "l";
            point23.DisplayText = "y4";
            line19.Values.Add(point23);
            path3.Items.Add(line19);
            DataSeries2 line20 = new DataSeries2();
            line20.Range = PathSegmentType.PathLine;
            LinkTarget point24 = new LinkTarget();
            point24.Address = "x2";
            point24.DisplayText = "y4";
            line20.Values.Add(point24);
            path3.Items.Add(line20);
            DataSeries2 line21 = new DataSeries2();
            line21.Range = PathSegmentType.PathLine;
            LinkTarget point25 = new LinkTarget();
            point25.Address = "x2";
            point25.DisplayText = "hR";
            line21.Values.Add(point25);
            path3.Items.Add(line21);
            CellTextStyle arc11 = new CellTextStyle();
            arc11.FontName = "wd32";
            arc11.FontSize = "hR";
            arc11.FontColor = "cd2";
            arc11.FontStyle = "cd4";
            path3.Items.Add(arc11);
            DataSeries2 line22 = new DataSeries2();
            line22.Range = PathSegmentType.PathLine;
            LinkTarget point26 = new LinkTarget();
            point26.Address = "x8";
            point26.DisplayText = "t";
            line22.Values.Add(point26);
            path3.Items.Add(line22);
            CellTextStyle arc12 = new CellTextStyle();
            arc12.FontName = "wd32";
            arc12.FontSize = "hR";
            arc12.FontColor = "3cd4";
            arc12.FontStyle = "cd4";
            path3.Items.Add(arc12);
            DataSeries2 line23 = new DataSeries2();
            line23.Range = PathSegmentType.PathLine;
            LinkTarget point27 = new LinkTarget();
            point27.Address = "x9";
            point27.DisplayText = "y4";
            line23.Values.Add(point27);
            path3.Items.Add(line23);
            DataSeries2 line24 = new DataSeries2();
            line24.Range = PathSegmentType.PathLine;
            LinkTarget point28 = new LinkTarget();
            point28.Address = "x9";
            point28.DisplayText = "y4";
            line24.Values.Add(point28);
            path3.Items.Add(line24);
            DataSeries2 line25 = new DataSeries2();
            line25.Range = PathSegmentType.PathLine;
            LinkTarget point29 = new LinkTarget();
            point29.Address = "r";
            point29.DisplayText = "y4";
            line25.Values.Add(point29);
            path3.Items.Add(line25);
            DataSeries2 line26 = new DataSeries2();
            line26.Range = PathSegmentType.PathLine;
            LinkTarget point30 = new LinkTarget();
            point30.Address = "x10";
            point30.DisplayText = "y3";
            line26.Values.Add(point30);
            path3.Items.Add(line26);
            DataSeries2 line27 = new DataSeries2();
            line27.Range = PathSegmentType.PathLine;
            LinkTarget point31 = new LinkTarget();
            point31.Address = "r";
            point31.DisplayText = "b";
            line27.Values.Add(point31);
            path3.Items.Add(line27);
            DataSeries2 line28 = new DataSeries2();
            line28.Range = PathSegmentType.PathLine;
            LinkTarget point32 = new LinkTarget();
            point32.Address = "x7";
            point32.DisplayText = "b";
            line28.Values.Add(point32);
            path3.Items.Add(line28);
            CellTextStyle arc13 = new CellTextStyle();
            arc13.FontName = "wd32";
            arc13.FontSize = "hR";
            arc13.FontColor = "cd4";
            arc13.FontStyle = "cd2";
            path3.Items.Add(arc13);
            DataSeries2 line29 = new DataSeries2();
            line29.Range = PathSegmentType.PathLine;
            LinkTarget point33 = new LinkTarget();
            point33.Address = "x8";
            point33.DisplayText = "y1";
            line29.Values.Add(point33);
            path3.Items.Add(line29);
            CellTextStyle arc14 = new CellTextStyle();
            arc14.FontName = "wd32";
            arc14.FontSize = "hR";
            arc14.FontColor = "cd4";
            arc14.FontStyle = "-10800000";
            path3.Items.Add(arc14);
            DataSeries2 line30 = new DataSeries2();
            line30.Range = PathSegmentType.PathLine;
            LinkTarget point34 = new LinkTarget();
            point34.Address = "x3";
            point34.DisplayText = "y2";
            line30.Values.Add(point34);
            path3.Items.Add(line30);
            CellTextStyle arc15 = new CellTextStyle();
            arc15.FontName = "wd32";
            arc15.FontSize = "hR";
            arc15.FontColor = "3cd4";
            arc15.FontStyle = "-10800000";
            path3.Items.Add(arc15);
            DataSeries2 line31 = new DataSeries2();
            line31.Range = PathSegmentType.PathLine;
            LinkTarget point35 = new LinkTarget();
            point35.Address = "x4";
            point35.DisplayText = "y1";
            line31.Values.Add(point35);
            path3.Items.Add(line31);
            CellTextStyle arc16 = new CellTextStyle();
            arc16.FontName = "wd32";
            arc16.FontSize = "hR";
            arc16.FontColor = "3cd4";
            arc16.FontStyle = "cd2";
            path3.Items.Add(arc16);
            // Closes the boundary; every item after this starts with its own PathMove, so the four
            // fold lines are open segments that are not joined to the outline or to each other.
            OptionalExtension close4 = new OptionalExtension();
            path3.Items.Add(close4);
            // The vertical edges of the two fold pieces: at x5 and at x6, each running between y2
            // and y6.
            DataSeries2 move5 = new DataSeries2();
            move5.Range = PathSegmentType.PathMove;
            LinkTarget point36 = new LinkTarget();
            point36.Address = "x5";
            point36.DisplayText = "y2";
            move5.Values.Add(point36);
            path3.Items.Add(move5);
            DataSeries2 line32 = new DataSeries2();
            line32.Range = PathSegmentType.PathLine;
            LinkTarget point37 = new LinkTarget();
            point37.Address = "x5";
            point37.DisplayText = "y6";
            line32.Values.Add(point37);
            path3.Items.Add(line32);
            DataSeries2 move6 = new DataSeries2();
            move6.Range = PathSegmentType.PathMove;
            LinkTarget point38 = new LinkTarget();
            point38.Address = "x6";
            point38.DisplayText = "y6";
            move6.Values.Add(point38);
            path3.Items.Add(move6);
            DataSeries2 line33 = new DataSeries2();
            line33.Range = PathSegmentType.PathLine;
            LinkTarget point39 = new LinkTarget();
            point39.Address = "x6";
            point39.DisplayText = "y2";
            line33.Values.Add(point39);
            path3.Items.Add(line33);
            // The vertical lines at the sides of the centre section: from y7 up to y4 at x2, and
            // from y4 back down to y7 at x9.
            DataSeries2 move7 = new DataSeries2();
            move7.Range = PathSegmentType.PathMove;
            LinkTarget point40 = new LinkTarget();
            point40.Address = "x2";
            point40.DisplayText = "y7";
            move7.Values.Add(point40);
            path3.Items.Add(move7);
            DataSeries2 line34 = new DataSeries2();
            line34.Range = PathSegmentType.PathLine;
            LinkTarget point41 = new LinkTarget();
            point41.Address = "x2";
            point41.DisplayText = "y4";
            line34.Values.Add(point41);
            path3.Items.Add(line34);
            DataSeries2 move8 = new DataSeries2();
            move8.Range = PathSegmentType.PathMove;
            LinkTarget point42 = new LinkTarget();
            point42.Address = "x9";
            point42.DisplayText = "y4";
            move8.Values.Add(point42);
            path3.Items.Add(move8);
            DataSeries2 line35 = new DataSeries2();
            line35.Range = PathSegmentType.PathLine;
            LinkTarget point43 = new LinkTarget();
            point43.Address = "x9";
            point43.DisplayText = "y7";
            line35.Values.Add(point43);
            path3.Items.Add(line35);
            // The third path is added last, so its outline and fold lines lie over the filled
            // regions of the first two.
            geometry.Entries.Add(path3);
            return geometry;
        }
    }
}
