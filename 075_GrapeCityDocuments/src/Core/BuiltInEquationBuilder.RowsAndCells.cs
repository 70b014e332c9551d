/*
 * Converts table, row and cell formatting between Open XML wordprocessing property elements and
 * the library's format objects, in both directions. On the read side, ApplyRowElements and
 * ApplyCellElements walk the child elements of a properties element and dispatch each by local
 * name to ApplyRowElement or ApplyCellElement, which set members of a RowFormat or CellFormat;
 * names with no matching case are skipped. On the write side, ApplyTableProperties,
 * BuildRowProperties and BuildRowHeight emit one element per value that is set directly or held as
 * a stored element. Elements not mapped to typed values are kept as deep clones in
 * AdjustValueCollection on read and cast back to their element type on write. Cell spacing is
 * halved when written and doubled when read, so a value survives a round trip.
 */
namespace GrapeCity.Documents.Core
{
    using System.Globalization;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Office2010.Word;
    using DocumentFormat.OpenXml.Wordprocessing;

    using GrapeCity.Documents.Word;

    using W = DocumentFormat.OpenXml.Wordprocessing;

    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Appends a child to p for each table setting whose HasDirect flag is set, so inherited
        /// values are not written. Children appear in the order of these checks. Spacing is
        /// converted to twips and halved: if PointsToTwips gives 200, Width is "100". A false
        /// DirectAllowAutoFit selects the fixed layout; a true one selects autofit.
        /// </summary>
        private void ApplyTableProperties<T>(T p, TableFormatBase f)
            where T : OpenXmlCompositeElement
        {
            if (f.HasDirectPreferredWidth) { p.AppendChild(CreateWidthElement<W.TableWidth>(f.PreferredWidth)); }
            if (f.HasDirectAlignment) { p.AppendChild(new W.TableJustification { Val = (TableRowAlignmentValues)f.DirectAlignment }); }
            if (f.HasDirectSpacing) { p.AppendChild(new W.TableCellSpacing() { Type = TableWidthUnitValues.Dxa, Width = (PointsToTwips(f.DirectSpacing) / 2).ToString(CultureInfo.InvariantCulture) }); }
            if (f.HasDirectIndent) { p.AppendChild(new W.TableIndentation() { Type = TableWidthUnitValues.Dxa, Width = PointsToTwips(f.DirectIndent) }); }
            if (f.HasDirectBorders) { p.AppendChild(WriteBorderCollection<W.TableBorders>(f.Borders)); }
            if (f.HasDirectShading) { p.AppendChild(ConvertShading(f.Shading)); }
            if (f.HasDirectAllowAutoFit) { p.AppendChild(new W.TableLayout { Type = !f.DirectAllowAutoFit ? TableLayoutValues.Fixed : TableLayoutValues.Autofit }); }
            if (f.HasDirectPadding) { p.AppendChild(CreateCellMargins<W.TableCellMarginDefault>(f.Padding)); }
            if (f.HasDirectStyleOptions) { p.AppendChild(CreateTableLook(f.DirectStyleOptions)); }
        }

        /// <summary>
        /// A null element leaves f unchanged. Each direct child is handled on its own, so a later
        /// child with the same name overwrites the value set by an earlier one.
        /// </summary>
        private void ApplyRowElements(OpenXmlCompositeElement e, RowFormat f)
        {
            if (e == null)
            {
                return;
            }

            foreach (OpenXmlElement item in e.Elements())
            {
                ApplyRowElement(item, f);
            }
        }

