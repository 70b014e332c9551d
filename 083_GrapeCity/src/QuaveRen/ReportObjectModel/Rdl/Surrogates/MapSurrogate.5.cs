/*
 * Converts map polygons, lines, their templates, their color rules and their map fields between
 * RDL XML and the object model, as part of MapSurrogate. Each Read method handles one child
 * element at a time: it matches the reader's current local name, fills one property and returns
 * true, or returns false so its caller can try another handler. Readers for derived types first
 * call the reader for their base type (range, palette and custom rules call ReadMapColorRule,
 * which calls ReadMapAppearanceRule) and only then test their own names. Each Write method emits
 * child elements in a fixed order and hands each property to the shared Write helpers together
 * with a second value, such as false, 0, "Green" or an enum member.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed partial class MapSurrogate : SurrogateBase
    {
        /// <summary>
        /// Matches the current child element by local name. Style and ActionInfo are read through
        /// their own surrogates, OffsetX and OffsetY are parsed as Float expressions, the other
        /// expression fields are parsed without a result type, and DataElementName is kept as the
        /// raw string. Because the match is by name, child elements may arrive in any order.
        /// </summary>
        private bool ReadMapSpatialElementTemplate(ManagedXmlReader reader, MapSpatialElementTemplate mapSpatialElementTemplate)
        {
            switch (reader.LocalName)
            {
                case nameof(MapSpatialElementTemplate.Style):
                    mapSpatialElementTemplate.Style = ReadUsingSurrogate<Style>(nameof(MapSpatialElementTemplate.Style), reader);
                    break;
                case nameof(MapSpatialElementTemplate.ActionInfo):
                    mapSpatialElementTemplate.ActionInfo = ReadUsingSurrogate<ActionInfo>(nameof(ActionInfo), reader);
                    break;
                case nameof(MapSpatialElementTemplate.Label):
                    mapSpatialElementTemplate.Label = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapSpatialElementTemplate.ToolTip):
                    mapSpatialElementTemplate.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapSpatialElementTemplate.OffsetX):
                    mapSpatialElementTemplate.OffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case nameof(MapSpatialElementTemplate.OffsetY):
                    mapSpatialElementTemplate.OffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case nameof(MapSpatialElementTemplate.Hidden):
                    mapSpatialElementTemplate.Hidden = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapSpatialElementTemplate.DataElementName):
                    mapSpatialElementTemplate.DataElementName = reader.ReadString();
                    break;
                case nameof(MapSpatialElementTemplate.DataElementLabel):
                    mapSpatialElementTemplate.DataElementLabel = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapSpatialElementTemplate.DataElementOutput):
                    // The current value of the property is passed to ReadEnum together with the
                    // reader.
                    mapSpatialElementTemplate.DataElementOutput = reader.ReadEnum(mapSpatialElementTemplate.DataElementOutput);
                    break;
                default:
                    // False tells the caller that the element is not a spatial element template
                    // field, so the caller can offer it to another handler.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The write order (Style, ActionInfo, Hidden, offsets, Label, ToolTip, DataElementName,
        /// DataElementOutput, DataElementLabel) differs from the order of the read switch. The
        /// reader matches by name, so it accepts either order.
        /// </summary>
        private void WriteMapSpatialElementTemplate(XmlWriter writer, MapSpatialElementTemplate mapSpatialElementTemplate)
        {
            Write(writer, mapSpatialElementTemplate.Style);
            Write(writer, mapSpatialElementTemplate.ActionInfo);
            Write(writer, mapSpatialElementTemplate, m => m.Hidden, false);
            Write(writer, mapSpatialElementTemplate, m => m.OffsetX, 0d);
            Write(writer, mapSpatialElementTemplate, m => m.OffsetY, 0d);
            Write(writer, mapSpatialElementTemplate, m => m.Label, false);
            Write(writer, mapSpatialElementTemplate, m => m.ToolTip, false);
            Write(writer, mapSpatialElementTemplate, m => m.DataElementName);
            // DataElementOutput is written only when it is not Output. For example, NoOutput
            // produces an element, while Output produces none, and on reading the property then
            // keeps whatever value the object already had.
            if (mapSpatialElementTemplate.DataElementOutput != DataElementOutput.Output)
                writer.WriteElementString("DataElementOutput", mapSpatialElementTemplate.DataElementOutput.ToString());

            Write(writer, mapSpatialElementTemplate, m => m.DataElementLabel, false);
        }

        /// <summary>
        /// Writes the polygon-only settings first, then the fields shared with every spatial
        /// element template. The template is passed on as a MapSpatialElementTemplate for that
        /// second step.
        /// </summary>
        private void WriteMapPolygonTemplate(XmlWriter writer, MapPolygonTemplate mapPolygonTemplate)
        {
            Write(writer, mapPolygonTemplate, m => m.ScaleFactor, 1.0);
            Write(writer, mapPolygonTemplate, m => m.CenterPointOffsetX, 0.0);
            Write(writer, mapPolygonTemplate, m => m.CenterPointOffsetY, 0.0);
            Write(writer, mapPolygonTemplate, m => m.ShowLabel, MapPolygonTemplate.PolygonShowLabel.Auto);
            Write(writer, mapPolygonTemplate, m => m.LabelPlacement, MapPolygonTemplate.PolygonLabelPlacement.MiddleCenter);
            WriteMapSpatialElementTemplate(writer, mapPolygonTemplate);
        }

        /// <summary>
        /// All three element names set the same MapColorRule property. If a MapPolygonRules element
        /// contains more than one rule, the last one read replaces the earlier ones.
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
        /// A null rules object writes nothing, not even the MapPolygonRules wrapper, and only logs
        /// a verbose message. Unlike the other writers here, this one takes the writer as its
        /// second argument.
        /// </summary>
        private void WriteMapPolygonRules(MapPolygonRules mapPolygonRules, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteMapPolygonRules");
            if (mapPolygonRules == null)
            {
                Manager.RegisterVerbose("MapPolygonLayer pass in is null or empty");
                return;
            }
            writer.WriteStartElement("MapPolygonRules");
            // Each as-cast yields the rule only when it is of that type and null otherwise. The
            // Write helper gets one call per rule type, each with its matching writer.
            Write(writer, mapPolygonRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
            Write(writer, mapPolygonRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
            Write(writer, mapPolygonRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteMapPolygonRules");
        }
        /// <summary>
        /// Offers the element to the color-rule chain first, which goes down to the appearance
        /// rule. Only names that chain rejects are tested against the three range colors.
        /// </summary>
        private bool ReadMapColorRangeRule(ManagedXmlReader reader, MapColorRangeRule mapColorRule)
        {
            if (ReadMapColorRule(reader, mapColorRule))
                return true;

            switch (reader.LocalName)
            {
                case nameof(MapColorRangeRule.StartColor):
                    mapColorRule.StartColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapColorRangeRule.MiddleColor):
                    mapColorRule.MiddleColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapColorRangeRule.EndColor):
                    mapColorRule.EndColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the fields shared by every appearance rule. The buckets go into a MapBuckets
        /// wrapper with one MapBucket element each. DataElementOutput comes last and, as in the
        /// template writer, only when it is not Output.
        /// </summary>
        private void WriteMapAppearanceRule(XmlWriter writer, MapAppearanceRule mapAppearanceRule)
        {
            Write(writer, mapAppearanceRule, m => m.DataValue, false);
            Write(writer, mapAppearanceRule, m => m.DistributionType, MapRuleDistributionType.Optimal);
            Write(writer, mapAppearanceRule, m => m.BucketCount, 5);
            Write(writer, mapAppearanceRule, m => m.StartValue, true);
            Write(writer, mapAppearanceRule, m => m.EndValue, true);
            Write(writer, mapAppearanceRule, m => m.LegendName);
            Write(writer, mapAppearanceRule, m => m.LegendText, false);
            Write(writer, mapAppearanceRule, m => m.DataElementName);
            WriteCollection(writer, "MapBuckets", "MapBucket", mapAppearanceRule.MapBuckets, WriteMapBucket);
            if (mapAppearanceRule.DataElementOutput != DataElementOutput.Output)
                writer.WriteElementString("DataElementOutput", mapAppearanceRule.DataElementOutput.ToString());
        }

        /// <summary>
        /// Writes ShowInColorScale before the appearance fields, so each color rule type puts its
        /// own elements before the shared ones.
        /// </summary>
        private void WriteMapColorRule(XmlWriter writer, MapColorRule mapColorRule)
        {
            Write(writer, mapColorRule, m => m.ShowInColorScale, false);
            WriteMapAppearanceRule(writer, mapColorRule);
        }

        /// <summary>
        /// Writes the three range colors, with Green, Yellow and Red as their paired values, then
        /// the shared color rule fields.
        /// </summary>
        private void WriteMapColorRangeRule(XmlWriter writer, MapColorRangeRule mapColorRangeRule)
        {
            Write(writer, mapColorRangeRule, m => m.StartColor, "Green");
            Write(writer, mapColorRangeRule, m => m.MiddleColor, "Yellow");
            Write(writer, mapColorRangeRule, m => m.EndColor, "Red");
            WriteMapColorRule(writer, mapColorRangeRule);
        }

        /// <summary>
        /// Tries the appearance-rule fields first. ShowInColorScale is the only name this level
        /// adds itself.
        /// </summary>
        private bool ReadMapColorRule(ManagedXmlReader reader, MapColorRule mapColorRule)
        {
            if (ReadMapAppearanceRule(reader, mapColorRule))
                return true;
            switch (reader.LocalName)
            {
                case nameof(MapColorRule.ShowInColorScale):
                    mapColorRule.ShowInColorScale = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Palette is the one field specific to this rule type, tested after the whole base chain
        /// has declined the element.
        /// </summary>
        private bool ReadMapColorPaletteRule(ManagedXmlReader reader, MapColorPaletteRule mapColorRule)
        {
            if (ReadMapColorRule(reader, mapColorRule))
                return true;
            switch (reader.LocalName)
            {
                case nameof(MapColorPaletteRule.Palette):
                    mapColorRule.Palette = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapColorPaletteRule(XmlWriter writer, MapColorPaletteRule mapColorPaletteRule)
        {
            // Pairs Palette with "Random", then writes the shared color rule fields.
            Write(writer, mapColorPaletteRule, m => m.Palette, "Random");
            WriteMapColorRule(writer, mapColorPaletteRule);
        }

        private bool ReadMapCustomColorRule(ManagedXmlReader reader, MapCustomColorRule mapColorRule)
        {
            if (ReadMapColorRule(reader, mapColorRule))
                return true;
            switch (reader.LocalName)
            {
                case nameof(MapCustomColorRule.MapCustomColors):
                    // AddRange appends to the existing list. If the XML holds two MapCustomColors
                    // elements, the colors from both accumulate.
                    mapColorRule.MapCustomColors.AddRange(ReadMapCustomColorRules(reader));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the range and palette writers, this one writes the shared color rule fields first
        /// and the MapCustomColors collection after them.
        /// </summary>
        private void WriteMapCustomColorRule(XmlWriter writer, MapCustomColorRule mapCustomColorRule)
        {
            WriteMapColorRule(writer, mapCustomColorRule);
            WriteExpressionCollection(writer, "MapCustomColors", "MapCustomColor", mapCustomColorRule.MapCustomColors);
        }

        /// <summary>
        /// Reads the children of a MapCustomColors wrapper into a list of expressions. For example,
        /// a wrapper holding MapCustomColor elements with the values Red and Blue returns a
        /// two-item list. An empty element returns an empty list at once. If the input ends before
        /// the closing tag, the colors read so far are returned.
        /// </summary>
        private IEnumerable<ExpressionInfo> ReadMapCustomColorRules(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadMapCustomColorRules");

            // The wrapper's name is captured before the loop moves the reader, so the matching end
            // tag can be recognized later.
            var localName = reader.LocalName;

            var list = new List<ExpressionInfo>();
            if (reader.IsEmptyElement)
                return list;

            var done = false;
            while (!done && reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "MapCustomColor":
                                list.Add(ExpressionInfo.Parse(reader.ReadString()));
                                break;
                            default:
                                // An unknown child is logged as a warning and skipped, and the
                                // loop keeps reading its siblings.
                                Manager.RegisterWarning("Unexpected node for MapCustomColors: {0},", reader.LocalName);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only an end tag with the wrapper's own name ends the loop. End tags with
                        // other names leave done false.
                        done = reader.LocalName == localName;
                        break;
                }
            }

            Manager.RegisterVerbose("End ReadMapCustomColorRules");

            return list;
        }

        /// <summary>
        /// The base spatial element fields are tried first. The MapMarkerTemplate element fills the
        /// MapCenterPointTemplate property, so the element name and the property name differ here.
        /// </summary>
        private bool ReadMapPolygon(ManagedXmlReader reader, MapPolygon mapPolygon)
        {
            if (ReadMapSpatialElement(reader, mapPolygon))
                return true;
            switch (reader.LocalName)
            {
                case nameof(MapPolygon.UseCustomPolygonTemplate):
                    mapPolygon.UseCustomPolygonTemplate = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapPolygon.UseCustomCenterPointTemplate):
                    mapPolygon.UseCustomCenterPointTemplate = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapPolygon.MapPolygonTemplate):
                    // The polygon template's children are read by ReadPolygonTemplate through the
                    // generic ReadElement helper.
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
        /// Writes the spatial element fields, the center point marker template, the two
        /// custom-template flags paired with "False", and finally the polygon template.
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
        /// Mirrors ReadMapPolygon for lines. The base spatial element fields are tried first, then
        /// UseCustomLineTemplate and MapLineTemplate.
        /// </summary>
        private bool ReadMapLine(ManagedXmlReader reader, MapLine mapLine)
        {
            if (ReadMapSpatialElement(reader, mapLine))
                return true;
            switch (reader.LocalName)
            {
                case nameof(MapLine.UseCustomLineTemplate):
                    mapLine.UseCustomLineTemplate = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case nameof(MapLine.MapLineTemplate):
                    mapLine.MapLineTemplate = ReadElement<MapLineTemplate>(reader, ReadMapLineTemplate);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// VectorData is stored as the raw string, not as an expression. MapFields are read as
        /// MapField items by ReadMapField and appended to the existing list. The third argument to
        /// ReadCollection is a callback that does nothing.
        /// </summary>
        private bool ReadMapSpatialElement(ManagedXmlReader reader, MapSpatialElement mapSpatialElement)
        {
            switch (reader.LocalName)
            {
                case nameof(MapSpatialElement.VectorData):
                    mapSpatialElement.VectorData = reader.ReadString();
                    break;
                case nameof(MapSpatialElement.MapFields):
                    mapSpatialElement.MapFields.AddRange(ReadCollection<MapField>(reader, "MapField", (c, f) => { }, ReadMapField));
                    break;
                default:
                    return false;
            }
            return true;
        }

        private void WriteMapSpatialElement(XmlWriter writer, MapSpatialElement mapSpatialElement)
        {
            WriteElement(writer, "VectorData", mapSpatialElement.VectorData);
            // Only the fields returned by GetFieldsWithValue are written, so the set written can
            // be smaller than the MapFields list.
            WriteCollection(writer, "MapField", mapSpatialElement.MapFields.GetFieldsWithValue(), WriteMapField);
        }

        private void WriteMapLine(XmlWriter writer, MapLine mapLine)
        {
            WriteMapSpatialElement(writer, mapLine);
            // UseCustomLineTemplate is converted to a string and written through WriteElement. The
            // polygon flags instead go through Write paired with "False".
            WriteElement(writer, "UseCustomLineTemplate", (string)mapLine.UseCustomLineTemplate);
            Write(writer, mapLine.MapLineTemplate, WriteMapLineTemplate);
        }

        /// <summary>
        /// Name and Value are both kept as plain strings, not parsed as expressions. Any other
        /// child name returns false to the caller.
        /// </summary>
        private bool ReadMapField(ManagedXmlReader reader, MapField mapField)
        {
            switch (reader.LocalName)
            {
                case nameof(MapField.Name):
                    mapField.Name = reader.ReadString();
                    break;
                case nameof(MapField.Value):
                    mapField.Value = reader.ReadString();
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Both elements are always written, Name first, whatever their values are.
        /// </summary>
        private void WriteMapField(XmlWriter writer, MapField mapField)
        {
            writer.WriteElementString("Name", mapField.Name);
            writer.WriteElementString("Value", mapField.Value);
        }
    }
}
