/*
 * Builds a preset shape description entirely from constants: a rectangle, a circle centred in it,
 * and a dot above a stem with a foot inside the circle. It expresses these as named guide
 * formulas, four connection points, a bounding box and five drawing paths. BuildGeometry16 takes
 * no input and reads no fields, so each call returns a new, independent ChartModel. Guides come
 * first because the connection points and path coordinates refer to them by name. Throughout, a
 * point's x expression sits in Address and its y expression in DisplayText.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel;
    using GrapeCity.Documents.Excel.Drawing;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Drawing;
    using SeriesEntry = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesEntry; // two imported namespaces hold this name: the one this file means
    internal partial class PresetGeometryFactory
    {
		/// <summary>
		/// Nothing is computed here. Every size stays a formula string over names such as ss, hc
		/// and vc, so the returned model carries no concrete dimensions. The only properties set on
		/// the model are SecondaryItems (guides), LegendDetails (connection points), TitleText
		/// (bounding box) and Entries (paths).
		/// </summary>
		private ChartModel BuildGeometry16()
		{
			ChartModel geometry = new ChartModel();
			// Guides go in dependency order. Each formula names only built-in values (ss, hc, vc)
			// or guides added above it, so any insertion or reordering must keep every reference
			// pointing upward.
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>() ;
			NameValuePair guideDx2 =  new NameValuePair();
			guideDx2.Name = "dx2";
			guideDx2.Value = "*/ ss 3 8";
			geometry.SecondaryItems.Items.Add(guideDx2);
			NameValuePair guideG9 =  new NameValuePair();
			guideG9.Name = "g9";
			// g9 = vc - dx2 is the top of the circle, 320 - 240 = 80 in the example. g11 below is
			// hc - dx2 = 400 - 240 = 160, the circle's left edge, which serves as the x origin for
			// the glyph.
			guideG9.Value = "+- vc 0 dx2";
			geometry.SecondaryItems.Items.Add(guideG9);
			NameValuePair guideG11 =  new NameValuePair();
			guideG11.Name = "g11";
			guideG11.Value = "+- hc 0 dx2";
			geometry.SecondaryItems.Items.Add(guideG11);
			NameValuePair guideG13 =  new NameValuePair();
			guideG13.Name = "g13";
			// g13 = ss*3/4 = 480 is the base length. g14 through g24, and g38, are fixed fractions
			// of it: g14 = 15, g17 = 150, g18 = 180, g19 = 195, g20 = 285, g22 = 330, g23 = 390,
			// g24 = 420. So the glyph scales with the shorter side only.
			guideG13.Value = "*/ ss 3 4";
			geometry.SecondaryItems.Items.Add(guideG13);
			NameValuePair guideG14 =  new NameValuePair();
			guideG14.Name = "g14";
			guideG14.Value = "*/ g13 1 32";
			geometry.SecondaryItems.Items.Add(guideG14);
			NameValuePair guideG17 =  new NameValuePair();
			guideG17.Name = "g17";
			guideG17.Value = "*/ g13 5 16";
			geometry.SecondaryItems.Items.Add(guideG17);
			NameValuePair guideG18 =  new NameValuePair();
			guideG18.Name = "g18";
			guideG18.Value = "*/ g13 3 8";
			geometry.SecondaryItems.Items.Add(guideG18);
			NameValuePair guideG19 =  new NameValuePair();
			guideG19.Name = "g19";
			guideG19.Value = "*/ g13 13 32";
			geometry.SecondaryItems.Items.Add(guideG19);
			NameValuePair guideG20 =  new NameValuePair();
			guideG20.Name = "g20";
			guideG20.Value = "*/ g13 19 32";
			geometry.SecondaryItems.Items.Add(guideG20);
			NameValuePair guideG22 =  new NameValuePair();
			guideG22.Name = "g22";
			guideG22.Value = "*/ g13 11 16";
			geometry.SecondaryItems.Items.Add(guideG22);
			NameValuePair guideG23 =  new NameValuePair();
			guideG23.Name = "g23";
			guideG23.Value = "*/ g13 13 16";
			geometry.SecondaryItems.Items.Add(guideG23);
			NameValuePair guideG24 =  new NameValuePair();
			guideG24.Name = "g24";
			guideG24.Value = "*/ g13 7 8";
			geometry.SecondaryItems.Items.Add(guideG24);
			NameValuePair guideG25 =  new NameValuePair();
			guideG25.Name = "g25";
			// g25 through g31 add those fractions to g9, giving y positions. In the example: g25 =
			// 95 (top of the dot), g28 = 230, g29 = 260, g30 = 470, g31 = 500.
			guideG25.Value = "+- g9 g14 0";
			geometry.SecondaryItems.Items.Add(guideG25);
			NameValuePair guideG28 =  new NameValuePair();
			guideG28.Name = "g28";
			guideG28.Value = "+- g9 g17 0";
			geometry.SecondaryItems.Items.Add(guideG28);
			NameValuePair guideG29 =  new NameValuePair();
			guideG29.Name = "g29";
			guideG29.Value = "+- g9 g18 0";
			geometry.SecondaryItems.Items.Add(guideG29);
			NameValuePair guideG30 =  new NameValuePair();
			guideG30.Name = "g30";
			guideG30.Value = "+- g9 g23 0";
			geometry.SecondaryItems.Items.Add(guideG30);
			NameValuePair guideG31 =  new NameValuePair();
			guideG31.Name = "g31";
			guideG31.Value = "+- g9 g24 0";
			geometry.SecondaryItems.Items.Add(guideG31);
			NameValuePair guideG32 =  new NameValuePair();
			guideG32.Name = "g32";
			// g32 through g37 add fractions to g11, giving x positions. In the example: g32 = 310,
			// g34 = 355, g35 = 445, g37 = 490.
			guideG32.Value = "+- g11 g17 0";
			geometry.SecondaryItems.Items.Add(guideG32);
			NameValuePair guideG34 =  new NameValuePair();
			guideG34.Name = "g34";
			guideG34.Value = "+- g11 g19 0";
			geometry.SecondaryItems.Items.Add(guideG34);
			NameValuePair guideG35 =  new NameValuePair();
			guideG35.Name = "g35";
			guideG35.Value = "+- g11 g20 0";
			geometry.SecondaryItems.Items.Add(guideG35);
			NameValuePair guideG37 =  new NameValuePair();
			guideG37.Name = "g37";
			guideG37.Value = "+- g11 g22 0";
			geometry.SecondaryItems.Items.Add(guideG37);
			NameValuePair guideG38 =  new NameValuePair();
			guideG38.Name = "g38";
			// g38 = g13*3/32 = 45 is the dot radius. It depends only on g13, so being added last
			// breaks no reference.
			guideG38.Value = "*/ g13 3 32";
			geometry.SecondaryItems.Items.Add(guideG38);
			// For each connection point, Name carries a DrawingML angle name and Link carries the
			// point. The angles are 0, cd4, cd2 and 3cd4, that is 0, 90, 180 and 270 degrees.
			geometry.LegendDetails = new StyleSet() ;
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>() ;
			LinkedStyle connectionRight =  new LinkedStyle();
			connectionRight.Name = "0";
			connectionRight.Link = new LinkTarget() ;
			// This is the right-edge midpoint (r, vc) at angle 0. The bottom (hc, b), left (l, vc)
			// and top (hc, t) points follow clockwise on screen.
			connectionRight.Link.Address = "r";
			connectionRight.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(connectionRight);
			LinkedStyle connectionBottom =  new LinkedStyle();
			connectionBottom.Name = "cd4";
			connectionBottom.Link = new LinkTarget() ;
			connectionBottom.Link.Address = "hc";
			connectionBottom.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(connectionBottom);
			LinkedStyle connectionLeft =  new LinkedStyle();
			connectionLeft.Name = "cd2";
			connectionLeft.Link = new LinkTarget() ;
			connectionLeft.Link.Address = "l";
			connectionLeft.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(connectionLeft);
			LinkedStyle connectionTop =  new LinkedStyle();
			connectionTop.Name = "3cd4";
			connectionTop.Link = new LinkTarget() ;
			connectionTop.Link.Address = "hc";
			connectionTop.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(connectionTop);
			// The four properties take l, t, r and b in that order. The box they describe is the
			// full shape bounds, not the circle.
			geometry.TitleText = new FontSettings() ;
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			// Five paths follow, all over the same guides: frame, darkened, lightened, outline and
			// border.
			geometry.Entries = new List<SeriesEntry>() ;
			SeriesEntry framePath =  new SeriesEntry();
			// The frame path has IsVisible and IsLocked false. It traces the rectangle and then
			// the full circle as a second subpath.
			framePath.IsVisible = false;
			framePath.IsLocked = false;
			framePath.Items = new List<CloneableBase>() ;
			DataSeries2 frameSegment1 =  new DataSeries2();
			// Each segment keeps its kind in Range and its point in Values. Values is not created
			// here, so this relies on DataSeries2 providing the list.
			frameSegment1.Range = PathSegmentType.PathMove;
			LinkTarget framePoint1 =  new LinkTarget();
			framePoint1.Address = "l";
			framePoint1.DisplayText = "t";
			// (l, t) is the top-left corner. Address is x, DisplayText is y, matching the
			// connection points.
			frameSegment1.Values.Add(framePoint1);
			framePath.Items.Add(frameSegment1);
			DataSeries2 frameSegment2 =  new DataSeries2();
			// Each PathLine draws a straight edge from the previous point: along the top to (r,
			// t), down the right side to (r, b), then along the bottom to (l, b).
			frameSegment2.Range = PathSegmentType.PathLine;
			LinkTarget framePoint2 =  new LinkTarget();
			framePoint2.Address = "r";
			framePoint2.DisplayText = "t";
			frameSegment2.Values.Add(framePoint2);
			framePath.Items.Add(frameSegment2);
			DataSeries2 frameSegment3 =  new DataSeries2();
			frameSegment3.Range = PathSegmentType.PathLine;
			LinkTarget framePoint3 =  new LinkTarget();
			framePoint3.Address = "r";
			framePoint3.DisplayText = "b";
			frameSegment3.Values.Add(framePoint3);
			framePath.Items.Add(frameSegment3);
			DataSeries2 frameSegment4 =  new DataSeries2();
			frameSegment4.Range = PathSegmentType.PathLine;
			LinkTarget framePoint4 =  new LinkTarget();
			framePoint4.Address = "l";
			framePoint4.DisplayText = "b";
			frameSegment4.Values.Add(framePoint4);
			framePath.Items.Add(frameSegment4);
			// An empty OptionalExtension follows the fourth corner, where a DrawingML path closes.
			// It ends the rectangle before the circle starts as a separate subpath.
			OptionalExtension frameClose1 =  new OptionalExtension();
			framePath.Items.Add(frameClose1);
			// The circle starts at its top point (hc, g9), which is (400, 80) in the example.
			DataSeries2 frameSegment5 =  new DataSeries2();
			frameSegment5.Range = PathSegmentType.PathMove;
			LinkTarget framePoint5 =  new LinkTarget();
			framePoint5.Address = "hc";
			framePoint5.DisplayText = "g9";
			frameSegment5.Values.Add(framePoint5);
			framePath.Items.Add(frameSegment5);
			// In the arc entry, FontName and FontSize carry the x and y radii, both dx2, so the
			// arc is a true circle of radius 240. FontColor holds the start angle 3cd4, pointing
			// straight up. Starting at the top point puts the centre at (hc, g9 + dx2) = (hc, vc),
			// the shape centre (400, 320).
			CellTextStyle frameArc =  new CellTextStyle();
			frameArc.FontName = "dx2";
			frameArc.FontSize = "dx2";
			frameArc.FontColor = "3cd4";
			// 21600000 is 360 degrees in DrawingML's 60000ths of a degree, so the arc ends where
			// it began.
			frameArc.FontStyle = "21600000";
			framePath.Items.Add(frameArc);
			OptionalExtension frameClose2 =  new OptionalExtension();
			framePath.Items.Add(frameClose2);
			geometry.Entries.Add(framePath);
			SeriesEntry darkPath =  new SeriesEntry();
			darkPath.IsVisible = false;
			// Enum.Parse is case-sensitive by default and throws ArgumentException when
			// ColorModification has no member named 'darken'. Renaming that member therefore fails
			// at run time, not at compile time. The same holds for 'lighten' and 'none' below.
			darkPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
			darkPath.IsLocked = false;
			darkPath.Items = new List<CloneableBase>() ;
			DataSeries2 darkSegment1 =  new DataSeries2();
			darkSegment1.Range = PathSegmentType.PathMove;
			LinkTarget darkPoint1 =  new LinkTarget();
			darkPoint1.Address = "hc";
			darkPoint1.DisplayText = "g9";
			darkSegment1.Values.Add(darkPoint1);
			darkPath.Items.Add(darkSegment1);
			// This is the same full circle as the frame path: radius dx2, start 3cd4, full sweep.
			CellTextStyle darkArc1 =  new CellTextStyle();
			darkArc1.FontName = "dx2";
			darkArc1.FontSize = "dx2";
			darkArc1.FontColor = "3cd4";
			darkArc1.FontStyle = "21600000";
			darkPath.Items.Add(darkArc1);
			// Ends the circle subpath before the dot begins.
			OptionalExtension darkClose1 =  new OptionalExtension();
			darkPath.Items.Add(darkClose1);
			// The dot subpath starts at (hc, g25) = (400, 95). With radius g38 = 45 and a start
			// angle of 3cd4, its centre is (400, 140). Its bottom at 185 stays above the glyph top
			// g28 = 230.
			DataSeries2 darkSegment2 =  new DataSeries2();
			darkSegment2.Range = PathSegmentType.PathMove;
			LinkTarget darkPoint2 =  new LinkTarget();
			darkPoint2.Address = "hc";
			darkPoint2.DisplayText = "g25";
			darkSegment2.Values.Add(darkPoint2);
			darkPath.Items.Add(darkSegment2);
			CellTextStyle darkArc2 =  new CellTextStyle();
			darkArc2.FontName = "g38";
			darkArc2.FontSize = "g38";
			darkArc2.FontColor = "3cd4";
			darkArc2.FontStyle = "21600000";
			darkPath.Items.Add(darkArc2);
			// No close follows the dot, since its full sweep already returns to its start; this
			// PathMove begins the glyph subpath. In the example the glyph runs from (310,230) down
			// to (310,260), right to (355,260), down to (355,470), left to (310,470), down to
			// (310,500), right to (490,500), up to (490,470), left to (445,470) and up to
			// (445,230). That shape is a stem with a top-left notch and a wider foot.
			DataSeries2 darkSegment3 =  new DataSeries2();
			darkSegment3.Range = PathSegmentType.PathMove;
			LinkTarget darkPoint3 =  new LinkTarget();
			darkPoint3.Address = "g32";
			darkPoint3.DisplayText = "g28";
			darkSegment3.Values.Add(darkPoint3);
			darkPath.Items.Add(darkSegment3);
			DataSeries2 darkSegment4 =  new DataSeries2();
			darkSegment4.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint4 =  new LinkTarget();
			darkPoint4.Address = "g32";
			darkPoint4.DisplayText = "g29";
			darkSegment4.Values.Add(darkPoint4);
			darkPath.Items.Add(darkSegment4);
			DataSeries2 darkSegment5 =  new DataSeries2();
			darkSegment5.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint5 =  new LinkTarget();
			darkPoint5.Address = "g34";
			darkPoint5.DisplayText = "g29";
			darkSegment5.Values.Add(darkPoint5);
			darkPath.Items.Add(darkSegment5);
			DataSeries2 darkSegment6 =  new DataSeries2();
			darkSegment6.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint6 =  new LinkTarget();
			darkPoint6.Address = "g34";
			darkPoint6.DisplayText = "g30";
			darkSegment6.Values.Add(darkPoint6);
			darkPath.Items.Add(darkSegment6);
			DataSeries2 darkSegment7 =  new DataSeries2();
			darkSegment7.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint7 =  new LinkTarget();
			darkPoint7.Address = "g32";
			darkPoint7.DisplayText = "g30";
			darkSegment7.Values.Add(darkPoint7);
			darkPath.Items.Add(darkSegment7);
			DataSeries2 darkSegment8 =  new DataSeries2();
			darkSegment8.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint8 =  new LinkTarget();
			darkPoint8.Address = "g32";
			darkPoint8.DisplayText = "g31";
			darkSegment8.Values.Add(darkPoint8);
			darkPath.Items.Add(darkSegment8);
			DataSeries2 darkSegment9 =  new DataSeries2();
			darkSegment9.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint9 =  new LinkTarget();
			darkPoint9.Address = "g37";
			darkPoint9.DisplayText = "g31";
			darkSegment9.Values.Add(darkPoint9);
			darkPath.Items.Add(darkSegment9);
			DataSeries2 darkSegment10 =  new DataSeries2();
			darkSegment10.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint10 =  new LinkTarget();
			darkPoint10.Address = "g37";
			darkPoint10.DisplayText = "g30";
			darkSegment10.Values.Add(darkPoint10);
			darkPath.Items.Add(darkSegment10);
			DataSeries2 darkSegment11 =  new DataSeries2();
			darkSegment11.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint11 =  new LinkTarget();
			darkPoint11.Address = "g35";
			darkPoint11.DisplayText = "g30";
			darkSegment11.Values.Add(darkPoint11);
			darkPath.Items.Add(darkSegment11);
			DataSeries2 darkSegment12 =  new DataSeries2();
			darkSegment12.Range = PathSegmentType.PathLine;
			LinkTarget darkPoint12 =  new LinkTarget();
			darkPoint12.Address = "g35";
			darkPoint12.DisplayText = "g28";
			darkSegment12.Values.Add(darkPoint12);
			darkPath.Items.Add(darkSegment12);
			// Closes the glyph back to (g32, g28), drawing its top edge.
			OptionalExtension darkClose2 =  new OptionalExtension();
			darkPath.Items.Add(darkClose2);
			geometry.Entries.Add(darkPath);
			// The light path, with Kind 'lighten' and IsVisible false, holds only the dot and the
			// glyph; the circle is not part of it.
			SeriesEntry lightPath =  new SeriesEntry();
			lightPath.IsVisible = false;
			lightPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "lighten");
			lightPath.IsLocked = false;
			lightPath.Items = new List<CloneableBase>() ;
			// Opens with the same dot as the dark path: start (hc, g25), radius g38, full sweep
			// from 3cd4.
			DataSeries2 lightSegment1 =  new DataSeries2();
			lightSegment1.Range = PathSegmentType.PathMove;
			LinkTarget lightPoint1 =  new LinkTarget();
			lightPoint1.Address = "hc";
			lightPoint1.DisplayText = "g25";
			lightSegment1.Values.Add(lightPoint1);
			lightPath.Items.Add(lightSegment1);
			CellTextStyle lightArc =  new CellTextStyle();
			lightArc.FontName = "g38";
			lightArc.FontSize = "g38";
			lightArc.FontColor = "3cd4";
			lightArc.FontStyle = "21600000";
			lightPath.Items.Add(lightArc);
			// The glyph here lists the same ten vertices as the dark path in reverse order, going
			// first along the top edge to (g35, g28). The outline path repeats this reversed
			// order, so a change to one glyph's vertices needs matching changes in all three
			// lists.
			DataSeries2 lightSegment2 =  new DataSeries2();
			lightSegment2.Range = PathSegmentType.PathMove;
			LinkTarget lightPoint2 =  new LinkTarget();
			lightPoint2.Address = "g32";
			lightPoint2.DisplayText = "g28";
			lightSegment2.Values.Add(lightPoint2);
			lightPath.Items.Add(lightSegment2);
			DataSeries2 lightSegment3 =  new DataSeries2();
			lightSegment3.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint3 =  new LinkTarget();
			lightPoint3.Address = "g35";
			lightPoint3.DisplayText = "g28";
			lightSegment3.Values.Add(lightPoint3);
			lightPath.Items.Add(lightSegment3);
			DataSeries2 lightSegment4 =  new DataSeries2();
			lightSegment4.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint4 =  new LinkTarget();
			lightPoint4.Address = "g35";
			lightPoint4.DisplayText = "g30";
			lightSegment4.Values.Add(lightPoint4);
			lightPath.Items.Add(lightSegment4);
			DataSeries2 lightSegment5 =  new DataSeries2();
			lightSegment5.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint5 =  new LinkTarget();
			lightPoint5.Address = "g37";
			lightPoint5.DisplayText = "g30";
			lightSegment5.Values.Add(lightPoint5);
			lightPath.Items.Add(lightSegment5);
			DataSeries2 lightSegment6 =  new DataSeries2();
			lightSegment6.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint6 =  new LinkTarget();
			lightPoint6.Address = "g37";
			lightPoint6.DisplayText = "g31";
			lightSegment6.Values.Add(lightPoint6);
			lightPath.Items.Add(lightSegment6);
			DataSeries2 lightSegment7 =  new DataSeries2();
			lightSegment7.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint7 =  new LinkTarget();
			lightPoint7.Address = "g32";
			lightPoint7.DisplayText = "g31";
			lightSegment7.Values.Add(lightPoint7);
			lightPath.Items.Add(lightSegment7);
			DataSeries2 lightSegment8 =  new DataSeries2();
			lightSegment8.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint8 =  new LinkTarget();
			lightPoint8.Address = "g32";
			lightPoint8.DisplayText = "g30";
			lightSegment8.Values.Add(lightPoint8);
			lightPath.Items.Add(lightSegment8);
			DataSeries2 lightSegment9 =  new DataSeries2();
			lightSegment9.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint9 =  new LinkTarget();
			lightPoint9.Address = "g34";
			lightPoint9.DisplayText = "g30";
			lightSegment9.Values.Add(lightPoint9);
			lightPath.Items.Add(lightSegment9);
			DataSeries2 lightSegment10 =  new DataSeries2();
			lightSegment10.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint10 =  new LinkTarget();
			lightPoint10.Address = "g34";
			lightPoint10.DisplayText = "g29";
			lightSegment10.Values.Add(lightPoint10);
			lightPath.Items.Add(lightSegment10);
			DataSeries2 lightSegment11 =  new DataSeries2();
			lightSegment11.Range = PathSegmentType.PathLine;
			LinkTarget lightPoint11 =  new LinkTarget();
			lightPoint11.Address = "g32";
			lightPoint11.DisplayText = "g29";
			lightSegment11.Values.Add(lightPoint11);
			lightPath.Items.Add(lightSegment11);
			// Closes the reversed glyph back to (g32, g28).
			OptionalExtension lightClose =  new OptionalExtension();
			lightPath.Items.Add(lightClose);
			geometry.Entries.Add(lightPath);
			// The outline path has Kind 'none' and IsLocked false; IsVisible is left at whatever
			// SeriesEntry defaults to. It repeats the circle, the dot and the glyph, with the
			// glyph in the light path's order.
			SeriesEntry outlinePath =  new SeriesEntry();
			outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			outlinePath.IsLocked = false;
			outlinePath.Items = new List<CloneableBase>() ;
			DataSeries2 outlineSegment1 =  new DataSeries2();
			outlineSegment1.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint1 =  new LinkTarget();
			outlinePoint1.Address = "hc";
			outlinePoint1.DisplayText = "g9";
			outlineSegment1.Values.Add(outlinePoint1);
			outlinePath.Items.Add(outlineSegment1);
			CellTextStyle outlineArc1 =  new CellTextStyle();
			outlineArc1.FontName = "dx2";
			outlineArc1.FontSize = "dx2";
			outlineArc1.FontColor = "3cd4";
			outlineArc1.FontStyle = "21600000";
			outlinePath.Items.Add(outlineArc1);
			// Ends the circle subpath, as in the dark path, so the dot starts cleanly.
			OptionalExtension outlineClose1 =  new OptionalExtension();
			outlinePath.Items.Add(outlineClose1);
			// Same dot values as the dark and light paths: (hc, g25), radius g38.
			DataSeries2 outlineSegment2 =  new DataSeries2();
			outlineSegment2.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint2 =  new LinkTarget();
			outlinePoint2.Address = "hc";
			outlinePoint2.DisplayText = "g25";
			outlineSegment2.Values.Add(outlinePoint2);
			outlinePath.Items.Add(outlineSegment2);
			CellTextStyle outlineArc2 =  new CellTextStyle();
			outlineArc2.FontName = "g38";
			outlineArc2.FontSize = "g38";
			outlineArc2.FontColor = "3cd4";
			outlineArc2.FontStyle = "21600000";
			outlinePath.Items.Add(outlineArc2);
			// The glyph starts at (g32, g28) and first heads right along the top edge to (g35,
			// g28).
			DataSeries2 outlineSegment3 =  new DataSeries2();
			outlineSegment3.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint3 =  new LinkTarget();
			outlinePoint3.Address = "g32";
			outlinePoint3.DisplayText = "g28";
			outlineSegment3.Values.Add(outlinePoint3);
			outlinePath.Items.Add(outlineSegment3);
			DataSeries2 outlineSegment4 =  new DataSeries2();
			outlineSegment4.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint4 =  new LinkTarget();
			outlinePoint4.Address = "g35";
			outlinePoint4.DisplayText = "g28";
			outlineSegment4.Values.Add(outlinePoint4);
			outlinePath.Items.Add(outlineSegment4);
			DataSeries2 outlineSegment5 =  new DataSeries2();
			outlineSegment5.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint5 =  new LinkTarget();
			outlinePoint5.Address = "g35";
			outlinePoint5.DisplayText = "g30";
			outlineSegment5.Values.Add(outlinePoint5);
			outlinePath.Items.Add(outlineSegment5);
			DataSeries2 outlineSegment6 =  new DataSeries2();
			outlineSegment6.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint6 =  new LinkTarget();
			outlinePoint6.Address = "g37";
			outlinePoint6.DisplayText = "g30";
			outlineSegment6.Values.Add(outlinePoint6);
			outlinePath.Items.Add(outlineSegment6);
			DataSeries2 outlineSegment7 =  new DataSeries2();
			outlineSegment7.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint7 =  new LinkTarget();
			outlinePoint7.Address = "g37";
			outlinePoint7.DisplayText = "g31";
			outlineSegment7.Values.Add(outlinePoint7);
			outlinePath.Items.Add(outlineSegment7);
			DataSeries2 outlineSegment8 =  new DataSeries2();
			outlineSegment8.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint8 =  new LinkTarget();
			outlinePoint8.Address = "g32";
			outlinePoint8.DisplayText = "g31";
			outlineSegment8.Values.Add(outlinePoint8);
			outlinePath.Items.Add(outlineSegment8);
			DataSeries2 outlineSegment9 =  new DataSeries2();
			outlineSegment9.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint9 =  new LinkTarget();
			outlinePoint9.Address = "g32";
			outlinePoint9.DisplayText = "g30";
			outlineSegment9.Values.Add(outlinePoint9);
			outlinePath.Items.Add(outlineSegment9);
			DataSeries2 outlineSegment10 =  new DataSeries2();
			outlineSegment10.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint10 =  new LinkTarget();
			outlinePoint10.Address = "g34";
			outlinePoint10.DisplayText = "g30";
			outlineSegment10.Values.Add(outlinePoint10);
			outlinePath.Items.Add(outlineSegment10);
			DataSeries2 outlineSegment11 =  new DataSeries2();
			outlineSegment11.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint11 =  new LinkTarget();
			outlinePoint11.Address = "g34";
			outlinePoint11.DisplayText = "g29";
			outlineSegment11.Values.Add(outlinePoint11);
			outlinePath.Items.Add(outlineSegment11);
			DataSeries2 outlineSegment12 =  new DataSeries2();
			outlineSegment12.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint12 =  new LinkTarget();
			outlinePoint12.Address = "g32";
			outlinePoint12.DisplayText = "g29";
			outlineSegment12.Values.Add(outlinePoint12);
			outlinePath.Items.Add(outlineSegment12);
			// Closes the glyph, completing its left top notch edge.
			OptionalExtension outlineClose2 =  new OptionalExtension();
			outlinePath.Items.Add(outlineClose2);
			geometry.Entries.Add(outlinePath);
			// The border path has Kind 'none' and assigns neither IsVisible nor IsLocked. It
			// traces the rectangle (l,t), (r,t), (r,b), (l,b), the same corners as the frame
			// path's first subpath.
			SeriesEntry borderPath =  new SeriesEntry();
			borderPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			borderPath.Items = new List<CloneableBase>() ;
			DataSeries2 borderSegment1 =  new DataSeries2();
			borderSegment1.Range = PathSegmentType.PathMove;
			LinkTarget borderPoint1 =  new LinkTarget();
			borderPoint1.Address = "l";
			borderPoint1.DisplayText = "t";
			borderSegment1.Values.Add(borderPoint1);
			borderPath.Items.Add(borderSegment1);
			DataSeries2 borderSegment2 =  new DataSeries2();
			borderSegment2.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint2 =  new LinkTarget();
			borderPoint2.Address = "r";
			borderPoint2.DisplayText = "t";
			borderSegment2.Values.Add(borderPoint2);
			borderPath.Items.Add(borderSegment2);
			DataSeries2 borderSegment3 =  new DataSeries2();
			borderSegment3.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint3 =  new LinkTarget();
			borderPoint3.Address = "r";
			borderPoint3.DisplayText = "b";
			borderSegment3.Values.Add(borderPoint3);
			borderPath.Items.Add(borderSegment3);
			DataSeries2 borderSegment4 =  new DataSeries2();
			borderSegment4.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint4 =  new LinkTarget();
			borderPoint4.Address = "l";
			borderPoint4.DisplayText = "b";
			borderSegment4.Values.Add(borderPoint4);
			borderPath.Items.Add(borderSegment4);
			// Closes the rectangle back to (l, t).
			OptionalExtension borderClose =  new OptionalExtension();
			borderPath.Items.Add(borderClose);
			geometry.Entries.Add(borderPath);
			// Every object in the model was created during this call, so a caller may modify the
			// result without affecting later calls.
			return geometry;

		}
    }
}
