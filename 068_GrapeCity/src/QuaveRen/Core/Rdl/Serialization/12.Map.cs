/*
 * Reads and writes the polygon, line, spatial-element and color-rule parts of a map report item as
 * XML elements. Each Read method takes the reader positioned on one child element. It tries its
 * base-type reader first, then matches its own element names, and returns false for names it does
 * not know so that the caller can handle them. The Write methods work the other way round: the
 * outer method writes its own fields and calls the base-type writer, which gives nested rules and
 * templates a fixed element order. The Logger records verbose begin and end markers for the
 * collection and rule-group methods.
 */
using System;
using GrapeCity.QuaveRen.Rdl.Interaction;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Helpers;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Components;
using GrapeCity.QuaveRen.Rdl.LocalFunctionHelpers;
using GrapeCity.QuaveRen.Rdl.Spatial;
using GrapeCity.QuaveRen.Core.Rdl.Resources;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer : ReportItemSurrogate<PageReportModel.Map>
    {

        #region Serialization components

        #region WriteMapSpatialElementTemplate

        /// <summary>
        /// Writes the fields shared by every spatial element template, in a fixed element order:
        /// style, action, hidden, offsets, label, tooltip, then the data element fields.
        /// DataElementOutput is written only when it differs from Output.
        /// </summary>
        private void WriteMapSpatialElementTemplate(XmlWriter writer, MapSpatialElementTemplate mapSpatialElementTemplate)
        {
            WriteSerializedElement(writer, mapSpatialElementTemplate.Style);
            WriteSerializedElement(writer, mapSpatialElementTemplate.ActionInfo);
            WriteExpression(writer, mapSpatialElementTemplate, p => p.Hidden, false);

            WriteExpressionWithDefault(writer, mapSpatialElementTemplate, p => p.OffsetX, 0.0);
            WriteExpressionWithDefault(writer, mapSpatialElementTemplate, p => p.OffsetY, 0.0);
            WriteExpression(writer, mapSpatialElementTemplate, p => p.Label, false);
            WriteExpression(writer, mapSpatialElementTemplate, p => p.ToolTip, false);
            WriteNameElement(writer, mapSpatialElementTemplate, p => p.DataElementName);
            if (mapSpatialElementTemplate.DataElementOutput != DataElementOutput.Output) { writer.WriteElementString("DataElementOutput", mapSpatialElementTemplate.DataElementOutput.ToString()); }
            WriteExpression(writer, mapSpatialElementTemplate, p => p.DataElementLabel, false);
        }

        #endregion

        #region WriteMapPolygonTemplate

        /// <summary>
        /// Writes the polygon-specific fields first, then the shared template fields, so the
        /// polygon elements come before Style and ActionInfo in the output.
        /// </summary>
        private void WriteMapPolygonTemplate(XmlWriter writer, MapPolygonTemplate mapPolygonTemplate)
        {
            WriteExpressionWithDefault(writer, mapPolygonTemplate, p => p.ScaleFactor, 1.0);
            WriteExpressionWithDefault(writer, mapPolygonTemplate, p => p.CenterPointOffsetX, 0.0);
            WriteExpressionWithDefault(writer, mapPolygonTemplate, p => p.CenterPointOffsetY, 0.0);
            WriteExpressionWithDefault(writer, mapPolygonTemplate, p => p.ShowLabel, PageReportModel.MapPolygonTemplate.PolygonShowLabel.Auto);
            WriteExpressionWithDefault(writer, mapPolygonTemplate, p => p.LabelPlacement, PageReportModel.MapPolygonTemplate.PolygonLabelPlacement.MiddleCenter);
            WriteMapSpatialElementTemplate(writer, mapPolygonTemplate);

        }

        #endregion

        #region MapPolygonRules

        /// <summary>
        /// Only one of the three rule kinds can be stored, because all three assign the same
        /// MapColorRule property; if several appear, the last one read replaces the earlier ones.
        /// Returns false for any other element name so that the caller can deal with it.
        /// </summary>
        private bool ReadMapPolygonRules(XmlElementReader reader, MapPolygonRules mapPolygonRules)
        {
            switch (reader.LocalName)
            {
                case "MapColorRangeRule":
                    mapPolygonRules.MapColorRule = ReadObject<MapColorRangeRule>(reader, ReadMapColorRangeRule);
                    break;
                case "MapColorPaletteRule":
                    mapPolygonRules.MapColorRule = ReadObject<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
                    break;
                case "MapCustomColorRule":
                    mapPolygonRules.MapColorRule = ReadObject<MapCustomColorRule>(reader, ReadMapCustomColorRule);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A null rules object writes nothing, not even an empty MapPolygonRules element.
        /// </summary>
        private void WriteMapPolygonRules(MapPolygonRules mapPolygonRules, XmlWriter writer)
        {
            const string scope = "WriteMapPolygonRules";
            Logger.RegisterVerbose($"Begin {scope}");

            if (mapPolygonRules == null)
            {
                Logger.RegisterVerbose("MapPolygonLayer pass in is null or empty");
                return;
            }

            writer.WriteStartElement("MapPolygonRules");

            // Each `as` cast yields null unless the stored rule is of that runtime type, and
            // WriteObjectElement receives that value as it is.
            WriteObjectElement(writer, mapPolygonRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
            WriteObjectElement(writer, mapPolygonRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
            WriteObjectElement(writer, mapPolygonRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
            
            writer.WriteEndElement();

            Logger.RegisterVerbose($"End {scope}");
        }

        #region MapColorRules

        /// <summary>
        /// Uses the same delegation chain as the other rule readers: range rule, then color rule,
        /// then appearance rule. For example, for a StartColor element the base readers return
        /// false, so the switch parses it into StartColor and returns true. An unknown name falls
        /// through every level and returns false.
        /// </summary>
        private bool ReadMapColorRangeRule(XmlElementReader reader, MapColorRangeRule mapColorRule)
        {
            if (!ReadMapColorRule(reader, mapColorRule))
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
            else
            {
                // The element was consumed by a base-class reader, so the range-rule switch is
                // skipped.
                return true;
            }
            return true;
        }

        /// <summary>
        /// Writes the appearance fields common to all color rules. BucketCount is written with a
        /// default of 5, and the distribution type uses the enum's default value. DataElementOutput
        /// is written only when it is not Output, as in the template writer.
        /// </summary>
        private void WriteMapAppearanceRule(XmlWriter writer, MapAppearanceRule mapAppearanceRule)
        {
            WriteExpression(writer, mapAppearanceRule, p => p.DataValue, false);
            WriteExpressionWithDefault(writer, mapAppearanceRule, p => p.DistributionType, default(MapRuleDistributionType));
            WriteExpressionWithDefault(writer, mapAppearanceRule, p => p.BucketCount, 5);
            // StartValue and EndValue pass true for the last argument, whereas every other
            // expression here passes false.
            WriteExpression(writer, mapAppearanceRule, p => p.StartValue, true);
            WriteExpression(writer, mapAppearanceRule, p => p.EndValue, true);
            WriteNameElement(writer, mapAppearanceRule, p => p.LegendName);
            WriteExpression(writer, mapAppearanceRule, p => p.LegendText, false);
            WriteNameElement(writer, mapAppearanceRule, p => p.DataElementName);
            WriteCollectionItems<MapBucket>(writer, "MapBuckets", "MapBucket", mapAppearanceRule.MapBuckets, WriteMapBucket);
            if (mapAppearanceRule.DataElementOutput != DataElementOutput.Output) { writer.WriteElementString("DataElementOutput", mapAppearanceRule.DataElementOutput.ToString()); }
        }

        /// <summary>
        /// ShowInColorScale is written ahead of the appearance fields, so it precedes DataValue in
        /// the output.
        /// </summary>
        private void WriteMapColorRule(XmlWriter writer, MapColorRule mapColorRule)
        {
            WriteExpression(writer, mapColorRule, p => p.ShowInColorScale, false);
            WriteMapAppearanceRule(writer, mapColorRule);
        }

        /// <summary>
        /// Green, Yellow and Red are the defaults given for the three range colors. The range
        /// colors are written before the inherited color-rule fields.
        /// </summary>
        private void WriteMapColorRangeRule(XmlWriter writer, MapColorRangeRule mapColorRangeRule)
        {
            WriteExpressionWithDefault(writer, mapColorRangeRule, p => p.StartColor, "Green");
            WriteExpressionWithDefault(writer, mapColorRangeRule, p => p.MiddleColor, "Yellow");
            WriteExpressionWithDefault(writer, mapColorRangeRule, p => p.EndColor, "Red");

            WriteMapColorRule(writer, mapColorRangeRule);
        }

        /// <summary>
        /// This is the middle link of the reader chain. It first offers the element to the
        /// appearance-rule reader, then accepts only ShowInColorScale itself, and returns false
        /// otherwise.
        /// </summary>
        private bool ReadMapColorRule(XmlElementReader reader, MapColorRule mapColorRule)
        {
            if (!ReadMapAppearanceRule(reader, mapColorRule))
                if (reader.LocalName == "ShowInColorScale")
                    mapColorRule.ShowInColorScale = ExpressionInfo.Parse(reader.ReadString());
                else
                    return false;
            else
            {
                return true;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Reads Palette after the shared color-rule fields have been tried; any other name returns
        /// false.
        /// </summary>
        private bool ReadMapColorPaletteRule(XmlElementReader reader, MapColorPaletteRule mapColorRule)
        {
            if (!ReadMapColorRule(reader, mapColorRule))
                if (reader.LocalName == "Palette")
                    mapColorRule.Palette = ExpressionInfo.Parse(reader.ReadString());
                else
                    return false;
            else
            {
                return true;
            }
            return true;
        }

        private void WriteMapColorPaletteRule(XmlWriter writer, MapColorPaletteRule mapColorPaletteRule)
        {
            // Random is the default given for Palette.
            WriteExpressionWithDefault(writer, mapColorPaletteRule, p => p.Palette, "Random");
            WriteMapColorRule(writer, mapColorPaletteRule);
        }

        /// <summary>
        /// On a MapCustomColors element, this appends the parsed colors to the existing list
        /// instead of replacing it, so a second such element adds to the colors already read.
        /// </summary>
        private bool ReadMapCustomColorRule(XmlElementReader reader, MapCustomColorRule mapColorRule)
        {
            if (!ReadMapColorRule(reader, mapColorRule))
                if (reader.LocalName == "MapCustomColors")
                    mapColorRule.MapCustomColors.AddRange(ReadMapCustomColors(reader));
                else
                    return false;
            else
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Unlike the range and palette writers, this one writes the inherited color-rule fields
        /// before its own MapCustomColors list.
        /// </summary>
        private void WriteMapCustomColorRule(XmlWriter writer, MapCustomColorRule mapCustomColorRule)
        {
            WriteMapColorRule(writer, mapCustomColorRule);
            WriteExpressionCollection(writer, "MapCustomColors", "MapCustomColor", mapCustomColorRule.MapCustomColors);
        }

        /// <summary>
        /// Collects every MapCustomColor child as a parsed expression until the end tag of the list
        /// element it started on. Other child elements are logged as warnings and skipped.
        /// </summary>
        private IEnumerable<ExpressionInfo> ReadMapCustomColors(XmlElementReader reader)
        {
            const string scope = "ReadMapCustomColorRules";
            Logger.RegisterVerbose($"Begin {scope}");

            // The starting element's name is saved so that the loop can recognise the matching end
            // tag.
            var listElementName = reader.LocalName;
            var data = new List<ExpressionInfo>();

            // A self-closing list has no end tag to wait for, so the empty list is returned at
            // once.
            if (reader.IsEmptyElement)
                return data;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.LocalName == "MapCustomColor")
                            data.Add(ExpressionInfo.Parse(reader.ReadString()));
                        else
                            Logger.RegisterWarning("Unexpected node for MapCustomColors: {0},", reader.LocalName);
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == listElementName)
                        {
                            Logger.RegisterVerbose($"End {scope}");
                            return data;
                        }
                        break;
                }

            }

            // Reached only if the reader runs out of input before the closing tag; whatever colors
            // were gathered so far are returned.
            Logger.RegisterVerbose($"End {scope}");

            return data;
        }
        #endregion

        #region MapPolygon

        /// <summary>
        /// Offers the element to the spatial-element reader first (MapFields, VectorData), then to
        /// the polygon-specific names.
        /// </summary>
        private bool ReadMapPolygon(XmlElementReader reader, MapPolygon mapPolygon)
        {
            if (!ReadMapSpatialElement(reader, mapPolygon))
                switch (reader.LocalName)
                {
                    case "UseCustomPolygonTemplate":
                        mapPolygon.UseCustomPolygonTemplate = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    case "UseCustomCenterPointTemplate":
                        mapPolygon.UseCustomCenterPointTemplate = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    case "MapPolygonTemplate":
                        mapPolygon.MapPolygonTemplate = ReadObject<MapPolygonTemplate>(reader, ReadMapPolygonTemplate);
                        break;
                    // The XML element name MapMarkerTemplate is stored in the
                    // MapCenterPointTemplate property, and the writer below writes that property
                    // back through WriteMapMarkerTemplate.
                    case "MapMarkerTemplate":
                        mapPolygon.MapCenterPointTemplate = ReadObject<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                        break;
                    default:
                        return false;
                }
            else
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Output order: vector data and fields, then the center-point marker template, the two
        /// flags with a default of False, and finally the polygon template.
        /// </summary>
        private void WriteMapPolygon(XmlWriter writer, MapPolygon mapPolygon)
        {
            WriteMapSpatialElement(writer, mapPolygon);
            WriteObjectElement(writer, mapPolygon.MapCenterPointTemplate, WriteMapMarkerTemplate);
            WriteExpressionWithDefault(writer, mapPolygon, p => p.UseCustomPolygonTemplate, "False");
            WriteExpressionWithDefault(writer, mapPolygon, p => p.UseCustomCenterPointTemplate, "False");
            WriteObjectElement(writer, mapPolygon.MapPolygonTemplate, WriteMapPolygonTemplate);

        }

        #endregion

        #region MapLine
        /// <summary>
        /// Same delegation pattern as ReadMapPolygon, but for line elements.
        /// </summary>
        private bool ReadMapLine(XmlElementReader reader, MapLine mapLine)
        {
            if (!ReadMapSpatialElement(reader, mapLine))
                switch (reader.LocalName)
                {
                    case "UseCustomLineTemplate":
                        mapLine.UseCustomLineTemplate = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    case "MapLineTemplate":
                        mapLine.MapLineTemplate = ReadObject<MapLineTemplate>(reader, ReadMapLineTemplate);
                        break;
                    default:
                        return false;
                }
            else
            {
                return true;
            }
            return true;
        }
        private void WriteMapLine(XmlWriter writer, MapLine mapLine)
        {
            WriteMapSpatialElement(writer, mapLine);
            // Here the flag goes through WriteElement as a string cast, not
            // WriteExpressionWithDefault as in WriteMapPolygon.
            WriteElement(writer, "UseCustomLineTemplate", (string)mapLine.UseCustomLineTemplate);
            WriteObjectElement(writer, mapLine.MapLineTemplate, WriteMapLineTemplate);
        }

        /// <summary>
        /// This is the base of the polygon and line reader chains. It is the only reader here that
        /// does not delegate further, and it returns false for anything other than MapFields or
        /// VectorData.
        /// </summary>
        private bool ReadMapSpatialElement(XmlElementReader reader, MapSpatialElement mapSpatialElement)
        {
            switch (reader.LocalName)
            {
                case "MapFields":
                    // Appends the fields read from the collection to any already present. The
                    // lambda sets each field's FieldName from the string ReadCollection supplies,
                    // and TryReadField reads the rest of each field.
                    mapSpatialElement.MapFields.AddRange(ReadCollection<MapField>(reader, "MapField", ((m, s) => m.FieldName = s), TryReadField));
                    break;
                case "VectorData":
                    mapSpatialElement.VectorData = reader.ReadString();
                    break;
                default:
                    return false;
            }
            return true;
        }

        private void WriteMapSpatialElement(XmlWriter writer, MapSpatialElement mapSpatialElement)
        {
            WriteElement(writer, "VectorData", mapSpatialElement.VectorData);
            // Passes only the collection returned by GetFieldsWithValue, not the whole MapFields
            // collection.
            WriteCollection<MapField>(writer, "MapField", mapSpatialElement.MapFields.GetFieldsWithValue(), WriteField);
        }
        #endregion


        #endregion
    }
}
