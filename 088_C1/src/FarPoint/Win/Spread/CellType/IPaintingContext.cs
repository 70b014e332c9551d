namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// What a cell painter (the visual functions' visualizers) draws with: the graphics of the cell, the sheet it belongs
    /// to, and the conversions of the workbook's colours, brushes, pens and fonts to GDI+ at the painting zoom.
    /// </summary>
    public interface IPaintingContext
    {
        System.Drawing.Graphics Graphics { get; }

        /// <summary>The sheet of the painted cell (theme colours and fonts are read from its workbook).</summary>
        GrapeCity.Spreadsheet.IWorksheet Worksheet { get; }

        /// <summary>The cell is painted in grey tones (black and white printing).</summary>
        bool IsGrayscale { get; }

        /// <summary>The zoom factor of the painting, the screen's DPI scale included.</summary>
        float ZoomFactorIncludeDpi { get; }

        System.Drawing.Color ToGdiColor(GrapeCity.Core.SchemeColor color);

        System.Drawing.Color ToGdiColor(GrapeCity.Spreadsheet.Color color);

        /// <summary>A GDI+ brush filling <paramref name="bounds"/> (or <paramref name="path"/>) as the brush fills a shape.</summary>
        System.Drawing.Brush ToGdiBrush(GrapeCity.Drawing.Brush brush, System.Drawing.Rectangle bounds, System.Drawing.Drawing2D.GraphicsPath path = null);

        System.Drawing.Pen ToGdiPen(GrapeCity.Drawing.Pen pen, System.Drawing.Rectangle bounds);

        /// <summary>The GDI+ font; <paramref name="unscaled"/>: at the font's size as given (the caller has applied the zoom).</summary>
        System.Drawing.Font ToGdiFont(GrapeCity.Spreadsheet.Font font, bool unscaled = false);
    }
}