        /// <summary>
        /// Cases that reach break, such as a missing Val or a failed type test, leave f unchanged,
        /// just as an unknown name does. Cases that store an AdjustValueCollection keep a deep
        /// clone, so the stored value does not depend on the source tree.
        /// </summary>
        private void ApplyRowElement(OpenXmlElement item, RowFormat f)
        {
            string elementName = item.LocalName;
            switch (elementName)
            {
                case "cnfStyle":
                    f.ExceptionFlags = ReadConditionalFormatStyle(item as ConditionalFormatStyle);
                    return;
                case "divId":
                    f.BorderExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "gridBefore":
                    f.GridBefore = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "gridAfter":
                    f.GridAfter = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "wBefore":
                    f.WidthBeforeTableRow = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "wAfter":
                    f.WidthAfterTableRow = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "trHeight":
                    ReadRowHeight(item as TableRowHeight, f);
                    return;
                case "hidden":
                    f.Hidden = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "cantSplit":
                    // With no element or no Val the row counts as cannot-split. A present Val
                    // counts only if its text, in any case, is "on", "true" or "1": w:val="off"
                    // gives b false and therefore AllowBreakAcrossPages true.
                    bool b = true;
                    CantSplit cantSplit = item as W.CantSplit;
                    if (cantSplit != null)
                    {
                        var val = cantSplit.Val;
                        if (val != null)
                        {
                            b = false;
                            switch (val.InnerText.ToLowerInvariant())
                            {
                                case "on":
                                case "true":
                                case "1":
                                    b = true;
                                    break;
                            }
                        }
                    }

                    f.AllowBreakAcrossPages = !b;
                    return;

                case "tblHeader":
                    if (!(item is W.TableHeader te))
                    {
                        break;
                    }

                    var tev = te.Val;
                    // A tblHeader without Val means on, so the row is marked as a heading row.
                    f.HeadingFormat = tev == null || OnOffConverter.ParseOnOff(tev);
                    return;

                case "tblCellSpacing":
                    var sp = ReadCellSpacing(item as W.TableCellSpacing);
                    if (!sp.HasValue)
                    {
                        break;
                    }

                    // The stored spacing is twice the value read, the inverse of the halving done
                    // when spacing is written.
                    f.Spacing = sp.Value * 2;
                    return;

                case "jc":
                    if (!(item is W.TableJustification tj))
                    {
                        break;
                    }

                    var tjv = tj.Val;
                    if (tjv == null)
                    {
                        break;
                    }

                    // The cast goes by numeric enum value, so the members of both alignment enums
                    // must line up.
                    f.Alignment = (GrapeCity.Documents.Word.TableAlignment)(tjv.Value);
                    return;

                case "ins":
                    f.CellExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "del":
                    f.ShadingExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "trPrChange":
                    f.RowExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "conflictIns":
                    f.CharacterExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "conflictDel":
                    f.ParagraphExceptions = new AdjustValueCollection(item.CloneNode(true));
                    return;
            }
        }

