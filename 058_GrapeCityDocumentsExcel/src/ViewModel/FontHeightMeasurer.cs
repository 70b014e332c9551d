using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.PDF;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Font heights as the chart options need them (chartContext.Workbook.FontMetrics; ChartOptionsBuilder
    /// adds the category axis text's line gap to the plot area's bottom margin). Written from that
    /// caller: the font is found as the PDF renderer finds it, and the line gap is the font's
    /// horizontal line gap scaled from font units to the given size.
    /// </summary>
    internal class FontHeightMeasurer
    {
        public static readonly FontHeightMeasurer Instance = new FontHeightMeasurer();

        public FontHeight MeasureFontHeight(string fontFamily, double fontSize, bool bold, bool italic)
        {
            Font font = ViewModelRendererBase.FindFontOrFallback(PdfExportHelper.GetFontCollection(), fontFamily, bold, italic);
            return new FontHeight { FontLineGap = font.HorizontalLineGap * fontSize / font.UnitsPerEm };
        }
    }

    /// <summary>
    /// The workbook's font measurer as the chart options reach it (chartContext.Workbook.FontMetrics);
    /// every workbook measures with the PDF fonts, so it is the one measurer.
    /// </summary>
    internal static class WorkbookDrawingFontMetrics
    {
        extension(IWorkbookDrawing workbook)
        {
            public FontHeightMeasurer FontMetrics => FontHeightMeasurer.Instance;
        }
    }

    /// <summary>A measured font height; only the line gap is asked for.</summary>
    internal class FontHeight
    {
        public double FontLineGap;
    }
}
