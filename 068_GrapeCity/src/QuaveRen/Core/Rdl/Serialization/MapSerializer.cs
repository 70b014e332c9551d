/*
 * Reads and writes the viewport part of a map report item in report definition XML, along with its
 * view, grid lines and limits. Each Read method is an element handler: it looks at the reader's
 * current local name, parses the element text into an ExpressionInfo (typed Float for numeric
 * values) or hands the element to a nested handler through ReadObject or ReadCollection, and
 * returns false for any name it does not handle. Each Write method emits properties in a fixed
 * order, mostly through WriteExpressionWithDefault with a default value for each property. The
 * read and write sides mirror each other: the viewport goes through the shared MapSubItem handlers
 * first, and the element and data-bound views go through the shared Zoom handler.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed partial class MapSerializer : ReportItemSurrogate<Map>
	{
		/// <summary>
		/// ReadMapSubItem gets the element first, so a name it claims never reaches the switch
		/// below. A false result tells the caller the element is not a viewport property.
		/// </summary>
		private bool ReadMapViewport(XmlElementReader reader, MapViewport mapViewportItem)
		{
			if (ReadMapSubItem(reader, mapViewportItem))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "MapCoordinateSystem":
				// The coordinate system, projection, content margin and grid flag are parsed
				// without a result type, unlike the Float-typed numeric settings.
				mapViewportItem.MapCoordinateSystem = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "MapProjection":
				mapViewportItem.MapProjection = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "ProjectionCenterX":
				mapViewportItem.ProjectionCenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "ProjectionCenterY":
				mapViewportItem.ProjectionCenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "MapLimits":
				mapViewportItem.MapLimits = ReadObject<MapLimits>(reader, ReadMapLimits);
				return true;
			case "MaximumZoom":
				mapViewportItem.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "MinimumZoom":
				mapViewportItem.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			// All three view elements assign the same MapView property, so if more than one
			// appears, the last one read replaces the earlier ones.
			case "MapCustomView":
				mapViewportItem.MapView = ReadObject<MapCustomView>(reader, ReadMapCustomView);
				return true;
			case "MapElementView":
				mapViewportItem.MapView = ReadObject<MapElementView>(reader, ReadMapElementView);
				return true;
			case "MapDataBoundView":
				mapViewportItem.MapView = ReadObject<MapDataBoundView>(reader, ReadMapDataBoundView);
				return true;
			case "ContentMargin":
				mapViewportItem.ContentMargin = ExpressionInfo.Parse(reader.ReadString());
				return true;
			// Meridians and parallels share one grid-line reader; only the element name decides
			// which property gets the result.
			case "MapMeridians":
				mapViewportItem.MapMeridians = ReadObject<MapGridLines>(reader, ReadMapGridLines);
				return true;
			case "MapParallels":
				mapViewportItem.MapParallels = ReadObject<MapGridLines>(reader, ReadMapGridLines);
				return true;
			case "GridUnderContent":
				mapViewportItem.GridUnderContent = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "SimplificationResolution":
				mapViewportItem.SimplificationResolution = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Writes the style, then the four margins with default "0in", then ZIndex with default
		/// "0". The call order fixes the child element order in the output.
		/// </summary>
		private void WriteMapSubItem(XmlWriter writer, MapSubItem mapSubItem)
		{
			WriteStyle(writer, mapSubItem.Style);
			WriteExpressionWithDefault(writer, mapSubItem, (MapSubItem m) => m.LeftMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, (MapSubItem m) => m.RightMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, (MapSubItem m) => m.TopMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, (MapSubItem m) => m.BottomMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, (MapSubItem m) => m.ZIndex, "0");
		}

		private void WriteMapViewport(XmlWriter writer, MapViewport mapViewport)
		{
			WriteMapSubItem(writer, mapViewport);
			// The location is written only when it is not null and at least one of Left, Top or
			// Unit differs from 0, 0 and Percentage. For example, Left 0, Top 5, Unit Percentage
			// is written because Top differs.
			if (mapViewport.MapLocation != null && (!IsExpressionEqual(mapViewport.MapLocation.Left, "0") || !IsExpressionEqual(mapViewport.MapLocation.Top, "0") || !IsExpressionEqual(mapViewport.MapLocation.Unit, MapUnit.Percentage.ToString())))
			{
				WriteObjectElement(writer, mapViewport.MapLocation, WriteMapLocation);
			}
			// The size follows the same rule, with defaults of 100 by 100 in Percentage units. A
			// null MapSize writes nothing.
			if (mapViewport.MapSize != null && (!IsExpressionEqual(mapViewport.MapSize.Width, "100") || !IsExpressionEqual(mapViewport.MapSize.Height, "100") || !IsExpressionEqual(mapViewport.MapSize.Unit, "Percentage")))
			{
				WriteObjectElement(writer, mapViewport.MapSize, WriteMapSize);
			}
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.MapCoordinateSystem, MapCoordinateSystem.Planar);
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.MapProjection, MapProjection.Equirectangular);
			// NaN serves as the default for both projection center coordinates.
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.ProjectionCenterX, double.NaN);
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.ProjectionCenterY, double.NaN);
			// Limits are skipped when they are null or when all four bounds match the NaN default.
			if (!IsDefaultMapLimits(mapViewport.MapLimits))
			{
				WriteObjectElement(writer, mapViewport.MapLimits, WriteMapLimits);
			}
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.MaximumZoom, 20000.0);
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.MinimumZoom, 20.0);
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.ContentMargin, "10pt");
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.GridUnderContent, false.ToString());
			WriteExpressionWithDefault(writer, mapViewport, (MapViewport m) => m.SimplificationResolution, 0.0);
			// Each `as` cast gives null unless MapView has that exact view type, so at most one of
			// these three calls receives a non-null object.
			WriteObjectElement(writer, mapViewport.MapView as MapCustomView, WriteMapCustomView);
			WriteObjectElement(writer, mapViewport.MapView as MapElementView, WriteMapElementView);
			WriteObjectElement(writer, mapViewport.MapView as MapDataBoundView, WriteMapDataBoundView);
			WriteObject(writer, "MapMeridians", mapViewport.MapMeridians, WriteMapGridLines);
			WriteObject(writer, "MapParallels", mapViewport.MapParallels, WriteMapGridLines);
		}

		/// <summary>
		/// A null MapLimits counts as default. Otherwise each bound is checked by
		/// DefaultLimitFilter.IsDefaultLimit against NaN formatted with the invariant culture, so
		/// the comparison text does not depend on the current culture.
		/// </summary>
		private static bool IsDefaultMapLimits(MapLimits mapLimits)
		{
			if (mapLimits == null)
			{
				return true;
			}
			DefaultLimitFilter defaultLimitFilter = new DefaultLimitFilter();
			defaultLimitFilter.defaultLimit = double.NaN.ToString(CultureInfo.InvariantCulture);
			Func<ExpressionInfo, bool> func = defaultLimitFilter.IsDefaultLimit;
			// The checks short-circuit in the order MinimumX, MaximumX, MinimumY, MaximumY. The
			// first bound that fails the check makes the whole result false.
			if (func(mapLimits.MinimumX) && func(mapLimits.MaximumX) && func(mapLimits.MinimumY))
			{
				return func(mapLimits.MaximumY);
			}
			return false;
		}

		/// <summary>
		/// Zoom is the only property shared by all view types. Every other name returns false so
		/// the specific view reader can try it.
		/// </summary>
		private bool ReadMapView(XmlElementReader reader, MapView mapView)
		{
			if (reader.LocalName == "Zoom")
			{
				mapView.Zoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			}
			return false;
		}

		private bool ReadMapCustomView(XmlElementReader reader, MapCustomView mapCustomView)
		{
			if (ReadMapView(reader, mapCustomView))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "CenterX":
				mapCustomView.CenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "CenterY":
				mapCustomView.CenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			default:
				return false;
			}
		}

		private void WriteMapView(XmlWriter writer, MapView mapView)
		{
			// Zoom is written here without a default value. The element and data-bound views use
			// this method, but the custom view writes Zoom itself with a default of 100.
			WriteExpression(writer, mapView, (MapView m) => m.Zoom, false);
		}

		private void WriteMapCustomView(XmlWriter writer, MapCustomView mapCustomView)
		{
			// Custom view defaults are a zoom of 100 and a center of 50, 50.
			WriteExpressionWithDefault(writer, mapCustomView, (MapCustomView m) => m.Zoom, 100.0);
			WriteExpressionWithDefault(writer, mapCustomView, (MapCustomView m) => m.CenterX, 50.0);
			WriteExpressionWithDefault(writer, mapCustomView, (MapCustomView m) => m.CenterY, 50.0);
		}

		private bool ReadMapElementView(XmlElementReader reader, MapElementView mapElementView)
		{
			if (ReadMapView(reader, mapElementView))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "LayerName":
				// LayerName is converted with an explicit cast from the raw string, not with
				// ExpressionInfo.Parse like the other properties.
				mapElementView.LayerName = (ExpressionInfo)reader.ReadString();
				return true;
			case "MapBindingFieldPairs":
				// Pairs are appended with AddRange, so any pairs the view already holds stay in
				// front of the ones read here.
				mapElementView.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
				return true;
			default:
				return false;
			}
		}

		private void WriteMapElementView(XmlWriter writer, MapElementView mapElementView)
		{
			WriteMapView(writer, mapElementView);
			WriteExpression(writer, mapElementView, (MapElementView m) => m.LayerName, false);
			WriteCollection(writer, "MapBindingFieldPair", mapElementView.MapBindingFieldPairs, WriteMapBindingFieldPair);
		}

		/// <summary>
		/// A data-bound view has no properties of its own, so Zoom is the only element it accepts.
		/// </summary>
		private bool ReadMapDataBoundView(XmlElementReader reader, MapDataBoundView mapDataBoundView)
		{
			return ReadMapView(reader, mapDataBoundView);
		}

		private void WriteMapDataBoundView(XmlWriter writer, MapDataBoundView mapDataBoundView)
		{
			WriteMapView(writer, mapDataBoundView);
		}

		private bool ReadMapGridLines(XmlElementReader reader, MapGridLines mapGridLines)
		{
			switch (reader.LocalName)
			{
			case "Style":
				// The style is read through ReadStyle with its element name. All other grid-line
				// properties are plain expressions, and only Interval is typed Float.
				mapGridLines.Style = ReadStyle<Style>("Style", reader);
				return true;
			case "Hidden":
				mapGridLines.Hidden = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "Interval":
				mapGridLines.Interval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "ShowLabels":
				mapGridLines.ShowLabels = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "LabelPosition":
				mapGridLines.LabelPosition = ExpressionInfo.Parse(reader.ReadString());
				return true;
			default:
				return false;
			}
		}

		private void WriteMapGridLines(XmlWriter writer, MapGridLines mapGridLines)
		{
			// Defaults are False for Hidden and ShowLabels, NaN for Interval and Near for
			// LabelPosition. The style is written last, although the reader accepts the elements
			// in any order.
			WriteExpressionWithDefault(writer, mapGridLines, (MapGridLines m) => m.Hidden, false.ToString());
			WriteExpressionWithDefault(writer, mapGridLines, (MapGridLines m) => m.Interval, double.NaN);
			WriteExpressionWithDefault(writer, mapGridLines, (MapGridLines m) => m.ShowLabels, false.ToString());
			WriteExpressionWithDefault(writer, mapGridLines, (MapGridLines m) => m.LabelPosition, MapGridLines.LabelPositionType.Near);
			WriteStyle(writer, mapGridLines.Style);
		}

		/// <summary>
		/// Each of the four bounds is parsed as a Float expression. The reader accepts them in any
		/// order, and an unknown name returns false.
		/// </summary>
		private bool ReadMapLimits(XmlElementReader reader, MapLimits mapLimits)
		{
			switch (reader.LocalName)
			{
			case "MaximumX":
				mapLimits.MaximumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "MaximumY":
				mapLimits.MaximumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "MinimumX":
				mapLimits.MinimumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "MinimumY":
				mapLimits.MinimumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			default:
				return false;
			}
		}
	}
}
