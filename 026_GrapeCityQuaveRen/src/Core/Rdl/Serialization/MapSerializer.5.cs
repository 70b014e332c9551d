/*
 * Reads and writes the XML for map point, line and tile layers and the pieces inside them: points,
 * tiles, line and marker templates, binding field pairs, field definitions and point rules. Each
 * Read method is a per-element callback: it gets the reader on a child element, returns true if it
 * consumed that element by its LocalName, and false so its caller can treat the element as
 * unrecognised. Readers for derived types first offer the element to the base-type reader and use
 * their own switch only when that reader declines. Write methods emit the Name attribute first,
 * then child elements, handing shared parts to base-type writers.
 */
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed partial class MapSerializer : ElementSerializer<Map>
	{
		/// <summary>
		/// The vector-layer reader gets the first chance at every element. Only names it declines
		/// reach the switch, and an unmatched name returns false.
		/// </summary>
		private bool ReadMapPointLayerContent(ReportXmlReader reader, MapPointLayer mapPointLayer)
		{
			if (!ReadMapVectorLayer(reader, mapPointLayer))
			{
				switch (reader.LocalName)
				{
					case "MapPoints":
						// AddRange appends, so the points of several MapPoints elements accumulate
						// instead of replacing each other. No naming callback is passed, unlike
						// for tiles.
						mapPointLayer.MapPoints.AddRange(ReadCollection<MapPoint>(reader, "MapPoint", null, ReadMapPoint));
						return true;
					case "MapMarkerTemplate":
						mapPointLayer.MapPointTemplate = ReadObject<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
						return true;
					case "MapPointRules":
						mapPointLayer.MapPointRules = ReadObject<MapPointRules>(reader, ReadMapPointRules);
						return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The Name attribute must be written while the start tag is still open, so it precedes
		/// every child element. The child order here differs from nothing the reader needs, because
		/// reading dispatches by element name.
		/// </summary>
		private void WriteMapPointLayerContent(XmlWriter writer, MapPointLayer mapPointLayer)
		{
			writer.WriteAttributeString("Name", mapPointLayer.Name);
			WriteNamedObject(writer, mapPointLayer.MapPointTemplate, WriteMapMarkerTemplate);
			WriteObjectElement(writer, "MapPointRules", mapPointLayer.MapPointRules, WriteMapPointRules);
			WriteItems(writer, "MapPoint", mapPointLayer.MapPoints, WriteMapPoint);
			WriteMapVectorLayer(writer, mapPointLayer);
		}

		/// <summary>
		/// This mirrors ReadMapPointLayerContent for line layers. Rules are read with
		/// ReadLineRules, the counterpart of WriteLineRules below.
		/// </summary>
		private bool ReadMapLineLayerContent(ReportXmlReader reader, MapLineLayer mapLineLayer)
		{
			if (!ReadMapVectorLayer(reader, mapLineLayer))
			{
				switch (reader.LocalName)
				{
					case "MapLines":
						mapLineLayer.MapLines.AddRange(ReadCollection<MapLine>(reader, "MapLine", null, ReadMapLine));
						return true;
					case "MapLineTemplate":
						mapLineLayer.MapLineTemplate = ReadObject<MapLineTemplate>(reader, ReadMapLineTemplate);
						return true;
					case "MapLineRules":
						mapLineLayer.MapLineRules = ReadObject<MapLineRules>(reader, ReadLineRules);
						return true;
				}
				return false;
			}
			return true;
		}

		private void WriteMapLineLayerContent(XmlWriter writer, MapLineLayer mapLineLayer)
		{
			writer.WriteAttributeString("Name", mapLineLayer.Name);
			WriteNamedObject(writer, mapLineLayer.MapLineTemplate, WriteMapLineTemplate);
			WriteObjectElement(writer, "MapLineRules", mapLineLayer.MapLineRules, WriteLineRules);
			WriteItems(writer, "MapLine", mapLineLayer.MapLines, WriteMapLine);
			WriteMapVectorLayer(writer, mapLineLayer);
		}

		/// <summary>
		/// Tile layers go through ReadMapLayerProperties, not ReadMapVectorLayer, so only the
		/// common layer properties are shared with the other layer kinds.
		/// </summary>
		private bool ReadMapTileLayerContent(ReportXmlReader reader, MapTileLayer mapTileLayer)
		{
			if (!ReadMapLayerProperties(reader, mapTileLayer))
			{
				// Provider is matched only in the extension namespace. A Provider element in any
				// other namespace falls through to the switch, matches no case and returns false.
				if (RdlNamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI) && reader.LocalName == "Provider")
				{
					mapTileLayer.Provider = (ExpressionInfo)reader.ReadString();
					return true;
				}
				switch (reader.LocalName)
				{
					case "UseSecureConnection":
						// UseSecureConnection goes through ExpressionInfo.Parse, while TileStyle
						// and Provider use the explicit string conversion.
						mapTileLayer.UseSecureConnection = ExpressionInfo.Parse(reader.ReadString());
						return true;
					case "TileStyle":
						mapTileLayer.TileStyle = (ExpressionInfo)reader.ReadString();
						return true;
					case "MapTiles":
						// Tiles pass a naming callback, so each tile's Name is set from the name
						// that ReadCollection supplies.
						mapTileLayer.MapTiles.AddRange(ReadCollection<MapTile>(reader, "MapTile", (tile, name) => tile.Name = name, ReadMapTile));
						return true;
				}
				return false;
			}
			return true;
		}

		private void WriteMapTileLayerContent(XmlWriter writer, MapTileLayer mapTileLayer)
		{
			writer.WriteAttributeString("Name", mapTileLayer.Name);
			WriteMapLayerProperties(writer, mapTileLayer);
			// The default values passed here are "Road" for TileStyle and "False" for
			// UseSecureConnection.
			WriteExpressionWithDefault(writer, mapTileLayer, m => m.TileStyle, "Road");
			WriteItems(writer, "MapTile", mapTileLayer.MapTiles, WriteMapTile);
			WriteExpressionWithDefault(writer, mapTileLayer, m => m.UseSecureConnection, "False");

			// Provider is written only when it differs from the "Bing" expression. It is written
			// with the "dd" prefix in the extension namespace, which is the namespace the reader
			// checks for.
			if (mapTileLayer.Provider != (ExpressionInfo)"Bing")
			{
				writer.WriteElementString("dd", "Provider",
					RdlNamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)mapTileLayer.Provider);
			}
		}

		/// <summary>
		/// Tile fields are kept as plain strings with no expression parsing. Any other element name
		/// returns false.
		/// </summary>
		private bool ReadMapTile(ReportXmlReader reader, MapTile mapTile)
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

		private void WriteMapTile(XmlWriter writer, MapTile mapTile)
		{
			WriteStringProperty(writer, mapTile, m => m.Name);
			WriteStringProperty(writer, mapTile, m => m.MIMEType);
			WriteStringProperty(writer, mapTile, m => m.TileData);
		}

		/// <summary>
		/// The spatial-element reader is tried first. The cases here break to the shared return
		/// true, and only the default case reports an unknown element.
		/// </summary>
		private bool ReadMapPoint(ReportXmlReader reader, MapPoint mapPoint)
		{
			if (!ReadMapSpatialElement(reader, mapPoint))
			{
				switch (reader.LocalName)
				{
					case "UseCustomPointTemplate":
						mapPoint.UseCustomPointTemplate = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "MapMarkerTemplate":
						mapPoint.MapPointTemplate = ReadObject<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
						break;
					default:
						return false;
				}
			}
			return true;
		}

		private void WriteMapPoint(XmlWriter writer, MapPoint mapPoint)
		{
			WriteMapSpatialElement(writer, mapPoint);
			WriteExpression(writer, mapPoint, m => m.UseCustomPointTemplate, false);
			WriteNamedObject(writer, mapPoint.MapPointTemplate, WriteMapMarkerTemplate);
		}

		/// <summary>
		/// Elements the spatial-element-template reader declines are checked here for Width and
		/// LabelPlacement. Both are parsed as expressions.
		/// </summary>
		private bool ReadMapLineTemplate(ReportXmlReader reader, MapLineTemplate mapLineTemplate)
		{
			if (!ReadMapSpatialElementTemplate(reader, mapLineTemplate))
			{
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
			}
			return true;
		}

		private void WriteMapLineTemplate(XmlWriter writer, MapLineTemplate mapLineTemplate)
		{
			WriteMapSpatialElementTemplate(writer, mapLineTemplate);
			// The defaults passed are "3.75pt" for Width and Above for LabelPlacement.
			WriteExpressionWithDefault(writer, mapLineTemplate, m => m.Width, "3.75pt");
			WriteExpressionWithDefault(writer, mapLineTemplate, m => m.LabelPlacement, MapLineTemplate.LineLabelPlacement.Above);
		}

		/// <summary>
		/// Marker templates resolve in a chain: marker template, then point template, then spatial
		/// element template. The first level that recognises the name consumes the element.
		/// </summary>
		private bool ReadMapMarkerTemplate(ReportXmlReader reader, MapMarkerTemplate mapMarkerTemplate)
		{
			if (!ReadMapPointTemplate(reader, mapMarkerTemplate))
			{
				switch (reader.LocalName)
				{
					case "MapMarker":
						mapMarkerTemplate.MapMarker = ReadObject<MapMarker>(reader, ReadMapMarker);
						break;
					default:
						return false;
				}
			}
			return true;
		}

		private bool ReadMapPointTemplate(ReportXmlReader reader, MapPointTemplate mapPointTemplate)
		{
			if (!ReadMapSpatialElementTemplate(reader, mapPointTemplate))
			{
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
			}
			return true;
		}

		private void WriteMapPointTemplate(XmlWriter writer, MapPointTemplate mapPointTemplate)
		{
			WriteMapSpatialElementTemplate(writer, mapPointTemplate);
			// The defaults passed are "5.25pt" for Size and Bottom for LabelPlacement.
			WriteExpressionWithDefault(writer, mapPointTemplate, m => m.Size, "5.25pt");
			WriteExpressionWithDefault(writer, mapPointTemplate, m => m.LabelPlacement, MapPointTemplate.MapPointLabelPlacement.Bottom);
		}

		/// <summary>
		/// The inherited point-template fields are written first, then the MapMarker child element.
		/// </summary>
		private void WriteMapMarkerTemplate(XmlWriter writer, MapMarkerTemplate mapMarkerTemplate)
		{
			WriteMapPointTemplate(writer, mapMarkerTemplate);
			WriteNamedObject(writer, mapMarkerTemplate.MapMarker, WriteMapMarker);
		}

		private bool ReadMapBindingFieldPair(ReportXmlReader reader, MapBindingFieldPair mapBindingFieldPair)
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
			WriteExpression(writer, mapBindingFieldPair, m => m.FieldName, false);
			WriteExpression(writer, mapBindingFieldPair, m => m.BindingExpression, true);
		}

		private bool ReadMapFieldDefinition(ReportXmlReader reader, MapFieldDefinition mapFieldDefinition)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapFieldDefinition.Name = reader.ReadString();
					break;
				case "DataType":
					// The field's current DataType is handed to ReadEnum along with the reader.
					mapFieldDefinition.DataType = ReaderExtensions.ReadEnum<MapDataType>(reader, mapFieldDefinition.DataType, false);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapFieldDefinition(XmlWriter writer, MapFieldDefinition mapFieldDefinition)
		{
			WriteStringProperty(writer, mapFieldDefinition, m => m.Name);
            // DataType is always written, using the enum's ToString name, whereas Name goes
            // through WriteStringProperty.
            writer.WriteElementString("DataType", mapFieldDefinition.DataType.ToString());
		}

		/// <summary>
		/// Three element names all store into the single MapColorRule property. If more than one is
		/// present, the one read last is kept.
		/// </summary>
		private bool ReadMapPointRules(ReportXmlReader reader, MapPointRules mapPointRules)
		{
			switch (reader.LocalName)
			{
				case "MapColorRangeRule":
					mapPointRules.MapColorRule = ReadObject<MapColorRangeRule>(reader, ReadMapColorRangeRule);
					break;
				case "MapColorPaletteRule":
					mapPointRules.MapColorRule = ReadObject<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
					break;
				case "MapCustomColorRule":
					mapPointRules.MapColorRule = ReadObject<MapCustomColorRule>(reader, ReadMapCustomColorRule);
					break;
				case "MapMarkerRule":
					mapPointRules.MapMarkerRule = ReadObject<MapMarkerRule>(reader, ReadMarkerRule);
					break;
				case "MapSizeRule":
					mapPointRules.MapSizeRule = ReadObject<MapSizeRule>(reader, ReadSizeRule);
					break;
				default:
					return false;
			}
			return true;
		}

		private void WriteMapPointRules(XmlWriter writer, MapPointRules mapPointRules)
		{
			// Each as-cast yields null unless MapColorRule is of that type, so the one stored rule
			// is offered to the writer for its matching type. The write order of range, custom,
			// then palette does not matter, because reading goes by element name.
			WriteNamedObject(writer, (object)mapPointRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
			WriteNamedObject(writer, (object)mapPointRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
			WriteNamedObject(writer, (object)mapPointRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
			WriteNamedObject(writer, mapPointRules.MapMarkerRule, WriteMarkerRule);
			WriteNamedObject(writer, mapPointRules.MapSizeRule, WriteSizeRule);
		}
	}
}
