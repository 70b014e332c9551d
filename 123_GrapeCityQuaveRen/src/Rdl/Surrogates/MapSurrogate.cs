/*
 * Converts a Map report item and its whole object tree (viewport, layers, legends, titles, scales,
 * rules and spatial data) between XML elements and model objects, in both directions. Reading goes
 * through one bool-returning reader per model type. Each reader checks the current element's local
 * name, sets a property and returns true, or returns false so its caller can try other names.
 * Readers for derived types first call the reader of their base part, so ReadMapTitle calls
 * ReadMapDockableSubItem, which calls ReadMapSubItem. ReadElement and ReadCollection create the
 * objects and drive these readers, and UnexpectedNode skips the whole of any element a collection
 * item's reader rejects. Writing walks the same tree in a fixed element order through the Write
 * and WriteCollection helpers, which drop null objects, empty collections and expressions whose
 * text matches a given default ignoring case, so properties left at those defaults do not appear
 * in the output.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Reads and writes Map elements; all member readers and writers below are private helpers
	/// reached from ReadElement and WriteElement.
	/// </summary>
	internal sealed class MapSurrogate : ReportItemSurrogate<Map>
	{
		/// <summary>
		/// The base gets the result of Fork2010 on the incoming manager rather than the manager
		/// itself, together with the element name "Map" that this surrogate handles.
		/// </summary>
		public MapSurrogate(Manager manager) : base(manager.Fork2010(), "Map") { }

		protected override void ReadElement(ManagedXmlReader reader, Map map)
		{
			// ReadMapProp is called once per child element of the Map element; ReadNameFromAttr is
			// passed as the handler for the element's own attributes.
			ReadNode(reader, map, ReadMapProp, ReadNameFromAttr);
			// Runs after all children are read, so every map loaded from XML ends with
			// InWizardMode false, whatever the model held before.
			map.InWizardMode = false;
		}

		/// <summary>
		/// Dispatcher for one child element of Map: returns true when it consumed the element and
		/// false for names it does not know, leaving them to ReadNode.
		/// </summary>
		private bool ReadMapProp(Map map, ManagedXmlReader reader, SurrogateBase<Map> surr)
		{
			// Properties shared by all report items are tried first, so a name handled there never
			// reaches the map-specific switch below.
			if (ReadReportItemProp(reader, map, surr))
				return true;

			switch (reader.LocalName)
			{
				case "LayerName":
					// LayerName is stored as the raw element text, not parsed as an expression
					// like most properties here.
					map.LayerName = reader.ReadString();
					break;
				case "ActionInfo":
					// ActionInfo is read through the surrogate passed in by ReadNode, not through
					// this instance's own surrogate lookup.
					map.ActionInfo = surr.ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
					break;
				case "AntiAliasing":
					map.AntiAliasing = ReadStringExpr(reader);
					break;
				case "DocumentMapLabel":
					map.DocumentMapLabel = ReadStringExpr(reader);
					break;
				case "MapBorderSkin":
					map.MapBorderSkin = ReadElement<MapBorderSkin>(reader, ReadMapBorderSkin);
					break;
				case "MapColorScale":
					map.MapColorScale = ReadElement<MapColorScale>(reader, ReadMapColorScale);
					break;
				case "MapDataRegions":
					// Each MapDataRegion child becomes a new item; its Name attribute, when
					// present, is copied onto the item by the setter lambda before its fields are
					// read.
					map.MapDataRegions.AddRange(ReadCollection(reader, "MapDataRegion", (item, name) => item.Name = name, ReadMapDataRegion));
					break;
				case "MapDistanceScale":
					map.MapDistanceScale = ReadElement<MapDistanceScale>(reader, ReadMapDistanceScale);
					break;
				case "MapLayers":
					// Layers cannot use ReadCollection because each layer element name maps to a
					// different model type; ReadMapLayers picks the type per element.
					map.MapLayers.AddRange(ReadMapLayers(reader));
					break;
				case "MapLegends":
					map.MapLegends.AddRange(ReadCollection(reader, "MapLegend", (item, name) => item.Name = name, ReadMapLegend));
					break;
				case "MapTitles":
					map.MapTitles.AddRange(ReadCollection(reader, "MapTitle", (item, name) => item.Name = name, ReadMapTitle));
					break;
				case "MapViewport":
					map.MapViewport = ReadElement<MapViewport>(reader, ReadMapViewport);
					break;
				case "MaximumSpatialElementCount":
					// The bounds 0 and int.MaxValue passed here put negative counts outside the
					// accepted range.
					map.MaximumSpatialElementCount = ReadInt(reader, 0, int.MaxValue);
					break;
				case "MaximumTotalPointCount":
					map.MaximumTotalPointCount = ReadInt(reader, 0, int.MaxValue);
					break;
				case "PageBreak":
					map.PageBreak = surr.ReadUsingSurrogate<PageBreak>("PageBreak", reader);
					break;
				case "ShadowIntensity":
					// Parsed with a Float result type, unlike the untyped string expressions used
					// for most other map properties.
					map.ShadowIntensity = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "TextAntiAliasingQuality":
					map.TextAntiAliasingQuality = ReadStringExpr(reader);
					break;
				case "TileLanguage":
					map.TileLanguage = ReadStringExpr(reader);
					break;
				case "PageName":
					map.PageName = ReadStringExpr(reader);
					break;
				case "AccessibleDescription":
					map.AccessibleDescription = ReadStringExpr(reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Child elements are written in a fixed order that differs from no order the reader needs,
		/// because reading dispatches by name and accepts any order.
		/// </summary>
		protected override void WriteElement(XmlWriter writer, Map map)
		{
			writer.WriteStartElement("Map");
			// The Name attribute must be written before any child element; XmlWriter does not
			// accept attributes after element content has started.
			writer.WriteAttributeString("Name", map.Name);
			WriteReportItemProperties(writer, map);
			// Write with a delegate names the element after the static type, so this produces a
			// MapViewport element, or nothing if the viewport is null.
			Write(writer, map.MapViewport, WriteMapViewport);
			// WriteCollection adds "s" to the item name, giving MapDataRegions, which matches the
			// case the reader switches on.
			WriteCollection(writer, "MapDataRegion", map.MapDataRegions, WriteMapDataRegion);
			WriteMapLayers(writer, map.MapLayers);
			WriteCollection(writer, "MapLegend", map.MapLegends, WriteMapLegend);
			WriteCollection(writer, "MapTitle", map.MapTitles, WriteMapTitle);
			Write(writer, map.MapDistanceScale, WriteMapDistanceScale);
			Write(writer, map.MapColorScale, WriteMapColorScale);
			// The value 20000 is never written; on reading such a file back the property keeps
			// whatever the Map object was created with.
			if (map.MaximumSpatialElementCount != 20000)
				writer.WriteElementString("MaximumSpatialElementCount", XmlConvert.ToString(map.MaximumSpatialElementCount));
			// Likewise 1000000 is omitted, and a reread leaves the constructor's value in place.
			if (map.MaximumTotalPointCount != 1000000)
				writer.WriteElementString("MaximumTotalPointCount", XmlConvert.ToString(map.MaximumTotalPointCount));
			// The default is passed as the string "25", so an expression whose text is "25" is
			// dropped while "=25" or "25.0" is still written.
			Write(writer, map, m => m.ShadowIntensity, 25.ToString(CultureInfo.InvariantCulture));
			// The enum name "High" is the default; the comparison ignores case, so "high" is also
			// dropped.
			Write(writer, map, m => m.TextAntiAliasingQuality, TextAntiAliasingQuality.High.ToString());
			Write(writer, map, m => m.ToolTip);
			Write(writer, map.MapBorderSkin, WriteMapBorderSkin);
			Write(writer, map.PageBreak);
			Write(writer, map, m => m.PageName);
			// Omitted when the text equals "All" ignoring case.
			Write(writer, map, m => m.AntiAliasing, AntiAliasing.All.ToString());
			// An empty TileLanguage is skipped here before the helper, which would also skip it.
			if (!string.IsNullOrEmpty(map.TileLanguage))
				Write(writer, map, m => m.TileLanguage);
			Write(writer, map.ActionInfo);
			Write(writer, map, m => m.DataElementName);
			Write(writer, map, m => m.Label);
			Write(writer, map, m => m.DocumentMapLabel);
			// DataElementOutput is a plain enum, not an expression, so the default check is done
			// here by value instead of through the Write helpers.
			if (map.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", map.DataElementOutput.ToString());
			// AccessibleDescription goes through WriteIf with IsNotEmpty as the condition, so the
			// element is emitted only when that test passes.
			WriteIf(writer, "AccessibleDescription", map.AccessibleDescription, IsNotEmpty);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reader for MapDistanceScale children; dockable and sub-item fields are handled first by
		/// the chained base readers.
		/// </summary>
		private bool ReadMapDistanceScale(ManagedXmlReader reader, MapDistanceScale mapDistanceScale)
		{
			if (ReadMapDockableSubItem(reader, mapDistanceScale))
				return true;
			switch (reader.LocalName)
			{
				case "ScaleColor":
					mapDistanceScale.ScaleColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ScaleBorderColor":
					mapDistanceScale.ScaleBorderColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapDistanceScale(XmlWriter writer, MapDistanceScale mapDistanceScale)
		{
			WriteMapDockableSubItem(writer, mapDistanceScale);
			// "White" and "DarkGray" are the omitted defaults; other color texts are written.
			Write(writer, mapDistanceScale, m => m.ScaleColor, "White");
			Write(writer, mapDistanceScale, m => m.ScaleBorderColor, "DarkGray");
		}

		/// <summary>
		/// Reader for MapLocation children; Left and Top are Float expressions, Unit is untyped.
		/// </summary>
		private bool ReadMapLocation(ManagedXmlReader reader, MapLocation mapLocation)
		{
			switch (reader.LocalName)
			{
				case "Left":
					mapLocation.Left = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "Top":
					mapLocation.Top = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "Unit":
					mapLocation.Unit = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapLocation(XmlWriter writer, MapLocation mapLocation)
		{
			// Left and Top default to "0", so a location with Left "0" and Top "5" writes only the
			// Top element plus Unit when it is not Percentage.
			Write(writer, mapLocation, m => m.Left, "0");
			Write(writer, mapLocation, m => m.Top, "0");
			// MapUnit.Percentage goes through the IConvertible overload and becomes the default
			// text "Percentage".
			Write(writer, mapLocation, m => m.Unit, MapUnit.Percentage);
		}

		/// <summary>
		/// Reader for MapSize children with the same shape as MapLocation.
		/// </summary>
		private bool ReadMapSize(ManagedXmlReader reader, MapSize mapSize)
		{
			switch (reader.LocalName)
			{
				case "Width":
					mapSize.Width = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "Height":
					mapSize.Height = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "Unit":
					mapSize.Unit = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapSize(XmlWriter writer, MapSize mapSize)
		{
			// Width and Height have no default here and are written whenever non-empty; the
			// viewport skips the whole MapSize instead when it is 100 by 100 percent.
			Write(writer, mapSize, m => m.Width);
			Write(writer, mapSize, m => m.Height);
			Write(writer, mapSize, m => m.Unit, "Percentage");
		}

		/// <summary>
		/// Reader for MapBorderSkin; Style is delegated to the registered Style surrogate.
		/// </summary>
		private bool ReadMapBorderSkin(ManagedXmlReader reader, MapBorderSkin mapBorderSkin)
		{
			switch (reader.LocalName)
			{
				case "MapBorderSkinType":
					mapBorderSkin.MapBorderSkinType = ReadStringExpr(reader);
					break;
				case "Style":
					mapBorderSkin.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapBorderSkin(XmlWriter writer, MapBorderSkin mapBorderSkin)
		{
			// No default is given, so a non-empty MapBorderSkinType is always written.
			Write(writer, mapBorderSkin, m => m.MapBorderSkinType);
			Write(writer, mapBorderSkin.Style);
		}

		/// <summary>
		/// Reader for MapViewport; margins, Style, MapSize, MapLocation and ZIndex come from
		/// ReadMapSubItem first.
		/// </summary>
		private bool ReadMapViewport(ManagedXmlReader reader, MapViewport mapViewportItem)
		{
			if (ReadMapSubItem(reader, mapViewportItem))
				return true;
			switch (reader.LocalName)
			{
				case "MapCoordinateSystem":
					// Coordinate system and projection are kept as untyped expressions and are not
					// checked against their enums while reading.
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
					// MapLimits has its own reader; ReadElement creates a fresh MapLimits for each
					// occurrence, so a later MapLimits element replaces an earlier one.
					mapViewportItem.MapLimits = ReadElement<MapLimits>(reader, ReadMapLimits);
					break;
				case "MaximumZoom":
					mapViewportItem.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MinimumZoom":
					mapViewportItem.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MapCustomView":
					// The three view element names all fill the single MapView property, so when a
					// file contains more than one, the last one read wins.
					mapViewportItem.MapView = ReadElement<MapCustomView>(reader, ReadMapCustomView);
					break;
				case "MapElementView":
					mapViewportItem.MapView = ReadElement<MapElementView>(reader, ReadMapElementView);
					break;
				case "MapDataBoundView":
					mapViewportItem.MapView = ReadElement<MapDataBoundView>(reader, ReadMapDataBoundView);
					break;
				case "ContentMargin":
					mapViewportItem.ContentMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapMeridians":
					// Meridians and parallels share the MapGridLines type and reader; only the
					// element name decides which property is filled.
					mapViewportItem.MapMeridians = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "MapParallels":
					mapViewportItem.MapParallels = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "GridUnderContent":
					mapViewportItem.GridUnderContent = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "SimplificationResolution":
					mapViewportItem.SimplificationResolution = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the fields common to viewport, titles, legends and scales; MapLocation and
		/// MapSize are left to each caller because their rules differ.
		/// </summary>
		private void WriteMapSubItem(XmlWriter writer, MapSubItem mapSubItem)
		{
			Write(writer, mapSubItem.Style);
			// Margins are omitted when their text is "0in" ignoring case; "0pt" or "0" would still
			// be written.
			Write(writer, mapSubItem, m => m.LeftMargin, "0in");
			Write(writer, mapSubItem, m => m.RightMargin, "0in");
			Write(writer, mapSubItem, m => m.TopMargin, "0in");
			Write(writer, mapSubItem, m => m.BottomMargin, "0in");
			Write(writer, mapSubItem, m => m.ZIndex, "0");
		}

		/// <summary>
		/// Viewport writer: common sub-item fields first, then location and size only when they
		/// differ from their defaults, then viewport-specific fields.
		/// </summary>
		private void WriteMapViewport(XmlWriter writer, MapViewport mapViewport)
		{
			WriteMapSubItem(writer, mapViewport);
			// MapLocation is written only if one of Left, Top or Unit differs from "0", "0" and
			// "Percentage". A null part makes ExprEqualTo return false, so such a location is
			// written, with the null part simply left out by WriteMapLocation.
			if (mapViewport.MapLocation != null && (!ExprEqualTo(mapViewport.MapLocation.Left, "0") || !ExprEqualTo(mapViewport.MapLocation.Top, "0") || !ExprEqualTo(mapViewport.MapLocation.Unit, MapUnit.Percentage.ToString())))
				Write(writer, mapViewport.MapLocation, WriteMapLocation);
			// MapSize is skipped only when it is exactly 100, 100 and "Percentage"; for example
			// Width "80" forces the whole MapSize element out.
			if (mapViewport.MapSize != null && (!ExprEqualTo(mapViewport.MapSize.Width, "100") || !ExprEqualTo(mapViewport.MapSize.Height, "100") || !ExprEqualTo(mapViewport.MapSize.Unit, "Percentage")))
				Write(writer, mapViewport.MapSize, WriteMapSize);
			// Enum defaults are converted to their names, so "Planar" and "Equirectangular" are
			// the omitted texts.
			Write(writer, mapViewport, m => m.MapCoordinateSystem, MapCoordinateSystem.Planar);
			Write(writer, mapViewport, m => m.MapProjection, MapProjection.Equirectangular);
			// NaN becomes the text "NaN" through the invariant culture, so an unset-looking center
			// written as "NaN" is dropped.
			Write(writer, mapViewport, m => m.ProjectionCenterX, double.NaN);
			Write(writer, mapViewport, m => m.ProjectionCenterY, double.NaN);
			// MapLimits is omitted entirely when all four limits are null, empty or "NaN".
			if (!MapLimitsAreDefault(mapViewport.MapLimits))
				Write(writer, mapViewport.MapLimits, WriteMapLimits);
			// The doubles format as "20000" and "20"; a text such as "20000.0" does not match and
			// is written.
			Write(writer, mapViewport, m => m.MaximumZoom, 20000d);
			Write(writer, mapViewport, m => m.MinimumZoom, 20d);
			Write(writer, mapViewport, m => m.ContentMargin, "10pt");
			Write(writer, mapViewport, m => m.GridUnderContent, false.ToString());
			Write(writer, mapViewport, m => m.SimplificationResolution, 0d);
			// At most one of these casts yields a non-null value, and Write skips nulls, so only
			// the view's actual kind is written, named after the cast type: MapCustomView,
			// MapElementView or MapDataBoundView.
			Write(writer, mapViewport.MapView as MapCustomView, WriteMapCustomView);
			Write(writer, mapViewport.MapView as MapElementView, WriteMapElementView);
			Write(writer, mapViewport.MapView as MapDataBoundView, WriteMapDataBoundView);
			// Explicit element names are needed here because naming by type would give
			// MapGridLines for both.
			Write(writer, "MapMeridians", mapViewport.MapMeridians, WriteMapGridLines);
			Write(writer, "MapParallels", mapViewport.MapParallels, WriteMapGridLines);
		}

		/// <summary>
		/// True when the limits object is null or each of its four limits is null, the empty
		/// expression or the text "NaN" ignoring case.
		/// </summary>
		private static bool MapLimitsAreDefault(MapLimits mapLimits)
		{
			if (mapLimits == null)
				return true;

			// Matches the text the NaN default would produce in the limit writer, so this check
			// and WriteMapLimits agree on what counts as default.
			string defaultLimit = double.NaN.ToString(CultureInfo.InvariantCulture);
			Func<ExpressionInfo, bool> checkIfDefault = limit =>
				limit == null || limit == ExpressionInfo.EmptyString || ExprEqualTo(limit, defaultLimit);

			return checkIfDefault(mapLimits.MinimumX) &&
				   checkIfDefault(mapLimits.MaximumX) &&
				   checkIfDefault(mapLimits.MinimumY) &&
				   checkIfDefault(mapLimits.MaximumY);
		}

		/// <summary>
		/// Shared reader for the Zoom field of every view kind; returns false for anything else so
		/// the specific view reader can try it.
		/// </summary>
		private bool ReadMapView(ManagedXmlReader reader, MapView mapView)
		{
			if (reader.LocalName == "Zoom")
				mapView.Zoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
			else
				return false;

			return true;
		}

		/// <summary>
		/// Custom view reader: Zoom from the shared view reader, then the two center coordinates.
		/// </summary>
		private bool ReadMapCustomView(ManagedXmlReader reader, MapCustomView mapCustomView)
		{
			if (ReadMapView(reader, mapCustomView))
				return true;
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

		/// <summary>
		/// Used by the element and data-bound views, where Zoom has no default and is written
		/// whenever non-empty.
		/// </summary>
		private void WriteMapView(XmlWriter writer, MapView mapView)
		{
			Write(writer, mapView, m => m.Zoom);
		}

		/// <summary>
		/// The custom view writes Zoom itself with default 100 instead of calling WriteMapView, and
		/// omits centers equal to "50".
		/// </summary>
		private void WriteMapCustomView(XmlWriter writer, MapCustomView mapCustomView)
		{
			Write(writer, mapCustomView, m => m.Zoom, 100d);
			Write(writer, mapCustomView, m => m.CenterX, 50d);
			Write(writer, mapCustomView, m => m.CenterY, 50d);
		}

		/// <summary>
		/// Element view reader; LayerName is raw text and binding pairs are a collection without
		/// names.
		/// </summary>
		private bool ReadMapElementView(ManagedXmlReader reader, MapElementView mapElementView)
		{
			if (ReadMapView(reader, mapElementView))
				return true;
			switch (reader.LocalName)
			{
				case "LayerName":
					mapElementView.LayerName = reader.ReadString();
					break;
				case "MapBindingFieldPairs":
					// A null name setter means the item elements' attributes are not read.
					mapElementView.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapElementView(XmlWriter writer, MapElementView mapElementView)
		{
			WriteMapView(writer, mapElementView);
			Write(writer, mapElementView, m => m.LayerName);
			// Written as MapBindingFieldPairs containing one MapBindingFieldPair per pair, or not
			// at all when the list is empty.
			WriteCollection(writer, "MapBindingFieldPair", mapElementView.MapBindingFieldPairs, WriteMapBindingFieldPair);
		}

		/// <summary>
		/// A data-bound view has no fields beyond Zoom, so its reader is the shared view reader
		/// alone.
		/// </summary>
		private bool ReadMapDataBoundView(ManagedXmlReader reader, MapDataBoundView mapDataBoundView)
		{
			return ReadMapView(reader, mapDataBoundView);
		}

		private void WriteMapDataBoundView(XmlWriter writer, MapDataBoundView mapDataBoundView)
		{
			WriteMapView(writer, mapDataBoundView);
		}

		/// <summary>
		/// Reader for a MapMeridians or MapParallels element; Interval is Float, the others
		/// untyped.
		/// </summary>
		private bool ReadMapGridLines(ManagedXmlReader reader, MapGridLines mapGridLines)
		{
			switch (reader.LocalName)
			{
				case "Style":
					mapGridLines.Style = ReadUsingSurrogate<Style>("Style", reader);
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
			// "False" is the omitted default for Hidden and ShowLabels, NaN for Interval and
			// "Near" for LabelPosition; Style comes last.
			Write(writer, mapGridLines, m => m.Hidden, false.ToString());
			Write(writer, mapGridLines, m => m.Interval, double.NaN);
			Write(writer, mapGridLines, m => m.ShowLabels, false.ToString());
			Write(writer, mapGridLines, m => m.LabelPosition, MapGridLines.LabelPositionType.Near);
			Write(writer, mapGridLines.Style);
		}

		/// <summary>
		/// Reader for the four viewport limits; each is a Float expression.
		/// </summary>
		private bool ReadMapLimits(ManagedXmlReader reader, MapLimits mapLimits)
		{
			switch (reader.LocalName)
			{
				case "MaximumX":
					mapLimits.MaximumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MaximumY":
					mapLimits.MaximumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MinimumX":
					mapLimits.MinimumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MinimumY":
					mapLimits.MinimumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapLimits(XmlWriter writer, MapLimits mapLimits)
		{
			// Each limit equal to "NaN" is dropped; the caller already skips the element when all
			// four are default.
			Write(writer, mapLimits, m => m.MinimumX, double.NaN);
			Write(writer, mapLimits, m => m.MinimumY, double.NaN);
			Write(writer, mapLimits, m => m.MaximumX, double.NaN);
			Write(writer, mapLimits, m => m.MaximumY, double.NaN);
		}

		/// <summary>
		/// Reader for the parts shared by titles, legends, the color scale and the distance scale;
		/// the sub-item fields are tried first.
		/// </summary>
		private bool ReadMapDockableSubItem(ManagedXmlReader reader, MapDockableSubItem mapDockableSubItem)
		{
			if (ReadMapSubItem(reader, mapDockableSubItem))
				return true;
			switch (reader.LocalName)
			{
				case "ActionInfo":
					mapDockableSubItem.ActionInfo = ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
					break;
				case "Hidden":
					mapDockableSubItem.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ToolTip":
					mapDockableSubItem.ToolTip = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DockOutsideViewport":
					mapDockableSubItem.DockOutsideViewport = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Position":
					mapDockableSubItem.Position = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Base reader for all map sub-items. It accepts MapSize and MapLocation as well, so docked
		/// items and the viewport both read them here.
		/// </summary>
		private bool ReadMapSubItem(ManagedXmlReader reader, MapSubItem mapSubItem)
		{
			switch (reader.LocalName)
			{
				case "Style":
					mapSubItem.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;
				case "LeftMargin":
					mapSubItem.LeftMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "RightMargin":
					mapSubItem.RightMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TopMargin":
					mapSubItem.TopMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "BottomMargin":
					mapSubItem.BottomMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapSize":
					mapSubItem.MapSize = ReadElement<MapSize>(reader, ReadMapSize);
					break;
				case "MapLocation":
					mapSubItem.MapLocation = ReadElement<MapLocation>(reader, ReadMapLocation);
					break;
				case "ZIndex":
					// ZIndex is the only sub-item field parsed with an Integer result type.
					mapSubItem.ZIndex = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reader for MapColorScale; dockable fields first, then the color-scale-specific ones.
		/// </summary>
		private bool ReadMapColorScale(ManagedXmlReader reader, MapColorScale mapColorScaleItem)
		{
			if (ReadMapDockableSubItem(reader, mapColorScaleItem))
				return true;
			switch (reader.LocalName)
			{
				case "MapColorScaleTitle":
					// The title has its own nested reader and replaces any title read earlier in
					// the same scale.
					mapColorScaleItem.MapColorScaleTitle = ReadElement<MapColorScaleTitle>(reader, ReadMapColorScaleTitle);
					break;
				case "TickMarkLength":
					mapColorScaleItem.TickMarkLength = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ColorBarBorderColor":
					mapColorScaleItem.ColorBarBorderColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelInterval":
					mapColorScaleItem.LabelInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "LabelFormat":
					mapColorScaleItem.LabelFormat = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPlacement":
					mapColorScaleItem.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelBehavior":
					mapColorScaleItem.LabelBehavior = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "HideEndLabels":
					mapColorScaleItem.HideEndLabels = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "RangeGapColor":
					mapColorScaleItem.RangeGapColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "NoDataText":
					mapColorScaleItem.NoDataText = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Unlike titles and legends, the color scale writes its own fields before the dockable and
		/// sub-item fields.
		/// </summary>
		private void WriteMapColorScale(XmlWriter writer, MapColorScale mapColorScale)
		{
			Write(writer, mapColorScale.MapColorScaleTitle, WriteMapColorScaleTitle);
			Write(writer, mapColorScale, m => m.TickMarkLength, "2.25pt");
			Write(writer, mapColorScale, m => m.ColorBarBorderColor, "Black");
			// The integer 1 becomes the default text "1".
			Write(writer, mapColorScale, m => m.LabelInterval, 1);
			// The default number format text; a LabelFormat with exactly this text is not written.
			Write(writer, mapColorScale, m => m.LabelFormat, "#,##0.##");
			Write(writer, mapColorScale, m => m.LabelPlacement, MapColorScale.MapLabelPlacement.Alternate);
			Write(writer, mapColorScale, m => m.LabelBehavior, MapColorScale.MapLabelBehavior.Auto);
			Write(writer, mapColorScale, m => m.HideEndLabels, "False");
			Write(writer, mapColorScale, m => m.RangeGapColor, "White");
			Write(writer, mapColorScale, m => m.NoDataText);
			WriteMapDockableSubItem(writer, mapColorScale);
		}

		/// <summary>
		/// Reader for the color scale title; Caption is untyped text and Style goes through its
		/// surrogate.
		/// </summary>
		private bool ReadMapColorScaleTitle(ManagedXmlReader reader, MapColorScaleTitle mapColorScaleTitle)
		{
			switch (reader.LocalName)
			{
				case "Caption":
					mapColorScaleTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Style":
					mapColorScaleTitle.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapColorScaleTitle(XmlWriter writer, MapColorScaleTitle mapColorScaleTitle)
		{
			// The true selects the force flag, so an unset Caption still produces an empty Caption
			// element.
			Write(writer, mapColorScaleTitle, m => m.Caption, true);
			Write(writer, mapColorScaleTitle.Style);
		}

		/// <summary>
		/// Reader for MapTitle; dockable fields first, then Text, Angle and TextShadowOffset.
		/// </summary>
		private bool ReadMapTitle(ManagedXmlReader reader, MapTitle mapTitle)
		{
			if (ReadMapDockableSubItem(reader, mapTitle))
				return true;
			switch (reader.LocalName)
			{
				case "Text":
					mapTitle.Text = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Angle":
					mapTitle.Angle = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "TextShadowOffset":
					mapTitle.TextShadowOffset = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapTitle(XmlWriter writer, MapTitle mapTitle)
		{
			// Called right after WriteCollection opens the MapTitle element, so the attribute
			// precedes every child as XmlWriter requires.
			writer.WriteAttributeString("Name", mapTitle.Name);
			WriteMapDockableSubItem(writer, mapTitle);
			Write(writer, mapTitle, m => m.Text);
			// 0d formats as "0", so an Angle text of "0" is dropped.
			Write(writer, mapTitle, m => m.Angle, 0d);
			Write(writer, mapTitle, m => m.TextShadowOffset, "0pt");
		}

		/// <summary>
		/// Reader for MapLegend; dockable fields first, then legend-specific ones including a
		/// nested title.
		/// </summary>
		private bool ReadMapLegend(ManagedXmlReader reader, MapLegend mapLegend)
		{
			if (ReadMapDockableSubItem(reader, mapLegend))
				return true;
			switch (reader.LocalName)
			{
				case "Layout":
					mapLegend.Layout = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapLegendTitle":
					mapLegend.MapLegendTitle = ReadElement<MapLegendTitle>(reader, ReadMapLegendTitle);
					break;
				case "AutoFitTextDisabled":
					mapLegend.AutoFitTextDisabled = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MinFontSize":
					mapLegend.MinFontSize = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "InterlacedRows":
					mapLegend.InterlacedRows = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "InterlacedRowsColor":
					mapLegend.InterlacedRowsColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EquallySpacedItems":
					mapLegend.EquallySpacedItems = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TextWrapThreshold":
					// TextWrapThreshold is read as an Integer expression; its written default is
					// 25.
					mapLegend.TextWrapThreshold = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writer for the dockable parts: ActionInfo, position, docking, visibility and tooltip,
		/// then the shared sub-item fields.
		/// </summary>
		private void WriteMapDockableSubItem(XmlWriter writer, MapDockableSubItem mapDockableSubItem)
		{
			Write(writer, mapDockableSubItem.ActionInfo);
			// "TopCenter" is the omitted position text.
			Write(writer, mapDockableSubItem, m => m.Position, MapDockableSubItem.MapPosition.TopCenter);
			Write(writer, mapDockableSubItem, m => m.DockOutsideViewport, false.ToString());
			Write(writer, mapDockableSubItem, m => m.Hidden, false.ToString());
			Write(writer, mapDockableSubItem, m => m.ToolTip);
			WriteMapSubItem(writer, mapDockableSubItem);
			// Here MapLocation and MapSize are written whenever present, with no whole-object
			// default check as in the viewport.
			Write(writer, mapDockableSubItem.MapLocation, WriteMapLocation);
			Write(writer, mapDockableSubItem.MapSize, WriteMapSize);
		}

		private void WriteMapLegend(XmlWriter writer, MapLegend mapLegend)
		{
			// As with titles, the name attribute must come before the dockable fields that follow.
			writer.WriteAttributeString("Name", mapLegend.Name);
			WriteMapDockableSubItem(writer, mapLegend);
			// "AutoTable" is the omitted layout; the legend title is written last.
			Write(writer, mapLegend, m => m.Layout, MapLegend.LegendLayout.AutoTable);
			Write(writer, mapLegend, m => m.AutoFitTextDisabled, false.ToString());
			Write(writer, mapLegend, m => m.MinFontSize, "7pt");
			Write(writer, mapLegend, m => m.InterlacedRows, false.ToString());
			Write(writer, mapLegend, m => m.InterlacedRowsColor, "LightGray");
			Write(writer, mapLegend, m => m.EquallySpacedItems, false.ToString());
			Write(writer, mapLegend, m => m.TextWrapThreshold, 25);
			Write(writer, mapLegend.MapLegendTitle, WriteMapLegendTitle);
		}

		/// <summary>
		/// Reader for the legend title; Style goes through its surrogate.
		/// </summary>
		private bool ReadMapLegendTitle(ManagedXmlReader reader, MapLegendTitle mapLegendTitle)
		{
			switch (reader.LocalName)
			{
				case "Caption":
					mapLegendTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TitleSeparator":
					mapLegendTitle.TitleSeparator = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TitleSeparatorColor":
					mapLegendTitle.TitleSeparatorColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Style":
					mapLegendTitle.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapLegendTitle(XmlWriter writer, MapLegendTitle mapLegendTitle)
		{
			Write(writer, mapLegendTitle, m => m.Caption);
			// "None" is the omitted separator and "Gray" the omitted separator color.
			Write(writer, mapLegendTitle, m => m.TitleSeparator, MapLegendTitle.LegendTitleSeparator.None);
			Write(writer, mapLegendTitle, m => m.TitleSeparatorColor, "Gray");
			Write(writer, mapLegendTitle.Style);
		}

		/// <summary>
		/// Base reader for every layer kind: transparency, visibility mode and zoom range.
		/// </summary>
		private bool ReadMapLayer(ManagedXmlReader reader, MapLayer mapLayer)
		{
			switch (reader.LocalName)
			{
				case "Transparency":
					mapLayer.Transparency = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "VisibilityMode":
					mapLayer.VisibilityMode = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MinimumZoom":
					mapLayer.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "MaximumZoom":
					mapLayer.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reader for the parts shared by polygon, point and line layers; the base layer fields are
		/// tried first.
		/// </summary>
		private bool ReadMapVectorLayer(ManagedXmlReader reader, MapVectorLayer mapVectorLayer)
		{
			if (ReadMapLayer(reader, mapVectorLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapDataRegionName":
					mapVectorLayer.MapDataRegionName = reader.ReadString();
					break;
				case "MapBindingFieldPairs":
					mapVectorLayer.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;
				case "MapFieldDefinitions":
					mapVectorLayer.MapFieldDefinitions.AddRange(ReadCollection(reader, "MapFieldDefinition", (field, s) => field.Name = s, ReadMapFieldDefinition));
					break;
				case "MapSpatialDataSet":
					mapVectorLayer.MapSpatialData = ReadElement<MapSpatialDataSet>(reader, ReadMapSpatialDataSet);
					// The three spatial-data element names all fill MapSpatialData, so the last
					// one in the file wins.
					break;
				case "MapSpatialDataRegion":
					mapVectorLayer.MapSpatialData = ReadElement<MapSpatialDataRegion>(reader, ReadMapSpatialDataRegion);
					break;
				case "MapShapefile":
					mapVectorLayer.MapSpatialData = ReadElement<MapShapefile>(reader, ReadMapShapefile);
					break;
				case "DataElementName":
					mapVectorLayer.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					// ReadEnum gets the current value, so that value is the one passed in when the
					// text is read.
					mapVectorLayer.DataElementOutput = reader.ReadEnum(mapVectorLayer.DataElementOutput);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reader for polygon layers, chaining through the vector-layer and base-layer readers
		/// before its own fields.
		/// </summary>
		private bool ReadMapPolygonLayer(ManagedXmlReader reader, MapPolygonLayer mapPolygonLayer)
		{
			if (ReadMapVectorLayer(reader, mapPolygonLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapPolygonTemplate":
					mapPolygonLayer.MapPolygonTemplate = ReadElement<MapPolygonTemplate>(reader, ReadPolygonTemplate);
					break;
				case "MapPolygonRules":
					mapPolygonLayer.MapPolygonRules = ReadElement<MapPolygonRules>(reader, ReadMapPolygonRules);
					break;
				case "MapMarkerTemplate":
					// The center-point template element is named MapMarkerTemplate after its type,
					// which is why the writer's type-named output reads back into
					// MapCenterPointTemplate.
					mapPolygonLayer.MapCenterPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				case "MapCenterPointRules":
					mapPolygonLayer.MapCenterPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
					break;
				case "MapPolygons":
					mapPolygonLayer.MapPolygons.AddRange(ReadCollection<MapPolygon>(reader, "MapPolygon", null, ReadMapPolygon));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the children of a MapLayers element. Each child element is mapped by name to one
		/// of four layer types, read with that type's reader, and given the Name attribute read
		/// before dispatch.
		/// </summary>
		private IEnumerable<MapLayer> ReadMapLayers(ManagedXmlReader reader)
		{
			var mapLayerCollectionElement = reader.LocalName;
			var mapLayers = new List<MapLayer>();
			// A self-closing MapLayers element has no end tag to wait for, so it yields an empty
			// list at once.
			if (reader.IsEmptyElement)
				return mapLayers;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						MapLayer mapLayer = null;
						string layerName = null;
						// The name is captured before ReadElement moves the reader into the
						// element's children.
						if (reader.AttributeCount > 0)
						{
							layerName = reader.GetAttribute("Name");
							// Returns the reader to the element node after attribute access so the
							// name switch and ReadElement see the element.
							reader.MoveToElement();
						}
						switch (reader.Name)
						{
							case "MapPolygonLayer":
								mapLayer = ReadElement<MapPolygonLayer>(reader, ReadMapPolygonLayer);
								break;
							case "MapPointLayer":
								mapLayer = ReadElement<MapPointLayer>(reader, ReadMapPointLayer);
								break;
							case "MapLineLayer":
								mapLayer = ReadElement<MapLineLayer>(reader, ReadMapLineLayer);
								break;
							case "MapTileLayer":
								mapLayer = ReadElement<MapTileLayer>(reader, ReadMapTileLayer);
								break;
						}
						// Elements with other names produce no layer and are not added.
						if (mapLayer != null)
						{
							// Assigned after reading, so the attribute value is what the layer
							// ends up with; a missing attribute gives a null name.
							mapLayer.Name = layerName;
							mapLayers.Add(mapLayer);
						}
						break;
					// Reaching the end tag of the collection element itself ends the list, leaving
					// the reader on that end tag for the caller.
					case XmlNodeType.EndElement when reader.LocalName == mapLayerCollectionElement:
						return mapLayers;
				}
			}
			return mapLayers;
		}

		/// <summary>
		/// Writes MapLayers only when there is at least one layer; each layer is written under its
		/// concrete type name.
		/// </summary>
		private void WriteMapLayers(XmlWriter writer, IEnumerable<MapLayer> mapLayers)
		{
			if (mapLayers == null)
				return;
			// Materialised once so the emptiness check and the loop do not enumerate the source
			// twice.
			var layerArray = mapLayers as MapLayer[] ?? mapLayers.ToArray();
			if (!layerArray.Any())
				return;
			writer.WriteStartElement("MapLayers");
			foreach (var mapLayer in layerArray)
			{
				// For each layer only the cast that matches its type gives a non-null value; a
				// layer of none of these four types writes nothing.
				Write(writer, mapLayer as MapPolygonLayer, WriteMapPolygonLayer);
				Write(writer, mapLayer as MapPointLayer, WriteMapPointLayer);
				Write(writer, mapLayer as MapLineLayer, WriteMapLineLayer);
				Write(writer, mapLayer as MapTileLayer, WriteMapTileLayer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Base layer writer; the defaults are the texts "Visible", "50", "200" and "0".
		/// </summary>
		private void WriteMapLayer(XmlWriter writer, MapLayer mapLayer)
		{
			Write(writer, mapLayer, m => m.VisibilityMode, "Visible");
			Write(writer, mapLayer, m => m.MinimumZoom, "50");
			Write(writer, mapLayer, m => m.MaximumZoom, "200");
			Write(writer, mapLayer, m => m.Transparency, "0");
		}

		/// <summary>
		/// Writer for the shared vector-layer fields; at most one of the three spatial-data casts
		/// succeeds and names its element after its type.
		/// </summary>
		private void WriteMapVectorLayer(XmlWriter writer, MapVectorLayer mapVectorLayer)
		{
			WriteMapLayer(writer, mapVectorLayer);
			Write(writer, mapVectorLayer, m => m.MapDataRegionName);
			Write(writer, mapVectorLayer, m => m.DataElementName);
			WriteCollection(writer, "MapBindingFieldPair", mapVectorLayer.MapBindingFieldPairs, WriteMapBindingFieldPair);
			WriteCollection(writer, "MapFieldDefinition", mapVectorLayer.MapFieldDefinitions, WriteMapFieldDefinition);
			Write(writer, mapVectorLayer.MapSpatialData as MapSpatialDataSet, WriteMapSpatialDataSet);
			Write(writer, mapVectorLayer.MapSpatialData as MapSpatialDataRegion, WriteMapSpatialDataRegion);
			Write(writer, mapVectorLayer.MapSpatialData as MapShapefile, WriteMapShapefile);

			if (mapVectorLayer.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", mapVectorLayer.DataElementOutput.ToString());
		}

		/// <summary>
		/// The Name attribute goes first; the polygon-specific parts then precede the shared
		/// vector-layer fields.
		/// </summary>
		private void WriteMapPolygonLayer(XmlWriter writer, MapPolygonLayer mapPolygonLayer)
		{
			writer.WriteAttributeString("Name", mapPolygonLayer.Name);
			Write(writer, mapPolygonLayer.MapPolygonTemplate, WriteMapPolygonTemplate);
			// Polygon rules go through their own writer, which also skips a null value and emits a
			// MapPolygonRules wrapper.
			WriteMapPolygonRules(mapPolygonLayer.MapPolygonRules, writer);
			Write(writer, mapPolygonLayer.MapCenterPointTemplate, WriteMapMarkerTemplate);
			// The explicit name is needed because the rules object's type is MapPointRules.
			Write(writer, "MapCenterPointRules", mapPolygonLayer.MapCenterPointRules, WriteMapPointRules);
			WriteCollection(writer, "MapPolygon", mapPolygonLayer.MapPolygons, WriteMapPolygon);
			WriteMapVectorLayer(writer, mapPolygonLayer);
		}

		/// <summary>
		/// Reader for point layers, chaining through the vector-layer readers first.
		/// </summary>
		private bool ReadMapPointLayer(ManagedXmlReader reader, MapPointLayer mapPointLayer)
		{
			if (ReadMapVectorLayer(reader, mapPointLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapMarkerTemplate":
					// The element name is MapMarkerTemplate while the property is
					// MapPointTemplate, matching the type-named output of the writer.
					mapPointLayer.MapPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				case "MapPointRules":
					mapPointLayer.MapPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
					break;
				case "MapPoints":
					mapPointLayer.MapPoints.AddRange(ReadCollection<MapPoint>(reader, "MapPoint", null, ReadMapPoint));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Name attribute first, then template, rules and points, then the shared vector-layer
		/// fields.
		/// </summary>
		private void WriteMapPointLayer(XmlWriter writer, MapPointLayer mapPointLayer)
		{
			writer.WriteAttributeString("Name", mapPointLayer.Name);
			Write(writer, mapPointLayer.MapPointTemplate, WriteMapMarkerTemplate);
			Write(writer, "MapPointRules", mapPointLayer.MapPointRules, WriteMapPointRules);
			WriteCollection(writer, "MapPoint", mapPointLayer.MapPoints, WriteMapPoints);
			WriteMapVectorLayer(writer, mapPointLayer);
		}

		/// <summary>
		/// Reader for line layers, chaining through the vector-layer readers first.
		/// </summary>
		private bool ReadMapLineLayer(ManagedXmlReader reader, MapLineLayer mapLineLayer)
		{
			if (ReadMapVectorLayer(reader, mapLineLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapLineTemplate":
					mapLineLayer.MapLineTemplate = ReadElement<MapLineTemplate>(reader, ReadMapLineTemplate);
					break;
				case "MapLineRules":
					mapLineLayer.MapLineRules = ReadElement<MapLineRules>(reader, ReadMapLineRules);
					break;
				case "MapLines":
					mapLineLayer.MapLines.AddRange(ReadCollection<MapLine>(reader, "MapLine", null, ReadMapLine));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Same order as the other vector layers: name, template, rules, items, then shared fields.
		/// </summary>
		private void WriteMapLineLayer(XmlWriter writer, MapLineLayer mapLineLayer)
		{
			writer.WriteAttributeString("Name", mapLineLayer.Name);
			Write(writer, mapLineLayer.MapLineTemplate, WriteMapLineTemplate);
			Write(writer, "MapLineRules", mapLineLayer.MapLineRules, WriteMapLineRules);
			WriteCollection(writer, "MapLine", mapLineLayer.MapLines, WriteMapLine);
			WriteMapVectorLayer(writer, mapLineLayer);
		}

		/// <summary>
		/// Tile layers chain only through the base layer reader, since they carry no vector data.
		/// </summary>
		private bool ReadMapTileLayer(ManagedXmlReader reader, MapTileLayer mapTileLayer)
		{
			if (ReadMapLayer(reader, mapTileLayer))
				return true;
			switch (reader.LocalName)
			{
				case "Provider":
					// Provider and TileStyle are read as raw text, not parsed as expressions.
					mapTileLayer.Provider = reader.ReadString();
					break;
				case "TileStyle":
					mapTileLayer.TileStyle = reader.ReadString();
					break;
				case "MapTiles":
					// Each MapTile element's Name attribute is copied onto the tile before its
					// children are read.
					mapTileLayer.MapTiles.AddRange(ReadCollection(reader, "MapTile", (tile, s) => tile.Name = s, ReadMapTile));
					break;
				case "UseSecureConnection":
					mapTileLayer.UseSecureConnection = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Tile layers write base layer fields directly after the name attribute, unlike vector
		/// layers, which write them last.
		/// </summary>
		private void WriteMapTileLayer(XmlWriter writer, MapTileLayer mapTileLayer)
		{
			writer.WriteAttributeString("Name", mapTileLayer.Name);
			WriteMapLayer(writer, mapTileLayer);
			// "Road" is the omitted tile style.
			Write(writer, mapTileLayer, m => m.TileStyle, "Road");
			WriteCollection(writer, "MapTile", mapTileLayer.MapTiles, WriteMapTile);
			Write(writer, mapTileLayer, m => m.UseSecureConnection, "False");
			// The provider is compared with a literal default provider converted to an expression,
			// and only a different provider is written, through WriteDDElementString with this
			// surrogate's Manager.
			if (mapTileLayer.Provider != (ExpressionInfo)"Bing")
				XmlWriterExtension.WriteDDElementString(writer, "Provider", mapTileLayer.Provider, Manager);
		}

		/// <summary>
		/// Reader for one tile; a Name child element replaces the name taken from the attribute
		/// because it is read afterwards.
		/// </summary>
		private bool ReadMapTile(ManagedXmlReader reader, MapTile mapTile)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapTile.Name = reader.ReadString();
					break;
				case "MIMEType":
					mapTile.MIMEType = reader.ReadString();
					break;
				case "TileData":
					mapTile.TileData = reader.ReadString();
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Tiles write Name as a child element, so on reading back the name arrives through the
		/// Name case above.
		/// </summary>
		private void WriteMapTile(XmlWriter writer, MapTile mapTile)
		{
			Write(writer, mapTile, m => m.Name);
			Write(writer, mapTile, m => m.MIMEType);
			Write(writer, mapTile, m => m.TileData);
		}

		/// <summary>
		/// Reader for one map point; vector data and fields come from the spatial-element reader
		/// first.
		/// </summary>
		private bool ReadMapPoint(ManagedXmlReader reader, MapPoint mapPoint)
		{
			if (ReadMapSpatialElement(reader, mapPoint))
				return true;
			switch (reader.LocalName)
			{
				case "UseCustomPointTemplate":
					mapPoint.UseCustomPointTemplate = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapMarkerTemplate":
					mapPoint.MapPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Spatial-element parts first, then the flag and an optional point template.
		/// </summary>
		private void WriteMapPoints(XmlWriter writer, MapPoint mapPoint)
		{
			WriteMapSpatialElement(writer, mapPoint);
			// The false selects the force flag, not a default value, so a "False" flag is still
			// written here when set.
			Write(writer, mapPoint, m => m.UseCustomPointTemplate, false);
			Write(writer, mapPoint.MapPointTemplate, WriteMapMarkerTemplate);
		}

		/// <summary>
		/// Reader for a line template; shared template fields first.
		/// </summary>
		private bool ReadMapLineTemplate(ManagedXmlReader reader, MapLineTemplate mapLineTemplate)
		{
			if (ReadMapSpatialElementTemplate(reader, mapLineTemplate))
				return true;
			switch (reader.LocalName)
			{
				case "Width":
					mapLineTemplate.Width = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPlacement":
					mapLineTemplate.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapLineTemplate(XmlWriter writer, MapLineTemplate mapLineTemplate)
		{
			WriteMapSpatialElementTemplate(writer, mapLineTemplate);
			// "3.75pt" is the omitted width and "Above" the omitted label placement.
			Write(writer, mapLineTemplate, m => m.Width, "3.75pt");
			Write(writer, mapLineTemplate, m => m.LabelPlacement, MapLineTemplate.LineLabelPlacement.Above);
		}

		/// <summary>
		/// Marker templates read in three layers: spatial-element template fields, point template
		/// fields, then MapMarker.
		/// </summary>
		private bool ReadMapMarkerTemplate(ManagedXmlReader reader, MapMarkerTemplate mapMarkerTemplate)
		{
			if (ReadMapPointTemplate(reader, mapMarkerTemplate))
				return true;
			if (reader.LocalName == "MapMarker")
				mapMarkerTemplate.MapMarker = ReadElement<MapMarker>(reader, ReadMapMarker);
			else
				return false;
			return true;
		}

		/// <summary>
		/// Point template reader; shared template fields first, then Size and LabelPlacement.
		/// </summary>
		private bool ReadMapPointTemplate(ManagedXmlReader reader, MapPointTemplate mapPointTemplate)
		{
			if (ReadMapSpatialElementTemplate(reader, mapPointTemplate))
				return true;
			switch (reader.LocalName)
			{
				case "Size":
					mapPointTemplate.Size = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPlacement":
					mapPointTemplate.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapPointTemplate(XmlWriter writer, MapPointTemplate mapPointTemplate)
		{
			WriteMapSpatialElementTemplate(writer, mapPointTemplate);
			// "5.25pt" is the omitted size and "Bottom" the omitted label placement.
			Write(writer, mapPointTemplate, m => m.Size, "5.25pt");
			Write(writer, mapPointTemplate, m => m.LabelPlacement, MapPointTemplate.MapPointLabelPlacement.Bottom);
		}

		/// <summary>
		/// Writes the point template parts and then the marker, which is named MapMarker after its
		/// type.
		/// </summary>
		private void WriteMapMarkerTemplate(XmlWriter writer, MapMarkerTemplate mapMarkerTemplate)
		{
			WriteMapPointTemplate(writer, mapMarkerTemplate);
			Write(writer, mapMarkerTemplate.MapMarker, WriteMapMarker);
		}

		/// <summary>
		/// Reader for one binding pair; both halves are untyped expressions.
		/// </summary>
		private bool ReadMapBindingFieldPair(ManagedXmlReader reader, MapBindingFieldPair mapBindingFieldPair)
		{
			switch (reader.LocalName)
			{
				case "FieldName":
					mapBindingFieldPair.FieldName = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "BindingExpression":
					mapBindingFieldPair.BindingExpression = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapBindingFieldPair(XmlWriter writer, MapBindingFieldPair mapBindingFieldPair)
		{
			Write(writer, mapBindingFieldPair, m => m.FieldName);
			// BindingExpression is forced, so an unset binding still gives an empty element.
			Write(writer, mapBindingFieldPair, m => m.BindingExpression, true);
		}

		/// <summary>
		/// Reader for a field definition; a Name child overrides the name taken from the attribute.
		/// </summary>
		private bool ReadMapFieldDefinition(ManagedXmlReader reader, MapFieldDefinition mapFieldDefinition)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapFieldDefinition.Name = reader.ReadString();
					break;
				case "DataType":
					mapFieldDefinition.DataType = reader.ReadEnum(mapFieldDefinition.DataType);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapFieldDefinition(XmlWriter writer, MapFieldDefinition mapFieldDefinition)
		{
			Write(writer, mapFieldDefinition, m => m.Name);
			// DataType is always written, even when it holds its default value.
			writer.WriteElementString("DataType", mapFieldDefinition.DataType.ToString());
		}

		/// <summary>
		/// Reader for point rules; the three color rule element names share one MapColorRule
		/// property, so the last one read wins.
		/// </summary>
		private bool ReadMapPointRules(ManagedXmlReader reader, MapPointRules mapPointRules)
		{
			switch (reader.LocalName)
			{
				case "MapColorRangeRule":
					mapPointRules.MapColorRule = ReadElement<MapColorRangeRule>(reader, ReadMapColorRangeRule);
					break;
				case "MapColorPaletteRule":
					mapPointRules.MapColorRule = ReadElement<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
					break;
				case "MapCustomColorRule":
					mapPointRules.MapColorRule = ReadElement<MapCustomColorRule>(reader, ReadMapCustomColorRule);
					break;
				case "MapMarkerRule":
					mapPointRules.MapMarkerRule = ReadElement<MapMarkerRule>(reader, ReadMapMarkerRule);
					break;
				case "MapSizeRule":
					mapPointRules.MapSizeRule = ReadElement<MapSizeRule>(reader, ReadMapSizeRule);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Only one color rule cast can succeed; marker and size rules are written independently
		/// after it.
		/// </summary>
		private void WriteMapPointRules(XmlWriter writer, MapPointRules mapPointRules)
		{
			Write(writer, mapPointRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
			Write(writer, mapPointRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
			Write(writer, mapPointRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
			Write(writer, mapPointRules.MapMarkerRule, WriteMapMarkerRule);
			Write(writer, mapPointRules.MapSizeRule, WriteMapSizeRule);
		}

		/// <summary>
		/// Base reader for every appearance rule: value, distribution, buckets, legend link and
		/// data element settings.
		/// </summary>
		private bool ReadMapAppearanceRule(ManagedXmlReader reader, MapAppearanceRule mapAppearanceRule)
		{
			switch (reader.LocalName)
			{
				case "BucketCount":
					mapAppearanceRule.BucketCount = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "DataValue":
					mapAppearanceRule.DataValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DistributionType":
					mapAppearanceRule.DistributionType = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "StartValue":
					mapAppearanceRule.StartValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndValue":
					mapAppearanceRule.EndValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapBuckets":
					// Buckets are an unnamed collection read with ReadMapBucket.
					mapAppearanceRule.MapBuckets.AddRange(ReadCollection<MapBucket>(reader, "MapBucket", null, ReadMapBucket));
					break;
				case "LegendName":
					mapAppearanceRule.LegendName = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LegendText":
					mapAppearanceRule.LegendText = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementName":
					mapAppearanceRule.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					mapAppearanceRule.DataElementOutput = reader.ReadEnum(mapAppearanceRule.DataElementOutput);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Marker rule reader; appearance fields first, then the marker list.
		/// </summary>
		private bool ReadMapMarkerRule(ManagedXmlReader reader, MapMarkerRule markerRule)
		{
			if (ReadMapAppearanceRule(reader, markerRule))
				return true;
			if (reader.LocalName == "MapMarkers")
				markerRule.MapMarkers.AddRange(ReadCollection<MapMarker>(reader, "MapMarker", null, ReadMapMarker));
			else
				return false;
			return true;
		}

		private void WriteMapMarkerRule(XmlWriter writer, MapMarkerRule markerRule)
		{
			WriteMapAppearanceRule(writer, markerRule);
			WriteCollection(writer, "MapMarker", markerRule.MapMarkers, WriteMapMarker);
		}

		/// <summary>
		/// Reader for one bucket's start and end values.
		/// </summary>
		private bool ReadMapBucket(ManagedXmlReader reader, MapBucket mapBucket)
		{
			switch (reader.LocalName)
			{
				case "StartValue":
					mapBucket.StartValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndValue":
					mapBucket.EndValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapBucket(XmlWriter writer, MapBucket mapBucket)
		{
			Write(writer, mapBucket, m => m.StartValue);
			Write(writer, mapBucket, m => m.EndValue);
		}

		/// <summary>
		/// Reader for one marker; the image has its own nested reader.
		/// </summary>
		private bool ReadMapMarker(ManagedXmlReader reader, MapMarker mapMarker)
		{
			switch (reader.LocalName)
			{
				case "MapMarkerStyle":
					mapMarker.MapMarkerStyle = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapMarkerImage":
					mapMarker.MapMarkerImage = ReadElement<MapMarkerImage>(reader, ReadMapMarkerImage);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapMarker(XmlWriter writer, MapMarker mapMarker)
		{
			// "None" is the omitted marker style.
			Write(writer, mapMarker, m => m.MapMarkerStyle, MapMarker.MarkerStyle.None);
			Write(writer, mapMarker.MapMarkerImage, WriteMapMarkerImage);
		}

		/// <summary>
		/// Reader for a marker image; all parts are untyped expressions.
		/// </summary>
		private bool ReadMapMarkerImage(ManagedXmlReader reader, MapMarkerImage mapMarkerImage)
		{
			switch (reader.LocalName)
			{
				case "Source":
					mapMarkerImage.Source = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Value":
					mapMarkerImage.Value = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MIMEType":
					mapMarkerImage.MIMEType = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TransparentColor":
					mapMarkerImage.TransparentColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ResizeMode":
					mapMarkerImage.ResizeMode = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapMarkerImage(XmlWriter writer, MapMarkerImage mapMarkerImage)
		{
			// Defaults: "Embedded" source, "White" transparent color and "AutoFit" resize mode;
			// Value and MIMEType have none.
			Write(writer, mapMarkerImage, m => m.Source, ImageSource.Embedded);
			Write(writer, mapMarkerImage, m => m.Value);
			Write(writer, mapMarkerImage, m => m.MIMEType);
			Write(writer, mapMarkerImage, m => m.TransparentColor, "White");
			Write(writer, mapMarkerImage, m => m.ResizeMode, ResizeModes.AutoFit);
		}

		/// <summary>
		/// Size rule reader; appearance fields first, then the start and end sizes.
		/// </summary>
		private bool ReadMapSizeRule(ManagedXmlReader reader, MapSizeRule mapSizeRule)
		{
			if (ReadMapAppearanceRule(reader, mapSizeRule))
				return true;
			switch (reader.LocalName)
			{
				case "StartSize":
					mapSizeRule.StartSize = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndSize":
					mapSizeRule.EndSize = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Sizes are written before the appearance fields.
		/// </summary>
		private void WriteMapSizeRule(XmlWriter writer, MapSizeRule mapSizeRule)
		{
			Write(writer, mapSizeRule, m => m.StartSize);
			Write(writer, mapSizeRule, m => m.EndSize);
			WriteMapAppearanceRule(writer, mapSizeRule);
		}

		/// <summary>
		/// Reader for line rules: one color rule (the last one read wins) plus an optional size
		/// rule.
		/// </summary>
		private bool ReadMapLineRules(ManagedXmlReader reader, MapLineRules mapLineRules)
		{
			switch (reader.LocalName)
			{
				case "MapColorRangeRule":
					mapLineRules.MapColorRule = ReadElement<MapColorRangeRule>(reader, ReadMapColorRangeRule);
					break;
				case "MapColorPaletteRule":
					mapLineRules.MapColorRule = ReadElement<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
					break;
				case "MapCustomColorRule":
					mapLineRules.MapColorRule = ReadElement<MapCustomColorRule>(reader, ReadMapCustomColorRule);
					break;
				case "MapSizeRule":
					mapLineRules.MapSizeRule = ReadElement<MapSizeRule>(reader, ReadMapSizeRule);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Same cast-and-skip pattern as point rules, without a marker rule.
		/// </summary>
		private void WriteMapLineRules(XmlWriter writer, MapLineRules mapLineRules)
		{
			Write(writer, mapLineRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
			Write(writer, mapLineRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
			Write(writer, mapLineRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
			Write(writer, mapLineRules.MapSizeRule, WriteMapSizeRule);
		}

		/// <summary>
		/// Reader for spatial data taken from a dataset; the field names list is read by
		/// ReadMapFieldNames.
		/// </summary>
		private bool ReadMapSpatialDataSet(ManagedXmlReader reader, MapSpatialDataSet mapSpatialDataSet)
		{
			switch (reader.LocalName)
			{
				case "DataSetName":
					mapSpatialDataSet.DataSetName = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "SpatialField":
					mapSpatialDataSet.SpatialField = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapFieldNames":
					mapSpatialDataSet.MapFieldNames.AddRange(ReadMapFieldNames(reader));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// A spatial data region carries only its VectorData text.
		/// </summary>
		private bool ReadMapSpatialDataRegion(ManagedXmlReader reader, MapSpatialDataRegion mapSpatialDataRegion)
		{
			if (reader.LocalName == "VectorData")
				mapSpatialDataRegion.VectorData = reader.ReadString();
			else
				return false;

			return true;
		}

		private void WriteMapSpatialDataRegion(XmlWriter writer, MapSpatialDataRegion mapSpatialDataSet)
		{
			Write(writer, mapSpatialDataSet, m => m.VectorData);
		}

		/// <summary>
		/// Reader for shapefile spatial data; Source is raw text.
		/// </summary>
		private bool ReadMapShapefile(ManagedXmlReader reader, MapShapefile mapShapefile)
		{
			switch (reader.LocalName)
			{
				case "Source":
					mapShapefile.Source = reader.ReadString();
					break;
				case "MapFieldNames":
					mapShapefile.MapFieldNames.AddRange(ReadMapFieldNames(reader));
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapShapefile(XmlWriter writer, MapShapefile mapShapefile)
		{
			Write(writer, mapShapefile, m => m.Source);
			// An empty or null field name list writes no MapFieldNames element.
			if (mapShapefile.MapFieldNames != null && mapShapefile.MapFieldNames.Any())
				WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapShapefile.MapFieldNames);
		}

		/// <summary>
		/// Collects the text of each child element of the current element as an expression,
		/// whatever the child's name.
		/// </summary>
		private IEnumerable<ExpressionInfo> ReadMapFieldNames(ManagedXmlReader reader)
		{
			var element = reader.LocalName;
			var list = new List<ExpressionInfo>();
			// Self-closing element: no children and no end tag, so an empty list is returned at
			// once.
			if (reader.IsEmptyElement)
				return list;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						list.Add(ExpressionInfo.Parse(reader.ReadString()));
						break;
					// Stops at the end tag of the element it started on, leaving the reader there.
					case XmlNodeType.EndElement when reader.LocalName == element:
						return list;
				}
			}
			return list;
		}

		private void WriteMapSpatialDataSet(XmlWriter writer, MapSpatialDataSet mapSpatialDataSet)
		{
			Write(writer, mapSpatialDataSet, m => m.DataSetName);
			Write(writer, mapSpatialDataSet, m => m.SpatialField);
			// Same empty-list rule as the shapefile writer.
			if (mapSpatialDataSet.MapFieldNames != null && mapSpatialDataSet.MapFieldNames.Any())
				WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapSpatialDataSet.MapFieldNames);
		}

		/// <summary>
		/// Polygon template reader; shared template fields first, then scale, center offsets and
		/// label settings.
		/// </summary>
		private bool ReadPolygonTemplate(ManagedXmlReader reader, MapPolygonTemplate mapPolygonTemplate)
		{
			if (ReadMapSpatialElementTemplate(reader, mapPolygonTemplate))
				return true;
			switch (reader.LocalName)
			{
				case "ScaleFactor":
					mapPolygonTemplate.ScaleFactor = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "CenterPointOffsetX":
					mapPolygonTemplate.CenterPointOffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "CenterPointOffsetY":
					mapPolygonTemplate.CenterPointOffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "ShowLabel":
					mapPolygonTemplate.ShowLabel = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPlacement":
					mapPolygonTemplate.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Shared template reader used by point, line and polygon templates.
		/// </summary>
		private bool ReadMapSpatialElementTemplate(ManagedXmlReader reader, MapSpatialElementTemplate mapSpatialElementTemplate)
		{
			switch (reader.LocalName)
			{
				case "Style":
					mapSpatialElementTemplate.Style = ReadUsingSurrogate<Style>("Style", reader);
					break;
				case "ActionInfo":
					mapSpatialElementTemplate.ActionInfo = ReadUsingSurrogate<ActionInfo>("ActionInfo", reader);
					break;
				case "Label":
					mapSpatialElementTemplate.Label = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ToolTip":
					mapSpatialElementTemplate.ToolTip = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "OffsetX":
					mapSpatialElementTemplate.OffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "OffsetY":
					mapSpatialElementTemplate.OffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
					break;
				case "Hidden":
					mapSpatialElementTemplate.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementName":
					mapSpatialElementTemplate.DataElementName = reader.ReadString();
					break;
				case "DataElementLabel":
					mapSpatialElementTemplate.DataElementLabel = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementOutput":
					mapSpatialElementTemplate.DataElementOutput = reader.ReadEnum(mapSpatialElementTemplate.DataElementOutput);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writer for the shared template parts; DataElementLabel is written after
		/// DataElementOutput.
		/// </summary>
		private void WriteMapSpatialElementTemplate(XmlWriter writer, MapSpatialElementTemplate mapSpatialElementTemplate)
		{
			Write(writer, mapSpatialElementTemplate.Style);
			Write(writer, mapSpatialElementTemplate.ActionInfo);
			Write(writer, mapSpatialElementTemplate, m => m.Hidden, false.ToString());
			Write(writer, mapSpatialElementTemplate, m => m.OffsetX, 0d);
			Write(writer, mapSpatialElementTemplate, m => m.OffsetY, 0d);
			Write(writer, mapSpatialElementTemplate, m => m.Label);
			Write(writer, mapSpatialElementTemplate, m => m.ToolTip);
			Write(writer, mapSpatialElementTemplate, m => m.DataElementName);

			// DataElementOutput is an enum, so it is only written when it differs from Output.
			if (mapSpatialElementTemplate.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", mapSpatialElementTemplate.DataElementOutput.ToString());
			Write(writer, mapSpatialElementTemplate, m => m.DataElementLabel);
		}

		/// <summary>
		/// Polygon template writes its own fields before the shared ones; defaults are scale "1",
		/// offsets "0", "Auto" and "MiddleCenter".
		/// </summary>
		private void WriteMapPolygonTemplate(XmlWriter writer, MapPolygonTemplate mapPolygonTemplate)
		{
			Write(writer, mapPolygonTemplate, m => m.ScaleFactor, 1d);
			Write(writer, mapPolygonTemplate, m => m.CenterPointOffsetX, 0d);
			Write(writer, mapPolygonTemplate, m => m.CenterPointOffsetY, 0d);
			Write(writer, mapPolygonTemplate, m => m.ShowLabel, MapPolygonTemplate.PolygonShowLabel.Auto);
			Write(writer, mapPolygonTemplate, m => m.LabelPlacement, MapPolygonTemplate.PolygonLabelPlacement.MiddleCenter);
			WriteMapSpatialElementTemplate(writer, mapPolygonTemplate);
		}

		/// <summary>
		/// Polygon rules support only the three color rule kinds; the last one read wins.
		/// </summary>
		private bool ReadMapPolygonRules(ManagedXmlReader reader, MapPolygonRules mapPolygonRules)
		{
			switch (reader.LocalName)
			{
				case "MapColorRangeRule":
					mapPolygonRules.MapColorRule = ReadElement<MapColorRangeRule>(reader, ReadMapColorRangeRule);
					break;
				case "MapColorPaletteRule":
					mapPolygonRules.MapColorRule = ReadElement<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
					break;
				case "MapCustomColorRule":
					mapPolygonRules.MapColorRule = ReadElement<MapCustomColorRule>(reader, ReadMapCustomColorRule);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the writer second; a null rules object writes nothing, otherwise a MapPolygonRules
		/// wrapper holding at most one color rule.
		/// </summary>
		private void WriteMapPolygonRules(MapPolygonRules mapPolygonRules, XmlWriter writer)
		{
			if (mapPolygonRules == null)
				return;
			writer.WriteStartElement("MapPolygonRules");
			Write(writer, mapPolygonRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
			Write(writer, mapPolygonRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
			Write(writer, mapPolygonRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Range rule reader; color-rule and appearance fields first, then the three colors.
		/// </summary>
		private bool ReadMapColorRangeRule(ManagedXmlReader reader, MapColorRangeRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
				return true;
			switch (reader.LocalName)
			{
				case "StartColor":
					mapColorRule.StartColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MiddleColor":
					mapColorRule.MiddleColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndColor":
					mapColorRule.EndColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writer for the shared appearance fields, used by every rule writer.
		/// </summary>
		private void WriteMapAppearanceRule(XmlWriter writer, MapAppearanceRule mapAppearanceRule)
		{
			Write(writer, mapAppearanceRule, m => m.DataValue);
			// "Optimal" is the omitted distribution type; BucketCount 5 becomes the text "5".
			Write(writer, mapAppearanceRule, m => m.DistributionType, MapRuleDistributionType.Optimal);
			Write(writer, mapAppearanceRule, m => m.BucketCount, 5);
			// StartValue and EndValue are forced, so each rule always carries both elements, empty
			// when unset.
			Write(writer, mapAppearanceRule, m => m.StartValue, true);
			Write(writer, mapAppearanceRule, m => m.EndValue, true);
			Write(writer, mapAppearanceRule, m => m.LegendName);
			Write(writer, mapAppearanceRule, m => m.LegendText);
			Write(writer, mapAppearanceRule, m => m.DataElementName);
			// The explicit collection name MapBuckets matches what the plural form would give.
			WriteCollection(writer, "MapBuckets", "MapBucket", mapAppearanceRule.MapBuckets, WriteMapBucket);

			// Only a non-default DataElementOutput is written.
			if (mapAppearanceRule.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", mapAppearanceRule.DataElementOutput.ToString());
		}

		/// <summary>
		/// Writes ShowInColorScale without a default, then the appearance fields.
		/// </summary>
		private void WriteMapColorRule(XmlWriter writer, MapColorRule mapColorRule)
		{
			Write(writer, mapColorRule, m => m.ShowInColorScale);
			WriteMapAppearanceRule(writer, mapColorRule);
		}

		private void WriteMapColorRangeRule(XmlWriter writer, MapColorRangeRule mapColorRangeRule)
		{
			// Defaults "Green", "Yellow" and "Red" are omitted; the shared color-rule fields
			// follow.
			Write(writer, mapColorRangeRule, m => m.StartColor, "Green");
			Write(writer, mapColorRangeRule, m => m.MiddleColor, "Yellow");
			Write(writer, mapColorRangeRule, m => m.EndColor, "Red");
			WriteMapColorRule(writer, mapColorRangeRule);
		}

		/// <summary>
		/// Reader for the color-rule layer between appearance rules and the three concrete color
		/// rules.
		/// </summary>
		private bool ReadMapColorRule(ManagedXmlReader reader, MapColorRule mapColorRule)
		{
			if (ReadMapAppearanceRule(reader, mapColorRule))
				return true;
			if (reader.LocalName == "ShowInColorScale")
				mapColorRule.ShowInColorScale = ExpressionInfo.Parse(reader.ReadString());
			else
				return false;
			return true;
		}

		/// <summary>
		/// Palette rule reader; color-rule fields first.
		/// </summary>
		private bool ReadMapColorPaletteRule(ManagedXmlReader reader, MapColorPaletteRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
				return true;
			if (reader.LocalName == "Palette")
				mapColorRule.Palette = ExpressionInfo.Parse(reader.ReadString());
			else
				return false;
			return true;
		}

		private void WriteMapColorPaletteRule(XmlWriter writer, MapColorPaletteRule mapColorPaletteRule)
		{
			// "Random" is the omitted palette.
			Write(writer, mapColorPaletteRule, m => m.Palette, "Random");
			WriteMapColorRule(writer, mapColorPaletteRule);
		}

		/// <summary>
		/// Custom color rule reader; the color list has its own reader.
		/// </summary>
		private bool ReadMapCustomColorRule(ManagedXmlReader reader, MapCustomColorRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
				return true;
			if (reader.LocalName == "MapCustomColors")
				mapColorRule.MapCustomColors.AddRange(ReadMapCustomColorRules(reader));
			else
				return false;
			return true;
		}

		private void WriteMapCustomColorRule(XmlWriter writer, MapCustomColorRule mapCustomColorRule)
		{
			WriteMapColorRule(writer, mapCustomColorRule);
			// Null or empty colors inside the list are skipped; an empty list writes no
			// MapCustomColors element.
			WriteExpressionCollection(writer, "MapCustomColors", "MapCustomColor", mapCustomColorRule.MapCustomColors);
		}

		/// <summary>
		/// Collects only MapCustomColor children of the current element as expressions; other child
		/// elements add nothing.
		/// </summary>
		private IEnumerable<ExpressionInfo> ReadMapCustomColorRules(ManagedXmlReader reader)
		{
			var element = reader.LocalName;
			var list = new List<ExpressionInfo>();
			// Self-closing element: nothing to read and no end tag.
			if (reader.IsEmptyElement)
				return list;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "MapCustomColor")
							list.Add(ExpressionInfo.Parse(reader.ReadString()));
						break;
					case XmlNodeType.EndElement when reader.LocalName == element:
						return list;
				}
			}
			return list;
		}

		/// <summary>
		/// Polygon reader; vector data and fields come from the spatial-element reader first.
		/// </summary>
		private bool ReadMapPolygon(ManagedXmlReader reader, MapPolygon mapPolygon)
		{
			if (ReadMapSpatialElement(reader, mapPolygon))
				return true;
			switch (reader.LocalName)
			{
				case "UseCustomPolygonTemplate":
					mapPolygon.UseCustomPolygonTemplate = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "UseCustomCenterPointTemplate":
					mapPolygon.UseCustomCenterPointTemplate = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapPolygonTemplate":
					// MapPolygonTemplate and MapMarkerTemplate are per-polygon overrides read with
					// the same readers as the layer's templates.
					mapPolygon.MapPolygonTemplate = ReadElement<MapPolygonTemplate>(reader, ReadPolygonTemplate);
					break;
				case "MapMarkerTemplate":
					mapPolygon.MapCenterPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Spatial parts, then center-point template, flags, and polygon template; flags equal to
		/// "False" are omitted.
		/// </summary>
		private void WriteMapPolygon(XmlWriter writer, MapPolygon mapPolygon)
		{
			WriteMapSpatialElement(writer, mapPolygon);
			Write(writer, mapPolygon.MapCenterPointTemplate, WriteMapMarkerTemplate);
			Write(writer, mapPolygon, m => m.UseCustomPolygonTemplate, "False");
			Write(writer, mapPolygon, m => m.UseCustomCenterPointTemplate, "False");
			Write(writer, mapPolygon.MapPolygonTemplate, WriteMapPolygonTemplate);
		}

		/// <summary>
		/// Line reader; spatial-element parts first.
		/// </summary>
		private bool ReadMapLine(ManagedXmlReader reader, MapLine mapLine)
		{
			if (ReadMapSpatialElement(reader, mapLine))
				return true;
			switch (reader.LocalName)
			{
				case "UseCustomLineTemplate":
					mapLine.UseCustomLineTemplate = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapLineTemplate":
					mapLine.MapLineTemplate = ReadElement<MapLineTemplate>(reader, ReadMapLineTemplate);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Shared reader for the vector data and named field list of points, lines and polygons.
		/// </summary>
		private bool ReadMapSpatialElement(ManagedXmlReader reader, MapSpatialElement mapSpatialElement)
		{
			switch (reader.LocalName)
			{
				case "VectorData":
					mapSpatialElement.VectorData = reader.ReadString();
					break;
				case "MapFields":
					// Each MapField's Name attribute is copied onto the field before its children
					// are read.
					mapSpatialElement.MapFields.AddRange(ReadCollection(reader, "MapField", (item, name) => item.Name = name, ReadMapField));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes VectorData only when non-empty and only the fields that GetFieldsWithValue
		/// returns.
		/// </summary>
		private void WriteMapSpatialElement(XmlWriter writer, MapSpatialElement mapSpatialElement)
		{
			WriteElement(writer, "VectorData", mapSpatialElement.VectorData);
			WriteCollection(writer, "MapField", mapSpatialElement.MapFields.GetFieldsWithValue(), WriteMapField);
		}

		private void WriteMapLine(XmlWriter writer, MapLine mapLine)
		{
			WriteMapSpatialElement(writer, mapLine);
			// Goes through the string overload of WriteElement, so an empty flag is skipped and no
			// default comparison is made.
			WriteElement(writer, "UseCustomLineTemplate", mapLine.UseCustomLineTemplate);
			Write(writer, mapLine.MapLineTemplate, WriteMapLineTemplate);
		}

		/// <summary>
		/// Reader for one field; a Name child overrides the attribute name.
		/// </summary>
		private bool ReadMapField(ManagedXmlReader reader, MapField mapField)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapField.Name = reader.ReadString();
					break;
				case "Value":
					mapField.Value = reader.ReadString();
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapField(XmlWriter writer, MapField mapField)
		{
			// Name and Value are always written, even when null, which gives empty elements.
			writer.WriteElementString("Name", mapField.Name);
			writer.WriteElementString("Value", mapField.Value);
		}

		/// <summary>
		/// Reader for a map data region; Filters are read through the surrogate registered for a
		/// filter list.
		/// </summary>
		private bool ReadMapDataRegion(ManagedXmlReader reader, MapDataRegion mapDataRegion)
		{
			switch (reader.LocalName)
			{
				case "DataSetName":
					mapDataRegion.DataSetName = reader.ReadString();
					break;
				case "Filters":
					mapDataRegion.Filters.AddRange(ReadUsingSurrogate<IList<Filter>>("Filters", reader));
					break;
				case "MapMember":
					mapDataRegion.MapMember = ReadElement<MapMember>(reader, ReadMapMember);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapDataRegion(XmlWriter writer, MapDataRegion mapDataRegion)
		{
			// Name attribute first, then dataset, member and filters.
			writer.WriteAttributeString("Name", mapDataRegion.Name);
			Write(writer, mapDataRegion, m => m.DataSetName);
			Write(writer, mapDataRegion.MapMember, WriteMapMember);
			// An empty filter list writes no Filters element.
			if (mapDataRegion.Filters.Count > 0)
				WriteUsingSurrogate(mapDataRegion.Filters, "Filters", writer);
		}

		/// <summary>
		/// Reader for a member; both Grouping and Group child elements fill Group, and both are
		/// read with the Grouping surrogate.
		/// </summary>
		private bool ReadMapMember(ManagedXmlReader reader, MapMember mapMember)
		{
			switch (reader.LocalName)
			{
				case "Grouping":
					mapMember.Group = ReadUsingSurrogate<Grouping>("Grouping", reader);
					break;
				case "Group":
					mapMember.Group = ReadUsingSurrogate<Grouping>("Grouping", reader);
					break;
				case "MapMember":
					// A nested MapMember is read recursively with this same reader, building a
					// chain of child members.
					mapMember.ChildMember = ReadElement<MapMember>(reader, ReadMapMember);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Child members are written recursively, each in its own MapMember element inside its
		/// parent.
		/// </summary>
		private void WriteMapMember(XmlWriter writer, MapMember mapMember)
		{
			// The group is written through the shared surrogate writer of the base class.
			Write(writer, mapMember.Group);
			if (mapMember.ChildMember != null)
				Write(writer, mapMember.ChildMember, WriteMapMember);
		}

		/// <summary>
		/// Reads a collection element whose children are items of one type. Each child element
		/// becomes a new T, gets its Name attribute through nameSetter, then has each of its own
		/// child elements offered to fieldReader; it is added to the result once its end tag with
		/// the item element name is reached.
		/// </summary>
		private IEnumerable<T> ReadCollection<T>(ManagedXmlReader reader, string elementName, Action<T, string> nameSetter, Func<ManagedXmlReader, T, bool> fieldReader)
			where T: new()
		{
			var collectionName = reader.LocalName;
			var collection = new List<T>();
			if (reader.IsEmptyElement)
				return collection;

			while (reader.Read())
			{
				// Any element directly under the collection starts a new item; its name is not
				// compared with elementName.
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// The item is created before its fields are read, so a self-closing item
						// element is still added with all defaults.
						var item = new T();
						if (nameSetter != null)
							ReadNameAttribute(reader, name => nameSetter(item, name));
						// A self-closing item has no children or end tag, so field reading is
						// skipped for it.
						if (!reader.IsEmptyElement)
						{
							var itemDone = false;
							while (!itemDone && reader.Read())
							{
								switch (reader.NodeType)
								{
									case XmlNodeType.Element:
										// A field element that fieldReader does not recognise is
										// skipped with its whole subtree so its children are not
										// taken as fields.
										if (!fieldReader(reader, item))
											UnexpectedNode(elementName, reader);
										break;
									// Matching the item element name ends the item and returns
									// control to the collection loop.
									case XmlNodeType.EndElement when reader.LocalName == elementName:
										itemDone = true;
										break;
								}
							}
						}
						collection.Add(item);
						break;
					// The collection's own end tag ends reading and leaves the reader on that tag
					// for the caller.
					case XmlNodeType.EndElement when reader.LocalName == collectionName:
						return collection;
				}
			}
			return collection;
		}

		/// <summary>
		/// With no attributes the setter is not called, so the item keeps its default name; with
		/// attributes but no Name, GetAttribute yields null and the setter receives null.
		/// </summary>
		private void ReadNameAttribute(ManagedXmlReader reader, Action<string> setter)
		{
			if (reader.AttributeCount <= 0)
				return;
			setter(reader.GetAttribute("Name"));
			// Puts the reader back on the element so the caller's IsEmptyElement check refers to
			// the element.
			reader.MoveToElement();
		}

		/// <summary>
		/// Moves to the end of the whole unrecognised subtree, including its children.
		/// </summary>
		private void UnexpectedNode(string elementName, ManagedXmlReader reader)
		{
			// A self-closing element has nothing below it, so the reader stays where it is.
			if (reader.IsEmptyElement)
				return;
			// Counts open non-empty elements below the start. For <X><A/><B>t</B></X>, B raises
			// depth to 1, </B> brings it back to 0, and </X> meets depth 0 and stops the loop with
			// the reader on </X>.
			var depth = 0;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
					depth++;
				else if (reader.NodeType == XmlNodeType.EndElement && depth-- == 0)
					break;
			}
		}

		/// <summary>
		/// Writes a plain string element, skipping null and empty values.
		/// </summary>
		public void WriteElement(XmlWriter writer, string name, string value)
		{
			if (string.IsNullOrEmpty(value))
				return;
			writer.WriteElementString(name, value);
		}

		/// <summary>
		/// Wraps fieldsWriter's output in an element with the given name; a null object writes
		/// nothing at all.
		/// </summary>
		private void Write<T>(XmlWriter writer, string name, T element, Action<XmlWriter, T> fieldsWriter) where T : class
		{
			if (element == null)
				return;
			writer.WriteStartElement(name);
			fieldsWriter(writer, element);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Takes the element name from the property in the lambda, so m =&gt; m.LayerName writes a
		/// LayerName element; the lambda body must be a plain member access or the cast throws.
		/// </summary>
		private void Write<T>(XmlWriter writer, T item, Expression<Func<T, string>> expr)
		{
			// The expression tree is compiled on every call.
			var value = expr.Compile()(item);
			var name = ((MemberExpression)expr.Body).Member.Name;
			WriteElement(writer, name, value);
		}

		/// <summary>
		/// Without a default, only null and empty expressions are suppressed, unless force asks for
		/// an empty element.
		/// </summary>
		private void Write<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force = false)
		{
			Write(writer, item, expr, force, null);
		}

		/// <summary>
		/// The default is converted with the invariant culture: 20000d gives "20000", double.NaN
		/// gives "NaN" and an enum gives its member name.
		/// </summary>
		private void Write<T, TValue>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, TValue defaultValue) where TValue : IConvertible
		{
			Write(writer, item, expr, false, defaultValue.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Resolves the element name from the member lambda and hands off to the static writer.
		/// </summary>
		private void Write<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force, string defaultValue)
		{
			var expressionInfo = expr.Compile()(item);
			var name = ((MemberExpression)expr.Body).Member.Name;
			Write(writer, name, expressionInfo, force, defaultValue);
		}

		/// <summary>
		/// Core expression writer: writes when the expression is neither null nor the empty
		/// expression and its text differs from defaultValue ignoring case. With default "False",
		/// "false" is dropped and any other text is written; otherwise force writes an empty
		/// element.
		/// </summary>
		private static void Write(XmlWriter writer, string elementName, ExpressionInfo expressionInfo, bool force, string defaultValue)
		{
			if (expressionInfo != ExpressionInfo.EmptyString && expressionInfo != null && !StringComparer.InvariantCultureIgnoreCase.Equals(expressionInfo.ToString(), defaultValue))
			{
				writer.WriteElementString(elementName, expressionInfo);
				return;
			}

			if (force)
				writer.WriteElementString(elementName, null);
		}

		/// <summary>
		/// Names the element after the static type argument, which is why the callers' as-casts
		/// decide element names such as MapCustomView or MapPointLayer.
		/// </summary>
		private void Write<T>(XmlWriter writer, T element, Action<XmlWriter, T> fieldsWriter) where T : class
		{
			string name = typeof(T).Name;
			Write(writer, name, element, fieldsWriter);
		}

		/// <summary>
		/// Derives the collection name by appending "s": MapLegend gives MapLegends and
		/// MapBindingFieldPair gives MapBindingFieldPairs, matching the names the readers switch
		/// on.
		/// </summary>
		private void WriteCollection<T>(XmlWriter writer, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter)
			where T : class
		{
			var name = itemElementName + "s";
			WriteCollection(writer, name, itemElementName, items, fieldsWriter);
		}
		
		/// <summary>
		/// Writes nothing for a null or empty collection; otherwise wraps each item in its own item
		/// element, and null items are passed over by Write.
		/// </summary>
		private void WriteCollection<T>(XmlWriter writer, string collectionElementName, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter)
			where T : class
		{
			if (items == null || items.Count == 0)
				return;

			writer.WriteStartElement(collectionElementName);
			foreach (var item in items)
				Write(writer, itemElementName, item, fieldsWriter);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Like WriteCollection but for bare expressions; null and empty items are skipped, though
		/// the wrapper is still written if all of them are.
		/// </summary>
		private void WriteExpressionCollection(XmlWriter writer, string collectionElementName, string itemElementName, ICollection<ExpressionInfo> items)
		{
			if (items == null || items.Count == 0)
				return;

			writer.WriteStartElement(collectionElementName);
			foreach (var item in items)
			{
				if (item == null || item == ExpressionInfo.EmptyString)
					continue;
				writer.WriteElementString(itemElementName, item);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Case-insensitive text comparison; a null expression never equals anything, even a null
		/// value.
		/// </summary>
		private static bool ExprEqualTo(ExpressionInfo expr, string value)
		{
			if (null == expr)
				return false;

			return StringComparer.InvariantCultureIgnoreCase.Equals(expr.ToString(), value);
		}

		/// <summary>
		/// Creates a fresh T and lets ReadNode feed each child element to func, adapting the
		/// argument order and ignoring the surrogate argument ReadNode supplies.
		/// </summary>
		private T ReadElement<T>(ManagedXmlReader reader, Func<ManagedXmlReader, T, bool> func) where T : new()
		{
			return ReadNode(reader, new T(), (item, itemReader, _) => func(itemReader, item));
		}
	}
}
