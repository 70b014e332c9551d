/*
 * Reads and writes the RDL XML for parts of a map: buckets, markers and marker images, size and
 * line rules, spatial data sets and regions, shapefiles, field-name lists, and polygon and
 * spatial-element templates. Each Read method is called with the reader on one child element. It
 * switches on that element's local name, parses the text into the model object, and returns true.
 * It returns false for names it does not recognize. Each Write method emits its properties in a
 * fixed order through helpers shared across the partial class. Readers for derived types first
 * offer the element to their base reader and only use their own cases if that reader declines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer : ReportItemSurrogate<Map>
    {
        /// <summary>
        /// Emits StartValue and then EndValue. This file has no matching reader for buckets.
        /// </summary>
        private void WriteMapBucket(XmlWriter writer, MapBucket mapBucket)
        {
            this.WriteExpression(writer, mapBucket, m => m.StartValue, false);
            this.WriteExpression(writer, mapBucket, m => m.EndValue, false);
        }

        /// <summary>
        /// Returns true only when the current element is one of the two marker children and its
        /// content was consumed. Returning false leaves the element to the caller.
        /// </summary>
        private bool ReadMapMarkerElement(XmlElementReader reader, MapMarker mapMarker)
        {
            switch (reader.LocalName)
            {
                case "MapMarkerStyle":
                    mapMarker.MapMarkerStyle = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MapMarkerImage":
                    // The nested image is read through ReadObject with ReadMapMarkerImage as the
                    // per-child callback. Every nested object in this file is read with this same
                    // pattern.
                    mapMarker.MapMarkerImage = this.ReadObject<MapMarkerImage>(reader, this.ReadMapMarkerImage);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapMarker(XmlWriter writer, MapMarker mapMarker)
        {
            // The marker style is handed to WriteExpressionWithDefault together with
            // MarkerStyle.None. The image is then written as a nested element by
            // WriteMapMarkerImage.
            this.WriteExpressionWithDefault(writer, mapMarker, m => m.MapMarkerStyle, MapMarker.MarkerStyle.None);
            this.WriteObjectElement(writer, mapMarker.MapMarkerImage, this.WriteMapMarkerImage);
        }

        /// <summary>
        /// Every recognized child is parsed into an ExpressionInfo, so a literal value and an
        /// expression are stored the same way. Elements arrive in any order because each one is
        /// matched by name.
        /// </summary>
        private bool ReadMapMarkerImage(XmlElementReader reader, MapMarkerImage mapMarkerImage)
        {
            switch (reader.LocalName)
            {
                case "Source":
                    mapMarkerImage.Source = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MIMEType":
                    mapMarkerImage.MIMEType = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Value":
                    mapMarkerImage.Value = ExpressionInfo.Parse(reader.ReadString());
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
            // The write order is Source, Value, MIMEType, TransparentColor, ResizeMode. Source,
            // TransparentColor and ResizeMode are passed with the defaults Embedded, "White" and
            // AutoFit.
            this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.Source, ImageSource.Embedded);
            this.WriteExpression(writer, mapMarkerImage, m => m.Value, false);
            this.WriteExpression(writer, mapMarkerImage, m => m.MIMEType, false);
            this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.TransparentColor, "White");
            this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.ResizeMode, ResizeModes.AutoFit);
        }

        private bool ReadMapSizeRule(XmlElementReader reader, MapSizeRule mapSizeRule)
        {
            // Shared appearance-rule elements are tried first. The StartSize/EndSize switch runs
            // only when ReadMapAppearanceRule returns false for this name.
            if (this.ReadMapAppearanceRule(reader, mapSizeRule))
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

        private void WriteMapSizeRule(XmlWriter writer, MapSizeRule mapSizeRule)
        {
            this.WriteExpression(writer, mapSizeRule, m => m.StartSize, false);
            this.WriteExpression(writer, mapSizeRule, m => m.EndSize, false);
            // The size elements are written before the shared appearance-rule elements. Reading
            // does not depend on this order, since each child is matched by its name.
            this.WriteMapAppearanceRule(writer, mapSizeRule);
        }

        /// <summary>
        /// All three color-rule elements assign the same MapColorRule property. If more than one
        /// appears, the last one read replaces the earlier ones.
        /// </summary>
        private bool ReadMapLineRules(XmlElementReader reader, MapLineRules mapLineRules)
        {
            switch (reader.LocalName)
            {
                case "MapColorRangeRule":
                    mapLineRules.MapColorRule = this.ReadObject<MapColorRangeRule>(reader, this.ReadMapColorRangeRule);
                    break;
                case "MapCustomColorRule":
                    mapLineRules.MapColorRule = this.ReadObject<MapCustomColorRule>(reader, this.ReadMapCustomColorRule);
                    break;
                case "MapColorPaletteRule":
                    mapLineRules.MapColorRule = this.ReadObject<MapColorPaletteRule>(reader, this.ReadMapColorPaletteRule);
                    break;
                case "MapSizeRule":
                    mapLineRules.MapSizeRule = this.ReadObject<MapSizeRule>(reader, this.ReadMapSizeRule);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapLineRules(XmlWriter writer, MapLineRules mapLineRules)
        {
            // Only the cast that matches the runtime type of MapColorRule gives a non-null object.
            // The other two casts pass null to WriteObjectElement. For example, a palette rule
            // makes the first two casts null and the third one non-null.
            this.WriteObjectElement(writer, mapLineRules.MapColorRule as MapColorRangeRule, this.WriteMapColorRangeRule);
            this.WriteObjectElement(writer, mapLineRules.MapColorRule as MapCustomColorRule, this.WriteMapCustomColorRule);
            this.WriteObjectElement(writer, mapLineRules.MapColorRule as MapColorPaletteRule, this.WriteMapColorPaletteRule);
            this.WriteObjectElement(writer, mapLineRules.MapSizeRule, this.WriteMapSizeRule);
        }

        private bool ReadMapSpatialDataSet(XmlElementReader reader, MapSpatialDataSet mapSpatialDataSet)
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
                    // The parsed names are appended with AddRange to whatever MapFieldNames
                    // already holds; the list is not replaced.
                    mapSpatialDataSet.MapFieldNames.AddRange(this.ReadMapFieldNames(reader));
                    break;
                default:
                    return false;
            }

            return true;
        }

        private bool ReadMapSpatialDataRegion(XmlElementReader reader, MapSpatialDataRegion mapSpatialDataRegion)
        {
            // VectorData is stored as the raw element text and is not parsed into an
            // ExpressionInfo, unlike the other spatial properties in this file.
            if (reader.LocalName == "VectorData")
                mapSpatialDataRegion.VectorData = reader.ReadString();
            else
                return false;

            return true;
        }

        private void WriteMapSpatialDataRegion(XmlWriter writer, MapSpatialDataRegion mapSpatialDataSet)
        {
            // Writes VectorData through WriteExpression, even though the reader stores it as a
            // plain string.
            this.WriteExpression(writer, mapSpatialDataSet, m => m.VectorData, false);
        }

        private bool ReadMapShapefile(XmlElementReader reader, MapShapefile mapShapefile)
        {
            switch (reader.LocalName)
            {
                case "Source":
                    // The shapefile Source is kept as a plain string. Its MapFieldNames are read
                    // through the same helper the spatial data set uses.
                    mapShapefile.Source = reader.ReadString();
                    break;
                case "MapFieldNames":
                    mapShapefile.MapFieldNames.AddRange(this.ReadMapFieldNames(reader));
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapShapefile(XmlWriter writer, MapShapefile mapShapefile)
        {
            this.WriteExpression(writer, mapShapefile, m => m.Source, false);

            // The wrapper element is written only when the list is non-null and has at least one
            // entry. An empty list produces no MapFieldNames element at all.
            if (mapShapefile.MapFieldNames != null && mapShapefile.MapFieldNames.Any())
                this.WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapShapefile.MapFieldNames);
        }

        /// <summary>
        /// Treats every child element of the current wrapper as one field-name expression. For
        /// example, a MapFieldNames element holding two MapFieldName children with texts A and B
        /// yields a list of two expressions, A then B.
        /// </summary>
        private IEnumerable<ExpressionInfo> ReadMapFieldNames(XmlElementReader reader)
        {
            Logger.RegisterVerbose("Begin ReadMapFieldNames");
            // The wrapper's name is saved before reading forward. The loop needs it to recognize
            // the wrapper's own closing tag once the reader has moved onto the children.
            string elementName = reader.LocalName;
            var list = new List<ExpressionInfo>();
            // A self-closing wrapper has no end tag. Without this early return, the loop would
            // read past it into the following siblings.
            if (reader.IsEmptyElement)
                return list;
            while (reader.Read())
            {
                // Child element names are not checked, so any element under the wrapper counts as
                // a field name. ReadString consumes the child's text. Other node kinds, such as
                // whitespace, are skipped.
                if (reader.NodeType == XmlNodeType.Element)
                    list.Add(ExpressionInfo.Parse(reader.ReadString()));
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                    break;
            }
            Logger.RegisterVerbose("End ReadMapFieldNames");
            return list;
        }

        private void WriteMapSpatialDataSet(XmlWriter writer, MapSpatialDataSet mapSpatialDataSet)
        {
            this.WriteExpression(writer, mapSpatialDataSet, m => m.DataSetName, false);
            this.WriteExpression(writer, mapSpatialDataSet, m => m.SpatialField, false);
            // The same guard as for shapefiles applies here: an empty or null field-name list
            // writes no element.
            if (mapSpatialDataSet.MapFieldNames != null && mapSpatialDataSet.MapFieldNames.Any())
                this.WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapSpatialDataSet.MapFieldNames);
        }

        private bool ReadMapPolygonTemplate(XmlElementReader reader, MapPolygonTemplate mapPolygonTemplate)
        {
            // Elements shared by all spatial-element templates are handled first. The
            // polygon-specific switch is reached only when ReadMapSpatialElementTemplate returns
            // false.
            if (this.ReadMapSpatialElementTemplate(reader, mapPolygonTemplate))
                return true;

            switch (reader.LocalName)
            {
                case "ShowLabel":
                    mapPolygonTemplate.ShowLabel = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "LabelPlacement":
                    mapPolygonTemplate.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "CenterPointOffsetX":
                    // The center-point offsets and the scale factor are parsed with
                    // ExpressionResultType.Float. ShowLabel and LabelPlacement are parsed without
                    // a result type.
                    mapPolygonTemplate.CenterPointOffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "CenterPointOffsetY":
                    mapPolygonTemplate.CenterPointOffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "ScaleFactor":
                    mapPolygonTemplate.ScaleFactor = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private bool ReadMapSpatialElementTemplate(XmlElementReader reader, MapSpatialElementTemplate mapSpatialElementTemplate)
        {
            switch (reader.LocalName)
            {
                case "ActionInfo":
                    // ActionInfo and Style are complex elements. They are delegated to the generic
                    // ReadElement under their own element names rather than parsed as text.
                    mapSpatialElementTemplate.ActionInfo = this.ReadElement<ActionInfo>(nameof(ActionInfo), reader);
                    break;
                case "DataElementLabel":
                    mapSpatialElementTemplate.DataElementLabel = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "DataElementName":
                    // DataElementName is kept as a plain string, while DataElementLabel and the
                    // other text properties become expressions.
                    mapSpatialElementTemplate.DataElementName = reader.ReadString();
                    break;
                case "DataElementOutput":
                    // EnumReader.ReadEnum receives the reader and the property's current value.
                    // Its result replaces DataElementOutput.
                    mapSpatialElementTemplate.DataElementOutput = EnumReader.ReadEnum(reader, mapSpatialElementTemplate.DataElementOutput, false);
                    break;
                case "Hidden":
                    mapSpatialElementTemplate.Hidden = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Label":
                    mapSpatialElementTemplate.Label = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "OffsetX":
                    // OffsetX and OffsetY are typed as Float, like the polygon offsets, so they
                    // are parsed as numeric expressions.
                    mapSpatialElementTemplate.OffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "OffsetY":
                    mapSpatialElementTemplate.OffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "Style":
                    mapSpatialElementTemplate.Style = this.ReadElement<Style>(nameof(Style), reader);
                    break;
                case "ToolTip":
                    mapSpatialElementTemplate.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }
    }
}
