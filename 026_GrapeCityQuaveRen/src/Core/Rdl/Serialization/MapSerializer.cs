/*
 * Reads and writes a report Map element and its nested map parts (distance scale, location, size,
 * border skin) between XML and the page report model. Reading goes through ReadContent, which
 * dispatches each child element to ReadMapChild; that method in turn hands nested objects to the
 * small Read…Child callbacks through ReadObject and ReadCollection. Writing goes through
 * WriteContent, which emits children in one fixed order and leaves out values equal to their
 * defaults. LayerName travels in the RDL extension namespace under the "dd" prefix, and every
 * other child uses the report namespace.
 */
using System;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Model = GrapeCity.QuaveRen.PageReportModel;

    internal sealed partial class MapSerializer : ElementSerializer<Model.Map>
    {
        /// <summary>
        /// The base serializer is built from manager.Fork2010() rather than from manager itself,
        /// and it handles the element name "Map".
        /// </summary>
        public MapSerializer(RdlManager manager):
            base(manager.Fork2010(), "Map")
        {}

        /// <inheritdoc/>
        protected override void ReadContent(ReportXmlReader reader, Model.Map map)
        {
            // ReadMapChild returns true for the children it consumed and false otherwise;
            // SkipElement is passed alongside it as the fallback for the rest.
            TryReadAll(reader, map, ReadMapChild, SkipElement);
            // This runs after all children are read, so a loaded map ends with InWizardMode false
            // whatever the XML held.
            map.InWizardMode = false;
        }

        /// <summary>
        /// Returns true when the current child element was consumed and false to leave it to the
        /// fallback. The switch matches on local name only, so the order of children in the XML
        /// does not matter here.
        /// </summary>
        private bool ReadMapChild(Model.Map map, ReportXmlReader reader, ElementSurrogate<Model.Map> surr)
        {
            // Extension-namespace elements are handled here and never fall through to the report
            // switch below. An extension element sharing a local name with a report element, such
            // as "PageName", is therefore not misread as the report one.
            if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
                switch (reader.LocalName)
                {
                    case "LayerName":
                        map.LayerName = reader.ReadString();
                        return true;
                    default:
                        return false;
                }
            }

            // Children shared by all report items are tried before the Map-specific names below.
            if (ReadReportItemChild(reader, map, surr))
                return true;

            switch (reader.LocalName)
            {
                case "ActionInfo":
                    map.ActionInfo = surr.ReadSurrogate<Model.ActionInfo>("ActionInfo", reader);
                    break;
                case "AntiAliasing":
                    map.AntiAliasing = ReadExpression(reader);
                    break;
                case "DocumentMapLabel":
                    map.DocumentMapLabel = ReadExpression(reader);
                    break;
                case "MapBorderSkin":
                    map.MapBorderSkin = ReadObject<Model.MapBorderSkin>(reader, ReadMapBorderSkinChild);
                    break;
                case "MapColorScale":
                    map.MapColorScale = ReadObject<Model.MapColorScale>(reader, ReadMapColorScaleChild);
                    break;
                case "MapDataRegions":
                    // Each lambda passed to ReadCollection stores a string value in the item's
                    // DataElementName; the same pattern is used for legends and titles.
                    map.MapDataRegions.AddRange(ReadCollection<Model.MapDataRegion>(reader, "MapDataRegion", (mapDataRegion, value) => mapDataRegion.DataElementName = value, ReadMapDataRegion));
                    break;
                case "MapDistanceScale":
                    map.MapDistanceScale = ReadObject<Model.MapDistanceScale>(reader, ReadMapDistanceScaleChild);
                    break;
                case "MapLayers":
                    map.MapLayers.AddRange(ReadMapLayers(reader));
                    break;
                case "MapLegends":
                    map.MapLegends.AddRange(ReadCollection<Model.MapLegend>(reader, "MapLegend", (mapLegend, value) => mapLegend.DataElementName = value, ReadMapLegendChild));
                    break;
                case "MapTitles":
                    map.MapTitles.AddRange(ReadCollection<Model.MapTitle>(reader, "MapTitle", (mapTitle, value) => mapTitle.DataElementName = value, ReadMapTitleChild));
                    break;
                case "MapViewport":
                    map.MapViewport = ReadObject<Model.MapViewport>(reader, ReadMapViewport);
                    break;
                case "MaximumSpatialElementCount":
                    // The allowed range 0 to int.MaxValue is passed to ReadInt32, so a negative
                    // count falls outside it. The same bounds apply to MaximumTotalPointCount.
                    map.MaximumSpatialElementCount = ReadInt32(reader, 0, int.MaxValue);
                    break;
                case "MaximumTotalPointCount":
                    map.MaximumTotalPointCount = ReadInt32(reader, 0, int.MaxValue);
                    break;
                case "PageBreak":
                    map.PageBreak = surr.ReadSurrogate<Model.PageBreak>("PageBreak", reader);
                    break;
                case "ShadowIntensity":
                    // Unlike the plain ReadExpression children, ShadowIntensity is parsed with a
                    // Float result type.
                    map.ShadowIntensity = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "TextAntiAliasingQuality":
                    map.TextAntiAliasingQuality = ReadExpression(reader);
                    break;
                case "TileLanguage":
                    map.TileLanguage = ReadExpression(reader);
                    break;
                case "PageName":
                    map.PageName = ReadExpression(reader);
                    break;
                case "CustomProperties":
                    ((MapSerializer)surr).ReadCustomProperties(map.CustomProperties, reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the surrogate registered for "CustomProperties" in the manager's namespace. If
        /// none is registered, it returns without reading anything.
        /// </summary>
        private void ReadCustomProperties(Model.CustomPropertyDefinitionCollection properties, ReportXmlReader reader)
        {
            var surr = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
            if (surr == null)
            {
                return;
            }
            Manager.RegisterVerbose("Returned from CustomProperties Surrogate");

            // The target collection is pushed onto Manager.Context before Read, so the surrogate
            // can reach the collection it must fill.
            Manager.Context.Push(properties);
            surr.Read(reader);
        }

        /// <inheritdoc/>
        protected override void WriteContent(XmlWriter writer, Model.Map map)
        {
            // Children are emitted in this fixed sequence, which differs from the order of the
            // reader's switch; reading works in any order.
            writer.WriteStartElement("Map");
            writer.WriteAttributeString("Name", map.Name);
            WriteExpression(writer, map, m => m.Bookmark, false);
            WriteNamedObject(writer, map.MapViewport, WriteMapViewport);
            WriteItems(writer, "MapDataRegion", map.MapDataRegions, WriteMapDataRegion);
            WriteMapLayers(writer, map.MapLayers);
            WriteItems(writer, "MapLegend", map.MapLegends, WriteMapLegend);
            WriteItems(writer, "MapTitle", map.MapTitles, WriteMapTitle);
            WriteNamedObject(writer, map.MapDistanceScale, WriteMapDistanceScale);
            WriteNamedObject(writer, map.MapColorScale, WriteMapColorScale);

            // The value 20000 is omitted. A map set to 20000 produces no element, while one set to
            // 5000 writes <MaximumSpatialElementCount>5000</MaximumSpatialElementCount>.
            if (map.MaximumSpatialElementCount != 20000)
                writer.WriteElementString("MaximumSpatialElementCount", XmlConvert.ToString(map.MaximumSpatialElementCount));

            // The value 1000000 is likewise omitted, and any other count is written with
            // XmlConvert.
            if (map.MaximumTotalPointCount != 1000000)
                writer.WriteElementString("MaximumTotalPointCount", XmlConvert.ToString(map.MaximumTotalPointCount));

            // The default is compared as the culture-invariant text "25". ShadowIntensity,
            // TextAntiAliasingQuality and AntiAliasing each pass their default as a string.
            WriteExpressionWithDefault(writer, map, m => m.ShadowIntensity, 25d.ToString(CultureInfo.InvariantCulture));
            WriteExpressionWithDefault(writer, map, m => m.TextAntiAliasingQuality, Model.TextAntiAliasingQuality.High.ToString());
            WriteExpression(writer, map, m => m.ToolTip, false);
            WriteLength(map, map.Top, "Top", writer);
            WriteLength(map, map.Left, "Left", writer);
            WriteIfNotEmpty(writer, map.Visibility);
            WriteNamedObject(writer, map.MapBorderSkin, WriteMapBorderSkin);
            WriteIfNotEmpty(writer, map.PageBreak);
            WriteExpression(writer, map, m => m.PageName, false);
            WriteExpressionWithDefault(writer, map, m => m.AntiAliasing, Model.AntiAliasing.All.ToString());

            // An empty or null TileLanguage writes nothing.
            if (!string.IsNullOrEmpty(map.TileLanguage))
                WriteExpression(writer, map, m => m.TileLanguage, false);

            WriteIfNotEmpty(writer, map.ActionInfo);
            WriteStringProperty(writer, map, m => m.DataElementName);
            WriteExpression(writer, map, m => m.Label, false);
            WriteExpression(writer, map, m => m.DocumentMapLabel, false);

            // Only a DataElementOutput other than Output is written, as its enum name.
            if (map.DataElementOutput != Model.DataElementOutput.Output)
                writer.WriteElementString("DataElementOutput", map.DataElementOutput.ToString());

            WriteLengthElement(map, map.Height, "Height", writer, true);
            WriteLengthElement(map, map.Width, "Width", writer, true);

            // The ZIndex default comes from Manager.Defaults rather than a constant, so what gets
            // omitted follows that setting.
            if (map.ZIndex != Manager.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", XmlConvert.ToString(map.ZIndex));

            WriteIfNotEmpty(writer, map.Style);
            // The CustomProperties element is written only when the collection has at least one
            // entry.
            if (map.CustomProperties.Count > 0)
                WriteSurrogate(map.CustomProperties, "CustomProperties", writer);

            // LayerName is written in the extension namespace with the "dd" prefix, which the
            // reader's extension branch picks up again. It is omitted when null, empty or equal to
            // "default" in any case: "Default" writes nothing, while "Roads" writes
            // <dd:LayerName>Roads</dd:LayerName>.
            if (!string.IsNullOrEmpty(map.LayerName) && !string.Equals(map.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), map.LayerName);

            writer.WriteEndElement(); // Map
        }

        /// <summary>
        /// Dockable sub-item children are tried first, and only the two scale colours are specific
        /// to this object.
        /// </summary>
        private bool ReadMapDistanceScaleChild(ReportXmlReader reader, Model.MapDistanceScale mapDistanceScale)
        {
            if (ReadDockableSubItemChild(reader, mapDistanceScale))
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

        private void WriteMapDistanceScale(XmlWriter writer, Model.MapDistanceScale mapDistanceScale)
        {
            WriteDockableSubItem(writer, mapDistanceScale);
            // "White" and "DarkGray" are the defaults for the two colours.
            WriteExpressionWithDefault(writer, mapDistanceScale, m => m.ScaleColor, "White");
            WriteExpressionWithDefault(writer, mapDistanceScale, m => m.ScaleBorderColor, "DarkGray");
        }

        /// <summary>
        /// Left and Top are parsed with Float result type, and Unit is parsed as a plain
        /// expression.
        /// </summary>
        private bool ReadMapLocationChild(ReportXmlReader reader, Model.MapLocation mapLocation)
        {
            switch (reader.LocalName)
            {
                case "Left":
                    mapLocation.Left = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "Top":
                    mapLocation.Top = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "Unit":
                    mapLocation.Unit = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapLocation(XmlWriter writer, Model.MapLocation mapLocation)
        {
            WriteExpressionWithDefault(writer, mapLocation, m => m.Left, "0");
            WriteExpressionWithDefault(writer, mapLocation, m => m.Top, "0");
            // This default is passed as the enum value Model.MapUnit.Percentage, while
            // WriteMapSize passes the string "Percentage".
            WriteExpressionWithDefault(writer, mapLocation, m => m.Unit, Model.MapUnit.Percentage);
        }

        private bool ReadMapSizeChild(ReportXmlReader reader, Model.MapSize mapSize)
        {
            switch (reader.LocalName)
            {
                case "Width":
                    mapSize.Width = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "Height":
                    mapSize.Height = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "Unit":
                    mapSize.Unit = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapSize(XmlWriter writer, Model.MapSize mapSize)
        {
            // Width and Height have no default to compare against and go through WriteExpression
            // with false. Unit is the only member here that is omitted when equal to "Percentage".
            WriteExpression(writer, mapSize, m => m.Width, false);
            WriteExpression(writer, mapSize, m => m.Height, false);
            WriteExpressionWithDefault(writer, mapSize, m => m.Unit, "Percentage");
        }

        private bool ReadMapBorderSkinChild(ReportXmlReader reader, Model.MapBorderSkin mapBorderSkin)
        {
            switch (reader.LocalName)
            {
                case "MapBorderSkinType":
                    mapBorderSkin.MapBorderSkinType = ReadExpression(reader);
                    break;
                case "Style":
                    // Style is read through a surrogate rather than a callback, and the written
                    // side emits it only when it is not empty.
                    mapBorderSkin.Style = ReadSurrogate<Model.Style>("Style", reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void WriteMapBorderSkin(XmlWriter writer, Model.MapBorderSkin mapBorderSkin)
        {
            WriteExpression(writer, mapBorderSkin, m => m.MapBorderSkinType, false);
            WriteIfNotEmpty(writer, mapBorderSkin.Style);
        }
    }
}
