/*
 * Builds a preset shape model as plain data: a ChartModel that holds a list of named guide
 * formulas, four named anchor points, a box given by four references, and five paths whose points
 * refer to those guides by name. Nothing is computed here, because formulas and point references
 * stay as strings. Guides are added first because later guides, anchors and path points all name
 * them. The five paths go into Entries in a fixed order: background, darkenLess, darken, outline,
 * then frame. Each call returns a new model that no other call shares.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    internal partial class PresetGeometryFactory
	{
	/// <summary>
	/// Returns a newly built ChartModel and reads or writes no factory fields, so repeated calls
	/// give equal but separate object graphs.
	/// </summary>
	private ChartModel BuildPresetGeometry6() {
			ChartModel geometry = new ChartModel();
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			// dx2 is three eighths of ss. Worked numbers in the comments below assume ss = 160, hc
			// = 100 and vc = 80, and ignore rounding, so dx2 = 160*3/8 = 60.
			NameValuePair guideDx2 = new NameValuePair();
			guideDx2.Name = "dx2";
			guideDx2.Value = "*/ ss 3 8";
			geometry.SecondaryItems.Items.Add(guideDx2);
			// g9 to g12 offset the centre values by dx2: g9 = 80 - 60 = 20 and g10 = 80 + 60 = 140
			// are built on vc, while g11 = 100 - 60 = 40 and g12 = 100 + 60 = 160 are built on hc.
			NameValuePair guide9 = new NameValuePair();
			guide9.Name = "g9";
			guide9.Value = "+- vc 0 dx2";
			geometry.SecondaryItems.Items.Add(guide9);
			NameValuePair guide10 = new NameValuePair();
			guide10.Name = "g10";
			guide10.Value = "+- vc dx2 0";
			geometry.SecondaryItems.Items.Add(guide10);
			NameValuePair guide11 = new NameValuePair();
			guide11.Name = "g11";
			guide11.Value = "+- hc 0 dx2";
			geometry.SecondaryItems.Items.Add(guide11);
			NameValuePair guide12 = new NameValuePair();
			guide12.Name = "g12";
			guide12.Value = "+- hc dx2 0";
			geometry.SecondaryItems.Items.Add(guide12);
			// g13 is three quarters of ss (120 in the example). g14 to g23 take sixteenths of it:
			// g14 = 120*1/16 = 7.5, g15 = 15, g16 = 22.5, g17 = 37.5, g18 = 52.5, g19 = 67.5, g20
			// = 82.5, g21 = 90, g22 = 97.5, g23 = 105. The 1/8, 3/4 and 7/8 entries equal 2/16,
			// 12/16 and 14/16.
			NameValuePair guide13 = new NameValuePair();
			guide13.Name = "g13";
			guide13.Value = "*/ ss 3 4";
			geometry.SecondaryItems.Items.Add(guide13);
			NameValuePair guide14 = new NameValuePair();
			guide14.Name = "g14";
			guide14.Value = "*/ g13 1 16";
			geometry.SecondaryItems.Items.Add(guide14);
			NameValuePair guide15 = new NameValuePair();
			guide15.Name = "g15";
			guide15.Value = "*/ g13 1 8";
			geometry.SecondaryItems.Items.Add(guide15);
			NameValuePair guide16 = new NameValuePair();
			guide16.Name = "g16";
			guide16.Value = "*/ g13 3 16";
			geometry.SecondaryItems.Items.Add(guide16);
			NameValuePair guide17 = new NameValuePair();
			guide17.Name = "g17";
			guide17.Value = "*/ g13 5 16";
			geometry.SecondaryItems.Items.Add(guide17);
			NameValuePair guide18 = new NameValuePair();
			guide18.Name = "g18";
			guide18.Value = "*/ g13 7 16";
			geometry.SecondaryItems.Items.Add(guide18);
			NameValuePair guide19 = new NameValuePair();
			guide19.Name = "g19";
			guide19.Value = "*/ g13 9 16";
			geometry.SecondaryItems.Items.Add(guide19);
			NameValuePair guide20 = new NameValuePair();
			guide20.Name = "g20";
			guide20.Value = "*/ g13 11 16";
			geometry.SecondaryItems.Items.Add(guide20);
			NameValuePair guide21 = new NameValuePair();
			guide21.Name = "g21";
			guide21.Value = "*/ g13 3 4";
			geometry.SecondaryItems.Items.Add(guide21);
			NameValuePair guide22 = new NameValuePair();
			guide22.Name = "g22";
			guide22.Value = "*/ g13 13 16";
			geometry.SecondaryItems.Items.Add(guide22);
			NameValuePair guide23 = new NameValuePair();
			guide23.Name = "g23";
			guide23.Value = "*/ g13 7 8";
			geometry.SecondaryItems.Items.Add(guide23);
			// g24 to g27 add those steps to g9: g24 = 20 + 7.5 = 27.5, g25 = 42.5, g26 = 57.5, g27
			// = 110. They are built on vc and appear only in DisplayText of points.
			NameValuePair guide24 = new NameValuePair();
			guide24.Name = "g24";
			guide24.Value = "+- g9 g14 0";
			geometry.SecondaryItems.Items.Add(guide24);
			NameValuePair guide25 = new NameValuePair();
			guide25.Name = "g25";
			guide25.Value = "+- g9 g16 0";
			geometry.SecondaryItems.Items.Add(guide25);
			NameValuePair guide26 = new NameValuePair();
			guide26.Name = "g26";
			guide26.Value = "+- g9 g17 0";
			geometry.SecondaryItems.Items.Add(guide26);
			NameValuePair guide27 = new NameValuePair();
			guide27.Name = "g27";
			guide27.Value = "+- g9 g21 0";
			geometry.SecondaryItems.Items.Add(guide27);
			// g28 to g33 add steps to g11 instead: g28 = 40 + 15 = 55, g29 = 92.5, g30 = 107.5,
			// g31 = 122.5, g32 = 137.5, g33 = 145. They always lie between g11 and g12, since the
			// largest step, g13*14/16 = ss*21/32, is below g12 - g11 = ss*24/32.
			NameValuePair guide28 = new NameValuePair();
			guide28.Name = "g28";
			guide28.Value = "+- g11 g15 0";
			geometry.SecondaryItems.Items.Add(guide28);
			NameValuePair guide29 = new NameValuePair();
			guide29.Name = "g29";
			guide29.Value = "+- g11 g18 0";
			geometry.SecondaryItems.Items.Add(guide29);
			NameValuePair guide30 = new NameValuePair();
			guide30.Name = "g30";
			guide30.Value = "+- g11 g19 0";
			geometry.SecondaryItems.Items.Add(guide30);
			NameValuePair guide31 = new NameValuePair();
			guide31.Name = "g31";
			guide31.Value = "+- g11 g20 0";
			geometry.SecondaryItems.Items.Add(guide31);
			NameValuePair guide32 = new NameValuePair();
			guide32.Name = "g32";
			guide32.Value = "+- g11 g22 0";
			geometry.SecondaryItems.Items.Add(guide32);
			NameValuePair guide33 = new NameValuePair();
			guide33.Name = "g33";
			guide33.Value = "+- g11 g23 0";
			geometry.SecondaryItems.Items.Add(guide33);
			// LegendDetails carries four named anchor points. Each LinkedStyle pairs a Name (0,
			// cd4, cd2, 3cd4) with a LinkTarget position: (r, vc), (hc, b), (l, vc) and (hc, t).
			// No path point below refers to these names.
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle siteRight = new LinkedStyle();
			siteRight.Name = "0";
			siteRight.Link = new LinkTarget();
			siteRight.Link.Address = "r";
			siteRight.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(siteRight);
			LinkedStyle siteBottom = new LinkedStyle();
			siteBottom.Name = "cd4";
			siteBottom.Link = new LinkTarget();
			siteBottom.Link.Address = "hc";
			siteBottom.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(siteBottom);
			LinkedStyle siteLeft = new LinkedStyle();
			siteLeft.Name = "cd2";
			siteLeft.Link = new LinkTarget();
			siteLeft.Link.Address = "l";
			siteLeft.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(siteLeft);
			LinkedStyle siteTop = new LinkedStyle();
			siteTop.Name = "3cd4";
			siteTop.Link = new LinkTarget();
			siteTop.Link.Address = "hc";
			siteTop.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(siteTop);
			// TitleText holds a box as four references, not literal values: Family, Size, Color
			// and Style receive l, t, r and b. These are the same references whose pairs form the
			// corners of the first and last paths.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			// Entries receives five SeriesEntry paths. Their Items mix DataSeries2 segments, each
			// with Range set to PathMove or PathLine and one LinkTarget in Values, with empty
			// OptionalExtension items placed after a subpath's last point. Address is always l, r,
			// hc or a guide built on hc, and DisplayText is always t, b, vc or a guide built on
			// vc, so they act as a point's x and y. Values is added to but never created here, so
			// a new DataSeries2 must already own that list.
			geometry.Entries = new List<SeriesEntry>();
			// Background path: a rectangle over l, t, r, b, then a second subpath around the whole
			// inner figure. In the example that subpath visits (100,20), (40,80), (55,80),
			// (55,140), (145,140), (145,80), (160,80), (137.5,57.5), (137.5,27.5), (122.5,27.5)
			// and (122.5,42.5).
			SeriesEntry backgroundPath = new SeriesEntry();
			backgroundPath.IsVisible = false;
			backgroundPath.IsLocked = false;
			backgroundPath.Items = new List<CloneableBase>();
			DataSeries2 backgroundSegment1 = new DataSeries2();
			// PathMove starts the rectangle at (l, t), and the next three PathLine segments visit
			// (r, t), (r, b) and (l, b).
			backgroundSegment1.Range = PathSegmentType.PathMove;
			LinkTarget backgroundPoint1 = new LinkTarget();
			backgroundPoint1.Address = "l";
			backgroundPoint1.DisplayText = "t";
			backgroundSegment1.Values.Add(backgroundPoint1);
			backgroundPath.Items.Add(backgroundSegment1);
			DataSeries2 backgroundSegment2 = new DataSeries2();
			backgroundSegment2.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint2 = new LinkTarget();
			backgroundPoint2.Address = "r";
			backgroundPoint2.DisplayText = "t";
			backgroundSegment2.Values.Add(backgroundPoint2);
			backgroundPath.Items.Add(backgroundSegment2);
			DataSeries2 backgroundSegment3 = new DataSeries2();
			backgroundSegment3.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint3 = new LinkTarget();
			backgroundPoint3.Address = "r";
			backgroundPoint3.DisplayText = "b";
			backgroundSegment3.Values.Add(backgroundPoint3);
			backgroundPath.Items.Add(backgroundSegment3);
			DataSeries2 backgroundSegment4 = new DataSeries2();
			backgroundSegment4.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint4 = new LinkTarget();
			backgroundPoint4.Address = "l";
			backgroundPoint4.DisplayText = "b";
			backgroundSegment4.Values.Add(backgroundPoint4);
			backgroundPath.Items.Add(backgroundSegment4);
			// An empty OptionalExtension sits between the rectangle's last corner and the next
			// PathMove. Each closed figure in this method is followed by one, but the open strokes
			// at the end of the outline path are not.
			OptionalExtension backgroundClose1 = new OptionalExtension();
			backgroundPath.Items.Add(backgroundClose1);
			// The figure starts at (hc, g9), which in the example is (100,20), the point with the
			// smallest y of all guides used.
			DataSeries2 backgroundSegment5 = new DataSeries2();
			backgroundSegment5.Range = PathSegmentType.PathMove;
			LinkTarget backgroundPoint5 = new LinkTarget();
			backgroundPoint5.Address = "hc";
			backgroundPoint5.DisplayText = "g9";
			backgroundSegment5.Values.Add(backgroundPoint5);
			backgroundPath.Items.Add(backgroundSegment5);
			DataSeries2 backgroundSegment6 = new DataSeries2();
			backgroundSegment6.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint6 = new LinkTarget();
			backgroundPoint6.Address = "g11";
			backgroundPoint6.DisplayText = "vc";
			backgroundSegment6.Values.Add(backgroundPoint6);
			backgroundPath.Items.Add(backgroundSegment6);
			DataSeries2 backgroundSegment7 = new DataSeries2();
			backgroundSegment7.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint7 = new LinkTarget();
			backgroundPoint7.Address = "g28";
			backgroundPoint7.DisplayText = "vc";
			backgroundSegment7.Values.Add(backgroundPoint7);
			backgroundPath.Items.Add(backgroundSegment7);
			DataSeries2 backgroundSegment8 = new DataSeries2();
			backgroundSegment8.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint8 = new LinkTarget();
			backgroundPoint8.Address = "g28";
			backgroundPoint8.DisplayText = "g10";
			backgroundSegment8.Values.Add(backgroundPoint8);
			backgroundPath.Items.Add(backgroundSegment8);
			DataSeries2 backgroundSegment9 = new DataSeries2();
			backgroundSegment9.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint9 = new LinkTarget();
			backgroundPoint9.Address = "g33";
			backgroundPoint9.DisplayText = "g10";
			backgroundSegment9.Values.Add(backgroundPoint9);
			backgroundPath.Items.Add(backgroundSegment9);
			DataSeries2 backgroundSegment10 = new DataSeries2();
			backgroundSegment10.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint10 = new LinkTarget();
			backgroundPoint10.Address = "g33";
			backgroundPoint10.DisplayText = "vc";
			backgroundSegment10.Values.Add(backgroundPoint10);
			backgroundPath.Items.Add(backgroundSegment10);
			DataSeries2 backgroundSegment11 = new DataSeries2();
			backgroundSegment11.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint11 = new LinkTarget();
			backgroundPoint11.Address = "g12";
			backgroundPoint11.DisplayText = "vc";
			backgroundSegment11.Values.Add(backgroundPoint11);
			backgroundPath.Items.Add(backgroundSegment11);
			DataSeries2 backgroundSegment12 = new DataSeries2();
			backgroundSegment12.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint12 = new LinkTarget();
			backgroundPoint12.Address = "g32";
			// (g32, g26) and later (g31, g25) lie on the straight line from (hc, g9) to (g12, vc).
			// For any ss, g32 - hc = 15/64 ss and g26 - vc = -9/64 ss, which is exactly (x - hc) -
			// dx2. In the example, (137.5,57.5) and (122.5,42.5) both satisfy y = x - 80, so the
			// small quadrilateral sits on that slanted edge.
			backgroundPoint12.DisplayText = "g26";
			backgroundSegment12.Values.Add(backgroundPoint12);
			backgroundPath.Items.Add(backgroundSegment12);
			DataSeries2 backgroundSegment13 = new DataSeries2();
			backgroundSegment13.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint13 = new LinkTarget();
			backgroundPoint13.Address = "g32";
			backgroundPoint13.DisplayText = "g24";
			backgroundSegment13.Values.Add(backgroundPoint13);
			backgroundPath.Items.Add(backgroundSegment13);
			DataSeries2 backgroundSegment14 = new DataSeries2();
			backgroundSegment14.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint14 = new LinkTarget();
			backgroundPoint14.Address = "g31";
			backgroundPoint14.DisplayText = "g24";
			backgroundSegment14.Values.Add(backgroundPoint14);
			backgroundPath.Items.Add(backgroundSegment14);
			DataSeries2 backgroundSegment15 = new DataSeries2();
			backgroundSegment15.Range = PathSegmentType.PathLine;
			LinkTarget backgroundPoint15 = new LinkTarget();
			backgroundPoint15.Address = "g31";
			backgroundPoint15.DisplayText = "g25";
			backgroundSegment15.Values.Add(backgroundPoint15);
			backgroundPath.Items.Add(backgroundSegment15);
			OptionalExtension backgroundClose2 = new OptionalExtension();
			backgroundPath.Items.Add(backgroundClose2);
			geometry.Entries.Add(backgroundPath);
			// Second path: IsVisible false and Kind darkenLess. It holds the small quadrilateral
			// and the lower block minus a notch. Together with the darker path it covers the same
			// region as the background's second subpath.
			SeriesEntry lighterPath = new SeriesEntry();
			lighterPath.IsVisible = false;
			// Enum.Parse is case-sensitive and throws ArgumentException if ColorModification has
			// no member with this name, so renaming a member breaks this method at run time rather
			// than at compile time.
			lighterPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darkenLess");
			lighterPath.IsLocked = false;
			lighterPath.Items = new List<CloneableBase>();
			// The quadrilateral (137.5,57.5), (137.5,27.5), (122.5,27.5), (122.5,42.5) is the same
			// four points that end the background's second subpath.
			DataSeries2 lighterSegment1 = new DataSeries2();
			lighterSegment1.Range = PathSegmentType.PathMove;
			LinkTarget lighterPoint1 = new LinkTarget();
			lighterPoint1.Address = "g32";
			lighterPoint1.DisplayText = "g26";
			lighterSegment1.Values.Add(lighterPoint1);
			lighterPath.Items.Add(lighterSegment1);
			DataSeries2 lighterSegment2 = new DataSeries2();
			lighterSegment2.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint2 = new LinkTarget();
			lighterPoint2.Address = "g32";
			lighterPoint2.DisplayText = "g24";
			lighterSegment2.Values.Add(lighterPoint2);
			lighterPath.Items.Add(lighterSegment2);
			DataSeries2 lighterSegment3 = new DataSeries2();
			lighterSegment3.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint3 = new LinkTarget();
			lighterPoint3.Address = "g31";
			lighterPoint3.DisplayText = "g24";
			lighterSegment3.Values.Add(lighterPoint3);
			lighterPath.Items.Add(lighterSegment3);
			DataSeries2 lighterSegment4 = new DataSeries2();
			lighterSegment4.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint4 = new LinkTarget();
			lighterPoint4.Address = "g31";
			lighterPoint4.DisplayText = "g25";
			lighterSegment4.Values.Add(lighterPoint4);
			lighterPath.Items.Add(lighterSegment4);
			OptionalExtension lighterClose1 = new OptionalExtension();
			lighterPath.Items.Add(lighterClose1);
			// The lower block runs from (55,80) down to (55,140) and along y = 140 to (145,140).
			// It detours around the notch by going up x = 92.5 to y = 110, across to x = 107.5 and
			// back down.
			DataSeries2 lighterSegment5 = new DataSeries2();
			lighterSegment5.Range = PathSegmentType.PathMove;
			LinkTarget lighterPoint5 = new LinkTarget();
			lighterPoint5.Address = "g28";
			lighterPoint5.DisplayText = "vc";
			lighterSegment5.Values.Add(lighterPoint5);
			lighterPath.Items.Add(lighterSegment5);
			DataSeries2 lighterSegment6 = new DataSeries2();
			lighterSegment6.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint6 = new LinkTarget();
			lighterPoint6.Address = "g28";
			lighterPoint6.DisplayText = "g10";
			lighterSegment6.Values.Add(lighterPoint6);
			lighterPath.Items.Add(lighterSegment6);
			DataSeries2 lighterSegment7 = new DataSeries2();
			lighterSegment7.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint7 = new LinkTarget();
			lighterPoint7.Address = "g29";
			lighterPoint7.DisplayText = "g10";
			lighterSegment7.Values.Add(lighterPoint7);
			lighterPath.Items.Add(lighterSegment7);
			DataSeries2 lighterSegment8 = new DataSeries2();
			lighterSegment8.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint8 = new LinkTarget();
			lighterPoint8.Address = "g29";
			lighterPoint8.DisplayText = "g27";
			lighterSegment8.Values.Add(lighterPoint8);
			lighterPath.Items.Add(lighterSegment8);
			DataSeries2 lighterSegment9 = new DataSeries2();
			lighterSegment9.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint9 = new LinkTarget();
			lighterPoint9.Address = "g30";
			lighterPoint9.DisplayText = "g27";
			lighterSegment9.Values.Add(lighterPoint9);
			lighterPath.Items.Add(lighterSegment9);
			DataSeries2 lighterSegment10 = new DataSeries2();
			lighterSegment10.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint10 = new LinkTarget();
			lighterPoint10.Address = "g30";
			lighterPoint10.DisplayText = "g10";
			lighterSegment10.Values.Add(lighterPoint10);
			lighterPath.Items.Add(lighterSegment10);
			DataSeries2 lighterSegment11 = new DataSeries2();
			lighterSegment11.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint11 = new LinkTarget();
			lighterPoint11.Address = "g33";
			lighterPoint11.DisplayText = "g10";
			lighterSegment11.Values.Add(lighterPoint11);
			lighterPath.Items.Add(lighterSegment11);
			DataSeries2 lighterSegment12 = new DataSeries2();
			lighterSegment12.Range = PathSegmentType.PathLine;
			LinkTarget lighterPoint12 = new LinkTarget();
			lighterPoint12.Address = "g33";
			lighterPoint12.DisplayText = "vc";
			lighterSegment12.Values.Add(lighterPoint12);
			lighterPath.Items.Add(lighterSegment12);
			OptionalExtension lighterClose2 = new OptionalExtension();
			lighterPath.Items.Add(lighterClose2);
			geometry.Entries.Add(lighterPath);
			// Third path, Kind darken: the triangle (hc,g9), (g11,vc), (g12,vc), which is
			// (100,20), (40,80), (160,80) in the example, plus the notch rectangle that the
			// lighter path leaves out.
			SeriesEntry darkerPath = new SeriesEntry();
			darkerPath.IsVisible = false;
			// Same run-time name lookup as above, so "darken" must also exist in
			// ColorModification.
			darkerPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
			darkerPath.IsLocked = false;
			darkerPath.Items = new List<CloneableBase>();
			DataSeries2 darkerSegment1 = new DataSeries2();
			darkerSegment1.Range = PathSegmentType.PathMove;
			LinkTarget darkerPoint1 = new LinkTarget();
			darkerPoint1.Address = "hc";
			darkerPoint1.DisplayText = "g9";
			darkerSegment1.Values.Add(darkerPoint1);
			darkerPath.Items.Add(darkerSegment1);
			DataSeries2 darkerSegment2 = new DataSeries2();
			darkerSegment2.Range = PathSegmentType.PathLine;
			LinkTarget darkerPoint2 = new LinkTarget();
			darkerPoint2.Address = "g11";
			darkerPoint2.DisplayText = "vc";
			darkerSegment2.Values.Add(darkerPoint2);
			darkerPath.Items.Add(darkerSegment2);
			DataSeries2 darkerSegment3 = new DataSeries2();
			darkerSegment3.Range = PathSegmentType.PathLine;
			LinkTarget darkerPoint3 = new LinkTarget();
			darkerPoint3.Address = "g12";
			darkerPoint3.DisplayText = "vc";
			darkerSegment3.Values.Add(darkerPoint3);
			darkerPath.Items.Add(darkerSegment3);
			OptionalExtension darkerClose1 = new OptionalExtension();
			darkerPath.Items.Add(darkerClose1);
			// The notch rectangle is (92.5,110), (107.5,110), (107.5,140), (92.5,140).
			DataSeries2 darkerSegment4 = new DataSeries2();
			darkerSegment4.Range = PathSegmentType.PathMove;
			LinkTarget darkerPoint4 = new LinkTarget();
			darkerPoint4.Address = "g29";
			darkerPoint4.DisplayText = "g27";
			darkerSegment4.Values.Add(darkerPoint4);
			darkerPath.Items.Add(darkerSegment4);
			DataSeries2 darkerSegment5 = new DataSeries2();
			darkerSegment5.Range = PathSegmentType.PathLine;
			LinkTarget darkerPoint5 = new LinkTarget();
			darkerPoint5.Address = "g30";
			darkerPoint5.DisplayText = "g27";
			darkerSegment5.Values.Add(darkerPoint5);
			darkerPath.Items.Add(darkerSegment5);
			DataSeries2 darkerSegment6 = new DataSeries2();
			darkerSegment6.Range = PathSegmentType.PathLine;
			LinkTarget darkerPoint6 = new LinkTarget();
			darkerPoint6.Address = "g30";
			darkerPoint6.DisplayText = "g10";
			darkerSegment6.Values.Add(darkerPoint6);
			darkerPath.Items.Add(darkerSegment6);
			DataSeries2 darkerSegment7 = new DataSeries2();
			darkerSegment7.Range = PathSegmentType.PathLine;
			LinkTarget darkerPoint7 = new LinkTarget();
			darkerPoint7.Address = "g29";
			darkerPoint7.DisplayText = "g10";
			darkerSegment7.Values.Add(darkerPoint7);
			darkerPath.Items.Add(darkerSegment7);
			OptionalExtension darkerClose2 = new OptionalExtension();
			darkerPath.Items.Add(darkerClose2);
			geometry.Entries.Add(darkerPath);
			// Outline path, Kind none. Unlike the three paths above, IsVisible is not assigned
			// here. It traces the figure's outer contour in the opposite direction from the
			// background path, then adds open strokes for inner edges.
			SeriesEntry outlinePath = new SeriesEntry();
			// "none" goes through the same Enum.Parse lookup and must match a ColorModification
			// member exactly.
			outlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			outlinePath.IsLocked = false;
			outlinePath.Items = new List<CloneableBase>();
			// The outer contour in the example runs (100,20), (122.5,42.5), (122.5,27.5),
			// (137.5,27.5), (137.5,57.5), (160,80), (145,80), (145,140), (55,140), (55,80),
			// (40,80).
			DataSeries2 outlineSegment1 = new DataSeries2();
			outlineSegment1.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint1 = new LinkTarget();
			outlinePoint1.Address = "hc";
			outlinePoint1.DisplayText = "g9";
			outlineSegment1.Values.Add(outlinePoint1);
			outlinePath.Items.Add(outlineSegment1);
			DataSeries2 outlineSegment2 = new DataSeries2();
			outlineSegment2.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint2 = new LinkTarget();
			outlinePoint2.Address = "g31";
			outlinePoint2.DisplayText = "g25";
			outlineSegment2.Values.Add(outlinePoint2);
			outlinePath.Items.Add(outlineSegment2);
			DataSeries2 outlineSegment3 = new DataSeries2();
			outlineSegment3.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint3 = new LinkTarget();
			outlinePoint3.Address = "g31";
			outlinePoint3.DisplayText = "g24";
			outlineSegment3.Values.Add(outlinePoint3);
			outlinePath.Items.Add(outlineSegment3);
			DataSeries2 outlineSegment4 = new DataSeries2();
			outlineSegment4.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint4 = new LinkTarget();
			outlinePoint4.Address = "g32";
			outlinePoint4.DisplayText = "g24";
			outlineSegment4.Values.Add(outlinePoint4);
			outlinePath.Items.Add(outlineSegment4);
			DataSeries2 outlineSegment5 = new DataSeries2();
			outlineSegment5.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint5 = new LinkTarget();
			outlinePoint5.Address = "g32";
			outlinePoint5.DisplayText = "g26";
			outlineSegment5.Values.Add(outlinePoint5);
			outlinePath.Items.Add(outlineSegment5);
			DataSeries2 outlineSegment6 = new DataSeries2();
			outlineSegment6.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint6 = new LinkTarget();
			outlinePoint6.Address = "g12";
			outlinePoint6.DisplayText = "vc";
			outlineSegment6.Values.Add(outlinePoint6);
			outlinePath.Items.Add(outlineSegment6);
			DataSeries2 outlineSegment7 = new DataSeries2();
			outlineSegment7.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint7 = new LinkTarget();
			outlinePoint7.Address = "g33";
			outlinePoint7.DisplayText = "vc";
			outlineSegment7.Values.Add(outlinePoint7);
			outlinePath.Items.Add(outlineSegment7);
			DataSeries2 outlineSegment8 = new DataSeries2();
			outlineSegment8.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint8 = new LinkTarget();
			outlinePoint8.Address = "g33";
			outlinePoint8.DisplayText = "g10";
			outlineSegment8.Values.Add(outlinePoint8);
			outlinePath.Items.Add(outlineSegment8);
			DataSeries2 outlineSegment9 = new DataSeries2();
			outlineSegment9.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint9 = new LinkTarget();
			outlinePoint9.Address = "g28";
			outlinePoint9.DisplayText = "g10";
			outlineSegment9.Values.Add(outlinePoint9);
			outlinePath.Items.Add(outlineSegment9);
			DataSeries2 outlineSegment10 = new DataSeries2();
			outlineSegment10.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint10 = new LinkTarget();
			outlinePoint10.Address = "g28";
			outlinePoint10.DisplayText = "vc";
			outlineSegment10.Values.Add(outlinePoint10);
			outlinePath.Items.Add(outlineSegment10);
			DataSeries2 outlineSegment11 = new DataSeries2();
			outlineSegment11.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint11 = new LinkTarget();
			outlinePoint11.Address = "g11";
			outlinePoint11.DisplayText = "vc";
			outlineSegment11.Values.Add(outlinePoint11);
			outlinePath.Items.Add(outlineSegment11);
			// Ends the outer contour. The three subpaths after it have no OptionalExtension before
			// the path is added to Entries.
			OptionalExtension outlineClose = new OptionalExtension();
			outlinePath.Items.Add(outlineClose);
			DataSeries2 outlineSegment12 = new DataSeries2();
			outlineSegment12.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint12 = new LinkTarget();
			outlinePoint12.Address = "g31";
			outlinePoint12.DisplayText = "g25";
			outlineSegment12.Values.Add(outlinePoint12);
			// Stroke along the quadrilateral's edge on the slanted line, from (122.5,42.5) to
			// (137.5,57.5).
			outlinePath.Items.Add(outlineSegment12);
			DataSeries2 outlineSegment13 = new DataSeries2();
			outlineSegment13.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint13 = new LinkTarget();
			outlinePoint13.Address = "g32";
			outlinePoint13.DisplayText = "g26";
			outlineSegment13.Values.Add(outlinePoint13);
			outlinePath.Items.Add(outlineSegment13);
			DataSeries2 outlineSegment14 = new DataSeries2();
			// Stroke along y = vc from (145,80) to (55,80), the top edge of the lower block.
			outlineSegment14.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint14 = new LinkTarget();
			outlinePoint14.Address = "g33";
			outlinePoint14.DisplayText = "vc";
			outlineSegment14.Values.Add(outlinePoint14);
			outlinePath.Items.Add(outlineSegment14);
			DataSeries2 outlineSegment15 = new DataSeries2();
			outlineSegment15.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint15 = new LinkTarget();
			outlinePoint15.Address = "g28";
			outlinePoint15.DisplayText = "vc";
			outlineSegment15.Values.Add(outlinePoint15);
			outlinePath.Items.Add(outlineSegment15);
			DataSeries2 outlineSegment16 = new DataSeries2();
			// Three sides of the notch: from (92.5,140) up to (92.5,110), across to (107.5,110)
			// and down to (107.5,140). The side along y = 140 is not drawn.
			outlineSegment16.Range = PathSegmentType.PathMove;
			LinkTarget outlinePoint16 = new LinkTarget();
			outlinePoint16.Address = "g29";
			outlinePoint16.DisplayText = "g10";
			outlineSegment16.Values.Add(outlinePoint16);
			outlinePath.Items.Add(outlineSegment16);
			DataSeries2 outlineSegment17 = new DataSeries2();
			outlineSegment17.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint17 = new LinkTarget();
			outlinePoint17.Address = "g29";
			outlinePoint17.DisplayText = "g27";
			outlineSegment17.Values.Add(outlinePoint17);
			outlinePath.Items.Add(outlineSegment17);
			DataSeries2 outlineSegment18 = new DataSeries2();
			outlineSegment18.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint18 = new LinkTarget();
			outlinePoint18.Address = "g30";
			outlinePoint18.DisplayText = "g27";
			outlineSegment18.Values.Add(outlinePoint18);
			outlinePath.Items.Add(outlineSegment18);
			DataSeries2 outlineSegment19 = new DataSeries2();
			outlineSegment19.Range = PathSegmentType.PathLine;
			LinkTarget outlinePoint19 = new LinkTarget();
			outlinePoint19.Address = "g30";
			outlinePoint19.DisplayText = "g10";
			outlineSegment19.Values.Add(outlinePoint19);
			outlinePath.Items.Add(outlineSegment19);
			geometry.Entries.Add(outlinePath);
			// Last path: Kind none, with no IsVisible or IsLocked assignments. It holds only the
			// l,t / r,t / r,b / l,b rectangle and one OptionalExtension, the same corners as the
			// background's first subpath.
			SeriesEntry framePath = new SeriesEntry();
			framePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			framePath.Items = new List<CloneableBase>();
			DataSeries2 frameSegment1 = new DataSeries2();
			frameSegment1.Range = PathSegmentType.PathMove;
			LinkTarget framePoint1 = new LinkTarget();
			framePoint1.Address = "l";
			framePoint1.DisplayText = "t";
			frameSegment1.Values.Add(framePoint1);
			framePath.Items.Add(frameSegment1);
			DataSeries2 frameSegment2 = new DataSeries2();
			frameSegment2.Range = PathSegmentType.PathLine;
			LinkTarget framePoint2 = new LinkTarget();
			framePoint2.Address = "r";
			framePoint2.DisplayText = "t";
			frameSegment2.Values.Add(framePoint2);
			framePath.Items.Add(frameSegment2);
			DataSeries2 frameSegment3 = new DataSeries2();
			frameSegment3.Range = PathSegmentType.PathLine;
			LinkTarget framePoint3 = new LinkTarget();
			framePoint3.Address = "r";
			framePoint3.DisplayText = "b";
			frameSegment3.Values.Add(framePoint3);
			framePath.Items.Add(frameSegment3);
			DataSeries2 frameSegment4 = new DataSeries2();
			frameSegment4.Range = PathSegmentType.PathLine;
			LinkTarget framePoint4 = new LinkTarget();
			framePoint4.Address = "l";
			framePoint4.DisplayText = "b";
			frameSegment4.Values.Add(framePoint4);
			framePath.Items.Add(frameSegment4);
			OptionalExtension frameClose = new OptionalExtension();
			framePath.Items.Add(frameClose);
			geometry.Entries.Add(framePath);
			// Every list on the model has been filled by this point, and no field keeps a
			// reference to it, so only the caller holds it.
			return geometry;
		}
		}
}
