/*
 * Serializes chart object-model nodes into chart XML, one static method per element type, all
 * writing to the same XmlWriter. Each method opens its element with the caller's prefix, local
 * name and namespace, then writes the children whose source values are present, in a fixed order,
 * and closes the element. Composite writers call narrower ones to build the tree, for example
 * title → tx → strRef → strCache → pt, and the caller passes in the element names. Nested children
 * get a hard-coded "c" prefix and ChartNamespace. Scalar writers leave out the val attribute when
 * the value equals a per-element constant.
 */
using System;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter2
    {
        /// <summary>
        /// Writes the pivot drop-zone flag group. A child is emitted only when its flag's Value is
        /// true, so false flags leave no trace, and an all-false set gives an empty element. The
        /// mapping is positional and does not follow the flag names: IsVisible→dropZoneFilter,
        /// IsLocked→dropZoneCategories, IsHidden→dropZoneData, IsSelected→dropZoneSeries,
        /// IsEnabled→dropZonesVisible. Keep this mapping when editing.
        /// </summary>
        private static void WritePivotDropZones(System.Xml.XmlWriter writer, string prefix, string localName, GrapeCity.Documents.Excel.Drawing.OOModels.FlagSet item)
        {
            // The wrapper ignores any caller namespace and always uses Chart14Namespace, and each
            // flag child is placed in that namespace too.
            WriteStartElementWithNamespace(writer, prefix, localName, Chart14Namespace);
            if (item.IsVisible.Value)
            {
                WriteBoolValue(writer, prefix, "dropZoneFilter", Chart14Namespace, item.IsVisible);
            }
            if (item.IsLocked.Value)
            {
                WriteBoolValue(writer, prefix, "dropZoneCategories", Chart14Namespace, item.IsLocked);
            }
            if (item.IsHidden.Value)
            {
                WriteBoolValue(writer, prefix, "dropZoneData", Chart14Namespace, item.IsHidden);
            }
            if (item.IsSelected.Value)
            {
                WriteBoolValue(writer, prefix, "dropZoneSeries", Chart14Namespace, item.IsSelected);
            }
            if (item.IsEnabled.Value)
            {
                WriteBoolValue(writer, prefix, "dropZonesVisible", Chart14Namespace, item.IsEnabled);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a single optional child, showExpandCollapseFieldButtons, and only when Flag.Value
        /// is true. It uses Chart2014Uri rather than Chart14Namespace, so the two pivot writers put
        /// their output in different namespaces.
        /// </summary>
        private static void WritePivotFieldOptions(System.Xml.XmlWriter writer, string prefix, string localName, GrapeCity.Documents.Excel.Drawing.OOModels.BoolHolder item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, Chart2014Uri);
            if (item.Flag.Value)
            {
                WriteBoolValue(writer, prefix, "showExpandCollapseFieldButtons", Chart2014Uri, item.Flag);
            }
            writer.WriteEndElement();
        }
        private static void WriteDispNaAsBlankExt(System.Xml.XmlWriter writer, string prefix, string localName, GrapeCity.Documents.Excel.Drawing.OOModels.FlagHolder item)
        {
            // XmlWriter adds an attribute to whatever start tag is still open. Because this call
            // runs before the new element starts, the c16r3 namespace declaration lands on the
            // caller's open element, not on the element written below. The caller must therefore
            // have a start tag open with no content written yet, or XmlWriter raises an
            // InvalidOperationException.
            writer.WriteAttributeString("xmlns", "c16r3", null, Chart16r3Namespace);
            // The namespace argument here is null, unlike most writers in this file. The same
            // holds for the dispNaAsBlank child, which gets the bare bool Flag.Value instead of
            // the holder.
            WriteStartElementWithNamespace(writer, prefix, localName, null);
            if (item.Flag.Value)
            {
                WriteBoolValue(writer, prefix, "dispNaAsBlank", null, item.Flag.Value);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes an extension-list container. Each non-null entry becomes an ext child through
        /// WriteChartExtension. Null entries are skipped, and an empty list still produces the
        /// empty container element.
        /// </summary>
        public static void WriteExtensionList(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            for (int i = 0; i < item.Entries.Count; i++)
            {
                if (item.Entries[i] != null)
                {
                    // The child is always named "c:ext" and given a null namespace, whatever
                    // prefix and namespace the container was opened with.
                    WriteChartExtension(writer, "c", "ext", null, item.Entries[i]);
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one numeric data point. The idx attribute is always written from Code, formatCode
        /// only when Note is non-null, and a v child only when Title is non-null. For example, Code
        /// 3, Note null and Title "12.5" give a pt element with idx="3" holding v 12.5 and no
        /// formatCode.
        /// </summary>
        public static void WriteNumericPoint(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            // The invariant culture keeps the index free of thread-culture formatting, so a large
            // index never gains group separators.
            writer.WriteAttributeString("idx", item.Code.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            if (item.Note != null)
            {
                writer.WriteAttributeString("formatCode", item.Note);
            }
            if (item.Title != null)
            {
                writer.WriteElementString("v", ChartNamespace, item.Title);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a numeric cache body in the order formatCode, ptCount, the points, then extLst.
        /// The same writer is used for numCache, for numLit in number sources, and for numLit in
        /// category sources. A literal and a cache therefore share one layout here.
        /// </summary>
        public static void WriteNumberCache(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Key != null)
            {
                writer.WriteElementString("formatCode", ChartNamespace, item.Key);
            }
            if (item.Index != null)
            {
                // ptCount comes from Index, not from how many points are written. With Index 5 and
                // three non-null points, ptCount is 5 and three pt elements follow; null points
                // skipped in the loop do not lower the count.
                WriteSignedIntValue(writer, "c", "ptCount", ChartNamespace, item.Index);
            }
            for (int i = 0; i < item.NamedRefs.Count; i++)
            {
                if (item.NamedRefs[i] != null)
                {
                    WriteNumericPoint(writer, "c", "pt", ChartNamespace, item.NamedRefs[i]);
                }
            }
            if (item.ExtensionList != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.ExtensionList);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a numeric reference: the formula text as f, then the cached values through
        /// WriteNumberCache as numCache, then extLst. Each part is optional, so a reference with
        /// only a formula yields an f child alone.
        /// </summary>
        public static void WriteNumberReference(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContent item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Identifier != null)
            {
                writer.WriteElementString("f", ChartNamespace, item.Identifier);
            }
            if (item.ExtensionPart != null)
            {
                WriteNumberCache(writer, "c", "numCache", ChartNamespace, item.ExtensionPart);
            }
            if (item.ExtensionItems != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.ExtensionItems);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a number source that can carry a reference (numRef from Content) and a literal
        /// (numLit from Extension). Both are checked on their own, so when both are set both are
        /// written, reference first. The error-bar writer uses this for its plus and minus values.
        /// </summary>
        public static void WriteNumberSource(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContainer item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Content != null)
            {
                WriteNumberReference(writer, "c", "numRef", ChartNamespace, item.Content);
            }
            if (item.Extension != null)
            {
                WriteNumberCache(writer, "c", "numLit", ChartNamespace, item.Extension);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one string point. The idx attribute is always written from Value, and the v text
        /// from Name only when it is non-null. Unlike the numeric point, there is no formatCode
        /// attribute.
        /// </summary>
        public static void WriteStringPoint(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("idx", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            if (item.Name != null)
            {
                writer.WriteElementString("v", ChartNamespace, item.Name);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a string cache in the order ptCount, points, extLst. The same writer serves
        /// strCache, strLit and each lvl of a multi-level cache. As with numbers, ptCount is taken
        /// from Index, not from the number of non-null points.
        /// </summary>
        public static void WriteStringCache(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Index != null)
            {
                WriteSignedIntValue(writer, "c", "ptCount", ChartNamespace, item.Index);
            }
            for (int i = 0; i < item.Values.Count; i++)
            {
                if (item.Values[i] != null)
                {
                    WriteStringPoint(writer, "c", "pt", ChartNamespace, item.Values[i]);
                }
            }
            if (item.Extensions != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Extensions);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a string reference: the formula f from Title, the cached strings as strCache from
        /// Data, then extLst. Series text, series names and category sources all reach string data
        /// through this method.
        /// </summary>
        public static void WriteStringReference(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionGroup item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Title != null)
            {
                writer.WriteElementString("f", ChartNamespace, item.Title);
            }
            if (item.Data != null)
            {
                WriteStringCache(writer, "c", "strCache", ChartNamespace, item.Data);
            }
            if (item.Extensions != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Extensions);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes text that is either referenced (strRef from Group) or rich (rich from Font). The
        /// two are independent null checks, so both can appear, strRef first. WriteTextBody is
        /// passed null for its last argument here.
        /// </summary>
        public static void WriteSeriesText(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Group != null)
            {
                WriteStringReference(writer, "c", "strRef", ChartNamespace, item.Group);
            }
            if (item.Font != null)
            {
                WriteTextBody(writer, "c", "rich", ChartNamespace, item.Font, null);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes an element whose only content is a val attribute. A null Text gives an element
        /// with no val, while an empty string still writes val="".
        /// </summary>
        public static void WriteStringValue(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.TextValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Text != null)
            {
                writer.WriteAttributeString("val", item.Text);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a bare list of string points with no ptCount and no extLst, unlike
        /// WriteStringCache. Null entries are skipped.
        /// </summary>
        public static void WriteStringPoints(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            for (int i = 0; i < item.Values.Count; i++)
            {
                if (item.Values[i] != null)
                {
                    WriteStringPoint(writer, "c", "pt", ChartNamespace, item.Values[i]);
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a multi-level string cache: a top-level ptCount from Index, then one lvl element
        /// per non-null group, then extLst.
        /// </summary>
        public static void WriteMultiLevelStringCache(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Index != null)
            {
                WriteSignedIntValue(writer, "c", "ptCount", ChartNamespace, item.Index);
            }
            for (int i = 0; i < item.Groups.Count; i++)
            {
                if (item.Groups[i] != null)
                {
                    // Each level goes through WriteStringCache, so every lvl can carry its own
                    // ptCount and extLst besides the points.
                    WriteStringCache(writer, "c", "lvl", ChartNamespace, item.Groups[i]);
                }
            }
            if (item.Extensions != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Extensions);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a multi-level string reference: the formula f from Text, the cache as
        /// multiLvlStrCache from Fill, and extLst from Outline. The property names do not match the
        /// elements, so follow this mapping when editing.
        /// </summary>
        public static void WriteMultiLevelStringReference(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartText item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Text != null)
            {
                writer.WriteElementString("f", ChartNamespace, item.Text);
            }
            if (item.Fill != null)
            {
                WriteMultiLevelStringCache(writer, "c", "multiLvlStrCache", ChartNamespace, item.Fill);
            }
            if (item.Outline != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Outline);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a category source. It checks five alternatives in the order multiLvlStrRef,
        /// numRef, numLit, strRef, strLit and writes every one that is non-null. Nothing here
        /// limits the output to one choice, so the model decides which are set.
        /// </summary>
        public static void WriteCategorySource(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Title != null)
            {
                WriteMultiLevelStringReference(writer, "c", "multiLvlStrRef", ChartNamespace, item.Title);
            }
            if (item.Line != null)
            {
                WriteNumberReference(writer, "c", "numRef", ChartNamespace, item.Line);
            }
            if (item.Marker != null)
            {
                WriteNumberCache(writer, "c", "numLit", ChartNamespace, item.Marker);
            }
            if (item.Label != null)
            {
                WriteStringReference(writer, "c", "strRef", ChartNamespace, item.Label);
            }
            if (item.Tooltip != null)
            {
                WriteStringCache(writer, "c", "strLit", ChartNamespace, item.Tooltip);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a series-name source: a string reference as strRef from Font, or literal text as
        /// v from Caption. Either or both may be present, and they are written in that order.
        /// </summary>
        public static void WriteSeriesNameSource(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Font != null)
            {
                WriteStringReference(writer, "c", "strRef", ChartNamespace, item.Font);
            }
            if (item.Caption != null)
            {
                writer.WriteElementString("v", ChartNamespace, item.Caption);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes layoutTarget. The val attribute is left out when Placement is LayoutTarget.outer;
        /// any other member is written by its enum member name. Renaming enum members changes the
        /// output text.
        /// </summary>
        public static void WriteLayoutTarget(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Placement != GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget.outer)
            {
                writer.WriteAttributeString("val", item.Placement.ToString());
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one of the layout-mode elements (xMode, yMode, wMode or hMode). The val attribute
        /// is skipped when Unit is DimensionMode.factor; any other member is written by name
        /// through ToString.
        /// </summary>
        public static void WriteLayoutMode(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Unit != GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode.factor)
            {
                writer.WriteAttributeString("val", item.Unit.ToString());
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a manual layout in the order layoutTarget, xMode, yMode, wMode, hMode, x, y, w,
        /// h, extLst. Property names do not match the elements (Frame→xMode, Grid→yMode,
        /// Wall→wMode, Floor→hMode, LineStyle→x, BarStyle→y, Ribbon→w, Shadow→h), so go by this
        /// mapping.
        /// </summary>
        public static void WriteManualLayoutElements(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Layout != null)
            {
                WriteLayoutTarget(writer, "c", "layoutTarget", ChartNamespace, item.Layout);
            }
            if (item.Frame != null)
            {
                WriteLayoutMode(writer, "c", "xMode", ChartNamespace, item.Frame);
            }
            if (item.Grid != null)
            {
                WriteLayoutMode(writer, "c", "yMode", ChartNamespace, item.Grid);
            }
            if (item.Wall != null)
            {
                WriteLayoutMode(writer, "c", "wMode", ChartNamespace, item.Wall);
            }
            if (item.Floor != null)
            {
                WriteLayoutMode(writer, "c", "hMode", ChartNamespace, item.Floor);
            }
            // The x, y, w and h coordinates go through WriteUnsignedIntValue, the same helper the
            // trendline and error-bar writers use for their numeric children.
            if (item.LineStyle != null)
            {
                WriteUnsignedIntValue(writer, "c", "x", ChartNamespace, item.LineStyle);
            }
            if (item.BarStyle != null)
            {
                WriteUnsignedIntValue(writer, "c", "y", ChartNamespace, item.BarStyle);
            }
            if (item.Ribbon != null)
            {
                WriteUnsignedIntValue(writer, "c", "w", ChartNamespace, item.Ribbon);
            }
            if (item.Shadow != null)
            {
                WriteUnsignedIntValue(writer, "c", "h", ChartNamespace, item.Shadow);
            }
            if (item.Geometry != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Geometry);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a layout wrapper holding an optional manualLayout and an optional extLst. With
        /// both null it writes an empty layout element. Titles, data labels and trendline labels
        /// all reuse this writer.
        /// </summary>
        public static void WriteLayout(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Body != null)
            {
                WriteManualLayoutElements(writer, "c", "manualLayout", ChartNamespace, item.Body);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a title in the order tx, layout, overlay, spPr, txPr, extLst.
        /// WriteShapeProperties is called here with null and false, and WriteTextBody with null.
        /// Callers supply the element name, so the same sequence can be emitted under any title
        /// tag.
        /// </summary>
        public static void WriteTitle(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Position != null)
            {
                WriteSeriesText(writer, "c", "tx", ChartNamespace, item.Position);
            }
            if (item.Legend != null)
            {
                WriteLayout(writer, "c", "layout", ChartNamespace, item.Legend);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "overlay", ChartNamespace, item.Geometry);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Outline != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace, item.Outline, null);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes rotX with an sbyte value. A value of 0 writes no val attribute, and any other
        /// value is written with the invariant culture, so -20 becomes val="-20".
        /// </summary>
        public static void WriteRotationX(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SByteValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 0)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Unlike rotX, perspective and the other skipping writers, hPercent always writes val,
        /// including for 0.
        /// </summary>
        public static void WriteHeightPercent(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UShortPercentValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// rotY always writes val, even for 0; nothing is skipped here.
        /// </summary>
        public static void WriteRotationY(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UShortZeroValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// depthPercent always writes val; there is no skipped value even though the item type is
        /// named for 100.
        /// </summary>
        public static void WriteDepthPercent(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UShortHundredValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes perspective. The value 30 is the one left out: 30 produces an element with no
        /// val, while 45 produces val="45".
        /// </summary>
        public static void WritePerspective(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ByteThirtyValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 30)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes 3-D view settings in the order rotX, hPercent, rotY, depthPercent, rAngAx,
        /// perspective, extLst. Property names do not match the elements (Opacity→rotX,
        /// Width→hPercent, Height→rotY, Rotation→depthPercent, Geometry→rAngAx, Depth→perspective).
        /// </summary>
        public static void WriteView3D(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ShapeStyle item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Opacity != null)
            {
                WriteRotationX(writer, "c", "rotX", ChartNamespace, item.Opacity);
            }
            if (item.Width != null)
            {
                WriteHeightPercent(writer, "c", "hPercent", ChartNamespace, item.Width);
            }
            if (item.Height != null)
            {
                WriteRotationY(writer, "c", "rotY", ChartNamespace, item.Height);
            }
            if (item.Rotation != null)
            {
                WriteDepthPercent(writer, "c", "depthPercent", ChartNamespace, item.Rotation);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "rAngAx", ChartNamespace, item.Geometry);
            }
            if (item.Depth != null)
            {
                WritePerspective(writer, "c", "perspective", ChartNamespace, item.Depth);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the surface/series format group: thickness from Paragraph, then spPr,
        /// pictureOptions and extLst. Each part is optional and written in that order.
        /// </summary>
        public static void WriteSurfaceSeriesFormat(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.TextBox2 item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Paragraph != null)
            {
                WriteSignedIntValue(writer, "c", "thickness", ChartNamespace, item.Paragraph);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Hyperlink != null)
            {
                WritePictureOptions(writer, "c", "pictureOptions", ChartNamespace, item.Hyperlink);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes data-table settings in the order showHorzBorder, showVertBorder, showOutline,
        /// showKeys, spPr, txPr, extLst. The four bool children come from the Geometry,
        /// LineGeometry, ShapeGeometry and EffectGeometry properties, in that order.
        /// </summary>
        public static void WriteDataTable(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.Picture2 item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "showHorzBorder", ChartNamespace, item.Geometry);
            }
            if (item.LineGeometry != null)
            {
                WriteBoolValue(writer, "c", "showVertBorder", ChartNamespace, item.LineGeometry);
            }
            if (item.ShapeGeometry != null)
            {
                WriteBoolValue(writer, "c", "showOutline", ChartNamespace, item.ShapeGeometry);
            }
            if (item.EffectGeometry != null)
            {
                WriteBoolValue(writer, "c", "showKeys", ChartNamespace, item.EffectGeometry);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Outline != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace, item.Outline, null);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// gapWidth always writes val; no value is skipped, and the number is formatted with the
        /// invariant culture.
        /// </summary>
        public static void WriteGapWidth(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// overlap skips val only when the value is 0, so a negative overlap such as -25 is written
        /// as val="-25".
        /// </summary>
        public static void WriteOverlap(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SByteZeroValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 0)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes barDir with val set to the enum member name of Shape, always present. Renaming
        /// the enum members changes the output.
        /// </summary>
        public static void WriteBarDirection(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.BoxShapeOption item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Shape.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// holeSize skips val when the value is 100; any other value, 0 included, is written out.
        /// </summary>
        public static void WriteHoleSize(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UIntHundredValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 100u)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// The check is against the enum's zero value, so whichever member has value 0 is never
        /// written as text. Every other member is written by its name.
        /// </summary>
        public static void WriteTickMark(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.FillAreaOption item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Area != 0)
            {
                writer.WriteAttributeString("val", item.Area.ToString());
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// grouping skips val when the numeric value is 0. Otherwise the number is written, not a
        /// name, because this item holds a numeric value rather than an enum.
        /// </summary>
        public static void WriteGrouping(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UShortNoneValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 0)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// legendPos always writes its numeric val with the invariant culture, with no skipped
        /// value.
        /// </summary>
        public static void WriteLegendPosition(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ByteTenValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// crosses skips val when Mode is the enum's zero member; any other member is written by
        /// name.
        /// </summary>
        public static void WriteCrossesType(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.AutoModeOption item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Mode != 0)
            {
                writer.WriteAttributeString("val", item.Mode.ToString());
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the second-pie point list: one secondPiePt per non-null item through
        /// WriteSignedIntValue, in list order. An empty or all-null list gives an empty container.
        /// </summary>
        public static void WriteSecondPiePoints(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ItemList item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            for (int i = 0; i < item.Items.Count; i++)
            {
                if (item.Items[i] != null)
                {
                    WriteSignedIntValue(writer, "c", "secondPiePt", ChartNamespace, item.Items[i]);
                }
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// secondPieSize skips val when the value is 75, so 75 writes no val and 50 writes
        /// val="50".
        /// </summary>
        public static void WriteSecondPieSize(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.UShortSeventyFiveValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Value != 75)
            {
                writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a number format. formatCode is written only when Name is non-null.
        /// </summary>
        public static void WriteNumberFormat(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Name != null)
            {
                writer.WriteAttributeString("formatCode", item.Name);
            }
            // sourceLinked is always written, as "1" when Visible is true and "0" otherwise, so it
            // appears even when formatCode is left out.
            writer.WriteAttributeString("sourceLinked", item.Visible ? "1" : "0");
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes an axis-position element whose val is always the ToString of Inner; renaming that
        /// value's members changes the output.
        /// </summary>
        public static void WriteAxisPosition(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.Wrapper item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Inner.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes dLblPos with val taken from Marker's ToString, always present.
        /// </summary>
        public static void WriteLabelPositionValue(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.MarkerRef item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Marker.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one data label in the order idx, delete, layout, tx, numFmt, spPr, txPr, dLblPos,
        /// the six show flags, separator, extLst. Each child is skipped when its source is null.
        /// The show flags come from Fill, Line, Shadow, Glow, SoftEdge and Effect, in that order.
        /// </summary>
        public static void WriteDataLabel(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Paragraph != null)
            {
                WriteSignedIntValue(writer, "c", "idx", ChartNamespace, item.Paragraph);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace, item.Geometry);
            }
            if (item.Legend != null)
            {
                WriteLayout(writer, "c", "layout", ChartNamespace, item.Legend);
            }
            if (item.Position != null)
            {
                WriteSeriesText(writer, "c", "tx", ChartNamespace, item.Position);
            }
            if (item.TextBody != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace, item.TextBody);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Outline != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace, item.Outline, null);
            }
            if (item.Marker != null)
            {
                WriteLabelPositionValue(writer, "c", "dLblPos", ChartNamespace, item.Marker);
            }
            if (item.Fill != null)
            {
                WriteBoolValue(writer, "c", "showLegendKey", ChartNamespace, item.Fill);
            }
            if (item.Line != null)
            {
                WriteBoolValue(writer, "c", "showVal", ChartNamespace, item.Line);
            }
            if (item.Shadow != null)
            {
                WriteBoolValue(writer, "c", "showCatName", ChartNamespace, item.Shadow);
            }
            if (item.Glow != null)
            {
                WriteBoolValue(writer, "c", "showSerName", ChartNamespace, item.Glow);
            }
            if (item.SoftEdge != null)
            {
                WriteBoolValue(writer, "c", "showPercent", ChartNamespace, item.SoftEdge);
            }
            if (item.Effect != null)
            {
                WriteBoolValue(writer, "c", "showBubbleSize", ChartNamespace, item.Effect);
            }
            if (item.Name != null)
            {
                // The separator is written as plain element text, so the string goes out exactly
                // as stored, with only XML escaping from the writer.
                writer.WriteElementString("separator", ChartNamespace, item.Name);
            }
            if (item.GlowPart != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.GlowPart);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the data-label group. Per-point dLbl children come first, then the settings
        /// shared by the group in the same order as in a single label (without idx, layout and tx),
        /// then showLeaderLines, leaderLines and an extension list.
        /// </summary>
        public static void WriteDataLabels(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            // Null entries in Children are skipped. The order of the dLbl elements is the list
            // order, and no sorting by idx is done here.
            for (int i = 0; i < item.Children.Count; i++)
            {
                if (item.Children[i] != null)
                {
                    WriteDataLabel(writer, "c", "dLbl", ChartNamespace, item.Children[i]);
                }
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace, item.Geometry);
            }
            if (item.TextBody != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace, item.TextBody);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Outline != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace, item.Outline, null);
            }
            if (item.Marker != null)
            {
                WriteLabelPositionValue(writer, "c", "dLblPos", ChartNamespace, item.Marker);
            }
            if (item.Fill != null)
            {
                WriteBoolValue(writer, "c", "showLegendKey", ChartNamespace, item.Fill);
            }
            if (item.Line != null)
            {
                WriteBoolValue(writer, "c", "showVal", ChartNamespace, item.Line);
            }
            if (item.Shadow != null)
            {
                WriteBoolValue(writer, "c", "showCatName", ChartNamespace, item.Shadow);
            }
            if (item.Glow != null)
            {
                WriteBoolValue(writer, "c", "showSerName", ChartNamespace, item.Glow);
            }
            if (item.SoftEdge != null)
            {
                WriteBoolValue(writer, "c", "showPercent", ChartNamespace, item.SoftEdge);
            }
            if (item.Effect != null)
            {
                WriteBoolValue(writer, "c", "showBubbleSize", ChartNamespace, item.Effect);
            }
            if (item.Name != null)
            {
                writer.WriteElementString("separator", ChartNamespace, item.Name);
            }
            if (item.Shape != null)
            {
                WriteBoolValue(writer, "c", "showLeaderLines", ChartNamespace, item.Shape);
            }
            if (item.SoftEdgeLayer != null)
            {
                WriteChartLines(writer, "c", "leaderLines", ChartNamespace, item.SoftEdgeLayer);
            }
            // This group's extension list goes through WriteDataLabelExtensionList rather than the
            // generic WriteExtensionList used everywhere else in this file.
            if (item.Reflection != null)
            {
                WriteDataLabelExtensionList(writer, "c", "extLst", ChartNamespace, item.Reflection);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the marker symbol with val set to the enum member name of Animation, always
        /// present.
        /// </summary>
        public static void WriteMarkerSymbol(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.AnimationHolder item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Animation.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// size always writes its numeric val with the invariant culture.
        /// </summary>
        public static void WriteMarkerSize(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ByteFiveValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a marker in the order symbol (from Animation), size (from Width), spPr, extLst. A
        /// marker with every part null still produces an empty marker element.
        /// </summary>
        public static void WriteMarker(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.LineOptions item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Animation != null)
            {
                WriteMarkerSymbol(writer, "c", "symbol", ChartNamespace, item.Animation);
            }
            if (item.Width != null)
            {
                WriteMarkerSize(writer, "c", "size", ChartNamespace, item.Width);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes per-series or per-point formatting in the order idx, invertIfNegative, marker,
        /// bubble3D, explosion, spPr, pictureOptions, extLst. Names map as Paragraph→idx,
        /// Geometry→invertIfNegative, Line→marker, Fill→bubble3D, Caption→explosion,
        /// Hyperlink→pictureOptions.
        /// </summary>
        public static void WriteSeriesElement(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ComplexShape item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Paragraph != null)
            {
                WriteSignedIntValue(writer, "c", "idx", ChartNamespace, item.Paragraph);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "invertIfNegative", ChartNamespace, item.Geometry);
            }
            if (item.Line != null)
            {
                WriteMarker(writer, "c", "marker", ChartNamespace, item.Line);
            }
            if (item.Fill != null)
            {
                WriteBoolValue(writer, "c", "bubble3D", ChartNamespace, item.Fill);
            }
            if (item.Caption != null)
            {
                WriteSignedIntValue(writer, "c", "explosion", ChartNamespace, item.Caption);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Hyperlink != null)
            {
                WritePictureOptions(writer, "c", "pictureOptions", ChartNamespace, item.Hyperlink);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// trendlineType always writes the ToString of Value as its val.
        /// </summary>
        public static void WriteTrendlineType(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.OptionalValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// order always writes its numeric val with the invariant culture; no value is skipped.
        /// </summary>
        public static void WriteTrendlineOrder(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ByteTwoValue item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// period always writes its numeric val with the invariant culture.
        /// </summary>
        public static void WriteTrendlinePeriod(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.OptionalByte item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Value.ToString(GrapeCity.Documents.Excel.InvariantFormats.Culture));
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a trendline label in the order layout, tx, numFmt, spPr, txPr, extLst. Layout
        /// comes before tx here, which is the reverse of WriteDataLabel, so the two sequences
        /// cannot be merged without changing the output.
        /// </summary>
        public static void WriteTrendlineLabel(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.LabelBox item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Legend != null)
            {
                WriteLayout(writer, "c", "layout", ChartNamespace, item.Legend);
            }
            if (item.Position != null)
            {
                WriteSeriesText(writer, "c", "tx", ChartNamespace, item.Position);
            }
            if (item.Text != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace, item.Text);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Outline != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace, item.Outline, null);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a trendline in the order name, spPr, trendlineType, order, period, forward,
        /// backward, intercept, dispRSqr, dispEq, trendlineLbl, extLst. Each child is optional.
        /// </summary>
        public static void WriteTrendline(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFrame item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Name != null)
            {
                writer.WriteElementString("name", ChartNamespace, item.Name);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Optional != null)
            {
                WriteTrendlineType(writer, "c", "trendlineType", ChartNamespace, item.Optional);
            }
            if (item.ByteTwo != null)
            {
                WriteTrendlineOrder(writer, "c", "order", ChartNamespace, item.ByteTwo);
            }
            if (item.OptionalByte != null)
            {
                WriteTrendlinePeriod(writer, "c", "period", ChartNamespace, item.OptionalByte);
            }
            // forward, backward and intercept come from Brush, Brush2 and Brush3 respectively,
            // each through WriteUnsignedIntValue.
            if (item.Brush != null)
            {
                WriteUnsignedIntValue(writer, "c", "forward", ChartNamespace, item.Brush);
            }
            if (item.Brush2 != null)
            {
                WriteUnsignedIntValue(writer, "c", "backward", ChartNamespace, item.Brush2);
            }
            if (item.Brush3 != null)
            {
                WriteUnsignedIntValue(writer, "c", "intercept", ChartNamespace, item.Brush3);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "dispRSqr", ChartNamespace, item.Geometry);
            }
            if (item.Geometry2 != null)
            {
                WriteBoolValue(writer, "c", "dispEq", ChartNamespace, item.Geometry2);
            }
            if (item.LabelBox != null)
            {
                WriteTrendlineLabel(writer, "c", "trendlineLbl", ChartNamespace, item.LabelBox);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// errDir always writes Symbol's member name as val.
        /// </summary>
        public static void WriteErrorDirection(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SymbolHolder item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Symbol.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// errBarType always writes Mode's member name as val.
        /// </summary>
        public static void WriteErrorBarType(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ResizeModeOption item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Mode.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// errValType always writes Mode's member name as val; it takes its own option type,
        /// separate from the bar type.
        /// </summary>
        public static void WriteErrorValueType(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SizeModeOption item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", item.Mode.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes error bars in the order errDir, errBarType, errValType, noEndCap, plus, minus,
        /// val, spPr, extLst. Each child is written only when its source is non-null.
        /// </summary>
        public static void WriteErrorBars(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesRoot item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.SymbolHolder != null)
            {
                WriteErrorDirection(writer, "c", "errDir", ChartNamespace, item.SymbolHolder);
            }
            if (item.Resize != null)
            {
                WriteErrorBarType(writer, "c", "errBarType", ChartNamespace, item.Resize);
            }
            if (item.Size != null)
            {
                WriteErrorValueType(writer, "c", "errValType", ChartNamespace, item.Size);
            }
            if (item.Geometry != null)
            {
                WriteBoolValue(writer, "c", "noEndCap", ChartNamespace, item.Geometry);
            }
            // plus and minus come from Shadow and Shadow2 through WriteNumberSource, so each can
            // hold a reference, a literal or both.
            if (item.Shadow != null)
            {
                WriteNumberSource(writer, "c", "plus", ChartNamespace, item.Shadow);
            }
            if (item.Shadow2 != null)
            {
                WriteNumberSource(writer, "c", "minus", ChartNamespace, item.Shadow2);
            }
            if (item.Brush != null)
            {
                WriteUnsignedIntValue(writer, "c", "val", ChartNamespace, item.Brush);
            }
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            if (item.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Format);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a bar-format wrapper whose only possible child is spPr. With a null Transform it
        /// writes an empty element.
        /// </summary>
        public static void WriteBarsFormat(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.TransformHolder item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Transform != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace, item.Transform, null, false);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes up/down bars in the order gapWidth, upBars, downBars, extLst. upBars and downBars
        /// share WriteBarsFormat and differ only in the element name passed in and the source
        /// property (Border or Shadow).
        /// </summary>
        public static void WriteUpDownBars(System.Xml.XmlWriter writer, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFormat item)
        {
            WriteStartElementWithNamespace(writer, prefix, localName, ns);
            if (item.Fill != null)
            {
                WriteGapWidth(writer, "c", "gapWidth", ChartNamespace, item.Fill);
            }
            if (item.Border != null)
            {
                WriteBarsFormat(writer, "c", "upBars", ChartNamespace, item.Border);
            }
            if (item.Shadow != null)
            {
                WriteBarsFormat(writer, "c", "downBars", ChartNamespace, item.Shadow);
            }
            if (item.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace, item.Effects);
            }
            writer.WriteEndElement();
        }
    }
}
