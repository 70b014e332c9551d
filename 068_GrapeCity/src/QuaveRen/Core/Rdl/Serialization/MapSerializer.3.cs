/*
 * Reads and writes the XML form of map point, line and tile layers, their points and tiles,
 * templates, binding field pairs, field definitions, point rules, appearance and marker rules, and
 * buckets. Each Read method looks at the current child element, sets the matching property and
 * returns true, or returns false so the caller can handle the element some other way. Read methods
 * for derived model types first hand the element to the reader of their base type, and the
 * matching Write methods also call the base writer, so shared elements are handled in one place.
 * Nested objects and lists go through the shared ReadObject, ReadCollection, WriteObjectElement,
 * WriteObject and WriteCollection helpers, which take these methods as callbacks.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.QuaveRen.Rdl.Tools;
    using System.Xml;

    internal sealed partial class MapSerializer : ReportItemSurrogate<Map>
    {
        /// <summary>
        /// The Name attribute is written before any child element because an XmlWriter can add
        /// attributes to an element only before content is written to it. The point-specific
        /// children come first and the vector layer base elements come last; the tile layer writer
        /// uses the opposite order.
        /// </summary>
        private void WriteMapPointLayer(XmlWriter writer, MapPointLayer mapPointLayer)
        {
            writer.WriteAttributeString("Name", mapPointLayer.Name);
            this.WriteObjectElement(writer, mapPointLayer.MapPointTemplate, WriteMapMarkerTemplate);
            this.WriteObject(writer, "MapPointRules", mapPointLayer.MapPointRules, WriteMapPointRules);
            this.WriteCollection(writer, "MapPoint", mapPointLayer.MapPoints, WriteMapPoint);
            WriteMapVectorLayer(writer, mapPointLayer);
        }

        /// <summary>
        /// The vector layer reader is tried first, so any element it knows is consumed there and
        /// never reaches the switch below. An unknown name returns false and leaves the layer
        /// unchanged.
        /// </summary>
        private bool ReadMapLineLayer(XmlElementReader reader, MapLineLayer mapLineLayer)
        {
            if (ReadMapVectorLayer(reader, mapLineLayer))
            {
                return true;
            }

            switch (reader.LocalName)
            {
                case "MapLineTemplate":
                mapLineLayer.MapLineTemplate = this.ReadObject(reader, ReadMapLineTemplate);
                break;
                case "MapLineRules":
                mapLineLayer.MapLineRules = this.ReadObject(reader, ReadMapLineRules);
                break;
                case "MapLines":
                // Each MapLine child inside the MapLines wrapper is read through ReadMapLine.
                // AddRange appends, so a second MapLines wrapper adds to the lines already read
                // instead of replacing them. No name callback is passed here, unlike the tile
                // list.
                mapLineLayer.MapLines.AddRange(this.ReadCollection(reader, "MapLine", null, ReadMapLine));
                break;
                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors WriteMapPointLayer for lines: the Name attribute, then the template, the rules,
        /// the MapLine elements, and finally the vector layer base elements.
        /// </summary>
        private void WriteMapLineLayer(XmlWriter writer, MapLineLayer mapLineLayer)
        {
            writer.WriteAttributeString("Name", mapLineLayer.Name);
            this.WriteObjectElement(writer, mapLineLayer.MapLineTemplate, WriteMapLineTemplate);
            this.WriteObject(writer, "MapLineRules", mapLineLayer.MapLineRules, WriteMapLineRules);
            this.WriteCollection(writer, "MapLine", mapLineLayer.MapLines, WriteMapLine);
            WriteMapVectorLayer(writer, mapLineLayer);
        }

        /// <summary>
        /// Reads one child of a tile layer, trying the generic map layer reader first. Provider is
        /// matched only when its namespace is the RDL extension namespace. A Provider element in
        /// any other namespace falls through to the switch, which does not know it, so the method
        /// returns false.
        /// </summary>
        private bool ReadMapTileLayer(XmlElementReader reader, MapTileLayer mapTileLayer)
        {
            if (ReadMapLayer(reader, mapTileLayer))
            {
                return true;
            }

            if (NamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI) && reader.LocalName == "Provider")
            {
                // The raw text is converted to ExpressionInfo by an explicit cast rather than by
                // ExpressionInfo.Parse. TileStyle is handled the same way, while
                // UseSecureConnection is parsed.
                mapTileLayer.Provider = (ExpressionInfo)reader.ReadString();
                return true;
            }

            switch (reader.LocalName)
            {
                case "TileStyle":
                mapTileLayer.TileStyle = (ExpressionInfo)reader.ReadString();
                break;
                case "UseSecureConnection":
                mapTileLayer.UseSecureConnection = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "MapTiles":
                // The callback is given each new tile and a name, and stores that name in the
                // tile's Name. Tiles also carry a Name child element, which ReadMapTile reads as
                // well.
                mapTileLayer.MapTiles.AddRange(this.ReadCollection(reader, "MapTile", (m, name) => m.Name = name, ReadMapTile));
                break;
                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the vector layers, the base layer elements are written right after the Name
        /// attribute and before the tile-specific ones. TileStyle is written with "Road" and
        /// UseSecureConnection with "False" passed as their defaults.
        /// </summary>
        private void WriteMapTileLayer(XmlWriter writer, MapTileLayer mapTileLayer)
        {
            writer.WriteAttributeString("Name", mapTileLayer.Name);
            WriteMapLayer(writer, mapTileLayer);
            this.WriteExpressionWithDefault(writer, mapTileLayer, m => m.TileStyle, "Road");
            this.WriteCollection(writer, "MapTile", mapTileLayer.MapTiles, WriteMapTile);
            this.WriteExpressionWithDefault(writer, mapTileLayer, m => m.UseSecureConnection, "False");
            // Provider is written only when it differs from "Bing". It is written as a dd-prefixed
            // element in the RDL extension namespace, which is the form ReadMapTileLayer accepts.
            // When it equals "Bing" no element is written, so on reading, Provider keeps whatever
            // value the new MapTileLayer starts with.
            if (mapTileLayer.Provider != (ExpressionInfo)"Bing")
            {
                writer.WriteElementString("dd", "Provider", NamespaceHelper.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)mapTileLayer.Provider);
            }
        }

        /// <summary>
        /// The three tile children are stored as plain strings with no expression parsing, so
        /// TileData keeps the element text exactly as read.
        /// </summary>
        private bool ReadMapTile(XmlElementReader reader, MapTile mapTile)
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
        /// Writes Name, MIMEType and TileData in that order through WriteNameElement, with each
        /// lambda choosing which string property to emit.
        /// </summary>
        private void WriteMapTile(XmlWriter writer, MapTile mapTile)
        {
            this.WriteNameElement(writer, mapTile, m => m.Name);
            this.WriteNameElement(writer, mapTile, m => m.MIMEType);
            this.WriteNameElement(writer, mapTile, m => m.TileData);
        }

        /// <summary>
        /// The spatial element reader is tried first. The element named MapMarkerTemplate is stored
        /// in the MapPointTemplate property and read with the marker template reader.
        /// </summary>
        private bool ReadMapPoint(XmlElementReader reader, MapPoint mapPoint)
        {
            if (ReadMapSpatialElement(reader, mapPoint))
            {
                return true;
            }

            switch (reader.LocalName)
            {
                case "UseCustomPointTemplate":
                mapPoint.UseCustomPointTemplate = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "MapMarkerTemplate":
                mapPoint.MapPointTemplate = this.ReadObject(reader, ReadMapMarkerTemplate);
                break;
                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the spatial element base first, then UseCustomPointTemplate, then the template.
        /// The template goes through the same writer that point layers use for their templates.
        /// </summary>
        private void WriteMapPoint(XmlWriter writer, MapPoint mapPoint)
        {
            WriteMapSpatialElement(writer, mapPoint);
            this.WriteExpression(writer, mapPoint, m => m.UseCustomPointTemplate, false);
            this.WriteObjectElement(writer, mapPoint.MapPointTemplate, WriteMapMarkerTemplate);
        }

        /// <summary>
        /// Spatial template elements are tried first. Width and LabelPlacement are both kept as
        /// parsed expressions.
        /// </summary>
        private bool ReadMapLineTemplate(XmlElementReader reader, MapLineTemplate mapLineTemplate)
        {
            if (ReadMapSpatialElementTemplate(reader, mapLineTemplate))
            {
                return true;
            }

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

        /// <summary>
        /// The defaults passed when writing are a width of "3.75pt" and the Above label placement.
        /// </summary>
        private void WriteMapLineTemplate(XmlWriter writer, MapLineTemplate mapLineTemplate)
        {
            WriteMapSpatialElementTemplate(writer, mapLineTemplate);
            this.WriteExpressionWithDefault(writer, mapLineTemplate, m => m.Width, "3.75pt");
            this.WriteExpressionWithDefault(writer, mapLineTemplate, m => m.LabelPlacement, MapLineTemplate.LineLabelPlacement.Above);
        }

        /// <summary>
        /// Reads a marker template through two base levels. ReadMapPointTemplate, which itself
        /// tries ReadMapSpatialElementTemplate, gets the element first; only then is the MapMarker
        /// element of this type checked.
        /// </summary>
        private bool ReadMapMarkerTemplate(XmlElementReader reader, MapMarkerTemplate mapMarkerTemplate)
        {
            if (ReadMapPointTemplate(reader, mapMarkerTemplate))
            {
                return true;
            }

            if (reader.LocalName == "MapMarker")
            {
                // The MapMarker child is read with ReadMapMarkerElement, the same reader used for
                // each entry of a marker rule's MapMarkers list.
                mapMarkerTemplate.MapMarker = this.ReadObject(reader, ReadMapMarkerElement);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Spatial template elements are tried first. Size and LabelPlacement are parsed as
        /// expressions, and any other element returns false.
        /// </summary>
        private bool ReadMapPointTemplate(XmlElementReader reader, MapPointTemplate mapPointTemplate)
        {
            if (ReadMapSpatialElementTemplate(reader, mapPointTemplate))
            {
                return true;
            }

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

        /// <summary>
        /// Writes the spatial template base, then Size with "5.25pt" and LabelPlacement with Bottom
        /// passed as defaults. WriteMapMarkerTemplate calls this before it writes its marker.
        /// </summary>
        private void WriteMapPointTemplate(XmlWriter writer, MapPointTemplate mapPointTemplate)
        {
            WriteMapSpatialElementTemplate(writer, mapPointTemplate);
            this.WriteExpressionWithDefault(writer, mapPointTemplate, m => m.Size, "5.25pt");
            this.WriteExpressionWithDefault(writer, mapPointTemplate, m => m.LabelPlacement, MapPointTemplate.MapPointLabelPlacement.Bottom);
        }

        /// <summary>
        /// The point template elements come first and the MapMarker child after them, following the
        /// same base-first order as ReadMapMarkerTemplate.
        /// </summary>
        private void WriteMapMarkerTemplate(XmlWriter writer, MapMarkerTemplate mapMarkerTemplate)
        {
            WriteMapPointTemplate(writer, mapMarkerTemplate);
            this.WriteObjectElement(writer, mapMarkerTemplate.MapMarker, WriteMapMarker);
        }

        /// <summary>
        /// Both members of a binding pair are parsed as expressions. An unknown element returns
        /// false.
        /// </summary>
        private bool ReadMapBindingFieldPair(XmlElementReader reader, MapBindingFieldPair mapBindingFieldPair)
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

        /// <summary>
        /// The two WriteExpression calls differ only in their last argument: false for FieldName
        /// and true for BindingExpression.
        /// </summary>
        private void WriteMapBindingFieldPair(XmlWriter writer, MapBindingFieldPair mapBindingFieldPair)
        {
            this.WriteExpression(writer, mapBindingFieldPair, m => m.FieldName, false);
            this.WriteExpression(writer, mapBindingFieldPair, m => m.BindingExpression, true);
        }

        /// <summary>
        /// Name is kept as a plain string. DataType goes through EnumReader, which also receives
        /// the current DataType value.
        /// </summary>
        private bool ReadMapFieldDefinition(XmlElementReader reader, MapFieldDefinition mapFieldDefinition)
        {
            switch (reader.LocalName)
            {
                case "Name":
                mapFieldDefinition.Name = reader.ReadString();
                break;
                case "DataType":
                mapFieldDefinition.DataType = EnumReader.ReadEnum(reader, mapFieldDefinition.DataType, false);
                break;
                default:
                return false;
            }
            return true;
        }

        private void WriteMapFieldDefinition(XmlWriter writer, MapFieldDefinition mapFieldDefinition)
        {
            this.WriteNameElement(writer, mapFieldDefinition, m => m.Name);
            // DataType is written as the enum's ToString name, which is the text
            // ReadMapFieldDefinition passes to EnumReader when reading it back.
            writer.WriteElementString("DataType", mapFieldDefinition.DataType.ToString());
        }

        /// <summary>
        /// The range, custom and palette color rule elements all set the single MapColorRule
        /// property, so if more than one of them appears, the one read last is kept. Marker and
        /// size rules have properties of their own.
        /// </summary>
        private bool ReadMapPointRules(XmlElementReader reader, MapPointRules mapPointRules)
        {
            switch (reader.LocalName)
            {
                case "MapColorRangeRule":
                mapPointRules.MapColorRule = this.ReadObject(reader, ReadMapColorRangeRule);
                break;
                case "MapCustomColorRule":
                mapPointRules.MapColorRule = this.ReadObject(reader, ReadMapCustomColorRule);
                break;
                case "MapColorPaletteRule":
                mapPointRules.MapColorRule = this.ReadObject(reader, ReadMapColorPaletteRule);
                break;
                case "MapMarkerRule":
                mapPointRules.MapMarkerRule = this.ReadObject(reader, ReadMapMarkerRule);
                break;
                case "MapSizeRule":
                mapPointRules.MapSizeRule = this.ReadObject(reader, ReadMapSizeRule);
                break;
                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each as cast yields null unless MapColorRule is of that type. Each color rule call
        /// therefore receives the rule only when its type matches, and null otherwise. The marker
        /// and size rules are written after the color rule.
        /// </summary>
        private void WriteMapPointRules(XmlWriter writer, MapPointRules mapPointRules)
        {
            this.WriteObjectElement(writer, mapPointRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
            this.WriteObjectElement(writer, mapPointRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
            this.WriteObjectElement(writer, mapPointRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
            this.WriteObjectElement(writer, mapPointRules.MapMarkerRule, WriteMapMarkerRule);
            this.WriteObjectElement(writer, mapPointRules.MapSizeRule, WriteMapSizeRule);
        }

        /// <summary>
        /// Reads the elements shared by all appearance rules, and ReadMapMarkerRule calls it first.
        /// Most values are parsed as expressions, but BucketCount is parsed with an Integer result
        /// type and DataElementName stays a plain string. DataElementOutput goes through EnumReader
        /// together with its current value.
        /// </summary>
        private bool ReadMapAppearanceRule(XmlElementReader reader, MapAppearanceRule mapAppearanceRule)
        {
            switch (reader.LocalName)
            {
                case "DataValue":
                mapAppearanceRule.DataValue = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "StartValue":
                mapAppearanceRule.StartValue = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "EndValue":
                mapAppearanceRule.EndValue = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "BucketCount":
                mapAppearanceRule.BucketCount = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                break;
                case "MapBuckets":
                // Buckets are appended from each MapBucket child of the MapBuckets wrapper, so
                // repeated wrappers add to the list.
                mapAppearanceRule.MapBuckets.AddRange(this.ReadCollection(reader, "MapBucket", null, ReadMapBucket));
                break;
                case "DistributionType":
                mapAppearanceRule.DistributionType = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "LegendName":
                // LegendName is parsed as an expression and then cast to a string, because the
                // property holds text rather than an ExpressionInfo.
                mapAppearanceRule.LegendName = (string)ExpressionInfo.Parse(reader.ReadString());
                break;
                case "LegendText":
                mapAppearanceRule.LegendText = ExpressionInfo.Parse(reader.ReadString());
                break;
                case "DataElementName":
                mapAppearanceRule.DataElementName = reader.ReadString();
                break;
                case "DataElementOutput":
                mapAppearanceRule.DataElementOutput = EnumReader.ReadEnum(reader, mapAppearanceRule.DataElementOutput, false);
                break;
                default:
                return false;
            }
            return true;
        }

        /// <summary>
        /// The shared appearance rule elements are tried first, then the MapMarkers list. Anything
        /// else returns false.
        /// </summary>
        private bool ReadMapMarkerRule(XmlElementReader reader, MapMarkerRule markerRule)
        {
            if (ReadMapAppearanceRule(reader, markerRule))
            {
                return true;
            }

            if (reader.LocalName == "MapMarkers")
            {
                markerRule.MapMarkers.AddRange(this.ReadCollection(reader, "MapMarker", null, ReadMapMarkerElement));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the shared appearance rule elements, then each marker as a MapMarker element
        /// through WriteMapMarker.
        /// </summary>
        private void WriteMapMarkerRule(XmlWriter writer, MapMarkerRule markerRule)
        {
            WriteMapAppearanceRule(writer, markerRule);
            this.WriteCollection(writer, "MapMarker", markerRule.MapMarkers, WriteMapMarker);
        }

        /// <summary>
        /// Reads a bucket's two bounds, StartValue and EndValue, both as expressions. Any other
        /// element returns false and leaves the bucket unchanged.
        /// </summary>
        private bool ReadMapBucket(XmlElementReader reader, MapBucket mapBucket)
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
    }
}
