/*
 * Serializes a chart model into ChartEx XML through a caller-supplied XmlWriter, with one static
 * method per element kind. Each method opens its element with StartElement, writes its attributes,
 * hands each non-null child to another writer here or to DrawingXmlWriter2, and then calls
 * WriteEndElement, so the writer's element stack stays balanced. WriteChartExSpace is the root:
 * under a cx-prefixed element it declares the a and r prefixes and writes chartData, chart,
 * clrMapOvr, fmtOvrs, printSettings, spPr and extLst. The order of calls inside each method sets
 * the order of child elements in the output. WriteColorStyle writes a separate color-style root.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using OOModels = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every member is static and the only shared data are the read-only namespace strings, so the
    /// only context a method depends on is the XmlWriter's current position and the prefixes
    /// already in scope there.
    /// </summary>
    internal class ChartXmlWriter
    {
        /// <summary>
        /// DrawingML namespace bound to the a prefix. WriteChartExSpace and WriteColorStyle declare
        /// it on their root element, and color children such as minColor, srgbClr and lumMod are
        /// always written into it with prefix a, whatever prefix the caller uses.
        /// </summary>
        private static readonly string DrawingMLNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

        /// <summary>
        /// Relationships namespace, declared as the r prefix on the ChartEx root so any r-prefixed
        /// name written beneath that root resolves to it without a further declaration.
        /// </summary>
        private static readonly string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        /// <summary>
        /// ChartEx namespace, paired with the cx prefix by WriteChartExSpace and passed down as ns
        /// to its children. It is internal rather than private, so other classes in the assembly
        /// can read it.
        /// </summary>
        internal static readonly string ChartExNamespace = "http://schemas.microsoft.com/office/drawing/2014/chartex";

        /// <summary>
        /// Chart style namespace, used with the cs prefix by WriteColorStyle for its root element
        /// and for each variation child.
        /// </summary>
        private static readonly string ChartStyleNamespace = "http://schemas.microsoft.com/office/drawing/2012/chartStyle";

        /// <summary>
        /// Opens an element in one of three ways. With no prefix and no namespace, the element is
        /// written by local name alone. With a namespace but no prefix, XmlWriter looks up a prefix
        /// among the declarations in scope and declares a default namespace if none matches. With a
        /// prefix, the prefix and namespace pair is used as given. For example, ("", "pt", "")
        /// yields an unqualified pt element, while ("cx", "pt", ChartExNamespace) yields cx:pt.
        /// Every caller must pair this call with exactly one WriteEndElement.
        /// </summary>
        public static void StartElement(XmlWriter writer, string prefix, string localName, string ns)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                if (string.IsNullOrEmpty(ns))
                {
                    writer.WriteStartElement(localName);
                }
                else
                {
                    writer.WriteStartElement(localName, ns);
                }
            }
            else
            {
                writer.WriteStartElement(prefix, localName, ns);
            }
        }

        /// <summary>
        /// Writes an empty element whose uri attribute holds the entry's Guid text, or a bare
        /// element when Guid is null. Most writers below call this once per entry, which produces
        /// one extLst-named element per entry rather than a single wrapping list.
        /// </summary>
        public static void WriteExtensionReference(XmlWriter writer, string prefix, string localName, string ns, OOModels.ExtensionEntry entry)
        {
            StartElement(writer, prefix, localName, ns);
            if (entry.Guid != null)
            {
                writer.WriteAttributeString("uri", entry.Guid.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the list element with one ext child per non-null entry, and the children share
        /// the caller's prefix and namespace. An empty Entries list gives an empty element. Both
        /// list and list.Entries are dereferenced before any check, so neither may be null.
        /// </summary>
        public static void WriteExtensionList(XmlWriter writer, string prefix, string localName, string ns, OOModels.ExtensionList list)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < list.Entries.Count; i++)
            {
                if (list.Entries[i] != null)
                {
                    WriteExtensionReference(writer, prefix, "ext", ns, list.Entries[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// sourceLinked is always written, as "1" when Visible is true and "0" otherwise, while
        /// formatCode is left out when Name is null. Example: Name "0.00" with Visible false yields
        /// formatCode="0.00" sourceLinked="0".
        /// </summary>
        public static void WriteNumberFormat(XmlWriter writer, string prefix, string localName, string ns, OOModels.FlaggedText format)
        {
            StartElement(writer, prefix, localName, ns);
            if (format.Name != null)
            {
                writer.WriteAttributeString("formatCode", format.Name.ToString());
            }
            writer.WriteAttributeString("sourceLinked", format.Visible ? "1" : "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an empty element with an optional id attribute taken from Name. When Name is
        /// null, the element has no attributes.
        /// </summary>
        public static void WriteElementId(XmlWriter writer, string prefix, string localName, string ns, OOModels.StringValue value)
        {
            StartElement(writer, prefix, localName, ns);
            if (value.Name != null)
            {
                writer.WriteAttributeString("id", value.Name.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns without writing anything when Left, Right and Bottom are all null, so no empty
        /// wrapper appears. Otherwise Left, Right and Bottom become minColor, midColor and
        /// maxColor, in that order. Each goes into the DrawingML namespace under prefix a,
        /// regardless of the caller's prefix.
        /// </summary>
        public static void WriteColorScale(XmlWriter writer, string prefix, string localName, string ns, OOModels.EdgeBorders colors)
        {
            if (colors.Left == null && colors.Right == null && colors.Bottom == null)
            {
                return;
            }
            StartElement(writer, prefix, localName, ns);
            if (colors.Left != null)
            {
                DrawingXmlWriter2.WriteFillColors(writer, "a", "minColor", DrawingMLNamespace, colors.Left);
            }
            if (colors.Right != null)
            {
                DrawingXmlWriter2.WriteFillColors(writer, "a", "midColor", DrawingMLNamespace, colors.Right);
            }
            if (colors.Bottom != null)
            {
                DrawingXmlWriter2.WriteFillColors(writer, "a", "maxColor", DrawingMLNamespace, colors.Bottom);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// id is optional, but autoUpdate is always written from Owner.Value, so Owner must carry a
        /// value before this is called. Example: Owner true and Text null give just autoUpdate="1".
        /// </summary>
        public static void WriteExternalData(XmlWriter writer, string prefix, string localName, string ns, OOModels.DataLabel data)
        {
            StartElement(writer, prefix, localName, ns);
            if (data.Text != null)
            {
                writer.WriteAttributeString("id", data.Text.ToString());
            }
            writer.WriteAttributeString("autoUpdate", data.Owner.Value ? "1" : "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// The dir attribute is written before any text because XmlWriter does not accept
        /// attributes once element content has started. The text is skipped when Value is null or
        /// empty, which leaves an empty element. Example: Id 1 with a non-empty Value yields
        /// dir="1" with that text as the element's content.
        /// </summary>
        public static void WriteTextDirection(XmlWriter writer, string prefix, string localName, string ns, OOModels.IdValuePair value)
        {
            StartElement(writer, prefix, localName, ns);
            if (value.Id.HasValue)
            {
                writer.WriteAttributeString("dir", value.Id.ToString());
            }
            if (!string.IsNullOrEmpty(value.Value))
            {
                writer.WriteValue(value.Value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a single val attribute taken from Count. WriteSeries uses this shape for dataId.
        /// </summary>
        public static void WriteScalingValue(XmlWriter writer, string prefix, string localName, string ns, OOModels.Counter counter)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", counter.Count.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same single-val shape as WriteScalingValue, but taking Index. WriteSeries calls it once
        /// per connection to write axisId.
        /// </summary>
        public static void WriteOrientationValue(XmlWriter writer, string prefix, string localName, string ns, OOModels.IndexHolder holder)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", holder.Index.ToString());
            writer.WriteEndElement();
        }

        public static void WriteFlagElement(XmlWriter writer, string prefix, string localName, string ns, OOModels.CategoryItem item)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// ptCount comes from Level rather than from Items.Count, and null items are skipped, so
        /// the number of pt children need not equal ptCount. The pt children get an empty prefix
        /// and namespace, so they are unqualified whatever namespace the lvl element is in. The
        /// optional name attribute is taken from FormatCode.
        /// </summary>
        public static void WriteStringLevelData(XmlWriter writer, string prefix, string localName, string ns, OOModels.CategoryLevel level)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("ptCount", level.Level.ToString());
            if (level.FormatCode != null)
            {
                writer.WriteAttributeString("name", level.FormatCode.ToString());
            }
            for (int i = 0; i < level.Items.Count; i++)
            {
                if (level.Items[i] != null)
                {
                    WriteFlagElement(writer, "", "pt", "", level.Items[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a string dimension. Its children go in this order: f, then nf, then lvl elements.
        /// The order matches the order of elements expected inside strDim.
        /// </summary>
        public static void WriteStringDimension(XmlWriter writer, string prefix, string localName, string ns, OOModels.CategoryAxisRange dimension)
        {
            StartElement(writer, prefix, localName, ns);
            // type is always written, as Settings.ToString(). It has to come before the f, nf and
            // lvl children, because attributes cannot follow content.
            writer.WriteAttributeString("type", dimension.Settings.ToString());
            // End maps to nf and Start maps to f. The f element is written before the nf element.
            if (dimension.Start != null)
            {
                WriteTextDirection(writer, prefix, "f", ns, dimension.Start);
            }
            if (dimension.End != null)
            {
                WriteTextDirection(writer, prefix, "nf", ns, dimension.End);
            }
            // Levels may be null or empty, in which case no lvl element follows. Each non-null
            // level is written unqualified through WriteStringLevelData, and null entries are
            // skipped.
            if (dimension.Levels != null && dimension.Levels.Count > 0)
            {
                for (int i = 0; i < dimension.Levels.Count; i++)
                {
                    if (dimension.Levels[i] != null)
                    {
                        WriteStringLevelData(writer, "", "lvl", "", dimension.Levels[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        public static void WritePlaceholderElement(XmlWriter writer, string prefix, string localName, string ns, OOModels.NumericPoint point)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes ptCount from Count, then an optional formatCode from Formula and an optional name
        /// from Label, all before any pt child. Null points are skipped, so fewer pt elements than
        /// ptCount can appear. As in WriteStringLevelData, the pt children are unqualified.
        /// </summary>
        public static void WriteNumericLevelData(XmlWriter writer, string prefix, string localName, string ns, OOModels.NumericSeriesData data)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("ptCount", data.Count.ToString());
            if (data.Formula != null)
            {
                writer.WriteAttributeString("formatCode", data.Formula.ToString());
            }
            if (data.Label != null)
            {
                writer.WriteAttributeString("name", data.Label.ToString());
            }
            for (int i = 0; i < data.Points.Count; i++)
            {
                if (data.Points[i] != null)
                {
                    WritePlaceholderElement(writer, "", "pt", "", data.Points[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same layout as WriteStringDimension, with numeric levels: f, then nf, then lvl elements.
        /// </summary>
        public static void WriteNumericDimension(XmlWriter writer, string prefix, string localName, string ns, OOModels.DataSourceRange dimension)
        {
            StartElement(writer, prefix, localName, ns);
            // Unlike WriteStringDimension, type comes from Options. The f and nf children go
            // through WriteTextDirection with the caller's prefix and namespace, while the lvl
            // children are unqualified.
            writer.WriteAttributeString("type", dimension.Options.ToString());
            if (dimension.Start != null)
            {
                WriteTextDirection(writer, prefix, "f", ns, dimension.Start);
            }
            if (dimension.End != null)
            {
                WriteTextDirection(writer, prefix, "nf", ns, dimension.End);
            }
            // Series may be null or empty. Each non-null entry becomes one lvl element via
            // WriteNumericLevelData.
            if (dimension.Series != null && dimension.Series.Count > 0)
            {
                for (int i = 0; i < dimension.Series.Count; i++)
                {
                    if (dimension.Series[i] != null)
                    {
                        WriteNumericLevelData(writer, "", "lvl", "", dimension.Series[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one data element: id from Order, then every strDim, then every numDim, then the
        /// transform entries. All string dimensions therefore come before all numeric ones, however
        /// the lists were filled. Example: two axes and one range yield strDim, strDim, numDim.
        /// Axes, Ranges and Transform may each be null.
        /// </summary>
        public static void WriteDataSet(XmlWriter writer, string prefix, string localName, string ns, OOModels.CategoryDataSet dataSet)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("id", dataSet.Order.ToString());
            if (dataSet.Axes != null && dataSet.Axes.Count > 0)
            {
                for (int i = 0; i < dataSet.Axes.Count; i++)
                {
                    if (dataSet.Axes[i] != null)
                    {
                        WriteStringDimension(writer, prefix, "strDim", ns, dataSet.Axes[i]);
                    }
                }
            }
            if (dataSet.Ranges != null && dataSet.Ranges.Count > 0)
            {
                for (int j = 0; j < dataSet.Ranges.Count; j++)
                {
                    if (dataSet.Ranges[j] != null)
                    {
                        WriteNumericDimension(writer, prefix, "numDim", ns, dataSet.Ranges[j]);
                    }
                }
            }
            // Each non-null transform entry is written as its own extLst-named element through
            // WriteExtensionReference, carrying only its uri attribute.
            if (dataSet.Transform != null && dataSet.Transform.Entries.Count > 0)
            {
                for (int k = 0; k < dataSet.Transform.Entries.Count; k++)
                {
                    if (dataSet.Transform.Entries[k] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, dataSet.Transform.Entries[k]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes externalData first, then one data element per non-null entry of DataSets, then
        /// the transform entries. DataSets must not be null. Layout goes to WriteExternalData, so
        /// it needs its Owner set.
        /// </summary>
        public static void WriteChartData(XmlWriter writer, string prefix, string localName, string ns, OOModels.ChartDataModel chartData)
        {
            StartElement(writer, prefix, localName, ns);
            if (chartData.Layout != null)
            {
                WriteExternalData(writer, prefix, "externalData", ns, chartData.Layout);
            }
            for (int i = 0; i < chartData.DataSets.Count; i++)
            {
                if (chartData.DataSets[i] != null)
                {
                    WriteDataSet(writer, prefix, "data", ns, chartData.DataSets[i]);
                }
            }
            // Unlike the data elements above, these extLst elements get an empty prefix and
            // namespace, so they come out unqualified even inside a cx-prefixed parent.
            if (chartData.Transform != null && chartData.Transform.Entries.Count > 0)
            {
                for (int j = 0; j < chartData.Transform.Entries.Count; j++)
                {
                    if (chartData.Transform.Entries[j] != null)
                    {
                        WriteExtensionReference(writer, "", "extLst", "", chartData.Transform.Entries[j]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an optional f child through WriteTextDirection, then an optional v child holding
        /// Name as text. Both children use the caller's prefix. With neither set, the element is
        /// empty.
        /// </summary>
        public static void WriteSeriesText(XmlWriter writer, string prefix, string localName, string ns, OOModels.ExternalReference text)
        {
            StartElement(writer, prefix, localName, ns);
            if (text.Id != null)
            {
                WriteTextDirection(writer, prefix, "f", ns, text.Id);
            }
            if (text.Name != null)
            {
                StartElement(writer, prefix, "v", ns);
                writer.WriteValue(text.Name);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Layout takes precedence: when it is set, the content is txData and Font is ignored. A
        /// rich text body is written through DrawingXmlWriter2 only when Layout is null and Font is
        /// set. With both null, an empty element is written.
        /// </summary>
        public static void WriteTitleTextContent(XmlWriter writer, string prefix, string localName, string ns, OOModels.GroupedExtension text)
        {
            StartElement(writer, prefix, localName, ns);
            if (text.Layout != null)
            {
                WriteSeriesText(writer, prefix, "txData", ns, text.Layout);
            }
            else if (text.Font != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "rich", ns, text.Font, null);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// pos is left out when ArrowType is t, and align is left out when Alignment is ctr, so
        /// only other placements show up as attributes. overlay appears only when Geometry is set.
        /// The children follow in the order tx, spPr, txPr, then one extLst element per non-null
        /// format entry. Example: ArrowType t, Alignment ctr and Geometry null give an element with
        /// no attributes.
        /// </summary>
        public static void WriteChartTitle(XmlWriter writer, string prefix, string localName, string ns, OOModels.DataSeries title)
        {
            StartElement(writer, prefix, localName, ns);
            if (title.ArrowType != OOModels.DataLabelAnchor.t)
            {
                writer.WriteAttributeString("pos", title.ArrowType.ToString());
            }
            if (title.Alignment != OOModels.ScaleAnchor.ctr)
            {
                writer.WriteAttributeString("align", title.Alignment.ToString());
            }
            if (title.Geometry != null)
            {
                writer.WriteAttributeString("overlay", title.Geometry.Value ? "1" : "0");
            }
            if (title.Position != null)
            {
                WriteTitleTextContent(writer, prefix, "tx", ns, title.Position);
            }
            if (title.Transform != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, title.Transform, null, false);
            }
            if (title.Outline != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, title.Outline, null);
            }
            // When Format is set, its Entries must be non-null. An empty list writes nothing.
            if (title.Format != null && title.Format.Entries.Count > 0)
            {
                for (int i = 0; i < title.Format.Entries.Count; i++)
                {
                    if (title.Format.Entries[i] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, title.Format.Entries[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Divides Value by 100.0 and formats the result with the invariant culture, so the decimal
        /// separator is always a period. Example: Value 150 gives gapWidth="1.5", and Value 50
        /// gives "0.5". WriteAxis writes this element as catScaling.
        /// </summary>
        public static void WriteGapWidth(XmlWriter writer, string prefix, string localName, string ns, OOModels.IntegerValue gap)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("gapWidth", (gap.Value / 100.0).ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each of the four optional properties becomes one attribute, in the order max, min,
        /// majorUnit, minorUnit, and is skipped when null. With all four null, an empty element is
        /// written. WriteAxis writes this element as valScaling.
        /// </summary>
        public static void WriteValueScaling(XmlWriter writer, string prefix, string localName, string ns, OOModels.NamespaceDeclaration scaling)
        {
            StartElement(writer, prefix, localName, ns);
            if (scaling.Prefix != null)
            {
                writer.WriteAttributeString("max", scaling.Prefix.ToString());
            }
            if (scaling.Namespace != null)
            {
                writer.WriteAttributeString("min", scaling.Namespace.ToString());
            }
            if (scaling.SchemaUri != null)
            {
                writer.WriteAttributeString("majorUnit", scaling.SchemaUri.ToString());
            }
            if (scaling.Alias != null)
            {
                writer.WriteAttributeString("minorUnit", scaling.Alias.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same children, in the same order, as WriteChartTitle, but without the pos, align and
        /// overlay attributes. The format loop checks that Entries is non-null rather than that it
        /// has items; an empty list writes nothing either way.
        /// </summary>
        public static void WriteAxisTitle(XmlWriter writer, string prefix, string localName, string ns, OOModels.DataSeries title)
        {
            StartElement(writer, prefix, localName, ns);
            if (title.Position != null)
            {
                WriteTitleTextContent(writer, prefix, "tx", ns, title.Position);
            }
            if (title.Transform != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, title.Transform, null, false);
            }
            if (title.Outline != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, title.Outline, null);
            }
            if (title.Format != null && title.Format.Entries != null)
            {
                for (int i = 0; i < title.Format.Entries.Count; i++)
                {
                    if (title.Format.Entries[i] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, title.Format.Entries[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only an optional tx child taken from Marker. WriteDisplayUnits nests this element
        /// as unitsLabel.
        /// </summary>
        public static void WriteUnitsLabel(XmlWriter writer, string prefix, string localName, string ns, OOModels.MarkerFormat label)
        {
            StartElement(writer, prefix, localName, ns);
            if (label.Marker != null)
            {
                WriteTitleTextContent(writer, prefix, "tx", ns, label.Marker);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// unit is always written from Options.ToString(), followed by an optional unitsLabel and
        /// then one extLst element per non-null entry. Entries must not be null.
        /// </summary>
        public static void WriteDisplayUnits(XmlWriter writer, string prefix, string localName, string ns, OOModels.ChartExtensionModel units)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("unit", units.Options.ToString());
            if (units.Container != null)
            {
                WriteUnitsLabel(writer, prefix, "unitsLabel", ns, units.Container);
            }
            for (int i = 0; i < units.Entries.Count; i++)
            {
                if (units.Entries[i] != null)
                {
                    WriteExtensionReference(writer, prefix, "extLst", ns, units.Entries[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an optional spPr from Settings, then the extension references. WriteAxis uses
        /// this shape for both majorGridlines and minorGridlines. Entries must not be null.
        /// </summary>
        public static void WriteGridlines(XmlWriter writer, string prefix, string localName, string ns, OOModels.EntryList gridlines)
        {
            StartElement(writer, prefix, localName, ns);
            if (gridlines.Settings != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, gridlines.Settings, null, false);
            }
            for (int i = 0; i < gridlines.Entries.Count; i++)
            {
                if (gridlines.Entries[i] != null)
                {
                    WriteExtensionReference(writer, prefix, "extLst", ns, gridlines.Entries[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps the mark to the attribute text: Cross becomes "cross", Outside "out" and Inside
        /// "in". None, and any value not listed, leaves the text empty, and the type attribute is
        /// still written as type="". WriteAxis skips this call when Mark holds the enum's default
        /// value.
        /// </summary>
        public static void WriteTickMarks(XmlWriter writer, string prefix, string localName, string ns, OOModels.AxisTickSettings tickMarks)
        {
            StartElement(writer, prefix, localName, ns);
            string text = "";
            switch (tickMarks.Mark)
            {
                case Drawing.TickMark.Cross:
                    text = "cross";
                    break;
                case Drawing.TickMark.Outside:
                    text = "out";
                    break;
                case Drawing.TickMark.Inside:
                    text = "in";
                    break;
                case Drawing.TickMark.None:
                    break;
            }
            writer.WriteAttributeString("type", text);
            // These extension references are written unqualified, with an empty prefix and
            // namespace, unlike the tick-mark element itself.
            for (int i = 0; i < tickMarks.Items.Count; i++)
            {
                if (tickMarks.Items[i] != null)
                {
                    WriteExtensionReference(writer, "", "extLst", "", tickMarks.Items[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only extension references, unqualified, one per non-null legend entry.
        /// LegendEntries must not be null.
        /// </summary>
        public static void WriteTickLabels(XmlWriter writer, string prefix, string localName, string ns, OOModels.LegendEntryList tickLabels)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < tickLabels.LegendEntries.Count; i++)
            {
                if (tickLabels.LegendEntries[i] != null)
                {
                    WriteExtensionReference(writer, "", "extLst", "", tickLabels.LegendEntries[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes id from ZOrder, then the children in this order: catScaling, valScaling, title,
        /// units, majorGridlines, minorGridlines, majorTickMarks, minorTickMarks, tickLabels,
        /// numFmt, spPr, txPr, extLst. Each child is written only when its source is non-null, and
        /// Items must not be null. WritePlotArea calls this once per link, and not at all for
        /// hierarchical charts.
        /// </summary>
        public static void WriteAxis(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeModel axis)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("id", axis.ZOrder.ToString());
            // The hidden attribute appears only when Visible is true, so whenever it is written
            // its value is "1".
            if (axis.Visible)
            {
                writer.WriteAttributeString("hidden", axis.Visible ? "1" : "0");
            }
            if (axis.Fill2 != null)
            {
                WriteGapWidth(writer, prefix, "catScaling", ns, axis.Fill2);
            }
            if (axis.Line != null)
            {
                WriteValueScaling(writer, prefix, "valScaling", ns, axis.Line);
            }
            if (axis.Effect != null)
            {
                WriteAxisTitle(writer, prefix, "title", ns, axis.Effect);
            }
            if (axis.Shadow3 != null)
            {
                WriteDisplayUnits(writer, prefix, "units", ns, axis.Shadow3);
            }
            if (axis.Entries != null)
            {
                WriteGridlines(writer, prefix, "majorGridlines", ns, axis.Entries);
            }
            if (axis.Options != null)
            {
                WriteGridlines(writer, prefix, "minorGridlines", ns, axis.Options);
            }
            // Tick marks are skipped not only when null but also when Mark holds the enum's
            // default (zero) value, so that value never produces a majorTickMarks or
            // minorTickMarks element.
            if (axis.StartArrow != null && axis.StartArrow.Mark != default)
            {
                WriteTickMarks(writer, prefix, "majorTickMarks", ns, axis.StartArrow);
            }
            if (axis.EndArrow != null && axis.EndArrow.Mark != default)
            {
                WriteTickMarks(writer, prefix, "minorTickMarks", ns, axis.EndArrow);
            }
            if (axis.TextBody != null)
            {
                WriteTickLabels(writer, prefix, "tickLabels", ns, axis.TextBody);
            }
            if (axis.Fill != null)
            {
                WriteNumberFormat(writer, prefix, "numFmt", ns, axis.Fill);
            }
            if (axis.Style != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, axis.Style, null, false);
            }
            if (axis.Shadow != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, axis.Shadow, null);
            }
            for (int i = 0; i < axis.Items.Count; i++)
            {
                if (axis.Items[i] != null)
                {
                    WriteExtensionReference(writer, prefix, "extLst", ns, axis.Items[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from Style.ToString(). WriteSeriesLayoutProperties uses this for
        /// parentLabelLayout.
        /// </summary>
        public static void WriteParentLabelLayout(XmlWriter writer, string prefix, string localName, string ns, OOModels.StyleContainer layout)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", layout.Style.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Same shape as WriteParentLabelLayout, with val taken from Effect. Used for
        /// regionLabelLayout.
        /// </summary>
        public static void WriteRegionLabelLayout(XmlWriter writer, string prefix, string localName, string ns, OOModels.EffectContainer layout)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", layout.Effect.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Chooses attributes by chart type. For the default ExtendedChartType value it writes
        /// meanLine, meanMarker, nonoutliers and outliers, each as "1" or "0". For waterfall it
        /// writes only connectorLines. Any other type gets an empty element. Example: waterfall
        /// with Hidden true gives connectorLines="1" and none of the other four attributes.
        /// </summary>
        public static void WriteVisibility(
            XmlWriter writer,
            string prefix,
            string localName,
            string ns,
            OOModels.ShapeFlags flags,
            OOModels.ExtendedChartType chartType)
        {
            StartElement(writer, prefix, localName, ns);
            if (chartType == default)
            {
                writer.WriteAttributeString("meanLine", flags.Selected ? "1" : "0");
                writer.WriteAttributeString("meanMarker", flags.Printable ? "1" : "0");
                writer.WriteAttributeString("nonoutliers", flags.Resizable ? "1" : "0");
                writer.WriteAttributeString("outliers", flags.Editable ? "1" : "0");
            }
            else if (chartType == OOModels.ExtendedChartType.waterfall)
            {
                writer.WriteAttributeString("connectorLines", flags.Hidden ? "1" : "0");
            }
            writer.WriteEndElement();
        }

        public static void WriteAggregation(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeMarker aggregation)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a single val attribute for an int, using the parameterless ToString().
        /// </summary>
        public static void WriteIntValue(XmlWriter writer, string prefix, string localName, string ns, int value)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", value.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Formats with the invariant culture, so 2.5 is written as "2.5" even where the current
        /// culture uses a comma. WriteBinning relies on this for binSize and binCount.
        /// </summary>
        public static void WriteDoubleValue(XmlWriter writer, string prefix, string localName, string ns, double value)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", value.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// intervalClosed is always written from Alignment, and underflow and overflow are optional
        /// text attributes. A value of -1 suppresses a child: binSize is written only when Scale is
        /// not -1.0, and binCount only when Offset is not -1, both as double val children. Example:
        /// Scale 10 with Offset -1 gives a binSize child with val="10" and no binCount.
        /// </summary>
        public static void WriteBinning(XmlWriter writer, string prefix, string localName, string ns, OOModels.LayoutMetrics binning)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("intervalClosed", binning.Alignment.ToString());
            if (binning.Name != null)
            {
                writer.WriteAttributeString("underflow", binning.Name.ToString());
            }
            if (binning.Description != null)
            {
                writer.WriteAttributeString("overflow", binning.Description.ToString());
            }
            if (binning.Scale != -1.0)
            {
                WriteDoubleValue(writer, prefix, "binSize", ns, binning.Scale);
            }
            if (binning.Offset != -1)
            {
                WriteDoubleValue(writer, prefix, "binCount", ns, binning.Offset);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityType is always written from Color.ToString(). The four region attributes
        /// (countryRegion, adminDistrict1, adminDistrict2 and postalCode) are each left out when
        /// null. WriteGeoLocationQuery nests this element as geoLocationQuery.
        /// </summary>
        public static void WriteGeoRegion(XmlWriter writer, string prefix, string localName, string ns, OOModels.ConnectorInfo query)
        {
            StartElement(writer, prefix, localName, ns);
            if (query.Name != null)
            {
                writer.WriteAttributeString("countryRegion", query.Name.ToString());
            }
            if (query.Title != null)
            {
                writer.WriteAttributeString("adminDistrict1", query.Title.ToString());
            }
            if (query.Label != null)
            {
                writer.WriteAttributeString("adminDistrict2", query.Label.ToString());
            }
            if (query.Caption != null)
            {
                writer.WriteAttributeString("postalCode", query.Caption.ToString());
            }
            writer.WriteAttributeString("entityType", query.Color.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each of the seven address attributes is optional and is skipped when its property is
        /// null. With all seven null, an empty element is written. WriteGeoLocation nests this
        /// element, unqualified, as address.
        /// </summary>
        public static void WriteGeoAddress(XmlWriter writer, string prefix, string localName, string ns, OOModels.FontInfo2 address)
        {
            StartElement(writer, prefix, localName, ns);
            if (address.Name != null)
            {
                writer.WriteAttributeString("address1", address.Name.ToString());
            }
            if (address.Family != null)
            {
                writer.WriteAttributeString("countryRegion", address.Family.ToString());
            }
            if (address.Style != null)
            {
                writer.WriteAttributeString("adminDistrict1", address.Style.ToString());
            }
            if (address.Weight != null)
            {
                writer.WriteAttributeString("adminDistrict2", address.Weight.ToString());
            }
            if (address.Script != null)
            {
                writer.WriteAttributeString("postalCode", address.Script.ToString());
            }
            if (address.Charset != null)
            {
                writer.WriteAttributeString("locality", address.Charset.ToString());
            }
            if (address.Scheme != null)
            {
                writer.WriteAttributeString("isoCountryCode", address.Scheme.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// latitude and longitude are always written with the invariant culture, so fractions use a
        /// period. entityName is optional and entityType is always present. The address child comes
        /// after all attributes and is unqualified.
        /// </summary>
        public static void WriteGeoLocation(XmlWriter writer, string prefix, string localName, string ns, OOModels.CharacterFormat location)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("latitude", location.FontSize.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("longitude", location.Spacing.ToString(CultureInfo.InvariantCulture));
            if (location.Language != null)
            {
                writer.WriteAttributeString("entityName", location.Language.ToString());
            }
            writer.WriteAttributeString("entityType", location.Color.ToString());
            if (location.Font != null)
            {
                WriteGeoAddress(writer, "", "address", "", location.Font);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps at most one geoLocation, written unqualified from Format. With Format null, the
        /// container is empty.
        /// </summary>
        public static void WriteGeoLocationContainer(XmlWriter writer, string prefix, string localName, string ns, OOModels.TextRunStyle locations)
        {
            StartElement(writer, prefix, localName, ns);
            if (locations.Format != null)
            {
                WriteGeoLocation(writer, "", "geoLocation", "", locations.Format);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Pairs a geoLocationQuery built from Connector with a geoLocations container built from
        /// RunStyle. Both are optional and unqualified, and they are written in that order.
        /// </summary>
        public static void WriteGeoLocationQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.LinkEntry result)
        {
            StartElement(writer, prefix, localName, ns);
            if (result.Connector != null)
            {
                WriteGeoRegion(writer, "", "geoLocationQuery", "", result.Connector);
            }
            if (result.RunStyle != null)
            {
                WriteGeoLocationContainer(writer, "", "geoLocations", "", result.RunStyle);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoLocationQueryResult per non-null link. Links must not be null.
        /// </summary>
        public static void WriteGeoLocationQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.LinkCollection results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.Links.Count; i++)
            {
                if (results.Links[i] != null)
                {
                    WriteGeoLocationQuery(writer, "", "geoLocationQueryResult", "", results.Links[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// numPoints is always written from Value, while polygonId and pcaRings are optional.
        /// </summary>
        public static void WriteGeoPolygon(XmlWriter writer, string prefix, string localName, string ns, OOModels.PropertyEntry polygon)
        {
            StartElement(writer, prefix, localName, ns);
            if (polygon.Key != null)
            {
                writer.WriteAttributeString("polygonId", polygon.Key.ToString());
            }
            writer.WriteAttributeString("numPoints", polygon.Value.ToString());
            if (polygon.Unit != null)
            {
                writer.WriteAttributeString("pcaRings", polygon.Unit.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoPolygon per non-null entry. Entries must not be null.
        /// </summary>
        public static void WriteGeoPolygons(XmlWriter writer, string prefix, string localName, string ns, OOModels.PropertyList polygons)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < polygons.Entries.Count; i++)
            {
                if (polygons.Entries[i] != null)
                {
                    WriteGeoPolygon(writer, "", "geoPolygon", "", polygons.Entries[i]);
                }
            }
            writer.WriteEndElement();
        }

        public static void WriteGeoData(XmlWriter writer, string prefix, string localName, string ns, OOModels.PathGeometry data)
        {
            StartElement(writer, prefix, localName, ns);
            if (data.Pattern != null)
            {
                writer.WriteAttributeString("entityName", data.Pattern.ToString());
            }
            if (data.Expression != null)
            {
                writer.WriteAttributeString("entityId", data.Expression.ToString());
            }
            writer.WriteAttributeString("east", data.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("west", data.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("north", data.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("south", data.Height.ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < data.Parameters.Count; i++)
            {
                if (data.Parameters[i] != null)
                {
                    WriteGeoPolygon(writer, "", "geoPolygons", "", data.Parameters[i]);
                }
            }
            if (data.Labels != null && data.Labels.Count > 0)
            {
                StartElement(writer, prefix, "copyrights", ns);
                for (int j = 0; j < data.Labels.Count; j++)
                {
                    if (data.Labels[j] != null)
                    {
                        writer.WriteElementString("copyright", data.Labels[j].ToString());
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityType is always written, and entityId, taken from Name, is optional.
        /// </summary>
        public static void WriteGeoDataEntityQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColorChoice query)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("entityType", query.Color.ToString());
            if (query.Name != null)
            {
                writer.WriteAttributeString("entityId", query.Name.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Both children are optional and unqualified: geoDataEntityQuery from Color, then geoData
        /// from Geometry.
        /// </summary>
        public static void WriteGeoDataQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.FillGeometry result)
        {
            StartElement(writer, prefix, localName, ns);
            if (result.Color != null)
            {
                WriteGeoDataEntityQuery(writer, "", "geoDataEntityQuery", "", result.Color);
            }
            if (result.Geometry != null)
            {
                WriteGeoData(writer, "", "geoData", "", result.Geometry);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoDataEntityQueryResult per non-null geometry. Geometries must
        /// not be null.
        /// </summary>
        public static void WriteGeoDataEntityQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.GeometryCollection results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.Geometries.Count; i++)
            {
                if (results.Geometries[i] != null)
                {
                    WriteGeoDataQuery(writer, "", "geoDataEntityQueryResult", "", results.Geometries[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes entityType, latitude and longitude, the last two with the invariant culture, and
        /// no children.
        /// </summary>
        public static void WriteGeoPointQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.GradientStop2 query)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("entityType", query.Color.ToString());
            writer.WriteAttributeString("latitude", query.Position.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("longitude", query.Opacity.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityType is always written, and entityId, taken from Name, is optional.
        /// </summary>
        public static void WriteGeoPointToEntityQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColorStyle query)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("entityType", query.Color.ToString());
            if (query.Name != null)
            {
                writer.WriteAttributeString("entityId", query.Name.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an optional geoDataPointQuery, then an optional geoDataPointToEntityQuery, both
        /// unqualified.
        /// </summary>
        public static void WriteGeoPointQueryRoot(XmlWriter writer, string prefix, string localName, string ns, OOModels.GradientFill result)
        {
            StartElement(writer, prefix, localName, ns);
            if (result.Stop != null)
            {
                WriteGeoPointQuery(writer, "", "geoDataPointQuery", "", result.Stop);
            }
            if (result.Style != null)
            {
                WriteGeoPointToEntityQuery(writer, "", "geoDataPointToEntityQuery", "", result.Style);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoDataPointToEntityQueryResult per non-null gradient. Gradients
        /// must not be null.
        /// </summary>
        public static void WriteGeoPointQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.GradientCollection results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.Gradients.Count; i++)
            {
                if (results.Gradients[i] != null)
                {
                    WriteGeoPointQueryRoot(writer, "", "geoDataPointToEntityQueryResult", "", results.Gradients[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one entityType text element per list item, in list order, using each item's
        /// ToString(). An empty list gives an empty wrapper.
        /// </summary>
        public static void WriteEntityTypes(XmlWriter writer, string prefix, string localName, string ns, List<OOModels.LocationLevel> list)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < list.Count; i++)
            {
                writer.WriteElementString("entityType", list[i].ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityId, taken from Label, is optional, and geoChildTypes is written from Palette when
        /// that is set.
        /// </summary>
        public static void WriteGeoChildTypesQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColorScheme query)
        {
            StartElement(writer, prefix, localName, ns);
            if (query.Label != null)
            {
                writer.WriteAttributeString("entityId", query.Label.ToString());
            }
            if (query.Palette != null)
            {
                WriteEntityTypes(writer, "", "geoChildTypes", "", query.Palette);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityType is always written, while entityName and entityId are each optional.
        /// </summary>
        public static void WriteGeoHierarchyEntity(XmlWriter writer, string prefix, string localName, string ns, OOModels.NamedColor2 entity)
        {
            StartElement(writer, prefix, localName, ns);
            if (entity.Name != null)
            {
                writer.WriteAttributeString("entityName", entity.Name.ToString());
            }
            if (entity.Description != null)
            {
                writer.WriteAttributeString("entityId", entity.Description.ToString());
            }
            writer.WriteAttributeString("entityType", entity.Color.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoHierarchyEntity per non-null entry. NamedColors must not be
        /// null.
        /// </summary>
        public static void WriteGeoHierarchyEntities(XmlWriter writer, string prefix, string localName, string ns, OOModels.NamedColorList entities)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < entities.NamedColors.Count; i++)
            {
                if (entities.NamedColors[i] != null)
                {
                    WriteGeoHierarchyEntity(writer, "", "geoHierarchyEntity", "", entities.NamedColors[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the optional query from Scheme, then one geoChildEntities element per non-null
        /// color, each through WriteGeoHierarchyEntity. Colors must not be null.
        /// </summary>
        public static void WriteGeoChildEntitiesQuery(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColorSchemeEntry result)
        {
            StartElement(writer, prefix, localName, ns);
            if (result.Scheme != null)
            {
                WriteGeoChildTypesQuery(writer, "", "geoChildEntitiesQuery", "", result.Scheme);
            }
            for (int i = 0; i < result.Colors.Count; i++)
            {
                if (result.Colors[i] != null)
                {
                    WriteGeoHierarchyEntity(writer, "", "geoChildEntities", "", result.Colors[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoChildEntitiesQueryResult per non-null color set.
        /// </summary>
        public static void WriteGeoChildEntitiesQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColorSetCollection results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.ColorSets.Count; i++)
            {
                if (results.ColorSets[i] != null)
                {
                    WriteGeoChildEntitiesQuery(writer, "", "geoChildEntitiesQueryResult", "", results.ColorSets[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only an optional entityId taken from Text.
        /// </summary>
        public static void WriteGeoEntityId(XmlWriter writer, string prefix, string localName, string ns, OOModels.TextValue2 query)
        {
            StartElement(writer, prefix, localName, ns);
            if (query.Text != null)
            {
                writer.WriteAttributeString("entityId", query.Text.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// entityName is optional, and entityType is always written from Color.
        /// </summary>
        public static void WriteGeoEntity(XmlWriter writer, string prefix, string localName, string ns, OOModels.ColoredText entity)
        {
            StartElement(writer, prefix, localName, ns);
            if (entity.Text != null)
            {
                writer.WriteAttributeString("entityName", entity.Text.ToString());
            }
            writer.WriteAttributeString("entityType", entity.Color.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only an optional entityId taken from Label.
        /// </summary>
        public static void WriteGeoParentEntityId(XmlWriter writer, string prefix, string localName, string ns, OOModels.LabelValue entity)
        {
            StartElement(writer, prefix, localName, ns);
            if (entity.Label != null)
            {
                writer.WriteAttributeString("entityId", entity.Label.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes up to three unqualified children in this order: geoParentEntitiesQuery from
        /// Value, geoEntity from Colored, and geoParentEntity from Label.
        /// </summary>
        public static void WriteGeoParentEntity(XmlWriter writer, string prefix, string localName, string ns, OOModels.RichTextRun result)
        {
            StartElement(writer, prefix, localName, ns);
            if (result.Value != null)
            {
                WriteGeoEntityId(writer, "", "geoParentEntitiesQuery", "", result.Value);
            }
            if (result.Colored != null)
            {
                WriteGeoEntity(writer, "", "geoEntity", "", result.Colored);
            }
            if (result.Label != null)
            {
                WriteGeoParentEntityId(writer, "", "geoParentEntity", "", result.Label);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one unqualified geoParentEntitiesQueryResult per non-null run.
        /// </summary>
        public static void WriteGeoParentEntitiesQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.RichTextCollection results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.Runs.Count; i++)
            {
                if (results.Runs[i] != null)
                {
                    WriteGeoParentEntity(writer, "", "geoParentEntitiesQueryResult", "", results.Runs[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes five groups in this order: location queries, data entity queries, point-to-entity
        /// queries, child entity queries, then parent entity queries, so entries of different kinds
        /// are never interleaved. Each entry becomes its own element named after its group, with
        /// the caller's prefix and namespace, while the inner children stay unqualified. All five
        /// lists must be non-null, and null entries are skipped.
        /// </summary>
        public static void WriteGeoQueryResults(XmlWriter writer, string prefix, string localName, string ns, OOModels.FormatCollections results)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < results.Links.Count; i++)
            {
                if (results.Links[i] != null)
                {
                    WriteGeoLocationQuery(writer, prefix, "geoLocationQueryResults", ns, results.Links[i]);
                }
            }
            for (int j = 0; j < results.Fills.Count; j++)
            {
                if (results.Fills[j] != null)
                {
                    WriteGeoDataQuery(writer, prefix, "geoDataEntityQueryResults", ns, results.Fills[j]);
                }
            }
            for (int k = 0; k < results.GradientFills.Count; k++)
            {
                if (results.GradientFills[k] != null)
                {
                    WriteGeoPointQueryRoot(writer, prefix, "geoDataPointToEntityQueryResults", ns, results.GradientFills[k]);
                }
            }
            for (int l = 0; l < results.ColorSchemes.Count; l++)
            {
                if (results.ColorSchemes[l] != null)
                {
                    WriteGeoChildEntitiesQuery(writer, prefix, "geoChildEntitiesQueryResults", ns, results.ColorSchemes[l]);
                }
            }
            for (int m = 0; m < results.RichRuns.Count; m++)
            {
                if (results.RichRuns[m] != null)
                {
                    WriteGeoParentEntity(writer, prefix, "geoParentEntitiesQueryResults", ns, results.RichRuns[m]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// provider and binary are optional attributes. The query results are written through
        /// WriteGeoQueryResults as a child named clear.
        /// </summary>
        public static void WriteGeoCache(XmlWriter writer, string prefix, string localName, string ns, OOModels.TextContent cache)
        {
            StartElement(writer, prefix, localName, ns);
            if (cache.Summary != null)
            {
                writer.WriteAttributeString("provider", cache.Summary.ToString());
            }
            if (cache.Title != null)
            {
                writer.WriteAttributeString("binary", cache.Title.ToString());
            }
            if (cache.Formatting != null)
            {
                WriteGeoQueryResults(writer, prefix, "clear", ns, cache.Formatting);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// projectionType and viewedRegionType are always written, from Anchor and Overflow. The
        /// cultureLanguage, cultureRegion and attribution attributes are each optional, and a
        /// geoCache child follows when Content is set.
        /// </summary>
        public static void WriteGeoMapOptions(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeTextOptions geography)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("projectionType", geography.Anchor.ToString());
            writer.WriteAttributeString("viewedRegionType", geography.Overflow.ToString());
            if (geography.Caption != null)
            {
                writer.WriteAttributeString("cultureLanguage", geography.Caption.ToString());
            }
            if (geography.Hint != null)
            {
                writer.WriteAttributeString("cultureRegion", geography.Hint.ToString());
            }
            if (geography.Placeholder != null)
            {
                writer.WriteAttributeString("attribution", geography.Placeholder.ToString());
            }
            if (geography.Content != null)
            {
                WriteGeoCache(writer, prefix, "geoCache", ns, geography.Content);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only quartileMethod, taken from Target.
        /// </summary>
        public static void WriteStatisticsOptions(XmlWriter writer, string prefix, string localName, string ns, OOModels.ConnectionInfo statistics)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("quartileMethod", statistics.Target.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a single val attribute for a uint. WriteSubtotalIndexes calls it once per index.
        /// </summary>
        public static void WriteUnsignedIntValue(XmlWriter writer, string prefix, string localName, string ns, uint value)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", value.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one idx element per index, in list order. A null or empty Indices gives an empty
        /// element. Example: indices 0 and 3 give two idx children, with val="0" and val="3".
        /// </summary>
        public static void WriteSubtotalIndexes(XmlWriter writer, string prefix, string localName, string ns, OOModels.IndexList subtotals)
        {
            StartElement(writer, prefix, localName, ns);
            if (subtotals.Indices != null && subtotals.Indices.Count > 0)
            {
                foreach (uint item in subtotals.Indices)
                {
                    WriteUnsignedIntValue(writer, prefix, "idx", ns, item);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the optional layout children in this order: parentLabelLayout, regionLabelLayout,
        /// visibility, aggregation, binning, geography, statistics, subtotals, then extLst entries.
        /// The chart type is used only by WriteVisibility, to pick which flags become attributes.
        /// </summary>
        public static void WriteSeriesLayoutProperties(
            XmlWriter writer,
            string prefix,
            string localName,
            string ns,
            OOModels.ShapeSpec layout,
            OOModels.ExtendedChartType chartType)
        {
            StartElement(writer, prefix, localName, ns);
            if (layout.Style != null)
            {
                WriteParentLabelLayout(writer, prefix, "parentLabelLayout", ns, layout.Style);
            }
            if (layout.Effect != null)
            {
                WriteRegionLabelLayout(writer, prefix, "regionLabelLayout", ns, layout.Effect);
            }
            if (layout.Flags != null)
            {
                WriteVisibility(writer, prefix, "visibility", ns, layout.Flags, chartType);
            }
            if (layout.Marker != null)
            {
                WriteAggregation(writer, prefix, "aggregation", ns, layout.Marker);
            }
            if (layout.Metrics != null)
            {
                WriteBinning(writer, prefix, "binning", ns, layout.Metrics);
            }
            if (layout.TextOptions != null)
            {
                WriteGeoMapOptions(writer, prefix, "geography", ns, layout.TextOptions);
            }
            if (layout.Connection != null)
            {
                WriteStatisticsOptions(writer, prefix, "statistics", ns, layout.Connection);
            }
            if (layout.Indices != null)
            {
                WriteSubtotalIndexes(writer, prefix, "subtotals", ns, layout.Indices);
            }
            if (layout.Items != null)
            {
                for (int i = 0; i < layout.Items.Count; i++)
                {
                    if (layout.Items[i] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, layout.Items[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// idx comes from Paragraph.Index, so Paragraph must be set. spPr and extLst use the
        /// literal prefix cx together with the caller's namespace, rather than the caller's prefix.
        /// </summary>
        public static void WriteDataPoint(XmlWriter writer, string prefix, string localName, string ns, OOModels.ComplexShape point)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("idx", point.Paragraph.Index.ToString());
            if (point.Transform != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, "cx", "spPr", ns, point.Transform, null, false);
            }
            if (point.Format != null)
            {
                WriteExtensionList(writer, "cx", "extLst", ns, point.Format);
            }
            writer.WriteEndElement();
        }

        public static void WriteExtremeValueMarker(XmlWriter writer, string prefix, string localName, string ns, OOModels.EmptyModel marker)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from Inset using the invariant culture. WriteValueColorExtreme writes this as
        /// number.
        /// </summary>
        public static void WriteNumberValue(XmlWriter writer, string prefix, string localName, string ns, OOModels.InsetValue value)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", value.Inset.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes val from Spacing using the invariant culture. WriteValueColorExtreme writes this
        /// as percent.
        /// </summary>
        public static void WritePercentValue(XmlWriter writer, string prefix, string localName, string ns, OOModels.SpacingValue value)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("val", value.Spacing.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes up to three children, in the order extremeValue, number, percent.
        /// WriteValueColorPositions uses this shape for both min and max.
        /// </summary>
        public static void WriteValueColorExtreme(XmlWriter writer, string prefix, string localName, string ns, OOModels.BodyPadding extreme)
        {
            StartElement(writer, prefix, localName, ns);
            if (extreme.Model != null)
            {
                WriteExtremeValueMarker(writer, prefix, "extremeValue", ns, extreme.Model);
            }
            if (extreme.Inset != null)
            {
                WriteNumberValue(writer, prefix, "number", ns, extreme.Inset);
            }
            if (extreme.Spacing != null)
            {
                WritePercentValue(writer, prefix, "percent", ns, extreme.Spacing);
            }
            writer.WriteEndElement();
        }

        public static void WriteMidColorMarker(XmlWriter writer, string prefix, string localName, string ns, OOModels.PaddingSet marker)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A count of 2 is treated as the default. count is written only when Version differs from
        /// 2, and the whole element is skipped when Version is 2 and Body, Margins and Frame are
        /// all null. Example: Version 3 with no children still writes an element with count="3",
        /// while Version 2 with only Body set writes min and no count.
        /// </summary>
        public static void WriteValueColorPositions(XmlWriter writer, string prefix, string localName, string ns, OOModels.BodyProperties positions)
        {
            if (positions.Version == 2 && positions.Body == null && positions.Margins == null && positions.Frame == null)
            {
                return;
            }
            StartElement(writer, prefix, localName, ns);
            if (positions.Version != 2)
            {
                writer.WriteAttributeString("count", positions.Version.ToString());
            }
            if (positions.Body != null)
            {
                WriteValueColorExtreme(writer, prefix, "min", ns, positions.Body);
            }
            if (positions.Margins != null)
            {
                WriteMidColorMarker(writer, prefix, "mid", ns, positions.Margins);
            }
            if (positions.Frame != null)
            {
                WriteValueColorExtreme(writer, prefix, "max", ns, positions.Frame);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// All three attributes are always written, each as "1" or "0", taken from Wrapped,
        /// Vertical and Locked in that order.
        /// </summary>
        public static void WriteDataLabelVisibility(XmlWriter writer, string prefix, string localName, string ns, OOModels.TextFlags flags)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("seriesName", flags.Wrapped ? "1" : "0");
            writer.WriteAttributeString("categoryName", flags.Vertical ? "1" : "0");
            writer.WriteAttributeString("value", flags.Locked ? "1" : "0");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes idx from Paragraph.Index and an optional pos from Marker.Marker, then numFmt,
        /// spPr, txPr, visibility and separator in that order. As in WriteDataPoint, spPr uses the
        /// literal cx prefix.
        /// </summary>
        public static void WriteDataLabel(XmlWriter writer, string prefix, string localName, string ns, OOModels.GroupShape label)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("idx", label.Paragraph.Index.ToString());
            if (label.Marker != null)
            {
                writer.WriteAttributeString("pos", label.Marker.Marker.ToString());
            }
            if (label.TextBody != null)
            {
                WriteNumberFormat(writer, prefix, "numFmt", ns, label.TextBody);
            }
            if (label.Transform != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, "cx", "spPr", ns, label.Transform, null, false);
            }
            if (label.Outline != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, label.Outline, null);
            }
            if (label.AltText != null)
            {
                WriteDataLabelVisibility(writer, prefix, "visibility", ns, label.AltText);
            }
            if (label.Name != null)
            {
                // This WriteElementString overload writes the start tag, text and end tag in one
                // call, so it needs no matching WriteEndElement.
                writer.WriteElementString(prefix, "separator", ns, label.Name.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes only idx. WriteDataLabels uses this for labels marked as hidden.
        /// </summary>
        public static void WriteDataLabelIndex(XmlWriter writer, string prefix, string localName, string ns, OOModels.UIntValue index)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("idx", index.Index.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes group-level settings first (pos, numFmt, spPr, txPr, visibility, separator), then
        /// one entry per label, and delete last. Children must not be null.
        /// </summary>
        public static void WriteDataLabels(XmlWriter writer, string prefix, string localName, string ns, OOModels.ChartGroup labels)
        {
            StartElement(writer, prefix, localName, ns);
            if (labels.Marker != null)
            {
                writer.WriteAttributeString("pos", labels.Marker.Marker.ToString());
            }
            if (labels.TextBody != null)
            {
                WriteNumberFormat(writer, prefix, "numFmt", ns, labels.TextBody);
            }
            if (labels.Transform != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, labels.Transform, null, false);
            }
            if (labels.Outline != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, labels.Outline, null);
            }
            if (labels.AltText != null)
            {
                WriteDataLabelVisibility(writer, prefix, "visibility", ns, labels.AltText);
            }
            if (labels.Name != null)
            {
                writer.WriteElementString(prefix, "separator", ns, labels.Name.ToString());
            }
            for (int i = 0; i < labels.Children.Count; i++)
            {
                if (labels.Children[i] != null)
                {
                    // A child whose Geometry is set and true is written as a bare dataLabelHidden
                    // carrying only its idx. Every other non-null child gets the full dataLabel
                    // form. Example: children with Geometry null, true and false give dataLabel,
                    // dataLabelHidden, dataLabel.
                    if (labels.Children[i].Geometry != null && labels.Children[i].Geometry.Value)
                    {
                        WriteDataLabelIndex(writer, prefix, "dataLabelHidden", ns, labels.Children[i].Paragraph);
                    }
                    else
                    {
                        WriteDataLabel(writer, prefix, "dataLabel", ns, labels.Children[i]);
                    }
                }
            }
            if (labels.Geometry != null)
            {
                // delete is written after all per-label entries, through
                // DrawingXmlWriter2.WriteBoolValue.
                DrawingXmlWriter2.WriteBoolValue(writer, prefix, "delete", ns, labels.Geometry);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the series attributes first: layoutId always, taken from Locks; hidden only when
        /// true; then ownerIdx, uniqueId and formatIdx when set. The children follow in the order
        /// tx, spPr, valueColors, valueColorPositions, dataPt, dataLabels, dataId, layoutPr,
        /// axisId, extLst.
        /// </summary>
        public static void WriteSeries(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeData series)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString(
                "layoutId",
                series.Locks.ToString());
            // hidden is written only when IsHidden is true, so its value is always "1".
            if (series.IsHidden)
            {
                writer.WriteAttributeString("hidden", series.IsHidden ? "1" : "0");
            }
            if (series.Id.HasValue)
            {
                writer.WriteAttributeString("ownerIdx", series.Id.ToString());
            }
            if (series.Drawings != null)
            {
                writer.WriteAttributeString("uniqueId", series.Drawings.ToString());
            }
            if (series.Labels.HasValue)
            {
                writer.WriteAttributeString("formatIdx", series.Labels.Value.ToString());
            }
            if (series.PrimaryAxis != null)
            {
                WriteTitleTextContent(writer, prefix, "tx", ns, series.PrimaryAxis);
            }
            if (series.SecondaryAxis != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, series.SecondaryAxis, null, false);
            }
            if (series.PlotFormat != null)
            {
                WriteColorScale(writer, prefix, "valueColors", ns, series.PlotFormat);
            }
            if (series.Fill != null)
            {
                WriteValueColorPositions(writer, prefix, "valueColorPositions", ns, series.Fill);
            }
            if (series.Layout != null)
            {
                for (int i = 0; i < series.Layout.Count; i++)
                {
                    if (series.Layout[i] != null)
                    {
                        WriteDataPoint(writer, prefix, "dataPt", ns, series.Layout[i]);
                    }
                }
            }
            // The cast reads Frame as it is declared on PlotAreaModel, which is a different member
            // from the series.Frame written as dataId below.
            if (((OOModels.PlotAreaModel)series).Frame != null)
            {
                WriteDataLabels(writer, prefix, "dataLabels", ns, ((OOModels.PlotAreaModel)series).Frame);
            }
            if (series.Frame != null)
            {
                WriteScalingValue(writer, prefix, "dataId", ns, series.Frame);
            }
            if (series.Picture != null)
            {
                // Locks is passed as the chart type, so the visibility child picks its attributes
                // based on this series' own type.
                WriteSeriesLayoutProperties(writer, prefix, "layoutPr", ns, series.Picture, series.Locks);
            }
            // Sunburst and treemap series carry no axisId elements. For other types, each entry of
            // Connections becomes one axisId, and every entry must be non-null because each one is
            // passed straight to WriteOrientationValue.
            if (!IsHierarchicalChart(series.Locks) && series.Connections != null && series.Connections.Count > 0)
            {
                for (int j = 0; j < series.Connections.Count; j++)
                {
                    WriteOrientationValue(writer, prefix, "axisId", ns, series.Connections[j]);
                }
            }
            if (series.Extensions != null && series.Extensions.Count > 0)
            {
                for (int k = 0; k < series.Extensions.Count; k++)
                {
                    if (series.Extensions[k] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, series.Extensions[k]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// pos comes from Size.Value when Size is set, align is left out when Mode is ctr, and
        /// overlay is written from Owner when it is set. Extension entries are written unqualified,
        /// after spPr and txPr.
        /// </summary>
        public static void WriteLegend(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeOptions legend)
        {
            StartElement(writer, prefix, localName, ns);
            if (legend.Size != null)
            {
                writer.WriteAttributeString("pos", legend.Size.Value.ToString());
            }
            if (legend.Mode != OOModels.ScaleAnchor.ctr)
            {
                writer.WriteAttributeString("align", legend.Mode.ToString());
            }
            if (legend.Owner != null)
            {
                writer.WriteAttributeString("overlay", legend.Owner.Value ? "1" : "0");
            }
            if (legend.Frame != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, legend.Frame, null, false);
            }
            if (legend.Style != null)
            {
                DrawingXmlWriter2.WriteTextBody(writer, prefix, "txPr", ns, legend.Style, null);
            }
            if (legend.Fill != null && legend.Fill.Entries.Count > 0)
            {
                for (int i = 0; i < legend.Fill.Entries.Count; i++)
                {
                    if (legend.Fill.Entries[i] != null)
                    {
                        WriteExtensionReference(writer, "", "extLst", "", legend.Fill.Entries[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes an optional spPr, then the extension references. Extensions must not be null.
        /// </summary>
        public static void WritePlotSurface(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeOutlineGroup surface)
        {
            StartElement(writer, prefix, localName, ns);
            if (surface.Outline != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, surface.Outline, null, false);
            }
            for (int i = 0; i < surface.Extensions.Count; i++)
            {
                if (surface.Extensions[i] != null)
                {
                    WriteExtensionReference(writer, prefix, "extLst", ns, surface.Extensions[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes plotSurface first, then one series per non-null shape, then the extension
        /// entries. Shapes and Extensions must not be null.
        /// </summary>
        public static void WritePlotAreaRegion(XmlWriter writer, string prefix, string localName, string ns, OOModels.DrawingContainer2 region)
        {
            StartElement(writer, prefix, localName, ns);
            if (region.OutlineGroup != null)
            {
                WritePlotSurface(writer, prefix, "plotSurface", ns, region.OutlineGroup);
            }
            for (int i = 0; i < region.Shapes.Count; i++)
            {
                if (region.Shapes[i] != null)
                {
                    WriteSeries(writer, prefix, "series", ns, region.Shapes[i]);
                }
            }
            for (int j = 0; j < region.Extensions.Count; j++)
            {
                if (region.Extensions[j] != null)
                {
                    WriteExtensionReference(writer, prefix, "extLst", ns, region.Extensions[j]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns true only for sunburst and treemap. WritePlotArea uses it to drop axis elements
        /// and WriteSeries uses it to drop axisId references for these types.
        /// </summary>
        private static bool IsHierarchicalChart(OOModels.ExtendedChartType chartType)
        {
            if (chartType == OOModels.ExtendedChartType.sunburst || chartType == OOModels.ExtendedChartType.treemap)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes plotAreaRegion, then the axes, then extLst entries, in that order.
        /// </summary>
        public static void WritePlotArea(XmlWriter writer, string prefix, string localName, string ns, OOModels.ObjectContainer plotArea)
        {
            StartElement(writer, prefix, localName, ns);
            if (plotArea.Palette != null)
            {
                WritePlotAreaRegion(writer, prefix, "plotAreaRegion", ns, plotArea.Palette);
            }
            // Scans the series for a hierarchical type, and a single one is enough to drop every
            // axis element. Example: a region holding one waterfall series and one treemap series
            // writes no axis at all.
            bool flag = false;
            if (plotArea.Palette != null)
            {
                foreach (OOModels.ShapeData series in plotArea.Palette.Shapes)
                {
                    if (IsHierarchicalChart(series.Locks))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            if (!flag)
            {
                for (int i = 0; i < plotArea.Links.Count; i++)
                {
                    if (plotArea.Links[i] != null)
                    {
                        // The as operator gives null for a link that is not a ShapeModel, and
                        // WriteAxis reads its argument's members directly, so every non-null link
                        // is expected to be a ShapeModel.
                        var axis = plotArea.Links[i] as OOModels.ShapeModel;
                        WriteAxis(writer, prefix, "axis", ns, axis);
                    }
                }
            }
            if (plotArea.Format != null && plotArea.Format.Entries.Count > 0)
            {
                for (int j = 0; j < plotArea.Format.Entries.Count; j++)
                {
                    if (plotArea.Format.Entries[j] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, plotArea.Format.Entries[j]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes title, plotArea, legend, then extLst entries, each only when its source is set.
        /// </summary>
        public static void WriteChart(XmlWriter writer, string prefix, string localName, string ns, OOModels.DrawingModel chart)
        {
            StartElement(writer, prefix, localName, ns);
            if (chart.Layout != null)
            {
                WriteChartTitle(writer, prefix, "title", ns, chart.Layout);
            }
            if (chart.Container != null)
            {
                WritePlotArea(writer, prefix, "plotArea", ns, chart.Container);
            }
            if (chart.Options != null)
            {
                WriteLegend(writer, prefix, "legend", ns, chart.Options);
            }
            if (chart.Effects != null && chart.Effects.Entries.Count > 0)
            {
                for (int i = 0; i < chart.Effects.Entries.Count; i++)
                {
                    if (chart.Effects.Entries[i] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, chart.Effects.Entries[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// idx is always written from Index, followed by an optional spPr and the extension
        /// entries.
        /// </summary>
        public static void WriteFormatOverride(XmlWriter writer, string prefix, string localName, string ns, OOModels.ShapeStyleReference formatOverride)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("idx", formatOverride.Index.ToString());
            if (formatOverride.Outline != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, prefix, "spPr", ns, formatOverride.Outline, null, false);
            }
            if (formatOverride.Style != null && formatOverride.Style.Entries.Count > 0)
            {
                for (int i = 0; i < formatOverride.Style.Entries.Count; i++)
                {
                    if (formatOverride.Style.Entries[i] != null)
                    {
                        WriteExtensionReference(writer, prefix, "extLst", ns, formatOverride.Style.Entries[i]);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one fmtOvr per non-null reference. References must not be null.
        /// </summary>
        public static void WriteFormatOverrides(XmlWriter writer, string prefix, string localName, string ns, OOModels.StyleReferenceList overrides)
        {
            StartElement(writer, prefix, localName, ns);
            for (int i = 0; i < overrides.References.Count; i++)
            {
                if (overrides.References[i] != null)
                {
                    WriteFormatOverride(writer, prefix, "fmtOvr", ns, overrides.References[i]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// alignWithMargins is written only when ShowGridlines is false, so its value is always
        /// "0". differentOddEven and differentFirst are written only when true, so they are always
        /// "1". The six header and footer strings follow as text elements, in the order oddHeader,
        /// oddFooter, evenHeader, evenFooter, firstHeader, firstFooter. They are written without
        /// the caller's prefix or namespace.
        /// </summary>
        public static void WritePageHeaderFooter(XmlWriter writer, string prefix, string localName, string ns, OOModels.PrintSettings headerFooter)
        {
            StartElement(writer, prefix, localName, ns);
            if (!headerFooter.ShowGridlines)
            {
                writer.WriteAttributeString("alignWithMargins", headerFooter.ShowGridlines ? "1" : "0");
            }
            if (headerFooter.ShowHeaders)
            {
                writer.WriteAttributeString("differentOddEven", headerFooter.ShowHeaders ? "1" : "0");
            }
            if (headerFooter.ShowFormulas)
            {
                writer.WriteAttributeString("differentFirst", headerFooter.ShowFormulas ? "1" : "0");
            }
            if (headerFooter.Header != null)
            {
                writer.WriteElementString("oddHeader", headerFooter.Header.ToString());
            }
            if (headerFooter.Footer != null)
            {
                writer.WriteElementString("oddFooter", headerFooter.Footer.ToString());
            }
            if (headerFooter.Prefix != null)
            {
                writer.WriteElementString("evenHeader", headerFooter.Prefix.ToString());
            }
            if (headerFooter.Suffix != null)
            {
                writer.WriteElementString("evenFooter", headerFooter.Suffix.ToString());
            }
            if (headerFooter.Label != null)
            {
                writer.WriteElementString("firstHeader", headerFooter.Label.ToString());
            }
            if (headerFooter.Caption != null)
            {
                writer.WriteElementString("firstFooter", headerFooter.Caption.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// All six margin attributes are always written with the invariant culture, so a fractional
        /// value like 0.75 keeps its period.
        /// </summary>
        public static void WritePageMargins(XmlWriter writer, string prefix, string localName, string ns, OOModels.Margins2 margins)
        {
            StartElement(writer, prefix, localName, ns);
            writer.WriteAttributeString("l", margins.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("r", margins.Bottom.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("t", margins.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("b", margins.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("header", margins.HeaderMargin.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("footer", margins.FooterMargin.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each attribute is written only when it differs from the value the code treats as the
        /// default: 1 for paperSize, firstPageNumber and copies, 600 for both dpi values, the enum
        /// default for orientation, and false for the three flags. Example: PageWidth 300 with
        /// everything else at its default yields only horizontalDpi="300".
        /// </summary>
        public static void WritePageSetup(XmlWriter writer, string prefix, string localName, string ns, OOModels.ViewSettings pageSetup)
        {
            StartElement(writer, prefix, localName, ns);
            if (pageSetup.Scale != 1)
            {
                writer.WriteAttributeString("paperSize", pageSetup.Scale.ToString());
            }
            if (pageSetup.Zoom != 1)
            {
                writer.WriteAttributeString("firstPageNumber", pageSetup.Zoom.ToString());
            }
            if (pageSetup.ViewMode != default)
            {
                writer.WriteAttributeString("orientation", pageSetup.ViewMode.ToString());
            }
            if (pageSetup.ShowGrid)
            {
                writer.WriteAttributeString("blackAndWhite", pageSetup.ShowGrid ? "1" : "0");
            }
            if (pageSetup.ShowRuler)
            {
                writer.WriteAttributeString("draft", pageSetup.ShowRuler ? "1" : "0");
            }
            if (pageSetup.ShowHeadings)
            {
                writer.WriteAttributeString("useFirstPageNumber", pageSetup.ShowHeadings ? "1" : "0");
            }
            if (pageSetup.PageWidth != 600)
            {
                writer.WriteAttributeString("horizontalDpi", pageSetup.PageWidth.ToString());
            }
            if (pageSetup.PageHeight != 600)
            {
                writer.WriteAttributeString("verticalDpi", pageSetup.PageHeight.ToString());
            }
            if (pageSetup.PrintScale != 1)
            {
                writer.WriteAttributeString("copies", pageSetup.PrintScale.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes headerFooter, pageMargins and pageSetup in that order, each only when set.
        /// </summary>
        public static void WritePrintLayout(XmlWriter writer, string prefix, string localName, string ns, OOModels.ExportOptions options)
        {
            StartElement(writer, prefix, localName, ns);
            if (options.Print != null)
            {
                WritePageHeaderFooter(writer, prefix, "headerFooter", ns, options.Print);
            }
            if (options.Margins != null)
            {
                WritePageMargins(writer, prefix, "pageMargins", ns, options.Margins);
            }
            if (options.View != null)
            {
                WritePageSetup(writer, prefix, "pageSetup", ns, options.View);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Ignores the prefix and ns arguments: the element is always cs-prefixed in the chart
        /// style namespace and declares the a prefix itself, so it can serve as a document root.
        /// The children follow in the order srgbClr colors, schemeClr colors, then variation
        /// elements. Each of the three lists may be null or empty.
        /// </summary>
        public static void WriteColorStyle(XmlWriter writer, string prefix, string localName, string ns, OOModels.RichText2 colorStyle)
        {
            writer.WriteStartElement("cs", localName, ChartStyleNamespace);
            // Writing an attribute named a in the xmlns prefix is how XmlWriter declares a
            // namespace prefix explicitly. Every DrawingML child below then reuses a without
            // another declaration.
            writer.WriteAttributeString("xmlns", "a", null, DrawingMLNamespace);
            // meth is taken from Language and id from Text, both as plain strings.
            writer.WriteAttributeString("meth", colorStyle.Language);
            writer.WriteAttributeString("id", colorStyle.Text);
            if (colorStyle.Effects != null && colorStyle.Effects.Count > 0)
            {
                for (int i = 0; i < colorStyle.Effects.Count; i++)
                {
                    DrawingXmlWriter2.WriteSrgbColor(writer, "a", "srgbClr", DrawingMLNamespace, colorStyle.Effects[i]);
                }
            }
            if (colorStyle.Runs != null && colorStyle.Runs.Count > 0)
            {
                for (int j = 0; j < colorStyle.Runs.Count; j++)
                {
                    DrawingXmlWriter2.WriteSchemeColor(writer, "a", "schemeClr", DrawingMLNamespace, colorStyle.Runs[j]);
                }
            }
            if (colorStyle.LineEnds != null && colorStyle.LineEnds.Count > 0)
            {
                for (int k = 0; k < colorStyle.LineEnds.Count; k++)
                {
                    WriteColorVariation(writer, "cs", "variation", ChartStyleNamespace, colorStyle.LineEnds[k]);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Also ignores prefix and ns, always writing a cx-prefixed element in the ChartEx
        /// namespace. The children are written in this order: chartData, chart, clrMapOvr, fmtOvrs,
        /// printSettings, spPr, extLst, each only when its source is set. Every child is given the
        /// cx prefix and the ChartEx namespace explicitly.
        /// </summary>
        public static void WriteChartExSpace(XmlWriter writer, string prefix, string localName, string ns, OOModels.ChartPartModel chartSpace)
        {
            writer.WriteStartElement("cx", localName, ChartExNamespace);
            // Declaring a and r here, before any child is written, puts both prefixes in scope for
            // the whole part, so descendants that use them need no declarations of their own.
            writer.WriteAttributeString("xmlns", "a", null, DrawingMLNamespace);
            writer.WriteAttributeString("xmlns", "r", null, RelationshipsNamespace);
            if (chartSpace.DataLabels != null)
            {
                WriteChartData(writer, "cx", "chartData", ChartExNamespace, chartSpace.DataLabels);
            }
            if (chartSpace.Background != null)
            {
                WriteChart(writer, "cx", "chart", ChartExNamespace, chartSpace.Background);
            }
            if (chartSpace.AxisSet != null)
            {
                DrawingXmlWriter2.WriteColorMapOverride(writer, "cx", "clrMapOvr", ChartExNamespace, chartSpace.AxisSet);
            }
            if (chartSpace.Stylesheet != null)
            {
                WriteFormatOverrides(writer, "cx", "fmtOvrs", ChartExNamespace, chartSpace.Stylesheet);
            }
            if (chartSpace.Theme != null)
            {
                DrawingXmlWriter2.WritePrintSettings(writer, "cx", "printSettings", ChartExNamespace, chartSpace.Theme);
            }
            if (chartSpace.Fill != null)
            {
                DrawingXmlWriter2.WriteShapeProperties(writer, "cx", "spPr", ChartExNamespace, chartSpace.Fill, null, false);
            }
            if (chartSpace.Transform != null)
            {
                DrawingXmlWriter2.WriteExtensionList(writer, "cx", "extLst", ChartExNamespace, chartSpace.Transform);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes lumMod from StartArrow and lumOff from EndArrow, both in the DrawingML namespace
        /// under prefix a. It is private and is called only by WriteColorStyle.
        /// </summary>
        private static void WriteColorVariation(XmlWriter writer, string prefix, string localName, string ns, OOModels.LineEnds variation)
        {
            StartElement(writer, prefix, localName, ns);
            if (variation.StartArrow != null)
            {
                DrawingXmlWriter2.WritePercentage(writer, "a", "lumMod", DrawingMLNamespace, variation.StartArrow);
            }
            if (variation.EndArrow != null)
            {
                DrawingXmlWriter2.WritePercentage(writer, "a", "lumOff", DrawingMLNamespace, variation.EndArrow);
            }
            writer.WriteEndElement();
        }
    }
}
