/*
 * Builds a new ChartModel on each call that describes a six-pointed star in DrawingML shape-guide
 * form. It holds two adjust values, a chain of guide formulas built from them and the shape's
 * built-in dimensions, one handle, six connection sites, a text box and one twelve-vertex outline.
 * Every value is a string naming guides or formulas, so nothing is computed here; the geometry
 * only gets numbers when the formulas are evaluated against a shape's width and height. Each guide
 * refers only to adjust values, built-in names or guides added before it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal partial class PresetGeometryFactory
	{
		/// <summary>
		/// Returns a fresh object graph on every call, so a caller can change the result without
		/// affecting later calls.
		/// </summary>
		private OOModels.ChartModel CreatePresetGeometry2()
		{
			OOModels.ChartModel geometry = new OOModels.ChartModel();
			geometry.Items = new OOModels.NameValueList();
			geometry.Items.Items = new List<OOModels.NameValuePair>();
			// Default adjust value; 28868 scales the inner vertex distances through guide a and
			// then iwd2 and ihd2.
			OOModels.NameValuePair adjustValue = new OOModels.NameValuePair();
			adjustValue.Name = "adj";
			adjustValue.Value = "val 28868";
			geometry.Items.Items.Add(adjustValue);
			// hf 115470 stretches half the width by about 1.1547, so that dx1 = swd2·cos 30° comes
			// back to exactly half the width and the outer side points land on the left and right
			// edges.
			OOModels.NameValuePair hexFactor = new OOModels.NameValuePair();
			hexFactor.Name = "hf";
			hexFactor.Value = "val 115470";
			geometry.Items.Items.Add(hexFactor);
			geometry.SecondaryItems = new OOModels.NameValueList();
			geometry.SecondaryItems.Items = new List<OOModels.NameValuePair>();
			// "pin 0 adj 50000" clamps adj into 0..50000, so an adj of 70000 is used as 50000 and
			// -5 as 0.
			OOModels.NameValuePair guideA = new OOModels.NameValuePair();
			guideA.Name = "a";
			guideA.Value = "pin 0 adj 50000";
			geometry.SecondaryItems.Items.Add(guideA);
			// Example with width 200: wd2 = 100 and swd2 = 100·115470/100000 = 115.47.
			OOModels.NameValuePair guideSwd2 = new OOModels.NameValuePair();
			guideSwd2.Name = "swd2";
			guideSwd2.Value = "*/ wd2 hf 100000";
			geometry.SecondaryItems.Items.Add(guideSwd2);
			// The angle 1800000 is in 60000ths of a degree, so it is 30°; dx1 = 115.47·cos 30° ≈
			// 100, which puts x1 at hc-100 and x2 at hc+100, the box edges.
			OOModels.NameValuePair guideDx1 = new OOModels.NameValuePair();
			guideDx1.Name = "dx1";
			guideDx1.Value = "cos swd2 1800000";
			geometry.SecondaryItems.Items.Add(guideDx1);
			OOModels.NameValuePair guideX1 = new OOModels.NameValuePair();
			guideX1.Name = "x1";
			guideX1.Value = "+- hc 0 dx1";
			geometry.SecondaryItems.Items.Add(guideX1);
			OOModels.NameValuePair guideX2 = new OOModels.NameValuePair();
			guideX2.Name = "x2";
			guideX2.Value = "+- hc dx1 0";
			geometry.SecondaryItems.Items.Add(guideX2);
			// y2 sits a quarter height below center, mirroring hd4 above it, and is used for the
			// two lower side points.
			OOModels.NameValuePair guideY2 = new OOModels.NameValuePair();
			guideY2.Name = "y2";
			guideY2.Value = "+- vc hd4 0";
			geometry.SecondaryItems.Items.Add(guideY2);
			// Example for a 200×200 box with the default adj: iwd2 = 115.47·28868/50000 ≈ 66.67
			// and ihd2 = 100·28868/50000 ≈ 57.74, so the inner side points sx1 and sx4 sit about
			// 66.67 from center.
			OOModels.NameValuePair guideIwd2 = new OOModels.NameValuePair();
			guideIwd2.Name = "iwd2";
			guideIwd2.Value = "*/ swd2 a 50000";
			geometry.SecondaryItems.Items.Add(guideIwd2);
			OOModels.NameValuePair guideIhd2 = new OOModels.NameValuePair();
			guideIhd2.Name = "ihd2";
			guideIhd2.Value = "*/ hd2 a 50000";
			geometry.SecondaryItems.Items.Add(guideIhd2);
			// sdx2 halves iwd2 (≈33.33 in the example) for the four inner points that lie off the
			// horizontal axis.
			OOModels.NameValuePair guideSdx2 = new OOModels.NameValuePair();
			guideSdx2.Name = "sdx2";
			guideSdx2.Value = "*/ iwd2 1 2";
			geometry.SecondaryItems.Items.Add(guideSdx2);
			OOModels.NameValuePair guideSx1 = new OOModels.NameValuePair();
			guideSx1.Name = "sx1";
			guideSx1.Value = "+- hc 0 iwd2";
			geometry.SecondaryItems.Items.Add(guideSx1);
			OOModels.NameValuePair guideSx2 = new OOModels.NameValuePair();
			guideSx2.Name = "sx2";
			guideSx2.Value = "+- hc 0 sdx2";
			geometry.SecondaryItems.Items.Add(guideSx2);
			OOModels.NameValuePair guideSx3 = new OOModels.NameValuePair();
			guideSx3.Name = "sx3";
			guideSx3.Value = "+- hc sdx2 0";
			geometry.SecondaryItems.Items.Add(guideSx3);
			OOModels.NameValuePair guideSx4 = new OOModels.NameValuePair();
			guideSx4.Name = "sx4";
			guideSx4.Value = "+- hc iwd2 0";
			geometry.SecondaryItems.Items.Add(guideSx4);
			// sdy1 = ihd2·sin 60°; with ihd2 ≈ 57.74 this gives ≈ 50, so sy1 and sy2 fall at 50
			// and 150 in a 200-high box, level with the outer points at hd4 and y2.
			OOModels.NameValuePair guideSdy1 = new OOModels.NameValuePair();
			guideSdy1.Name = "sdy1";
			guideSdy1.Value = "sin ihd2 3600000";
			geometry.SecondaryItems.Items.Add(guideSdy1);
			OOModels.NameValuePair guideSy1 = new OOModels.NameValuePair();
			guideSy1.Name = "sy1";
			guideSy1.Value = "+- vc 0 sdy1";
			geometry.SecondaryItems.Items.Add(guideSy1);
			OOModels.NameValuePair guideSy2 = new OOModels.NameValuePair();
			guideSy2.Name = "sy2";
			guideSy2.Value = "+- vc sdy1 0";
			geometry.SecondaryItems.Items.Add(guideSy2);
			// yAdj is the handle's vertical position: ihd2 above center. It rises as adj grows and
			// equals vc when adj is 0.
			OOModels.NameValuePair guideYAdj = new OOModels.NameValuePair();
			guideYAdj.Name = "yAdj";
			guideYAdj.Value = "+- vc 0 ihd2";
			geometry.SecondaryItems.Items.Add(guideYAdj);
			geometry.PlotDetails = new OOModels.StyleList();
			geometry.PlotDetails.TextStyles = new List<OOModels.TextStyle>();
			geometry.PlotDetails.ParagraphStyles = new List<OOModels.ParagraphStyle>();
			// The handle names adj with the same bounds, 0 and 50000, that guide a pins it to, and
			// places it at (hc, yAdj); if one pair of bounds changes, the other must change with
			// it.
			OOModels.TextStyle handle = new OOModels.TextStyle();
			handle.FontStyle = "adj";
			handle.Alignment = "0";
			handle.Spacing = "50000";
			handle.Link = new OOModels.LinkTarget();
			handle.Link.Address = "hc";
			handle.Link.DisplayText = "yAdj";
			geometry.PlotDetails.TextStyles.Add(handle);
			geometry.LegendDetails = new OOModels.StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<OOModels.LinkedStyle>();
			// Six connection sites, each linked to one outer star point: (x2,hd4), (x2,y2),
			// (hc,b), (x1,y2), (x1,hd4) and (hc,t). Their angle names are 0 for the two right
			// points, cd4 for the bottom, cd2 for the two left points and 3cd4 for the top.
			OOModels.LinkedStyle site1 = new OOModels.LinkedStyle();
			site1.Name = "0";
			site1.Link = new OOModels.LinkTarget();
			site1.Link.Address = "x2";
			site1.Link.DisplayText = "hd4";
			geometry.LegendDetails.LinkedStyles.Add(site1);
			OOModels.LinkedStyle site2 = new OOModels.LinkedStyle();
			site2.Name = "0";
			site2.Link = new OOModels.LinkTarget();
			site2.Link.Address = "x2";
			site2.Link.DisplayText = "y2";
			geometry.LegendDetails.LinkedStyles.Add(site2);
			OOModels.LinkedStyle site3 = new OOModels.LinkedStyle();
			site3.Name = "cd4";
			site3.Link = new OOModels.LinkTarget();
			site3.Link.Address = "hc";
			site3.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(site3);
			OOModels.LinkedStyle site4 = new OOModels.LinkedStyle();
			site4.Name = "cd2";
			site4.Link = new OOModels.LinkTarget();
			site4.Link.Address = "x1";
			site4.Link.DisplayText = "y2";
			geometry.LegendDetails.LinkedStyles.Add(site4);
			OOModels.LinkedStyle site5 = new OOModels.LinkedStyle();
			site5.Name = "cd2";
			site5.Link = new OOModels.LinkTarget();
			site5.Link.Address = "x1";
			site5.Link.DisplayText = "hd4";
			geometry.LegendDetails.LinkedStyles.Add(site5);
			OOModels.LinkedStyle site6 = new OOModels.LinkedStyle();
			site6.Name = "3cd4";
			site6.Link = new OOModels.LinkTarget();
			site6.Link.Address = "hc";
			site6.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(site6);
			// The text box takes its sides from the inner hexagon: Family and Color get the
			// horizontal bounds sx1 and sx4, and Size and Style get the vertical bounds sy1 and
			// sy2, so text stays inside the star's body.
			geometry.TitleText = new OOModels.FontSettings();
			geometry.TitleText.Family = "sx1";
			geometry.TitleText.Size = "sy1";
			geometry.TitleText.Color = "sx4";
			geometry.TitleText.Style = "sy2";
			geometry.Entries = new List<OOModels.SeriesEntry>();
			// The outline alternates outer and inner vertices clockwise from the upper-left outer
			// point: (x1,hd4), inner (sx2,sy1), top (hc,t), inner (sx3,sy1), and so on through
			// twelve points.
			OOModels.SeriesEntry path = new OOModels.SeriesEntry();
			path.Items = new List<OOModels.CloneableBase>();
			// Only this first segment is a move; the other eleven are lines, and each carries
			// exactly one point in Values.
			OOModels.DataSeries2 segment1 = new OOModels.DataSeries2();
			segment1.Range = OOModels.PathSegmentType.PathMove;
			OOModels.LinkTarget point1 = new OOModels.LinkTarget();
			point1.Address = "x1";
			point1.DisplayText = "hd4";
			segment1.Values.Add(point1);
			path.Items.Add(segment1);
			OOModels.DataSeries2 segment2 = new OOModels.DataSeries2();
			segment2.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point2 = new OOModels.LinkTarget();
			point2.Address = "sx2";
			point2.DisplayText = "sy1";
			segment2.Values.Add(point2);
			path.Items.Add(segment2);
			OOModels.DataSeries2 segment3 = new OOModels.DataSeries2();
			segment3.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point3 = new OOModels.LinkTarget();
			point3.Address = "hc";
			point3.DisplayText = "t";
			segment3.Values.Add(point3);
			path.Items.Add(segment3);
			OOModels.DataSeries2 segment4 = new OOModels.DataSeries2();
			segment4.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point4 = new OOModels.LinkTarget();
			point4.Address = "sx3";
			point4.DisplayText = "sy1";
			segment4.Values.Add(point4);
			path.Items.Add(segment4);
			OOModels.DataSeries2 segment5 = new OOModels.DataSeries2();
			segment5.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point5 = new OOModels.LinkTarget();
			point5.Address = "x2";
			point5.DisplayText = "hd4";
			segment5.Values.Add(point5);
			path.Items.Add(segment5);
			OOModels.DataSeries2 segment6 = new OOModels.DataSeries2();
			segment6.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point6 = new OOModels.LinkTarget();
			point6.Address = "sx4";
			point6.DisplayText = "vc";
			segment6.Values.Add(point6);
			path.Items.Add(segment6);
			OOModels.DataSeries2 segment7 = new OOModels.DataSeries2();
			segment7.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point7 = new OOModels.LinkTarget();
			point7.Address = "x2";
			point7.DisplayText = "y2";
			segment7.Values.Add(point7);
			path.Items.Add(segment7);
			OOModels.DataSeries2 segment8 = new OOModels.DataSeries2();
			segment8.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point8 = new OOModels.LinkTarget();
			point8.Address = "sx3";
			point8.DisplayText = "sy2";
			segment8.Values.Add(point8);
			path.Items.Add(segment8);
			OOModels.DataSeries2 segment9 = new OOModels.DataSeries2();
			segment9.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point9 = new OOModels.LinkTarget();
			point9.Address = "hc";
			point9.DisplayText = "b";
			segment9.Values.Add(point9);
			path.Items.Add(segment9);
			OOModels.DataSeries2 segment10 = new OOModels.DataSeries2();
			segment10.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point10 = new OOModels.LinkTarget();
			point10.Address = "sx2";
			point10.DisplayText = "sy2";
			segment10.Values.Add(point10);
			path.Items.Add(segment10);
			OOModels.DataSeries2 segment11 = new OOModels.DataSeries2();
			segment11.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point11 = new OOModels.LinkTarget();
			point11.Address = "x1";
			point11.DisplayText = "y2";
			segment11.Values.Add(point11);
			path.Items.Add(segment11);
			OOModels.DataSeries2 segment12 = new OOModels.DataSeries2();
			segment12.Range = OOModels.PathSegmentType.PathLine;
			OOModels.LinkTarget point12 = new OOModels.LinkTarget();
			point12.Address = "sx1";
			point12.DisplayText = "vc";
			segment12.Values.Add(point12);
			path.Items.Add(segment12);
			// Added after the twelfth vertex with no properties set; it is the path's last item,
			// so no segment follows (sx1,vc).
			OOModels.OptionalExtension closeSegment = new OOModels.OptionalExtension();
			path.Items.Add(closeSegment);
			geometry.Entries.Add(path);
			return geometry;
		}
	}
}
