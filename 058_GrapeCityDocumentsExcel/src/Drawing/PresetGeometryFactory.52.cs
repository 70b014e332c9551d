/*
 * Builds three fixed shape geometries, each as a new ChartModel filled only with guide names,
 * number literals and formula strings. SecondaryItems holds named formulas. LegendDetails holds
 * points, each tagged with an angle name. TitleText holds four names for a left, top, right and
 * bottom box. Entries holds paths made of move, line, arc-like and closing steps. Later parts
 * refer by name to values defined earlier in the same method, so a name changed in one place must
 * be changed everywhere it is used; the methods share no state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	/*内部*/
	partial class PresetGeometryFactory
	{

		#region AutoShapeDef
		/// <summary>
		/// Builds a diamond: in each path the points (0,1), (1,0), (2,1) and (1,2) are its left,
		/// top, right and bottom vertices, with a horizontal line through the middle.
		/// </summary>
		private ChartModel CreateTriangleGeometry2()
		{
			ChartModel model = new ChartModel();
			model.SecondaryItems = new NameValueList {Items = new List<NameValuePair>()};
			var item = new NameValuePair();
			item.Name = "ir";
			item.Value = "*/ w 3 4";
			model.SecondaryItems.Items.Add(item);
			var item2 = new NameValuePair();
			item2.Name = "ib";
			item2.Value = "*/ h 3 4";
			model.SecondaryItems.Items.Add(item2);

			// In each LinkedStyle, Name holds an angle name, Address holds x and DisplayText holds
			// y; the four points here are the diamond's top, left, bottom and right vertices.
			model.LegendDetails = new StyleSet {LinkedStyles = new List<LinkedStyle>()};
			var item3 = new LinkedStyle();
			item3.Name = "3cd4";
			item3.Link = new LinkTarget();
			item3.Link.Address = "hc";
			item3.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(item3);

			var item4 = new LinkedStyle();
			item4.Name = "cd2";
			item4.Link = new LinkTarget();
			item4.Link.Address = "l";
			item4.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item4);

			var item7 = new LinkedStyle();
			item7.Name = "cd4";
			item7.Link = new LinkTarget();
			item7.Link.Address = "hc";
			item7.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(item7);

			var item8 = new LinkedStyle();
			item8.Name = "0";
			item8.Link = new LinkTarget();
			item8.Link.Address = "r";
			item8.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item8);

			// Family, Size, Color and Style carry left, top, right and bottom; with the 400 by 200
			// example, wd4, hd4, ir and ib give a box from (100,50) to (300,150), the middle half
			// in each direction.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "wd4";
			model.TitleText.Size = "hd4";
			model.TitleText.Color = "ir";
			model.TitleText.Style = "ib";

			model.Entries = new List<SeriesEntry>();

			var item9 = new SeriesEntry();
			item9.IsVisible = false;
			item9.IsLocked = false;
			// Offset and Length of 2 match the 0 to 2 range of the coordinates below, so this
			// path's points are given in a 2 by 2 space rather than by guide names.
			item9.Offset = 2;
			item9.Length = 2;
			item9.Items = new List<CloneableBase>();

			var item19 = new DataSeries2();
			item19.Range = PathSegmentType.PathMove;
			var item20 = new LinkTarget();
			item20.Address = "0";
			item20.DisplayText = "1";
			item19.Values.Add(item20);
			item9.Items.Add(item19);

			var item21 = new DataSeries2();
			item21.Range = PathSegmentType.PathLine;
			var item22 = new LinkTarget();
			item22.Address = "1";
			item22.DisplayText = "0";
			item21.Values.Add(item22);
			item9.Items.Add(item21);

			var item23 = new DataSeries2();
			item23.Range = PathSegmentType.PathLine;
			var item24 = new LinkTarget();
			item24.Address = "2";
			item24.DisplayText = "1";
			item23.Values.Add(item24);
			item9.Items.Add(item23);

			var item25 = new DataSeries2();
			item25.Range = PathSegmentType.PathLine;
			var item26 = new LinkTarget();
			item26.Address = "1";
			item26.DisplayText = "2";
			item25.Values.Add(item26);
			item9.Items.Add(item25);

			// OptionalExtension takes no coordinates; in every path here that has one, it comes
			// after the last point.
			var item27 = new OptionalExtension();
			item9.Items.Add(item27);

			model.Entries.Add(item9);

			// Enum.Parse matches "none" case-sensitively and throws ArgumentException if
			// ColorModification has no such member. This path is a single open stroke from the
			// left vertex (0,1) to the right vertex (2,1) and has no closing step.
			var item10 = new SeriesEntry();
			item10.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			item10.IsLocked = false;
			item10.Offset = 2;
			item10.Length = 2;
			item10.Items = new List<CloneableBase>();

			var item28 = new DataSeries2();
			item28.Range = PathSegmentType.PathMove;
			var item29 = new LinkTarget();
			item29.Address = "0";
			item29.DisplayText = "1";
			item28.Values.Add(item29);
			item10.Items.Add(item28);

			var item30 = new DataSeries2();
			item30.Range = PathSegmentType.PathLine;
			var item31 = new LinkTarget();
			item31.Address = "2";
			item31.DisplayText = "1";
			item30.Values.Add(item31);
			item10.Items.Add(item30);

			model.Entries.Add(item10);

			// Repeats the first path's four vertices and closing step, but sets Kind to none
			// instead of IsVisible to false.
			var item12 = new SeriesEntry();
			item12.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			item12.Offset = 2;
			item12.Length = 2;
			item12.Items = new List<CloneableBase>();
			var item35 = new DataSeries2();
			item35.Range = PathSegmentType.PathMove;
			var item36 = new LinkTarget();
			item36.Address = "0";
			item36.DisplayText = "1";
			item35.Values.Add(item36);
			item12.Items.Add(item35);

			var item37 = new DataSeries2();
			item37.Range = PathSegmentType.PathLine;
			var item38 = new LinkTarget();
			item38.Address = "1";
			item38.DisplayText = "0";
			item37.Values.Add(item38);
			item12.Items.Add(item37);

			var item39 = new DataSeries2();
			item39.Range = PathSegmentType.PathLine;
			var item40 = new LinkTarget();
			item40.Address = "2";
			item40.DisplayText = "1";
			item39.Values.Add(item40);
			item12.Items.Add(item39);

			var item41 = new DataSeries2();
			item41.Range = PathSegmentType.PathLine;
			var item42 = new LinkTarget();
			item42.Address = "1";
			item42.DisplayText = "2";
			item41.Values.Add(item42);
			item12.Items.Add(item41);

			var item45 = new OptionalExtension();
			item12.Items.Add(item45);

			model.Entries.Add(item12);

			return model;
		}

		/// <summary>
		/// Builds an ellipse crossed by an X whose ends lie on the ellipse at the four diagonal
		/// points.
		/// </summary>
		private ChartModel CreateCircleGeometry()
		{
			ChartModel model = new ChartModel();
			// idx and idy scale the half-width and half-height by the cosine and sine of the same
			// angle argument, which gives the horizontal and vertical offsets of one diagonal
			// point from the centre.
			model.SecondaryItems = new NameValueList {Items = new List<NameValuePair>()};
			var item = new NameValuePair();
			item.Name = "idx";
			item.Value = "cos wd2 2700000";
			model.SecondaryItems.Items.Add(item);

			var item2 = new NameValuePair();
			item2.Name = "idy";
			item2.Value = "sin hd2 2700000";
			model.SecondaryItems.Items.Add(item2);

			// "+- hc 0 idx" adds hc and 0 and then subtracts idx; with hc 100 and idx 60, il is 40
			// and ir is 160. These four guides depend on idx and idy, which are listed above them.
			var item3 = new NameValuePair();
			item3.Name = "il";
			item3.Value = "+- hc 0 idx";
			model.SecondaryItems.Items.Add(item3);

			var item4 = new NameValuePair();
			item4.Name = "ir";
			item4.Value = "+- hc idx 0";
			model.SecondaryItems.Items.Add(item4);

			var item5 = new NameValuePair();
			item5.Name = "it";
			item5.Value = "+- vc 0 idy";
			model.SecondaryItems.Items.Add(item5);

			var item6 = new NameValuePair();
			item6.Name = "ib";
			item6.Value = "+- vc idy 0";
			model.SecondaryItems.Items.Add(item6);

			// The eight points go around the ellipse starting at the top: top, upper-left, left,
			// lower-left, bottom, lower-right, right and upper-right.
			model.LegendDetails = new StyleSet {LinkedStyles = new List<LinkedStyle>()};
			var item7 = new LinkedStyle();
			item7.Name = "3cd4";
			item7.Link = new LinkTarget();
			item7.Link.Address = "hc";
			item7.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(item7);

			var item8 = new LinkedStyle();
			item8.Name = "3cd4";
			item8.Link = new LinkTarget();
			item8.Link.Address = "il";
			item8.Link.DisplayText = "it";
			model.LegendDetails.LinkedStyles.Add(item8);

			var item9 = new LinkedStyle();
			item9.Name = "cd2";
			item9.Link = new LinkTarget();
			item9.Link.Address = "l";
			item9.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item9);

			var item10 = new LinkedStyle();
			item10.Name = "cd4";
			item10.Link = new LinkTarget();
			item10.Link.Address = "il";
			item10.Link.DisplayText = "ib";
			model.LegendDetails.LinkedStyles.Add(item10);

			var item11 = new LinkedStyle();
			item11.Name = "cd4";
			item11.Link = new LinkTarget();
			item11.Link.Address = "hc";
			item11.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(item11);

			var item12 = new LinkedStyle();
			item12.Name = "cd4";
			item12.Link = new LinkTarget();
			item12.Link.Address = "ir";
			item12.Link.DisplayText = "ib";
			model.LegendDetails.LinkedStyles.Add(item12);

			var item13 = new LinkedStyle();
			item13.Name = "0";
			item13.Link = new LinkTarget();
			item13.Link.Address = "r";
			item13.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item13);

			var item14 = new LinkedStyle();
			item14.Name = "3cd4";
			item14.Link = new LinkTarget();
			item14.Link.Address = "ir";
			item14.Link.DisplayText = "it";
			model.LegendDetails.LinkedStyles.Add(item14);

			// The text box corners are the four diagonal points, which are the same points the X
			// path joins.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "il";
			model.TitleText.Size = "it";
			model.TitleText.Color = "ir";
			model.TitleText.Style = "ib";

			model.Entries = new List<SeriesEntry>();

			// No Offset or Length is set, so the coordinates are guide names rather than values in
			// a separate path space; the path moves to the left-middle point and then takes four
			// arc steps.
			var item15 = new SeriesEntry();
			item15.IsVisible = false;
			item15.IsLocked = false;
			item15.Items = new List<CloneableBase>();

			var item43 = new DataSeries2();
			item43.Range = PathSegmentType.PathMove;
			var item44 = new LinkTarget();
			item44.Address = "l";
			item44.DisplayText = "vc";
			item43.Values.Add(item44);
			item15.Items.Add(item43);

			// FontName and FontSize carry the two radii, FontColor the start angle and FontStyle
			// the sweep; every step sweeps cd4, and each start angle (cd2, 3cd4, 0, cd4) is where
			// the previous quarter ended, so the four steps chain around the whole ellipse back to
			// (l, vc).
			var item45 = new CellTextStyle();
			item45.FontName = "wd2";
			item45.FontSize = "hd2";
			item45.FontColor = "cd2";
			item45.FontStyle = "cd4";
			item15.Items.Add(item45);

			var item47 = new CellTextStyle();
			item47.FontName = "wd2";
			item47.FontSize = "hd2";
			item47.FontColor = "3cd4";
			item47.FontStyle = "cd4";
			item15.Items.Add(item47);

			var item49 = new CellTextStyle();
			item49.FontName = "wd2";
			item49.FontSize = "hd2";
			item49.FontColor = "0";
			item49.FontStyle = "cd4";
			item15.Items.Add(item49);

			var item51 = new CellTextStyle();
			item51.FontName = "wd2";
			item51.FontSize = "hd2";
			item51.FontColor = "cd4";
			item51.FontStyle = "cd4";
			item15.Items.Add(item51);

			var item54 = new OptionalExtension();
			item15.Items.Add(item54);

			model.Entries.Add(item15);

			// Two strokes, each starting with its own move: (il,it) to (ir,ib) and (ir,it) to
			// (il,ib). They form the X, and with no closing step both stay open lines.
			var item16 = new SeriesEntry();
			item16.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			item16.IsLocked = false;
			item16.Items = new List<CloneableBase>();

			var item55 = new DataSeries2();
			item55.Range = PathSegmentType.PathMove;
			var item56 = new LinkTarget();
			item56.Address = "il";
			item56.DisplayText = "it";
			item55.Values.Add(item56);
			item16.Items.Add(item55);

			var item57 = new DataSeries2();
			item57.Range = PathSegmentType.PathLine;
			var item58 = new LinkTarget();
			item58.Address = "ir";
			item58.DisplayText = "ib";
			item57.Values.Add(item58);
			item16.Items.Add(item57);

			var item59 = new DataSeries2();
			item59.Range = PathSegmentType.PathMove;
			var item60 = new LinkTarget();
			item60.Address = "ir";
			item60.DisplayText = "it";
			item59.Values.Add(item60);
			item16.Items.Add(item59);

			var item61 = new DataSeries2();
			item61.Range = PathSegmentType.PathLine;
			var item62 = new LinkTarget();
			item62.Address = "il";
			item62.DisplayText = "ib";
			item61.Values.Add(item62);
			item16.Items.Add(item61);

			model.Entries.Add(item16);

			// Repeats the first path's ellipse and closing step, with Kind set to none and neither
			// IsVisible nor IsLocked set.
			var item17 = new SeriesEntry();
			item17.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			item17.Items = new List<CloneableBase>();

			var item65 = new DataSeries2();
			item65.Range = PathSegmentType.PathMove;
			var item66 = new LinkTarget();
			item66.Address = "l";
			item66.DisplayText = "vc";
			item65.Values.Add(item66);
			item17.Items.Add(item65);

			var item67 = new CellTextStyle();
			item67.FontName = "wd2";
			item67.FontSize = "hd2";
			item67.FontColor = "cd2";
			item67.FontStyle = "cd4";
			item17.Items.Add(item67);

			var item69 = new CellTextStyle();
			item69.FontName = "wd2";
			item69.FontSize = "hd2";
			item69.FontColor = "3cd4";
			item69.FontStyle = "cd4";
			item17.Items.Add(item69);

			var item71 = new CellTextStyle();
			item71.FontName = "wd2";
			item71.FontSize = "hd2";
			item71.FontColor = "0";
			item71.FontStyle = "cd4";
			item17.Items.Add(item71);

			var item73 = new CellTextStyle();
			item73.FontName = "wd2";
			item73.FontSize = "hd2";
			item73.FontColor = "cd4";
			item73.FontStyle = "cd4";
			item17.Items.Add(item73);

			var item76 = new OptionalExtension();
			item17.Items.Add(item76);

			model.Entries.Add(item17);

			return model;
		}

		/// <summary>
		/// Builds an outline with straight top and bottom edges and half-ellipse ends, drawn in a
		/// 21600 by 21600 path space.
		/// </summary>
		private ChartModel CreateRoundRectGeometry3()
		{
			ChartModel model = new ChartModel();
			model.SecondaryItems = new NameValueList {Items = new List<NameValuePair>()};
			// Each guide is a fixed fraction of w or h over 21600; 1018 + 20582 and 3163 + 18437
			// both make 21600, so the text box is inset equally from opposite edges. For h of
			// 21600, it is 3163 and ib is 18437.
			var item = new NameValuePair();
			item.Name = "il";
			item.Value = "*/ w 1018 21600";
			model.SecondaryItems.Items.Add(item);

			var item2 = new NameValuePair();
			item2.Name = "ir";
			item2.Value = "*/ w 20582 21600";
			model.SecondaryItems.Items.Add(item2);

			var item3 = new NameValuePair();
			item3.Name = "it";
			item3.Value = "*/ h 3163 21600";
			model.SecondaryItems.Items.Add(item3);

			var item4 = new NameValuePair();
			item4.Name = "ib";
			item4.Value = "*/ h 18437 21600";
			model.SecondaryItems.Items.Add(item4);

			// The four points are the top, left, bottom and right middles of the bounding box.
			model.LegendDetails = new StyleSet {LinkedStyles = new List<LinkedStyle>()};
			var item5 = new LinkedStyle();
			item5.Name = "3cd4";
			item5.Link = new LinkTarget();
			item5.Link.Address = "hc";
			item5.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(item5);

			var item6 = new LinkedStyle();
			item6.Name = "cd2";
			item6.Link = new LinkTarget();
			item6.Link.Address = "l";
			item6.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item6);

			var item7 = new LinkedStyle();
			item7.Name = "cd4";
			item7.Link = new LinkTarget();
			item7.Link.Address = "hc";
			item7.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(item7);

			var item8 = new LinkedStyle();
			item8.Name = "0";
			item8.Link = new LinkTarget();
			item8.Link.Address = "r";
			item8.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(item8);

			model.TitleText = new FontSettings();
			model.TitleText.Family = "il";
			model.TitleText.Size = "it";
			model.TitleText.Color = "ir";
			model.TitleText.Style = "ib";

			model.Entries = new List<SeriesEntry>();

			// Offset and Length of 21600 match the range of the numeric coordinates below.
			var item9 = new SeriesEntry();
			item9.Offset = 21600;
			item9.Length = 21600;
			item9.Items = new List<CloneableBase>();

			// The top edge runs from 3475 to 18125, and 18125 = 21600 − 3475, so it stops one
			// horizontal radius short of each side.
			var item19 = new DataSeries2();
			item19.Range = PathSegmentType.PathMove;
			var item20 = new LinkTarget();
			item20.Address = "3475";
			item20.DisplayText = "0";
			item19.Values.Add(item20);
			item9.Items.Add(item19);

			var item21 = new DataSeries2();
			item21.Range = PathSegmentType.PathLine;
			var item22 = new LinkTarget();
			item22.Address = "18125";
			item22.DisplayText = "0";
			item21.Values.Add(item22);
			item9.Items.Add(item21);

			// Radii 3475 and 10800; starting at 3cd4 and sweeping cd2 turns the path from the top
			// edge down to (18125,21600). Because 10800 is half of 21600, the arc spans the full
			// height, and its widest point 18125 + 3475 reaches the right edge at 21600.
			var item23 = new CellTextStyle();
			item23.FontName = "3475";
			item23.FontSize = "10800";
			item23.FontColor = "3cd4";
			item23.FontStyle = "cd2";
			item9.Items.Add(item23);

			// The bottom edge runs back to x = 3475, mirroring the top edge.
			var item25 = new DataSeries2();
			item25.Range = PathSegmentType.PathLine;
			var item26 = new LinkTarget();
			item26.Address = "3475";
			item26.DisplayText = "21600";
			item25.Values.Add(item26);
			item9.Items.Add(item25);

			// The left end starts at cd4 and sweeps cd2 up to (3475,0), which is the path's
			// starting point, before the closing step.
			var item27 = new CellTextStyle();
			item27.FontName = "3475";
			item27.FontSize = "10800";
			item27.FontColor = "cd4";
			item27.FontStyle = "cd2";
			item9.Items.Add(item27);

			var item30 = new OptionalExtension();
			item9.Items.Add(item30);

			model.Entries.Add(item9);

			return model;
		}
		#endregion
	}
}
