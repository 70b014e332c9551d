  
  /*
   * Builds a preset shape definition as data: named guide formulas, a text rectangle and one path
   * whose coordinates are all guide names kept as strings, not computed values. The method fills
   * one model object in three steps. First come the guide list under SecondaryItems, then the text
   * rectangle in TitleText, then the path items under Entries. The path has two subpaths. The
   * first moves to a point on an outer ellipse, arcs, draws a line to a smaller ellipse near the
   * bottom and arcs again. The second starts a separate full elliptical arc.
   */
  namespace GrapeCity.Documents.Excel.Drawing
  {
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
    internal partial class PresetGeometryFactory
    {
      private ChartModel CreateArcGeometry2()
      {
        ChartModel geometry = new ChartModel();
        geometry.SecondaryItems = new NameValueList();
        // Each formula refers only to built-in names (ss, wd2, hd4, hc, b, cd2) or to guides added
        // above it, so keep this order when inserting or moving guides.
        geometry.SecondaryItems.Items = new List<NameValuePair>();
        NameValuePair guideD = new NameValuePair();
        guideD.Name = "d";
        // Worked example for a 200×100 shape: ss is 100, so d is 5, and then rw2 is 100-5=95 and
        // rh2 is 25-5=20.
        guideD.Value = "*/ ss 1 20";
        geometry.SecondaryItems.Items.Add(guideD);
        NameValuePair guideRw2 = new NameValuePair();
        guideRw2.Name = "rw2";
        guideRw2.Value = "+- wd2 0 d";
        geometry.SecondaryItems.Items.Add(guideRw2);
        NameValuePair guideRh2 = new NameValuePair();
        guideRh2.Name = "rh2";
        guideRh2.Value = "+- hd4 0 d";
        geometry.SecondaryItems.Items.Add(guideRh2);
        NameValuePair guideT1 = new NameValuePair();
        guideT1.Name = "t1";
        // In DrawingML angle units (60000ths of a degree), 480000 is 8°. For the 200×100 example,
        // t1 ≈ 100·cos 8° ≈ 99.0 and t2 ≈ 25·sin 8° ≈ 3.5.
        guideT1.Value = "cos wd2 480000";
        geometry.SecondaryItems.Items.Add(guideT1);
        NameValuePair guideT2 = new NameValuePair();
        guideT2.Name = "t2";
        guideT2.Value = "sin hd4 480000";
        geometry.SecondaryItems.Items.Add(guideT2);
        NameValuePair guideDa = new NameValuePair();
        guideDa.Name = "da";
        // da is the angle of the vector (t1, t2), about 2.0° in the example, so 2da is about 4.0°.
        guideDa.Value = "at2 t1 t2";
        geometry.SecondaryItems.Items.Add(guideDa);
        NameValuePair guideDoubleDa = new NameValuePair();
        guideDoubleDa.Name = "2da";
        guideDoubleDa.Value = "*/ da 2 1";
        geometry.SecondaryItems.Items.Add(guideDoubleDa);
        NameValuePair guideStAng1 = new NameValuePair();
        guideStAng1.Name = "stAng1";
        // With cd2 being 180°, the example gives stAng1 ≈ 178°, swAng1 ≈ 184° and swAng3 ≈ 176°.
        guideStAng1.Value = "+- cd2 0 da";
        geometry.SecondaryItems.Items.Add(guideStAng1);
        NameValuePair guideSwAng1 = new NameValuePair();
        guideSwAng1.Name = "swAng1";
        guideSwAng1.Value = "+- cd2 2da 0";
        geometry.SecondaryItems.Items.Add(guideSwAng1);
        NameValuePair guideSwAng3 = new NameValuePair();
        guideSwAng3.Name = "swAng3";
        guideSwAng3.Value = "+- cd2 0 2da";
        geometry.SecondaryItems.Items.Add(guideSwAng3);
        NameValuePair guideRw3 = new NameValuePair();
        guideRw3.Name = "rw3";
        // The inner ellipse has a quarter of the outer radii; in the example that is 25 by 6.25.
        guideRw3.Value = "*/ wd2 1 4";
        geometry.SecondaryItems.Items.Add(guideRw3);
        NameValuePair guideRh3 = new NameValuePair();
        guideRh3.Name = "rh3";
        guideRh3.Value = "*/ hd4 1 4";
        geometry.SecondaryItems.Items.Add(guideRh3);
        NameValuePair guideCt1 = new NameValuePair();
        guideCt1.Name = "ct1";
        // ct1, st1, m1 and n1 together give n1 = wd2·hd4/√((hd4·cos)²+(wd2·sin)²), the radius of
        // the wd2-by-hd4 ellipse at angle stAng1. This places (x1, y1) exactly on that ellipse,
        // centred at (hc, hd4).
        guideCt1.Value = "cos hd4 stAng1";
        geometry.SecondaryItems.Items.Add(guideCt1);
        NameValuePair guideSt1 = new NameValuePair();
        guideSt1.Name = "st1";
        guideSt1.Value = "sin wd2 stAng1";
        geometry.SecondaryItems.Items.Add(guideSt1);
        NameValuePair guideM1 = new NameValuePair();
        guideM1.Name = "m1";
        guideM1.Value = "mod ct1 st1 0";
        geometry.SecondaryItems.Items.Add(guideM1);
        NameValuePair guideN1 = new NameValuePair();
        guideN1.Name = "n1";
        guideN1.Value = "*/ wd2 hd4 m1";
        geometry.SecondaryItems.Items.Add(guideN1);
        NameValuePair guideDx1 = new NameValuePair();
        guideDx1.Name = "dx1";
        guideDx1.Value = "cos n1 stAng1";
        geometry.SecondaryItems.Items.Add(guideDx1);
        NameValuePair guideDy1 = new NameValuePair();
        guideDy1.Name = "dy1";
        guideDy1.Value = "sin n1 stAng1";
        geometry.SecondaryItems.Items.Add(guideDy1);
        NameValuePair guideX1 = new NameValuePair();
        guideX1.Name = "x1";
        guideX1.Value = "+- hc dx1 0";
        geometry.SecondaryItems.Items.Add(guideX1);
        NameValuePair guideY1 = new NameValuePair();
        guideY1.Name = "y1";
        guideY1.Value = "+- hd4 dy1 0";
        geometry.SecondaryItems.Items.Add(guideY1);
        NameValuePair guideCt3 = new NameValuePair();
        guideCt3.Name = "ct3";
        // This block uses the same ellipse-radius construction as the guides for (x1, y1), applied
        // to the inner ellipse at angle da. That ellipse is centred horizontally at hc and
        // vertically at vc3, which is rh3 above the bottom edge b.
        guideCt3.Value = "cos rh3 da";
        geometry.SecondaryItems.Items.Add(guideCt3);
        NameValuePair guideSt3 = new NameValuePair();
        guideSt3.Name = "st3";
        guideSt3.Value = "sin rw3 da";
        geometry.SecondaryItems.Items.Add(guideSt3);
        NameValuePair guideM3 = new NameValuePair();
        guideM3.Name = "m3";
        guideM3.Value = "mod ct3 st3 0";
        geometry.SecondaryItems.Items.Add(guideM3);
        NameValuePair guideN3 = new NameValuePair();
        guideN3.Name = "n3";
        guideN3.Value = "*/ rw3 rh3 m3";
        geometry.SecondaryItems.Items.Add(guideN3);
        NameValuePair guideDx3 = new NameValuePair();
        guideDx3.Name = "dx3";
        guideDx3.Value = "cos n3 da";
        geometry.SecondaryItems.Items.Add(guideDx3);
        NameValuePair guideDy3 = new NameValuePair();
        guideDy3.Name = "dy3";
        guideDy3.Value = "sin n3 da";
        geometry.SecondaryItems.Items.Add(guideDy3);
        NameValuePair guideX3 = new NameValuePair();
        guideX3.Name = "x3";
        guideX3.Value = "+- hc dx3 0";
        geometry.SecondaryItems.Items.Add(guideX3);
        NameValuePair guideVc3 = new NameValuePair();
        guideVc3.Name = "vc3";
        guideVc3.Value = "+- b 0 rh3";
        geometry.SecondaryItems.Items.Add(guideVc3);
        NameValuePair guideY2 = new NameValuePair();
        guideY2.Name = "y2";
        guideY2.Value = "+- vc3 dy3 0";
        geometry.SecondaryItems.Items.Add(guideY2);
        NameValuePair guideX2 = new NameValuePair();
        guideX2.Name = "x2";
        // x2 = wd2 - rw2, which works out to d (5 in the example). Combined with hd4, it puts the
        // second subpath's start on the left end of an ellipse with radii rw2 and rh2.
        guideX2.Value = "+- wd2 0 rw2";
        geometry.SecondaryItems.Items.Add(guideX2);
        NameValuePair guideCd = new NameValuePair();
        guideCd.Name = "cd";
        guideCd.Value = "*/ cd2 2 1";
        geometry.SecondaryItems.Items.Add(guideCd);
        // The four text fields hold the built-in names l, t, r and b, so the text rectangle is the
        // shape's full bounds.
        geometry.TitleText = new FontSettings();
        geometry.TitleText.Family = "l";
        geometry.TitleText.Size = "t";
        geometry.TitleText.Color = "r";
        geometry.TitleText.Style = "b";
        geometry.Entries = new List<SeriesEntry>();
        SeriesEntry path = new SeriesEntry();
        path.Items = new List<CloneableBase>();
        DataSeries2 moveStart = new DataSeries2();
        moveStart.Range = PathSegmentType.PathMove;
        // Path points store the x guide name in Address and the y guide name in DisplayText.
        LinkTarget startPoint = new LinkTarget();
        startPoint.Address = "x1";
        startPoint.DisplayText = "y1";
        moveStart.Values.Add(startPoint);
        path.Items.Add(moveStart);
        CellTextStyle outerArc = new CellTextStyle();
        // Arc items carry four guide names: height radius in FontSize, width radius in FontName,
        // start angle in FontColor and swing angle in FontStyle. This first arc runs on the outer
        // wd2-by-hd4 ellipse from stAng1, the same angle used to place (x1, y1).
        outerArc.FontSize = "hd4";
        outerArc.FontName = "wd2";
        outerArc.FontColor = "stAng1";
        outerArc.FontStyle = "swAng1";
        path.Items.Add(outerArc);
        DataSeries2 lineToInner = new DataSeries2();
        lineToInner.Range = PathSegmentType.PathLine;
        LinkTarget innerPoint = new LinkTarget();
        innerPoint.Address = "x3";
        innerPoint.DisplayText = "y2";
        lineToInner.Values.Add(innerPoint);
        path.Items.Add(lineToInner);
        // The inner arc starts at angle da, matching the angle that placed (x3, y2), so the line
        // and the arc meet without a gap.
        CellTextStyle innerArc = new CellTextStyle();
        innerArc.FontSize = "rh3";
        innerArc.FontName = "rw3";
        innerArc.FontColor = "da";
        innerArc.FontStyle = "swAng3";
        path.Items.Add(innerArc);
        OptionalExtension closeFirst = new OptionalExtension();
        path.Items.Add(closeFirst);
        DataSeries2 moveSecond = new DataSeries2();
        moveSecond.Range = PathSegmentType.PathMove;
        LinkTarget secondPoint = new LinkTarget();
        secondPoint.Address = "x2";
        secondPoint.DisplayText = "hd4";
        moveSecond.Values.Add(secondPoint);
        path.Items.Add(moveSecond);
        CellTextStyle ellipseArc = new CellTextStyle();
        ellipseArc.FontSize = "rh2";
        ellipseArc.FontName = "rw2";
        ellipseArc.FontColor = "cd2";
        // -21600000 is a full turn of -360°, starting from cd2 (180°), so this arc traces the
        // whole rw2-by-rh2 ellipse back to its start point.
        ellipseArc.FontStyle = "-21600000";
        path.Items.Add(ellipseArc);
        OptionalExtension closeSecond = new OptionalExtension();
        path.Items.Add(closeSecond);
        geometry.Entries.Add(path);
        return geometry;
      }
    }
  }
