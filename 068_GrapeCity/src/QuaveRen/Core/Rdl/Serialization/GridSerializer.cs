/*
 * Converts a Grid report item to and from XML as three child lists: rows, columns and cells. On
 * read, ReadGridContent hands child elements to GetNodeData, which picks a list reader by element
 * name. Each list reader passes a per-item callback that sets one property per recognized child
 * and returns false for anything else. On write, WriteGridContent emits a Grid element holding
 * GridRows, GridColumns and GridCells in that order, leaving out any list that is empty. Integer
 * values are range-checked on read, with indices starting at 0 and spans at 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Grid serialization and deserialization
    /// </summary>
    internal sealed class GridSerializer : ReportItemSurrogate<Grid>
    {
        #region Constructors (1) 

        public GridSerializer(SerializationContext manager) : base(manager, "Grid")
        {
        }

        #endregion Constructors 
        #region Methods (13) 

        protected override void ReadGridContent(XmlElementReader reader, Grid list)
        {
            Deserialize(reader, list, GetNodeData, null);
        }

        /// <summary>
        /// Returns true when the element was consumed and false for names it does not handle.
        /// Because the choice depends only on the name, the three lists can appear in any order.
        /// AddRange appends, so a repeated GridRows element adds its rows after the earlier ones
        /// instead of replacing them.
        /// </summary>
        private bool GetNodeData(Grid grid, XmlElementReader reader, ElementSerializer<Grid> surrogate)
        {
            switch (reader.LocalName)
            {
                case "GridColumns":
                    grid.Columns.AddRange(ReadGridColumns(reader));
                    break;
                case "GridRows":
                    grid.Rows.AddRange(ReadGridRows(reader));
                    break;
                case "GridCells":
                    grid.Cells.AddRange(ReadGridCells(reader));
                    break;
                default:
                    return false;
            }
            return true;
        }

        private ICollection<GridColumn> ReadGridColumns(XmlElementReader reader)
        {
            // Collects every GridColumn child into a new list, and ReadGridColumn fills in each
            // one.
            return ReadSimpleList(reader, new List<GridColumn>(), XName.Get("GridColumn"), ReadGridColumn, null, false);
        }

        /// <summary>
        /// Static, unlike the row and cell callbacks, since it uses nothing from the instance.
        /// Width is read through ReadSize with the bounds 0 and 160. Index must be between 0 and
        /// int.MaxValue.
        /// </summary>
        private static bool ReadGridColumn(GridColumn listColumn, XmlElementReader reader, ElementSerializer<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case "Width":
                    listColumn.Width = ElementSerializer<Grid>.ReadSize(reader, 0, 160);
                    break;
                case "Index":
                    listColumn.Index = ElementSerializer<Grid>.ReadIntInRange(reader, 0, int.MaxValue);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private ICollection<GridRow> ReadGridRows(XmlElementReader reader)
        {
            return ReadSimpleList(reader, new List<GridRow>(), XName.Get("GridRow"), this.ReadGridRow, null, false);
        }

        /// <summary>
        /// Matches ReadGridColumn, but sets Height instead of Width, with the same size bounds and
        /// the same Index range.
        /// </summary>
        private bool ReadGridRow(GridRow listRow, XmlElementReader reader, ElementSerializer<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case "Height":
                    listRow.Height = ElementSerializer<Grid>.ReadSize(reader, 0, 160);
                    break;
                case "Index":
                    listRow.Index = ElementSerializer<Grid>.ReadIntInRange(reader, 0, int.MaxValue);
                    break;
                default:
                    return false;
            }
            return true;
        }

        private ICollection<GridCell> ReadGridCells(XmlElementReader reader)
        {
            return ReadSimpleList(reader, new List<GridCell>(), XName.Get("GridCell"), this.ReadGridCell, null, false);
        }

        /// <summary>
        /// ColSpan and RowSpan must be at least 1 and the two indices at least 0. ReportItemName is
        /// taken as a plain string with no check. A property whose element is missing keeps
        /// whatever value the cell already had.
        /// </summary>
        private bool ReadGridCell(GridCell listCell, XmlElementReader reader, ElementSerializer<Grid> surr)
        {
            switch (reader.LocalName)
            {
                case "ReportItemName":
                    listCell.ReportItemName = reader.ReadString();
                    break;
                case "ColSpan":
                    listCell.ColSpan = ElementSerializer<Grid>.ReadIntInRange(reader, 1, int.MaxValue);
                    break;
                case "RowSpan":
                    listCell.RowSpan = ElementSerializer<Grid>.ReadIntInRange(reader, 1, int.MaxValue);
                    break;
                case "ColumnIndex":
                    listCell.ColumnIndex = ElementSerializer<Grid>.ReadIntInRange(reader, 0, int.MaxValue);
                    break;
                case "RowIndex":
                    listCell.RowIndex = ElementSerializer<Grid>.ReadIntInRange(reader, 0, int.MaxValue);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// If grid is null, nothing is written at all, not even an empty Grid element. Rows are
        /// written before columns, which is a different order from GetNodeData's switch. This still
        /// reads back correctly because reading matches by name.
        /// </summary>
        protected override void WriteGridContent(XmlWriter writer, Grid grid)
        {
            Serializer.RegisterVerbose("Begin WriteGrid");
            if (grid == null)
            {
                Serializer.RegisterVerbose("grid object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("Grid");
            WriteGridRows(grid.Rows, writer);
            WriteGridColumns(grid.Columns, writer);
            WriteGridCells(grid.Cells, writer);
            writer.WriteEndElement();
            Serializer.RegisterVerbose("End WriteGrid");
        }

        /// <summary>
        /// When the list is null or empty, no GridRows wrapper is written. Otherwise each row
        /// becomes a GridRow with Height, converted by its explicit string cast, and Index,
        /// converted by XmlConvert so the number does not depend on culture.
        /// </summary>
        private void WriteGridRows(IList<GridRow> gridRows, XmlWriter writer)
        {
            Serializer.RegisterVerbose("Begin WriteGridRows");
            if (gridRows == null || gridRows.Count == 0)
            {
                Serializer.RegisterVerbose("gridRows object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("GridRows");
            foreach (var gridRow in gridRows)
            {
                writer.WriteStartElement("GridRow");
                writer.WriteElementString("Height", (string)gridRow.Height);
                writer.WriteElementString("Index", XmlConvert.ToString (gridRow.Index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Serializer.RegisterVerbose("End WriteGridRows");
        }

        /// <summary>
        /// Mirrors WriteGridRows, writing Width in place of Height.
        /// </summary>
        private void WriteGridColumns(IList<GridColumn> gridColumns, XmlWriter writer)
        {
            Serializer.RegisterVerbose("Begin WriteGridColumns");
            if (gridColumns == null || gridColumns.Count == 0)
            {
                Serializer.RegisterVerbose("gridColumns object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("GridColumns");
            foreach (var gridColumn in gridColumns)
            {
                writer.WriteStartElement("GridColumn");
                writer.WriteElementString("Width", (string)gridColumn.Width);
                writer.WriteElementString("Index", XmlConvert.ToString(gridColumn.Index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Serializer.RegisterVerbose("End WriteGridColumns");
        }

        /// <summary>
        /// Each cell is passed on to WriteGridCell, which skips null entries. The GridCells wrapper
        /// is still written even if every entry is null.
        /// </summary>
        private void WriteGridCells(IList<GridCell> gridCells, XmlWriter writer)
        {
            Serializer.RegisterVerbose("Begin WriteGridCells");
            if (gridCells == null || gridCells.Count == 0)
            {
                Serializer.RegisterVerbose("gridCells object pass in is null or empty");
                return;
            }
            writer.WriteStartElement("GridCells");
            foreach (var gridCell in gridCells)
            {
                WriteGridCell(gridCell, writer);
            }
            writer.WriteEndElement();
            Serializer.RegisterVerbose("End WriteGridCells");
        }

        /// <summary>
        /// Optional values are left out: ReportItemName when it is null, and ColSpan or RowSpan
        /// when they equal the serializer defaults. For example, a span equal to ColSpanDefault
        /// produces no ColSpan element. On read, that cell's ColSpan is then left as it was.
        /// </summary>
        private void WriteGridCell(GridCell gridCell, XmlWriter writer)
        {
            Serializer.RegisterVerbose("Begin WriteGridCell");
            if (gridCell == null)
            {
                Serializer.RegisterVerbose("GridCell object passed in is null or empty");
                return;
            }
            writer.WriteStartElement("GridCell");
            if (gridCell.ReportItemName != null)
                writer.WriteElementString("ReportItemName", gridCell.ReportItemName);
            if (gridCell.ColSpan != Serializer.Defaults.ColSpanDefault)
            {
                writer.WriteElementString("ColSpan", XmlConvert.ToString(gridCell.ColSpan));
            }
            if (gridCell.RowSpan != Serializer.Defaults.RowSpanDefault)
            {
                writer.WriteElementString("RowSpan", XmlConvert.ToString(gridCell.RowSpan));
            }
            // ColumnIndex and RowIndex are always written, even when they are 0, so the cell's
            // position is always stated explicitly in the XML.
            writer.WriteElementString("ColumnIndex", XmlConvert.ToString(gridCell.ColumnIndex));

            writer.WriteElementString("RowIndex", XmlConvert.ToString(gridCell.RowIndex));
            writer.WriteEndElement();
            Serializer.RegisterVerbose("End WriteGridCell");
        }

        #endregion Methods 
    }
}
