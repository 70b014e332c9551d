/*
 * Reads and writes the legend and layer parts of a report map as XML. Each Read handler looks at
 * the reader's current element local name, stores the parsed value on the target object and
 * returns true, or returns false so the caller can try another handler. Layer readers are chained
 * from specific to general: polygon layer, then vector layer, then the properties every layer
 * shares. ReadMapLayers walks the children of the layers element and picks a typed reader per
 * child element, while the Write methods emit the same element names, passing each property's
 * default value alongside it.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using static GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionResultType;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer : ElementSerializer<Map>
    {
        /// <summary>
        /// The Name attribute must be written before any child content, because XmlWriter rejects
        /// attributes once element content has started; this is also why the shared dockable
        /// properties come right after it.
        /// </summary>
        private void WriteMapLegend(XmlWriter writer, MapLegend mapLegend)
        {
            writer.WriteAttributeString("Name", mapLegend.Name);
            WriteMapDockableSubItem(writer, mapLegend);
            WriteExpressionWithDefault(writer, mapLegend, m => m.Layout, MapLegend.LegendLayout.AutoTable);
            // false.ToString() yields "False", so the boolean defaults here are the capitalised
            // string form rather than a bool.
            WriteExpressionWithDefault(writer, mapLegend, m => m.AutoFitTextDisabled, false.ToString());
            WriteExpressionWithDefault(writer, mapLegend, m => m.MinFontSize, "7pt");
            WriteExpressionWithDefault(writer, mapLegend, m => m.InterlacedRows, false.ToString());
            WriteExpressionWithDefault(writer, mapLegend, m => m.InterlacedRowsColor, "LightGray");
            WriteExpressionWithDefault(writer, mapLegend, m => m.EquallySpacedItems, false.ToString());
            // Unlike the other defaults, TextWrapThreshold passes the number 25 rather than a
            // string.
            WriteExpressionWithDefault(writer, mapLegend, m => m.TextWrapThreshold, 25);
            WriteNamedObject(writer, mapLegend.MapLegendTitle, WriteMapLegendTitle);
        }
        /// <summary>
        /// Returns true only for the four title child elements it handles; any other name returns
        /// false and leaves the title unchanged.
        /// </summary>
        private bool ReadMapLegendTitle(ReportXmlReader reader, MapLegendTitle mapLegendTitle)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "Caption":
                    {
                        // Caption, TitleSeparator and TitleSeparatorColor are parsed without a
                        // result type, unlike the layer zoom and transparency values, which are
                        // parsed as Float.
                        mapLegendTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    }
                case "TitleSeparator":
                    {
                        mapLegendTitle.TitleSeparator = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    }
                case "TitleSeparatorColor":
                    {
                        mapLegendTitle.TitleSeparatorColor = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    }
                case "Style":
                    {
                        // Style is a nested object and is read through ReadSurrogate under the
                        // element name "Style" rather than parsed as an expression.
                        mapLegendTitle.Style = ReadSurrogate<Style>("Style", reader);
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }
        private void WriteMapLegendTitle(XmlWriter writer, MapLegendTitle mapLegendTitle)
        {
            // Caption goes through WriteExpression rather than WriteExpressionWithDefault, so no
            // default value is supplied for it.
            WriteExpression(writer, mapLegendTitle, m => m.Caption, false);
            WriteExpressionWithDefault(writer, mapLegendTitle, m => m.TitleSeparator, MapLegendTitle.LegendTitleSeparator.None);
            WriteExpressionWithDefault(writer, mapLegendTitle, m => m.TitleSeparatorColor, "Gray");
            // The Style element is only written when the style is not empty.
            WriteIfNotEmpty(writer, mapLegendTitle.Style);
        }
        /// <summary>
        /// Holds the properties shared by all layer kinds; the vector-layer reader calls it first,
        /// so these four names are always resolved here.
        /// </summary>
        private bool ReadMapLayerProperties(ReportXmlReader reader, MapLayer mapLayer)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "VisibilityMode":
                    {
                        mapLayer.VisibilityMode = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    }
                case "MinimumZoom":
                    {
                        // MinimumZoom, MaximumZoom and Transparency are parsed with the Float
                        // result type, matching the numeric defaults "50", "200" and "0" used when
                        // writing.
                        mapLayer.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), Float);
                        break;
                    }
                case "MaximumZoom":
                    {
                        mapLayer.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), Float);
                        break;
                    }
                case "Transparency":
                    {
                        mapLayer.Transparency = ExpressionInfo.Parse(reader.ReadString(), Float);
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }
        private bool ReadMapVectorLayer(ReportXmlReader reader, MapVectorLayer mapVectorLayer)
        {
            // The element is offered to the shared layer handler first; only if that returns false
            // are the vector-specific names checked, and false from both lets the caller try
            // further handlers.
            if (ReadMapLayerProperties(reader, mapVectorLayer)) return true;
            string localName = reader.LocalName;
            switch (localName)
            {
                case "MapDataRegionName":
                    {
                        mapVectorLayer.MapDataRegionName = reader.ReadString();
                        break;
                    }
                case "DataElementName":
                    {
                        mapVectorLayer.DataElementName = reader.ReadString();
                        break;
                    }
                case "DataElementOutput":
                    {
                        // The current DataElementOutput value is passed to ReadEnum along with the
                        // reader.
                        mapVectorLayer.DataElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>(reader, mapVectorLayer.DataElementOutput, false);
                        break;
                    }
                case "MapBindingFieldPairs":
                    {
                        // AddRange appends, so if MapBindingFieldPairs appears more than once, the
                        // pairs accumulate instead of replacing earlier ones.
                        mapVectorLayer.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
                        break;
                    }
                case "MapFieldDefinitions":
                    {
                        mapVectorLayer.MapFieldDefinitions.AddRange(ReadCollection<MapFieldDefinition>(reader, "MapFieldDefinition",
                            (definition, name) => definition.Name = name, ReadMapFieldDefinition));
                        break;
                    }
                case "MapSpatialDataSet":
                    {
                        // MapSpatialDataSet, MapSpatialDataRegion and MapShapefile all assign the
                        // single MapSpatialData property, so if more than one is present, the last
                        // one read wins.
                        mapVectorLayer.MapSpatialData = ReadObject<MapSpatialDataSet>(reader, ReadSpatialDataSet);
                        break;
                    }
                case "MapSpatialDataRegion":
                    {
                        mapVectorLayer.MapSpatialData = ReadObject<MapSpatialDataRegion>(reader, ReadSpatialDataRegion);
                        break;
                    }
                case "MapShapefile":
                    {
                        mapVectorLayer.MapSpatialData = ReadObject<MapShapefile>(reader, ReadShapefile);
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }
        private bool ReadMapPolygonLayer(ReportXmlReader reader, MapPolygonLayer mapPolygonLayer)
        {
            // This extends the chain one level: vector and shared layer names are tried before the
            // polygon-specific ones.
            if (ReadMapVectorLayer(reader, mapPolygonLayer)) return true;
            string localName = reader.LocalName;
            switch (localName)
            {
                case "MapPolygonTemplate":
                    {
                        mapPolygonLayer.MapPolygonTemplate = ReadObject<MapPolygonTemplate>(reader, ReadMapPolygonTemplate);
                        break;
                    }
                case "MapPolygonRules":
                    {
                        mapPolygonLayer.MapPolygonRules = ReadObject<MapPolygonRules>(reader, ReadMapPolygonRules);
                        break;
                    }
                case "MapMarkerTemplate":
                    {
                        // The MapMarkerTemplate element fills MapCenterPointTemplate;
                        // WritePolygonLayer writes that property back through
                        // WriteMapMarkerTemplate.
                        mapPolygonLayer.MapCenterPointTemplate = ReadObject<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                        break;
                    }
                case "MapCenterPointRules":
                    {
                        mapPolygonLayer.MapCenterPointRules = ReadObject<MapPointRules>(reader, ReadMapPointRules);
                        break;
                    }
                case "MapPolygons":
                    {
                        mapPolygonLayer.MapPolygons.AddRange(ReadCollection<MapPolygon>(reader, "MapPolygon", null, ReadMapPolygon));
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }
        /// <summary>
        /// Collects one MapLayer per recognised child element, in document order, and stops at the
        /// end tag whose local name matches the element it started on.
        /// </summary>
        private IEnumerable<MapLayer> ReadMapLayers(ReportXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadMapLayers");
            var elementName = reader.LocalName;
            var layers = new List<MapLayer>();
            // A self-closing layers element has no end tag to wait for, so it returns the empty
            // list at once without advancing the reader.
            if (reader.IsEmptyElement) return layers;
            bool finished = false;
            while (!finished && reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            MapLayer layer = null;
                            string name = null;
                            // The Name attribute is captured before dispatch, and MoveToElement
                            // keeps the reader on the element node before ReadObject consumes it;
                            // a layer without attributes ends up with a null name.
                            if (reader.AttributeCount > 0)
                            {
                                name = reader.GetAttribute("Name");
                                reader.MoveToElement();
                            }
                            // The match uses reader.Name against the type names produced by
                            // nameof, for example "MapPolygonLayer".
                            switch (reader.Name)
                            {
                                case nameof(MapPolygonLayer):
                                    {
                                        layer = ReadObject<MapPolygonLayer>(reader, ReadMapPolygonLayer);
                                        break;
                                    }
                                case nameof(MapPointLayer):
                                    {
                                        layer = ReadObject<MapPointLayer>(reader, ReadMapPointLayerContent);
                                        break;
                                    }
                                case nameof(MapLineLayer):
                                    {
                                        layer = ReadObject<MapLineLayer>(reader, ReadMapLineLayerContent);
                                        break;
                                    }
                                case nameof(MapTileLayer):
                                    {
                                        layer = ReadObject<MapTileLayer>(reader, ReadMapTileLayerContent);
                                        break;
                                    }
                                default:
                                    {
                                        // For an unrecognised element a warning is logged and
                                        // layer stays null, so nothing is added to the list.
                                        Manager.RegisterWarning("Unexpected node for MapTitle: {0},", reader.LocalName);
                                        break;
                                    }
                            }
                            if (layer != null)
                            {
                                // The name from the attribute is applied after the typed reader
                                // has finished.
                                layer.Name = name;
                                layers.Add(layer);
                            }
                            break;
                        }
                    case XmlNodeType.EndElement:
                        {
                            // End tags with other local names are ignored, so only the closing tag
                            // of the starting element ends the loop.
                            if (reader.LocalName == elementName)
                                finished = true;
                            break;
                        }
                }
            }
            Manager.RegisterVerbose("End ReadMapLayers");
            return layers;
        }
        /// <summary>
        /// If the input is null or empty, no MapLayers element is written at all, not even an empty
        /// one.
        /// </summary>
        private void WriteMapLayers(XmlWriter writer, IEnumerable<MapLayer> mapLayers)
        {
            Manager.RegisterVerbose("Begin WriteMapLayers");
            if (mapLayers == null)
            {
                Manager.RegisterVerbose("MapLayers pass in is null");
                return;
            }
            // The sequence is materialised once so that Any and the foreach below do not enumerate
            // it twice; an array is reused as it is.
            var layers = mapLayers as MapLayer[] ?? mapLayers.ToArray();
            if (!layers.Any())
            {
                Manager.RegisterVerbose("MapLayers pass in is empty");
                return;
            }
            writer.WriteStartElement("MapLayers");
            {
                // For a layer of one of these four types, only the matching cast is non-null; the
                // other three calls receive null.
                foreach (var layer in layers)
                {
                    WriteNamedObject(writer, layer as MapPolygonLayer, WritePolygonLayer);
                    WriteNamedObject(writer, layer as MapPointLayer, WriteMapPointLayerContent);
                    WriteNamedObject(writer, layer as MapLineLayer, WriteMapLineLayerContent);
                    WriteNamedObject(writer, layer as MapTileLayer, WriteMapTileLayerContent);
                }
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteMapLayers");
        }
        /// <summary>
        /// The defaults are passed as strings, such as "50" and "200" for the zoom range, even
        /// though the reader parses those values as Float.
        /// </summary>
        private void WriteMapLayerProperties(XmlWriter writer, MapLayer mapLayer)
        {
            WriteExpressionWithDefault(writer, mapLayer, m => m.VisibilityMode, "Visible");
            WriteExpressionWithDefault(writer, mapLayer, m => m.MinimumZoom, "50");
            WriteExpressionWithDefault(writer, mapLayer, m => m.MaximumZoom, "200");
            WriteExpressionWithDefault(writer, mapLayer, m => m.Transparency, "0");
        }
        /// <summary>
        /// The shared layer properties are written first and DataElementOutput last, which differs
        /// from the reader's order; the read handlers match elements by name, not by position.
        /// </summary>
        private void WriteMapVectorLayer(XmlWriter writer, MapVectorLayer mapVectorLayer)
        {
            WriteMapLayerProperties(writer, mapVectorLayer);
            WriteStringProperty(writer, mapVectorLayer, m => m.MapDataRegionName);
            WriteStringProperty(writer, mapVectorLayer, m => m.DataElementName);
            WriteItems(writer, "MapBindingFieldPair", mapVectorLayer.MapBindingFieldPairs, WriteMapBindingFieldPair);
            WriteItems(writer, "MapFieldDefinition", mapVectorLayer.MapFieldDefinitions, WriteMapFieldDefinition);
            // MapSpatialData holds one object, so for these three types at most one of the casts
            // is non-null.
            WriteNamedObject(writer, mapVectorLayer.MapSpatialData as MapSpatialDataSet, WriteSpatialDataSet);
            WriteNamedObject(writer, mapVectorLayer.MapSpatialData as MapSpatialDataRegion, WriteSpatialDataRegion);
            WriteNamedObject(writer, mapVectorLayer.MapSpatialData as MapShapefile, WriteShapefile);
            // DataElementOutput is only written when it differs from Output.
            if (mapVectorLayer.DataElementOutput != DataElementOutput.Output)
            {
                writer.WriteElementString("DataElementOutput", mapVectorLayer.DataElementOutput.ToString());
            }
        }
        /// <summary>
        /// Name goes first as an attribute, then the polygon-specific elements, and only after
        /// those the vector and shared layer properties through WriteMapVectorLayer.
        /// </summary>
        private void WritePolygonLayer(XmlWriter writer, MapPolygonLayer mapPolygonLayer)
        {
            writer.WriteAttributeString("Name", mapPolygonLayer.Name);
            WriteNamedObject(writer, mapPolygonLayer.MapPolygonTemplate, WriteMapPolygonTemplate);
            // Unlike the surrounding calls, WriteMapPolygonRules takes the rules before the
            // writer.
            WriteMapPolygonRules(mapPolygonLayer.MapPolygonRules, writer);
            WriteNamedObject(writer, mapPolygonLayer.MapCenterPointTemplate, WriteMapMarkerTemplate);
            // The rules are wrapped in an explicit MapCenterPointRules element, the same name the
            // reader's case handles.
            WriteObjectElement(writer, "MapCenterPointRules", mapPolygonLayer.MapCenterPointRules, WriteMapPointRules);
            WriteItems(writer, "MapPolygon", mapPolygonLayer.MapPolygons, WriteMapPolygon);
            WriteMapVectorLayer(writer, mapPolygonLayer);
        }
    }
}
