/*
 * Reads and writes a map's legend, legend title and layers as RDL XML. Each Read method handles
 * one child element: it switches on the reader's current local name, sets the matching property
 * and returns true, or returns false so that the caller can deal with the element. The layer
 * readers are chained: a polygon or point reader first offers the element to the vector-layer
 * reader, which first offers it to the base-layer reader. ReadMapLayers walks the children of the
 * layers container and picks a typed reader by element name. The Write methods mirror this,
 * passing each property to the writer helpers together with a default value.
 */
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer : ReportItemSurrogate<GrapeCity.QuaveRen.PageReportModel.Map>
    {
        private void WriteMapLegend(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.MapLegend mapLegend)
        {
            // Name is written before any child element because an XmlWriter accepts attributes
            // only while the start tag is still open.
            writer.WriteAttributeString("Name", mapLegend.Name);
            WriteDockableSubItem(writer, mapLegend);
            // Layout's default is given as an enum value, while the other defaults are strings or
            // numbers.
            WriteExpressionWithDefault(writer, mapLegend, m => m.Layout, GrapeCity.QuaveRen.PageReportModel.MapLegend.LegendLayout.Column);
            // false.ToString() yields "False", so the default is compared as the capitalised .NET
            // boolean text.
            WriteExpressionWithDefault(writer, mapLegend, m => m.AutoFitTextDisabled, false.ToString());
            WriteExpressionWithDefault(writer, mapLegend, m => m.MinFontSize, "7pt");
            WriteExpressionWithDefault(writer, mapLegend, m => m.InterlacedRows, false.ToString());
            WriteExpressionWithDefault(writer, mapLegend, m => m.InterlacedRowsColor, "LightGray");
            WriteExpressionWithDefault(writer, mapLegend, m => m.EquallySpacedItems, false.ToString());
            // TextWrapThreshold's default is passed as the integer 25, not as a string.
            WriteExpressionWithDefault(writer, mapLegend, m => m.TextWrapThreshold, 25);
            // The title is written last, as a nested element that WriteMapLegendTitle fills.
            WriteObjectElement(writer, mapLegend.MapLegendTitle, WriteMapLegendTitle);
        }

        private bool ReadMapLegendTitle(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.MapLegendTitle mapLegendTitle)
        {
            // A return of false leaves the element unconsumed, so the caller decides what to do
            // with names this switch does not list.
            switch (reader.LocalName)
            {
                case "Caption":
                    mapLegendTitle.Caption = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString());
                    break;

                case "TitleSeparator":
                    mapLegendTitle.TitleSeparator = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString());
                    break;

                case "TitleSeparatorColor":
                    mapLegendTitle.TitleSeparatorColor = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString());
                    break;

                case "Style":
                    // Style is read through the shared ReadStyle helper, which is given the
                    // element name.
                    mapLegendTitle.Style = ReadStyle<GrapeCity.QuaveRen.PageReportModel.Style>("Style", reader);
                    break;

                default:
                    return false;
            }

            return true;
        }

        private void WriteMapLegendTitle(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.MapLegendTitle mapLegendTitle)
        {
            // Caption goes through WriteExpression rather than WriteExpressionWithDefault, so no
            // default value is supplied for it.
            WriteExpression(writer, mapLegendTitle, m => m.Caption, false);
            WriteExpressionWithDefault(writer, mapLegendTitle, m => m.TitleSeparator, GrapeCity.QuaveRen.PageReportModel.MapLegendTitle.LegendTitleSeparator.None);
            WriteExpressionWithDefault(writer, mapLegendTitle, m => m.TitleSeparatorColor, "Gray");
            WriteStyle(writer, mapLegendTitle.Style);
        }

        private bool ReadMapLayer(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.MapLayer mapLayer)
        {
            // Holds the properties common to every layer type; ReadMapVectorLayer calls this
            // first, so any name matched here never reaches the subtype switches.
            switch (reader.LocalName)
            {
                case "VisibilityMode":
                    mapLayer.VisibilityMode = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString());
                    break;

                case "MinimumZoom":
                    // The zoom and transparency values are parsed with a Float result type, while
                    // VisibilityMode is parsed without one.
                    mapLayer.MinimumZoom = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Float);
                    break;

                case "MaximumZoom":
                    mapLayer.MaximumZoom = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Float);
                    break;

                case "Transparency":
                    mapLayer.Transparency = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(reader.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.Float);
                    break;

                default:
                    return false;
            }

            return true;
        }

        private bool ReadMapVectorLayer(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.MapVectorLayer mapVectorLayer)
        {
            // The element goes to the vector-specific cases only when the base-layer reader did
            // not recognise it; false means neither level knew the name.
            if (!ReadMapLayer(reader, mapVectorLayer))
            {
                switch (reader.LocalName)
                {
                    case "MapFieldDefinitions":
                        // The lambda assigns a string to the new item's Name. AddRange appends, so
                        // if MapFieldDefinitions occurs more than once, the items from each
                        // occurrence add up.
                        mapVectorLayer.MapFieldDefinitions.AddRange(ReadCollection<GrapeCity.QuaveRen.PageReportModel.MapFieldDefinition>(reader, "MapFieldDefinition", (s, str) => s.Name = str, ReadMapFieldDefinition));
                        break;

                    case "DataElementOutput":
                        // The enum reader is passed the property's current value along with the
                        // reader.
                        mapVectorLayer.DataElementOutput = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(reader, mapVectorLayer.DataElementOutput, false);
                        break;

                    case "MapDataRegionName":
                        mapVectorLayer.MapDataRegionName = reader.ReadString();
                        break;

                    // Three element names set the same MapSpatialData property, so if more than
                    // one appears, the last one read wins.
                    case "MapSpatialDataSet":
                        mapVectorLayer.MapSpatialData = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapSpatialDataSet>(reader, ReadMapSpatialDataSet);
                        break;

                    case "MapSpatialDataRegion":
                        mapVectorLayer.MapSpatialData = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapSpatialDataRegion>(reader, ReadMapSpatialDataRegion);
                        break;

                    case "MapShapefile":
                        mapVectorLayer.MapSpatialData = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapShapefile>(reader, ReadMapShapefile);
                        break;

                    case "MapBindingFieldPairs":
                        mapVectorLayer.MapBindingFieldPairs.AddRange(ReadCollection<GrapeCity.QuaveRen.PageReportModel.MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
                        break;

                    case "DataElementName":
                        mapVectorLayer.DataElementName = reader.ReadString();
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }

        private bool ReadMapPolygonLayer(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer mapPolygonLayer)
        {
            // Completes the chain base layer, then vector layer, then polygon layer; only names
            // unknown to all three levels return false.
            if (!ReadMapVectorLayer(reader, mapPolygonLayer))
            {
                switch (reader.LocalName)
                {
                    case "MapPolygons":
                        mapPolygonLayer.MapPolygons.AddRange(ReadCollection<GrapeCity.QuaveRen.PageReportModel.MapPolygon>(reader, "MapPolygon", null, ReadMapPolygon));
                        break;

                    case "MapPolygonTemplate":
                        mapPolygonLayer.MapPolygonTemplate = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate>(reader, ReadMapPolygonTemplate);
                        break;

                    case "MapPolygonRules":
                        mapPolygonLayer.MapPolygonRules = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPolygonRules>(reader, ReadMapPolygonRules);
                        break;

                    case "MapCenterPointRules":
                        mapPolygonLayer.MapCenterPointRules = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPointRules>(reader, ReadMapPointRules);
                        break;

                    case "MapMarkerTemplate":
                        // On a polygon layer, a MapMarkerTemplate element fills
                        // MapCenterPointTemplate; ReadMapPointLayer maps the same element name to
                        // MapPointTemplate instead.
                        mapPolygonLayer.MapCenterPointTemplate = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }

        private System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.PageReportModel.MapLayer> ReadMapLayers(XmlElementReader reader)
        {
            NamespaceHelper.RegisterVerbose("Begin ReadMapLayers");
            // The container's name is captured before the reader moves, so the loop can recognise
            // the container's own end tag.
            var elementName = reader.LocalName;
            var mapLayers = new System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.MapLayer>();
            // A self-closing container has no children and no end tag, so an empty list is
            // returned without reading further.
            if (reader.IsEmptyElement)
            {
                return mapLayers;
            }

            while (reader.Read())
            {
                var nodeType = reader.NodeType;
                if (nodeType == System.Xml.XmlNodeType.Element)
                {
                    GrapeCity.QuaveRen.PageReportModel.MapLayer layer = null;
                    string name = null;
                    // The Name attribute is taken before the typed reader runs. MoveToElement
                    // leaves the reader on the element node, where ReadObject expects to start.
                    if (reader.AttributeCount > 0)
                    {
                        name = reader.GetAttribute("Name");
                        reader.MoveToElement();
                    }
                    // This switch matches reader.Name, the qualified name, while the other
                    // switches in this class match LocalName.
                    switch (reader.Name)
                    {
                        case "MapPolygonLayer":
                            layer = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer>(reader, ReadMapPolygonLayer);
                            break;

                        case "MapPointLayer":
                            layer = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPointLayer>(reader, ReadMapPointLayer);
                            break;

                        case "MapLineLayer":
                            layer = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapLineLayer>(reader, ReadMapLineLayer);
                            break;

                        case "MapTileLayer":
                            layer = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapTileLayer>(reader, ReadMapTileLayer);
                            break;

                        default:
                            // No layer is created for an unrecognised element, so nothing is added
                            // for it.
                            NamespaceHelper.RegisterWarning("Unexpected node for MapTitle: {0},", reader.LocalName);
                            break;
                    }

                    if (layer != null)
                    {
                        // The name is set after ReadObject returns, so it replaces whatever the
                        // object held. It is null when the element had no attributes.
                        layer.Name = name;
                        mapLayers.Add(layer);
                    }
                }
                else if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName)
                {
                    // Only the end tag that matches the captured container name stops the loop;
                    // end tags of nested elements are passed over.
                    break;
                }
            }

            NamespaceHelper.RegisterVerbose("End ReadMapLayers");
            return mapLayers;
        }

        private void WriteMapLayers(System.Xml.XmlWriter writer, System.Collections.Generic.IEnumerable<GrapeCity.QuaveRen.PageReportModel.MapLayer> mapLayers)
        {
            NamespaceHelper.RegisterVerbose("Begin WriteMapLayers");
            // For null or empty input the method returns without writing anything, not even the
            // MapLayers element.
            if (mapLayers == null)
            {
                NamespaceHelper.RegisterVerbose("MapLayers pass in is null");
                return;
            }
            // The sequence is turned into an array once so that the Any check and the foreach do
            // not enumerate it twice. An input that is already an array is used as it is.
            var layers = mapLayers as GrapeCity.QuaveRen.PageReportModel.MapLayer[] ?? mapLayers.ToArray();
            if (!layers.Any())
            {
                NamespaceHelper.RegisterVerbose("MapLayers pass in is empty");
                return;
            }

            writer.WriteStartElement("MapLayers");
            foreach (var mapLayer in layers)
            {
                // Each layer is cast to all four layer types, and a cast that does not match hands
                // null to WriteObjectElement. The element names written are those read back by
                // ReadMapLayers.
                WriteObjectElement(writer, mapLayer as GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer, WriteMapPolygonLayer);
                WriteObjectElement(writer, mapLayer as GrapeCity.QuaveRen.PageReportModel.MapPointLayer, WriteMapPointLayer);
                WriteObjectElement(writer, mapLayer as GrapeCity.QuaveRen.PageReportModel.MapLineLayer, WriteMapLineLayer);
                WriteObjectElement(writer, mapLayer as GrapeCity.QuaveRen.PageReportModel.MapTileLayer, WriteMapTileLayer);
            }

            writer.WriteEndElement();
            NamespaceHelper.RegisterVerbose("End WriteMapLayers");
        }

        private void WriteMapLayer(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.MapLayer mapLayer)
        {
            // The defaults are passed as strings, even for the zoom and transparency values that
            // the reader parses as Float.
            WriteExpressionWithDefault(writer, mapLayer, m => m.VisibilityMode, "Visible");
            WriteExpressionWithDefault(writer, mapLayer, m => m.MinimumZoom, "50");
            WriteExpressionWithDefault(writer, mapLayer, m => m.MaximumZoom, "200");
            WriteExpressionWithDefault(writer, mapLayer, m => m.Transparency, "0");
        }

        private void WriteMapVectorLayer(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.MapVectorLayer mapVectorLayer)
        {
            // The base-layer elements are written first, then the names, binding pairs, field
            // definitions and spatial data.
            WriteMapLayer(writer, mapVectorLayer);
            WriteNameElement(writer, mapVectorLayer, m => m.MapDataRegionName);
            WriteNameElement(writer, mapVectorLayer, m => m.DataElementName);
            WriteCollection(writer, "MapBindingFieldPair", mapVectorLayer.MapBindingFieldPairs, WriteMapBindingFieldPair);
            WriteCollection(writer, "MapFieldDefinition", mapVectorLayer.MapFieldDefinitions, WriteMapFieldDefinition);
            // MapSpatialData is cast to each of the three kinds that ReadMapVectorLayer can store,
            // and each cast goes to its own writer.
            WriteObjectElement(writer, mapVectorLayer.MapSpatialData as GrapeCity.QuaveRen.PageReportModel.MapSpatialDataSet, WriteMapSpatialDataSet);
            WriteObjectElement(writer, mapVectorLayer.MapSpatialData as GrapeCity.QuaveRen.PageReportModel.MapSpatialDataRegion, WriteMapSpatialDataRegion);
            WriteObjectElement(writer, mapVectorLayer.MapSpatialData as GrapeCity.QuaveRen.PageReportModel.MapShapefile, WriteMapShapefile);
            // DataElementOutput is written only when it differs from Output; for example, a layer
            // left at Output produces no element.
            if (mapVectorLayer.DataElementOutput != GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Output)
            {
                writer.WriteElementString("DataElementOutput", mapVectorLayer.DataElementOutput.ToString());
            }
        }

        private void WriteMapPolygonLayer(System.Xml.XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.MapPolygonLayer mapPolygonLayer)
        {
            // The layer name goes out as an attribute before any child element. ReadMapLayers
            // reads it back from the same attribute.
            writer.WriteAttributeString("Name", mapPolygonLayer.Name);
            WriteObjectElement(writer, mapPolygonLayer.MapPolygonTemplate, WriteMapPolygonTemplate);
            // Polygon rules go through a helper that takes the rules before the writer, unlike the
            // other calls here.
            WriteMapPolygonRules(mapPolygonLayer.MapPolygonRules, writer);
            WriteObjectElement(writer, mapPolygonLayer.MapCenterPointTemplate, WriteMapMarkerTemplate);
            // The element name is given explicitly as MapCenterPointRules, which matches the
            // reader case that fills MapCenterPointRules.
            WriteObject(writer, "MapCenterPointRules", mapPolygonLayer.MapCenterPointRules, WriteMapPointRules);
            WriteCollection(writer, "MapPolygon", mapPolygonLayer.MapPolygons, WriteMapPolygon);
            // The vector and base elements are written after the polygon-specific ones. The
            // readers match by name rather than position, so this order is not needed for reading
            // back.
            WriteMapVectorLayer(writer, mapPolygonLayer);
        }

        private bool ReadMapPointLayer(XmlElementReader reader, GrapeCity.QuaveRen.PageReportModel.MapPointLayer mapPointLayer)
        {
            // Uses the same chaining as ReadMapPolygonLayer: base layer first, then vector layer,
            // then the point-specific names below.
            if (!ReadMapVectorLayer(reader, mapPointLayer))
            {
                switch (reader.LocalName)
                {
                    case "MapPoints":
                        // Point items are read from MapPoint children and appended to the existing
                        // list.
                        mapPointLayer.MapPoints.AddRange(ReadCollection<GrapeCity.QuaveRen.PageReportModel.MapPoint>(reader, "MapPoint", null, ReadMapPoint));
                        break;

                    case "MapMarkerTemplate":
                        mapPointLayer.MapPointTemplate = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                        break;

                    case "MapPointRules":
                        mapPointLayer.MapPointRules = ReadObject<GrapeCity.QuaveRen.PageReportModel.MapPointRules>(reader, ReadMapPointRules);
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }
    }
}
