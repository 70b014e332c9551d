using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A cell type as cells, rows, columns and styles hold it (BaseCellType is the grid's): how a
    /// cell shows, reads, edits and paints its value.
    /// </summary>
    public interface ICellType : ICloneable
    {
        Control GetEditorControl(Appearance appearance, float zoomFactor);
        void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor);
        bool IsReusable(Control control);
        object GetEditorValue();
        void SetEditorValue(object value);
        void StartEditing(EventArgs e, bool selectAll, bool autoClipboard);
        bool StopEditing();
        void CancelEditing();
        void ShowSubEditor();
        Size GetPreferredSize(Control editor);
        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor);
        void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
        void PaintCell(Graphics g, Rectangle r, Cell cell, object value);
        bool CanOverflow();
        string ExcelExportFormat { get; set; }
        string Format(object obj);
        object Parse(string s);
        bool IsValid(object value);
        string GetDisplayText(object value);
    }
}
