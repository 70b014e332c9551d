/*
 * Contracts for table layout. Cells and cell content report a minimum width, a maximum width and a
 * height for a given width, and they render into an IRenderContext. They persist either through
 * binary streams tagged with a short file version or through XML nodes. ICellSite links content
 * back to its cell and table. ITableRender has a bool-returning hook for each of table, row and
 * cell rendering.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal interface ICellContent
    {
        float ActualWidth { get; set; }
        float ActualHeight { get; set; }
        ICellSite Site { get; set; }
        object Tag { get; set; }

        /// <summary>
        /// Both width methods work against a Graphics with a nowrap flag, while CalculateHeight
        /// takes a width as input, so the width must be chosen before the height can be computed.
        /// </summary>
        float CalculateMinWidth(Graphics graphics, bool nowrap);
        float CalculateMaxWidth(Graphics graphics, bool nowrap);
        float CalculateHeight(Graphics graphics, float width);
        void Render(IRenderContext context);
        void Load(BinaryReader reader, short fileVersion);
        void Save(BinaryWriter writer, short fileVersion);
        bool ReadXml(XmlNode node);
        bool WriteXml(XmlElement element);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICellSite
    {
        ITableCell TableCell { get; }
        BaseTable Table { get; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IInternalTableCell : IComparable
    {
        ICellSite Site { get; set; }
        int StartingColumn { get; set; }
        int StartingRow { get; set; }
        float ActualWidth { get; set; }
        float ActualHeight { get; set; }
        float MinWidth { get; set; }
        float MaxWidth { get; set; }
        float Height { get; }
        SizeF CellSpacing { get; set; }
        RectangleF Bounds { get; set; }

        void ResetLayoutData();
        float CalculateMinWidth(Graphics graphics, bool noWrap);
        float CalculateMaxWidth(Graphics graphics, bool noWrap);
        float CalculateHeight(Graphics graphics, float width);
        void Render(IRenderContext context);
        void Save(BinaryWriter writer, short fileVersion);
        void Load(BinaryReader reader, short fileVersion);
        bool ReadXml(XmlNode controlNode);
        bool WriteXml(XmlElement controlNode);
        IInternalTableCell ShallowClone();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITableCell : IDisposable
    {
        TableCellAttributes Attributes { get; set; }
        string TagName { get; }
        /// <summary>
        /// Browsable(false) hides the PropertyChanged event from property-grid browsing.
        /// </summary>
        [Browsable(false)]
        event PropertyChangedEventHandler PropertyChanged;
        RectangleF Bounds { get; }
        bool Visible { get; set; }
        ITableCell Clone();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITableRender
    {
        bool TableRender(BaseTable table, IRenderContext context);
        bool RowRender(Row row, IRenderContext context);
        bool CellRender(ITableCell cell, IRenderContext context);
    }
}
