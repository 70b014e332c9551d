/*
 * Reads and writes the map-layer part of a report definition as XML. The layer list is dispatched
 * by element name to polygon, point, line and tile readers, with writers for each, along with the
 * templates, points, tiles and binding pairs beneath them. Each Read method gets a reader
 * positioned on one child element and first offers it to the reader for the base type's
 * properties. It then checks its own element names and returns false for any name it does not
 * know, so the calling helper can treat it as unhandled. Each layer writer writes the Name
 * attribute, then its own elements, then the shared vector-layer or layer properties.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Common.Utility;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using RdlExpression = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;

#nullable enable

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    sealed internal partial class MapSurrogate : SurrogateBase
    {
        /// <summary>
        /// Collects every recognised layer element until the closing tag of the element the reader
        /// was on when called, and returns the layers in document order.
        /// </summary>
        private IEnumerable<MapLayer> ReadMapLayers(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadMapLayers");
            // Saved so the loop stops at this element's own end tag rather than at the end tag of
            // any nested layer or child element.
            string end = reader.LocalName;
            var mapLayers = new List<MapLayer>();
            // A self-closing element has no end tag to wait for, so the loop would read past it;
            // an empty list is returned at once instead.
            if (reader.IsEmptyElement)
                return mapLayers;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        MapLayer? mapLayer = null;
                        string? mapLayerName = null;
                        // GetAttribute does not move the reader, and MoveToElement keeps it
                        // positioned on the element itself before Name is read and the element is
                        // handed on. Without attributes, the layer's Name ends up null.
                        if (reader.AttributeCount > 0)
                        {
                            mapLayerName = reader.GetAttribute("Name");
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
                            // An unknown element name adds no layer; it is only logged, and the
                            // loop carries on with the next node.
                            default:
                                Manager.RegisterWarning("Unexpected node for MapTitle: {0},", reader.LocalName);
                                break;
                        }
                        if (mapLayer != null)
                        {
                            // The Name attribute is applied after the element body has been read,
                            // so it overwrites anything the layer reader set.
                            mapLayer.Name = mapLayerName;
                            mapLayers.Add(mapLayer);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == end)
                        {
                            Manager.RegisterVerbose("End ReadMapLayers");
                            return mapLayers;
                        }
                        break;
                }
            }
            // Reached only if the input ends before the matching end tag; the layers read so far
            // are still returned.
            Manager.RegisterVerbose("End ReadMapLayers");
            return mapLayers;
        }

        private void WriteMapLayers(XmlWriter writer, IEnumerable<MapLayer>? mapLayers)
        {
            Manager.RegisterVerbose("Begin WriteMapLayers");
            // An array argument is reused as is, and any other sequence is materialised once so it
            // is not enumerated twice.
            var mapLayersArr = mapLayers as MapLayer[] ?? mapLayers?.ToArray();
            // A null or empty sequence writes nothing at all, not even an empty MapLayers element.
            if (mapLayers == null || !mapLayersArr!.Any())
            {
                Manager.RegisterVerbose("MapLayers pass in is null or empty");
                return;
            }

            writer.WriteStartElement("MapLayers");
            // Each layer goes through four writes, but each `as` cast yields null unless the
            // runtime type matches, so only the matching writer gets a non-null layer.
            foreach (var mapLayer in mapLayersArr)
            {
                Write(writer, mapLayer as MapPolygonLayer, WriteMapPolygonLayer);
                Write(writer, mapLayer as MapPointLayer, WriteMapPointLayer);
                Write(writer, mapLayer as MapLineLayer, WriteMapLineLayer);
                Write(writer, mapLayer as MapTileLayer, WriteMapTileLayer);
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteMapLayers");
        }

        /// <summary>
        /// Holds the visibility, zoom range and transparency properties shared by every layer kind.
        /// It is called from the vector-layer writer and directly from the tile-layer writer.
        /// </summary>
        private void WriteMapLayer(XmlWriter writer, MapLayer mapLayer)
        {
            Write(writer, mapLayer, m => m.VisibilityMode, "Visible");
            Write(writer, mapLayer, m => m.MinimumZoom, "50");
            Write(writer, mapLayer, m => m.MaximumZoom, "200");
            Write(writer, mapLayer, m => m.Transparency, "0");
        }

        /// <summary>
        /// Writes the properties shared by polygon, point and line layers, after each layer's own
        /// elements. The three spatial-data writes follow the same cast pattern, so only the one
        /// matching the runtime type of MapSpatialData receives a non-null value.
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
            // DataElementOutput is written only when it differs from Output. For example, a layer
            // set to NoOutput writes the element, while one left at Output writes nothing.
            if (mapVectorLayer.DataElementOutput != DataElementOutput.Output)
                writer.WriteElementString("DataElementOutput", mapVectorLayer.DataElementOutput.ToString());
        }

        private void WriteMapPolygonLayer(XmlWriter writer, MapPolygonLayer mapPolygonLayer)
        {
            // The Name attribute must be written before any child element, because XmlWriter
            // rejects attributes once element content has started.
            writer.WriteAttributeString("Name", mapPolygonLayer.Name);
            Write(writer, mapPolygonLayer.MapPolygonTemplate, WriteMapPolygonTemplate);
            WriteMapPolygonRules(mapPolygonLayer.MapPolygonRules!, writer);
            Write(writer, mapPolygonLayer.MapCenterPointTemplate, WriteMapMarkerTemplate);
            Write(writer, "MapCenterPointRules", mapPolygonLayer.MapCenterPointRules, WriteMapPointRules);
            WriteCollection(writer, "MapPolygon", mapPolygonLayer.MapPolygons, WriteMapPolygon);
            WriteMapVectorLayer(writer, mapPolygonLayer);
        }

        /// <summary>
        /// Returns true when the current element was consumed. Vector-layer properties get the
        /// first chance, so a name handled there never reaches the point-specific cases.
        /// </summary>
        private bool ReadMapPointLayer(ManagedXmlReader reader, MapPointLayer mapPointLayer)
        {
            if (ReadMapVectorLayer(reader, mapPointLayer)) return true;
            switch (reader.LocalName)
            {
                case "MapMarkerTemplate":
                    mapPointLayer.MapPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                    break;
                case "MapPointRules":
                    mapPointLayer.MapPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
                    break;

                case "MapPoints":
                    // The MapPoints wrapper is read as a collection of MapPoint items, and each
                    // item is filled by ReadMapPoint. The results are appended to any points
                    // already in the list.
                    mapPointLayer.MapPoints.AddRange(ReadCollection<MapPoint>(reader, "MapPoint", null, ReadMapPoint));
                    break;

                default:
                    return false;
                    
            }
            return true;
        }

        private void WriteMapPointLayer(XmlWriter writer, MapPointLayer mapPointLayer)
        {
            writer.WriteAttributeString("Name", mapPointLayer.Name);
            Write(writer, mapPointLayer.MapPointTemplate, WriteMapMarkerTemplate);
            Write(writer, "MapPointRules", mapPointLayer.MapPointRules, WriteMapPointRules);
            // Each point is written with WriteMapPoints, which writes one point's content per
            // collection item.
            WriteCollection(writer, "MapPoint", mapPointLayer.MapPoints, WriteMapPoints);
            WriteMapVectorLayer(writer, mapPointLayer);
        }

        /// <summary>
        /// Follows the same pattern as ReadMapPointLayer. Vector-layer properties are tried first,
        /// then the line template, the rules and the MapLines collection.
        /// </summary>
        private bool ReadMapLineLayer(ManagedXmlReader reader, MapLineLayer mapLineLayer)
        {
            if (ReadMapVectorLayer(reader, mapLineLayer)) return true;
            switch (reader.LocalName)
            {
                case "MapLineTemplate":
                    mapLineLayer.MapLineTemplate = ReadElement<MapLineTemplate>(reader, ReadMapLineTemplate);
                    break;
                case "MapLineRules":
                    mapLineLayer.MapLineRules = ReadElement<MapLineRules>(reader, ReadMapLineRules);
                    break;

                case "MapLines":
                    // Lines are appended to the existing list, so a second MapLines element adds
                    // to the first rather than replacing it.
                    mapLineLayer.MapLines.AddRange(ReadCollection<MapLine>(reader, "MapLine", null, ReadMapLine));
                    break;
                default:
                    return false;

            }
            return true;
        }

        /// <summary>
        /// The order of the steps matters: the attribute comes first, then the line-specific
        /// elements, then the shared vector-layer elements.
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
        /// A tile layer is not a vector layer, so it falls back only to the common layer reader,
        /// not to ReadMapVectorLayer.
        /// </summary>
        private bool ReadMapTileLayer(ManagedXmlReader reader, MapTileLayer mapTileLayer)
        {
            if (ReadMapLayer(reader, mapTileLayer)) return true;
            // Provider is accepted only when the element sits in the extension namespace, and such
            // an element returns straight away. A Provider element in any other namespace falls
            // through to the switch below and is reported as unhandled.
            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                switch (reader.LocalName)
                {
                    case "Provider":
                        mapTileLayer.Provider = (RdlExpression) reader.ReadString();
                        return true;
                }

            switch (reader.LocalName)
            {
                case "TileStyle":
                    mapTileLayer.TileStyle = (RdlExpression) reader.ReadString();
                    break;

                case "MapTiles":
                    // The second argument passes an empty callback, where the other collection
                    // reads here pass null.
                    mapTileLayer.MapTiles.AddRange(ReadCollection<MapTile>(reader, "MapTile", (x, name) => { }, ReadMapTile));
                    break;

                case "UseSecureConnection":
                    mapTileLayer.UseSecureConnection = RdlExpression.Parse(reader.ReadString());
                    break;

                default:
                    return false;
            }

            return true;
        }

        private void WriteMapTileLayer(XmlWriter writer, MapTileLayer mapTileLayer)
        {
            // Name is written as an attribute before WriteMapLayer emits any child elements, for
            // the same XmlWriter ordering reason as in the other layer writers.
            writer.WriteAttributeString("Name", mapTileLayer.Name);
            WriteMapLayer(writer, mapTileLayer);
            Write(writer, mapTileLayer, m => m.TileStyle, "Road");
            WriteCollection(writer, "MapTile", mapTileLayer.MapTiles, WriteMapTile);
            Write(writer, mapTileLayer, m => m.UseSecureConnection, "False");
            // Provider is written only when it is not "Bing". It goes under the "dd" prefix in the
            // extension namespace, which is where ReadMapTileLayer looks for it.
            if (mapTileLayer.Provider != (RdlExpression) "Bing")
                writer.WriteElementString("dd", "Provider", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string) mapTileLayer.Provider);
        }

        /// <summary>
        /// Tile fields are kept as plain strings rather than parsed expressions, unlike most other
        /// values in this class.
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
        /// Writes the three tile fields in the same order that ReadMapTile accepts them. It serves
        /// as the item writer for the MapTile collection.
        /// </summary>
        private void WriteMapTile(System.Xml.XmlWriter writer, MapTile mapTile)
        {
            Write(writer, mapTile, m => m.Name);
            Write(writer, mapTile, m => m.MIMEType);
            Write(writer, mapTile, m => m.TileData);
        }

        /// <summary>
        /// Generic spatial-element properties are tried first. Then come the point-only flag, which
        /// is parsed as an expression, and the point's own marker template.
        /// </summary>
        private bool ReadMapPoint(ManagedXmlReader reader, MapPoint mapPoint)
        {
            if (ReadMapSpatialElement(reader, mapPoint)) return true;
            switch (reader.LocalName)
            {
                case "UseCustomPointTemplate":
                    mapPoint.UseCustomPointTemplate = RdlExpression.Parse(reader.ReadString());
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
        /// Writes the content of a single point, despite the plural name. It mirrors ReadMapPoint
        /// by writing spatial-element properties first.
        /// </summary>
        private void WriteMapPoints(XmlWriter writer, MapPoint mapPoint)
        {
            WriteMapSpatialElement(writer, mapPoint);
            Write(writer, mapPoint, m => m.UseCustomPointTemplate, false);
            Write(writer, mapPoint.MapPointTemplate, WriteMapMarkerTemplate);
        }

        /// <summary>
        /// Templates are read in a chain: anything the spatial-element template reader accepts is
        /// taken there, and only Width and LabelPlacement are specific to lines.
        /// </summary>
        private bool ReadMapLineTemplate(ManagedXmlReader reader, MapLineTemplate mapLineTemplate)
        {
            if (ReadMapSpatialElementTemplate(reader, mapLineTemplate)) return true;
            switch (reader.LocalName)
            {
                case "Width":
                    mapLineTemplate.Width = RdlExpression.Parse(reader.ReadString());
                    break;

                case "LabelPlacement":
                    mapLineTemplate.LabelPlacement = RdlExpression.Parse(reader.ReadString());
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The values passed alongside Width and LabelPlacement are "3.75pt" and the Above
        /// placement.
        /// </summary>
        private void WriteMapLineTemplate(XmlWriter writer, MapLineTemplate mapLineTemplate)
        {
            WriteMapSpatialElementTemplate(writer, mapLineTemplate);
            Write(writer, mapLineTemplate, m => m.Width, "3.75pt");
            Write(writer, mapLineTemplate, m => m.LabelPlacement, MapLineTemplate.LineLabelPlacement.Above);
        }

        /// <summary>
        /// A marker template is read through three levels: spatial-element template, then point
        /// template (Size and LabelPlacement), then the MapMarker element handled here.
        /// </summary>
        private bool ReadMapMarkerTemplate(ManagedXmlReader reader, MapMarkerTemplate mapMarkerTemplate)
        {
            if (ReadMapPointTemplate(reader, mapMarkerTemplate)) return true;
            switch (reader.LocalName)
            {
                case "MapMarker":
                    mapMarkerTemplate.MapMarker = ReadElement<MapMarker>(reader, ReadMapMarker);
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This is the middle level of the marker-template chain; it has no access modifier, so C#
        /// makes it private.
        /// </summary>
        bool ReadMapPointTemplate(ManagedXmlReader reader, MapPointTemplate mapPointTemplate)
        {
            if (ReadMapSpatialElementTemplate(reader, mapPointTemplate)) return true;
            switch (reader.LocalName)
            {
                case "Size":
                    mapPointTemplate.Size = RdlExpression.Parse(reader.ReadString());
                    break;

                case "LabelPlacement":
                    mapPointTemplate.LabelPlacement = RdlExpression.Parse(reader.ReadString());
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the spatial-element template part first, then Size and LabelPlacement, with
        /// "5.25pt" and Bottom passed alongside them.
        /// </summary>
        private void WriteMapPointTemplate(XmlWriter writer, MapPointTemplate mapPointTemplate)
        {
            WriteMapSpatialElementTemplate(writer, mapPointTemplate);
            Write(writer, mapPointTemplate, m => m.Size, "5.25pt");
            Write(writer, mapPointTemplate, m => m.LabelPlacement, MapPointTemplate.MapPointLabelPlacement.Bottom);
        }

        /// <summary>
        /// Mirrors the three-level read chain: the point-template content comes first, then the
        /// MapMarker element.
        /// </summary>
        private void WriteMapMarkerTemplate(XmlWriter writer, MapMarkerTemplate mapMarkerTemplate)
        {
            WriteMapPointTemplate(writer, mapMarkerTemplate);
            Write(writer, mapMarkerTemplate.MapMarker, WriteMapMarker);
        }

        /// <summary>
        /// Has no base reader to defer to. Both fields are parsed as expressions, and any other
        /// element name returns false for the caller to handle.
        /// </summary>
        private bool ReadMapBindingFieldPair(ManagedXmlReader reader, MapBindingFieldPair mapBindingFieldPair)
        {
            switch (reader.LocalName)
            {
                case "FieldName":
                    mapBindingFieldPair.FieldName = RdlExpression.Parse(reader.ReadString());
                    break;

                case "BindingExpression":
                    mapBindingFieldPair.BindingExpression = RdlExpression.Parse(reader.ReadString());
                    break;

                default:
                    return false;
            }

            return true;
        }
    }
}
