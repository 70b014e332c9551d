/*
 * Reads and writes the RDL XML for map color scales, map titles, legends and vector and polygon
 * layers. Each Read method is called with the reader on one child element. It switches on that
 * element's local name, parses the content into the matching property and returns true. It returns
 * false when the name is not its own, so the caller can deal with the element. Reads chain from
 * the specific type to its bases: color scale, title and legend first try the dockable sub item
 * reader, and the polygon layer tries the vector layer, which tries the base layer. Write methods
 * emit properties in a fixed order, passing a literal default next to each property selector.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed partial class MapSurrogate : SurrogateBase
    {
        /// <summary>
        /// Handles one child element of a color scale. Dockable sub item members are tried first,
        /// then the color scale's own elements. For an unknown name it returns false without
        /// consuming anything.
        /// </summary>
        private bool ReadMapColorScale(ManagedXmlReader reader, MapColorScale mapColorScaleItem)
        {
            // Because the base reader runs first, an element name that both levels recognise is
            // always taken by the base and never reaches the switch below.
            if (ReadMapDockableSubItem(reader, mapColorScaleItem))
                return true;
            switch (reader.LocalName)
            {
                case MapColorScale.ElementNames.MapColorScaleTitle:
                    // The title is a nested element, so ReadElement creates a MapColorScaleTitle
                    // and feeds each of its children to ReadMapColorScaleTitle.
                    mapColorScaleItem.MapColorScaleTitle = ReadElement<MapColorScaleTitle>(reader, ReadMapColorScaleTitle);
                    break;
                case MapColorScale.ElementNames.TickMarkLength:
                    mapColorScaleItem.TickMarkLength = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.ColorBarBorderColor:
                    mapColorScaleItem.ColorBarBorderColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.LabelInterval:
                    // LabelInterval is the only color scale property parsed with an explicit
                    // Integer result type; the others use Parse without one.
                    mapColorScaleItem.LabelInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                case MapColorScale.ElementNames.LabelFormat:
                    mapColorScaleItem.LabelFormat = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.LabelPlacement:
                    mapColorScaleItem.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.LabelBehavior:
                    mapColorScaleItem.LabelBehavior = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.HideEndLabels:
                    mapColorScaleItem.HideEndLabels = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.RangeGapColor:
                    mapColorScaleItem.RangeGapColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScale.ElementNames.NoDataText:
                    mapColorScaleItem.NoDataText = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The call order here is the element order in the output: title first, then the scale's
        /// own properties, then the dockable sub item members last. Reordering these calls changes
        /// the XML that is produced.
        /// </summary>
        private void WriteMapColorScale(XmlWriter writer, MapColorScale mapColorScale)
        {
            Write(writer, mapColorScale.MapColorScaleTitle, WriteMapColorScaleTitle);
            Write(writer, mapColorScale, m => m.TickMarkLength, "2.25pt");
            Write(writer, mapColorScale, m => m.ColorBarBorderColor, "Black");
            Write(writer, mapColorScale, m => m.LabelInterval, 1);
            Write(writer, mapColorScale, m => m.LabelFormat, "#,##0.##");
            Write(writer, mapColorScale, m => m.LabelPlacement, MapColorScale.MapLabelPlacement.Alternate);
            Write(writer, mapColorScale, m => m.LabelBehavior, MapColorScale.MapLabelBehavior.Auto);
            Write(writer, mapColorScale, m => m.HideEndLabels, false.ToString());
            Write(writer, mapColorScale, m => m.RangeGapColor, "White");
            Write(writer, mapColorScale, m => m.NoDataText, false);
            WriteMapDockableSubItem(writer, mapColorScale);
        }

        /// <summary>
        /// Has no base reader to defer to, so only Caption and Style are recognised and every other
        /// child returns false.
        /// </summary>
        private bool ReadMapColorScaleTitle(ManagedXmlReader reader, MapColorScaleTitle mapColorScaleTitle)
        {
            switch (reader.LocalName)
            {
                case MapColorScaleTitle.ElementNames.Caption:
                    mapColorScaleTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapColorScaleTitle.ElementNames.Style:
                    // Style content is read by the surrogate found for Style, keyed by the element
                    // name.
                    mapColorScaleTitle.Style = ReadUsingSurrogate<Style>(MapColorScaleTitle.ElementNames.Style, reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Caption is passed true as its default argument here, while the legend title's Caption is
        /// passed false.
        /// </summary>
        private void WriteMapColorScaleTitle(XmlWriter writer, MapColorScaleTitle mapColorScaleTitle)
        {
            Write(writer, mapColorScaleTitle, m => m.Caption, true);
            Write(writer, mapColorScaleTitle.Style);
        }

        /// <summary>
        /// The title's own elements are Text, Angle and TextShadowOffset; all other names go to the
        /// dockable sub item reader first.
        /// </summary>
        private bool ReadMapTitle(ManagedXmlReader reader, MapTitle mapTitle)
        {
            if (ReadMapDockableSubItem(reader, mapTitle))
                return true;
            switch (reader.LocalName)
            {
                case MapTitle.ElementNames.Text:
                    mapTitle.Text = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapTitle.ElementNames.Angle:
                    // Angle is parsed as a Float expression, so a fractional angle such as 22.5
                    // keeps its fraction.
                    mapTitle.Angle = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case MapTitle.ElementNames.TextShadowOffset:
                    mapTitle.TextShadowOffset = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// XmlWriter requires attributes to be written before any child content of the current
        /// element. For that reason the Name attribute is written before WriteMapDockableSubItem
        /// and the Write calls add child elements.
        /// </summary>
        private void WriteMapTitle(XmlWriter writer, MapTitle mapTitle)
        {
            writer.WriteAttributeString(MapTitle.ElementNames.Name, mapTitle.Name);            
            WriteMapDockableSubItem(writer, mapTitle);
            Write(writer, mapTitle, m => m.Text, false);
            Write(writer, mapTitle, m => m.Angle, 0d);
            Write(writer, mapTitle, m => m.TextShadowOffset, "0pt");
        }

        /// <summary>
        /// The legend's own properties are checked only after the dockable sub item reader has
        /// declined the element.
        /// </summary>
        private bool ReadMapLegend(ManagedXmlReader reader, MapLegend mapLegend)
        {
            if (ReadMapDockableSubItem(reader, mapLegend))
                return true;
            switch (reader.LocalName)
            {
                case MapLegend.ElementNames.Layout:
                    mapLegend.Layout = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.MapLegendTitle:
                    mapLegend.MapLegendTitle = ReadElement<MapLegendTitle>(reader, ReadMapLegendTitle);
                    break;
                case MapLegend.ElementNames.AutoFitTextDisabled:
                    mapLegend.AutoFitTextDisabled = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.MinFontSize:
                    mapLegend.MinFontSize = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.InterlacedRows:
                    mapLegend.InterlacedRows = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.InterlacedRowsColor:
                    mapLegend.InterlacedRowsColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.EquallySpacedItems:
                    mapLegend.EquallySpacedItems = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegend.ElementNames.TextWrapThreshold:
                    // TextWrapThreshold is parsed as an Integer expression, which matches the
                    // integer default of 25 used when writing.
                    mapLegend.TextWrapThreshold = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the members shared by color scale, title and legend: action info, position,
        /// docking, visibility and tooltip. It then writes the plain sub item members through
        /// WriteMapSubItem, and finally location and size through their own callbacks. Callers
        /// decide where this block falls relative to their own elements.
        /// </summary>
        private void WriteMapDockableSubItem(XmlWriter writer, MapDockableSubItem mapDockableSubItem)
        {
            Write(writer, mapDockableSubItem.ActionInfo);
            Write(writer, mapDockableSubItem, m => m.Position, MapDockableSubItem.MapPosition.TopCenter);
            Write(writer, mapDockableSubItem, m => m.DockOutsideViewport, false.ToString());
            Write(writer, mapDockableSubItem, m => m.Hidden, false.ToString());            
            Write(writer, mapDockableSubItem, m => m.ToolTip, false);
            WriteMapSubItem(writer, mapDockableSubItem);
            Write(writer, mapDockableSubItem.MapLocation, WriteMapLocation);
            Write(writer, mapDockableSubItem.MapSize, WriteMapSize);
        }

        private void WriteMapLegend(XmlWriter writer, MapLegend mapLegend)
        {
            // As in WriteMapTitle, the Name attribute must be written before the first child
            // element that the following calls write.
            writer.WriteAttributeString(MapLegend.ElementNames.Name, mapLegend.Name);
            WriteMapDockableSubItem(writer, mapLegend);
            Write(writer, mapLegend, m => m.Layout, MapLegend.LegendLayout.AutoTable);
            Write(writer, mapLegend, m => m.AutoFitTextDisabled, false.ToString());
            Write(writer, mapLegend, m => m.MinFontSize, "7pt");
            Write(writer, mapLegend, m => m.InterlacedRows, false.ToString());
            Write(writer, mapLegend, m => m.InterlacedRowsColor, "LightGray");
            Write(writer, mapLegend, m => m.EquallySpacedItems, false.ToString());
            Write(writer, mapLegend, m => m.TextWrapThreshold, 25);
            // The legend title is written after all the legend's scalar properties.
            // WriteMapLegendTitle writes its fields.
            Write(writer, mapLegend.MapLegendTitle, WriteMapLegendTitle);
        }

        /// <summary>
        /// Recognises the four legend title children; any other name returns false for the caller
        /// to handle.
        /// </summary>
        private bool ReadMapLegendTitle(ManagedXmlReader reader, MapLegendTitle mapLegendTitle)
        {
            switch (reader.LocalName)
            {
                case MapLegendTitle.ElementNames.Caption:
                    mapLegendTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegendTitle.ElementNames.TitleSeparator:
                    mapLegendTitle.TitleSeparator = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegendTitle.ElementNames.TitleSeparatorColor:
                    mapLegendTitle.TitleSeparatorColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapLegendTitle.ElementNames.Style:
                    mapLegendTitle.Style = ReadUsingSurrogate<Style>(MapLegendTitle.ElementNames.Style, reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Style is written last, after the caption and separator settings.
        /// </summary>
        private void WriteMapLegendTitle(XmlWriter writer, MapLegendTitle mapLegendTitle)
        {
            Write(writer, mapLegendTitle, m => m.Caption, false);
            Write(writer, mapLegendTitle, m => m.TitleSeparator, MapLegendTitle.LegendTitleSeparator.None);
            Write(writer, mapLegendTitle, m => m.TitleSeparatorColor, "Gray");
            Write(writer, mapLegendTitle.Style);
        }

        /// <summary>
        /// Reads the members common to all layers. The element names come from MapVectorLayer's
        /// constants. Transparency and both zoom limits are parsed as Float expressions, and
        /// VisibilityMode is parsed without a result type.
        /// </summary>
        private bool ReadMapLayer(ManagedXmlReader reader, MapLayer mapLayer)
        {
            switch (reader.LocalName)
            {
                case MapVectorLayer.ElementNames.Transparency:
                    mapLayer.Transparency = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case MapVectorLayer.ElementNames.VisibilityMode:
                    mapLayer.VisibilityMode = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case MapVectorLayer.ElementNames.MinimumZoom:
                    mapLayer.MinimumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case MapVectorLayer.ElementNames.MaximumZoom:
                    mapLayer.MaximumZoom = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The second level of the layer reader chain: base layer members are tried through
        /// ReadMapLayer, then the vector layer's own elements.
        /// </summary>
        private bool ReadMapVectorLayer(ManagedXmlReader reader,MapVectorLayer mapVectorLayer)
        {
            if (ReadMapLayer(reader, mapVectorLayer))
                return true;
            switch (reader.LocalName)
            {
                case MapVectorLayer.ElementNames.MapDataRegionName:
                    // MapDataRegionName and DataElementName are stored as plain strings, not
                    // parsed as expressions.
                    mapVectorLayer.MapDataRegionName = reader.ReadString();
                    break;
                case MapVectorLayer.ElementNames.MapBindingFieldPairs:
                    // AddRange appends, so a second MapBindingFieldPairs element adds its pairs to
                    // those already read. Only children named MapBindingFieldPair are read as
                    // items, and null is passed for the callback argument.
                    mapVectorLayer.MapBindingFieldPairs.AddRange(ReadCollection<MapBindingFieldPair>(reader, "MapBindingFieldPair", null, ReadMapBindingFieldPair));
                    break;
                case MapVectorLayer.ElementNames.MapFieldDefinitions:
                    // Field definitions are read the same way, but the callback argument that is
                    // null for binding pairs is a lambda here. It raises a Diagnostic warning with
                    // the ReportElementNotSupported message.
                    mapVectorLayer.MapFieldDefinitions.AddRange(ReadCollection<MapFieldDefinition>(reader, "MapFieldDefinition",
                        (b, name) => Diagnostic.Warning(b, MessageProvider.RDL.ReportElementNotSupported),
                        ReadMapFieldDefinition));
                    break;
                case MapVectorLayer.ElementNames.MapSpatialDataSet:
                    // The dataset, data region and shapefile cases all assign MapSpatialData, so
                    // if more than one of them appears, the last one read replaces the earlier
                    // ones.
                    mapVectorLayer.MapSpatialData = ReadElement<MapSpatialDataSet>(reader, ReadMapSpatialDataSet);
                    break;
                case MapVectorLayer.ElementNames.MapSpatialDataRegion:
                    mapVectorLayer.MapSpatialData = ReadElement<MapSpatialDataRegion>(reader, ReadMapSpatialDataRegion);
                    break;
                case MapVectorLayer.ElementNames.MapShapefile:
                    mapVectorLayer.MapSpatialData = ReadElement<MapShapefile>(reader, ReadMapShapefile);
                    break;
                case MapVectorLayer.ElementNames.DataElementName:
                    mapVectorLayer.DataElementName = reader.ReadString();
                    break;
                case MapVectorLayer.ElementNames.DataElementOutput:
                    // The current DataElementOutput value is passed to ReadEnum, and that argument
                    // gives the enum type the call parses into.
                    mapVectorLayer.DataElementOutput = reader.ReadEnum(mapVectorLayer.DataElementOutput);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The third level of the chain: an element goes through base layer, then vector layer,
        /// then the polygon-specific cases below. It returns false only if all three decline it.
        /// </summary>
        private bool ReadMapPolygonLayer(ManagedXmlReader reader, MapPolygonLayer mapPolygonLayer)
        {
            if (ReadMapVectorLayer(reader, mapPolygonLayer))
                return true;
            switch (reader.LocalName)
            {
                case MapPolygonLayer.ElementNames.MapPolygonTemplate:
                    mapPolygonLayer.MapPolygonTemplate = ReadElement<MapPolygonTemplate>(reader, ReadPolygonTemplate);
                    break;
                case MapPolygonLayer.ElementNames.MapPolygonRules:
                    mapPolygonLayer.MapPolygonRules = ReadElement<MapPolygonRules>(reader, ReadMapPolygonRules);
                    break;
                case MapPolygonLayer.ElementNames.MapMarkerTemplate:
                    // The MapMarkerTemplate element is stored in the MapCenterPointTemplate
                    // property, alongside MapCenterPointRules.
                    mapPolygonLayer.MapCenterPointTemplate = ReadElement<MapMarkerTemplate>(reader, ReadMapMarkerTemplate);
                    break;
                case MapPolygonLayer.ElementNames.MapCenterPointRules:
                    mapPolygonLayer.MapCenterPointRules = ReadElement<MapPointRules>(reader, ReadMapPointRules);
                    break;
                case MapPolygonLayer.ElementNames.MapPolygons:
                    // Polygons are appended from MapPolygon children, so repeated MapPolygons
                    // elements add to the same list.
                    mapPolygonLayer.MapPolygons.AddRange(ReadCollection<MapPolygon>(reader, "MapPolygon", null, ReadMapPolygon));
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
