/*
 * Reads and writes the map parts of the report XML: binding field pairs, field definitions, point
 * and line rules, the appearance rule with its buckets, markers and marker images, size rules,
 * spatial data sets and regions, shapefiles and polygon templates. Each Read method handles one
 * child element of its model object: it switches on the reader's current local name, stores the
 * parsed value and returns true, or returns false for any name it does not handle. Marker rules,
 * size rules and polygon templates first offer the element to a shared reader and only try their
 * own names when that reader declines it. Each Write method emits the matching elements through
 * the base class Write helpers, and most text values are parsed into ExpressionInfo, some with a
 * fixed result type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Types;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// Implements surrogate for map report item
    /// </summary>
    internal sealed partial class MapSurrogate : SurrogateBase
    {
        /// <summary>
        /// Writes the specified map binding field pair.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="mapBindingFieldPair">The map binding field pair.</param>
        private void WriteMapBindingFieldPair(XmlWriter writer, MapBindingFieldPair mapBindingFieldPair)
        {
            // FieldName is written before BindingExpression, so that is their order in the output.
            Write(writer, mapBindingFieldPair, m => m.FieldName);
            Write(writer, mapBindingFieldPair, m => m.BindingExpression, true);
        }

        private bool ReadMapFieldDefinition(ManagedXmlReader reader, MapFieldDefinition mapFieldDefinition)
        {
            // Each call handles one child element; a false return tells the caller this element
            // was not consumed here.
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
            // DataType bypasses the Write helper and goes through WriteElementString directly, so
            // the element is always written, holding the enum member name that
            // ReadMapFieldDefinition reads back.
            writer.WriteElementString("DataType", mapFieldDefinition.DataType.ToString());
        }

        private bool ReadMapPointRules(ManagedXmlReader reader, MapPointRules mapPointRules)
        {
            // The three color rule elements all assign the single MapColorRule property, so if a
            // document holds more than one of them, the last one read replaces the earlier ones.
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

        private void WriteMapPointRules(XmlWriter writer, MapPointRules mapPointRules)
        {
            // MapColorRule holds one object, so each as cast yields null unless the rule has that
            // runtime type; this lets the Write helper pick the writer that matches the rule.
            Write(writer, mapPointRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
            Write(writer, mapPointRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
            Write(writer, mapPointRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
            Write(writer, mapPointRules.MapMarkerRule, WriteMapMarkerRule);
            Write(writer, mapPointRules.MapSizeRule, WriteMapSizeRule);
        }

        /// <summary>
        /// Holds the names shared by marker and size rules; ReadMapMarkerRule and ReadMapSizeRule
        /// call this first and only fall back to their own names when it returns false.
        /// </summary>
        private bool ReadMapAppearanceRule(ManagedXmlReader reader, MapAppearanceRule mapAppearanceRule)
        {
            switch (reader.LocalName)
            {
                case "BucketCount":
                    // BucketCount is the only expression here parsed with an Integer result type;
                    // the other expressions are parsed without an explicit type.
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
                    // AddRange appends to the existing MapBuckets, so a repeated MapBuckets
                    // element adds to the list instead of replacing it; each MapBucket child is
                    // filled by ReadMapBucket.
                    mapAppearanceRule.MapBuckets.AddRange(ReadCollection<MapBucket>(reader, "MapBucket", null, ReadMapBucket));
                    break;
                case "LegendName":
                    // LegendName is stored as a plain string, produced by casting the parsed
                    // expression, while LegendText stays an ExpressionInfo.
                    mapAppearanceRule.LegendName = (string)ExpressionInfo.Parse(reader.ReadString());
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

        private bool ReadMapMarkerRule(ManagedXmlReader reader, MapMarkerRule markerRule)
        {
            // A true result means the shared appearance reader already consumed the element, so
            // the marker names are not checked.
            if (ReadMapAppearanceRule(reader, markerRule))
                return true;

            switch (reader.LocalName)
            {
                case "MapMarkers":
                    // As with buckets, markers are appended, so repeated MapMarkers elements
                    // accumulate.
                    markerRule.MapMarkers.AddRange(ReadCollection<MapMarker>(reader, "MapMarker", null, ReadMapMarker));
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapMarkerRule(XmlWriter writer, MapMarkerRule markerRule)
        {
            // For a marker rule the shared appearance fields are written first, then the marker
            // collection.
            WriteMapAppearanceRule(writer, markerRule);
            WriteCollection(writer, "MapMarker", markerRule.MapMarkers, WriteMapMarker);
        }

        private bool ReadMapBucket(ManagedXmlReader reader, MapBucket mapBucket)
        {
            switch (reader.LocalName)
            {
                case "StartValue":
                    // StartValue and EndValue are the only bucket children recognised; any other
                    // name returns false.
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
            Write(writer, mapBucket, m => m.StartValue, false);
            Write(writer, mapBucket, m => m.EndValue, false);
        }

        private bool ReadMapMarker(ManagedXmlReader reader, MapMarker mapMarker)
        {
            switch (reader.LocalName)
            {
                case "MapMarkerStyle":
                    mapMarker.MapMarkerStyle = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MapMarkerImage":
                    // The marker image is a nested element with its own child reader,
                    // ReadMapMarkerImage, while the style is a single expression.
                    mapMarker.MapMarkerImage = ReadElement<MapMarkerImage>(reader, ReadMapMarkerImage);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapMarker(XmlWriter writer, MapMarker mapMarker)
        {
            Write(writer, mapMarker, m => m.MapMarkerStyle, MapMarker.MarkerStyle.None);
            // The image is written through its own writer after the style, mirroring the nested
            // structure that ReadMapMarker reads.
            Write(writer, mapMarker.MapMarkerImage, WriteMapMarkerImage);
        }

        private bool ReadMapMarkerImage(ManagedXmlReader reader, MapMarkerImage mapMarkerImage)
        {
            switch (reader.LocalName)
            {
                case "Source":
                    // Every marker image property, including Source and ResizeMode, is stored as
                    // an untyped expression instead of an enum.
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
            Write(writer, mapMarkerImage, m => m.Source, ImageSource.Embedded);
            Write(writer, mapMarkerImage, m => m.Value, false);
            Write(writer, mapMarkerImage, m => m.MIMEType, false);
            Write(writer, mapMarkerImage, m => m.TransparentColor, "White");
            Write(writer, mapMarkerImage, m => m.ResizeMode, ResizeModes.AutoFit);
        }

        private bool ReadMapSizeRule(ManagedXmlReader reader, MapSizeRule mapSizeRule)
        {
            // Same fallback as the marker rule: the shared appearance names are tried before
            // StartSize and EndSize.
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

        private void WriteMapSizeRule(XmlWriter writer, MapSizeRule mapSizeRule)
        {
            // Unlike WriteMapMarkerRule, the size rule writes its own StartSize and EndSize before
            // the shared appearance fields.
            Write(writer, mapSizeRule, m => m.StartSize, false);
            Write(writer, mapSizeRule, m => m.EndSize, false);
            WriteMapAppearanceRule(writer, mapSizeRule);
        }
        
        private bool ReadMapLineRules(ManagedXmlReader reader, MapLineRules mapLineRules)
        {
            // Line rules accept the same color and size rules as point rules but have no marker
            // rule, so a MapMarkerRule element returns false here.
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

        private void WriteMapLineRules(XmlWriter writer, MapLineRules mapLineRules)
        {
            // The same as cast selection as in WriteMapPointRules picks the writer for whichever
            // color rule type is set.
            Write(writer, mapLineRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
            Write(writer, mapLineRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
            Write(writer, mapLineRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
            Write(writer, mapLineRules.MapSizeRule, WriteMapSizeRule);
        }
        
        private bool ReadMapSpatialDataSet(ManagedXmlReader reader, MapSpatialDataSet mapSpatialDataSet)
        {
            switch (reader.LocalName)
            {
                case "DataSetName":
                    // DataSetName and SpatialField are parsed as expressions, unlike a shapefile's
                    // Source, which stays a plain string.
                    mapSpatialDataSet.DataSetName = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "SpatialField":
                    mapSpatialDataSet.SpatialField = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MapFieldNames":
                    // Field names use the dedicated ReadMapFieldNames loop rather than
                    // ReadCollection; the results are appended to any names already present.
                    mapSpatialDataSet.MapFieldNames.AddRange(ReadMapFieldNames(reader));
                    break;
                default:
                    return false;
            }

            return true;
        }

        private bool ReadMapSpatialDataRegion(ManagedXmlReader reader, MapSpatialDataRegion mapSpatialDataRegion)
        {
            switch (reader.LocalName)
            {
                case "VectorData":
                    // VectorData is kept as the raw element text with no expression parsing, and
                    // it is the only name a spatial data region recognises.
                    mapSpatialDataRegion.VectorData = reader.ReadString();
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapSpatialDataRegion(XmlWriter writer, MapSpatialDataRegion mapSpatialDataSet)
        {
            Write(writer, mapSpatialDataSet, m => m.VectorData);
        }

        private bool ReadMapShapefile(ManagedXmlReader reader, MapShapefile mapShapefile)
        {
            switch (reader.LocalName)
            {
                case "Source":
                    // Source is stored as the raw string, not parsed as an expression.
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
            // MapFieldNames is written only when the list is non-null and has at least one entry,
            // so an empty list produces no MapFieldNames element at all.
            if (mapShapefile.MapFieldNames != null && mapShapefile.MapFieldNames.Any())
                WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapShapefile.MapFieldNames);
        }

        /// <summary>
        /// Reads the children of the current MapFieldNames element into a list of expressions; the
        /// opening element's name is saved so the loop can stop at its own end tag.
        /// </summary>
        private IEnumerable<ExpressionInfo> ReadMapFieldNames(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadMapFieldNames");
            var name = reader.LocalName;
            var list = new List<ExpressionInfo>();
            // A self-closing element has no end tag, so without this return the loop would read on
            // past it into the following siblings.
            if (reader.IsEmptyElement) return list;
            // Comparing the end tag's name matters because each child also ends with an
            // EndElement; for two children holding A and B, the loop stops only at the closing
            // MapFieldNames tag and returns the two expressions A and B.
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != name))
            {
                // Whitespace, text and child end tags are skipped; every child element is taken as
                // a field name whatever its own name is.
                if (reader.NodeType != XmlNodeType.Element) continue;
                list.Add(ExpressionInfo.Parse(reader.ReadString()));
            }

            Manager.RegisterVerbose("End ReadMapFieldNames");
            return list;
        }

        private void WriteMapSpatialDataSet(XmlWriter writer, MapSpatialDataSet mapSpatialDataSet)
        {
            Write(writer, mapSpatialDataSet, m => m.DataSetName);
            Write(writer, mapSpatialDataSet, m => m.SpatialField);
            // Same rule as for shapefiles: an empty or null field name list writes no
            // MapFieldNames element.
            if (mapSpatialDataSet.MapFieldNames != null && mapSpatialDataSet.MapFieldNames.Any())
                WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapSpatialDataSet.MapFieldNames);
        }

        private bool ReadPolygonTemplate(ManagedXmlReader reader, MapPolygonTemplate mapPolygonTemplate)
        {
            // Names shared by all spatial element templates are handled first; only when that
            // reader declines are the polygon-specific names checked.
            if (ReadMapSpatialElementTemplate(reader, mapPolygonTemplate))
                return true;

            switch (reader.LocalName)
            {
                case "ScaleFactor":
                    // ScaleFactor and the two center point offsets are parsed with a Float result
                    // type, while ShowLabel and LabelPlacement are parsed untyped.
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
    }
}