        /// <summary>
        /// T is created only when the first value needs writing, so the method returns null
        /// (default of a reference type) when nothing is set, and callers must handle that. A zero
        /// ExceptionFlags writes no conditional style. Each stored element is cast back to the type
        /// it is written as, and the cast throws InvalidCastException if the collection holds
        /// another element type.
        /// </summary>
        private T BuildRowProperties<T>(RowFormat f)
            where T : OpenXmlCompositeElement, new()
        {
            T p = default;
            if (f.ExceptionFlags != 0)
            {
                (p = p ?? new T()).AppendChild(CreateConditionalFormatStyle(f.ExceptionFlags));
            }

            if (f.BorderExceptions != null)
            {
                (p = p ?? new T()).AppendChild((DivId)f.BorderExceptions.Clone().Element);
            }

            if (f.GridBefore != null)
            {
                (p = p ?? new T()).AppendChild((GridBefore)f.GridBefore.Clone().Element);
            }

            if (f.GridAfter != null)
            {
                (p = p ?? new T()).AppendChild((GridAfter)f.GridAfter.Clone().Element);
            }

            TableRowHeight trh = BuildRowHeight(f);
            if (trh != null)
            {
                (p = p ?? new T()).AppendChild(trh);
            }

            if (f.Hidden != null)
            {
                (p = p ?? new T()).AppendChild((W.Hidden)f.Hidden.Clone().Element);
            }

            // This inverts the meaning: allowing breaks writes cantSplit with val off, while
            // forbidding them writes a bare cantSplit, which the reader treats as on. Reading back
            // val off gives AllowBreakAcrossPages true, so the value round-trips.
            if (f.HasDirectAllowBreakAcrossPages)
            {
                CantSplit cantSplit = new W.CantSplit();
                if (f.DirectAllowBreakAcrossPages)
                {
                    cantSplit.Val = OnOffOnlyValues.Off;
                }

                (p = p ?? new T()).AppendChild(cantSplit);
            }

            // A true heading flag is written as a bare tblHeader, which the reader treats as on;
            // only false needs an explicit val.
            if (f.HasDirectHeadingFormat)
            {
                W.TableHeader header = new W.TableHeader();
                if (!f.DirectHeadingFormat)
                {
                    header.Val = OnOffOnlyValues.Off;
                }

                (p = p ?? new T()).AppendChild(header);
            }

            // Row-level spacing and alignment come from the row's own TableFormat, and only when
            // that format is set directly and holds the value. Spacing is halved the same way as
            // at table level.
            if (f.HasDirectTableFormat && f.TableFormat.HasDirectSpacing)
            {
                (p = p ?? new T()).AppendChild(new W.TableCellSpacing() { Type = TableWidthUnitValues.Dxa, Width = (PointsToTwips(f.TableFormat.DirectSpacing) / 2).ToString(CultureInfo.InvariantCulture) });
            }

            if (f.HasDirectTableFormat && f.TableFormat.HasDirectAlignment)
            {
                (p = p ?? new T()).AppendChild(new W.TableJustification { Val = (TableRowAlignmentValues)f.TableFormat.DirectAlignment });
            }

            if (f.CellExceptions != null)
            {
                (p = p ?? new T()).AppendChild((W.Inserted)f.CellExceptions.Clone().Element);
            }

            if (f.ShadingExceptions != null)
            {
                (p = p ?? new T()).AppendChild((W.Deleted)f.ShadingExceptions.Clone().Element);
            }

            if (f.RowExceptions != null)
            {
                (p = p ?? new T()).AppendChild((TableRowPropertiesChange)f.RowExceptions.Clone().Element);
            }

            if (f.CharacterExceptions != null)
            {
                (p = p ?? new T()).AppendChild((ConflictInsertion)f.CharacterExceptions.Clone().Element);
            }

            if (f.ParagraphExceptions != null)
            {
                (p = p ?? new T()).AppendChild((ConflictDeletion)f.ParagraphExceptions.Clone().Element);
            }

            return p;
        }

        /// <summary>
        /// A null element leaves f unchanged. Height converts from twips to points, and each
        /// attribute is read only when present, so a missing rule keeps the earlier rule.
        /// </summary>
        private void ReadRowHeight(TableRowHeight trh, RowFormat f)
        {
            if (trh == null)
            {
                return;
            }

            if (trh.Val != null)
            {
                f.Height = TwipsToPoints(trh.Val.Value);
            }

            if (trh.HeightType != null)
            {
                // Cast by numeric value, so the two height rule enums must share member order.
                f.HeightRule = (GrapeCity.Documents.Word.HeightRule)(trh.HeightType.Value);
            }
        }

        /// <summary>
        /// Returns null when neither height nor rule is set directly, which tells
        /// BuildRowProperties to skip the element. Either attribute can be written alone.
        /// </summary>
        private TableRowHeight BuildRowHeight(RowFormat f)
        {
            TableRowHeight trh = null;
            if (f.HasDirectHeight)
            {
                (trh = trh ?? new TableRowHeight()).Val = (uint)PointsToTwips(f.DirectHeight);
            }

            if (f.HasDirectHeightRule)
            {
                (trh = trh ?? new TableRowHeight()).HeightType = (DocumentFormat.OpenXml.Wordprocessing.HeightRuleValues)(f.DirectHeightRule);
            }

            return trh;
        }

        /// <summary>
        /// Same walk as ApplyRowElements: null is ignored, and later children overwrite values set
        /// by earlier ones.
        /// </summary>
        private void ApplyCellElements(OpenXmlCompositeElement e, CellFormat f)
        {
            if (e == null)
            {
                return;
            }

            foreach (OpenXmlElement item in e.Elements())
            {
                ApplyCellElement(item, f);
            }
        }

