/*
 * Public contract for one slicer. It covers caption, header, position and size in doubles, and a
 * grid set by column count, column width and row height. It also exposes its cache, shape and
 * style, plus copy, cut and delete.
 */
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicer
    {
        string Caption { get; set; }

        bool DisableMoveResizeUI { get; set; }
        
        bool DisplayHeader { get; set; }

        double Height { get; set; }

        double Left { get; set; }

        double Width { get; set; }

        double Top { get; set; }

        bool Locked { get; set; }

        string Name { get; set; }

        int NumberOfColumns { get; set; }

        double ColumnWidth { get; set; }

        double RowHeight { get; set; }

        ISlicerCache SlicerCache { get; }

        IShape Shape { get; }

        ITableStyle Style { get; set; }

        void Copy();

        void Cut();

        void Delete();
    }
}
