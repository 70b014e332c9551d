/*
 * Converts a Map report item and everything nested in it (viewport, layers, rules, templates,
 * legends, titles and scales) between XML and the page report model objects. Reading works through
 * callbacks: each Read method looks at the current element's local name, fills one property and
 * returns true, or returns false so the caller can skip the element as unknown. Type hierarchies
 * share reading by chaining, with a derived reader first calling its base reader and only then
 * checking its own names. Writing mirrors this with Write_ methods that leave out any value whose
 * text equals its default, ignoring case. Properties that can hold several subtypes are written by
 * trying one as-cast per subtype, so at most the matching one produces an element.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using Map = GrapeCity.QuaveRen.PageReportModel.Map;
using System.Linq.Expressions;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed partial class MapSerializer : ReportItemSerializer<Map>
	{
		/// <summary>
		/// Passes the base serializer the element name "Map" and the context returned by
		/// manager.Fork2010(), rather than manager itself.
		/// </summary>
		public MapSerializer(SerializationContext manager)
			: base(manager.Fork2010(), "Map")
		{
		}

		/// <summary>
		/// Hands the Map element to the base attribute-and-child reading, using ReadMapChildren for
		/// child elements and ReadNameAttribute for attributes.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Map map)
		{
			ReadAttributesAndChildren(reader, map, ReadMapChildren, ReadNameAttribute);
			// InWizardMode is cleared only after every child has been read, so a map loaded here
			// always leaves this method with InWizardMode false, whatever the XML contained.
			map.InWizardMode = false;
		}

		/// <summary>
		/// Child-element callback for the Map. It returns true when it consumed the element and
		/// false so the caller treats it as unknown. Elements common to report items are tried
		/// first through ReadItemAttribute, so a name that method handles never reaches the switch
		/// below.
		/// </summary>
		private bool ReadMapChildren(Map map, NamespaceMappingXmlReader reader, ReportElementSerializer<Map> parentStreamer)
		{
			if (ReadItemAttribute(reader, map, parentStreamer))
				return true;
			// Collection cases append with AddRange, so a repeated collection element adds to the
			// items already read. Scalar cases overwrite, so the last occurrence wins.
			switch (reader.LocalName)
			{
				case "LayerName":
					map.LayerName = reader.ReadString();
					break;
				case "MapLayers":
					// MapLayers has its own reader because its children are four different layer
					// types chosen by element name, which the generic ReadCollection cannot do.
					map.MapLayers.AddRange(ReadMapLayers(reader));
					break;
				case "MapTitles":
					// Titles, legends and data regions take their Name from each item's Name
					// attribute through the name-setter lambda.
					map.MapTitles.AddRange(ReadCollection<MapTitle>(reader, "MapTitle", (t, n) => t.Name = n, ReadMapTitle));
					break;
				case "PageBreak":
					// PageBreak and ActionInfo go through parentStreamer's surrogate reading
					// rather than a Map-specific reader.
					map.PageBreak = parentStreamer.ReadSurrogateNamed<PageBreak>("PageBreak", reader);
					break;
				case "ActionInfo":
					map.ActionInfo = parentStreamer.ReadSurrogateNamed<ActionInfo>("ActionInfo", reader);
					break;
				case "MapLegends":
					map.MapLegends.AddRange(ReadCollection<MapLegend>(reader, "MapLegend", (t, n) => t.Name = n, ReadMapLegend));
					break;
				case "AntiAliasing":
					map.AntiAliasing = ReadExpression(reader);
					break;
				case "TileLanguage":
					map.TileLanguage = ReadExpression(reader);
					break;
				case "DocumentMapLabel":
					map.DocumentMapLabel = ReadExpression(reader);
					break;
				case "MapDistanceScale":
					// ReadElement builds a fresh object for each occurrence, so a repeated
					// MapDistanceScale element replaces the earlier one instead of merging with
					// it.
					map.MapDistanceScale = ReadElement<MapDistanceScale>(reader, ReadMapDistanceScale);
					break;
				case "MapBorderSkin":
					map.MapBorderSkin = ReadElement<MapBorderSkin>(reader, ReadMapBorderSkin);
					break;
				case "MapColorScale":
					map.MapColorScale = ReadElement<MapColorScale>(reader, ReadMapColorScale);
					break;
				case "MapDataRegions":
					map.MapDataRegions.AddRange(ReadCollection<MapDataRegion>(reader, "MapDataRegion", (t, n) => t.Name = n, ReadMapDataRegion));
					break;
				case "MapViewport":
					map.MapViewport = ReadElement<MapViewport>(reader, ReadMapViewport);
					break;
				case "MaximumSpatialElementCount":
					// Both counts are read with ReadZIndex bounded to 0..int.MaxValue. On write
					// they are emitted only when they differ from 20000 and 1000000.
					map.MaximumSpatialElementCount = ReadZIndex(reader, 0, int.MaxValue);
					break;
				case "MaximumTotalPointCount":
					map.MaximumTotalPointCount = ReadZIndex(reader, 0, int.MaxValue);
					break;
				case "ShadowIntensity":
					// ShadowIntensity is parsed with a Number result type directly, unlike the
					// neighbouring expressions that go through ReadExpression.
					map.ShadowIntensity = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "TextAntiAliasingQuality":
					map.TextAntiAliasingQuality = ReadExpression(reader);
					break;
				case "PageName":
					map.PageName = ReadExpression(reader);
					break;
				case "AccessibleDescription":
					map.AccessibleDescription = ReadExpression(reader);
					break;
				default:
					// Unknown names return false so the base reader decides what to do with them.
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the Map element and opens it itself, unlike most Write_ methods, which run inside
		/// an element already opened by WriteAsElement. The Name attribute and item attributes must
		/// come before any child, because XmlWriter only accepts attributes while the element has
		/// no content yet.
		/// </summary>
		protected override void WriteItemContent2(XmlWriter writer, Map item)
		{
			writer.WriteStartElement("Map");
			writer.WriteAttributeString("Name", item.Name);
			WriteItemAttributes(writer, item);

			// Each child from here on is written only when present and not at its default, so a
			// fresh map yields a short element. The order is fixed here, while the reader accepts
			// children in any order.
			WriteElement(writer, item.MapViewport, Write_MapViewport);
			// WriteCollection adds "s" to the item name for the wrapper, so "MapDataRegion" items
			// go inside "MapDataRegions", the name ReadMapChildren dispatches on.
			WriteCollection(writer, "MapDataRegion", item.MapDataRegions, Write_MapDataRegion);
			WriteMapLayers(writer, item.MapLayers);
			WriteCollection(writer, "MapLegend", item.MapLegends, Write_MapLegend);
			WriteCollection(writer, "MapTitle", item.MapTitles, Write_MapTitle);
			WriteElement(writer, item.MapDistanceScale, Write_MapDistanceScale);
			WriteElement(writer, item.MapColorScale, Write_MapColorScale);

			// The count is left out at 20000. Any other value, including 0, is written with
			// XmlConvert, so the text does not depend on the current culture.
			if (item.MaximumSpatialElementCount != 20000)
			{
				writer.WriteElementString("MaximumSpatialElementCount", XmlConvert.ToString(item.MaximumSpatialElementCount));
			}

			if (item.MaximumTotalPointCount != 1000000)
			{
				writer.WriteElementString("MaximumTotalPointCount", XmlConvert.ToString(item.MaximumTotalPointCount));
			}

			// The default is formatted with the invariant culture as "25". Since the comparison is
			// on text, an expression "25" is left out while "25.0" is written, even though both
			// mean the same number.
			WriteElement(writer, item, m => m.ShadowIntensity, 25.0.ToString(CultureInfo.InvariantCulture));
			// Enum defaults are compared by member name, ignoring case, so a stored "high" counts
			// as the default "High" and is omitted.
			WriteElement(writer, item, m => m.TextAntiAliasingQuality, TextAntiAliasingQuality.High.ToString());
			WriteElement(writer, item, m => m.ToolTip);
			WriteElement(writer, item.MapBorderSkin, Write_MapBorderSkin);
			WriteNonEmptyValue(writer, item.PageBreak);
			WriteElement(writer, item, m => m.PageName);
			WriteElement(writer, item, m => m.AntiAliasing, AntiAliasing.All.ToString());
			// TileLanguage is converted to a string first and left out entirely when that string
			// is null or empty.
			if (!string.IsNullOrEmpty((string)item.TileLanguage))
			{
				WriteElement(writer, item, m => m.TileLanguage);
			}
			WriteNonEmptyValue(writer, item.ActionInfo);
			WriteElement(writer, item, m => m.DataElementName);
			WriteElement(writer, item, m => m.Label);
			WriteElement(writer, item, m => m.DocumentMapLabel);
			// DataElementOutput is an enum property, not an expression, and is written by its name
			// only when it differs from Output.
			if (item.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", item.DataElementOutput.ToString());

			// AccessibleDescription goes through WriteValue with IsNotEmptyExpression as its only
			// predicate, not through the default-comparing helpers below.
			WriteValue(writer, "AccessibleDescription", item.AccessibleDescription, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reading chains through the dockable sub-item reader, which itself first tries the plain
		/// sub-item reader. Position, margins, style, location and similar elements are therefore
		/// taken before ScaleColor and ScaleBorderColor are checked.
		/// </summary>
		private bool ReadMapDistanceScale(NamespaceMappingXmlReader reader, MapDistanceScale mapDistanceScale)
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

		/// <summary>
		/// The dockable and sub-item parts are written before the scale's own colors. "White" and
		/// "DarkGray" are the values left out as defaults.
		/// </summary>
		private void Write_MapDistanceScale(XmlWriter writer, MapDistanceScale mapdistancescale)
		{
			Write_MapDockableSubItem(writer, mapdistancescale);
			WriteElement(writer, mapdistancescale, m => m.ScaleColor, "White");
			WriteElement(writer, mapdistancescale, m => m.ScaleBorderColor, "DarkGray");
		}

		/// <summary>
		/// Location and size readers do not chain to any other reader. Left and Top are parsed as
		/// numbers, while Unit is parsed as a plain expression.
		/// </summary>
		private bool ReadMapLocation(NamespaceMappingXmlReader reader, MapLocation mapLocation)
		{
			switch (reader.LocalName)
			{
				case "Left":
					mapLocation.Left = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "Top":
					mapLocation.Top = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "Unit":
					mapLocation.Unit = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each field is dropped when its text matches the default ignoring case: "0", "0" and the
		/// Percentage member name.
		/// </summary>
		private void Write_MapLocation(XmlWriter writer, MapLocation mapLocation)
		{
			WriteElement(writer, mapLocation, m => m.Left, "0");
			WriteElement(writer, mapLocation, m => m.Top, "0");
			WriteElement(writer, mapLocation, m => m.Unit, MapUnit.Percentage);
		}

		private bool ReadMapSize(NamespaceMappingXmlReader reader, MapSize mapSize)
		{
			switch (reader.LocalName)
			{
				case "Width":
					mapSize.Width = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "Height":
					mapSize.Height = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "Unit":
					mapSize.Unit = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Width and Height have no default here and are written whenever set; only Unit is dropped
		/// at "Percentage". The viewport decides separately whether the size element is written at
		/// all.
		/// </summary>
		private void Write_MapSize(XmlWriter writer, MapSize mapSize)
		{
			WriteElement(writer, mapSize, m => m.Width);
			WriteElement(writer, mapSize, m => m.Height);
			WriteElement(writer, mapSize, m => m.Unit, "Percentage");
		}

		/// <summary>
		/// The border skin type is read as an expression, and its Style through the shared
		/// surrogate reader.
		/// </summary>
		private bool ReadMapBorderSkin(NamespaceMappingXmlReader reader, MapBorderSkin mapBorderSkin)
		{
			switch (reader.LocalName)
			{
				case "MapBorderSkinType":
					mapBorderSkin.MapBorderSkinType = ReadExpression(reader);
					break;
				case "Style":
					mapBorderSkin.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapBorderSkin(XmlWriter writer, MapBorderSkin mapBorderSkin)
		{
			// Only the skin type and a non-empty Style are written. The type has no default, so
			// any set value appears.
			WriteElement(writer, mapBorderSkin, m => m.MapBorderSkinType);
			WriteNonEmptyValue(writer, mapBorderSkin.Style);
		}

		/// <summary>
		/// Viewport reading tries the sub-item elements first. MapCustomView, MapDataBoundView and
		/// MapElementView all set the single MapView property, so when more than one is present the
		/// last one read wins.
		/// </summary>
		private bool ReadMapViewport(NamespaceMappingXmlReader reader, MapViewport mapViewport)
		{
			if (ReadMapSubItem(reader, mapViewport))
				return true;
			switch (reader.LocalName)
			{
				case "MapProjection":
					mapViewport.MapProjection = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapCustomView":
					mapViewport.MapView = ReadElement<MapCustomView>(reader, ReadMapCustomView);
					break;
				case "ContentMargin":
					mapViewport.ContentMargin = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ProjectionCenterX":
					mapViewport.ProjectionCenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "ProjectionCenterY":
					mapViewport.ProjectionCenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MaximumZoom":
					mapViewport.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MinimumZoom":
					mapViewport.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MapDataBoundView":
					mapViewport.MapView = ReadElement<MapDataBoundView>(reader, ReadMapDataBoundView);
					break;
				case "GridUnderContent":
					mapViewport.GridUnderContent = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapMeridians":
					// Meridians and parallels share ReadMapGridLines because both are MapGridLines
					// objects. They differ only in the element name and the property they fill.
					mapViewport.MapMeridians = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "MapParallels":
					mapViewport.MapParallels = ReadElement<MapGridLines>(reader, ReadMapGridLines);
					break;
				case "MapCoordinateSystem":
					mapViewport.MapCoordinateSystem = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapLimits":
					mapViewport.MapLimits = ReadElement<MapLimits>(reader, ReadMapLimits);
					break;
				case "MapElementView":
					mapViewport.MapView = ReadElement<MapElementView>(reader, ReadMapElementView);
					break;
				case "SimplificationResolution":
					mapViewport.SimplificationResolution = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the parts shared by every map sub-item: Style when not empty, the four margins
		/// (left out at "0in"), and ZIndex (left out at "0"). Both the viewport and the dockable
		/// sub-items call it.
		/// </summary>
		private void WriteAttrAndElements(XmlWriter writer, MapSubItem item)
		{
			WriteNonEmptyValue(writer, item.Style);
			WriteElement(writer, item, m => m.LeftMargin, "0in");
			WriteElement(writer, item, m => m.RightMargin, "0in");
			WriteElement(writer, item, m => m.TopMargin, "0in");
			WriteElement(writer, item, m => m.BottomMargin, "0in");
			WriteElement(writer, item, m => m.ZIndex, "0");
		}

		/// <summary>
		/// The shared sub-item parts come first, then location and size only when they differ from
		/// their defaults. After those come the coordinate system, projection, limits, zoom range,
		/// content margin, grid and view settings.
		/// </summary>
		private void Write_MapViewport(XmlWriter writer, MapViewport mapViewport)
		{
			WriteAttrAndElements(writer, mapViewport);

			if (mapViewport.MapLocation != null)
			{
				// IsEqualWith is false for a null expression, so a location missing any of Left,
				// Top or Unit is always written. Example: Left "0", Top "0" and Unit "percentage"
				// all match, so the location is omitted. With Left "5", a MapLocation holding only
				// Left is written, because Write_MapLocation drops the other two as defaults.
				if (!IsEqualWith(mapViewport.MapLocation.Left, "0") || !IsEqualWith(mapViewport.MapLocation.Top, "0") || !IsEqualWith(mapViewport.MapLocation.Unit, MapUnit.Percentage.ToString()))
				{
					WriteElement(writer, mapViewport.MapLocation, Write_MapLocation);
				}
			}

			if (mapViewport.MapSize != null)
			{
				// The same rule as for the location, with defaults "100", "100" and "Percentage".
				// Width "100.0" counts as different, because the test compares text.
				if (!IsEqualWith(mapViewport.MapSize.Width, "100") || !IsEqualWith(mapViewport.MapSize.Height, "100") || !IsEqualWith(mapViewport.MapSize.Unit, "Percentage"))
				{
					WriteElement(writer, mapViewport.MapSize, Write_MapSize);
				}
			}

			WriteElement(writer, mapViewport, m => m.MapCoordinateSystem, MapCoordinateSystem.Planar);
			WriteElement(writer, mapViewport, m => m.MapProjection, MapProjection.Equirectangular);
			// A double.NaN default becomes the invariant text "NaN", so a projection center stored
			// as "NaN" or "nan" is left out.
			WriteElement(writer, mapViewport, m => m.ProjectionCenterX, double.NaN);
			WriteElement(writer, mapViewport, m => m.ProjectionCenterY, double.NaN);

			// A MapLimits whose four bounds are all unset or "NaN" produces no element at all, not
			// even an empty MapLimits.
			if (!IsNullOrDefault(mapViewport.MapLimits))
			{
				WriteElement(writer, mapViewport.MapLimits, Write_MapLimits);
			}

			// The zoom defaults format as "20000" and "20". Only text equal to these is left out;
			// "20000.0" would be written.
			WriteElement(writer, mapViewport, m => m.MaximumZoom, 20000d);
			WriteElement(writer, mapViewport, m => m.MinimumZoom, 20d);
			WriteElement(writer, mapViewport, m => m.ContentMargin, "10pt");
			WriteElement(writer, mapViewport, m => m.GridUnderContent, false.ToString());
			WriteElement(writer, mapViewport, m => m.SimplificationResolution, 0d);
			// MapView holds one of three view types. Each as-cast yields null for the other two,
			// and that overload names the element after its type argument. At most the matching
			// view is written, under the name ReadMapViewport dispatches on.
			WriteElement(writer, mapViewport.MapView as MapCustomView, Write_MapCustomView);
			WriteElement(writer, mapViewport.MapView as MapElementView, Write_MapElementView);
			WriteElement(writer, mapViewport.MapView as MapDataBoundView, Write_MapDataBoundView);
			// Explicit names are needed here because the type-named overload would call both
			// elements MapGridLines, a name the viewport reader does not accept.
			WriteAsElement(writer, "MapMeridians", mapViewport.MapMeridians, Write_MapGridLines);
			WriteAsElement(writer, "MapParallels", mapViewport.MapParallels, Write_MapGridLines);
		}

		/// <summary>
		/// Decides whether the MapLimits element can be dropped. A null limits object counts as
		/// default; otherwise all four bounds must be default for true.
		/// </summary>
		private static bool IsNullOrDefault(MapLimits limits)
		{
			if (limits == null)
				return true;

			// The invariant form of NaN is "NaN", and the comparison ignores case, so a bound
			// stored as "nan" also counts as default.
			string defaultLimit = double.NaN.ToString(CultureInfo.InvariantCulture);

			Func<ExpressionInfo, bool> IsDefaultValue =
					value => value == null || value == ExpressionInfo.EmptyString || IsEqualWith(value, defaultLimit);

			return IsDefaultValue(limits.MinimumX) && IsDefaultValue(limits.MaximumX)
				&& IsDefaultValue(limits.MinimumY) && IsDefaultValue(limits.MaximumY);
		}

		/// <summary>
		/// Shared reader for the Zoom element of every view type. Each view reader calls it first
		/// and checks its own names only when it returns false.
		/// </summary>
		private bool ReadMapView(NamespaceMappingXmlReader reader, MapView mapView)
		{
			if (reader.LocalName == "Zoom")
			{
				mapView.Zoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
				return true;
			}

			return false;
		}

		private bool ReadMapCustomView(NamespaceMappingXmlReader reader, MapCustomView mapCustomView)
		{
			if (ReadMapView(reader, mapCustomView))
				return true;
			switch (reader.LocalName)
			{
				case "CenterX":
					mapCustomView.CenterX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "CenterY":
					mapCustomView.CenterY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapView(XmlWriter writer, MapView mapView)
		{
			// The false argument picks the isNullable overload with no default. Any set Zoom is
			// written, and an unset one writes nothing rather than an empty element.
			WriteElement(writer, mapView, m => m.Zoom, false);
		}

		/// <summary>
		/// The custom view writes Zoom itself, with default 100, instead of calling WriteMapView. A
		/// custom view at zoom "100" therefore omits Zoom, while the other views write any set
		/// Zoom. CenterX and CenterY are dropped at "50".
		/// </summary>
		private void Write_MapCustomView(XmlWriter writer, MapCustomView mapView)
		{
			WriteElement(writer, mapView, m => m.Zoom, 100.0);
			WriteElement(writer, mapView, m => m.CenterX, 50.0);
			WriteElement(writer, mapView, m => m.CenterY, 50.0);
		}

		private bool ReadMapElementView(NamespaceMappingXmlReader reader, MapElementView mapElementView)
		{
			if (ReadMapView(reader, mapElementView))
				return true;
			switch (reader.LocalName)
			{
				case "LayerName":
					// LayerName is converted straight from the text rather than through
					// ExpressionInfo.Parse.
					mapElementView.LayerName = (ExpressionInfo)reader.ReadString();
					break;
				case "MapBindingFieldPairs":
					// Binding pairs are read without a name setter, so any Name attribute on a
					// MapBindingFieldPair is not used.
					mapElementView.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapElementView(XmlWriter writer, MapElementView mapElementView)
		{
			// Zoom comes first, then LayerName with no default, then the binding pairs wrapped in
			// MapBindingFieldPairs.
			WriteMapView(writer, mapElementView);
			WriteElement(writer, mapElementView, m => m.LayerName);
			WriteCollection(writer, "MapBindingFieldPair", mapElementView.MapBindingFieldPairs, Write_MapBindingFieldPair);
		}

		private bool ReadMapDataBoundView(NamespaceMappingXmlReader reader, MapDataBoundView mapDataBoundView)
		{
			// A data-bound view has no members of its own beyond Zoom.
			return ReadMapView(reader, mapDataBoundView);
		}

		private void Write_MapDataBoundView(XmlWriter writer, MapDataBoundView mapDataBoundView)
		{
			WriteMapView(writer, mapDataBoundView);
		}

		/// <summary>
		/// Grid lines are read without chaining. Interval is the only member parsed as a number.
		/// </summary>
		private bool ReadMapGridLines(NamespaceMappingXmlReader reader, MapGridLines mapGridLines)
		{
			switch (reader.LocalName)
			{
				case "Style":
					mapGridLines.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				case "Hidden":
					mapGridLines.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Interval":
					mapGridLines.Interval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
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

		/// <summary>
		/// Hidden and ShowLabels are dropped at "False", Interval at "NaN" and LabelPosition at
		/// Near. Style is written last.
		/// </summary>
		private void Write_MapGridLines(XmlWriter writer, MapGridLines mapGridLines)
		{
			WriteElement(writer, mapGridLines, m => m.Hidden, false.ToString());
			WriteElement(writer, mapGridLines, m => m.Interval, double.NaN);
			WriteElement(writer, mapGridLines, m => m.ShowLabels, false.ToString());
			WriteElement(writer, mapGridLines, m => m.LabelPosition, MapGridLines.LabelPositionType.Near);
			WriteNonEmptyValue(writer, mapGridLines.Style);
		}

		/// <summary>
		/// All four bounds are parsed as numbers. A bound that never appears stays as the MapLimits
		/// object was constructed.
		/// </summary>
		private bool ReadMapLimits(NamespaceMappingXmlReader reader, MapLimits mapLimits)
		{
			switch (reader.LocalName)
			{
				case "MinimumX":
					mapLimits.MinimumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MinimumY":
					mapLimits.MinimumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MaximumX":
					mapLimits.MaximumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MaximumY":
					mapLimits.MaximumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Each bound is dropped at "NaN". The viewport only calls this after IsNullOrDefault found
		/// a bound that is set, so the element holds only the bounds that were set.
		/// </summary>
		private void Write_MapLimits(XmlWriter writer, MapLimits mapLimits)
		{
			WriteElement(writer, mapLimits, m => m.MinimumX, double.NaN);
			WriteElement(writer, mapLimits, m => m.MinimumY, double.NaN);
			WriteElement(writer, mapLimits, m => m.MaximumX, double.NaN);
			WriteElement(writer, mapLimits, m => m.MaximumY, double.NaN);
		}

		/// <summary>
		/// Reader for dockable sub-items: titles, legends, the color scale and the distance scale.
		/// It tries ReadMapSubItem first, so location, size, margins, ZIndex and Style are taken
		/// there.
		/// </summary>
		private bool ReadMapDockableSubItem(NamespaceMappingXmlReader reader, MapDockableSubItem mapDockableSubItem)
		{
			if (ReadMapSubItem(reader, mapDockableSubItem))
				return true;
			switch (reader.LocalName)
			{
				case "ActionInfo":
					mapDockableSubItem.ActionInfo = ReadSurrogateNamed<ActionInfo>("ActionInfo", reader);
					break;
				case "Position":
					mapDockableSubItem.Position = ExpressionInfo.Parse(reader.ReadString());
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
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Base reader at the end of every sub-item chain. It returns false for every other name,
		/// and the specific reader then checks its own names.
		/// </summary>
		private bool ReadMapSubItem(NamespaceMappingXmlReader reader, MapSubItem mapSubItem)
		{
			switch (reader.LocalName)
			{
				case "MapLocation":
					mapSubItem.MapLocation = ReadElement<MapLocation>(reader, ReadMapLocation);
					break;
				case "MapSize":
					mapSubItem.MapSize = ReadElement<MapSize>(reader, ReadMapSize);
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
				case "ZIndex":
					// ZIndex is the only sub-item member parsed with an Integer result type.
					mapSubItem.ZIndex = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "Style":
					mapSubItem.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The color scale chains through the dockable and sub-item readers before checking its own
		/// names. The nested title is built by ReadElement.
		/// </summary>
		private bool ReadMapColorScale(NamespaceMappingXmlReader reader, MapColorScale mapColorScale)
		{
			if (ReadMapDockableSubItem(reader, mapColorScale))
				return true;
			switch (reader.LocalName)
			{
				case "TickMarkLength":
					mapColorScale.TickMarkLength = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ColorBarBorderColor":
					mapColorScale.ColorBarBorderColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapColorScaleTitle":
					mapColorScale.MapColorScaleTitle = ReadElement<MapColorScaleTitle>(reader, ReadMapColorScaleTitle);
					break;
				case "LabelInterval":
					mapColorScale.LabelInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "LabelFormat":
					mapColorScale.LabelFormat = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelPlacement":
					mapColorScale.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LabelBehavior":
					mapColorScale.LabelBehavior = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "HideEndLabels":
					mapColorScale.HideEndLabels = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "RangeGapColor":
					mapColorScale.RangeGapColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "NoDataText":
					mapColorScale.NoDataText = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The title is written first and the dockable and sub-item parts last, the reverse of the
		/// distance scale. The reader accepts either order.
		/// </summary>
		private void Write_MapColorScale(XmlWriter writer, MapColorScale colorScale)
		{
			WriteElement(writer, colorScale.MapColorScaleTitle, Write_MapColorScaleTitle);

			WriteElement(writer, colorScale, m => m.TickMarkLength, "2.25pt");
			WriteElement(writer, colorScale, m => m.ColorBarBorderColor, "Black");
			// The integer 1 binds to the double overload, so the default text is "1" and a
			// LabelInterval of "1" is left out.
			WriteElement(writer, colorScale, m => m.LabelInterval, 1);
			// The default format text "#,##0.##" is compared as text, so an identical format
			// string is omitted.
			WriteElement(writer, colorScale, m => m.LabelFormat, "#,##0.##");
			WriteElement(writer, colorScale, m => m.LabelPlacement, MapColorScale.MapLabelPlacement.Alternate);
			WriteElement(writer, colorScale, m => m.LabelBehavior, MapColorScale.MapLabelBehavior.Auto);
			WriteElement(writer, colorScale, m => m.HideEndLabels, "False");
			WriteElement(writer, colorScale, m => m.RangeGapColor, "White");
			WriteElement(writer, colorScale, m => m.NoDataText);
			Write_MapDockableSubItem(writer, colorScale);
		}

		private bool ReadMapColorScaleTitle(NamespaceMappingXmlReader reader, MapColorScaleTitle mapColorScaleTitle)
		{
			switch (reader.LocalName)
			{
				case "Caption":
					mapColorScaleTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Style":
					mapColorScaleTitle.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Caption uses isNullable true, so an unset caption still produces an empty Caption
		/// element.
		/// </summary>
		private void Write_MapColorScaleTitle(XmlWriter writer, MapColorScaleTitle mapColorScaleTitle)
		{
			WriteElement(writer, mapColorScaleTitle, m => m.Caption, true);
			WriteNonEmptyValue(writer, mapColorScaleTitle.Style);
		}

		/// <summary>
		/// Titles chain through the dockable reader. Angle is parsed as a number, and Text and
		/// TextShadowOffset as plain expressions.
		/// </summary>
		private bool ReadMapTitle(NamespaceMappingXmlReader reader, MapTitle mapTitle)
		{
			if (ReadMapDockableSubItem(reader, mapTitle))
				return true;
			switch (reader.LocalName)
			{
				case "Text":
					mapTitle.Text = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Angle":
					mapTitle.Angle = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "TextShadowOffset":
					mapTitle.TextShadowOffset = ExpressionInfo.Parse(reader.ReadString());
					break;

				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The Name attribute must go out first, while the element opened by WriteAsElement is
		/// still empty. Text has no default; Angle is dropped at "0" and TextShadowOffset at "0pt".
		/// </summary>
		private void Write_MapTitle(XmlWriter writer, MapTitle mapTitle)
		{
			writer.WriteAttributeString("Name", mapTitle.Name);
			Write_MapDockableSubItem(writer, mapTitle);
			WriteElement(writer, mapTitle, m => m.Text);
			WriteElement(writer, mapTitle, m => m.Angle, 0.0);
			WriteElement(writer, mapTitle, m => m.TextShadowOffset, "0pt");
		}

		/// <summary>
		/// Legends chain through the dockable reader. TextWrapThreshold is the only legend member
		/// parsed as Integer.
		/// </summary>
		private bool ReadMapLegend(NamespaceMappingXmlReader reader, MapLegend mapLegend)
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
					mapLegend.TextWrapThreshold = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "AutoFitTextDisabled":
					mapLegend.AutoFitTextDisabled = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The dockable members come first, then the shared sub-item parts, then location and size.
		/// Unlike the viewport, location and size are written whenever they exist; an all-default
		/// location still gives an empty MapLocation element, because Write_MapLocation drops each
		/// default field inside it.
		/// </summary>
		private void Write_MapDockableSubItem(XmlWriter writer, MapDockableSubItem mapSubItem)
		{
			WriteNonEmptyValue(writer, mapSubItem.ActionInfo);
			// Position is dropped at TopCenter, and DockOutsideViewport and Hidden at "False".
			// ToolTip has no default.
			WriteElement(writer, mapSubItem, m => m.Position, MapDockableSubItem.MapPosition.TopCenter);
			WriteElement(writer, mapSubItem, m => m.DockOutsideViewport, false.ToString());
			WriteElement(writer, mapSubItem, m => m.Hidden, false.ToString());
			WriteElement(writer, mapSubItem, m => m.ToolTip);
			WriteAttrAndElements(writer, mapSubItem);
			WriteElement(writer, mapSubItem.MapLocation, Write_MapLocation);
			WriteElement(writer, mapSubItem.MapSize, Write_MapSize);
		}

		/// <summary>
		/// The Name attribute comes first, then the dockable parts and the legend fields. The title
		/// is last. The integer 25 binds to the double overload, so TextWrapThreshold "25" is
		/// omitted.
		/// </summary>
		private void Write_MapLegend(XmlWriter writer, MapLegend mapLegend)
		{
			writer.WriteAttributeString("Name", mapLegend.Name);
			Write_MapDockableSubItem(writer, mapLegend);
			WriteElement(writer, mapLegend, m => m.Layout, MapLegend.LegendLayout.AutoTable);
			WriteElement(writer, mapLegend, m => m.AutoFitTextDisabled, false.ToString());
			WriteElement(writer, mapLegend, m => m.MinFontSize, "7pt");
			WriteElement(writer, mapLegend, m => m.InterlacedRows, false.ToString());
			WriteElement(writer, mapLegend, m => m.InterlacedRowsColor, "LightGray");
			WriteElement(writer, mapLegend, m => m.EquallySpacedItems, false.ToString());
			WriteElement(writer, mapLegend, m => m.TextWrapThreshold, 25);
			WriteElement(writer, mapLegend.MapLegendTitle, Write_MapLegendTitle);
		}

		/// <summary>
		/// Legend titles read Caption, separator settings and Style without chaining.
		/// </summary>
		private bool ReadMapLegendTitle(NamespaceMappingXmlReader reader, MapLegendTitle mapLegendTitle)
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
					mapLegendTitle.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Caption has no default and is written when set. TitleSeparator is dropped at None and
		/// TitleSeparatorColor at "Gray".
		/// </summary>
		private void Write_MapLegendTitle(XmlWriter writer, MapLegendTitle mapLegendTitle)
		{
			WriteElement(writer, mapLegendTitle, m => m.Caption);
			WriteElement(writer, mapLegendTitle, m => m.TitleSeparator, MapLegendTitle.LegendTitleSeparator.None);
			WriteElement(writer, mapLegendTitle, m => m.TitleSeparatorColor, "Gray");
			WriteNonEmptyValue(writer, mapLegendTitle.Style);
		}

		/// <summary>
		/// Layer-level reader shared by all four layer types. Vector layers reach it through
		/// ReadMapVectorLayer; tile layers call it directly.
		/// </summary>
		private bool ReadMapLayer(NamespaceMappingXmlReader reader, MapLayer mapLayer)
		{
			switch (reader.LocalName)
			{
				case "VisibilityMode":
					mapLayer.VisibilityMode = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MinimumZoom":
					mapLayer.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "MaximumZoom":
					mapLayer.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "Transparency":
					mapLayer.Transparency = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Polygon, point and line layers call this before checking their own names.
		/// MapSpatialDataSet, MapSpatialDataRegion and MapShapefile all set MapSpatialData, so the
		/// last one read wins.
		/// </summary>
		private bool ReadMapVectorLayer(NamespaceMappingXmlReader reader, MapVectorLayer mapVectorLayer)
		{
			if (ReadMapLayer(reader, mapVectorLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapDataRegionName":
					mapVectorLayer.MapDataRegionName = reader.ReadString();
					break;
				case "MapSpatialDataSet":
					mapVectorLayer.MapSpatialData = ReadElement<MapSpatialDataSet>(reader, ReadMapSpatialDataSet);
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
					// ReadEnum is given the current DataElementOutput as well as the reader.
					mapVectorLayer.DataElementOutput = RdlReaderExtensions.ReadEnum(reader, mapVectorLayer.DataElementOutput, false);
					break;
				case "MapBindingFieldPairs":
					mapVectorLayer.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
					break;
				case "MapFieldDefinitions":
					// A field definition's name can come from its Name attribute and also from a
					// Name child element read by ReadMapFieldDefinition. The attribute is applied
					// before the children are read, so a Name child overrides it.
					mapVectorLayer.MapFieldDefinitions.AddRange(ReadCollection<MapFieldDefinition>(reader, "MapFieldDefinition", (f, s) => f.Name = s, ReadMapFieldDefinition));
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Polygon layers chain through the vector-layer reader. A MapMarkerTemplate element here
		/// fills MapCenterPointTemplate, the name under which Write_MapPolygonLayer writes it.
		/// </summary>
		private bool ReadMapPolygonLayer(NamespaceMappingXmlReader reader, MapPolygonLayer mapPolygonLayer)
		{
			if (ReadMapVectorLayer(reader, mapPolygonLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapPolygons":
					mapPolygonLayer.MapPolygons.AddRange(ReadCollection<MapPolygon>(reader, "MapPolygon", null, ReadMapPolygon));
					break;
				case "MapPolygonTemplate":
					mapPolygonLayer.MapPolygonTemplate = ReadElement<MapPolygonTemplate>(reader, ReadMapPolygonTemplate);
					break;
				case "MapPolygonRules":
					mapPolygonLayer.MapPolygonRules = ReadElement<MapPolygonRules>(reader, ReadMapPolygonRules);
					break;
				case "MapCenterPointRules":
					mapPolygonLayer.MapCenterPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
					break;
				case "MapMarkerTemplate":
					mapPolygonLayer.MapCenterPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads MapLayers by hand, because each child's element name decides which layer type to
		/// create. It stops at the end tag with the same local name as the collection element, and
		/// returns what it has if the reader runs out first.
		/// </summary>
		private IEnumerable<MapLayer> ReadMapLayers(NamespaceMappingXmlReader reader)
		{
			string parentNodeName = reader.LocalName;

			var items = new List<MapLayer>();
			// An empty MapLayers element has no end tag. Returning here stops the loop below from
			// reading on into the parent's nodes, since it would never find a matching end tag.
			if (reader.IsEmptyElement)
				return items;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						MapLayer item = null;
						string mappping = null;
						// The Name attribute is taken before ReadElement consumes the layer
						// element. MoveToElement makes sure the reader sits on the element node
						// when ReadElement starts.
						if (reader.AttributeCount > 0)
						{
							mappping = reader.GetAttribute("Name");
							reader.MoveToElement();
						}
						// Only the four known layer names create a layer. Any other element leaves
						// item null, and nothing is added for it.
						switch (reader.Name)
						{
							case "MapPolygonLayer":
								item = ReadElement<MapPolygonLayer>(reader, ReadMapPolygonLayer);
								break;

							case "MapPointLayer":
								item = ReadElement<MapPointLayer>(reader, ReadMapPointLayer);
								break;

							case "MapLineLayer":
								item = ReadElement<MapLineLayer>(reader, ReadMapLineLayer);
								break;

							case "MapTileLayer":
								item = ReadElement<MapTileLayer>(reader, ReadMapTileLayer);
								break;
						}
						if (item != null)
						{
							// The layer name is set after its content is read. It is null when the
							// element had attributes but no Name, or no attributes at all.
							item.Name = mappping;
							items.Add(item);
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == parentNodeName)
						{
							return items;
						}
						break;

					default:
						continue;
				}
			}
			return items;
		}

		/// <summary>
		/// Writes nothing for null or empty layers, so no empty MapLayers element appears.
		/// </summary>
		private void WriteMapLayers(XmlWriter writer, IEnumerable<MapLayer> mapLayers)
		{
			if (mapLayers == null)
				return;
			// The sequence is materialized once, so the emptiness check and the loop do not
			// enumerate it twice.
			var items = mapLayers as MapLayer[] ?? mapLayers.ToArray();
			if (!items.Any())
				return;
			writer.WriteStartElement("MapLayers");
			foreach (var multiValueItem in items)
			{
				// Each layer goes through all four casts, and only the one matching its type is
				// non-null. Each layer therefore gives at most one element, named after that type.
				WriteElement(writer, multiValueItem as MapPolygonLayer, Write_MapPolygonLayer);
				WriteElement(writer, multiValueItem as MapPointLayer, Write_MapPointLayer);
				WriteElement(writer, multiValueItem as MapLineLayer, Write_MapLineLayer);
				WriteElement(writer, multiValueItem as MapTileLayer, Write_MapTileLayer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Shared layer fields are dropped at their defaults: "Visible", "50", "200" and "0".
		/// </summary>
		private void Write_MapLayer(XmlWriter writer, MapLayer mapLayer)
		{
			WriteElement(writer, mapLayer, m => m.VisibilityMode, "Visible");
			WriteElement(writer, mapLayer, m => m.MinimumZoom, "50");
			WriteElement(writer, mapLayer, m => m.MaximumZoom, "200");
			WriteElement(writer, mapLayer, m => m.Transparency, "0");
		}

		/// <summary>
		/// The layer-level fields come first, then the data region and element names, binding
		/// pairs, field definitions and the spatial data. The spatial data is written as whichever
		/// of its three types matches. DataElementOutput is written only when it is not Output.
		/// </summary>
		private void Write_MapVectorLayer(XmlWriter writer, MapVectorLayer mapVectorLayer)
		{
			Write_MapLayer(writer, mapVectorLayer);
			WriteElement(writer, mapVectorLayer, m => m.MapDataRegionName);
			WriteElement(writer, mapVectorLayer, m => m.DataElementName);
			WriteCollection(writer, "MapBindingFieldPair", mapVectorLayer.MapBindingFieldPairs, Write_MapBindingFieldPair);
			WriteCollection(writer, "MapFieldDefinition", mapVectorLayer.MapFieldDefinitions, Write_MapFieldDefinition);
			WriteElement(writer, mapVectorLayer.MapSpatialData as MapSpatialDataSet, Write_MapSpatialDataSet);
			WriteElement(writer, mapVectorLayer.MapSpatialData as MapSpatialDataRegion, Write_MapSpatialDataRegion);
			WriteElement(writer, mapVectorLayer.MapSpatialData as MapShapefile, Write_MapShapefile);
			if (mapVectorLayer.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", mapVectorLayer.DataElementOutput.ToString());
		}

		/// <summary>
		/// The Name attribute comes first, then the polygon template, rules, center-point template
		/// and rules, and the polygons. The shared vector-layer parts come last.
		/// </summary>
		private void Write_MapPolygonLayer(XmlWriter writer, MapPolygonLayer item)
		{
			writer.WriteAttributeString("Name", item.Name);
			WriteElement(writer, item.MapPolygonTemplate, Write_MapPolygonTemplate);
			// MapPolygonRules has its own writer, which takes its arguments in the other order,
			// opens its own element and writes nothing for null.
			Write_MapPolygonRules(item.MapPolygonRules, writer);
			// The center-point template is a MapMarkerTemplate, so its element is named
			// MapMarkerTemplate. ReadMapPolygonLayer maps that name back to
			// MapCenterPointTemplate.
			WriteElement(writer, item.MapCenterPointTemplate, Write_MapMarkerTemplate);
			// MapCenterPointRules holds a MapPointRules, so the name is given explicitly; the
			// type-named overload would write MapPointRules instead.
			WriteAsElement(writer, "MapCenterPointRules", item.MapCenterPointRules, Write_MapPointRules);
			WriteCollection(writer, "MapPolygon", item.MapPolygons, Write_MapPolygon);
			Write_MapVectorLayer(writer, item);
		}

		/// <summary>
		/// Point layers chain through the vector-layer reader. Their marker template element fills
		/// MapPointTemplate.
		/// </summary>
		private bool ReadMapPointLayer(NamespaceMappingXmlReader reader, MapPointLayer mapPointLayer)
		{
			if (ReadMapVectorLayer(reader, mapPointLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapPoints":
					mapPointLayer.MapPoints.AddRange(ReadCollection<MapPoint>(reader, "MapPoint", null, ReadMapPoint));
					break;
				case "MapMarkerTemplate":
					mapPointLayer.MapPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				case "MapPointRules":
					mapPointLayer.MapPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapPointLayer(XmlWriter writer, MapPointLayer item)
		{
			writer.WriteAttributeString("Name", item.Name);
			WriteElement(writer, item.MapPointTemplate, Write_MapMarkerTemplate);
			// The rules are written under an explicit name, which here equals the type name. A
			// null value writes nothing.
			WriteAsElement(writer, "MapPointRules", item.MapPointRules, Write_MapPointRules);
			WriteCollection(writer, "MapPoint", item.MapPoints, Write_MapPoint);
			Write_MapVectorLayer(writer, item);
		}

		/// <summary>
		/// Line layers chain through the vector-layer reader, then read lines, the line template
		/// and the line rules.
		/// </summary>
		private bool ReadMapLineLayer(NamespaceMappingXmlReader reader, MapLineLayer mapLineLayer)
		{
			if (ReadMapVectorLayer(reader, mapLineLayer))
				return true;
			switch (reader.LocalName)
			{
				case "MapLines":
					mapLineLayer.MapLines.AddRange(ReadCollection<MapLine>(reader, "MapLine", null, ReadMapLine));
					break;
				case "MapLineTemplate":
					mapLineLayer.MapLineTemplate = ReadElement<MapLineTemplate>(reader, ReadMapLineTemplate);
					break;
				case "MapLineRules":
					mapLineLayer.MapLineRules = ReadElement<MapLineRules>(reader, ReadMapLineRules);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapLineLayer(XmlWriter writer, MapLineLayer item)
		{
			writer.WriteAttributeString("Name", item.Name);
			WriteElement(writer, item.MapLineTemplate, Write_MapLineTemplate);
			WriteAsElement(writer, "MapLineRules", item.MapLineRules, Write_MapLineRules);
			WriteCollection(writer, "MapLine", item.MapLines, Write_MapLine);
			Write_MapVectorLayer(writer, item);
		}

		/// <summary>
		/// Tile layers skip the vector-layer reader and go straight to ReadMapLayer. Provider and
		/// TileStyle are converted straight from the text rather than parsed.
		/// </summary>
		private bool ReadMapTileLayer(NamespaceMappingXmlReader reader, MapTileLayer mapTileLayer)
		{
			if (ReadMapLayer(reader, mapTileLayer))
				return true;
			switch (reader.LocalName)
			{
				case "Provider":
					mapTileLayer.Provider = (ExpressionInfo)reader.ReadString();
					break;
				case "TileStyle":
					mapTileLayer.TileStyle = (ExpressionInfo)reader.ReadString();
					break;
				case "MapTiles":
					// A tile can get its Name from the attribute and again from a Name child read
					// by ReadMapTile; the child, read later, wins.
					mapTileLayer.MapTiles.AddRange(ReadCollection<MapTile>(reader, "MapTile", (t, n) => t.Name = n, ReadMapTile));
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
		/// The Name attribute comes first, then the layer fields, TileStyle (dropped at "Road"),
		/// the tiles and UseSecureConnection (dropped at "False"). Provider is last.
		/// </summary>
		private void Write_MapTileLayer(XmlWriter writer, MapTileLayer item)
		{
			writer.WriteAttributeString("Name", item.Name);
			Write_MapLayer(writer, item);
			WriteElement(writer, item, m => m.TileStyle, "Road");
			WriteCollection(writer, "MapTile", item.MapTiles, Write_MapTile);
			WriteElement(writer, item, m => m.UseSecureConnection, false.ToString());
			// Provider is written unless it equals "Bing" under the ExpressionInfo != operator. It
			// goes out through WriteDDElementString with Manager2 rather than the local helpers.
			if (item.Provider != (ExpressionInfo)"Bing")
				RdlWriterExtensions.WriteDDElementString(writer, "Provider", (string)item.Provider, Manager2);
		}

		private bool ReadMapTile(NamespaceMappingXmlReader reader, MapTile mapTile)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapTile.Name = reader.ReadString();
					break;
				case "TileData":
					mapTile.TileData = reader.ReadString();
					break;
				case "MIMEType":
					mapTile.MIMEType = reader.ReadString();
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapTile(XmlWriter writer, MapTile mapTile)
		{
			// Tile names go out as a Name child element, not an attribute; ReadMapTile reads that
			// element back. Each of the three values is dropped when null or empty.
			WriteElement(writer, mapTile, m => m.Name);
			WriteElement(writer, mapTile, m => m.MIMEType);
			WriteElement(writer, mapTile, m => m.TileData);
		}

		/// <summary>
		/// Points read the spatial element members first, then their marker template and
		/// UseCustomPointTemplate.
		/// </summary>
		private bool ReadMapPoint(NamespaceMappingXmlReader reader, MapPoint mapPoint)
		{
			if (ReadMapSpatialElement(reader, mapPoint))
				return true;
			switch (reader.LocalName)
			{
				case "MapMarkerTemplate":
					mapPoint.MapPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				case "UseCustomPointTemplate":
					mapPoint.UseCustomPointTemplate = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapPoint(XmlWriter writer, MapPoint mapPoint)
		{
			// Vector data and fields come first. UseCustomPointTemplate has no default and is
			// written whenever set.
			Write_MapSpatialElement(writer, mapPoint);
			WriteElement(writer, mapPoint, m => m.UseCustomPointTemplate);
			WriteElement(writer, mapPoint.MapPointTemplate, Write_MapMarkerTemplate);
		}

		private bool ReadMapLine(NamespaceMappingXmlReader reader, MapLine mapLine)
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

		private void Write_MapLine(XmlWriter writer, MapLine mapLine)
		{
			Write_MapSpatialElement(writer, mapLine);
			// UseCustomLineTemplate is converted to a string and written through the plain string
			// overload. It has no default and is dropped only when null or empty.
			WriteElement(writer, "UseCustomLineTemplate", (string)mapLine.UseCustomLineTemplate);
			WriteElement(writer, mapLine.MapLineTemplate, Write_MapLineTemplate);
		}

		/// <summary>
		/// Line templates chain through the spatial element template reader. Width and
		/// LabelPlacement are parsed as plain expressions.
		/// </summary>
		private bool ReadMapLineTemplate(NamespaceMappingXmlReader reader, MapLineTemplate mapLineTemplate)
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

		private void Write_MapLineTemplate(XmlWriter writer, MapLineTemplate mapLineTemplate)
		{
			// The shared template parts are written first. Width is dropped at "3.75pt" and
			// LabelPlacement at Above.
			Write_MapSpatialElementTemplate(writer, mapLineTemplate);
			WriteElement(writer, mapLineTemplate, m => m.Width, "3.75pt");
			WriteElement(writer, mapLineTemplate, m => m.LabelPlacement, MapLineTemplate.LineLabelPlacement.Above);
		}

		/// <summary>
		/// Marker templates chain through the point template reader, which chains through the
		/// spatial element template reader. A marker template therefore accepts style, label,
		/// tooltip, offsets, size and label placement before its own MapMarker.
		/// </summary>
		private bool ReadMapMarkerTemplate(NamespaceMappingXmlReader reader, MapMarkerTemplate mapMarkerTemplate)
		{
			if (ReadMapPointTemplate(reader, mapMarkerTemplate))
				return true;
			if (reader.LocalName == "MapMarker")
			{
				mapMarkerTemplate.MapMarker = ReadElement<MapMarker>(reader, ReadMapMarker);
			}
			else
				return false;
			return true;
		}

		private bool ReadMapPointTemplate(NamespaceMappingXmlReader reader, MapPointTemplate mapPointTemplate)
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

		private void Write_MapPointTemplate(XmlWriter writer, MapPointTemplate mapPointTemplate)
		{
			// The shared template parts come first. Size is dropped at "5.25pt" and LabelPlacement
			// at Bottom.
			Write_MapSpatialElementTemplate(writer, mapPointTemplate);
			WriteElement(writer, mapPointTemplate, m => m.Size, "5.25pt");
			WriteElement(writer, mapPointTemplate, p => p.LabelPlacement, MapPointTemplate.MapPointLabelPlacement.Bottom);
		}

		private void Write_MapMarkerTemplate(XmlWriter writer, MapMarkerTemplate mapMarkerTemplate)
		{
			// The point template parts are written first, then the marker in a MapMarker element
			// when one is set.
			Write_MapPointTemplate(writer, mapMarkerTemplate);
			WriteElement(writer, mapMarkerTemplate.MapMarker, Write_MapMarker);
		}

		/// <summary>
		/// Field name and binding expression are both plain expressions, read without chaining.
		/// </summary>
		private bool ReadMapBindingFieldPair(NamespaceMappingXmlReader reader, MapBindingFieldPair mapBindingFieldPair)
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

		private void Write_MapBindingFieldPair(XmlWriter writer, MapBindingFieldPair mapBindingFieldPair)
		{
			WriteElement(writer, mapBindingFieldPair, m => m.FieldName);
			// BindingExpression uses isNullable true, so every written pair carries a
			// BindingExpression element, empty when unset.
			WriteElement(writer, mapBindingFieldPair, m => m.BindingExpression, true);
		}

		private bool ReadMapFieldDefinition(NamespaceMappingXmlReader reader, MapFieldDefinition mapFieldDefinition)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapFieldDefinition.Name = reader.ReadString();
					break;
				case "DataType":
					// DataType is read through ReadEnum with the current value passed in.
					mapFieldDefinition.DataType = RdlReaderExtensions.ReadEnum(reader, mapFieldDefinition.DataType, false);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapFieldDefinition(XmlWriter writer, MapFieldDefinition mapFieldDefinition)
		{
			WriteElement(writer, mapFieldDefinition, m => m.Name);
			// DataType is written by its enum name on every definition, with no default test.
			writer.WriteElementString("DataType", mapFieldDefinition.DataType.ToString());
		}

		/// <summary>
		/// A point rule holds one color rule, taken from any of three element names; the last one
		/// read wins. Marker and size rules have their own properties.
		/// </summary>
		private bool ReadMapPointRules(NamespaceMappingXmlReader reader, MapPointRules mapPointRules)
		{
			switch (reader.LocalName)
			{
				case "MapColorRangeRule":
					mapPointRules.MapColorRule = ReadElement<MapColorRangeRule>(reader, ReadMapColorRangeRule);
					break;
				case "MapCustomColorRule":
					mapPointRules.MapColorRule = ReadElement<MapCustomColorRule>(reader, ReadMapCustomColorRule);
					break;
				case "MapColorPaletteRule":
					mapPointRules.MapColorRule = ReadElement<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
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
		/// The color rule goes through three as-casts, so at most the element for its actual type
		/// is written. The marker and size rules follow.
		/// </summary>
		private void Write_MapPointRules(XmlWriter writer, MapPointRules mapPointRules)
		{
			WriteElement(writer, mapPointRules.MapColorRule as MapColorRangeRule, Write_MapColorRangeRule);
			WriteElement(writer, mapPointRules.MapColorRule as MapCustomColorRule, Write_MapCustomColorRule);
			WriteElement(writer, mapPointRules.MapColorRule as MapColorPaletteRule, Write_MapColorPaletteRule);
			WriteElement(writer, mapPointRules.MapMarkerRule, Write_MapMarkerRule);
			WriteElement(writer, mapPointRules.MapSizeRule, Write_MapSizeRule);
		}

		/// <summary>
		/// Shared reader for the appearance fields of marker, size and color rules, each of which
		/// calls it before checking its own names.
		/// </summary>
		private bool ReadMapAppearanceRule(NamespaceMappingXmlReader reader, MapAppearanceRule mapAppearanceRule)
		{
			switch (reader.LocalName)
			{
				case "DataValue":
					mapAppearanceRule.DataValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DistributionType":
					mapAppearanceRule.DistributionType = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "BucketCount":
					mapAppearanceRule.BucketCount = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "StartValue":
					mapAppearanceRule.StartValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndValue":
					mapAppearanceRule.EndValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapBuckets":
					mapAppearanceRule.MapBuckets.AddRange(ReadCollection<MapBucket>(reader, "MapBucket", null, ReadMapBucket));
					break;
				case "LegendName":
					// LegendName is parsed as an expression and then converted back to a string
					// for the property.
					mapAppearanceRule.LegendName = (string)ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LegendText":
					mapAppearanceRule.LegendText = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementName":
					mapAppearanceRule.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					mapAppearanceRule.DataElementOutput = RdlReaderExtensions.ReadEnum(reader, mapAppearanceRule.DataElementOutput, false);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Marker rules add the MapMarkers collection to the appearance fields; each marker is read
		/// by ReadMapMarker.
		/// </summary>
		private bool ReadMapMarkerRule(NamespaceMappingXmlReader reader, MapMarkerRule mapMarkerRule)
		{
			if (ReadMapAppearanceRule(reader, mapMarkerRule))
				return true;
			if (reader.LocalName == "MapMarkers")
			{
				mapMarkerRule.MapMarkers.AddRange(ReadCollection<MapMarker>(reader, "MapMarker", null, ReadMapMarker));
			}
			else
				return false;
			return true;
		}

		/// <summary>
		/// Size rules add StartSize and EndSize, both plain expressions, to the appearance fields.
		/// </summary>
		private bool ReadMapSizeRule(NamespaceMappingXmlReader reader, MapSizeRule mapSizeRule)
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

		private void Write_MapSizeRule(XmlWriter writer, MapSizeRule mapSizeRule)
		{
			// StartSize and EndSize have no defaults and go before the appearance parts, the
			// reverse of the marker rule.
			WriteElement(writer, mapSizeRule, m => m.StartSize);
			WriteElement(writer, mapSizeRule, m => m.EndSize);
			Write_MapAppearanceRule(writer, mapSizeRule);
		}

		private void Write_MapMarkerRule(XmlWriter writer, MapMarkerRule mapMarkerRule)
		{
			// The appearance parts come first, then the markers wrapped in MapMarkers.
			Write_MapAppearanceRule(writer, mapMarkerRule);
			WriteCollection(writer, "MapMarker", mapMarkerRule.MapMarkers, Write_MapMarker);
		}

		/// <summary>
		/// Bucket bounds are plain expressions with no numeric result type.
		/// </summary>
		private bool ReadMapBucket(NamespaceMappingXmlReader reader, MapBucket mapBucket)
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

		private void Write_MapBucket(XmlWriter writer, MapBucket mapBucket)
		{
			// Both bounds are written only when set, with no default.
			WriteElement(writer, mapBucket, m => m.StartValue);
			WriteElement(writer, mapBucket, m => m.EndValue);
		}

		/// <summary>
		/// A marker holds its style expression and an optional image built by ReadElement.
		/// </summary>
		private bool ReadMapMarker(NamespaceMappingXmlReader reader, MapMarker mapMarker)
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

		private void Write_MapMarker(XmlWriter writer, MapMarker mapMarker)
		{
			// MapMarkerStyle is dropped at None. The image gets its own MapMarkerImage element
			// when set.
			WriteElement(writer, mapMarker, m => m.MapMarkerStyle, MapMarker.MarkerStyle.None);
			WriteElement(writer, mapMarker.MapMarkerImage, Write_MapMarkerImage);
		}

		/// <summary>
		/// All image members are read as plain expressions.
		/// </summary>
		private bool ReadMapMarkerImage(NamespaceMappingXmlReader reader, MapMarkerImage mapMarkerImage)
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
				case "ResizeMode":
					mapMarkerImage.ResizeMode = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TransparentColor":
					mapMarkerImage.TransparentColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapMarkerImage(XmlWriter writer, MapMarkerImage mapMarkerImage)
		{
			// Source is dropped at Embedded, TransparentColor at "White" and ResizeMode at
			// AutoFit. Value and MIMEType are written whenever set.
			WriteElement(writer, mapMarkerImage, m => m.Source, ImageSource.Embedded);
			WriteElement(writer, mapMarkerImage, m => m.Value);
			WriteElement(writer, mapMarkerImage, m => m.MIMEType);
			WriteElement(writer, mapMarkerImage, m => m.TransparentColor, "White");
			WriteElement(writer, mapMarkerImage, m => m.ResizeMode, ResizeModes.AutoFit);
		}

		/// <summary>
		/// Line rules accept the three color rule elements (the last one read wins) and a size
		/// rule.
		/// </summary>
		private bool ReadMapLineRules(NamespaceMappingXmlReader reader, MapLineRules mapLineRules)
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

		private void Write_MapLineRules(XmlWriter writer, MapLineRules mapLineRules)
		{
			// Line rules are written like point rules, without a marker rule.
			WriteElement(writer, mapLineRules.MapColorRule as MapColorRangeRule, Write_MapColorRangeRule);
			WriteElement(writer, mapLineRules.MapColorRule as MapCustomColorRule, Write_MapCustomColorRule);
			WriteElement(writer, mapLineRules.MapColorRule as MapColorPaletteRule, Write_MapColorPaletteRule);
			WriteElement(writer, mapLineRules.MapSizeRule, Write_MapSizeRule);
		}

		/// <summary>
		/// A spatial data set reads its data set name, spatial field and list of field names.
		/// </summary>
		private bool ReadMapSpatialDataSet(NamespaceMappingXmlReader reader, MapSpatialDataSet mapSpatialDataSet)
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

		private bool ReadMapSpatialDataRegion(NamespaceMappingXmlReader reader, MapSpatialDataRegion mapSpatialDataRegion)
		{
			// Region vector data is converted straight from the text rather than parsed.
			if (reader.LocalName == "VectorData")
			{
				mapSpatialDataRegion.VectorData = (ExpressionInfo)reader.ReadString();
			}
			else
				return false;
			return true;
		}

		private void Write_MapSpatialDataRegion(XmlWriter writer, MapSpatialDataRegion mapSpatialDataRegion)
		{
			WriteElement(writer, mapSpatialDataRegion, m => m.VectorData);
		}

		/// <summary>
		/// The shapefile Source is converted straight from the text; field names are read as for
		/// spatial data sets.
		/// </summary>
		private bool ReadMapShapefile(NamespaceMappingXmlReader reader, MapShapefile mapShapefile)
		{
			switch (reader.LocalName)
			{
				case "Source":
					mapShapefile.Source = (ExpressionInfo)reader.ReadString();
					break;
				case "MapFieldNames":
					mapShapefile.MapFieldNames.AddRange(ReadMapFieldNames(reader));
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapShapefile(XmlWriter writer, MapShapefile mapShapefile)
		{
			WriteElement(writer, mapShapefile, m => m.Source);
			// Field names are written only when there is at least one, inside MapFieldNames with
			// one MapFieldName each. Null or empty entries are skipped inside the list.
			if (mapShapefile.MapFieldNames != null && mapShapefile.MapFieldNames.Any())
			{
				WriteCollection(writer, "MapFieldNames", "MapFieldName", mapShapefile.MapFieldNames);
			}
		}

		/// <summary>
		/// Collects the text of every child element under a field-names element. The child names
		/// are not checked, so any element counts as a field name. It stops at the end tag with the
		/// collection's own local name.
		/// </summary>
		private IEnumerable<ExpressionInfo> ReadMapFieldNames(NamespaceMappingXmlReader reader)
		{
			string parentNodeName = reader.LocalName;
			var items = new List<ExpressionInfo>();
			// The same empty-element guard as in ReadMapLayers: a self-closed list returns empty
			// without reading on.
			if (reader.IsEmptyElement)
				return items;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						items.Add(ExpressionInfo.Parse(reader.ReadString()));
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == parentNodeName)
						{
							return items;
						}
						break;
				}
			}
			return items;
		}

		private void Write_MapSpatialDataSet(XmlWriter writer, MapSpatialDataSet mapSpatialDataSet)
		{
			// DataSetName and SpatialField have no defaults; the field-name list follows when it
			// is not empty.
			WriteElement(writer, mapSpatialDataSet, m => m.DataSetName);
			WriteElement(writer, mapSpatialDataSet, m => m.SpatialField);
			if (mapSpatialDataSet.MapFieldNames != null && mapSpatialDataSet.MapFieldNames.Any())
			{
				WriteCollection(writer, "MapFieldNames", "MapFieldName", mapSpatialDataSet.MapFieldNames);
			}
		}

		/// <summary>
		/// Polygon templates chain through the spatial element template reader. ScaleFactor and the
		/// two center-point offsets are parsed as numbers.
		/// </summary>
		private bool ReadMapPolygonTemplate(NamespaceMappingXmlReader reader, MapPolygonTemplate mapPolygonTemplate)
		{
			if (ReadMapSpatialElementTemplate(reader, mapPolygonTemplate))
				return true;
			switch (reader.LocalName)
			{
				case "ScaleFactor":
					mapPolygonTemplate.ScaleFactor = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "CenterPointOffsetX":
					mapPolygonTemplate.CenterPointOffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "CenterPointOffsetY":
					mapPolygonTemplate.CenterPointOffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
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
		/// Base reader for all spatial element templates. Line, point, marker and polygon templates
		/// reach it before checking their own names.
		/// </summary>
		private bool ReadMapSpatialElementTemplate(NamespaceMappingXmlReader reader, MapSpatialElementTemplate template)
		{
			switch (reader.LocalName)
			{
				case "Style":
					template.Style = ReadSurrogateNamed<Style>("Style", reader);
					break;
				case "Label":
					template.Label = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ToolTip":
					template.ToolTip = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "OffsetX":
					template.OffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "OffsetY":
					template.OffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Number);
					break;
				case "ActionInfo":
					template.ActionInfo = ReadSurrogateNamed<ActionInfo>("ActionInfo", reader);
					break;
				case "Hidden":
					template.Hidden = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementName":
					template.DataElementName = reader.ReadString();
					break;
				case "DataElementLabel":
					template.DataElementLabel = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementOutput":
					template.DataElementOutput = RdlReaderExtensions.ReadEnum(reader, template.DataElementOutput, false);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapSpatialElementTemplate(XmlWriter writer, MapSpatialElementTemplate template)
		{
			// Style and ActionInfo are written only when not empty. Hidden, Label, ToolTip,
			// DataElementName and DataElementLabel have no defaults, the offsets are dropped at
			// "0", and DataElementOutput is written only when not Output.
			WriteNonEmptyValue(writer, template.Style);
			WriteNonEmptyValue(writer, template.ActionInfo);
			WriteElement(writer, template, m => m.Hidden);
			WriteElement(writer, template, m => m.OffsetX, 0d);
			WriteElement(writer, template, m => m.OffsetY, 0d);
			WriteElement(writer, template, m => m.Label);
			WriteElement(writer, template, m => m.ToolTip);
			WriteElement(writer, template, m => m.DataElementName);
			if (template.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", template.DataElementOutput.ToString());
			WriteElement(writer, template, m => m.DataElementLabel);
		}

		private void Write_MapPolygonTemplate(XmlWriter writer, MapPolygonTemplate mapPolygonTemplate)
		{
			// The polygon template writes its own fields before the shared template parts, unlike
			// line and point templates. ScaleFactor is dropped at "1" and the offsets at "0".
			WriteElement(writer, mapPolygonTemplate, m => m.ScaleFactor, 1d);
			WriteElement(writer, mapPolygonTemplate, m => m.CenterPointOffsetX, 0d);
			WriteElement(writer, mapPolygonTemplate, m => m.CenterPointOffsetY, 0d);
			WriteElement(writer, mapPolygonTemplate, m => m.ShowLabel, MapPolygonTemplate.PolygonShowLabel.Auto);
			WriteElement(writer, mapPolygonTemplate, m => m.LabelPlacement, MapPolygonTemplate.PolygonLabelPlacement.MiddleCenter);
			Write_MapSpatialElementTemplate(writer, mapPolygonTemplate);
		}

		/// <summary>
		/// Polygon rules accept only the three color rule elements, and the last one read wins.
		/// </summary>
		private bool ReadMapPolygonRules(NamespaceMappingXmlReader reader, MapPolygonRules mapPolygonRules)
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

		private void Write_MapPolygonRules(MapPolygonRules mapPolygonRules, XmlWriter writer)
		{
			// Writes nothing for null rules. Rules whose color rule is null or of none of the
			// three types still give an empty MapPolygonRules element.
			if (mapPolygonRules == null)
				return;
			writer.WriteStartElement("MapPolygonRules");
			WriteElement(writer, mapPolygonRules.MapColorRule as MapColorRangeRule, Write_MapColorRangeRule);
			WriteElement(writer, mapPolygonRules.MapColorRule as MapCustomColorRule, Write_MapCustomColorRule);
			WriteElement(writer, mapPolygonRules.MapColorRule as MapColorPaletteRule, Write_MapColorPaletteRule);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Range rules chain through the color rule reader and then the appearance rule reader, and
		/// only then read the three colors.
		/// </summary>
		private bool ReadMapColorRangeRule(NamespaceMappingXmlReader reader, MapColorRangeRule mapColorRangeRule)
		{
			if (ReadMapColorRule(reader, mapColorRangeRule))
				return true;
			switch (reader.LocalName)
			{
				case "StartColor":
					mapColorRangeRule.StartColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MiddleColor":
					mapColorRangeRule.MiddleColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndColor":
					mapColorRangeRule.EndColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapAppearanceRule(XmlWriter writer, MapAppearanceRule mapAppearanceRule)
		{
			// DataValue, LegendName, LegendText and DataElementName have no defaults.
			// DistributionType is dropped at Optimal.
			WriteElement(writer, mapAppearanceRule, m => m.DataValue);
			WriteElement(writer, mapAppearanceRule, m => m.DistributionType, MapRuleDistributionType.Optimal);
			// The integer 5 binds to the double overload, so a BucketCount of "5" is left out.
			WriteElement(writer, mapAppearanceRule, m => m.BucketCount, 5);
			// StartValue and EndValue use isNullable true, so every appearance rule writes both,
			// empty when unset.
			WriteElement(writer, mapAppearanceRule, m => m.StartValue, true);
			WriteElement(writer, mapAppearanceRule, m => m.EndValue, true);
			WriteElement(writer, mapAppearanceRule, m => m.LegendName);
			WriteElement(writer, mapAppearanceRule, m => m.LegendText);
			WriteElement(writer, mapAppearanceRule, m => m.DataElementName);
			// Buckets are wrapped in MapBuckets. The wrapper is left out when there are no
			// buckets.
			WriteCollection(writer, "MapBuckets", "MapBucket", mapAppearanceRule.MapBuckets, Write_MapBucket);
			if (mapAppearanceRule.DataElementOutput != DataElementOutput.Output)
				writer.WriteElementString("DataElementOutput", mapAppearanceRule.DataElementOutput.ToString());
		}

		private void Write_MapColorRule(XmlWriter writer, MapColorRule mapColorRule)
		{
			// ShowInColorScale has no default and goes before the appearance parts.
			WriteElement(writer, mapColorRule, m => m.ShowInColorScale);
			Write_MapAppearanceRule(writer, mapColorRule);
		}

		private void Write_MapColorRangeRule(XmlWriter writer, MapColorRangeRule mapColorRangeRule)
		{
			// StartColor is dropped at "Green", MiddleColor at "Yellow" and EndColor at "Red". The
			// color rule and appearance parts come after them.
			WriteElement(writer, mapColorRangeRule, m => m.StartColor, "Green");
			WriteElement(writer, mapColorRangeRule, m => m.MiddleColor, "Yellow");
			WriteElement(writer, mapColorRangeRule, m => m.EndColor, "Red");
			Write_MapColorRule(writer, mapColorRangeRule);
		}

		/// <summary>
		/// Color rules try the appearance fields first, then their own ShowInColorScale.
		/// </summary>
		private bool ReadMapColorRule(NamespaceMappingXmlReader reader, MapColorRule mapColorRule)
		{
			if (ReadMapAppearanceRule(reader, mapColorRule))
				return true;
			if (reader.LocalName == "ShowInColorScale")
			{
				mapColorRule.ShowInColorScale = ExpressionInfo.Parse(reader.ReadString());
			}
			else
				return false;
			return true;
		}

		private bool ReadMapColorPaletteRule(NamespaceMappingXmlReader reader, MapColorPaletteRule mapColorPaletteRule)
		{
			if (ReadMapColorRule(reader, mapColorPaletteRule))
				return true;
			if (reader.LocalName == "Palette")
			{
				mapColorPaletteRule.Palette = ExpressionInfo.Parse(reader.ReadString());
			}
			else
				return false;
			return true;
		}

		private void Write_MapColorPaletteRule(XmlWriter writer, MapColorPaletteRule mapColorPaletteRule)
		{
			// Palette is dropped at "Random". The color rule parts follow it.
			WriteElement(writer, mapColorPaletteRule, m => m.Palette, "Random");
			Write_MapColorRule(writer, mapColorPaletteRule);
		}

		private bool ReadMapCustomColorRule(NamespaceMappingXmlReader reader, MapCustomColorRule mapCustomColorRule)
		{
			if (ReadMapColorRule(reader, mapCustomColorRule))
				return true;
			if (reader.LocalName == "MapCustomColors")
			{
				mapCustomColorRule.MapCustomColors.AddRange(ReadMapCustomColors(reader));
			}
			else
				return false;
			return true;
		}

		private void Write_MapCustomColorRule(XmlWriter writer, MapCustomColorRule mapCustomColorRule)
		{
			// The color rule parts come first and the color list last, wrapped in MapCustomColors;
			// null or empty colors are skipped.
			Write_MapColorRule(writer, mapCustomColorRule);
			WriteCollection(writer, "MapCustomColors", "MapCustomColor", mapCustomColorRule.MapCustomColors);
		}

		/// <summary>
		/// Reads the custom color list, adding only children named MapCustomColor. The
		/// empty-element guard and the end-tag check work as in ReadMapFieldNames.
		/// </summary>
		private IEnumerable<ExpressionInfo> ReadMapCustomColors(NamespaceMappingXmlReader reader)
		{
			string parentNodeName = reader.LocalName;
			var items = new List<ExpressionInfo>();
			if (reader.IsEmptyElement)
				return items;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "MapCustomColor")
						{
							items.Add(ExpressionInfo.Parse(reader.ReadString()));
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == parentNodeName)
						{
							return items;
						}
						break;
				}
			}
			return items;
		}

		/// <summary>
		/// Polygons read the spatial element members first, then their two flags and two optional
		/// templates.
		/// </summary>
		private bool ReadMapPolygon(NamespaceMappingXmlReader reader, MapPolygon mapPolygon)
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
					mapPolygon.MapPolygonTemplate = ReadElement<MapPolygonTemplate>(reader, ReadMapPolygonTemplate);
					break;
				case "MapMarkerTemplate":
					mapPolygon.MapCenterPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapPolygon(XmlWriter writer, MapPolygon mapPolygon)
		{
			Write_MapSpatialElement(writer, mapPolygon);
			WriteElement(writer, mapPolygon.MapCenterPointTemplate, Write_MapMarkerTemplate);
			// Both flags are dropped at "False". The center-point template goes out as
			// MapMarkerTemplate, the name ReadMapPolygon maps back to MapCenterPointTemplate.
			WriteElement(writer, mapPolygon, m => m.UseCustomPolygonTemplate, "False");
			WriteElement(writer, mapPolygon, m => m.UseCustomCenterPointTemplate, "False");
			WriteElement(writer, mapPolygon.MapPolygonTemplate, Write_MapPolygonTemplate);
		}

		/// <summary>
		/// Shared reader for points, lines and polygons. VectorData is kept as plain text, and each
		/// MapField takes its name from its Name attribute.
		/// </summary>
		private bool ReadMapSpatialElement(NamespaceMappingXmlReader reader, MapSpatialElement mapSpatialElement)
		{
			switch (reader.LocalName)
			{
				case "VectorData":
					mapSpatialElement.VectorData = reader.ReadString();
					break;
				case "MapFields":
					mapSpatialElement.MapFields.AddRange(ReadCollection<MapField>(reader, "MapField", (f, n) => f.Name = n, ReadMapField));
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapSpatialElement(XmlWriter writer, MapSpatialElement mapSpatialElement)
		{
			// VectorData is dropped when null or empty. Only the fields returned by
			// MapFieldExtensions.GetFieldsWithValue are written, inside a MapFields wrapper.
			WriteElement(writer, "VectorData", mapSpatialElement.VectorData);
			WriteCollection(writer, "MapField", MapFieldExtensions.GetFieldsWithValue(mapSpatialElement.MapFields), Write_MapField);
		}

		/// <summary>
		/// A field's Name child, read after its Name attribute, overwrites the name set from the
		/// attribute.
		/// </summary>
		private bool ReadMapField(NamespaceMappingXmlReader reader, MapField mapField)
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

		private void Write_MapField(XmlWriter writer, MapField mapField)
		{
			// Name and Value are written on every field with no test, so a null value gives an
			// empty element.
			writer.WriteElementString("Name", mapField.Name);
			writer.WriteElementString("Value", mapField.Value);
		}

		private bool ReadMapDataRegion(NamespaceMappingXmlReader reader, MapDataRegion mapDataRegion)
		{
			switch (reader.LocalName)
			{
				case "DataSetName":
					mapDataRegion.DataSetName = reader.ReadString();
					break;
				case "Filters":
					// Filters are read as a list through the surrogate reader and appended to
					// those already present.
					mapDataRegion.Filters.AddRange(ReadSurrogateNamed<IList<Filter>>("Filters", reader));
					break;
				case "MapMember":
					mapDataRegion.MapMember = ReadElement<MapMember>(reader, ReadMapMember);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapDataRegion(XmlWriter writer, MapDataRegion mapDataRegion)
		{
			// The Name attribute comes first. Filters are written only when the list has entries,
			// and the list is expected to be non-null here.
			writer.WriteAttributeString("Name", mapDataRegion.Name);
			WriteElement(writer, mapDataRegion, m => m.DataSetName);
			WriteElement(writer, mapDataRegion.MapMember, Write_MapMember);
			if (mapDataRegion.Filters.Count > 0)
			{
				WriteSurrogateNamed(mapDataRegion.Filters, "Filters", writer);
			}
		}

		private bool ReadMapMember(NamespaceMappingXmlReader reader, MapMember mapMember)
		{
			// Both Grouping and Group element names are read as the same Grouping surrogate. A
			// nested MapMember becomes ChildMember and is read by this same method, so member
			// chains of any depth are read recursively.
			switch (reader.LocalName)
			{
				case "Grouping":
				case "Group":
					mapMember.Group = ReadSurrogateNamed<Grouping>("Grouping", reader);
					break;
				case "MapMember":
					mapMember.ChildMember = ReadElement<MapMember>(reader, ReadMapMember);
					break;
				default:
					return false;
			}
			return true;
		}

		private void Write_MapMember(XmlWriter writer, MapMember mapMember)
		{
			// The group is written only when not empty. The recursion mirrors ReadMapMember, one
			// MapMember element per level.
			WriteNonEmptyValue(writer, mapMember.Group);
			if (mapMember.ChildMember != null)
			{
				// The child member is written in its own MapMember element after the parent's group.
				WriteElement(writer, mapMember.ChildMember, Write_MapMember);
			}
		}

		/// <summary>Reads a collection element whose children are items of the same element name.</summary>
		/// <typeparam name="T0">The type of item.</typeparam>
		/// <param name="reader">The reader.</param>
		/// <param name="itemName">The element name of one item.</param>
		/// <param name="nameSetter">Sets the item's name from its Name attribute; may be null.</param>
		/// <param name="readItem">Reads one child element of an item; returns false for unknown elements.</param>
		/// <returns>Collection of items.</returns>
		private IEnumerable<T0> ReadCollection<T0>(NamespaceMappingXmlReader reader, string itemName, Action<T0, string> nameSetter, Func<NamespaceMappingXmlReader, T0, bool> readItem)
			where T0 : new()
		{
			string parentNodeName = reader.LocalName;
			var items = new List<T0>();
			if (reader.IsEmptyElement)
				return items;
			while (reader.Read())
			{
				// Each direct child element becomes an item whatever its name. The item is named
				// from its Name attribute when a setter is given, then filled from its children
				// until the end tag named itemName.
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						var item = new T0();
						if (nameSetter != null)
						{
							SetItemName(reader, s => nameSetter(item, s));
						}
						// An empty item element has no content and no end tag, so it is added with
						// default values and the inner loop is skipped.
						if (!reader.IsEmptyElement)
						{
							while (reader.Read())
							{
								if (reader.NodeType == XmlNodeType.Element)
								{
									// Unknown children are skipped whole by ReadUnknownElement, so
									// their descendants never reach readItem.
									if (!readItem(reader, item))
										ReadUnknownElement(itemName, reader);
								}
								else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == itemName)
								{
									break;
								}
							}
						}
						// The item is added even when none of its children matched.
						items.Add(item);
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == parentNodeName)
						{
							// Only the end tag whose local name matches the collection's own ends
							// the read; item end tags are consumed by the inner loop.
							return items;
						}
						break;

					default:
						// Text, whitespace and comment nodes between items are ignored.
						continue;
				}
			}
			return items;
		}

		private void SetItemName(NamespaceMappingXmlReader reader, Action<string> name)
		{
			// With no attributes the setter is never called and the name keeps its default. With
			// attributes but no Name, GetAttribute returns null and the name is set to null.
			if (reader.AttributeCount <= 0)
				return;
			name(reader.GetAttribute("Name"));
			reader.MoveToElement();
		}

		private void ReadUnknownElement(string owner, NamespaceMappingXmlReader reader)
		{
			// The reader is moved to the end of the whole subtree, so the caller's next Read gives
			// the node after the unknown element.
			if (reader.IsEmptyElement)
				return;
			// depth counts open nested elements; the loop stops at the end tag that closes the
			// starting element. Example from <A><B>x</B></A> on A: B sets depth 1, </B> drops it
			// to 0, and </A> finds depth 0 and stops.
			var depth = 0;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
					depth++;
				else if (reader.NodeType == XmlNodeType.EndElement && depth-- == 0)
					break;
			}
		}

		public void WriteElement(XmlWriter writer, string name, string value)
		{
			// Null or empty text writes nothing, so no empty element is produced for an unset
			// string.
			if (!string.IsNullOrEmpty(value))
			{
				writer.WriteElementString(name, value);
			}
		}

		private void WriteAsElement<T0>(XmlWriter writer, string name, T0 mapLimits, Action<XmlWriter, T0> action)
			where T0 : class
		{
			// A null item writes nothing at all, not even an empty element. This is what lets the
			// as-cast calls above pick one subtype.
			if (mapLimits == null)
				return;
			writer.WriteStartElement(name);
			action(writer, mapLimits);
			writer.WriteEndElement();
		}

		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, string>> expression)
		{
			// The lambda is compiled on each call to read the value. Its body must be a plain
			// member access such as m => m.Name, whose member name becomes the element name; any
			// other body shape makes the MemberExpression cast throw.
			var value = expression.Compile().Invoke(item);
			var name = ((MemberExpression) expression.Body).Member.Name;
			WriteElement(writer, name, value);
		}

		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, ExpressionInfo>> expr, bool isNullable = false)
		{
			// No default: any set value is written, and isNullable decides whether an unset value
			// gives an empty element.
			WriteElement(writer, item, expr, isNullable, null);
		}

		// The default may be given as text or as a number; a value equal to it is left out.
		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, ExpressionInfo>> expr, string defaultValue)
		{
			WriteElement(writer, item, expr, false, defaultValue);
		}

		// An enum default is compared by its member name.
		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, ExpressionInfo>> expr, Enum defaultValue)
		{
			// The enum member name becomes the default text, for example MapUnit.Percentage gives
			// "Percentage".
			WriteElement(writer, item, expr, false, defaultValue.ToString());
		}

		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, ExpressionInfo>> expr, double defaultValue)
		{
			// Example: double.NaN gives "NaN", 20000d gives "20000" and 0d gives "0", so only text
			// in exactly these forms (ignoring case) is left out.
			WriteElement(writer, item, expr, false, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		private void WriteElement<T0>(XmlWriter writer, T0 item, Expression<Func<T0, ExpressionInfo>> expr, bool isNullable, string defaultValue)
		{
			// Every ExpressionInfo overload ends here, with the element name taken from the member
			// the lambda reads.
			var value = expr.Compile().Invoke(item);
			var name = ((MemberExpression)expr.Body).Member.Name;
			WriteElement(writer, name, value, isNullable, defaultValue);
		}

		private static void WriteElement(XmlWriter writer, string name, ExpressionInfo value, bool isNullable, string defaultValue)
		{
			// The value's text is written only when the value is not EmptyString, not null, and
			// differs from defaultValue ignoring case. Otherwise, with isNullable, an empty
			// element is written, which also happens when the value equals the default. A null
			// defaultValue never matches a non-null value's text.
			if (value != ExpressionInfo.EmptyString && value != null && !StringComparer.InvariantCultureIgnoreCase.Equals(value.ToString(), defaultValue))
			{
				writer.WriteElementString(name, (string)value);
			}
			else if (isNullable)
			{
				writer.WriteElementString(name, null);
			}
		}

		private void WriteElement<T0>(XmlWriter writer, T0 item, Action<XmlWriter, T0> action) where T0 : class
		{
			// The name comes from the type argument T0, not from the object's runtime type. A
			// value passed as "x as MapCustomView" is therefore written as MapCustomView.
			var name = typeof(T0).Name;
			WriteAsElement(writer, name, item, action);
		}

		private void WriteCollection<T0>(XmlWriter writer, string elementName, ICollection<T0> items, Action<XmlWriter, T0> action) where T0 : class
		{
			// The wrapper name is the item name plus "s", for example "MapTitle" gives
			// "MapTitles".
			var definition = $"{elementName}s";
			WriteCollection(writer, definition, elementName, items, action);
		}

		private void WriteCollection<T0>(XmlWriter writer, string elementName, string itemElementName, ICollection<T0> items, Action<XmlWriter, T0> action) where T0 : class
		{
			// A null or empty collection writes nothing. Each item gets its own itemElementName
			// element, and null items write nothing through WriteAsElement.
			if (items == null || items.Count == 0)
				return;
			writer.WriteStartElement(elementName);
			foreach (T0 multiValueItem in items)
			{
				WriteAsElement(writer, itemElementName, multiValueItem, action);
			}
			writer.WriteEndElement();
		}

		private void WriteCollection(XmlWriter writer, string elementName, string itemElementName, ICollection<ExpressionInfo> items)
		{
			// A null or empty list writes nothing. A list whose entries are all null or
			// EmptyString still gives an empty wrapper element.
			if (items == null || items.Count == 0)
				return;
			writer.WriteStartElement(elementName);
			foreach (var multiValueItem in items)
			{
				if (multiValueItem != null && multiValueItem != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString(itemElementName, (string) multiValueItem);
				}
			}
			writer.WriteEndElement();
		}

		private static bool IsEqualWith(ExpressionInfo info, string value)
		{
			// A null expression never equals anything. Otherwise the text is compared with value
			// under the invariant culture, ignoring case.
			if (null == info)
				return false;
			return StringComparer.InvariantCultureIgnoreCase.Equals(info.ToString(), value);
		}

		private T0 ReadElement<T0>(NamespaceMappingXmlReader reader, Func<NamespaceMappingXmlReader, T0, bool> func)
			where T0 : new()
		{
			return ReadAttributesAndChildren(reader, new T0(), (item, r, parentStreamer) => func(r, item), null);
		}
	}
}
