/*
 * Reads and writes the Matrix report item of an RDL report definition as XML. On the read side,
 * ReadItemContent2 walks the Matrix element's children through ReadAttributesAndChildren. Its
 * callback returns true for each child it consumes, and it hands the nested parts to the private
 * helpers: column and row groupings, dynamic and static headers, the corner and subtotals. Each
 * part that holds report items is checked to hold at most one, a subtotal may only hold a TextBox,
 * and the single item has its geometry reset. On the write side, WriteItemContent2 emits the
 * children in a fixed order, mostly skipping defaults and empty collections, through writer
 * helpers that mirror the read helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Serializer for Matrix report items on top of ReportItemSerializer&lt;Matrix&gt;; the read
    /// and write overrides below are its only matrix-specific entry points.
    /// </summary>
    internal sealed class MatrixSerializer : ReportItemSerializer<Matrix>
    {
        /// <summary>
        /// Passes the shared serialization context and the element name "Matrix" to the base
        /// serializer.
        /// </summary>
        public MatrixSerializer(SerializationContext manager)
            : base(manager, "Matrix")
        {
        }

        /// <summary>
        /// Fills an existing Matrix from the reader. Collections are appended to with AddRange, not
        /// replaced, so anything already in the instance's collections stays in front of what is
        /// read.
        /// </summary>
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Matrix instance)
        {
            // The first callback handles child elements and returns false for names it does not
            // know. The second callback reads the Name attribute of the Matrix element.
            ReadAttributesAndChildren(reader,
                instance,
                (matrix, item, rdlReader) =>
                {
                    // Elements common to all report items are offered to ReadItemAttribute first;
                    // only when it declines are the matrix-specific names below tried.
                    if (ReadItemAttribute(item, matrix, rdlReader))
                    {
                        return true;
                    }

                    switch (item.LocalName)
                    {
                        case "Action":
                            // Action is read through the registered surrogate for the Action type
                            // rather than parsed inline.
                            matrix.Action = rdlReader.ReadSurrogate<Action>(item);
                            return true;

                        case "CellDataElementName":
                            matrix.CellDataElementName = item.ReadString();
                            return true;

                        case "CellDataElementOutput":
                            // The property's current value is passed to ReadEnum along with the
                            // element. The same pattern is used for the other enums in this file.
                            matrix.CellDataElementOutput = item.ReadEnum<DataElementOutput>(matrix.CellDataElementOutput, false);
                            return true;

                        case "ColumnGroupings":
                            // Appends rather than assigns, so two ColumnGroupings elements would
                            // add both sets of groupings to the same collection.
                            matrix.ColumnGroupings.AddRange(ReadColumnGroupings(item));
                            return true;

                        case "Corner":
                            matrix.Corner = ReadCorner(item);
                            return true;

                        case "DataSetName":
                            matrix.DataSetName = item.ReadString();
                            return true;

                        case "Filters":
                            // A null result from ReadSurrogateNamed becomes an empty sequence, so
                            // AddRange is never handed null and an empty Filters element adds
                            // nothing.
                            matrix.Filters.AddRange(rdlReader.ReadSurrogateNamed<IList<Filter>>("Filters", item) ?? Enumerable.Empty<Filter>());
                            return true;

                        case "GroupsBeforeRowHeaders":
                            // GroupsBeforeRowHeaders is read with ReadZIndex and bounds of 0 and
                            // Int32.MaxValue, so the same range check used for z-order also
                            // applies here.
                            matrix.GroupsBeforeRowHeaders = ReadZIndex(item, 0, Int32.MaxValue);
                            return true;

                        case "KeepTogether":
                            matrix.KeepTogether = item.Read(matrix.KeepTogether);
                            return true;

                        case "LayerName":
                            matrix.LayerName = item.ReadString();
                            return true;

                        case "LayoutDirection":
                            // Unlike the other ReadEnum calls in this file, LayoutDirection passes
                            // true as the second argument.
                            matrix.LayoutDirection = item.ReadEnum<LayoutDirection>(matrix.LayoutDirection, true);
                            return true;

                        case "LinkToChild":
                            matrix.LinkToChild = item.ReadString();
                            return true;

                        case "MatrixColumns":
                            // Each MatrixColumn child becomes one entry of a fresh
                            // MatrixColumnCollection, which is then appended to the matrix. Width
                            // is the only child handled, and it is bounded by ReadLength to the
                            // range 0 to 160.
                            matrix.MatrixColumns.AddRange(rdlReader.ReadCollection<MatrixColumn>(
                                item,
                                new MatrixColumnCollection(),
                                "MatrixColumn",
                                (matrixColumn, subitem, subrdlReader) =>
                                {
                                    if (subitem.LocalName == "Width")
                                    {
                                        matrixColumn.Width = ReadLength(subitem, 0, 160);
                                        return true;
                                    }
                                    return false;
                                },
                                null,
                                false));
                            return true;

                        case "MatrixRows":
                            // Rows nest a second ReadCollection for their cells. The callbacks
                            // return false for anything other than Height and MatrixCells, so
                            // other row children are not consumed here.
                            matrix.MatrixRows.AddRange(rdlReader.ReadCollection<MatrixRow>(
                                item,
                                new MatrixRowCollection(),
                                "MatrixRow",
                                (matrixRow, subitem, subrdlReader) =>
                                {
                                    switch (subitem.LocalName)
                                    {
                                        case "Height":
                                            matrixRow.Height =
                                                ReadLength(subitem, 0, 160);
                                            return true;

                                        case "MatrixCells":
                                            matrixRow.MatrixCells.AddRange(
                                                subrdlReader.ReadCollection<MatrixCell>(
                                                    subitem,
                                                    new MatrixCellCollection(),
                                                    "MatrixCell",
                                                    (matrixCell, itema, rdla) =>
                                                    {
                                                        // A cell's only handled child is ReportItems; the
                                                        // one-control rule and geometry reset below apply to
                                                        // each cell separately.
                                                        if (itema.LocalName == "ReportItems")
                                                        {
                                                            matrixCell.ReportItems.AddRange(rdla.ReadSurrogateNamed<ReportItemCollection>("ReportItems", itema) ?? Enumerable.Empty<ReportItem>());
                                                            // The count is checked after appending, so items
                                                            // from repeated ReportItems elements add up. For
                                                            // example, two ReportItems elements with one TextBox
                                                            // each give a count of 2 and throw. The single
                                                            // allowed item then has its geometry reset, because
                                                            // the cell rather than the item decides its position
                                                            // and size.
                                                            if (matrixCell.ReportItems.Count > 1)
                                                            {
                                                                throw new ReportDefinitionException("The matrix MatrixCell contains multiple controls.  The matrix MatrixCell must contain only one control.");
                                                            }

                                                            // An empty ReportItems element, or ReadSurrogateNamed
                                                            // returning null, leaves the cell without a control.
                                                            if (matrixCell.ReportItems.Count > 0)
                                                                RdlSerializer.ResetGeometry(matrixCell.ReportItems[0]);
                                                            return true;
                                                        }
                                                        return false;
                                                    },
                                                    null,
                                                    false));
                                            return true;

                                        default:
                                            return false;
                                    }
                                },
                                null,
                                false));
                            return true;

                        case "NewSection":
                            matrix.NewSection = item.Read(matrix.NewSection);
                            return true;

                        case "NoRows":
                            // NoRows goes through the serializer's ReadExpression, whereas
                            // PageName below is built by ExpressionInfo.Parse on the raw string.
                            matrix.NoRows = ReadExpression(item);
                            return true;

                        case "PageBreakAtEnd":
                            matrix.PageBreakAtEnd = item.Read(matrix.PageBreakAtEnd);
                            return true;

                        case "PageBreakAtStart":
                            matrix.PageBreakAtStart = item.Read(matrix.PageBreakAtStart);
                            return true;

                        case "PageName":
                            // The element text is parsed directly, so the stored PageName is
                            // whatever ExpressionInfo.Parse makes of that text.
                            matrix.PageName = ExpressionInfo.Parse(item.ReadString());
                            return true;

                        case "RowGroupings":
                            // Row groupings mirror column groupings, except that they carry Width
                            // instead of Height and DynamicRows and StaticRows instead of their
                            // column counterparts.
                            matrix.RowGroupings.AddRange(rdlReader.ReadCollection<RowGrouping>(item, new RowGroupingCollection(), "RowGrouping", (matrixRowgrouping, item2, rdlReader2) =>
                                {
                                    switch (item2.LocalName)
                                    {
                                        case "Width":
                                            matrixRowgrouping.Width = ReadLength(item2, 0, 160);
                                            return true;

                                        case "DynamicRows":
                                            matrixRowgrouping.DynamicRows = ReadMatrixDynamicRowColumn(item2);
                                            return true;

                                        case "StaticRows":
                                            // ReadStaticRowsOrColumns is told to look for
                                            // StaticRow children here; the column path passes
                                            // StaticColumn.
                                            matrixRowgrouping.StaticRows.AddRange(ReadStaticRowsOrColumns(item2, "StaticRow"));
                                            return true;

                                        case "FixedHeader":
                                            matrixRowgrouping.FixedHeader = item2.Read(matrixRowgrouping.FixedHeader);
                                            return true;

                                        default:
                                            return false;
                                    }
                                }, null, false));
                            return true;

                        case "OverflowName":
                            matrix.OverflowName = item.ReadString();
                            return true;

                        case "FixedHeight":
                            // FixedHeight and FixedWidth go through ValueValidator.ValidateLength
                            // with their element name and a 0 to 160 range, rather than the
                            // ReadLength used for widths and heights elsewhere in this file.
                            matrix.FixedHeight = ValueValidator.ValidateLength(item.ReadString(), "FixedHeight", 0f, 160f);
                            return true;

                        case "FixedWidth":
                            matrix.FixedWidth = ValueValidator.ValidateLength(item.ReadString(), "FixedWidth", 0f, 160f);
                            return true;

                        default:
                            return false;
                    }
                },
                (matrix, attributeReader) => matrix.Name = attributeReader.GetAttribute("Name"));
        }

        /// <summary>
        /// Builds one ColumnGrouping per ColumnGrouping child element in a fresh collection. The
        /// caller appends the result to the matrix, so this method does not touch the matrix
        /// itself.
        /// </summary>
        private ICollection<ColumnGrouping> ReadColumnGroupings(NamespaceMappingXmlReader reader)
        {
            return ReadCollection<ColumnGrouping>(
                reader,
                new ColumnGroupingCollection(),
                "ColumnGrouping",
                (collection, item, rdlReader) =>
                {
                    switch (item.LocalName)
                    {
                        case "Height":
                            // Height uses the same ReadLength bounds of 0 to 160 as column widths
                            // and row heights.
                            collection.Height =
                                ReadLength(item, 0, 160);
                            return true;

                        case "DynamicColumns":
                            collection.DynamicColumns = ReadMatrixDynamicRowColumn(item);
                            return true;

                        case "StaticColumns":
                            collection.StaticColumns.AddRange(ReadStaticRowsOrColumns(item, "StaticColumn"));
                            return true;

                        case "FixedHeader":
                            collection.FixedHeader = item.Read(collection.FixedHeader);
                            return true;

                        default:
                            return false;
                    }
                },
                null,
                false);
        }

        /// <summary>
        /// Used for both DynamicRows and DynamicColumns, because the two share the
        /// DynamicColumnsRows type and the same set of children.
        /// </summary>
        private DynamicColumnsRows ReadMatrixDynamicRowColumn(NamespaceMappingXmlReader reader)
        {
            return ReadAttributesAndChildren(reader,
                new DynamicColumnsRows(),
                (dymanicrowscolumns, item, rdlReader) =>
                {
                    switch (item.LocalName)
                    {
                        // Both the Grouping and Group element names fill the same property. The
                        // writer only emits Grouping, so a Group element read here comes back out
                        // as Grouping.
                        case "Grouping":
                        case "Group":
                            dymanicrowscolumns.Grouping = rdlReader.ReadSurrogate<Grouping>(item);
                            return true;

                        case "Sorting":
                            // Sorting entries are appended, and a null surrogate result becomes an
                            // empty sequence.
                            dymanicrowscolumns.Sorting.AddRange(rdlReader.ReadSurrogateNamed<SortByCollection>("Sorting", item) ?? Enumerable.Empty<SortBy>());
                            return true;

                        case "Subtotal":
                            // The Subtotal goes through ReadMatrixSubtotal, which only accepts a
                            // single TextBox.
                            dymanicrowscolumns.Subtotal = ReadMatrixSubtotal(item);
                            return true;

                        case "ReportItems":
                            dymanicrowscolumns.ReportItems.AddRange(rdlReader.ReadSurrogateNamed<ReportItemCollection>("ReportItems", item) ?? Enumerable.Empty<ReportItem>());
                            // Same one-control rule as matrix cells. The count includes items
                            // appended by earlier ReportItems elements in the same dynamic header.
                            if (dymanicrowscolumns.ReportItems.Count > 1)
                            {
                                throw new ReportDefinitionException("The matrix DynamicRow or DynamicColumn contains multiple controls.  The matrix DynamicRow and DynamicColum must contain only one control.");
                            }

                            if (dymanicrowscolumns.ReportItems.Count > 0)
                                RdlSerializer.ResetGeometry(dymanicrowscolumns.ReportItems[0]);
                            return true;

                        case "Visibility":
                            // Visibility is read through its surrogate. On write, a null
                            // Visibility is replaced with a new default one.
                            dymanicrowscolumns.Visibility = rdlReader.ReadSurrogate<Visibility>(item);
                            return true;

                        default:
                            return false;
                    }
                },
                null);
        }

        /// <summary>
        /// The name argument is the element name of each entry, StaticRow or StaticColumn.
        /// ReadCollectionItems invokes the factory for each entry, and the factory builds a fresh
        /// StaticRowColumn through ReadAttributesAndChildren on the serializer it is given.
        /// </summary>
        private ICollection<StaticRowColumn> ReadStaticRowsOrColumns(NamespaceMappingXmlReader reader, string name)
        {
            return ReadCollectionItems<StaticRowColumn>(
                reader,
                new StaticRowColumnCollection(),
                name,
                (subreader, serializer) =>
                {
                    return serializer.ReadAttributesAndChildren(subreader, new StaticRowColumn(), (staticRowColumn, item, rdlReader) =>
                    {
                        // ReportItems is the only child handled; it gets the same null-to-empty,
                        // one-control and geometry-reset treatment as cells.
                        if (item.LocalName == "ReportItems")
                        {
                            staticRowColumn.ReportItems.AddRange(
                                ReadSurrogateNamed<ReportItemCollection>("ReportItems", item) ??
                                Enumerable.Empty<ReportItem>());
                            if (staticRowColumn.ReportItems.Count > 1)
                            {
                                throw new ReportDefinitionException("The matrix StaticRow or StaticColumn contains multiple controls.  The matrix StaticRow or StaticColum must contain only one control.");
                            }

                            if (staticRowColumn.ReportItems.Count > 0)
                                RdlSerializer.ResetGeometry(staticRowColumn.ReportItems[0]);
                            return true;
                        }
                        return false;
                    }, null);
                },
                false);
        }

        /// <summary>
        /// Returns a new Corner even when the element has no ReportItems child; in that case the
        /// Corner simply has an empty item list.
        /// </summary>
        private Corner ReadCorner(NamespaceMappingXmlReader reader)
        {
            return ReadAttributesAndChildren(reader,
                new Corner(),
                (corner, item, rdlReader) =>
                {
                    if (item.LocalName == "ReportItems")
                    {
                        corner.ReportItems.AddRange(rdlReader.ReadSurrogateNamed<ReportItemCollection>("ReportItems", item) ?? Enumerable.Empty<ReportItem>());
                        // Same accumulate-then-check rule as the other containers: more than one
                        // item in total throws a ReportDefinitionException.
                        if (corner.ReportItems.Count > 1)
                        {
                            throw new ReportDefinitionException("The matrix Corner contains multiple controls.  The matrix Corner must contain only one control.");
                        }

                        if (corner.ReportItems.Count > 0)
                            RdlSerializer.ResetGeometry(corner.ReportItems[0]);
                        return true;
                    }
                    return false;
                },
                null);
        }

        /// <summary>
        /// Reads a subtotal header. This is stricter than the other containers, because its single
        /// item must be a TextBox.
        /// </summary>
        private Subtotal ReadMatrixSubtotal(NamespaceMappingXmlReader reader)
        {
            return ReadAttributesAndChildren(reader,
                new Subtotal(),
                (subtotal, item, rdlReader) =>
                {
                    switch (item.LocalName)
                    {
                        case "ReportItems":
                            subtotal.ReportItems.AddRange(rdlReader.ReadSurrogateNamed<ReportItemCollection>("ReportItems", item) ?? Enumerable.Empty<ReportItem>());
                            // The check is zero items or exactly one TextBox. For example, one
                            // Rectangle gives a count of 1 and is not a TextBox, so it throws; no
                            // items at all passes and leaves the subtotal empty.
                            if (subtotal.ReportItems.Count > 1 || (subtotal.ReportItems.Count == 1 && !(subtotal.ReportItems[0] is TextBox)))
                            {
                                throw new ReportDefinitionException("The matrix Subtotal contains an invalid report item.  The matrix Subtotal must contain only one textbox.");
                            }

                            if (subtotal.ReportItems.Count > 0)
                                RdlSerializer.ResetGeometry(subtotal.ReportItems[0]);
                            return true;

                        case "Style":
                            subtotal.Style = rdlReader.ReadSurrogate<Style>(item);
                            return true;

                        case "Position":
                            // Position falls back through ReadEnum like the other enums. The
                            // writer treats After as the default and omits it.
                            subtotal.Position = item.ReadEnum<SubtotalPosition>(subtotal.Position, false);
                            return true;

                        case "DataElementName":
                            subtotal.DataElementName = item.ReadString();
                            return true;

                        case "DataElementOutput":
                            subtotal.DataElementOutput = item.ReadEnum<DataElementOutput>(subtotal.DataElementOutput, false);
                            return true;

                        default:
                            return false;
                    }
                },
                null);
        }

        /// <summary>
        /// The order of the writes below fixes the element order in the output XML, so moving a
        /// call changes the serialized document.
        /// </summary>
        protected override void WriteItemContent2(XmlWriter writer, Matrix instance)
        {
            writer.WriteStartElement("Matrix");
            // Name is written unconditionally as an attribute, matching the attribute callback
            // used when reading.
            writer.WriteAttributeString("Name", instance.Name);

            // Shared report item elements are written before any matrix-specific element.
            WriteItemAttributes(writer, instance);

            WriteSurrogateNamed(instance.Action, "Action", writer);
            // Each WriteValue call is paired with predicates such as NotDefaultPredicate or
            // IsNotEmptyString. Here CellDataElementName is compared with
            // Matrix.CellDataElementNameDefault, and CellDataElementOutput with
            // DataElementOutput.Output.
            WriteValue(writer, "CellDataElementName", instance.CellDataElementName, new Predicate<string>[] { NotDefaultPredicate(Matrix.CellDataElementNameDefault) });
            WriteValue(writer, "CellDataElementOutput", instance.CellDataElementOutput, new Predicate<DataElementOutput>[] { NotDefaultPredicate(DataElementOutput.Output) });
            WriteColumnGroupings(instance.ColumnGroupings, writer);
            WriteCorner(instance.Corner, writer); // Corner

            // Custom is written only when it has inner XML, so an empty Custom block produces no
            // element.
            if (instance.Custom.InnerXML.Length > 0)
            {
                this.WriteSurrogateNamed(instance.Custom, "Custom", writer);
            }

            // DataElementName is omitted when empty or equal to Name. For example, Name "matrix1"
            // with DataElementName "matrix1" writes nothing, while "Sales" writes the element.
            if (instance.DataElementName.Length > 0 && instance.DataElementName != instance.Name)
            {
                writer.WriteElementString("DataElementName", instance.DataElementName);
            }

            // Compared with the context's configured default, not with a literal as
            // CellDataElementOutput is above.
            if (instance.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
            {
                writer.WriteElementString(
                    "DataElementOutput",
                    instance.DataElementOutput.ToString());
            }

            WriteValue(writer, "DataSetName", instance.DataSetName, new Predicate<string>[] { IsNotEmptyString });
            WriteValue(writer, "PageName", instance.PageName, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });

            if (instance.Filters != null && instance.Filters.Count > 0)
            {
                this.WriteSurrogateNamed(instance.Filters, "Filters", writer);
            }

            // Only positive values are written, so zero is never written as an element.
            if (instance.GroupsBeforeRowHeaders > 0)
            {
                writer.WriteElementString("GroupsBeforeRowHeaders", XmlConvert.ToString(instance.GroupsBeforeRowHeaders));
            }

            if (instance.KeepTogether != Manager2.Defaults.KeepTogetherDefault)
            {
                writer.WriteElementString(
                    "KeepTogether",
                    XmlConvert.ToString(instance.KeepTogether));
            }

            // Label is skipped when null or equal to ExpressionInfo.EmptyString; otherwise its
            // string conversion is written.
            if (instance.Label != null &&
                instance.Label != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("Label", (string)instance.Label);
            }

            // Written only when not LTR. The enum name is upper-cased with the invariant culture,
            // so the output does not depend on the current thread culture.
            if (instance.LayoutDirection != LayoutDirection.LTR)
            {
                writer.WriteElementString("LayoutDirection", instance.LayoutDirection.ToString().ToUpper(CultureInfo.InvariantCulture));
            }

            WriteValue(writer, "LinkToChild", instance.LinkToChild, new Predicate<string>[] { IsNotEmptyString });
            // Columns and rows are written after LinkToChild and before NoRows; each helper writes
            // nothing when its collection is null or empty.
            WriteMatrixColumns(instance.MatrixColumns, writer);
            WriteMatrixRows(instance.MatrixRows, writer);
            WriteValue(writer, "NoRows", instance.NoRows, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
            WriteValue(writer, "PageBreakAtEnd", instance.PageBreakAtEnd, new Predicate<bool>[] { NotDefaultPredicate(Manager2.Defaults.PageBreakAtEndDefault) });
            WriteValue(writer, "PageBreakAtStart", instance.PageBreakAtStart, new Predicate<bool>[] { NotDefaultPredicate(Manager2.Defaults.PageBreakAtStartDefault) });

            // NewSection, FixedHeight, FixedWidth and OverflowName go through
            // RdlWriterExtensions.WriteDDElementString with Manager2, not through plain
            // WriteElementString.
            if (instance.NewSection != Manager2.Defaults.NewSectionDefault)
            {
                RdlWriterExtensions.WriteDDElementString(writer, "NewSection", XmlConvert.ToString(instance.NewSection), Manager2);
            }

            // A fixed length is written only when it is both defined and valid, so an undefined or
            // invalid length produces no element.
            if (!instance.FixedHeight.IsUndefined)
            {
                if (instance.FixedHeight.IsValid)
                {
                    RdlWriterExtensions.WriteDDElementString(writer, "FixedHeight", (string)instance.FixedHeight, Manager2);
                }
            }

            if (!instance.FixedWidth.IsUndefined)
            {
                if (instance.FixedWidth.IsValid)
                {
                    RdlWriterExtensions.WriteDDElementString(writer, "FixedWidth", (string)instance.FixedWidth, Manager2);
                }
            }

            // An OverflowName that is null or empty is omitted.
            if (!String.IsNullOrEmpty(instance.OverflowName))
            {
                RdlWriterExtensions.WriteDDElementString(writer, "OverflowName", instance.OverflowName, Manager2);
            }

            // Row groupings are written near the end, after OverflowName, while column groupings
            // are written near the start.
            WriteRowGroupings(instance.RowGroupings, writer);
            WriteValue(writer, "ToolTip", instance.ToolTip, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });

            writer.WriteEndElement();
        }

        /// <summary>
        /// No Corner element is written when the corner is null or holds no items.
        /// </summary>
        void WriteCorner(Corner corner, XmlWriter writer)
        {
            if (corner == null || corner.ReportItems.Count == 0) return;
            writer.WriteStartElement("Corner");
            WriteSurrogateNamed(corner.ReportItems, "ReportItems", writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each grouping is written as FixedHeader when it differs from the default, then
        /// DynamicColumns, then Height, then StaticColumns. Height is written unconditionally,
        /// using the length's string conversion.
        /// </summary>
        void WriteColumnGroupings(ColumnGroupingCollection columnGroupings, XmlWriter writer)
        {
            if (columnGroupings == null || columnGroupings.Count==0) return;
            writer.WriteStartElement("ColumnGroupings");
            foreach (var columnGrouping in columnGroupings)
            {
                writer.WriteStartElement("ColumnGrouping");

                if (columnGrouping.FixedHeader != Manager2.Defaults.FixedHeaderDefault)
                {
                    writer.WriteElementString("FixedHeader", XmlConvert.ToString(columnGrouping.FixedHeader));
                }

                WriteDynamicRowsOrColumns(columnGrouping.DynamicColumns, writer, "DynamicColumns");

                writer.WriteElementString("Height", (string)columnGrouping.Height);
                WriteStaticColumnsOrRows(columnGrouping.StaticColumns, writer, "StaticColumns");
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The whole element is skipped when there are no report items, so a dynamic header that
        /// has a Grouping or Sorting but no item is not written.
        /// </summary>
        void WriteDynamicRowsOrColumns(DynamicColumnsRows dynamicRowsColumns, XmlWriter writer, string name)
        {
            if ((dynamicRowsColumns == null) ||
                (dynamicRowsColumns.ReportItems == null) ||
                (dynamicRowsColumns.ReportItems.Count == 0)) return;
            writer.WriteStartElement(name);
            this.WriteSurrogateNamed(dynamicRowsColumns.Grouping, "Grouping", writer);
            this.WriteSurrogateNamed(dynamicRowsColumns.Sorting, "Sorting", writer);
            // WriteMatrixSubtotal writes nothing for a subtotal without items, so this call may
            // add nothing.
            WriteMatrixSubtotal(dynamicRowsColumns.Subtotal, writer);
            this.WriteSurrogateNamed(dynamicRowsColumns.ReportItems, "ReportItems", writer);
            // A null Visibility is replaced by a new default Visibility, so every written dynamic
            // header carries a Visibility element.
            this.WriteSurrogateNamed(dynamicRowsColumns.Visibility ?? new Visibility(), "Visibility", writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps the entries in an element named by the name argument. Only "StaticRows" maps to
        /// StaticRow children; any other name, such as "StaticColumns", maps to StaticColumn.
        /// </summary>
        void WriteStaticColumnsOrRows(StaticRowColumnCollection staticRowColumns, XmlWriter writer, string name)
        {
            if (staticRowColumns == null || staticRowColumns.Count == 0) return;
            writer.WriteStartElement(name);
            foreach (var staticRowColumn in staticRowColumns)
            {
                writer.WriteStartElement(name == "StaticRows" ? "StaticRow" : "StaticColumn");
                // ReportItems is written for every entry, without the empty check that
                // WriteMatrixCells makes.
                this.WriteSurrogateNamed(staticRowColumn.ReportItems, "ReportItems", writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing when the subtotal has no items. Position After, DataElementName "Total"
        /// and DataElementOutput NoOutput are treated as defaults and omitted.
        /// </summary>
        void WriteMatrixSubtotal(Subtotal subtotal, XmlWriter writer)
        {
            if ((subtotal == null) || (subtotal.ReportItems == null) || (subtotal.ReportItems.Count == 0)) return;
            writer.WriteStartElement("Subtotal");
            WriteValue(writer, "Position", subtotal.Position, new Predicate<SubtotalPosition>[] { NotDefaultPredicate(SubtotalPosition.After) });
            WriteValue(writer, "DataElementName", subtotal.DataElementName, new Predicate<string>[] { NotDefaultPredicate("Total") });
            WriteValue(writer, "DataElementOutput", subtotal.DataElementOutput, new Predicate<DataElementOutput>[] { NotDefaultPredicate(DataElementOutput.NoOutput) });
            // Style is passed straight to its surrogate writer, with no null or default check in
            // this method.
            this.WriteSurrogateNamed(subtotal.Style, "Style", writer);
            this.WriteSurrogateNamed(subtotal.ReportItems, "ReportItems", writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one MatrixColumn with its Width for each column, in collection order.
        /// </summary>
        void WriteMatrixColumns(MatrixColumnCollection matrixcolumns, XmlWriter writer)
        {
            if (matrixcolumns == null || matrixcolumns.Count==0) return;
            writer.WriteStartElement("MatrixColumns");
            foreach (var matrixColumn in matrixcolumns)
            {
                writer.WriteStartElement("MatrixColumn");
                writer.WriteElementString("Width", (string)matrixColumn.Width);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes each row's Height unconditionally and then its cells; WriteMatrixCells may omit
        /// the cells entirely.
        /// </summary>
        void WriteMatrixRows(MatrixRowCollection matrixrows, XmlWriter writer)
        {
            if (matrixrows == null || matrixrows.Count == 0) return;
            writer.WriteStartElement("MatrixRows");
            foreach (var matrixRow in matrixrows)
            {
                writer.WriteStartElement("MatrixRow");
                writer.WriteElementString("Height", (string)matrixRow.Height);
                WriteMatrixCells(matrixRow.MatrixCells, writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing for a null or empty cell collection.
        /// </summary>
        void WriteMatrixCells(MatrixCellCollection matrixcells, XmlWriter writer)
        {
            if (matrixcells == null || matrixcells.Count == 0) return;
            // If no cell holds items the whole MatrixCells element is omitted; otherwise every
            // cell is written, empty ones as bare MatrixCell elements, which keeps the cell count
            // equal to the column count.
            if (!matrixcells.Any(c => c.ReportItems != null && c.ReportItems.Count > 0)) return;
            writer.WriteStartElement("MatrixCells");
            foreach (var matrixcell in matrixcells)
            {
                writer.WriteStartElement("MatrixCell");
                // Null or empty cells still get a MatrixCell element, only without a ReportItems
                // child.
                if (matrixcell.ReportItems != null && matrixcell.ReportItems.Count > 0)
                    this.WriteSurrogateNamed(matrixcell.ReportItems, "ReportItems", writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Mirrors WriteColumnGroupings, writing FixedHeader when it differs from the default, then
        /// DynamicRows, then Width, then StaticRows. Passing "StaticRows" makes the helper write
        /// StaticRow entries.
        /// </summary>
        void WriteRowGroupings(RowGroupingCollection rowGroupings, XmlWriter writer)
        {
            if (rowGroupings == null || rowGroupings.Count == 0) return;
            writer.WriteStartElement("RowGroupings");
            foreach (var rowGrouping in rowGroupings)
            {
                writer.WriteStartElement("RowGrouping");

                if (rowGrouping.FixedHeader != Manager2.Defaults.FixedHeaderDefault)
                {
                    writer.WriteElementString("FixedHeader", XmlConvert.ToString(rowGrouping.FixedHeader));
                }

                WriteDynamicRowsOrColumns(rowGrouping.DynamicRows, writer, "DynamicRows");
                writer.WriteElementString("Width", (string)rowGrouping.Width);
                WriteStaticColumnsOrRows(rowGrouping.StaticRows, writer, "StaticRows");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
