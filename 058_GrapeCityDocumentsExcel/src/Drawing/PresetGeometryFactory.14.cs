/*
 * Builds a shape geometry and returns it as a ChartModel whose properties are reused as geometry
 * slots. Guide formulas in SecondaryItems derive named lengths from the built-in frame measures
 * (ss, hc, vc) and from earlier guides. Connection points, the text rectangle and every path point
 * or arc radius then refer to built-in or guide names by string, so a renamed guide must be
 * renamed at each use. Entries receives four paths in this order: a rectangle with the figure as a
 * second subpath, a darkened copy of the figure, the figure's outline, then the outer border.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Builds a fresh model on every call, with nothing cached or shared, so callers may change
		/// the result freely. All coordinates stay symbolic strings here, and whatever reads the
		/// model must resolve them against the shape's actual size.
		/// </summary>
		private ChartModel CreateGeometry11()
		{
			ChartModel model = new ChartModel();
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair guideDx2 = new NameValuePair();
			guideDx2.Name = "dx2";
			// dx2 is three eighths of the shorter side. On an 800 by 800 frame (ss=800,
			// hc=vc=400), dx2 = 800*3/8 = 300.
			guideDx2.Value = "*/ ss 3 8";
			model.SecondaryItems.Items.Add(guideDx2);

			NameValuePair guideG9 = new NameValuePair();
			guideG9.Name = "g9";
			// g9 to g12 mark a centred square of side 2*dx2. With the 800 frame, g9 = 400-300 =
			// 100 (top), g10 = 700 (bottom), g11 = 100 (left) and g12 = 700 (right).
			guideG9.Value = "+- vc 0 dx2";
			model.SecondaryItems.Items.Add(guideG9);

			NameValuePair guideG10 = new NameValuePair();
			guideG10.Name = "g10";
			guideG10.Value = "+- vc dx2 0";
			model.SecondaryItems.Items.Add(guideG10);

			NameValuePair guideG11 = new NameValuePair();
			guideG11.Name = "g11";
			guideG11.Value = "+- hc 0 dx2";
			model.SecondaryItems.Items.Add(guideG11);

			NameValuePair guideG12 = new NameValuePair();
			guideG12.Name = "g12";
			guideG12.Value = "+- hc dx2 0";
			model.SecondaryItems.Items.Add(guideG12);

			NameValuePair guideG13 = new NameValuePair();
			guideG13.Name = "g13";
			// g13 is three quarters of the shorter side, 600 on the 800 frame. It is the unit from
			// which the figure's offsets g14 to g18 and g27 are taken.
			guideG13.Value = "*/ ss 3 4";
			model.SecondaryItems.Items.Add(guideG13);

			NameValuePair guideG14 = new NameValuePair();
			guideG14.Name = "g14";
			// g14 to g18 are fractions of g13: 7/8, 3/4, 5/8, 3/8 and 1/4. On the 800 frame they
			// give 525, 450, 375, 225 and 150.
			guideG14.Value = "*/ g13 7 8";
			model.SecondaryItems.Items.Add(guideG14);

			NameValuePair guideG15 = new NameValuePair();
			guideG15.Name = "g15";
			guideG15.Value = "*/ g13 3 4";
			model.SecondaryItems.Items.Add(guideG15);

			NameValuePair guideG16 = new NameValuePair();
			guideG16.Name = "g16";
			guideG16.Value = "*/ g13 5 8";
			model.SecondaryItems.Items.Add(guideG16);

			NameValuePair guideG17 = new NameValuePair();
			guideG17.Name = "g17";
			guideG17.Value = "*/ g13 3 8";
			model.SecondaryItems.Items.Add(guideG17);

			NameValuePair guideG18 = new NameValuePair();
			guideG18.Name = "g18";
			guideG18.Value = "*/ g13 1 4";
			model.SecondaryItems.Items.Add(guideG18);

			NameValuePair guideG19 = new NameValuePair();
			guideG19.Name = "g19";
			// g19 to g21 are vertical positions measured down from the inner square's top g9. On
			// the 800 frame, g19 = 100+450 = 550, g20 = 100+375 = 475 and g21 = 100+150 = 250.
			guideG19.Value = "+- g9 g15 0";
			model.SecondaryItems.Items.Add(guideG19);

			NameValuePair guideG20 = new NameValuePair();
			guideG20.Name = "g20";
			guideG20.Value = "+- g9 g16 0";
			model.SecondaryItems.Items.Add(guideG20);

			NameValuePair guideG21 = new NameValuePair();
			guideG21.Name = "g21";
			guideG21.Value = "+- g9 g18 0";
			model.SecondaryItems.Items.Add(guideG21);

			NameValuePair guideG22 = new NameValuePair();
			guideG22.Name = "g22";
			// g22 to g26 are horizontal positions measured right from the inner square's left edge
			// g11. On the 800 frame they are 625, 550, 475, 325 and 250.
			guideG22.Value = "+- g11 g14 0";
			model.SecondaryItems.Items.Add(guideG22);

			NameValuePair guideG23 = new NameValuePair();
			guideG23.Name = "g23";
			guideG23.Value = "+- g11 g15 0";
			model.SecondaryItems.Items.Add(guideG23);

			NameValuePair guideG24 = new NameValuePair();
			guideG24.Name = "g24";
			guideG24.Value = "+- g11 g16 0";
			model.SecondaryItems.Items.Add(guideG24);

			NameValuePair guideG25 = new NameValuePair();
			guideG25.Name = "g25";
			guideG25.Value = "+- g11 g17 0";
			model.SecondaryItems.Items.Add(guideG25);

			NameValuePair guideG26 = new NameValuePair();
			guideG26.Name = "g26";
			guideG26.Value = "+- g11 g18 0";
			model.SecondaryItems.Items.Add(guideG26);

			NameValuePair guideG27 = new NameValuePair();
			guideG27.Name = "g27";
			// g27 is one eighth of g13, 75 on the 800 frame, and serves as the radius of the small
			// arcs. The larger arcs use g17, 225 on the same frame.
			guideG27.Value = "*/ g13 1 8";
			model.SecondaryItems.Items.Add(guideG27);

			// Each LinkedStyle stores a connection point. Name holds its angle, Link.Address the x
			// position and Link.DisplayText the y position. The four entries sit at the middles of
			// the right, bottom, left and top edges, with angles 0, cd4, cd2 and 3cd4.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle handleRight = new LinkedStyle();
			handleRight.Name = "0";
			handleRight.Link = new LinkTarget();
			handleRight.Link.Address = "r";
			handleRight.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(handleRight);

			LinkedStyle handleBottom = new LinkedStyle();
			handleBottom.Name = "cd4";
			handleBottom.Link = new LinkTarget();
			handleBottom.Link.Address = "hc";
			handleBottom.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(handleBottom);

			LinkedStyle handleLeft = new LinkedStyle();
			handleLeft.Name = "cd2";
			handleLeft.Link = new LinkTarget();
			handleLeft.Link.Address = "l";
			handleLeft.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(handleLeft);

			LinkedStyle handleTop = new LinkedStyle();
			handleTop.Name = "3cd4";
			handleTop.Link = new LinkTarget();
			handleTop.Link.Address = "hc";
			handleTop.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(handleTop);

			// The four font fields hold the text rectangle's left, top, right and bottom edges,
			// which here is the full frame from l,t to r,b.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "l";
			model.TitleText.Size = "t";
			model.TitleText.Color = "r";
			model.TitleText.Style = "b";
			// Each SeriesEntry in Entries is one path, and its Items are drawn in list order. A
			// DataSeries2 is a move or line to one point, a CellTextStyle is an arc and an
			// OptionalExtension closes the current subpath.
			model.Entries = new List<SeriesEntry>();

			// Holds two subpaths: the outer rectangle first, then the figure outline starting at
			// g12,g21. IsVisible is false here and on the shade path, but left unset on the last
			// two paths.
			SeriesEntry framePath = new SeriesEntry();
			framePath.IsVisible = false;
			framePath.IsLocked = false;
			framePath.Items = new List<CloneableBase>();
			DataSeries2 frameSegment1 = new DataSeries2();
			frameSegment1.Range = PathSegmentType.PathMove;
			// In every point, Address is the x coordinate and DisplayText the y coordinate. This
			// point is the frame's top-left corner.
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

			// Closes the rectangle so that the next move starts a separate subpath, instead of
			// joining the figure to the frame's corner.
			OptionalExtension frameClose1 = new OptionalExtension();
			framePath.Items.Add(frameClose1);

			// On the 800 frame, this figure subpath starts at x=700, y=250 and then runs to (550,
			// 100), (400, 250), (475, 250) and (475, 475).
			DataSeries2 frameSegment5 = new DataSeries2();
			frameSegment5.Range = PathSegmentType.PathMove;
			LinkTarget framePoint5 = new LinkTarget();
			framePoint5.Address = "g12";
			framePoint5.DisplayText = "g21";
			frameSegment5.Values.Add(framePoint5);
			framePath.Items.Add(frameSegment5);

			DataSeries2 frameSegment6 = new DataSeries2();
			frameSegment6.Range = PathSegmentType.PathLine;
			LinkTarget framePoint6 = new LinkTarget();
			framePoint6.Address = "g23";
			framePoint6.DisplayText = "g9";
			frameSegment6.Values.Add(framePoint6);
			framePath.Items.Add(frameSegment6);

			DataSeries2 frameSegment7 = new DataSeries2();
			frameSegment7.Range = PathSegmentType.PathLine;
			LinkTarget framePoint7 = new LinkTarget();
			framePoint7.Address = "hc";
			framePoint7.DisplayText = "g21";
			frameSegment7.Values.Add(framePoint7);
			framePath.Items.Add(frameSegment7);

			DataSeries2 frameSegment8 = new DataSeries2();
			frameSegment8.Range = PathSegmentType.PathLine;
			LinkTarget framePoint8 = new LinkTarget();
			framePoint8.Address = "g24";
			framePoint8.DisplayText = "g21";
			frameSegment8.Values.Add(framePoint8);
			framePath.Items.Add(frameSegment8);

			DataSeries2 frameSegment9 = new DataSeries2();
			frameSegment9.Range = PathSegmentType.PathLine;
			LinkTarget framePoint9 = new LinkTarget();
			framePoint9.Address = "g24";
			framePoint9.DisplayText = "g20";
			frameSegment9.Values.Add(framePoint9);
			framePath.Items.Add(frameSegment9);

			// An arc continues from the current point. FontName and FontSize hold the horizontal
			// and vertical radii, FontColor the start angle and FontStyle the sweep. Here a circle
			// of radius g27 (75 on the 800 frame) sweeps a quarter turn, cd4, starting at angle 0.
			CellTextStyle frameArc1 = new CellTextStyle();
			frameArc1.FontName = "g27";
			frameArc1.FontSize = "g27";
			frameArc1.FontColor = "0";
			frameArc1.FontStyle = "cd4";
			framePath.Items.Add(frameArc1);

			DataSeries2 frameSegment10 = new DataSeries2();
			frameSegment10.Range = PathSegmentType.PathLine;
			LinkTarget framePoint10 = new LinkTarget();
			framePoint10.Address = "g25";
			framePoint10.DisplayText = "g19";
			frameSegment10.Values.Add(framePoint10);
			framePath.Items.Add(frameSegment10);

			CellTextStyle frameArc2 = new CellTextStyle();
			frameArc2.FontName = "g27";
			frameArc2.FontSize = "g27";
			frameArc2.FontColor = "cd4";
			frameArc2.FontStyle = "cd4";
			framePath.Items.Add(frameArc2);

			DataSeries2 frameSegment11 = new DataSeries2();
			frameSegment11.Range = PathSegmentType.PathLine;
			LinkTarget framePoint11 = new LinkTarget();
			framePoint11.Address = "g26";
			framePoint11.DisplayText = "g21";
			frameSegment11.Values.Add(framePoint11);
			framePath.Items.Add(frameSegment11);

			DataSeries2 frameSegment12 = new DataSeries2();
			frameSegment12.Range = PathSegmentType.PathLine;
			LinkTarget framePoint12 = new LinkTarget();
			framePoint12.Address = "g11";
			framePoint12.DisplayText = "g21";
			frameSegment12.Values.Add(framePoint12);
			framePath.Items.Add(frameSegment12);

			DataSeries2 frameSegment13 = new DataSeries2();
			frameSegment13.Range = PathSegmentType.PathLine;
			LinkTarget framePoint13 = new LinkTarget();
			framePoint13.Address = "g11";
			framePoint13.DisplayText = "g20";
			frameSegment13.Values.Add(framePoint13);
			framePath.Items.Add(frameSegment13);

			// These two arcs use the larger radius g17 and a sweep of -5400000, the negative of
			// cd4, so they turn the opposite way from the g27 arcs above, starting at cd2 and then
			// at cd4.
			CellTextStyle frameArc3 = new CellTextStyle();
			frameArc3.FontName = "g17";
			frameArc3.FontSize = "g17";
			frameArc3.FontColor = "cd2";
			frameArc3.FontStyle = "-5400000";
			framePath.Items.Add(frameArc3);

			DataSeries2 frameSegment14 = new DataSeries2();
			frameSegment14.Range = PathSegmentType.PathLine;
			LinkTarget framePoint14 = new LinkTarget();
			framePoint14.Address = "hc";
			framePoint14.DisplayText = "g10";
			frameSegment14.Values.Add(framePoint14);
			framePath.Items.Add(frameSegment14);

			CellTextStyle frameArc4 = new CellTextStyle();
			frameArc4.FontName = "g17";
			frameArc4.FontSize = "g17";
			frameArc4.FontColor = "cd4";
			frameArc4.FontStyle = "-5400000";
			framePath.Items.Add(frameArc4);

			DataSeries2 frameSegment15 = new DataSeries2();
			frameSegment15.Range = PathSegmentType.PathLine;
			LinkTarget framePoint15 = new LinkTarget();
			framePoint15.Address = "g22";
			framePoint15.DisplayText = "g21";
			frameSegment15.Values.Add(framePoint15);
			framePath.Items.Add(frameSegment15);

			// Ends the figure subpath, whose last line returns to g22,g21 beside its start point
			// g12,g21.
			OptionalExtension frameClose2 = new OptionalExtension();
			framePath.Items.Add(frameClose2);
			model.Entries.Add(framePath);

			// Repeats the frame path's figure subpath point for point, without the outer
			// rectangle, and marks its fill as darkened.
			SeriesEntry shadePath = new SeriesEntry();
			shadePath.IsVisible = false;
			// Enum.Parse matches names case-sensitively and throws ArgumentException if
			// ColorModification has no member with this name. The parse therefore fails at run
			// time, not at compile time, when a member is renamed.
			shadePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
			shadePath.IsLocked = false;
			shadePath.Items = new List<CloneableBase>();
			DataSeries2 shadeSegment1 = new DataSeries2();
			shadeSegment1.Range = PathSegmentType.PathMove;
			LinkTarget shadePoint1 = new LinkTarget();
			shadePoint1.Address = "g12";
			shadePoint1.DisplayText = "g21";
			shadeSegment1.Values.Add(shadePoint1);
			shadePath.Items.Add(shadeSegment1);

			DataSeries2 shadeSegment2 = new DataSeries2();
			shadeSegment2.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint2 = new LinkTarget();
			shadePoint2.Address = "g23";
			shadePoint2.DisplayText = "g9";
			shadeSegment2.Values.Add(shadePoint2);
			shadePath.Items.Add(shadeSegment2);

			DataSeries2 shadeSegment3 = new DataSeries2();
			shadeSegment3.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint3 = new LinkTarget();
			shadePoint3.Address = "hc";
			shadePoint3.DisplayText = "g21";
			shadeSegment3.Values.Add(shadePoint3);
			shadePath.Items.Add(shadeSegment3);

			DataSeries2 shadeSegment4 = new DataSeries2();
			shadeSegment4.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint4 = new LinkTarget();
			shadePoint4.Address = "g24";
			shadePoint4.DisplayText = "g21";
			shadeSegment4.Values.Add(shadePoint4);
			shadePath.Items.Add(shadeSegment4);

			DataSeries2 shadeSegment5 = new DataSeries2();
			shadeSegment5.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint5 = new LinkTarget();
			shadePoint5.Address = "g24";
			shadePoint5.DisplayText = "g20";
			shadeSegment5.Values.Add(shadePoint5);
			shadePath.Items.Add(shadeSegment5);

			CellTextStyle shadeArc1 = new CellTextStyle();
			shadeArc1.FontName = "g27";
			shadeArc1.FontSize = "g27";
			shadeArc1.FontColor = "0";
			shadeArc1.FontStyle = "cd4";
			shadePath.Items.Add(shadeArc1);

			DataSeries2 shadeSegment6 = new DataSeries2();
			shadeSegment6.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint6 = new LinkTarget();
			shadePoint6.Address = "g25";
			shadePoint6.DisplayText = "g19";
			shadeSegment6.Values.Add(shadePoint6);
			shadePath.Items.Add(shadeSegment6);

			CellTextStyle shadeArc2 = new CellTextStyle();
			shadeArc2.FontName = "g27";
			shadeArc2.FontSize = "g27";
			shadeArc2.FontColor = "cd4";
			shadeArc2.FontStyle = "cd4";
			shadePath.Items.Add(shadeArc2);

			DataSeries2 shadeSegment7 = new DataSeries2();
			shadeSegment7.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint7 = new LinkTarget();
			shadePoint7.Address = "g26";
			shadePoint7.DisplayText = "g21";
			shadeSegment7.Values.Add(shadePoint7);
			shadePath.Items.Add(shadeSegment7);

			DataSeries2 shadeSegment8 = new DataSeries2();
			shadeSegment8.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint8 = new LinkTarget();
			shadePoint8.Address = "g11";
			shadePoint8.DisplayText = "g21";
			shadeSegment8.Values.Add(shadePoint8);
			shadePath.Items.Add(shadeSegment8);

			DataSeries2 shadeSegment9 = new DataSeries2();
			shadeSegment9.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint9 = new LinkTarget();
			shadePoint9.Address = "g11";
			shadePoint9.DisplayText = "g20";
			shadeSegment9.Values.Add(shadePoint9);
			shadePath.Items.Add(shadeSegment9);

			CellTextStyle shadeArc3 = new CellTextStyle();
			shadeArc3.FontName = "g17";
			shadeArc3.FontSize = "g17";
			shadeArc3.FontColor = "cd2";
			shadeArc3.FontStyle = "-5400000";
			shadePath.Items.Add(shadeArc3);

			DataSeries2 shadeSegment10 = new DataSeries2();
			shadeSegment10.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint10 = new LinkTarget();
			shadePoint10.Address = "hc";
			shadePoint10.DisplayText = "g10";
			shadeSegment10.Values.Add(shadePoint10);
			shadePath.Items.Add(shadeSegment10);

			CellTextStyle shadeArc4 = new CellTextStyle();
			shadeArc4.FontName = "g17";
			shadeArc4.FontSize = "g17";
			shadeArc4.FontColor = "cd4";
			shadeArc4.FontStyle = "-5400000";
			shadePath.Items.Add(shadeArc4);

			DataSeries2 shadeSegment11 = new DataSeries2();
			shadeSegment11.Range = PathSegmentType.PathLine;
			LinkTarget shadePoint11 = new LinkTarget();
			shadePoint11.Address = "g22";
			shadePoint11.DisplayText = "g21";
			shadeSegment11.Values.Add(shadePoint11);
			shadePath.Items.Add(shadeSegment11);

			OptionalExtension shadeClose1 = new OptionalExtension();
			shadePath.Items.Add(shadeClose1);
			model.Entries.Add(shadePath);

			// Sets its fill kind to none and leaves IsVisible unset. It traces the figure with its
			// own point order, starting at g12,g21 and closing after g23,g9.
			SeriesEntry detailPath = new SeriesEntry();
			detailPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			detailPath.IsLocked = false;
			detailPath.Items = new List<CloneableBase>();
			DataSeries2 detailSegment1 = new DataSeries2();
			detailSegment1.Range = PathSegmentType.PathMove;
			LinkTarget detailPoint1 = new LinkTarget();
			detailPoint1.Address = "g12";
			detailPoint1.DisplayText = "g21";
			detailSegment1.Values.Add(detailPoint1);
			detailPath.Items.Add(detailSegment1);

			DataSeries2 detailSegment2 = new DataSeries2();
			detailSegment2.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint2 = new LinkTarget();
			detailPoint2.Address = "g22";
			detailPoint2.DisplayText = "g21";
			detailSegment2.Values.Add(detailPoint2);
			detailPath.Items.Add(detailSegment2);

			DataSeries2 detailSegment3 = new DataSeries2();
			detailSegment3.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint3 = new LinkTarget();
			detailPoint3.Address = "g22";
			detailPoint3.DisplayText = "g20";
			detailSegment3.Values.Add(detailPoint3);
			detailPath.Items.Add(detailSegment3);

			// Here the radius choice is reversed from the earlier paths: the first two arcs use
			// g17 and sweep +cd4, while the later two use g27 and sweep -5400000.
			CellTextStyle detailArc1 = new CellTextStyle();
			detailArc1.FontName = "g17";
			detailArc1.FontSize = "g17";
			detailArc1.FontColor = "0";
			detailArc1.FontStyle = "cd4";
			detailPath.Items.Add(detailArc1);

			DataSeries2 detailSegment4 = new DataSeries2();
			detailSegment4.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint4 = new LinkTarget();
			detailPoint4.Address = "g25";
			detailPoint4.DisplayText = "g10";
			detailSegment4.Values.Add(detailPoint4);
			detailPath.Items.Add(detailSegment4);

			CellTextStyle detailArc2 = new CellTextStyle();
			detailArc2.FontName = "g17";
			detailArc2.FontSize = "g17";
			detailArc2.FontColor = "cd4";
			detailArc2.FontStyle = "cd4";
			detailPath.Items.Add(detailArc2);

			DataSeries2 detailSegment5 = new DataSeries2();
			detailSegment5.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint5 = new LinkTarget();
			detailPoint5.Address = "g11";
			detailPoint5.DisplayText = "g21";
			detailSegment5.Values.Add(detailPoint5);
			detailPath.Items.Add(detailSegment5);

			DataSeries2 detailSegment6 = new DataSeries2();
			detailSegment6.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint6 = new LinkTarget();
			detailPoint6.Address = "g26";
			detailPoint6.DisplayText = "g21";
			detailSegment6.Values.Add(detailPoint6);
			detailPath.Items.Add(detailSegment6);

			DataSeries2 detailSegment7 = new DataSeries2();
			detailSegment7.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint7 = new LinkTarget();
			detailPoint7.Address = "g26";
			detailPoint7.DisplayText = "g20";
			detailSegment7.Values.Add(detailPoint7);
			detailPath.Items.Add(detailSegment7);

			CellTextStyle detailArc3 = new CellTextStyle();
			detailArc3.FontName = "g27";
			detailArc3.FontSize = "g27";
			detailArc3.FontColor = "cd2";
			detailArc3.FontStyle = "-5400000";
			detailPath.Items.Add(detailArc3);

			DataSeries2 detailSegment8 = new DataSeries2();
			detailSegment8.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint8 = new LinkTarget();
			detailPoint8.Address = "hc";
			detailPoint8.DisplayText = "g19";
			detailSegment8.Values.Add(detailPoint8);
			detailPath.Items.Add(detailSegment8);

			CellTextStyle detailArc4 = new CellTextStyle();
			detailArc4.FontName = "g27";
			detailArc4.FontSize = "g27";
			detailArc4.FontColor = "cd4";
			detailArc4.FontStyle = "-5400000";
			detailPath.Items.Add(detailArc4);

			// These lines return through g24,g21, hc,g21 and g23,g9. The closing item then joins
			// g23,g9 back to the start at g12,g21.
			DataSeries2 detailSegment9 = new DataSeries2();
			detailSegment9.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint9 = new LinkTarget();
			detailPoint9.Address = "g24";
			detailPoint9.DisplayText = "g21";
			detailSegment9.Values.Add(detailPoint9);
			detailPath.Items.Add(detailSegment9);

			DataSeries2 detailSegment10 = new DataSeries2();
			detailSegment10.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint10 = new LinkTarget();
			detailPoint10.Address = "hc";
			detailPoint10.DisplayText = "g21";
			detailSegment10.Values.Add(detailPoint10);
			detailPath.Items.Add(detailSegment10);

			DataSeries2 detailSegment11 = new DataSeries2();
			detailSegment11.Range = PathSegmentType.PathLine;
			LinkTarget detailPoint11 = new LinkTarget();
			detailPoint11.Address = "g23";
			detailPoint11.DisplayText = "g9";
			detailSegment11.Values.Add(detailPoint11);
			detailPath.Items.Add(detailSegment11);

			OptionalExtension detailClose1 = new OptionalExtension();
			detailPath.Items.Add(detailClose1);
			model.Entries.Add(detailPath);

			// Sets its fill kind to none and leaves IsVisible and IsLocked unset. It repeats only
			// the outer rectangle, from l,t through r,t, r,b and l,b.
			SeriesEntry borderPath = new SeriesEntry();
			borderPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			borderPath.Items = new List<CloneableBase>();
			DataSeries2 borderSegment1 = new DataSeries2();
			borderSegment1.Range = PathSegmentType.PathMove;
			LinkTarget borderPoint1 = new LinkTarget();
			borderPoint1.Address = "l";
			borderPoint1.DisplayText = "t";
			borderSegment1.Values.Add(borderPoint1);
			borderPath.Items.Add(borderSegment1);

			DataSeries2 borderSegment2 = new DataSeries2();
			borderSegment2.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint2 = new LinkTarget();
			borderPoint2.Address = "r";
			borderPoint2.DisplayText = "t";
			borderSegment2.Values.Add(borderPoint2);
			borderPath.Items.Add(borderSegment2);

			DataSeries2 borderSegment3 = new DataSeries2();
			borderSegment3.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint3 = new LinkTarget();
			borderPoint3.Address = "r";
			borderPoint3.DisplayText = "b";
			borderSegment3.Values.Add(borderPoint3);
			borderPath.Items.Add(borderSegment3);

			DataSeries2 borderSegment4 = new DataSeries2();
			borderSegment4.Range = PathSegmentType.PathLine;
			LinkTarget borderPoint4 = new LinkTarget();
			borderPoint4.Address = "l";
			borderPoint4.DisplayText = "b";
			borderSegment4.Values.Add(borderPoint4);
			borderPath.Items.Add(borderSegment4);

			// Closes the rectangle back to l,t, so its outline has no gap at the top-left corner.
			OptionalExtension borderClose1 = new OptionalExtension();
			borderPath.Items.Add(borderClose1);
			model.Entries.Add(borderPath);
			// Returns the completed model. Its four paths stay in the order in which they were
			// added.
			return model;
		}
	}
}