        private void ApplyCellElement(OpenXmlElement item, CellFormat f)
        {
            string elementName = item.LocalName;
            switch (elementName)
            {
                case "cnfStyle":
                    f.FormatFlags = ReadConditionalFormatStyle(item as ConditionalFormatStyle);
                    return;
                case "tcW":
                    // Fills the existing PreferredWidth object of f in place rather than replacing
                    // it; borders, shading and padding below work the same way.
                    ReadPreferredWidth(item as TableCellWidth, f.PreferredWidth);
                    return;
                case "gridSpan":
                    if (!(item is GridSpan gs))
                    {
                        break;
                    }

                    var gsv = gs.Val;
                    if (gsv == null)
                    {
                        break;
                    }

                    f.GridSpan = (uint)gsv.Value;
                    return;
                case "hMerge":
                    if (!(item is W.HorizontalMerge hm))
                    {
                        break;
                    }

                    var hmv = hm.Val;
                    // A merge element without Val sets CellMerge.None; a present value is cast by
                    // numeric enum value.
                    f.HorizontalMerge = hmv != null ? (GrapeCity.Documents.Word.CellMerge)hmv.Value : GrapeCity.Documents.Word.CellMerge.None;
                    return;

                case "vMerge":
                    if (!(item is W.VerticalMerge vm))
                    {
                        break;
                    }

                    var vmv = vm.Val;
                    f.VerticalMerge = vmv != null ? (GrapeCity.Documents.Word.CellMerge)vmv.Value : GrapeCity.Documents.Word.CellMerge.None;
                    return;

                case "tcBorders":
                    ReadBorderCollection(item as W.TableCellBorders, f.Borders);
                    return;
                case "shd":
                    ReadShading(item as W.Shading, f.Shading);
                    return;
                case "noWrap":
                    if (!(item is W.NoWrap nw))
                    {
                        break;
                    }

                    var nwv = nw.Val;
                    // Absent Val or a value that parses as on disables wrapping; only an explicit
                    // off gives WordWrap true.
                    f.WordWrap = nwv == null || OnOffConverter.ParseOnOff(nwv) ? false : true;
                    return;
                case "tcMar":
                    ApplyCellMarginElements(item as TableCellMargin, f.Padding, false);
                    return;
                case "textDirection":
                    // A null result from ToTextFlowRotation leaves the text direction unchanged.
                    var td = ToTextFlowRotation(item as W.TextDirection);
                    if (!td.HasValue)
                    {
                        break;
                    }

                    f.TextFlowDirection = (TextFlowDirection)td.Value;
                    return;
                case "tcFitText":
                    if (!(item is W.TableCellFitText tcft))
                    {
                        break;
                    }

                    var tcftv = tcft.Val;
                    // Without Val, fit-text counts as on.
                    f.FitText = tcftv != null ? OnOffConverter.ParseOnOff(tcftv) : true;
                    return;
                case "vAlign":
                    if (!(item is W.TableCellVerticalAlignment tcva))
                    {
                        break;
                    }

                    var tcvav = tcva.Val;
                    // A vAlign without Val leaves the alignment unchanged instead of falling back
                    // to a default.
                    if (tcvav == null)
                    {
                        break;
                    }

                    f.VerticalAlignment = (GrapeCity.Documents.Word.CellVerticalAlignment)(tcvav.Value);
                    return;
                case "hideMark":
                    // The remaining elements are stored as deep clones without interpretation.
                    f.HideMark = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "cellIns":
                    f.LeftMarkState = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "cellDel":
                    f.RightMarkState = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "cellMerge":
                    f.TopMarkState = new AdjustValueCollection(item.CloneNode(true));
                    return;
                case "tcPrChange":
                    f.BottomMarkState = new AdjustValueCollection(item.CloneNode(true));
                    return;
            }
        }
    }
}
