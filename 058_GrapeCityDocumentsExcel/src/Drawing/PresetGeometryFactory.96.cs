/*
 * Builds two star-shaped geometry definitions as new ChartModel objects, one with four points and
 * one with five. The fields carry DrawingML-style shape data as strings: adjust values in Items,
 * guide formulas in SecondaryItems, one drag handle in PlotDetails.TextStyles, connection sites in
 * LegendDetails.LinkedStyles, an inner text rectangle in TitleText, and one outline in Entries. No
 * arithmetic happens here. Every coordinate is a guide name or a built-in name such as l, t, r, b,
 * hc, vc, wd2 and hd2, and it only becomes a number once the formulas are evaluated against a
 * shape's size. Each call builds fresh objects, and the two methods share no state.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Describes a four-pointed star. Its outer points touch the middle of each box edge, and
		/// its four inner corners sit on 45-degree diagonals, pulled toward the centre by the adj
		/// value.
		/// </summary>
		private ChartModel CreateSingleAdjustShapeDefinition()
		{
			ChartModel model = new ChartModel();
			// Adjust values come first because the guides below refer to adj by name.
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			NameValuePair adjustValue = new NameValuePair();
			adjustValue.Name = "adj";
			// The value 12500 is measured against the 50000 ceiling used below. It puts the inner
			// corners a quarter of the way from the centre toward the edges.
			adjustValue.Value = "val 12500";
			model.Items.Items.Add(adjustValue);
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair guideA = new NameValuePair();
			guideA.Name = "a";
			// Clamps adj to the range 0 to 50000 (pin min value max), so a stored value outside
			// that range cannot push the inner corners past the outer points.
			guideA.Value = "pin 0 adj 50000";
			model.SecondaryItems.Items.Add(guideA);
			NameValuePair guideIwd2 = new NameValuePair();
			guideIwd2.Name = "iwd2";
			guideIwd2.Value = "*/ wd2 a 50000";
			model.SecondaryItems.Items.Add(guideIwd2);
			NameValuePair guideIhd2 = new NameValuePair();
			guideIhd2.Name = "ihd2";
			guideIhd2.Value = "*/ hd2 a 50000";
			model.SecondaryItems.Items.Add(guideIhd2);
			NameValuePair guideSdx = new NameValuePair();
			guideSdx.Name = "sdx";
			// The angle is in 60000ths of a degree, so 2700000 is 45 degrees. Here sdx = iwd2 *
			// cos 45 = 17.68 and sdy = 12.5 * sin 45 = 8.84.
			guideSdx.Value = "cos iwd2 2700000";
			model.SecondaryItems.Items.Add(guideSdx);
			NameValuePair guideSdy = new NameValuePair();
			guideSdy.Name = "sdy";
			guideSdy.Value = "sin ihd2 2700000";
			model.SecondaryItems.Items.Add(guideSdy);
			NameValuePair guideSx1 = new NameValuePair();
			guideSx1.Name = "sx1";
			// The operator +- adds and subtracts (x + y - z). In the 200 by 100 example, sx1 = 100
			// - 17.68 = 82.32, sx2 = 117.68, sy1 = 41.16 and sy2 = 58.84.
			guideSx1.Value = "+- hc 0 sdx";
			model.SecondaryItems.Items.Add(guideSx1);
			NameValuePair guideSx2 = new NameValuePair();
			guideSx2.Name = "sx2";
			guideSx2.Value = "+- hc sdx 0";
			model.SecondaryItems.Items.Add(guideSx2);
			NameValuePair guideSy1 = new NameValuePair();
			guideSy1.Name = "sy1";
			guideSy1.Value = "+- vc 0 sdy";
			model.SecondaryItems.Items.Add(guideSy1);
			NameValuePair guideSy2 = new NameValuePair();
			guideSy2.Name = "sy2";
			guideSy2.Value = "+- vc sdy 0";
			model.SecondaryItems.Items.Add(guideSy2);
			NameValuePair guideYAdj = new NameValuePair();
			guideYAdj.Name = "yAdj";
			// Gives the handle's y position, which is vc - ihd2 = 37.5 in the example. It moves up
			// as adj grows.
			guideYAdj.Value = "+- vc 0 ihd2";
			model.SecondaryItems.Items.Add(guideYAdj);
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			// The handle refers to adj and carries the same 0 and 50000 bounds that guide a clamps
			// to. Its Link places it at hc across and yAdj down, so it slides vertically above the
			// centre.
			TextStyle handle = new TextStyle();
			handle.FontStyle = "adj";
			handle.Alignment = "0";
			handle.Spacing = "50000";
			handle.Link = new LinkTarget();
			handle.Link.Address = "hc";
			handle.Link.DisplayText = "yAdj";
			model.PlotDetails.TextStyles.Add(handle);
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			// Each site's Name is an angle constant: cd4 is 90 degrees, cd2 is 180 and 3cd4 is
			// 270. Its Link holds the site's x and y guide names, here the four outer points.
			LinkedStyle siteTop = new LinkedStyle();
			siteTop.Name = "3cd4";
			siteTop.Link = new LinkTarget();
			siteTop.Link.Address = "hc";
			siteTop.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(siteTop);
			LinkedStyle siteLeft = new LinkedStyle();
			siteLeft.Name = "cd2";
			siteLeft.Link = new LinkTarget();
			siteLeft.Link.Address = "l";
			siteLeft.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(siteLeft);
			LinkedStyle siteBottom = new LinkedStyle();
			siteBottom.Name = "cd4";
			siteBottom.Link = new LinkTarget();
			siteBottom.Link.Address = "hc";
			siteBottom.Link.DisplayText = "b";
			model.LegendDetails.LinkedStyles.Add(siteBottom);
			LinkedStyle siteRight = new LinkedStyle();
			siteRight.Name = "0";
			siteRight.Link = new LinkTarget();
			siteRight.Link.Address = "r";
			siteRight.Link.DisplayText = "vc";
			model.LegendDetails.LinkedStyles.Add(siteRight);
			// The four guide names bound the inner square in the order left, top, right, bottom.
			// In the example this is 82.32, 41.16 to 117.68, 58.84.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "sx1";
			model.TitleText.Size = "sy1";
			model.TitleText.Color = "sx2";
			model.TitleText.Style = "sy2";
			model.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			// The points alternate between outer point and inner corner, clockwise from the left
			// point: l,vc then sx1,sy1 then hc,t, and so on. Each LinkTarget holds the x guide in
			// Address and the y guide in DisplayText.
			DataSeries2 segment1 = new DataSeries2();
			segment1.Range = PathSegmentType.PathMove;
			LinkTarget point1 = new LinkTarget();
			point1.Address = "l";
			point1.DisplayText = "vc";
			segment1.Values.Add(point1);
			path.Items.Add(segment1);
			DataSeries2 segment2 = new DataSeries2();
			segment2.Range = PathSegmentType.PathLine;
			LinkTarget point2 = new LinkTarget();
			point2.Address = "sx1";
			point2.DisplayText = "sy1";
			segment2.Values.Add(point2);
			path.Items.Add(segment2);
			DataSeries2 segment3 = new DataSeries2();
			segment3.Range = PathSegmentType.PathLine;
			LinkTarget point3 = new LinkTarget();
			point3.Address = "hc";
			point3.DisplayText = "t";
			segment3.Values.Add(point3);
			path.Items.Add(segment3);
			DataSeries2 segment4 = new DataSeries2();
			segment4.Range = PathSegmentType.PathLine;
			LinkTarget point4 = new LinkTarget();
			point4.Address = "sx2";
			point4.DisplayText = "sy1";
			segment4.Values.Add(point4);
			path.Items.Add(segment4);
			DataSeries2 segment5 = new DataSeries2();
			segment5.Range = PathSegmentType.PathLine;
			LinkTarget point5 = new LinkTarget();
			point5.Address = "r";
			point5.DisplayText = "vc";
			segment5.Values.Add(point5);
			path.Items.Add(segment5);
			DataSeries2 segment6 = new DataSeries2();
			segment6.Range = PathSegmentType.PathLine;
			LinkTarget point6 = new LinkTarget();
			point6.Address = "sx2";
			point6.DisplayText = "sy2";
			segment6.Values.Add(point6);
			path.Items.Add(segment6);
			DataSeries2 segment7 = new DataSeries2();
			segment7.Range = PathSegmentType.PathLine;
			LinkTarget point7 = new LinkTarget();
			point7.Address = "hc";
			point7.DisplayText = "b";
			segment7.Values.Add(point7);
			path.Items.Add(segment7);
			DataSeries2 segment8 = new DataSeries2();
			segment8.Range = PathSegmentType.PathLine;
			LinkTarget point8 = new LinkTarget();
			point8.Address = "sx1";
			point8.DisplayText = "sy2";
			segment8.Values.Add(point8);
			path.Items.Add(segment8);
			// A bare item with no point ends the item list after the eighth vertex (sx1, sy2),
			// which sits next to the starting point l, vc.
			OptionalExtension closePath = new OptionalExtension();
			path.Items.Add(closePath);
			model.Entries.Add(path);
			return model;
		}
		/// <summary>
		/// Describes a five-pointed star. Its top point is at hc, t, and the other four outer
		/// points are spaced 72 degrees apart around a centre that is scaled down by vf.
		/// </summary>
		private ChartModel CreateTripleAdjustShapeDefinition()
		{
			ChartModel model = new ChartModel();
			model.Items = new NameValueList();
			model.Items.Items = new List<NameValuePair>();
			NameValuePair adjustValue = new NameValuePair();
			adjustValue.Name = "adj";
			// The default adj of 19098 sets how far the inner vertices sit from the centre, as a
			// fraction of the scaled half-width and half-height.
			adjustValue.Value = "val 19098";
			model.Items.Items.Add(adjustValue);
			NameValuePair horizontalFactor = new NameValuePair();
			horizontalFactor.Name = "hf";
			// The factors hf and vf stretch the star so that its outer points reach the box edges.
			// For a 100 by 100 box, swd2 = 50 * 105146 / 100000 = 52.57.
			horizontalFactor.Value = "val 105146";
			model.Items.Items.Add(horizontalFactor);
			NameValuePair verticalFactor = new NameValuePair();
			verticalFactor.Name = "vf";
			// In the same box, shd2 and svc are both 50 * 1.10557 = 55.28. The star's centre
			// therefore sits below the box centre, which leaves room for the long lower points.
			verticalFactor.Value = "val 110557";
			model.Items.Items.Add(verticalFactor);
			model.SecondaryItems = new NameValueList();
			model.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair guideA = new NameValuePair();
			guideA.Name = "a";
			guideA.Value = "pin 0 adj 50000";
			model.SecondaryItems.Items.Add(guideA);
			NameValuePair guideSwd2 = new NameValuePair();
			guideSwd2.Name = "swd2";
			// Every later guide is defined only in terms of guides above it or built-in names, so
			// keep new guides after the ones they use.
			guideSwd2.Value = "*/ wd2 hf 100000";
			model.SecondaryItems.Items.Add(guideSwd2);
			NameValuePair guideShd2 = new NameValuePair();
			guideShd2.Name = "shd2";
			guideShd2.Value = "*/ hd2 vf 100000";
			model.SecondaryItems.Items.Add(guideShd2);
			NameValuePair guideSvc = new NameValuePair();
			guideSvc.Name = "svc";
			// Only the vertical centre is scaled by vf. The horizontal centre stays at hc, so the
			// star remains symmetric left to right.
			guideSvc.Value = "*/ vc vf 100000";
			model.SecondaryItems.Items.Add(guideSvc);
			NameValuePair guideDx1 = new NameValuePair();
			guideDx1.Name = "dx1";
			// The angles are 1080000 (18 degrees) and 18360000 (306 degrees). Then dx1 = 52.57 *
			// 0.951 = 50.0, dx2 = 30.90, dy1 = 17.08, and dy2 = -44.72 because sin 306 is
			// negative.
			guideDx1.Value = "cos swd2 1080000";
			model.SecondaryItems.Items.Add(guideDx1);
			NameValuePair guideDx2 = new NameValuePair();
			guideDx2.Name = "dx2";
			guideDx2.Value = "cos swd2 18360000";
			model.SecondaryItems.Items.Add(guideDx2);
			NameValuePair guideDy1 = new NameValuePair();
			guideDy1.Name = "dy1";
			guideDy1.Value = "sin shd2 1080000";
			model.SecondaryItems.Items.Add(guideDy1);
			NameValuePair guideDy2 = new NameValuePair();
			guideDy2.Name = "dy2";
			guideDy2.Value = "sin shd2 18360000";
			model.SecondaryItems.Items.Add(guideDy2);
			NameValuePair guideX1 = new NameValuePair();
			guideX1.Name = "x1";
			// In the 100 by 100 example, x1 = 0 and x4 = 100, so the side points touch the left
			// and right edges.
			guideX1.Value = "+- hc 0 dx1";
			model.SecondaryItems.Items.Add(guideX1);
			NameValuePair guideX2 = new NameValuePair();
			guideX2.Name = "x2";
			guideX2.Value = "+- hc 0 dx2";
			model.SecondaryItems.Items.Add(guideX2);
			NameValuePair guideX3 = new NameValuePair();
			guideX3.Name = "x3";
			guideX3.Value = "+- hc dx2 0";
			model.SecondaryItems.Items.Add(guideX3);
			NameValuePair guideX4 = new NameValuePair();
			guideX4.Name = "x4";
			guideX4.Value = "+- hc dx1 0";
			model.SecondaryItems.Items.Add(guideX4);
			NameValuePair guideY1 = new NameValuePair();
			guideY1.Name = "y1";
			// Subtracting the negative dy2 moves y2 below the centre: 55.28 + 44.72 = 100, which
			// puts both lower points on the bottom edge.
			guideY1.Value = "+- svc 0 dy1";
			model.SecondaryItems.Items.Add(guideY1);
			NameValuePair guideY2 = new NameValuePair();
			guideY2.Name = "y2";
			guideY2.Value = "+- svc 0 dy2";
			model.SecondaryItems.Items.Add(guideY2);
			NameValuePair guideIwd2 = new NameValuePair();
			guideIwd2.Name = "iwd2";
			// Inner radii come from the stretched half-sizes rather than from wd2 and hd2. In the
			// example, iwd2 = 52.57 * 19098 / 50000 = 20.08 and ihd2 = 21.11.
			guideIwd2.Value = "*/ swd2 a 50000";
			model.SecondaryItems.Items.Add(guideIwd2);
			NameValuePair guideIhd2 = new NameValuePair();
			guideIhd2.Name = "ihd2";
			guideIhd2.Value = "*/ shd2 a 50000";
			model.SecondaryItems.Items.Add(guideIhd2);
			NameValuePair guideSdx1 = new NameValuePair();
			guideSdx1.Name = "sdx1";
			// The inner angles are 342 degrees (20520000) and 54 degrees (3240000). This gives
			// sdx1 = 19.10, sdx2 = 11.80, sdy1 = 17.08 and sdy2 = -6.52.
			guideSdx1.Value = "cos iwd2 20520000";
			model.SecondaryItems.Items.Add(guideSdx1);
			NameValuePair guideSdx2 = new NameValuePair();
			guideSdx2.Name = "sdx2";
			guideSdx2.Value = "cos iwd2 3240000";
			model.SecondaryItems.Items.Add(guideSdx2);
			NameValuePair guideSdy1 = new NameValuePair();
			guideSdy1.Name = "sdy1";
			guideSdy1.Value = "sin ihd2 3240000";
			model.SecondaryItems.Items.Add(guideSdy1);
			NameValuePair guideSdy2 = new NameValuePair();
			guideSdy2.Name = "sdy2";
			guideSdy2.Value = "sin ihd2 20520000";
			model.SecondaryItems.Items.Add(guideSdy2);
			NameValuePair guideSx1 = new NameValuePair();
			guideSx1.Name = "sx1";
			guideSx1.Value = "+- hc 0 sdx1";
			model.SecondaryItems.Items.Add(guideSx1);
			NameValuePair guideSx2 = new NameValuePair();
			guideSx2.Name = "sx2";
			guideSx2.Value = "+- hc 0 sdx2";
			model.SecondaryItems.Items.Add(guideSx2);
			NameValuePair guideSx3 = new NameValuePair();
			guideSx3.Name = "sx3";
			guideSx3.Value = "+- hc sdx2 0";
			model.SecondaryItems.Items.Add(guideSx3);
			NameValuePair guideSx4 = new NameValuePair();
			guideSx4.Name = "sx4";
			guideSx4.Value = "+- hc sdx1 0";
			model.SecondaryItems.Items.Add(guideSx4);
			NameValuePair guideSy1 = new NameValuePair();
			guideSy1.Name = "sy1";
			guideSy1.Value = "+- svc 0 sdy1";
			model.SecondaryItems.Items.Add(guideSy1);
			NameValuePair guideSy2 = new NameValuePair();
			guideSy2.Name = "sy2";
			guideSy2.Value = "+- svc 0 sdy2";
			model.SecondaryItems.Items.Add(guideSy2);
			NameValuePair guideSy3 = new NameValuePair();
			guideSy3.Name = "sy3";
			// This is the inner vertex straight below the centre: 55.28 + 21.11 = 76.39 in the
			// example.
			guideSy3.Value = "+- svc ihd2 0";
			model.SecondaryItems.Items.Add(guideSy3);
			NameValuePair guideYAdj = new NameValuePair();
			guideYAdj.Name = "yAdj";
			// Places the handle straight above the star's scaled centre at svc - ihd2, which is
			// 34.17 in the example.
			guideYAdj.Value = "+- svc 0 ihd2";
			model.SecondaryItems.Items.Add(guideYAdj);
			model.PlotDetails = new StyleList();
			model.PlotDetails.TextStyles = new List<TextStyle>();
			model.PlotDetails.ParagraphStyles = new List<ParagraphStyle>();
			// The handle definition is the same as in the four-pointed star. Its 0 to 50000 bounds
			// again match guide a.
			TextStyle handle = new TextStyle();
			handle.FontStyle = "adj";
			handle.Alignment = "0";
			handle.Spacing = "50000";
			handle.Link = new LinkTarget();
			handle.Link.Address = "hc";
			handle.Link.DisplayText = "yAdj";
			model.PlotDetails.TextStyles.Add(handle);
			// There are five sites, one at each outer point. Both lower points use the 90-degree
			// constant cd4.
			model.LegendDetails = new StyleSet();
			model.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle siteTop = new LinkedStyle();
			siteTop.Name = "3cd4";
			siteTop.Link = new LinkTarget();
			siteTop.Link.Address = "hc";
			siteTop.Link.DisplayText = "t";
			model.LegendDetails.LinkedStyles.Add(siteTop);
			LinkedStyle siteUpperLeft = new LinkedStyle();
			siteUpperLeft.Name = "cd2";
			siteUpperLeft.Link = new LinkTarget();
			siteUpperLeft.Link.Address = "x1";
			siteUpperLeft.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(siteUpperLeft);
			LinkedStyle siteLowerLeft = new LinkedStyle();
			siteLowerLeft.Name = "cd4";
			siteLowerLeft.Link = new LinkTarget();
			siteLowerLeft.Link.Address = "x2";
			siteLowerLeft.Link.DisplayText = "y2";
			model.LegendDetails.LinkedStyles.Add(siteLowerLeft);
			LinkedStyle siteLowerRight = new LinkedStyle();
			siteLowerRight.Name = "cd4";
			siteLowerRight.Link = new LinkTarget();
			siteLowerRight.Link.Address = "x3";
			siteLowerRight.Link.DisplayText = "y2";
			model.LegendDetails.LinkedStyles.Add(siteLowerRight);
			LinkedStyle siteUpperRight = new LinkedStyle();
			siteUpperRight.Name = "0";
			siteUpperRight.Link = new LinkTarget();
			siteUpperRight.Link.Address = "x4";
			siteUpperRight.Link.DisplayText = "y1";
			model.LegendDetails.LinkedStyles.Add(siteUpperRight);
			// The inner rectangle runs from sx1, sy1 to sx4, sy3, which is 30.90, 38.20 to 69.10,
			// 76.39 in the example.
			model.TitleText = new FontSettings();
			model.TitleText.Family = "sx1";
			model.TitleText.Size = "sy1";
			model.TitleText.Color = "sx4";
			model.TitleText.Style = "sy3";
			model.Entries = new List<SeriesEntry>();
			SeriesEntry path = new SeriesEntry();
			path.Items = new List<CloneableBase>();
			// The outline has ten vertices, alternating outer and inner, clockwise from the left
			// point. Traced in the example: (0, 38.2), (38.2, 38.2), (50, 0), (61.8, 38.2), (100,
			// 38.2), (69.1, 61.8), (80.9, 100), (50, 76.4), (19.1, 100), (30.9, 61.8).
			DataSeries2 segment1 = new DataSeries2();
			segment1.Range = PathSegmentType.PathMove;
			LinkTarget point1 = new LinkTarget();
			point1.Address = "x1";
			point1.DisplayText = "y1";
			segment1.Values.Add(point1);
			path.Items.Add(segment1);
			DataSeries2 segment2 = new DataSeries2();
			segment2.Range = PathSegmentType.PathLine;
			LinkTarget point2 = new LinkTarget();
			point2.Address = "sx2";
			point2.DisplayText = "sy1";
			segment2.Values.Add(point2);
			path.Items.Add(segment2);
			DataSeries2 segment3 = new DataSeries2();
			segment3.Range = PathSegmentType.PathLine;
			LinkTarget point3 = new LinkTarget();
			point3.Address = "hc";
			point3.DisplayText = "t";
			segment3.Values.Add(point3);
			path.Items.Add(segment3);
			DataSeries2 segment4 = new DataSeries2();
			segment4.Range = PathSegmentType.PathLine;
			LinkTarget point4 = new LinkTarget();
			point4.Address = "sx3";
			point4.DisplayText = "sy1";
			segment4.Values.Add(point4);
			path.Items.Add(segment4);
			DataSeries2 segment5 = new DataSeries2();
			segment5.Range = PathSegmentType.PathLine;
			LinkTarget point5 = new LinkTarget();
			point5.Address = "x4";
			point5.DisplayText = "y1";
			segment5.Values.Add(point5);
			path.Items.Add(segment5);
			DataSeries2 segment6 = new DataSeries2();
			segment6.Range = PathSegmentType.PathLine;
			LinkTarget point6 = new LinkTarget();
			point6.Address = "sx4";
			point6.DisplayText = "sy2";
			segment6.Values.Add(point6);
			path.Items.Add(segment6);
			DataSeries2 segment7 = new DataSeries2();
			segment7.Range = PathSegmentType.PathLine;
			LinkTarget point7 = new LinkTarget();
			point7.Address = "x3";
			point7.DisplayText = "y2";
			segment7.Values.Add(point7);
			path.Items.Add(segment7);
			DataSeries2 segment8 = new DataSeries2();
			segment8.Range = PathSegmentType.PathLine;
			LinkTarget point8 = new LinkTarget();
			point8.Address = "hc";
			point8.DisplayText = "sy3";
			segment8.Values.Add(point8);
			path.Items.Add(segment8);
			DataSeries2 segment9 = new DataSeries2();
			segment9.Range = PathSegmentType.PathLine;
			LinkTarget point9 = new LinkTarget();
			point9.Address = "x2";
			point9.DisplayText = "y2";
			segment9.Values.Add(point9);
			path.Items.Add(segment9);
			DataSeries2 segment10 = new DataSeries2();
			segment10.Range = PathSegmentType.PathLine;
			LinkTarget point10 = new LinkTarget();
			point10.Address = "sx1";
			point10.DisplayText = "sy2";
			segment10.Values.Add(point10);
			path.Items.Add(segment10);
			// As in the four-pointed star, a bare item without a point follows the last vertex,
			// sx1, sy2.
			OptionalExtension closePath = new OptionalExtension();
			path.Items.Add(closePath);
			model.Entries.Add(path);
			return model;
		}
	}
}
