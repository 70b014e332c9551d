/*
 * Reads and writes a Grid report item as a Grid element with GridRows, GridColumns and GridCells
 * sections. ReadNode hands each child to ReadGridProps, which sends each section to ReadCollection
 * with the item element name and a callback for that item's properties. Any unknown name returns
 * false. Writing emits rows, then columns, then cells, and skips any section that is null or
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class GridSurrogate : ReportItemSurrogate<Grid>
    {
        public GridSurrogate(Manager manager) : base(manager, "Grid")
        {
        }

        protected override void ReadElement(ManagedXmlReader reader, Grid list)
        {
            ReadNode(reader, list, ReadGridProps);
        }

        /// <summary>
        /// Returns true after appending the parsed items to the grid's existing lists, so a
        /// repeated section adds to the earlier entries instead of replacing them.
        /// </summary>
        private bool ReadGridProps(Grid grid, ManagedXmlReader reader, SurrogateBase<Grid> surrogate)
        {
            switch (reader.LocalName)
            {
                case SPM.GridColumns:
                    grid.Columns.AddRange(ReadListColumns(reader));
                    return true;

                case SPM.GridRows:
                    grid.Rows.AddRange(ReadListRows(reader));
                    return true;

                case SPM.GridCells:
                    grid.Cells.AddRange(ReadListCells(reader));
                    return true;

                default:
                    return false;
            }
        }

        private ICollection<GridColumn> ReadListColumns(ManagedXmlReader reader)
        {
            // A fresh list is passed for each section, and whatever ReadCollection returns is
            // appended by ReadGridProps.
            return ReadCollection(reader, new List<GridColumn>(), SPM.GridColumn, ReadListColumnProp);
        }

        static private bool ReadListColumnProp(GridColumn listColumn, ManagedXmlReader reader, SurrogateBase<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case SPM.Width:
                    // The bounds 0 and 160 are passed to ReadLength for Width. Index is read with
                    // the range 0 to int.MaxValue.
                    listColumn.Width = ReadLength(reader, 0, 160);
                    return true;

                case SPM.Index:
                    listColumn.Index = ReadInt(reader, 0, int.MaxValue);
                    return true;
            }
            return false;
        }

        private ICollection<GridRow> ReadListRows(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new List<GridRow>(), SPM.GridRow, ReadListRowProp);
        }

        private bool ReadListRowProp(GridRow listRow, ManagedXmlReader reader, SurrogateBase<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case SPM.Height:
                    // Row Height takes the same 0 and 160 bounds as column Width.
                    listRow.Height = ReadLength(reader, 0, 160);
                    return true;

                case SPM.Index:
                    listRow.Index = ReadInt(reader, 0, int.MaxValue);
                    return true;
            }
            return false;
        }

        private ICollection<GridCell> ReadListCells(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new List<GridCell>(), SPM.GridCell, ReadListCellProp);
        }

        private bool ReadListCellProp(GridCell listCell, ManagedXmlReader reader, SurrogateBase<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case SPM.ColSpan:
                    // Spans take a lower bound of 1, while the column and row indexes below start
                    // at 0.
                    listCell.ColSpan = ReadInt(reader, 1, int.MaxValue);
                    return true;

                case SPM.RowSpan:
                    listCell.RowSpan = ReadInt(reader, 1, int.MaxValue);
                    return true;

                // ColumnIndex and RowIndex are matched by literal names rather than SPM constants.
                // WriteGridCell writes the same literals, so the two places must stay in step.
                case "ColumnIndex":
                    listCell.ColumnIndex = ReadInt(reader, 0, int.MaxValue);
                    return true;

                case "RowIndex":
                    listCell.RowIndex = ReadInt(reader, 0, int.MaxValue);
                    return true;

                case SPM.ReportItemName:
                    listCell.ReportItemName = reader.ReadString();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A null grid writes nothing, not even an empty Grid element.
        /// </summary>
        protected override void WriteElement(XmlWriter writer, Grid grid)
        {
            if (grid == null)
                return;

            writer.WriteStartElement(ElementName);
            // Rows are written before columns, but the reader accepts the sections in any order.
            WriteGridRows(grid.Rows, writer);
            WriteGridColumns(grid.Columns, writer);
            WriteGridCells(grid.Cells, writer);
            writer.WriteEndElement();
        }

        void WriteGridRows(IList<GridRow> gridRows, XmlWriter writer)
        {
            if (gridRows == null || gridRows.Count == 0)
                return;

            writer.WriteStartElement(SPM.GridRows);
            foreach (GridRow listRow in gridRows)
            {
                writer.WriteStartElement(SPM.GridRow);
				// The explicit string conversion gives the length's text form. XmlConvert writes
				// the index without culture-specific formatting, so it reads back the same on any
				// machine.
				writer.WriteElementString(SPM.Height, (string)listRow.Height);
				writer.WriteElementString(SPM.Index, XmlConvert.ToString(listRow.Index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        void WriteGridColumns(IList<GridColumn> gridColumns, XmlWriter writer)
        {
            if (gridColumns == null || gridColumns.Count == 0)
                return;

            writer.WriteStartElement(SPM.GridColumns);
            foreach (GridColumn listColumn in gridColumns)
            {
                writer.WriteStartElement(SPM.GridColumn);
                writer.WriteElementString(SPM.Width, (string)listColumn.Width);
                writer.WriteElementString(SPM.Index, XmlConvert.ToString(listColumn.Index));                
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        void WriteGridCells(IList<GridCell> gridCells, XmlWriter writer)
        {
            if (gridCells == null || gridCells.Count == 0)
                return;

            writer.WriteStartElement(SPM.GridCells);
            foreach (GridCell listCell in gridCells)
            {
                // WriteGridCell returns without writing for a null entry, so null cells are
                // dropped from the output.
                WriteGridCell(listCell, writer);
            }
            writer.WriteEndElement();
        }

        void WriteGridCell(GridCell gridCell, XmlWriter writer)
        {
            if (gridCell == null)
                return;

            writer.WriteStartElement(SPM.GridCell);
            // ReportItemName is skipped only when it is null, so an empty name still yields an
            // empty element. ColSpan and RowSpan are left out when they equal the values in
            // Manager.Defaults.
            if (gridCell.ReportItemName != null)
                writer.WriteElementString(SPM.ReportItemName, gridCell.ReportItemName);
            if (gridCell.ColSpan != Manager.Defaults.ColSpanDefault)
                writer.WriteElementString(SPM.ColSpan, XmlConvert.ToString(gridCell.ColSpan));
            if (gridCell.RowSpan != Manager.Defaults.RowSpanDefault)
                writer.WriteElementString(SPM.RowSpan, XmlConvert.ToString(gridCell.RowSpan));
            // Both indexes are always written, including 0, because they place the cell within the
            // grid.
            writer.WriteElementString("ColumnIndex", XmlConvert.ToString(gridCell.ColumnIndex));
            writer.WriteElementString("RowIndex", XmlConvert.ToString(gridCell.RowIndex));            
            writer.WriteEndElement();
        }
    }
}
