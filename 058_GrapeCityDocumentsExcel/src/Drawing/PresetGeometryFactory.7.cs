/*
 * Builds, in one method, a new ChartModel that carries a preset shape in DrawingML geometry form:
 * named guide formulas, four connection points, a text rectangle and five path entries whose
 * points refer to those guides. Guides are stored as name and formula string pairs, and each point
 * is a LinkTarget whose Address holds the horizontal term and DisplayText the vertical one. The
 * entries draw an outer rectangle and an inner outline with one corner cut off, plus that corner
 * as a triangle, with darkenLess and darken on two of them. Nothing is cached, so each call
 * returns a fresh tree.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Nothing here evaluates a formula or checks that a point's names match a guide or a
		/// built-in, so a misspelt name is not caught in this method.
		/// </summary>
		private ChartModel CreateCustomGeometry()
		{
			ChartModel model = new ChartModel();
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			// For a 160 by 160 shape, ss is 160, so dx2 = 160*3/8 = 60, g9 = 80-60 = 20 and g10 =
			// 80+60 = 140: the inner outline spans rows 20 to 140.
			NameValuePair j = new NameValuePair();
			j.Name = "dx2";
			j.Value = "*/ ss 3 8";
			model.SecondaryItems.Items.Add(j);
			NameValuePair j2 = new NameValuePair();
			j2.Name = "g9";
			j2.Value = "+- vc 0 dx2";
			model.SecondaryItems.Items.Add(j2);
			NameValuePair j3 = new NameValuePair();
			j3.Name = "g10";
			j3.Value = "+- vc dx2 0";
			model.SecondaryItems.Items.Add(j3);
			// Same example: dx1 = 160*9/32 = 45, so g11 = 35 and g12 = 125 are the inner left and
			// right edges, making the inner outline 90 wide and 120 tall.
			NameValuePair j4 = new NameValuePair();
			j4.Name = "dx1";
			j4.Value = "*/ ss 9 32";
			model.SecondaryItems.Items.Add(j4);
			NameValuePair j5 = new NameValuePair();
			j5.Name = "g11";
			j5.Value = "+- hc 0 dx1";
			model.SecondaryItems.Items.Add(j5);
			NameValuePair j6 = new NameValuePair();
			j6.Name = "g12";
			j6.Value = "+- hc dx1 0";
			model.SecondaryItems.Items.Add(j6);
			// g13 = 160*3/16 = 30 sets the size of the cut corner: g14 = 125-30 = 95 and g15 =
			// 20+30 = 50, so the cut runs from (95,20) to (125,50).
			NameValuePair j7 = new NameValuePair();
			j7.Name = "g13";
			j7.Value = "*/ ss 3 16";
			model.SecondaryItems.Items.Add(j7);
			NameValuePair j8 = new NameValuePair();
			j8.Name = "g14";
			j8.Value = "+- g12 0 g13";
			model.SecondaryItems.Items.Add(j8);
			NameValuePair j9 = new NameValuePair();
			j9.Name = "g15";
			j9.Value = "+- g9 g13 0";
			model.SecondaryItems.Items.Add(j9);
			// Connection points: each Name is an angle, 0 or cd4, cd2 and 3cd4 for a quarter, half
			// and three-quarter turn, and its link gives the midpoint of the right, bottom, left
			// and top edge in turn.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle j10 = new LinkedStyle();
			j10.Name = "0";
			j10.Link = new LinkTarget();
			j10.Link.Address = "r";
			j10.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(j10);
			LinkedStyle j11 = new LinkedStyle();
			j11.Name = "cd4";
			j11.Link = new LinkTarget();
			j11.Link.Address = "hc";
			j11.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(j11);
			LinkedStyle j12 = new LinkedStyle();
			j12.Name = "cd2";
			j12.Link = new LinkTarget();
			j12.Link.Address = "l";
			j12.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(j12);
			LinkedStyle j13 = new LinkedStyle();
			j13.Name = "3cd4";
			j13.Link = new LinkTarget();
			j13.Link.Address = "hc";
			j13.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(j13);
			// These four fields hold the strings l, t, r and b, the shape's own edges, so the text
			// rectangle covers the whole shape.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "l";
			model.TitleText.Size = "t";
			model.TitleText.Color = "r";
			model.TitleText.Style = "b";
			// The first three entries set IsVisible to false; the last two leave it at its
			// default.
			model.Entries = new List<SeriesEntry>();
			// First entry, with no Kind set: the outer rectangle (l,t) (r,t) (r,b) (l,b), then the
			// inner outline with its cut corner as a second sub-path in the same entry.
			SeriesEntry j14 = new SeriesEntry();
			j14.IsVisible = false;
			j14.IsLocked = false;
			j14.Items = new List<CloneableBase>();
			// Each segment is a DataSeries2 whose Range picks a move or a line and whose Values
			// holds one point; a PathMove begins each sub-path.
			DataSeries2 j15 = new DataSeries2();
			j15.Range = PathSegmentType.PathMove;
			LinkTarget j16 = new LinkTarget();
			j16.Address = "l";
			j16.DisplayText = "t";
			j15.Values.Add(j16);
			j14.Items.Add(j15);
			DataSeries2 j17 = new DataSeries2();
			j17.Range = PathSegmentType.PathLine;
			LinkTarget j18 = new LinkTarget();
			j18.Address = "r";
			j18.DisplayText = "t";
			j17.Values.Add(j18);
			j14.Items.Add(j17);
			DataSeries2 j19 = new DataSeries2();
			j19.Range = PathSegmentType.PathLine;
			LinkTarget j20 = new LinkTarget();
			j20.Address = "r";
			j20.DisplayText = "b";
			j19.Values.Add(j20);
			j14.Items.Add(j19);
			DataSeries2 j21 = new DataSeries2();
			j21.Range = PathSegmentType.PathLine;
			LinkTarget j22 = new LinkTarget();
			j22.Address = "l";
			j22.DisplayText = "b";
			j21.Values.Add(j22);
			j14.Items.Add(j21);
			// An OptionalExtension follows the last line of each closed outline in this method.
			OptionalExtension j23 = new OptionalExtension();
			j14.Items.Add(j23);
			DataSeries2 j24 = new DataSeries2();
			j24.Range = PathSegmentType.PathMove;
			LinkTarget j25 = new LinkTarget();
			j25.Address = "g11";
			j25.DisplayText = "g9";
			j24.Values.Add(j25);
			j14.Items.Add(j24);
			DataSeries2 j26 = new DataSeries2();
			j26.Range = PathSegmentType.PathLine;
			LinkTarget j27 = new LinkTarget();
			j27.Address = "g14";
			j27.DisplayText = "g9";
			j26.Values.Add(j27);
			j14.Items.Add(j26);
			DataSeries2 j28 = new DataSeries2();
			j28.Range = PathSegmentType.PathLine;
			LinkTarget j29 = new LinkTarget();
			j29.Address = "g12";
			j29.DisplayText = "g15";
			j28.Values.Add(j29);
			j14.Items.Add(j28);
			DataSeries2 j30 = new DataSeries2();
			j30.Range = PathSegmentType.PathLine;
			LinkTarget j31 = new LinkTarget();
			j31.Address = "g12";
			j31.DisplayText = "g10";
			j30.Values.Add(j31);
			j14.Items.Add(j30);
			DataSeries2 j32 = new DataSeries2();
			j32.Range = PathSegmentType.PathLine;
			LinkTarget j33 = new LinkTarget();
			j33.Address = "g11";
			j33.DisplayText = "g10";
			j32.Values.Add(j33);
			j14.Items.Add(j32);
			OptionalExtension j34 = new OptionalExtension();
			j14.Items.Add(j34);
			model.Entries.Add(j14);
			// Second entry, darkenLess: the inner outline again, but stepping through (g14,g15)
			// instead of going straight to (g12,g15), so the cut corner is left out. Enum.Parse
			// throws if the string is not a ColorModification member name, and it is
			// case-sensitive, so these strings must match exactly.
			SeriesEntry j35 = new SeriesEntry();
			j35.IsVisible = false;
			j35.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
			j35.IsLocked = false;
			j35.Items = new List<CloneableBase>();
			DataSeries2 j36 = new DataSeries2();
			j36.Range = PathSegmentType.PathMove;
			LinkTarget j37 = new LinkTarget();
			j37.Address = "g11";
			j37.DisplayText = "g9";
			j36.Values.Add(j37);
			j35.Items.Add(j36);
			DataSeries2 j38 = new DataSeries2();
			j38.Range = PathSegmentType.PathLine;
			LinkTarget j39 = new LinkTarget();
			j39.Address = "g14";
			j39.DisplayText = "g9";
			j38.Values.Add(j39);
			j35.Items.Add(j38);
			DataSeries2 j40 = new DataSeries2();
			j40.Range = PathSegmentType.PathLine;
			LinkTarget j41 = new LinkTarget();
			j41.Address = "g14";
			j41.DisplayText = "g15";
			j40.Values.Add(j41);
			j35.Items.Add(j40);
			DataSeries2 j42 = new DataSeries2();
			j42.Range = PathSegmentType.PathLine;
			LinkTarget j43 = new LinkTarget();
			j43.Address = "g12";
			j43.DisplayText = "g15";
			j42.Values.Add(j43);
			j35.Items.Add(j42);
			DataSeries2 j44 = new DataSeries2();
			j44.Range = PathSegmentType.PathLine;
			LinkTarget j45 = new LinkTarget();
			j45.Address = "g12";
			j45.DisplayText = "g10";
			j44.Values.Add(j45);
			j35.Items.Add(j44);
			DataSeries2 j46 = new DataSeries2();
			j46.Range = PathSegmentType.PathLine;
			LinkTarget j47 = new LinkTarget();
			j47.Address = "g11";
			j47.DisplayText = "g10";
			j46.Values.Add(j47);
			j35.Items.Add(j46);
			OptionalExtension j48 = new OptionalExtension();
			j35.Items.Add(j48);
			model.Entries.Add(j35);
			// Third entry, darken: only the corner triangle, (95,20) (95,50) (125,50) in the
			// example, which together with the second entry covers the whole inner outline.
			SeriesEntry j49 = new SeriesEntry();
			j49.IsVisible = false;
			j49.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
			j49.IsLocked = false;
			j49.Items = new List<CloneableBase>();
			DataSeries2 j50 = new DataSeries2();
			j50.Range = PathSegmentType.PathMove;
			LinkTarget j51 = new LinkTarget();
			j51.Address = "g14";
			j51.DisplayText = "g9";
			j50.Values.Add(j51);
			j49.Items.Add(j50);
			DataSeries2 j52 = new DataSeries2();
			j52.Range = PathSegmentType.PathLine;
			LinkTarget j53 = new LinkTarget();
			j53.Address = "g14";
			j53.DisplayText = "g15";
			j52.Values.Add(j53);
			j49.Items.Add(j52);
			DataSeries2 j54 = new DataSeries2();
			j54.Range = PathSegmentType.PathLine;
			LinkTarget j55 = new LinkTarget();
			j55.Address = "g12";
			j55.DisplayText = "g15";
			j54.Values.Add(j55);
			j49.Items.Add(j54);
			OptionalExtension j56 = new OptionalExtension();
			j49.Items.Add(j56);
			model.Entries.Add(j49);
			// Fourth entry, Kind none: the full inner outline with its cut corner, followed by a
			// separate open polyline along the fold edges.
			SeriesEntry j57 = new SeriesEntry();
			j57.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			j57.IsLocked = false;
			j57.Items = new List<CloneableBase>();
			DataSeries2 j58 = new DataSeries2();
			j58.Range = PathSegmentType.PathMove;
			LinkTarget j59 = new LinkTarget();
			j59.Address = "g11";
			j59.DisplayText = "g9";
			j58.Values.Add(j59);
			j57.Items.Add(j58);
			DataSeries2 j60 = new DataSeries2();
			j60.Range = PathSegmentType.PathLine;
			LinkTarget j61 = new LinkTarget();
			j61.Address = "g14";
			j61.DisplayText = "g9";
			j60.Values.Add(j61);
			j57.Items.Add(j60);
			DataSeries2 j62 = new DataSeries2();
			j62.Range = PathSegmentType.PathLine;
			LinkTarget j63 = new LinkTarget();
			j63.Address = "g12";
			j63.DisplayText = "g15";
			j62.Values.Add(j63);
			j57.Items.Add(j62);
			DataSeries2 j64 = new DataSeries2();
			j64.Range = PathSegmentType.PathLine;
			LinkTarget j65 = new LinkTarget();
			j65.Address = "g12";
			j65.DisplayText = "g10";
			j64.Values.Add(j65);
			j57.Items.Add(j64);
			DataSeries2 j66 = new DataSeries2();
			j66.Range = PathSegmentType.PathLine;
			LinkTarget j67 = new LinkTarget();
			j67.Address = "g11";
			j67.DisplayText = "g10";
			j66.Values.Add(j67);
			j57.Items.Add(j66);
			OptionalExtension j68 = new OptionalExtension();
			j57.Items.Add(j68);
			// In the example this runs (125,50) to (95,50) to (95,20); unlike every other sub-path
			// here it has no OptionalExtension after it.
			DataSeries2 j69 = new DataSeries2();
			j69.Range = PathSegmentType.PathMove;
			LinkTarget j70 = new LinkTarget();
			j70.Address = "g12";
			j70.DisplayText = "g15";
			j69.Values.Add(j70);
			j57.Items.Add(j69);
			DataSeries2 j71 = new DataSeries2();
			j71.Range = PathSegmentType.PathLine;
			LinkTarget j72 = new LinkTarget();
			j72.Address = "g14";
			j72.DisplayText = "g15";
			j71.Values.Add(j72);
			j57.Items.Add(j71);
			DataSeries2 j73 = new DataSeries2();
			j73.Range = PathSegmentType.PathLine;
			LinkTarget j74 = new LinkTarget();
			j74.Address = "g14";
			j74.DisplayText = "g9";
			j73.Values.Add(j74);
			j57.Items.Add(j73);
			model.Entries.Add(j57);
			// Last entry: the outer rectangle again, Kind none, with neither IsVisible nor
			// IsLocked set.
			SeriesEntry j75 = new SeriesEntry();
			j75.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			j75.Items = new List<CloneableBase>();
			DataSeries2 j76 = new DataSeries2();
			j76.Range = PathSegmentType.PathMove;
			LinkTarget j77 = new LinkTarget();
			j77.Address = "l";
			j77.DisplayText = "t";
			j76.Values.Add(j77);
			j75.Items.Add(j76);
			DataSeries2 j78 = new DataSeries2();
			j78.Range = PathSegmentType.PathLine;
			LinkTarget j79 = new LinkTarget();
			j79.Address = "r";
			j79.DisplayText = "t";
			j78.Values.Add(j79);
			j75.Items.Add(j78);
			DataSeries2 j80 = new DataSeries2();
			j80.Range = PathSegmentType.PathLine;
			LinkTarget j81 = new LinkTarget();
			j81.Address = "r";
			j81.DisplayText = "b";
			j80.Values.Add(j81);
			j75.Items.Add(j80);
			DataSeries2 j82 = new DataSeries2();
			j82.Range = PathSegmentType.PathLine;
			LinkTarget j83 = new LinkTarget();
			j83.Address = "l";
			j83.DisplayText = "b";
			j82.Values.Add(j83);
			j75.Items.Add(j82);
			OptionalExtension j84 = new OptionalExtension();
			j75.Items.Add(j84);
			model.Entries.Add(j75);
			// The method touches no field of the factory; the caller holds the only reference to
			// the returned tree.
			return model;
		}
	}
}
