/*
 * Reads and writes the viewport, view and grid-line parts of a Map report item's XML form. Each
 * Read method is a per-element callback: it switches on reader.LocalName, parses that element into
 * the target object and returns true, or returns false when the name is not one it handles.
 * Readers for derived types first try the base-type reader (ReadMapSubItem, ReadMapView) and only
 * then their own cases. Write methods mirror the readers, passing a default value alongside most
 * expressions. The location, size and limits checks decide whether whole child objects are emitted
 * at all.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed partial class MapSerializer : ElementSerializer<Map>
	{
		/// <summary>
		/// Shared sub-item elements are tried first through ReadMapSubItem, so a name such as a
		/// margin never reaches the switch below. Returning false leaves an unrecognised element
		/// for the caller to handle.
		/// </summary>
		private bool ReadMapViewport(ReportXmlReader reader, MapViewport mapViewportItem)
		{
			if(ReadMapSubItem(reader, mapViewportItem)) return true;
			switch (reader.LocalName)
			{
				case "MaximumZoom":
					// Zoom, projection centre and simplification values are parsed with a Float
					// result type. ContentMargin, coordinate system, projection and
					// GridUnderContent are parsed without one.
					mapViewportItem.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MinimumZoom":
					mapViewportItem.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "ContentMargin":
					mapViewportItem.ContentMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapCoordinateSystem":
					mapViewportItem.MapCoordinateSystem = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapProjection":
					mapViewportItem.MapProjection = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ProjectionCenterX":
					mapViewportItem.ProjectionCenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "ProjectionCenterY":
					mapViewportItem.ProjectionCenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MapLimits":
					mapViewportItem.MapLimits = ReadObject<MapLimits>(reader, ReadMapLimits);
					break;
				case "MapCustomView":
					// MapCustomView, MapElementView and MapDataBoundView all assign the same
					// MapView property. If more than one of them appears, the one read last is
					// kept.
					mapViewportItem.MapView = ReadObject<MapCustomView>(reader, ReadMapCustomView);
					break;
				case "MapElementView":
					mapViewportItem.MapView = ReadObject<MapElementView>(reader, ReadMapElementView);
					break;
				case "MapDataBoundView":
					mapViewportItem.MapView = ReadObject<MapDataBoundView>(reader, ReadMapDataBoundView);
					break;
				case "MapMeridians":
					// Meridians and parallels share one reader. Only the element name decides
					// which property receives the result.
					mapViewportItem.MapMeridians = ReadObject<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "MapParallels":
					mapViewportItem.MapParallels = ReadObject<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "GridUnderContent":
					mapViewportItem.GridUnderContent = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "SimplificationResolution":
					mapViewportItem.SimplificationResolution = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default: return false;
			}
			return true;
		}

		/// <summary>
		/// Style is written first, and only when it is not empty. The four margins and ZIndex
		/// follow, paired with the defaults "0in" and "0".
		/// </summary>
		private void WriteMapSubItem(XmlWriter writer, MapSubItem mapSubItem)
		{
			WriteIfNotEmpty(writer, mapSubItem.Style);

			WriteExpressionWithDefault(writer, mapSubItem, m => m.LeftMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, m => m.RightMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, m => m.TopMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, m => m.BottomMargin, "0in");
			WriteExpressionWithDefault(writer, mapSubItem, m => m.ZIndex, "0");
		}

		private void WriteMapViewport(XmlWriter writer, MapViewport mapViewport)
		{
			WriteMapSubItem(writer, mapViewport);

			var location = mapViewport.MapLocation;
			// Location is emitted only when it exists and differs from the origin in percentage
			// units. For example, Left "0", Top "0", Unit "Percentage" writes nothing, while Left
			// "5" writes the whole MapLocation.
			if (location != null &&
				(!IsExpressionEqual(mapViewport.MapLocation.Left, "0") ||
				 !IsExpressionEqual(mapViewport.MapLocation.Top, "0") ||
				 !IsExpressionEqual(mapViewport.MapLocation.Unit, MapUnit.Percentage.ToString())))
			{
				WriteNamedObject(writer, mapViewport.MapLocation, WriteMapLocation);
			}

			// Same pattern for size: Width "100", Height "100", Unit "Percentage" is skipped, and
			// any other value writes the full MapSize.
			if (mapViewport.MapSize != null &&
				(!IsExpressionEqual(mapViewport.MapSize.Width, "100") ||
				 !IsExpressionEqual(mapViewport.MapSize.Height, "100") ||
				 !IsExpressionEqual(mapViewport.MapSize.Unit, "Percentage")))
			{
				WriteNamedObject(writer, mapViewport.MapSize, WriteMapSize);
			}

			WriteExpressionWithDefault(writer, mapViewport, m => m.MapCoordinateSystem, MapCoordinateSystem.Planar);
			WriteExpressionWithDefault(writer, mapViewport, m => m.MapProjection, MapProjection.Equirectangular);
			WriteExpressionWithDefault(writer, mapViewport, m => m.ProjectionCenterX, double.NaN);
			WriteExpressionWithDefault(writer, mapViewport, m => m.ProjectionCenterY, double.NaN);

			// HasLimits returns true for null limits or for limits whose four bounds all read
			// "NaN". Negating it writes MapLimits only when at least one bound differs from that
			// text, and a null bound counts as differing.
			if (!HasLimits(mapViewport.MapLimits))
			{
				WriteNamedObject(writer, mapViewport.MapLimits, WriteMapLimits);
			}

			WriteExpressionWithDefault(writer, mapViewport, m => m.MaximumZoom, 20000.0);
			WriteExpressionWithDefault(writer, mapViewport, m => m.MinimumZoom, 20.0);
			WriteExpressionWithDefault(writer, mapViewport, m => m.ContentMargin, "10pt");
			WriteExpressionWithDefault(writer, mapViewport, m => m.GridUnderContent, false.ToString());
			WriteExpressionWithDefault(writer, mapViewport, m => m.SimplificationResolution, 0.0);
			// Each as-cast yields null unless MapView is exactly that kind of view, so at most one
			// of these three calls receives a non-null object.
			WriteNamedObject(writer, mapViewport.MapView as MapCustomView, WriteMapCustomView);
			WriteNamedObject(writer, mapViewport.MapView as MapElementView, WriteMapElementView);
			WriteNamedObject(writer, mapViewport.MapView as MapDataBoundView, WriteMapDataBoundView);
			WriteObjectElement(writer, "MapMeridians", mapViewport.MapMeridians, WriteMapGridLines);
			WriteObjectElement(writer, "MapParallels", mapViewport.MapParallels, WriteMapGridLines);
		}

		private static bool HasLimits(MapLimits mapLimits)
		{
			if (mapLimits == null)
			{
				return true;
			}

			// double.NaN formatted with the invariant culture gives "NaN". The check compares
			// OriginalText with ordinal string equality, so "nan" or text with spaces does not
			// match.
			var defaultLimit = double.NaN.ToString(CultureInfo.InvariantCulture);
			return MatchesDefaultLimit(mapLimits.MinimumX) && MatchesDefaultLimit(mapLimits.MaximumX) && MatchesDefaultLimit(mapLimits.MinimumY) && MatchesDefaultLimit(mapLimits.MaximumY);
			bool MatchesDefaultLimit(ExpressionInfo limit)
			{
				return limit != null && limit.OriginalText == defaultLimit;
			}	
		}

		#region MapView-Related

		/// <summary>
		/// Zoom is the only element common to all three view kinds. Each view reader calls this
		/// first.
		/// </summary>
		private bool ReadMapView(ReportXmlReader reader, MapView mapView)
		{
			switch (reader.LocalName)
			{
				case "Zoom":
					mapView.Zoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default:
					return false;
			}
			return true;
		}

		private bool ReadMapCustomView(ReportXmlReader reader, MapCustomView mapCustomView)
		{
			if (ReadMapView(reader, mapCustomView)) return true;
			switch (reader.LocalName)
			{
				case "CenterX":
					mapCustomView.CenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "CenterY":
					mapCustomView.CenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapView(XmlWriter writer, MapView mapView)
		{
			// Zoom is written here with no default. WriteMapCustomView does not call this method;
			// it writes Zoom itself with a default of 100.
			WriteExpression(writer, mapView, m => m.Zoom, false);
		}

		private void WriteMapCustomView(XmlWriter writer, MapCustomView mapCustomView)
		{
			// The custom view's defaults are a zoom of 100 and a centre of 50, 50.
			WriteExpressionWithDefault(writer, mapCustomView, m => m.Zoom, 100.0);
			WriteExpressionWithDefault(writer, mapCustomView, m => m.CenterX, 50.0);
			WriteExpressionWithDefault(writer, mapCustomView, m => m.CenterY, 50.0);
		}

		private bool ReadMapElementView(ReportXmlReader reader, MapElementView mapElementView)
		{
			if (ReadMapView(reader, mapElementView)) return true;
			switch (reader.LocalName)
			{
				case "LayerName":
					mapElementView.LayerName = reader.ReadString();
					break;
				case "MapBindingFieldPairs":
					// AddRange appends to the existing collection, so several MapBindingFieldPairs
					// elements accumulate their pairs rather than replace them.
					mapElementView.MapBindingFieldPairs.AddRange(ReadCollection(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapElementView(XmlWriter writer, MapElementView mapElementView)
		{
			WriteMapView(writer, mapElementView);
			WriteExpression(writer, mapElementView, m => m.LayerName, false);
			WriteItems(writer, "MapBindingFieldPair", mapElementView.MapBindingFieldPairs, WriteMapBindingFieldPair);
		}

		/// <summary>
		/// A data-bound view has no elements of its own, so everything beyond Zoom returns false.
		/// </summary>
		private bool ReadMapDataBoundView(ReportXmlReader reader, MapDataBoundView mapDataBoundView)
		{
			return ReadMapView(reader, mapDataBoundView);
		}

		private void WriteMapDataBoundView(XmlWriter writer, MapDataBoundView mapDataBoundView)
		{
			WriteMapView(writer, mapDataBoundView);
		}

		#endregion

		private bool ReadMapGridLines(ReportXmlReader reader, MapGridLines mapGridLines)
		{
			switch (reader.LocalName)
			{
				case "Style":
					// Style is read through ReadSurrogate rather than parsed as an expression.
					mapGridLines.Style = ReadSurrogate<Style>("Style", reader);
					break;
				case "Hidden":
					mapGridLines.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Interval":
					mapGridLines.Interval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "ShowLabels":
					mapGridLines.ShowLabels = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPosition":
					mapGridLines.LabelPosition = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapGridLines(XmlWriter writer, MapGridLines mapGridLines)
		{
			// Hidden and ShowLabels are paired with false.ToString(), which is "False". Interval
			// is paired with NaN, and LabelPosition with Near.
			WriteExpressionWithDefault(writer, mapGridLines, m => m.Hidden, false.ToString());
			WriteExpressionWithDefault(writer, mapGridLines, m => m.Interval, double.NaN);
			WriteExpressionWithDefault(writer, mapGridLines, m => m.ShowLabels, false.ToString());
			WriteExpressionWithDefault(writer, mapGridLines, m => m.LabelPosition, MapGridLines.LabelPositionType.Near);
			// Here Style is written after the expressions, whereas WriteMapSubItem writes it
			// before them. The element order in the output follows these calls.
			WriteIfNotEmpty(writer, mapGridLines.Style);
		}
	}
}
