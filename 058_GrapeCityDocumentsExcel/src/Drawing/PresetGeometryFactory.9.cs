/*
 * Builds one preset shape description from formula guides: a rectangle frame with a triangle
 * centred in it, pointing left. Five named guides derive the triangle's corners from the shape's
 * centre and shorter side, and every later path point refers to those guide names or to the edge
 * names l, t, r and b. The method fills four groups in turn: guides, four edge connection points,
 * a text box spanning the whole shape, and four paths. Each call returns a fresh ChartModel, so
 * callers get their own copy.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using System;
    using System.Collections.Generic;
	internal partial class PresetGeometryFactory
	{
		private ChartModel BuildPresetGeometry5()
		{
			// Each collection on the model is created here before anything is added to it, because
			// every Add below assumes the list already exists.
			ChartModel geometry = new ChartModel();
			geometry.SecondaryItems = new NameValueList();
			geometry.SecondaryItems.Items = new List<NameValuePair>();
			NameValuePair dx2Guide = new NameValuePair();
			dx2Guide.Name = "dx2";
			dx2Guide.Value = "*/ ss 3 8";
			geometry.SecondaryItems.Items.Add(dx2Guide);
			NameValuePair g9Guide = new NameValuePair();
			g9Guide.Name = "g9";
			g9Guide.Value = "+- vc 0 dx2";
			geometry.SecondaryItems.Items.Add(g9Guide);
			NameValuePair g10Guide = new NameValuePair();
			g10Guide.Name = "g10";
			g10Guide.Value = "+- vc dx2 0";
			geometry.SecondaryItems.Items.Add(g10Guide);
			NameValuePair g11Guide = new NameValuePair();
			g11Guide.Name = "g11";
			g11Guide.Value = "+- hc 0 dx2";
			geometry.SecondaryItems.Items.Add(g11Guide);
			NameValuePair g12Guide = new NameValuePair();
			g12Guide.Name = "g12";
			g12Guide.Value = "+- hc dx2 0";
			geometry.SecondaryItems.Items.Add(g12Guide);
			// Four connection points, one at the middle of each edge, keyed by the DrawingML angle
			// names 0, cd4, cd2 and 3cd4. The angle points the way the edge faces: right, down,
			// left and up. In each LinkTarget, Address holds the x term and DisplayText the y
			// term, as in every point below.
			geometry.LegendDetails = new StyleSet();
			geometry.LegendDetails.LinkedStyles = new List<LinkedStyle>();
			LinkedStyle rightSite = new LinkedStyle();
			rightSite.Name = "0";
			rightSite.Link = new LinkTarget();
			rightSite.Link.Address = "r";
			rightSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(rightSite);
			LinkedStyle bottomSite = new LinkedStyle();
			bottomSite.Name = "cd4";
			bottomSite.Link = new LinkTarget();
			bottomSite.Link.Address = "hc";
			bottomSite.Link.DisplayText = "b";
			geometry.LegendDetails.LinkedStyles.Add(bottomSite);
			LinkedStyle leftSite = new LinkedStyle();
			leftSite.Name = "cd2";
			leftSite.Link = new LinkTarget();
			leftSite.Link.Address = "l";
			leftSite.Link.DisplayText = "vc";
			geometry.LegendDetails.LinkedStyles.Add(leftSite);
			LinkedStyle topSite = new LinkedStyle();
			topSite.Name = "3cd4";
			topSite.Link = new LinkTarget();
			topSite.Link.Address = "hc";
			topSite.Link.DisplayText = "t";
			geometry.LegendDetails.LinkedStyles.Add(topSite);
			// The four properties get l, t, r and b, so the text box matches the full bounding box
			// rather than avoiding the triangle.
			geometry.TitleText = new FontSettings();
			geometry.TitleText.Family = "l";
			geometry.TitleText.Size = "t";
			geometry.TitleText.Color = "r";
			geometry.TitleText.Style = "b";
			// The first path is marked not visible and holds two figures: the outer rectangle,
			// then the triangle. With the earlier example numbers, the triangle runs from its tip
			// at (137.5, 50) to (62.5, 12.5) and then (62.5, 87.5). The tip is at the right edge
			// of the centre square, and the base is at its left edge.
			geometry.Entries = new List<SeriesEntry>();
			SeriesEntry framePath = new SeriesEntry();
			framePath.IsVisible = false;
			framePath.IsLocked = false;
			framePath.Items = new List<CloneableBase>();
			DataSeries2 frameStart = new DataSeries2();
			frameStart.Range = PathSegmentType.PathMove;
			LinkTarget frameStartPoint = new LinkTarget();
			frameStartPoint.Address = "l";
			frameStartPoint.DisplayText = "t";
			frameStart.Values.Add(frameStartPoint);
			framePath.Items.Add(frameStart);
			DataSeries2 frameTopRight = new DataSeries2();
			frameTopRight.Range = PathSegmentType.PathLine;
			LinkTarget frameTopRightPoint = new LinkTarget();
			frameTopRightPoint.Address = "r";
			frameTopRightPoint.DisplayText = "t";
			frameTopRight.Values.Add(frameTopRightPoint);
			framePath.Items.Add(frameTopRight);
			DataSeries2 frameBottomRight = new DataSeries2();
			frameBottomRight.Range = PathSegmentType.PathLine;
			LinkTarget frameBottomRightPoint = new LinkTarget();
			frameBottomRightPoint.Address = "r";
			frameBottomRightPoint.DisplayText = "b";
			frameBottomRight.Values.Add(frameBottomRightPoint);
			framePath.Items.Add(frameBottomRight);
			DataSeries2 frameBottomLeft = new DataSeries2();
			frameBottomLeft.Range = PathSegmentType.PathLine;
			LinkTarget frameBottomLeftPoint = new LinkTarget();
			frameBottomLeftPoint.Address = "l";
			frameBottomLeftPoint.DisplayText = "b";
			frameBottomLeft.Values.Add(frameBottomLeftPoint);
			framePath.Items.Add(frameBottomLeft);
			// An OptionalExtension follows the last corner of each figure, marking where that
			// figure ends before the next PathMove starts a new one.
			OptionalExtension frameClose = new OptionalExtension();
			framePath.Items.Add(frameClose);
			DataSeries2 triangleStart = new DataSeries2();
			triangleStart.Range = PathSegmentType.PathMove;
			LinkTarget triangleStartPoint = new LinkTarget();
			triangleStartPoint.Address = "g12";
			triangleStartPoint.DisplayText = "vc";
			triangleStart.Values.Add(triangleStartPoint);
			framePath.Items.Add(triangleStart);
			DataSeries2 triangleTop = new DataSeries2();
			triangleTop.Range = PathSegmentType.PathLine;
			LinkTarget triangleTopPoint = new LinkTarget();
			triangleTopPoint.Address = "g11";
			triangleTopPoint.DisplayText = "g9";
			triangleTop.Values.Add(triangleTopPoint);
			framePath.Items.Add(triangleTop);
			DataSeries2 triangleBottom = new DataSeries2();
			triangleBottom.Range = PathSegmentType.PathLine;
			LinkTarget triangleBottomPoint = new LinkTarget();
			triangleBottomPoint.Address = "g11";
			triangleBottomPoint.DisplayText = "g10";
			triangleBottom.Values.Add(triangleBottomPoint);
			framePath.Items.Add(triangleBottom);
			OptionalExtension triangleClose = new OptionalExtension();
			framePath.Items.Add(triangleClose);
			geometry.Entries.Add(framePath);
			// The same triangle again, tagged with the darken colour modification. Enum.Parse
			// matches by name and is case sensitive, so "darken" must stay exactly as spelled, or
			// the call throws ArgumentException.
			SeriesEntry darkenPath = new SeriesEntry();
			darkenPath.IsVisible = false;
			darkenPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "darken");
			darkenPath.IsLocked = false;
			darkenPath.Items = new List<CloneableBase>();
			DataSeries2 darkenStart = new DataSeries2();
			darkenStart.Range = PathSegmentType.PathMove;
			LinkTarget darkenStartPoint = new LinkTarget();
			darkenStartPoint.Address = "g12";
			darkenStartPoint.DisplayText = "vc";
			darkenStart.Values.Add(darkenStartPoint);
			darkenPath.Items.Add(darkenStart);
			DataSeries2 darkenTop = new DataSeries2();
			darkenTop.Range = PathSegmentType.PathLine;
			LinkTarget darkenTopPoint = new LinkTarget();
			darkenTopPoint.Address = "g11";
			darkenTopPoint.DisplayText = "g9";
			darkenTop.Values.Add(darkenTopPoint);
			darkenPath.Items.Add(darkenTop);
			DataSeries2 darkenBottom = new DataSeries2();
			darkenBottom.Range = PathSegmentType.PathLine;
			LinkTarget darkenBottomPoint = new LinkTarget();
			darkenBottomPoint.Address = "g11";
			darkenBottomPoint.DisplayText = "g10";
			darkenBottom.Values.Add(darkenBottomPoint);
			darkenPath.Items.Add(darkenBottom);
			OptionalExtension darkenClose = new OptionalExtension();
			darkenPath.Items.Add(darkenClose);
			geometry.Entries.Add(darkenPath);
			// IsVisible is left unset here, unlike the first two paths. The Kind is none, so this
			// path traces only the triangle's outline. It visits the base corners in the opposite
			// order, bottom first then top, and still forms the same closed triangle.
			SeriesEntry triangleOutlinePath = new SeriesEntry();
			triangleOutlinePath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			triangleOutlinePath.IsLocked = false;
			triangleOutlinePath.Items = new List<CloneableBase>();
			DataSeries2 outlineStart = new DataSeries2();
			outlineStart.Range = PathSegmentType.PathMove;
			LinkTarget outlineStartPoint = new LinkTarget();
			outlineStartPoint.Address = "g12";
			outlineStartPoint.DisplayText = "vc";
			outlineStart.Values.Add(outlineStartPoint);
			triangleOutlinePath.Items.Add(outlineStart);
			DataSeries2 outlineBottom = new DataSeries2();
			outlineBottom.Range = PathSegmentType.PathLine;
			LinkTarget outlineBottomPoint = new LinkTarget();
			outlineBottomPoint.Address = "g11";
			outlineBottomPoint.DisplayText = "g10";
			outlineBottom.Values.Add(outlineBottomPoint);
			triangleOutlinePath.Items.Add(outlineBottom);
			DataSeries2 outlineTop = new DataSeries2();
			outlineTop.Range = PathSegmentType.PathLine;
			LinkTarget outlineTopPoint = new LinkTarget();
			outlineTopPoint.Address = "g11";
			outlineTopPoint.DisplayText = "g9";
			outlineTop.Values.Add(outlineTopPoint);
			triangleOutlinePath.Items.Add(outlineTop);
			OptionalExtension outlineClose = new OptionalExtension();
			triangleOutlinePath.Items.Add(outlineClose);
			geometry.Entries.Add(triangleOutlinePath);
			// The last path retraces the outer rectangle with Kind none and no IsVisible or
			// IsLocked set. Entries are added in this order, so the border comes after the
			// triangle outline in the list.
			SeriesEntry borderPath = new SeriesEntry();
			borderPath.Kind = (ColorModification)Enum.Parse(typeof(ColorModification), "none");
			borderPath.Items = new List<CloneableBase>();
			DataSeries2 borderStart = new DataSeries2();
			borderStart.Range = PathSegmentType.PathMove;
			LinkTarget borderStartPoint = new LinkTarget();
			borderStartPoint.Address = "l";
			borderStartPoint.DisplayText = "t";
			borderStart.Values.Add(borderStartPoint);
			borderPath.Items.Add(borderStart);
			DataSeries2 borderTopRight = new DataSeries2();
			borderTopRight.Range = PathSegmentType.PathLine;
			LinkTarget borderTopRightPoint = new LinkTarget();
			borderTopRightPoint.Address = "r";
			borderTopRightPoint.DisplayText = "t";
			borderTopRight.Values.Add(borderTopRightPoint);
			borderPath.Items.Add(borderTopRight);
			DataSeries2 borderBottomRight = new DataSeries2();
			borderBottomRight.Range = PathSegmentType.PathLine;
			LinkTarget borderBottomRightPoint = new LinkTarget();
			borderBottomRightPoint.Address = "r";
			borderBottomRightPoint.DisplayText = "b";
			borderBottomRight.Values.Add(borderBottomRightPoint);
			borderPath.Items.Add(borderBottomRight);
			DataSeries2 borderBottomLeft = new DataSeries2();
			borderBottomLeft.Range = PathSegmentType.PathLine;
			LinkTarget borderBottomLeftPoint = new LinkTarget();
			borderBottomLeftPoint.Address = "l";
			borderBottomLeftPoint.DisplayText = "b";
			borderBottomLeft.Values.Add(borderBottomLeftPoint);
			borderPath.Items.Add(borderBottomLeft);
			OptionalExtension borderClose = new OptionalExtension();
			borderPath.Items.Add(borderClose);
			geometry.Entries.Add(borderPath);
			// Nothing on the model is shared with other calls, so the caller may change the
			// returned geometry freely.
			return geometry;
		}
	}
}
