/*
 * Builds a ChartModel that describes a preset shape, storing it in general-purpose chart
 * properties: guide formulas go in SecondaryItems, connection sites in LegendDetails, the text
 * rectangle in TitleText and drawing paths in Entries. CreateGeometry10 fills these properties in
 * order and returns a fresh model on every call, with no state shared between calls. The shape is
 * a rectangle covering the whole bounds with a left-pointing triangle centred inside it. It is
 * spread over four paths that differ only in their flags and Kind.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
  internal partial class PresetGeometryFactory
  {
    private ChartModel CreateGeometry10()
    {
      var pg = new ChartModel();

      //GeomGuideList
      pg.SecondaryItems = new NameValueList();
      pg.SecondaryItems.Items = new List<NameValuePair>();
      NameValuePair g1 = new NameValuePair();
      g1.Name = "dx2";
      // dx2 is three eighths of ss, the shorter side of the shape, and sets the triangle's
      // half-size.
      g1.Value = "*/ ss 3 8";
      pg.SecondaryItems.Items.Add(g1);
      NameValuePair g2 = new NameValuePair();
      g2.Name = "g9";
      // These four guides offset the centre by dx2: g9 and g10 sit above and below vc, and g11 and
      // g12 sit left and right of hc. For an 80 by 40 shape, ss is 40 and dx2 is 15, so g9=5,
      // g10=35, g11=25 and g12=55.
      g2.Value = "+- vc 0 dx2";
      pg.SecondaryItems.Items.Add(g2);
      NameValuePair g3 = new NameValuePair();
      g3.Name = "g10";
      g3.Value = "+- vc dx2 0";
      pg.SecondaryItems.Items.Add(g3);
      NameValuePair g4 = new NameValuePair();
      g4.Name = "g11";
      g4.Value = "+- hc 0 dx2";
      pg.SecondaryItems.Items.Add(g4);
      NameValuePair g5 = new NameValuePair();
      g5.Name = "g12";
      g5.Value = "+- hc dx2 0";
      pg.SecondaryItems.Items.Add(g5);

      //ShapeGuideList
      pg.LegendDetails = new StyleSet();
      pg.LegendDetails.LinkedStyles = new List<LinkedStyle>();

      // Each connection site pairs an angle name with a point whose x is in Address and y is in
      // DisplayText. The angles 0, cd4, cd2 and 3cd4 map to the midpoints of the right, bottom,
      // left and top edges.
      LinkedStyle sg1 = new LinkedStyle();
      sg1.Name = "0";
      sg1.Link = new LinkTarget() { Address = "r", DisplayText = "vc" };
      pg.LegendDetails.LinkedStyles.Add(sg1);

      LinkedStyle sg2 = new LinkedStyle();
      sg2.Name = "cd4";
      sg2.Link = new LinkTarget() { Address = "hc", DisplayText = "b" };
      pg.LegendDetails.LinkedStyles.Add(sg2);

      LinkedStyle sg3 = new LinkedStyle();
      sg3.Name = "cd2";
      sg3.Link = new LinkTarget() { Address = "l", DisplayText = "vc" };
      pg.LegendDetails.LinkedStyles.Add(sg3);

      LinkedStyle sg4 = new LinkedStyle();
      sg4.Name = "3cd4";
      sg4.Link = new LinkTarget() { Address = "hc", DisplayText = "t" };
      pg.LegendDetails.LinkedStyles.Add(sg4);

      //Rectangle
      pg.TitleText = new FontSettings() { Family = "l", Size = "t", Color = "r", Style = "b" };

      //PathList
      pg.Entries = new List<SeriesEntry>();
      // Path 1 traces the full rectangle clockwise from the top-left corner, then the triangle as
      // a second figure. Paths 2 to 4 repeat these exact coordinates, so any change here must be
      // copied there.
      SeriesEntry p1 = new SeriesEntry();
      p1.IsVisible = false;
      p1.IsLocked = false;
      p1.Items = new List<CloneableBase>();
      DataSeries2 mt = new DataSeries2();
      mt.Range = PathSegmentType.PathMove;
      mt.Values.Add(new LinkTarget() { Address = "l", DisplayText = "t" });
      p1.Items.Add(mt);
      DataSeries2 lt = new DataSeries2();
      lt.Range = PathSegmentType.PathLine;
      lt.Values.Add(new LinkTarget() { Address = "r", DisplayText = "t" });
      p1.Items.Add(lt);
      DataSeries2 lt2 = new DataSeries2();
      lt2.Range = PathSegmentType.PathLine;
      lt2.Values.Add(new LinkTarget() { Address = "r", DisplayText = "b" });
      p1.Items.Add(lt2);
      DataSeries2 lt3 = new DataSeries2();
      lt3.Range = PathSegmentType.PathLine;
      lt3.Values.Add(new LinkTarget() { Address = "l", DisplayText = "b" });
      p1.Items.Add(lt3);
      // An OptionalExtension with no properties set follows the last segment of each figure in
      // every path.
      OptionalExtension c1 = new OptionalExtension();
      p1.Items.Add(c1);
      DataSeries2 mt2 = new DataSeries2();
      mt2.Range = PathSegmentType.PathMove;
      // The triangle starts at its tip (g11, vc), then runs to the corners (g12, g9) and (g12,
      // g10). For the 80 by 40 example these points are (25,20), (55,5) and (55,35).
      mt2.Values.Add(new LinkTarget() { Address = "g11", DisplayText = "vc" });
      p1.Items.Add(mt2);
      DataSeries2 lt4 = new DataSeries2();
      lt4.Range = PathSegmentType.PathLine;
      lt4.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g9" });
      p1.Items.Add(lt4);
      DataSeries2 lt5 = new DataSeries2();
      lt5.Range = PathSegmentType.PathLine;
      lt5.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g10" });
      p1.Items.Add(lt5);
      OptionalExtension c2 = new OptionalExtension();
      p1.Items.Add(c2);
      
      pg.Entries.Add(p1);

      //Path 2
      SeriesEntry p2 = new SeriesEntry();
      p2.IsVisible = false;
      // Enum.Parse is case-sensitive here and throws ArgumentException if ColorModification has no
      // member spelled exactly "darken".
      p2.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
      p2.IsLocked = false;
      p2.Items = new List<CloneableBase>();
      DataSeries2 mt4 = new DataSeries2();
      mt4.Range = PathSegmentType.PathMove;
      mt4.Values.Add(new LinkTarget() { Address = "g11", DisplayText = "vc" });
      p2.Items.Add(mt4);
      DataSeries2 lt6 = new DataSeries2();
      lt6.Range = PathSegmentType.PathLine;
      lt6.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g9" });
      p2.Items.Add(lt6);
      DataSeries2 lt7 = new DataSeries2();
      lt7.Range = PathSegmentType.PathLine;
      lt7.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g10" });
      p2.Items.Add(lt7);
      OptionalExtension c5 = new OptionalExtension();
      p2.Items.Add(c5);
      pg.Entries.Add(p2);

      //Path 3
      SeriesEntry p3 = new SeriesEntry();
      // Path 3 repeats only the triangle, with Kind none and IsVisible left at its default, unlike
      // paths 1 and 2.
      p3.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
      p3.IsLocked = false;
      p3.Items = new List<CloneableBase>();
      DataSeries2 mt5 = new DataSeries2();
      mt5.Range = PathSegmentType.PathMove;
      mt5.Values.Add(new LinkTarget() { Address = "g11", DisplayText = "vc" });
      p3.Items.Add(mt5);
      DataSeries2 lt8 = new DataSeries2();
      lt8.Range = PathSegmentType.PathLine;
      lt8.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g9" });
      p3.Items.Add(lt8);
      DataSeries2 lt9 = new DataSeries2();
      lt9.Range = PathSegmentType.PathLine;
      lt9.Values.Add(new LinkTarget() { Address = "g12", DisplayText = "g10" });
      p3.Items.Add(lt9);
      OptionalExtension c6 = new OptionalExtension();
      p3.Items.Add(c6);
      pg.Entries.Add(p3);

      //Path 4
      SeriesEntry p4 = new SeriesEntry();
      // Path 4 repeats only the outer rectangle, with Kind none and IsLocked left unset.
      p4.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
      p4.Items = new List<CloneableBase>();
      DataSeries2 mt6 = new DataSeries2();
      mt6.Range = PathSegmentType.PathMove;
      mt6.Values.Add(new LinkTarget() { Address = "l", DisplayText = "t" });
      p4.Items.Add(mt6);
      DataSeries2 lt10 = new DataSeries2();
      lt10.Range = PathSegmentType.PathLine;
      lt10.Values.Add(new LinkTarget() { Address = "r", DisplayText = "t" });
      p4.Items.Add(lt10);
      DataSeries2 lt11 = new DataSeries2();
      lt11.Range = PathSegmentType.PathLine;
      lt11.Values.Add(new LinkTarget() { Address = "r", DisplayText = "b" });
      p4.Items.Add(lt11);
      DataSeries2 lt12 = new DataSeries2();
      lt12.Range = PathSegmentType.PathLine;
      lt12.Values.Add(new LinkTarget() { Address = "l", DisplayText = "b" });
      p4.Items.Add(lt12);
      OptionalExtension c8 = new OptionalExtension();
      p4.Items.Add(c8);
      pg.Entries.Add(p4);
      
      // The model and every list in it are created inside this call, so a caller may change the
      // result without affecting later calls.
      return pg;
    }



  }
}
