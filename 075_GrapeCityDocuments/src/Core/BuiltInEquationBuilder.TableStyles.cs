/*
 * Converts between Open XML WordprocessingML style and table property elements and the in-memory
 * Style, TableStyle, Table and format objects. The Apply and Read methods walk the child elements
 * of an incoming element, switch on each child's LocalName, and write the values into the model's
 * formats. The Build and Create methods go the other way: they create an Open XML container only
 * once some value needs writing, and return null when there is nothing to emit. Tracked-change
 * elements are not parsed; they are kept as deep clones inside an AdjustValueCollection and cloned
 * again on output. Conditional table formatting is read into ts.Conditionals, keyed by override
 * type, and written back for each override that HasConditional reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Int32Value = DocumentFormat.OpenXml.Int32Value;
using Style = GrapeCity.Documents.Word.Style;
using StringValue = DocumentFormat.OpenXml.StringValue;
using GrapeCity.Documents.Word;
using DocumentFormat.OpenXml;
using System.Globalization;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Maps the style's visibility onto the matching marker element. Any visibility value other
        /// than Hidden or SemiHidden adds nothing, so ss is left as it was.
        /// </summary>
        private void ApplyStyleVisibility(DocumentFormat.OpenXml.Wordprocessing.Style ss, Style s)
        {
            switch (s.Visibility)
            {
                case StyleVisibility.Hidden:
                    ss.StyleHidden = new DocumentFormat.OpenXml.Wordprocessing.StyleHidden();
                    break;
                case StyleVisibility.SemiHidden:
                    ss.SemiHidden = new DocumentFormat.OpenXml.Wordprocessing.SemiHidden();
                    break;
            }
        }

        /// <summary>
        /// Character styles carry no paragraph formatting, so their pPr is ignored.
        /// EnsureParagraphFormat is called before the loop so every child has a target format; each
        /// child is then imported independently with a null third argument.
        /// </summary>
        private void ApplyParagraphProperties(DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties ssp, Style s)
        {
            if (s.Type == StyleType.Character)
                return;
            var p = s.EnsureParagraphFormat();

            foreach (var e in ssp.Elements())
                ImportParagraphFormatElement(e, p, null);
        }

        /// <summary>
        /// Returns null when there is nothing to write, so callers can leave the style's pPr unset.
        /// Paragraph formatting is first converted to ordinary paragraph properties, then
        /// re-wrapped as the style variant.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties BuildStyleParagraphProperties(Style s)
        {
            if (s.Type == StyleType.Character || !s.HasParagraphFormatting)
                return null;
            var p = s.EnsureParagraphFormat();

            var pp = ToParagraphProperties(p);

            if (pp == null)
                return null;

            // Children are deep-cloned because an Open XML element may belong to only one parent.
            // Moving pp's own children into the new container would fail while they are still
            // attached to pp.
            return new DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties(pp.ChildElements.Select(e => e.CloneNode(true)));
        }

        /// <summary>
        /// Here s is the incoming rPr element and doc is the target style. If the style has no Font
        /// object, the whole element is skipped.
        /// </summary>
        private void ApplyRunProperties(DocumentFormat.OpenXml.Wordprocessing.StyleRunProperties s, Style doc)
        {
            var psx = doc.Font;

            if (psx == null)
                return;

            var ps = psx;

            foreach (var e in s.Elements())
            {
                // A revision (rPrChange) element is stored as a deep clone rather than parsed, so
                // it can be written back unchanged by BuildStyleRunProperties. Every other child
                // is applied to the font one at a time.
                if (e.LocalName == "rPrChange")
                    ps.RunPropertiesChange = new AdjustValueCollection(e.CloneNode(true));
                else
                    ApplyRunPropertyToFont(e, ps, null);
            }
        }

        private DocumentFormat.OpenXml.Wordprocessing.StyleRunProperties BuildStyleRunProperties(Style s)
        {
            // Font formatting is only read when the style reports it, which avoids exporting
            // values the style does not carry.
            var ps = s.HasFontFormatting ? s.Font : null;

            if (ps == null)
                return null;

            var p = BuildFontRunProperties(ps);

            if (ps.RunPropertiesChange != null)
            {
                // BuildFontRunProperties may return null when no font value is set. A pending
                // revision still needs a container, so an empty RunProperties is created to hold
                // it.
                p = p ?? new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
                // The stored change is cloned before being attached, so the model keeps its own
                // copy and the same element can be exported again.
                p.RunPropertiesChange = (DocumentFormat.OpenXml.Wordprocessing.RunPropertiesChange)ps.RunPropertiesChange.Clone().Element;
            }

            if (p == null)
                return null;

            // As with paragraph properties, the children are deep-cloned into the style-specific
            // rPr container.
            return new DocumentFormat.OpenXml.Wordprocessing.StyleRunProperties(p.ChildElements.Select(e => e.CloneNode(true)));
        }

        /// <summary>
        /// Band sizes are stored on the TableStyle itself. Every other child of tblPr is passed to
        /// the shared table-element reader, which fills ts.TableFormat.
        /// </summary>
        private void ApplyTableStyleProperties(DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties s, TableStyle ts)
        {
            foreach (var e in s.Elements())
            {
                var n = e.LocalName;
                switch (n)
                {
                    case "tblStyleRowBandSize":
                        var br1 = e as DocumentFormat.OpenXml.Wordprocessing.TableStyleRowBandSize;
                        if (br1 == null)
                            break;
                        var val1 = br1.Val;
                        if (val1 == null)
                            break;
                        // The value is read as a signed integer and cast to uint. A band element
                        // with no Val leaves RowStripe unchanged; the column case below works the
                        // same way.
                        ts.RowStripe = (uint)val1.Value;
                        break;
                    case "tblStyleColBandSize":
                        var br2 = e as DocumentFormat.OpenXml.Wordprocessing.TableStyleColumnBandSize;
                        if (br2 == null)
                            break;
                        var val2 = br2.Val;
                        if (val2 == null)
                            break;
                        ts.ColumnStripe = (uint)val2.Value;
                        break;
                    default:
                        ReadTableElement(e, ts.TableFormat);
                        break;
                }
            }
        }

        /// <summary>
        /// Each block below repeats the same pattern: create p on first use, then add one element.
        /// The result is null only when none of the conditions holds.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties BuildTableStyleProperties(TableStyle ts)
        {
            DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties p = null;

            if (ts.HasTableFormat)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                p = pp;

                // The model's unsigned stripe value is cast back to int for the Int32Value
                // attribute.
                p.TableStyleRowBandSize = new DocumentFormat.OpenXml.Wordprocessing.TableStyleRowBandSize() { Val = (Int32Value)(int)ts.DirectRowStripe };
            }

            if (ts.HasDirectColumnStripe)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                p = pp;
                p.TableStyleColumnBandSize = new DocumentFormat.OpenXml.Wordprocessing.TableStyleColumnBandSize() { Val = (Int32Value)(int)ts.DirectColumnStripe };
            }

            // The cast to TableStyleBase selects the base type's HasTableFormat member. Within
            // this block the children are appended in a fixed order: justification, spacing,
            // indent, borders, then padding.
            if (((TableStyleBase)ts).HasTableFormat)
            {
                var tf = ts.TableFormat;
                if (tf.HasDirectAlignment)
                {
                    var pp = p;
                    if (p == null)
                        pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                    p = pp;
                    p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TableJustification() { Val = (DocumentFormat.OpenXml.Wordprocessing.TableRowAlignmentValues)tf.DirectAlignment });
                }

                if (tf.HasDirectSpacing)
                {
                    var pp = p;
                    if (p == null)
                        pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                    p = pp;
                    // The spacing is converted to twips and then halved before being written as
                    // dxa text. For example, if PointsToTwips returns 240, the attribute value is
                    // "120".
                    p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TableCellSpacing()
                    {
                        Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa,
                        Width = (PointsToTwips(tf.DirectSpacing) / 2).ToString(CultureInfo.InvariantCulture),
                    });
                }

                // Unlike the spacing above, the indent width is written straight from
                // PointsToTwips without halving.
                if (tf.HasDirectIndent)
                {
                    var pp = p;
                    if (p == null)
                        pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                    p = pp;
                    p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TableIndentation()
                    {
                        Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa,
                        Width = PointsToTwips(tf.DirectIndent),
                    });
                }

                if (tf.HasDirectBorders)
                {
                    var pp = p;
                    if (p == null)
                        pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                    p = pp;
                    p.AppendChild(WriteBorderCollection<DocumentFormat.OpenXml.Wordprocessing.TableBorders>(ts.Borders));
                }

                if (tf.HasDirectPadding)
                {
                    var pp = p;
                    if (p == null)
                        pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();
                    p = pp;
                    p.AppendChild(CreateCellMargins<DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault>(tf.Padding));
                }
            }


            return p;
        }

        /// <summary>
        /// Builds tcPr for a style from a CellFormat. As with the table properties, p is created
        /// lazily and null is returned when no block applies.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties BuildTableCellProperties(CellFormat c)
        {
            DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties p = null;

            if (c.HasTableMerge)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties();
                p = pp;

                p.AppendChild(ConvertShading(c.Shading));
            }

            if (c.HasDirectWordWrap)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties();
                p = pp;

                // NoWrap is added whenever word wrap is set directly. A true DirectWordWrap turns
                // it off explicitly, while a false value leaves the bare element, which means
                // no-wrap.
                var nw = p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.NoWrap());

                if (c.DirectWordWrap)
                {
                    nw.Val = DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues.Off;
                }
            }

            if (c.HasTablePadding)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties();
                p = pp;

                p.AppendChild(CreateCellMargins<DocumentFormat.OpenXml.Wordprocessing.TableCellMargin>(c.Padding));
            }

            if (c.HasDirectVerticalAlignment)
            {
                var pp = p;
                if (p == null)
                    pp = new DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties();
                p = pp;

                p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment() { Val = (DocumentFormat.OpenXml.Wordprocessing.TableVerticalAlignmentValues)c.DirectVerticalAlignment });
            }

            return p;
        }

        /// <summary>
        /// A null element, or one without a type attribute, is skipped, because the type selects
        /// which conditional entry receives the formatting.
        /// </summary>
        private void ApplyConditionalStyleProperties(DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties tsp, TableStyle ts)
        {
            if (tsp == null)
                return;

            if (tsp.Type == null)
                return;
            // The Open XML override value is cast straight to the model's TableStyleOverride, so
            // the two enums must share numeric values for the right conditional to be selected.
            var cls = ts.Conditionals[(TableStyleOverride)tsp.Type.Value];

            foreach (var e in tsp.Elements())
                ApplyConditionalStyleElement(e, cls);
        }

        /// <summary>
        /// Sends each child of a tblStylePr to the reader for its kind, each filling the matching
        /// format on the conditional style. Any other LocalName is ignored. Each as-cast yields
        /// null if the element is not of the expected type.
        /// </summary>
        private void ApplyConditionalStyleElement(DocumentFormat.OpenXml.OpenXmlElement e, ConditionalStyle cls)
        {
            var n = e.LocalName;
            switch (n)
            {
                case "pPr":
                    ImportParagraphFormatChildren(e as DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties, cls.ParagraphFormat);
                    break;
                case "rPr":
                    ReadChildElements(e as DocumentFormat.OpenXml.Wordprocessing.RunPropertiesBaseStyle, cls.Font);
                    break;
                case "tblPr":
                    ReadTableElements(e as DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties, cls.TableFormat);
                    break;
                case "trPr":
                    ApplyRowElements(e as DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties, ((TableStyleBase)cls).RowFormatStore);
                    break;
                case "tcPr":
                    ApplyCellElements(e as DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableCellProperties, cls.CellFormat);
                    break;
            }

        }

        /// <summary>
        /// Produces one tblStylePr for each override type that has conditional formatting. The
        /// output follows the order of Enum.GetValues, not the order the elements were read in. The
        /// result is an empty array when there are none.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties[] BuildConditionalTableStyles(TableStyle ts)
        {
            var d = new List<DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties>();

            foreach (TableStyleOverride e in Enum.GetValues(typeof(TableStyleOverride)))
            {
                if (!ts.HasConditional(e))
                    continue;
                d.Add(BuildConditionalStyleProperties(ts.Conditionals[e], e));
            }


            return d.ToArray();

        }

        private DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties BuildConditionalStyleProperties(ConditionalStyle cls, TableStyleOverride v)
        {
            var tp = new DocumentFormat.OpenXml.Wordprocessing.TableStyleProperties();

            // The reverse of the cast in ApplyConditionalStyleProperties, relying on the same
            // matching enum values.
            tp.Type = (DocumentFormat.OpenXml.Wordprocessing.TableStyleOverrideValues)v;
            var r = tp;

            if (cls.HasParagraphFormatting) //has paragraph format
            {
                r.StyleParagraphProperties = CreateStyleParagraphProperties(cls.ParagraphFormat);
            }
            if (cls.HasFontFormatting) //has font
            {
                r.RunPropertiesBaseStyle = CreateFontRunStyle(cls.Font);
            }
            if (cls.HasTableFormat) //hasTableFormat
            {
                r.TableStyleConditionalFormattingTableProperties = new DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties();
            }
            if (cls.HasRowFormat) // has row format
            {
                r.TableStyleConditionalFormattingTableRowProperties = BuildRowProperties<DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties>(((TableStyleBase)cls).RowFormatStore);
            }
            // Cell properties are also written when the table format carries direct shading or
            // padding. In that case BuildCellProperties receives the conditional's CellFormat even
            // though HasCellFormat may be false.
            if (cls.HasCellFormat || (cls.HasTableFormat && (cls.TableFormat.HasDirectShading || cls.TableFormat.HasDirectPadding)))
            {
                r.TableStyleConditionalFormattingTableCellProperties = BuildCellProperties<DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableCellProperties>(cls.CellFormat);
            }

            return r;
        }

        /// <summary>
        /// Same conversion as BuildStyleParagraphProperties, but for a ParagraphFormat given
        /// directly and without the style-type check. A null conversion result gives null.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties CreateStyleParagraphProperties(ParagraphFormat p)
        {
            var pp = ToParagraphProperties(p);

            if (pp == null)
                return null;

            return new
                DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties(
                pp.ChildElements.Select(e => e.CloneNode(true)));
        }

        /// <summary>
        /// Appends column widths to the existing tf.TableGrid without clearing it first. A gridCol
        /// whose width is missing or does not parse as an invariant-culture float is skipped, so
        /// the list can end up with fewer entries than the grid has columns.
        /// </summary>
        private void ReadTableGrid(DocumentFormat.OpenXml.Wordprocessing.TableGrid t, TableFormat tf)
        {
            if (t == null)
                return;

            var d = tf.TableGrid;

            foreach (DocumentFormat.OpenXml.OpenXmlElement f in t)
            {
                switch (f.LocalName)
                {
                    case "gridCol":
                        var u = f as DocumentFormat.OpenXml.Wordprocessing.GridColumn;
                        float w;
                        if ((u == null) || (u.Width == null) || !(float.TryParse(u.Width.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out w)))
                            break;
                        // Widths arrive in twips and are stored in points.
                        d.Add(TwipsToPoints(w));
                        break;
                    case "tblGridChange":
                        // The grid-change element is kept as a deep clone so BuildTableGrid can
                        // emit it again unchanged.
                        tf.DirectAllowAutoFit = new AdjustValueCollection(f.CloneNode(true));
                        break;
                }
            }
        }

        /// <summary>
        /// Always returns a TableGrid object, possibly with no children. Column widths are
        /// converted to twips and written as invariant-culture strings.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.TableGrid BuildTableGrid(Table t)
        {
            var p = new DocumentFormat.OpenXml.Wordprocessing.TableGrid();

            TableFormat tf = null;
            if (t.HasFormatting)
                tf = t.Format;

            var d = t.Format.DirectAlignment;
            if (d != null)
            {
                foreach (var e in d)
                    p.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.GridColumn() { Width = PointsToTwips(e).ToString(CultureInfo.InvariantCulture) });

                // The stored grid-change element is only re-emitted after the columns, and only
                // when the table has formatting.
                if (tf != null && tf.DirectAllowAutoFit != null)
                    p.AppendChild(tf.DirectAllowAutoFit.Clone().Element as DocumentFormat.OpenXml.Wordprocessing.TableGridChange);
            }

            return p;
        }

        /// <summary>
        /// A null tblPr leaves the table untouched. Otherwise each child is applied in document
        /// order, so a repeated element overwrites the earlier value.
        /// </summary>
        private void ApplyTableProperties(DocumentFormat.OpenXml.Wordprocessing.TableProperties tcp, Table t)
        {
            if (tcp == null)
                return;

            var tp = t.Format;

            foreach (var pce in tcp.Elements())
                ApplyTableProperty(pce, tp, t);
        }

        private void ApplyTableProperty(DocumentFormat.OpenXml.OpenXmlElement pce, TableFormat tp, Table t)
        {
            var n = pce.LocalName;
            switch (n)
            {
                case "tblStyle":
                    var ts = pce as DocumentFormat.OpenXml.Wordprocessing.TableStyle;
                    if (ts == null)
                        break;
                    var a = ts.Val;
                    if (a == null)
                        break;
                    // Only the style name is stored; the style is not resolved here.
                    t.StyleName = a.Value;
                    break;
                case "tblpPr":
                    // Any tblpPr marks the table as floating, even if the element cannot be cast
                    // and no position values are read.
                    tp.WrapAroundText = true;
                    ReadTablePosition(pce as DocumentFormat.OpenXml.Wordprocessing.TablePositionProperties, tp.Position);
                    break;
                case "tblOverlap":
                    var lop = pce as DocumentFormat.OpenXml.Wordprocessing.TableOverlap;
                    if (lop == null)
                        break;
                    var s5 = lop.Val;
                    // Overlap is allowed only when Val is exactly Overlap. A missing Val, or any
                    // other value, gives false.
                    tp.Position.AllowOverlap = ((s5 != null) && (s5.Value == DocumentFormat.OpenXml.Wordprocessing.TableOverlapValues.Overlap));
                    break;
                case "bidiVisual":
                    var lbd = pce as DocumentFormat.OpenXml.Wordprocessing.BiDiVisual;
                    if (lbd == null)
                        break;
                    var s8 = lbd.Val;
                    // A bidiVisual element with no Val counts as on, in line with the on/off
                    // convention of WordprocessingML.
                    tp.Bidi = (s8 != null) ? OnOffConverter.ParseOnOff(s8) : true;
                    break;
                case "tblCaption":
                    var ltc = pce as DocumentFormat.OpenXml.Wordprocessing.TableCaption;
                    if (ltc == null)
                        break;
                    tp.Title = ltc.Val;
                    break;
                case "tblDescription":
                    var ltd = pce as DocumentFormat.OpenXml.Wordprocessing.TableDescription;
                    if (ltd == null)
                        break;
                    tp.Description = ltd.Val;
                    break;
                case "tblPrChange":
                    // The tblPrChange revision is kept as a deep clone in an
                    // AdjustValueCollection; BuildTableProperties writes it back from the same
                    // property.
                    tp.DirectIndent = new AdjustValueCollection(pce.CloneNode(true));
                    break;
                default:
                    // Elements not handled above, such as widths, borders or shading, go to the
                    // shared table reader.
                    ReadTableElement(pce, tp);
                    break;
            }


        }

        /// <summary>
        /// The table style reference is written even when the table has no formatting. The method
        /// returns null when no child ends up in tblPr at all.
        /// </summary>
        private DocumentFormat.OpenXml.Wordprocessing.TableProperties BuildTableProperties(Table t)
        {
            DocumentFormat.OpenXml.Wordprocessing.TableProperties p = new DocumentFormat.OpenXml.Wordprocessing.TableProperties();

            if (t.StyleName != null)
                p.TableStyle = new DocumentFormat.OpenXml.Wordprocessing.TableStyle() { Val = t.StyleName };

            var tp = t.HasFormatting ? t.Format : null;

            if (tp != null)
            {
                if (tp.HasDirectPosition)
                {
                    p.TablePositionProperties = CreateTablePositionProperties(tp.Position);
                    // The overlap setting is only emitted together with a direct position.
                    if (tp.Position.HasDirectAllowOverlap)
                        p.TableOverlap = new DocumentFormat.OpenXml.Wordprocessing.TableOverlap() { Val = tp.Position.DirectAllowOverlap ? DocumentFormat.OpenXml.Wordprocessing.TableOverlapValues.Overlap : DocumentFormat.OpenXml.Wordprocessing.TableOverlapValues.Never };
                }
                if (tp.HasDirectBidi)
                    p.BiDiVisual = new DocumentFormat.OpenXml.Wordprocessing.BiDiVisual() { Val = tp.DirectBidi ? DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues.On : DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues.Off };

                // The generic helper adds the remaining shared table properties to p. It runs
                // after position and bidi, and before caption, description and the revision
                // element.
                ApplyTableProperties<DocumentFormat.OpenXml.Wordprocessing.TableProperties>(p, tp);

                // Empty titles and descriptions are treated as absent and produce no element.
                if (!string.IsNullOrEmpty(tp.DirectTitle))
                    p.TableCaption = new DocumentFormat.OpenXml.Wordprocessing.TableCaption() { Val = tp.DirectTitle };


                if (!string.IsNullOrEmpty(tp.DirectDescription))
                    p.TableDescription = new DocumentFormat.OpenXml.Wordprocessing.TableDescription() { Val = tp.DirectDescription };


                if (tp.DirectIndent != null)
                    p.TablePropertiesChange = (DocumentFormat.OpenXml.Wordprocessing.TablePropertiesChange)tp.DirectIndent.Clone().Element;

            }

            if (p.HasChildren == false)
                return null;
            return p;
        }
    }
}
