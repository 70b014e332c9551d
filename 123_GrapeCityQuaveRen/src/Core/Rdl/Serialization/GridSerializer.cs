/*
 * Reads and writes a grid report item as three lists: GridRows, GridColumns and GridCells. On
 * read, each list element goes to a private helper that builds a new List through ReadCollection,
 * and that list is appended to the grid's existing Rows, Columns or Cells. On write, rows come
 * first, then columns, then cells, and each list is skipped entirely when null or empty. Each cell
 * carries a ReportItemName, column and row indices, and spans.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Grid parsing and serialization.
    /// </summary>
    internal sealed class GridSerializer : ReportItemSerializer<GrapeCity.QuaveRen.PageReportModel.Grid>
    {
        
        public GridSerializer(SerializationContext manager) : base(manager, "Grid")
        {
        }

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.Grid output)
        {
            // The three list elements may appear in any order. Anything else returns false to
            // ReadAttributesAndChildren, and no attribute reader is given.
            ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.Grid>(reader, output, (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "GridColumns":
            item.Columns.AddRange(ReadGridColumns(rdr));
            break;
        case "GridRows":
            item.Rows.AddRange(ReadGridRows(rdr));
            break;
        case "GridCells":
            item.Cells.AddRange(ReadGridCells(rdr));
            break;
        default:
            return false;
    }
    return true;
}, null);
        }

        /// <summary>
        /// Builds a fresh list of GridColumn items. Each reads Width through ReadLength with the
        /// arguments 0 and 160, and Index through ReadZIndex with 0 and int.MaxValue. The filled
        /// list returned by ReadCollection is the result.
        /// </summary>
        private System.Collections.Generic.ICollection<GrapeCity.QuaveRen.PageReportModel.GridColumn> ReadGridColumns(NamespaceMappingXmlReader reader)
        {
            var output = new System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.GridColumn>();
            return ReadCollection<GrapeCity.QuaveRen.PageReportModel.GridColumn>(reader, output, "GridColumn", (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "Width":
            item.Width = ReadLength(rdr, 0, 160);
            break;
        case "Index":
            item.Index = ReadZIndex(rdr, 0, 2147483647);
            break;
        default:
            return false;
    }
    return true;
}, null, false);
        }

        /// <summary>
        /// Same shape as ReadGridColumns, with Height in place of Width and the same ReadLength and
        /// ReadZIndex arguments.
        /// </summary>
        private System.Collections.Generic.ICollection<GrapeCity.QuaveRen.PageReportModel.GridRow> ReadGridRows(NamespaceMappingXmlReader reader)
        {
            var output = new System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.GridRow>();
            return ReadCollection<GrapeCity.QuaveRen.PageReportModel.GridRow>(reader, output, "GridRow", (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "Height":
            item.Height = ReadLength(rdr, 0, 160);
            break;
        case "Index":
            item.Index = ReadZIndex(rdr, 0, 2147483647);
            break;
        default:
            return false;
    }
    return true;
}, null, false);
        }

        /// <summary>
        /// The spans pass 1 as ReadZIndex's first numeric argument, where the two indices pass 0;
        /// all of them use int.MaxValue as the second. ReportItemName is taken as plain text.
        /// </summary>
        private System.Collections.Generic.ICollection<GrapeCity.QuaveRen.PageReportModel.GridCell> ReadGridCells(NamespaceMappingXmlReader reader)
        {
            var output = new System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.GridCell>();
            return ReadCollection<GrapeCity.QuaveRen.PageReportModel.GridCell>(reader, output, "GridCell", (item, rdr, __this)=>{
    var text = rdr.LocalName;
    switch (text)
    {
        case "ReportItemName":
            item.ReportItemName = rdr.ReadString();
            break;
        case "ColSpan":
            item.ColSpan = ReadZIndex(rdr, 1, 2147483647);
            break;
        case "RowSpan":
            item.RowSpan = ReadZIndex(rdr, 1, 2147483647);
            break;
        case "ColumnIndex":
            item.ColumnIndex = ReadZIndex(rdr, 0, 2147483647);
            break;
        case "RowIndex":
            item.RowIndex = ReadZIndex(rdr, 0, 2147483647);
            break;
        default:
            return false;
    }
    return true;
}, null, false);
        }

        
        protected override void WriteItemContent2(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.Grid input)
        {
            // A null grid writes nothing. Otherwise rows are written before columns regardless of
            // the order they were read in, and cells come last.
            if (input == null)
                return;
            writer.WriteStartElement("Grid");
            WriteGridRowsCollection(input.Rows, writer);
            WriteGridColumnCollection(input.Columns, writer);
            WriteGridCellItemCollection(input.Cells, writer);
            writer.WriteEndElement();
        }

        
        /// <summary>
        /// Every row always gets both Height, through its string conversion, and Index, formatted
        /// by XmlConvert so the number does not depend on the current culture.
        /// </summary>
        private void WriteGridRowsCollection(System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.GridRow> items, XmlWriter writer)
        {
            if ((items == null) || (items.Count == 0))
                return;
            writer.WriteStartElement("GridRows");
            foreach (var item in items)
            {
                writer.WriteStartElement("GridRow");
                
                // Height
                writer.WriteElementString("Height", (string)item.Height);
                
                // Index
                writer.WriteElementString("Index", System.Xml.XmlConvert.ToString(item.Index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        
        /// <summary>
        /// Mirrors the row writer, writing Width and Index for each GridColumn inside one
        /// GridColumns element.
        /// </summary>
        private void WriteGridColumnCollection(System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.GridColumn> items, XmlWriter writer)
        {
            if ((items == null) || (items.Count == 0))
                return;
            writer.WriteStartElement("GridColumns");
            foreach (var item in items)
            {
                writer.WriteStartElement("GridColumn");
                
                // Width
                writer.WriteElementString("Width", (string)item.Width);
                
                // Index
                writer.WriteElementString("Index", System.Xml.XmlConvert.ToString(item.Index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        
        /// <summary>
        /// Each cell is handed to SerializeGridCellItem, which skips null entries, so a list
        /// holding only nulls still writes an empty GridCells element.
        /// </summary>
        private void WriteGridCellItemCollection(System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.GridCell> items, XmlWriter writer)
        {
            if ((items == null) || (items.Count == 0))
                return;
            writer.WriteStartElement("GridCells");
            foreach (var item in items)
            {
                SerializeGridCellItem(item, writer);
            }
            writer.WriteEndElement();
        }

        
        /// <summary>
        /// ReportItemName is written whenever it is non-null, including when empty. ColSpan and
        /// RowSpan are dropped when they equal Manager2.Defaults, while ColumnIndex and RowIndex
        /// are always written. Example: a cell at column 2, row 0 with default spans writes only
        /// ReportItemName, ColumnIndex 2 and RowIndex 0.
        /// </summary>
        private void SerializeGridCellItem(GrapeCity.QuaveRen.PageReportModel.GridCell input, XmlWriter writer)
        {
            if (input == null)
                return;
            writer.WriteStartElement("GridCell");
            
            // ReportItemName
            if (input.ReportItemName != null)
                writer.WriteElementString("ReportItemName", input.ReportItemName);
            
            // ColSpan
            if (input.ColSpan != Manager2.Defaults.ColSpanDefault)
                writer.WriteElementString("ColSpan", System.Xml.XmlConvert.ToString(input.ColSpan));
            
            // RowSpan
            if (input.RowSpan != Manager2.Defaults.RowSpanDefault)
                writer.WriteElementString("RowSpan", System.Xml.XmlConvert.ToString(input.RowSpan));
            
            // ColumnIndex
            writer.WriteElementString("ColumnIndex", System.Xml.XmlConvert.ToString(input.ColumnIndex));
            
            // RowIndex
            writer.WriteElementString("RowIndex", System.Xml.XmlConvert.ToString(input.RowIndex));
            writer.WriteEndElement();
        }

    }
}
