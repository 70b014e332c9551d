/*
 * Turns worksheets, ranges, shapes, barcodes and prepared view-model elements into PNG, JPEG, GIF,
 * ICO or SVG images, and turns workbooks, sheets and pages into PDF documents. The image paths
 * build a layout tree (a sheet renderer plus optional heading renderers) or a single shape
 * element, size a 96-dpi bitmap or SVG canvas from point sizes times 96/72 and the user scales,
 * and draw through a PDF-style shape renderer. They then optionally turn the result gray and
 * encode it to the stream. The PDF paths paginate, number the pages, and render each page through
 * PageLayout into a lazily created document whose properties, security and viewer preferences come
 * from the options. One process-wide font collection, rebuilt whenever Workbook.FontsFolderPath
 * changes, feeds every renderer, and a licence-dependent red watermark is drawn when the licence
 * check yields text.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Excel.ViewModel;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Excel.PDF
{
    /// <summary>
    /// Instance methods render images and PDFs, while static members hold the shared font cache,
    /// the pagination helpers and the PDF document setup. The class declares no instance fields, so
    /// a single instance carries nothing from one call to the next.
    /// </summary>
    internal class PdfExportHelper
    {
        /// <summary> Pdf to Image のサイズ変換係数 PDFは72dpi  </summary>
        private const double ConversionFactor = 96d / 72d;

        /// <summary>
        /// Shared logger; errors are logged here just before the matching InvalidOperationException
        /// is thrown, so each failure appears both in the log and to the caller.
        /// </summary>
        private static readonly Microsoft.Extensions.Logging.ILogger logger = GrapeCity.Documents.Excel.LogHelper.GetLogger<PdfExportHelper>();
        /// <summary>
        /// Key handed to every GcBitmap and GcSvgGraphics through ApplyLicenseKey, and to every
        /// EldeRaDocument through its constructor.
        /// </summary>
        private static readonly String licenseKey = "<license-key>";
        /// <summary>
        /// Cached collection shared by all exports. It is volatile so that the unlocked fast-path
        /// read in GetFontCollection sees a reference that another thread fully assigned inside the
        /// lock.
        /// </summary>
        private static volatile IFontCollection fontCollectionForPdf;
        /// <summary>
        /// Serializes rebuilds of the cached font collection so that two threads which both see a
        /// stale cache do not both register the fonts directory.
        /// </summary>
        private static readonly Object fontCollectionLock = new Object();
        /// <summary>
        /// Folder the cached collection was built from. FontsFolderHasChanged compares it with
        /// Workbook.FontsFolderPath, and it is null or empty when the system fonts were used.
        /// </summary>
        private static String cachedFontsFolderPath;

        /// <summary>
        /// Exposes the licence key to the other export classes in the assembly, so they can license
        /// the documents and graphics they create themselves.
        /// </summary>
        internal static String LicenseKey
        {
            get => licenseKey;
        }

        /// <summary>
        /// Returns the folder path of the last build, which is null until GetFontCollection has
        /// built a collection for the first time.
        /// </summary>
        public static String FontsFolder
        {
            get => cachedFontsFolderPath;
        }

        /// <summary>
        /// Double-checked lookup: the first test avoids the lock on the common path, and the test
        /// is repeated inside the lock because another thread may have rebuilt the collection while
        /// this one waited. A rebuild happens on the first call and after every change of
        /// Workbook.FontsFolderPath. All renderers, form writers and watermark layouts in this
        /// class call this method.
        /// </summary>
        public static IFontCollection GetFontCollection()
        {
            if (fontCollectionForPdf != null && !FontsFolderHasChanged())
            {
                return fontCollectionForPdf;
            }

            lock (fontCollectionLock)
            {
                // Repeated under the lock so that only the first waiting thread rebuilds; the
                // threads after it return the collection that thread just stored.
                if (fontCollectionForPdf != null && !FontsFolderHasChanged())
                {
                    return fontCollectionForPdf;
                }

                // The path is recorded before the build so that later staleness checks compare
                // against the folder this collection was created from.
                cachedFontsFolderPath = Workbook.FontsFolderPath;
                fontCollectionForPdf = CreateFontCollection(cachedFontsFolderPath);
                return fontCollectionForPdf;
            }
        }

        /// <summary>
        /// Empty and null count as the same "system fonts" state. For example, a cached null and a
        /// current "" report no change, a cached "C:\\f" and a current "" report a change, and any
        /// non-empty current path is compared with the cached one by plain string equality.
        /// </summary>
        private static Boolean FontsFolderHasChanged()
        {
            if (String.IsNullOrEmpty(Workbook.FontsFolderPath))
            {
                return !String.IsNullOrEmpty(cachedFontsFolderPath);
            }

            return cachedFontsFolderPath != Workbook.FontsFolderPath;
        }

        /// <summary>
        /// Builds either the system collection (for a null or empty path) or a new collection
        /// registered from the folder. It then makes sure the result has a default font.
        /// </summary>
        private static IFontCollection CreateFontCollection(String fontsFolderPath)
        {
            IFontCollection fonts = null;
            if (String.IsNullOrEmpty(fontsFolderPath))
            {
                /* Note: System Font Folder */
                fonts = FontCollection.SystemFonts;
            }
            else
            {
                // A configured folder that does not exist is an error rather than a silent fall
                // back to system fonts; nothing is cached in that case, because the caller assigns
                // the field only after this method returns.
                if (!System.IO.Directory.Exists(fontsFolderPath))
                {
                    String message = ResourceStrings.ExceptionPdfFontsFolderPathNotExist2;
                    Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, message);
                    throw new System.InvalidOperationException(message);
                }

                // The fallback list lives on the shared system collection. Clearing it first keeps
                // repeated rebuilds (one per folder change) from appending the same families again
                // and again.
                FontCollection.SystemFonts.ClearFallbackFontFamilies();

                // The second argument of RegisterDirectory is passed as true.
                FontCollection fontCollection = new FontCollection();
                fontCollection.RegisterDirectory(fontsFolderPath, true);

                // add font fallback settings.
                FontCollection.SystemFonts.AppendFallbackFontFamilies(new[] {
                    "Arial",
                    "Arial Unicode MS",
                    "Batang",
                    "Cambria Math",
                    "Courier New",
                    "Dotum",
                    "Ebrima",
                    "Gadugi",
                    "Gulim",
                    "Gungsuh",
                    "Javanese Text",
                    "Khmer UI",
                    "Lao UI",
                    "Leelawadee UI",
                    "Lucida Sans Unicode",
                    "Malgun Gothic",
                    "Meiryo",
                    "Microsoft Himalaya",
                    "Microsoft JhengHei",
                    "Microsoft New Tai Lue",
                    "Microsoft PhagsPa",
                    "Microsoft Tai Le",
                    "Microsoft YaHei",
                    "Microsoft Yi Baiti",
                    "MingLiU",
                    "Mongolian Baiti",
                    "MS PMincho",
                    "MS UI Gothic",
                    "MV Boli",
                    "Myanmar Text",
                    "Nirmala UI",
                    "Segoe MDL2 Assets",
                    "Segoe UI",
                    "Segoe UI Emoji",
                    "Segoe UI Historic",
                    "Segoe UI Symbol",
                    "SimSun",
                    "Tahoma",
                    "Times New Roman",
                    "Verdana",
                    "Yu Gothic",
                    "Yu Mincho"

                });

                // Only the folder collection is returned here; the fallback families above were
                // appended to FontCollection.SystemFonts, not to this collection.
                fonts = fontCollection;
            }


            // This step also runs for FontCollection.SystemFonts, so a missing default there is
            // set on the shared system instance itself.
            if (fonts.DefaultFont == null)
            {
                if (fonts.Any())
                {
                    // need to sort the fonts to get the same result on different OSes (because FontCollection.RegisterDirectory does not guarantee the order)
                    var sortedFonts = fonts.OrderBy(font => font.FullFontName);
                    // The first preferred family wins over the second. If neither family is
                    // present, the font whose FullFontName sorts first becomes the default; for
                    // example, a folder holding only two unrelated families picks the
                    // alphabetically first full name.
                    var preferredFonts = sortedFonts.Where(font => font.FontFamilyName == "Calibri");
                    if (!preferredFonts.Any())
                        preferredFonts = sortedFonts.Where(font => font.FontFamilyName == "Arial");
                    fonts.DefaultFont = preferredFonts.Any() ? preferredFonts.First() : sortedFonts.First();
                }
                else
                {
                    // An empty collection (for example an empty fonts folder) still gets a usable
                    // default in the built-in Times standard font.
                    fonts.DefaultFont = StandardFonts.Times;
                }
            }
            return fonts;
        }

        /// <summary>
        /// Picks the PDF watermark text from the licence state and returns null when the checker is
        /// not usable. Status 0 yields the no-licence message; a negative status yields the
        /// evaluation message, or its expired form once the evaluation is over. Any positive status
        /// yields the expired-product message.
        /// </summary>
        private static String GetPdfWatermarkText(WorkbookDocument document)
        {
            String message = null;
            // The licence checker is read from the workbook document on every call, so the text
            // reflects the current licence state for each export.
            LicenseChecker license = document.GetDescendants();
            if (license.IsUsable)
            {
                if (license.StatusCode == 0)
                {
                    message = ResourceFormatter.Format(ResourceStrings.PdfWatermarkNoLicense2);
                }
                else if (license.StatusCode < 0)
                {
                    if (license.IsEvaluationOver)
                    {
                        message = ResourceFormatter.Format(ResourceStrings.PdfWatermarkEvaluationLicenseExpired2);
                    }
                    else
                    {
                        message = ResourceFormatter.Format(ResourceStrings.PdfWatermarkEvaluationLicense2);
                    }
                }
                else
                {
                    message = ResourceFormatter.Format(ResourceStrings.PdfWatermarkProductLicenseExpired2);
                }
            }

            return message;
        }

        /// <summary>
        /// Same decision table as GetPdfWatermarkText, but it returns the image-specific resource
        /// strings used by DrawSheet and DrawShape.
        /// </summary>
        private static String GetImageWatermarkText(WorkbookDocument document)
        {
            String message = null;
            LicenseChecker license = document.GetDescendants();
            if (license.IsUsable)
            {
                if (license.StatusCode == 0)
                {
                    message = ResourceFormatter.Format(ResourceStrings.ImageWatermarkNoLicense2);
                }
                else if (license.StatusCode < 0)
                {
                    if (license.IsEvaluationOver)
                    {
                        message = ResourceFormatter.Format(ResourceStrings.ImageWatermarkEvaluationLicenseExpired2);
                    }
                    else
                    {
                        message = ResourceFormatter.Format(ResourceStrings.ImageWatermarkEvaluationLicense2);
                    }
                }
                else
                {
                    message = ResourceFormatter.Format(ResourceStrings.ImageWatermarkProductLicenseExpired2);
                }
            }

            return message;
        }

        /// <summary>
        /// Saves a range of a worksheet as an image.
        /// </summary>
        public void SaveSheetImage(System.IO.Stream stream, Worksheet2 sheet, GrapeCity.Documents.Excel.Drawing.ImageType imageType, IRange range = null, bool transparent = false, bool printTransparentCell = true, ImageSaveOptions imageSaveOptions = null)
        {
            // Resolves the print area, merges page setup with imageSaveOptions, builds a
            // PageLayoutGroup from the sheet renderer and optional headings, and sizes a bitmap or
            // SVG canvas from it. DrawSheet then paints the tree, and the result is optionally
            // grayed and encoded. The sheet's gridline colour and ShowObjects flag are put back at
            // the end.
            PrintManager printManager = new PrintManager();

            /* Get print area */
            IRange printArea = null;
            // An explicit range wins over the sheet's print areas. When no range is given, a
            // missing print area is an error.
            if (range != null)
            {
                // Set the printing range if it is specified
                if (range.RowCount == 1048576 || range.ColumnCount == 16384)
                {
                    // Limit entire rows or columns to the used range
                    CellRange4 usedRegion = sheet.Core.GetUsedRange(UsedRangeType.All, null, UsedRangeOptions.Default);
                    // A range spanning every row (1048576) or every column (16384) is trimmed to
                    // the sheet's used range in that direction, so a whole-column request does not
                    // produce a bitmap millions of pixels tall.
                    int rows = range.RowCount;
                    int columns = range.ColumnCount;
                    if (range.RowCount == 1048576)
                    {
                        rows = usedRegion.EndRow - range.Row;
                    }

                    if (range.ColumnCount == 16384)
                    {
                        columns = usedRegion.EndColumn - range.Column;
                    }

                    printArea = sheet.Range[range.Row, range.Column, rows, columns];
                }
                else
                {
                    printArea = range;
                }
            }
            else
            {
                // Only the first of several print areas is exported; the others are ignored by
                // this image path.
                System.Collections.Generic.IList<IRange> areas = printManager.GetPrintAreas(sheet);
                if (areas.Count > 0)
                {
                    printArea = areas[0];
                }
                else
                {
                    String message = ResourceStrings.ExceptionPdfNoContentToPrint2;
                    Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, message);
                    throw new System.InvalidOperationException(message);
                }
            }

            // The worksheet context supplies the zoom, the scale factor and the view model that
            // the renderers below read from.
            PrintSheetPage printSheet = printManager.GetWorksheetContext(printArea.Worksheet);
            SizeF paperSize = printManager.GetSize(printArea);
            // The height is kept in units without the vertical ScaleFactor here. The bitmap height
            // and the DrawSheet transform multiply it back, so heading heights added below are
            // scaled together with the sheet.
            paperSize.Height /= (float)printSheet.Context.ScaleFactor;

            // Setup sheet
            PageSettings setup = printManager.GetPageSettings(printArea.Worksheet, PageType.OddPage);
            Boolean printDrawingObjects = true;
            Color oldGridLineColor = sheet.SheetView.GridlineColor;
            Boolean oldViewGridLines = sheet.Core.SheetView.ShowObjects;
            // Headings are printed only when the whole sheet is exported and its page setup asks
            // for them; options below can still force them on or off.
            Boolean printRowHeadings = range == null && sheet.PageSetup.PrintHeadings;
            Boolean printColumnHeadings = range == null && sheet.PageSetup.PrintHeadings;
            Double scaleX = 1.0;
            // With a percentage page scale, the zoom becomes the starting scale (for example Zoom
            // 75 gives 0.75). Otherwise it stays at 1.
            if (sheet.PageSetup.IsPercentScale)
            {
                scaleX = this.GetZoom(printSheet);
            }

            // The Y scale follows the X scale unless options set ScaleY on its own.
            Double scaleY = scaleX;
            // Transparent export leaves the canvas clear; otherwise the canvas is white, as on
            // paper.
            Color backColor = transparent ? Color.Transparent : Color.White;

            // Each option left null keeps the value derived from page setup above.
            if (imageSaveOptions != null)
            {
                if (imageSaveOptions.ShowGridlines != null)
                {
                    // Gridline and black-and-white choices are written into the page settings
                    // object that the renderers read.
                    setup.PrintGridlines = imageSaveOptions.ShowGridlines.Value;
                }

                if (imageSaveOptions.BlackAndWhite != null)
                {
                    setup.BlackAndWhite = imageSaveOptions.BlackAndWhite.Value;
                }

                if (imageSaveOptions.ShowDrawingObjects != null)
                {
                    printDrawingObjects = imageSaveOptions.ShowDrawingObjects.Value;
                }

                if (imageSaveOptions.GridlineColor != null)
                {
                    // This colour is written on the sheet itself, because DrawSheet reads the
                    // gridline colour from the sheet; the old value saved above is written back
                    // after drawing.
                    sheet.SheetView.GridlineColor = imageSaveOptions.GridlineColor.Value;
                }

                if (imageSaveOptions.ShowRowHeadings != null)
                {
                    printRowHeadings = imageSaveOptions.ShowRowHeadings.Value;
                }

                if (imageSaveOptions.ShowColumnHeadings != null)
                {
                    printColumnHeadings = imageSaveOptions.ShowColumnHeadings.Value;
                }

                if (imageSaveOptions.ScaleX != null)
                {
                    scaleX = imageSaveOptions.ScaleX.Value;
                }

                if (imageSaveOptions.ScaleY != null)
                {
                    scaleY = imageSaveOptions.ScaleY.Value;
                }

                // In black-and-white mode a custom background colour is ignored, so the page stays
                // white or transparent before the grayscale pass.
                if (imageSaveOptions.BackgroundColor != null && !setup.BlackAndWhite)
                {
                    backColor = imageSaveOptions.BackgroundColor.Value;
                }
            }

            /* Make DocumentRenderer */
            GrapeCity.Documents.Excel.ViewModel.PageLayoutGroup documentRenderer = new GrapeCity.Documents.Excel.ViewModel.PageLayoutGroup(setup);
            // The sheet renderer covers the print area from its first to its last row and column,
            // with the drawing offset turned off and drawing objects shown according to
            // printDrawingObjects.
            GrapeCity.Documents.Excel.ViewModel.PageRenderer sheetRenderer = new GrapeCity.Documents.Excel.ViewModel.PageRenderer();
            sheetRenderer.Initialize(printSheet, printArea.Row, printArea.Column, printArea.LastRow, printArea.LastColumn, setup, false /* useDrawingOffset */, printDrawingObjects, null, false);
            // The document group owns every renderer added below and takes its overall size from
            // paperSize.
            documentRenderer.Children.Add(sheetRenderer);

            /* for additional Rendering */
            Workbook book = printSheet.Context.Workbook;
            // The row heading is as wide as the digit count of the last one-based row, with at
            // least three digits. For example, LastRow 12344 gives "12345" and 5 digits, while
            // LastRow 8 gives 3.
            Int32 rowHeadingWidth = Math.Max((printArea.LastRow + 1).ToString().Length, 3);
            // The heading width is the workbook's per-character PDF measure times that digit
            // count, plus a fixed fraction of the default style's font size.
            Double pixelColumnWidth = book.MeasureValue(ExportFormat.Pdf) * rowHeadingWidth + 0.36363636363636365 * book.GetDefinedStyle(0).Font.Size;
            GrapeCity.Documents.Excel.ViewModel.RowHeaderBuilder rowHeadingRenderer = new GrapeCity.Documents.Excel.ViewModel.RowHeaderBuilder();
            GrapeCity.Documents.Excel.ViewModel.ColumnHeaderBuilder colHeadingRenderer = new GrapeCity.Documents.Excel.ViewModel.ColumnHeaderBuilder();

            if (printRowHeadings)
            {
                // Row headings are loaded from ColumnRuns through compact indices; LastRow + 1 is
                // converted and then reduced by one, so the last compact index belongs to the last
                // printed row.
                Int32 firstRow = printSheet.ViewModel.ColumnRuns.ToCompactIndex(printArea.Row);
                Int32 lastRow = printSheet.ViewModel.ColumnRuns.ToCompactIndex(printArea.LastRow + 1) - 1;
                rowHeadingRenderer.Load(printSheet, printSheet.ViewModel.ColumnRuns.GetItems(firstRow, lastRow), pixelColumnWidth);
                documentRenderer.Children.Add(rowHeadingRenderer);
                // The row heading column sits at the left, so the sheet moves right by its width
                // and the canvas grows by the same amount.
                sheetRenderer.X = rowHeadingRenderer.Width;
                paperSize.Width += (float)rowHeadingRenderer.Width;
            }

            if (printColumnHeadings)
            {
                // Column headings are loaded from RowRuns with the same compact-index conversion
                // as the row headings above.
                Int32 firstColumn = printSheet.ViewModel.RowRuns.ToCompactIndex(printArea.Column);
                Int32 lastColumn = printSheet.ViewModel.RowRuns.ToCompactIndex(printArea.LastColumn + 1) - 1;
                GrapeCity.Documents.Excel.ViewModel.IndexValuePair[] colLabels = printSheet.ViewModel.RowRuns.GetItems(firstColumn, lastColumn);
                colHeadingRenderer.Load(printSheet, colLabels, printSheet.ViewModel.DefaultSize, setup.Draft);
                documentRenderer.Children.Add(colHeadingRenderer);
                // The column heading band sits on top, so the sheet moves down by its height and
                // the canvas grows taller.
                sheetRenderer.Y = colHeadingRenderer.Height;
                paperSize.Height += (float)colHeadingRenderer.Height;
            }

            // With both headings present, each heading moves past the other one and an empty
            // corner frame fills the top-left cell where they meet.
            if (printRowHeadings && printColumnHeadings)
            {
                colHeadingRenderer.X = rowHeadingRenderer.Width;
                rowHeadingRenderer.Y = colHeadingRenderer.Height;
                GrapeCity.Documents.Excel.ViewModel.GridFrame cornerHeadingRenderer = new GrapeCity.Documents.Excel.ViewModel.GridFrame();
                cornerHeadingRenderer.Width = rowHeadingRenderer.Width;
                cornerHeadingRenderer.Height = colHeadingRenderer.Height;
                documentRenderer.Children.Add(cornerHeadingRenderer);
            }

            /* Create image */
            documentRenderer.Width = paperSize.Width;
            // For example, a layout of 540 by 300 points at scale 1 and ScaleFactor 1 becomes a
            // 721 by 401 pixel canvas: each side is rounded after scaling, and one extra pixel is
            // added.
            documentRenderer.Height = paperSize.Height;

            // Resolution is fixed to 96 dpi
            GrapeCity.Documents.Imaging.GcBitmap bitmap = new GrapeCity.Documents.Imaging.GcBitmap((Int32)Math.Round(paperSize.Width * ConversionFactor * scaleX) + 1, (Int32)Math.Round(paperSize.Height * ConversionFactor * scaleY * printSheet.Context.ScaleFactor) + 1, false, 96f, 96f, false);
            bitmap.ApplyLicenseKey(LicenseKey);
            // SVG goes through a vector graphics object; every other type is rasterized into the
            // bitmap.
            if (imageType != GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
            {
                using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = bitmap.CreateGraphics(backColor))
                {
                    // Gridlines are filled only when printing gridlines is on and draft mode is
                    // off.
                    this.DrawSheet(graphics, documentRenderer, book, printTransparentCell, scaleX, scaleY, printSheet, (setup.PrintGridlines) && !setup.Draft);
                }

                // Grayscale is applied to the finished pixels before encoding, so every format
                // except SVG gets the same monochrome result.
                if (setup.BlackAndWhite)
                {
                    ConvertToGrayscale(bitmap);
                }

                switch (imageType)
                {
                    case GrapeCity.Documents.Excel.Drawing.ImageType.PNG:
                        bitmap.SaveAsPng(stream);
                        break;
                    case GrapeCity.Documents.Excel.Drawing.ImageType.JPG:
                    case GrapeCity.Documents.Excel.Drawing.ImageType.JPEG:
                        // Resolution only changes the DPI recorded in the JPEG; the pixel size
                        // stays fixed. JPEG output is always written at quality 95.
                        if (imageSaveOptions != null)
                        {
                            if (imageSaveOptions.Resolution != null)
                            {
                                bitmap.SetDpi((float)imageSaveOptions.Resolution.Value, (float)imageSaveOptions.Resolution.Value);
                            }
                        }

                        bitmap.SaveAsJpeg(stream, null, 95);
                        break;
                    case GrapeCity.Documents.Excel.Drawing.ImageType.GIF:
                        bitmap.SaveAsGif(stream);
                        break;
                    // Any other raster type falls back to PNG.
                    default:
                        bitmap.SaveAsPng(stream);
                        break;
                }
            }
            else
            {
                // Create SVG
                GrapeCity.Documents.Svg.GcSvgGraphics graph = new GrapeCity.Documents.Svg.GcSvgGraphics((float)Math.Round(paperSize.Width * ConversionFactor * scaleX) + 1, (float)Math.Round(paperSize.Height * ConversionFactor * scaleY * printSheet.Context.ScaleFactor) + 1);
                graph.ApplyLicenseKey(LicenseKey);
                // A transparent background needs no fill, because the SVG canvas starts empty.
                if (backColor != Color.Transparent)
                {
                    graph.FillRectangle(new RectangleF(new PointF(0f, 0f), new SizeF((float)Math.Round(paperSize.Width * ConversionFactor * scaleX) + 1, (float)Math.Round(paperSize.Height * ConversionFactor * scaleY * printSheet.Context.ScaleFactor) + 1)), backColor);
                }

                // Text stays as text in the SVG with precise character positions instead of being
                // converted to outlines.
                graph.DrawTextAsPath = false;
                graph.PreciseCharPositions = true;
                this.DrawSheet(graph, documentRenderer, book, printTransparentCell, scaleX, scaleY, printSheet, setup.PrintGridlines && !setup.Draft);

                // モノクロ印刷
                GrapeCity.Documents.Svg.GcSvgDocument document = graph.ToSvgDocument();
                // The grayscale filter edits the SVG element tree, so it can only be added after
                // the drawing has been turned into a document.
                if (setup.BlackAndWhite)
                {
                    ApplyGrayscaleFilter(document);
                }

                document.Save(stream);
            }

            /* restore settings */
            sheet.SheetView.GridlineColor = oldGridLineColor;
            // Restores the values captured before the options were applied, so the sheet's view
            // settings are the same after export as before.
            sheet.Core.SheetView.ShowObjects = oldViewGridLines;
        }

        /// <summary>
        /// Paints a prepared PageLayoutGroup onto any GcGraphics. SVG targets get
        /// PdfClosedShapeRenderer, and every other target gets PdfShapeRenderer, both using the
        /// shared font collection and the workbook's format culture. The graphics transform is
        /// scaled here and not restored, so the caller's graphics object keeps that transform
        /// afterwards.
        /// </summary>
        public void DrawSheet(GrapeCity.Documents.Drawing.GcGraphics graphics, GrapeCity.Documents.Excel.ViewModel.PageLayoutGroup documentRenderer, Workbook book, Boolean showWatermark, Double scaleX, Double scaleY, PrintSheetPage printSheet, Boolean fillGridlines)
        {
            ViewModelRendererBase renderer;
            if (graphics is GcSvgGraphics)
            {
                /* Resolution is fixed to 96 dpi */
                renderer = new PdfClosedShapeRenderer(graphics, GetFontCollection(), null, book.FormatCulture.cg);
            }
            else
            {
                /* Resolution is fixed to 96 dpi */
                renderer = new PdfShapeRenderer(graphics, GetFontCollection(), null, book.FormatCulture.cg);
            }

            GrapeCity.Documents.Excel.ViewModel.DrawingElement pages = documentRenderer.CreateElement();

            // With gridlines on, a one-unit stroke in the sheet's gridline colour is drawn around
            // the whole document. It is grouped with the pages so one draw call paints both.
            if (fillGridlines)
            {
                Color2 gridColor = Color2.b(printSheet.Sheet.SheetView.GridlineColor.ToArgb());
                GrapeCity.Documents.Excel.ViewModel.StrokeShape background = new GrapeCity.Documents.Excel.ViewModel.StrokeShape(new DoubleRect(0, 0, documentRenderer.Width, documentRenderer.Height), gridColor, 1.0);
                pages = new GrapeCity.Documents.Excel.ViewModel.DrawingContainer { Elements = { pages, background } };
            }

            // The watermark text is looked up only when showWatermark is true; otherwise watermark
            // stays null and nothing is added.
            String watermark = showWatermark ? GetImageWatermarkText(book.WorkbookModel as WorkbookDocument) : null;

            if (pages != null)
            {
                // The vertical scale also includes the context's ScaleFactor, which undoes the
                // division of the paper height in SaveSheetImage.
                graphics.Transform *= Matrix3x2.CreateScale((Single)scaleX, (Single)(scaleY * printSheet.Context.ScaleFactor));

                /* Since the page resolution is supposed to be 96dpi */
                graphics.Transform *= Matrix3x2.CreateScale((Single)(96d / 72), (Single)(96d / 72));

                // Prepare runs before drawing so the element tree is laid out first. LastFontSize
                // is reset to -1 on each new renderer before it draws anything.
                pages.Prepare();
                renderer.LastFontSize = -1d;
                renderer.DrawElement(pages);

                // The watermark is drawn after the sheet and under the same scaled transform, so
                // it sits on top of the content, centred, in 11-point red Times.
                if (!String.IsNullOrEmpty(watermark))
                {
                    var textFormat = new GrapeCity.Documents.Text.TextFormat() { RecalcFontSizeForFallbackFonts = false, SkipNormalization = true };
                    textFormat.Font = GrapeCity.Documents.Pdf.StandardFonts.Times;
                    textFormat.FontSize = 11;
                    textFormat.ForeColor = Color.Red;

                    var textLayout = graphics.CreateTextLayout();
                    if (GetFontCollection() is FontCollection) textLayout.FontCollection = GetFontCollection() as FontCollection;
                    textLayout.Append(watermark, textFormat);
                    textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                    textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                    textLayout.JustifiedTextExtension = 0;
                    textLayout.PerformLayout(true);
                    graphics.DrawTextLayout(textLayout, new PointF(0, 0));
                }
            }
        }

        /// <summary>
        /// Converts the page setup zoom percentage to a factor; for example 150 gives 1.5.
        /// </summary>
        private Double GetZoom(PrintSheetPage sheet)
        {
            return sheet.Sheet.PageSetup.Zoom / 100d;
        }

        /// <summary>
        /// 選択したグラフィック オブジェクトを PNG ファイルに保存します。
        /// </summary>
        public void SaveShapeAsPng(System.IO.Stream stream, GrapeCity.Documents.Excel.Drawing.ShapeBase shape)
        {
            // publishForGdi is true here, which makes DrawShape skip the watermark.
            SaveShape(stream, shape, GrapeCity.Documents.Excel.Drawing.ImageType.PNG, true /* publishForGdi */, null);
        }

        /// <summary>
        /// 選択したグラフィック オブジェクトを各イメージ形式で保存します。
        /// </summary>
        public void SaveShapeAsImage(System.IO.Stream stream, GrapeCity.Documents.Excel.Drawing.ShapeBase shape, GrapeCity.Documents.Excel.Drawing.ImageType imageType, ImageSaveOptions imageSaveOptions)
        {
            // Delegates to SaveShape with the watermark enabled and the caller's options.
            SaveShape(stream, shape, imageType, false /* publishForGdi */, imageSaveOptions);
        }

        private void SetupSize(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect bounds, DoubleRect baseRectangle)
        {
            if (shape is GrapeCity.Documents.Excel.Drawing.GroupShape)
            {
                GrapeCity.Documents.Excel.Drawing.GroupShape groupShape = (GrapeCity.Documents.Excel.Drawing.GroupShape)shape;
                GrapeCity.Documents.Excel.Drawing.ShapeCollection shapes =
                    groupShape.GroupItems;
                for (Int32 i = 0; i < shapes.ShapeCount; i++)
                {
                    SetupSize(shapes[i], shapes[i].BoundingBox, shapes[i].RotatedBoundingBox);
                }
            }
            else
            {
                ShapeGeometry result = new GrapeCity.Documents.Excel.ViewModel.ShapeGeometry(shape, bounds, baseRectangle);
                baseRectangle = shape.RotatedBoundingBox;
            }
        }

        /// <summary>
        /// 選択したグラフィック オブジェクトを各イメージ形式で保存します。
        /// </summary>
        public void SaveShape(System.IO.Stream stream, GrapeCity.Documents.Excel.Drawing.ShapeBase shape, GrapeCity.Documents.Excel.Drawing.ImageType imageType, Boolean publishForGdi, ImageSaveOptions imageSaveOptions)
        {
            // The canvas is sized from the rotated bounding box plus a border on every side,
            // because a rotated or stroked shape reaches beyond its plain bounds. DrawShape does
            // the drawing, and the encoding matches SaveSheetImage except that grayscale happens
            // only when BlackAndWhite is explicitly true.
            DoubleRect bounds = shape.BoundingBox;
            DoubleRect baseRectangle = shape.RotatedBoundingBox;

            SetupSize(shape, bounds, baseRectangle);

            // Origin-based copies of both rectangles let the shape draw at (0,0) of the canvas;
            // the original rectangles are still passed for the rotation offset test.
            DoubleRect offsetBounds = new DoubleRect(0, 0, bounds.Width, bounds.Height);
            DoubleRect offsetBaseRectangle = new DoubleRect(0, 0, baseRectangle.Width, baseRectangle.Height);
            // A missing line or a zero weight adds no border margin.
            Double borderWeight = (shape.Line != null && shape.Line.Weight > 0) ? shape.Line.Weight : 0;

            Double scaleX = 1.0;
            Double scaleY = 1.0;

            // Shape images default to a transparent background, unlike sheet images, which default
            // to white.
            Color backColor = Color.Transparent;

            if (imageSaveOptions != null)
            {
                if (imageSaveOptions.ScaleX.HasValue)
                {
                    scaleX = imageSaveOptions.ScaleX.Value;
                }

                if (imageSaveOptions.ScaleY.HasValue)
                {
                    scaleY = imageSaveOptions.ScaleY.Value;
                }

                if (imageSaveOptions.BackgroundColor.HasValue)
                {
                    backColor = imageSaveOptions.BackgroundColor.Value;
                }
            }

            if (imageType != GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
            {
                // For example, a rotated box 72 points wide with a 1-point line at scale 1 gives
                // (72 + 2) * 1.333 = 98.67, which rounds up to 99 pixels.
                Int32 width = (Int32)Math.Ceiling((baseRectangle.Width + borderWeight * 2) * ConversionFactor * scaleX);
                Int32 height = (Int32)Math.Ceiling((baseRectangle.Height + borderWeight * 2) * ConversionFactor * scaleY);

                // The bitmap and its graphics are disposed after encoding, so the stream must be
                // written inside this block.
                using (GrapeCity.Documents.Imaging.GcBitmap bitmap = new GrapeCity.Documents.Imaging.GcBitmap(width, height, false, 96f, 96f, false))
                {
                    bitmap.ApplyLicenseKey(LicenseKey);
                    using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = bitmap.CreateGraphics(backColor))
                    {
                        DrawShape(graphics, bounds, baseRectangle, offsetBounds, offsetBaseRectangle, shape, imageType, publishForGdi, scaleX, scaleY);
                    }

                    // Only an explicit true turns on grayscale; a null or false BlackAndWhite
                    // keeps the colours.
                    if (imageSaveOptions != null)
                    {
                        if (imageSaveOptions.BlackAndWhite != null)
                        {
                            if (imageSaveOptions.BlackAndWhite.Value)
                            {
                                ConvertToGrayscale(bitmap);
                            }
                        }
                    }

                    switch (imageType)
                    {
                        case GrapeCity.Documents.Excel.Drawing.ImageType.PNG:
                            bitmap.SaveAsPng(stream);
                            break;
                        case GrapeCity.Documents.Excel.Drawing.ImageType.JPG:
                        case GrapeCity.Documents.Excel.Drawing.ImageType.JPEG:
                            if (imageSaveOptions != null)
                            {
                                if (imageSaveOptions.Resolution != null)
                                {
                                    bitmap.SetDpi((float)imageSaveOptions.Resolution.Value, (float)imageSaveOptions.Resolution.Value);
                                }
                            }

                            // Same JPEG handling as for sheets: quality 95, with the DPI changed
                            // only when Resolution is set.
                            bitmap.SaveAsJpeg(stream, null, 95);
                            break;
                        case GrapeCity.Documents.Excel.Drawing.ImageType.GIF:
                            bitmap.SaveAsGif(stream);
                            break;
                        default:
                            bitmap.SaveAsPng(stream);
                            break;
                    }
                }
            }
            else
            {
                // The SVG canvas uses the same rounded-up size as the bitmap branch.
                using (GrapeCity.Documents.Svg.GcSvgGraphics graphics = new GrapeCity.Documents.Svg.GcSvgGraphics((Single)Math.Ceiling((baseRectangle.Width + borderWeight * 2) * ConversionFactor * scaleX), (Single)Math.Ceiling((baseRectangle.Height + borderWeight * 2) * ConversionFactor * scaleY)))
                {
                    graphics.ApplyLicenseKey(LicenseKey);
                    if (backColor != Color.Transparent)
                    {
                        graphics.FillRectangle(new RectangleF(new PointF(0, 0), new SizeF((Single)Math.Round((baseRectangle.Width + borderWeight * 2) * ConversionFactor * scaleX) + 1, (Single)Math.Round((baseRectangle.Height + borderWeight * 2) * ConversionFactor * scaleY) + 1)), backColor);
                    }

                    // Text stays as text in the SVG rather than being drawn as paths.
                    graphics.DrawTextAsPath = false;
                    DrawShape(graphics, bounds, baseRectangle, offsetBounds, offsetBaseRectangle, shape, imageType, publishForGdi, scaleX, scaleY);
                    GrapeCity.Documents.Svg.GcSvgDocument document = graphics.ToSvgDocument();

                    // モノクロ印刷
                    if (imageSaveOptions != null)
                    {
                        if (imageSaveOptions.BlackAndWhite != null)
                        {
                            if (imageSaveOptions.BlackAndWhite.Value)
                            {
                                // The filter is added to the finished SVG document, after
                                // DrawShape has painted everything.
                                ApplyGrayscaleFilter(document);
                            }
                        }
                    }

                    document.Save(stream);
                }
            }
        }


        /// <summary>
        /// SVGドキュメントにグレースケールのフィルターを追加します。
        /// </summary>
        /// <param name="document">SVGドキュメントクラス</param>
        public void ApplyGrayscaleFilter(GrapeCity.Documents.Svg.GcSvgDocument document)
        {
            // Does nothing for a null document or a document without a root. Otherwise it points
            // the root's filter attribute at the id "grayscale" and appends the matching filter
            // element as a child of the root.
            if (document != null && document.RootSvg != null)
            {
                if (document.RootSvg.CustomAttributes == null)
                {
                    document.RootSvg.CustomAttributes = new System.Collections.Generic.List<GrapeCity.Documents.Svg.SvgCustomAttribute>();
                }

                document.RootSvg.CustomAttributes.Add(new SvgCustomAttribute("filter", "url(#grayscale)", null));
                GrapeCity.Documents.Svg.SvgCustomElement filter = new GrapeCity.Documents.Svg.SvgCustomElement("filter", "http://www.w3.org/2000/svg");
                filter.CustomAttributes = new System.Collections.Generic.List<GrapeCity.Documents.Svg.SvgCustomAttribute>
                {
                    new SvgCustomAttribute("id", "grayscale", null)
                };

                // Each output red, green and blue value is 0.3333 times the sum of the input
                // channels, and the last row keeps alpha unchanged. For example, pure red (255, 0,
                // 0) becomes about (85, 85, 85).
                GrapeCity.Documents.Svg.SvgCustomElement feColorMatrix = new GrapeCity.Documents.Svg.SvgCustomElement("feColorMatrix", "http://www.w3.org/2000/svg");
                feColorMatrix.CustomAttributes = new System.Collections.Generic.List<GrapeCity.Documents.Svg.SvgCustomAttribute>
                {
                    new SvgCustomAttribute("type", "matrix", null),
                    new SvgCustomAttribute("values", "0.3333 0.3333 0.3333 0 0 0.3333 0.3333 0.3333 0 0 0.3333 0.3333 0.3333 0 0 0 0 0 1 0", null)
                };

                filter.Children.Add(feColorMatrix);

                document.RootSvg.Children.Add(filter);
            }
        }

        /// <summary>
        /// ビットマップのモノクロ変換処理<br/>
        /// 各ピクセルの明度（R 29.9%、G 58.7%、B 11.4%）をR, G, Bに設定します。アルファ値は保持します。
        /// </summary>
        /// <param name="bitmap">ビットマップ</param>
        public void ConvertToGrayscale(GrapeCity.Documents.Imaging.GcBitmap bitmap)
        {
            // Works in place, pixel by pixel, on 32-bit values whose low byte is weighted as blue
            // and bits 16 to 23 as red. For example, 0xFF804020 gives 32*0.114 + 64*0.587 +
            // 128*0.299 = 79.49, which truncates to 79 (0x4F), so the pixel becomes 0xFF4F4F4F. A
            // null bitmap is ignored.
            if (bitmap != null)
            {
                System.Int32 width = bitmap.PixelWidth;
                System.Int32 height = bitmap.PixelHeight;
                for (Int32 x = 0; x < width; x++)
                {
                    for (Int32 y = 0; y < height; y++)
                    {

                        UInt32 color = bitmap[x, y];
                        UInt32 gray = (UInt32)(
                            ((color & byte.MaxValue) * .114) +
                            (((color >> 8) & byte.MaxValue) * .587) +
                            (((color >> 16) & byte.MaxValue) * .299));

                        // The weights add up to 1, so the sum never goes above 255; the mask keeps
                        // the value to one byte before it is copied into three channels.
                        gray &= byte.MaxValue;

                        // The gray byte is written into blue, green and red, while the top byte
                        // keeps the original alpha.
                        bitmap[x, y] = (
                            gray +
                            (gray << 8) +
                            (gray << 16) +
                            (color >> 24 << 24)
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Draws one shape at the canvas origin. It picks the renderer from the image type, shifts
        /// and scales the transform, and sends the shape to the matching Render method by type. The
        /// transform is restored before the watermark, so the watermark is drawn unscaled.
        /// </summary>
        public void DrawShape(GrapeCity.Documents.Drawing.GcGraphics graphics, DoubleRect bounds, DoubleRect baseRectangle, DoubleRect offsetBounds, DoubleRect offsetBaseRectangle, GrapeCity.Documents.Excel.Drawing.ShapeBase shape, GrapeCity.Documents.Excel.Drawing.ImageType imageType, Boolean publishForGdi, Double scaleX, Double scaleY)
        {
            // The caller's transform is saved so the shifts and scales below affect only the shape
            // drawing.
            Matrix3x2 transform = graphics.Transform;
            ViewModelRendererBase renderer;
            if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
            {
                renderer = new PdfClosedShapeRenderer(graphics, GetFontCollection(), null, false);
            }
            else
            {
                renderer = new PdfShapeRenderer(graphics, GetFontCollection(), null, false);
            }

            // If the rotated box reaches above or to the left of the plain bounds, the drawing
            // moves by the difference. For example, bounds.Left 100 and a rotated Left of 90 give
            // a 10-unit shift to the right, so the rotated corners stay on the canvas.
            if (baseRectangle.Top < bounds.Top || baseRectangle.Left < bounds.Left)
            {
                Double x = bounds.Left - baseRectangle.Left;
                Double y = bounds.Top - baseRectangle.Top;

                graphics.Transform *= Matrix3x2.CreateTranslation((Single)x, (Single)y);
            }

            // The user scale comes first and the 72-to-96 conversion second; both are multiplied
            // into the translated transform.
            graphics.Transform *= Matrix3x2.CreateScale((Single)scaleX, (Single)scaleY);
            /* Change Contents ResolutionForPDF From 72 to 96: */
            graphics.Transform *= Matrix3x2.CreateScale((Single)(96d / 72), (Single)(96d / 72));

            if (shape is GrapeCity.Documents.Excel.Drawing.PictureShape)
            {
                // 画像
                RenderPicture(shape, renderer, offsetBounds, imageType == GrapeCity.Documents.Excel.Drawing.ImageType.GIF);
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.AutoShape2 || shape is GrapeCity.Documents.Excel.Drawing.ConnectorShape)
            {
                // テキスト
                RenderTextShape(shape, offsetBounds, offsetBaseRectangle, renderer);
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.ChartShape)
            {
                // Charts whose kind does not support regular axes are left out, so their image
                // holds only the background and the watermark.
                if (GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.SupportsRegularAxes(((GrapeCity.Documents.Excel.Drawing.ChartShape)shape).Extension.ChartKind))
                {
                    RenderChart(shape, offsetBounds, renderer);
                }
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.GroupShape)
            {
                // A group is drawn member by member through RenderGroup, passing on whether the
                // target is GIF.
                RenderGroup(shape as GrapeCity.Documents.Excel.Drawing.GroupShape, renderer, imageType == GrapeCity.Documents.Excel.Drawing.ImageType.GIF);
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.GroupModel)
            {
                // スライサー
                RenderSlicer(shape, offsetBounds, renderer);
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.PictureShape2)
            {
                // デジタル署名
                RenderSignature(shape, offsetBounds, renderer);
            }
            else if (shape is GrapeCity.Documents.Excel.Drawing.FormControlShape)
            {
                // フォームコントロール
                RenderFormControl(shape, offsetBounds, renderer);
            }

            // 変形情報を戻す
            graphics.Transform = transform;

            // publishForGdi turns the watermark off. Otherwise the licence text of the shape's
            // workbook is drawn centred at the canvas origin.
            String watermark = publishForGdi ? null : GetImageWatermarkText(shape.OwnerWorksheet.WorkbookModel as WorkbookDocument);
            if (!String.IsNullOrEmpty(watermark))
            {
                var textFormat = new GrapeCity.Documents.Text.TextFormat() { RecalcFontSizeForFallbackFonts = false };
                textFormat.Font = GrapeCity.Documents.Pdf.StandardFonts.Times;
                textFormat.FontSize = 11;
                textFormat.ForeColor = Color.Red;

                var textLayout = graphics.CreateTextLayout();
                if (GetFontCollection() is FontCollection) textLayout.FontCollection = GetFontCollection() as FontCollection;
                textLayout.Append(watermark, textFormat);
                textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                textLayout.JustifiedTextExtension = 0;
                textLayout.PerformLayout(true);
                graphics.DrawTextLayout(textLayout, new PointF(0, 0));
            }
        }

        /// <summary>
        /// Looks up the control with the shape's name in the sheet's Controls and builds its
        /// element inside the given rectangle, using the font of the workbook's style 0 as the
        /// default. It then prepares the element and draws it.
        /// </summary>
        private static void RenderFormControl(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle, ViewModelRendererBase renderer)
        {
            Worksheet2 sheet = (Worksheet2)shape.OwnerWorksheet.Loader;
            FontStyle2 defaultFont = sheet.Book.GetDefinedStyle(0).Font;
            GrapeCity.Documents.Excel.ViewModel.DrawingElement pages =
                GrapeCity.Documents.Excel.ViewModel.FormControlBase.CreateControl(sheet.Controls[shape.Name], renderer, baseRectangle, defaultFont, null).CreateElement();
            pages.Prepare();
            renderer.DrawElement(pages);
        }

        /// <summary>
        /// Finds the workbook signature whose signature-line shape has the same ShapeGuid as this
        /// picture and draws its status view in the rectangle. Only the first match is drawn, and
        /// if nothing matches, nothing is drawn.
        /// </summary>
        private void RenderSignature(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle, ViewModelRendererBase renderer)
        {
            WorkbookDocument document = (WorkbookDocument)shape.OwnerWorksheet.Workbook;
            Workbook book = document.Workbook as Workbook;

            // Workbook.Signaturesコレクションに設定されているシグネチャを表示する。
            foreach (ISignature signature in book.Signatures)
            {
                GrapeCity.Documents.Excel.Drawing.IShape lineShape = signature.SignatureLineShape;
                // Signatures without a line shape are skipped before the GUIDs are compared.
                if (lineShape != null && ((GrapeCity.Documents.Excel.Drawing.PictureShape4)lineShape).PictureData.ClientData.ShapeGuid == ((GrapeCity.Documents.Excel.Drawing.PictureShape2)shape).ClientData.ShapeGuid)
                {
                    GrapeCity.Documents.Excel.ViewModel.SignatureStatusView data = new GrapeCity.Documents.Excel.ViewModel.SignatureStatusView(signature, baseRectangle, renderer, null, ((Worksheet2)shape.OwnerWorksheet.Loader).Book.GetDefinedStyle(0).Font);

                    GrapeCity.Documents.Excel.ViewModel.DrawingElement pages = data.CreateElement();
                    pages.Prepare();
                    renderer.DrawElement(pages);
                    break;
                }
            }
        }

        /// <summary>
        /// Rasterizes an already built element tree at 96 dpi onto a transparent canvas and writes
        /// it as PNG. The size is truncated, not rounded; for example, a 150.9-point width gives
        /// (int)201.2, which is 201 pixels.
        /// </summary>
        internal void SaveViewAsPng(System.IO.Stream stream, GrapeCity.Documents.Excel.ViewModel.CellRenderer data, GrapeCity.Documents.Excel.ViewModel.DrawingElement pages)
        {
            Int32 publishWidth = (Int32)(((GrapeCity.Documents.Excel.ViewModel.ViewModelItem)data).Width * ConversionFactor);
            Int32 publishHeight = (Int32)(((GrapeCity.Documents.Excel.ViewModel.ViewModelItem)data).Height * ConversionFactor);

            // Resolution is fixed to 96 dpi
            GrapeCity.Documents.Imaging.GcBitmap canvas = new GrapeCity.Documents.Imaging.GcBitmap(publishWidth, publishHeight, false, 96f, 96f, false);
            canvas.ApplyLicenseKey(LicenseKey);

            using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = canvas.CreateGraphics(Color.Transparent))
            {
                PdfShapeRenderer renderer = new PdfShapeRenderer(graphics, GetFontCollection(), null, false);
                /* 高解像印刷 */
                graphics.Transform *= Matrix3x2.CreateScale((Single)(96d / 72), (Single)(96d / 72));
                // Unlike DrawSheet and SaveViewAsSvg, this method neither calls Prepare nor resets
                // LastFontSize before drawing, so pages must arrive ready to draw.
                renderer.DrawElement(pages);
            }

            canvas.SaveAsPng(stream);
        }

        /// <summary>
        /// The width and height arrive in pixels and are turned into points with
        /// FormulaUtil.PixelsToPoints before the SVG canvas is created. The element tree is
        /// prepared, drawn with a closed-shape renderer and saved as SVG.
        /// </summary>
        internal void SaveViewAsSvg(System.IO.Stream stream, Double width, Double height, GrapeCity.Documents.Excel.ViewModel.DrawingElement pages)
        {
            Single publishWidth = (Single)FormulaUtil.PixelsToPoints(width);
            Single publishHeight = (Single)FormulaUtil.PixelsToPoints(height);
            GrapeCity.Documents.Svg.GcSvgGraphics graph = new GrapeCity.Documents.Svg.GcSvgGraphics(publishWidth, publishHeight);
            graph.ApplyLicenseKey(LicenseKey);

            // インライン図形をGCGraphicsに描画してSVGに出力
            PdfClosedShapeRenderer graphRender = new PdfClosedShapeRenderer(graph, GetFontCollection(), null, false);
            pages.Prepare();
            // The font size cache is reset before drawing, as in DrawSheet.
            graphRender.LastFontSize = -1;
            graphRender.DrawElement(pages);
            graph.ToSvgDocument().Save(stream);
        }

        /// <summary>
        /// Builds a barcode element sized to width and height times 96/72, then writes it as SVG,
        /// PNG, JPEG, GIF or ICO. The workbook's format culture is passed to the renderer.
        /// </summary>
        internal void SaveRangeImage(System.IO.Stream stream, GrapeCity.Documents.Excel.Drawing.ImageType imageType, BarcodeOptions2 barcode, Worksheet2 sheet, Double width, Double height)
        {
            // The element is built at pixel size, so the canvases below use the same scaled
            // dimensions and need no extra transform.
            GrapeCity.Documents.Excel.ViewModel.DrawingElement pages =
                    GrapeCity.Documents.Excel.ViewModel.BarcodeRenderer.CreateElement(barcode, sheet, width * ConversionFactor, height * ConversionFactor);

            if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
            {
                // Resolution is fixed to 96 dpi
                using (GrapeCity.Documents.Svg.GcSvgGraphics graph = new GrapeCity.Documents.Svg.GcSvgGraphics((Single)Math.Ceiling(width * ConversionFactor), (Single)Math.Ceiling(height * ConversionFactor)))
                {
                    graph.ApplyLicenseKey(LicenseKey);
                    // インライン図形をGCGraphicsに描画してSVGに出力
                    PdfClosedShapeRenderer graphRender = new PdfClosedShapeRenderer(graph, GetFontCollection(), null, sheet.Book.FormatCulture.cg);
                    graphRender.DrawElement(pages);
                    graph.ToSvgDocument().Save(stream);
                }
            }
            else
            {
                // Resolution is fixed to 96 dpi
                GrapeCity.Documents.Imaging.GcBitmap canvas = new GrapeCity.Documents.Imaging.GcBitmap((Int32)(width * ConversionFactor), (Int32)(height * ConversionFactor), false, 96f, 96f, false);
                // The raster canvas truncates the scaled size, while the SVG branch rounds it up.
                canvas.ApplyLicenseKey(LicenseKey);
                using (GrapeCity.Documents.Imaging.GcBitmapGraphics graphics = canvas.CreateGraphics(Color.Transparent))
                {
                    PdfShapeRenderer renderer = new PdfShapeRenderer(graphics, GetFontCollection(), null, sheet.Book.FormatCulture.cg);
                    renderer.DrawElement(pages);
                }

                // PNG, JPEG, GIF and ICO are written; for any other raster type the barcode is
                // drawn but nothing reaches the stream.
                if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.PNG)
                {
                    canvas.SaveAsPng(stream);
                }
                else if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.JPG || imageType == GrapeCity.Documents.Excel.Drawing.ImageType.JPEG)
                {
                    // Barcodes are written at JPEG quality 100, higher than the 95 used for sheets
                    // and shapes.
                    canvas.SaveAsJpeg(stream, null, 100);
                }
                else if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.GIF)
                {
                    canvas.SaveAsGif(stream);
                }
                else if (imageType == GrapeCity.Documents.Excel.Drawing.ImageType.ICO)
                {
                    canvas.SaveAsIco(stream);
                }
            }
        }

        /// <summary>
        /// Renders a text box, auto shape or connector.
        /// </summary>
        /// <param name="shape">shape to be published</param>
        /// <param name="baseRectangle">size of baserectangle</param>
        /// <param name="bounds">Boundary rectangle</param>
        /// <param name="renderer">GraphicsRenderer</param>
        private void RenderTextShape(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle, DoubleRect bounds, ViewModelRendererBase renderer)
        {
            // The shape's RotatedBoundingBox is saved here and written back after drawing, so the
            // shape is left with the same box it had before.
            DoubleRect savedRectangle = shape.RotatedBoundingBox;

            Double borderWeight = (shape.Line.Weight > 0) ? shape.Line.Weight : 0;

            // Both rectangles move inward by the line weight. This matches the two-border margin
            // that SaveShape adds to the canvas, so the outline is not cut at the top-left edge.
            baseRectangle.Offset(borderWeight, borderWeight);
            bounds.Offset(borderWeight, borderWeight);

            // The view builder receives the shape geometry, the target rectangle, an empty
            // rectangle and fresh default page settings, so the sheet's print settings do not
            // affect shape images.
            GrapeCity.Documents.Excel.ViewModel.ShapeViewBuilder builder = new GrapeCity.Documents.Excel.ViewModel.ShapeViewBuilder(new ShapeGeometry(shape, baseRectangle, bounds), baseRectangle, new DoubleRect(0, 0, 0, 0), new PageSettings());

            GrapeCity.Documents.Excel.ViewModel.DrawingElement element = builder.CreateElement();
            renderer.DrawElement(element);

            shape.RotatedBoundingBox = savedRectangle;
        }

        /// <summary>
        /// Renders a chart shape.
        /// </summary>
        /// <param name="shape">shape to be published</param>
        /// <param name="baseRectangle">size of baserectangle</param>
        /// <param name="renderer">GraphicsRenderer</param>
        private void RenderChart(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle, ViewModelRendererBase renderer)
        {
            // The chart options are built for the target height, and a chart view and an optional
            // border are drawn into the rectangle after it moves inward by the line weight.
            Double borderWeight = (shape.Line.Weight > 0) ? shape.Line.Weight : 0;
            baseRectangle.Offset(borderWeight, borderWeight);

            GrapeCity.Documents.Excel.ViewModel.ChartOptionsBuilder exchart = new GrapeCity.Documents.Excel.ViewModel.ChartOptionsBuilder(shape as GrapeCity.Documents.Excel.Drawing.ChartShape, shape.OwnerWorksheet, baseRectangle.Height);
            // A chart with no width or height is skipped entirely, border included.
            if (baseRectangle.Width > 0 && baseRectangle.Height > 0)
            {
                GrapeCity.Documents.Excel.ViewModel.ChartScaler chartView = new GrapeCity.Documents.Excel.ViewModel.ChartScaler(baseRectangle, shape.OwnerWorksheet.Loader as Worksheet2, exchart.TextStyles, exchart.AllOptions, exchart.RuleActionOptions);
                chartView.Shape = ((GrapeCity.Documents.Excel.Drawing.ChartShape)shape).Extension;
                chartView.Options = exchart.DvOption;
                renderer.DrawElement(chartView);

                GrapeCity.Documents.Excel.Drawing.ILineFormat chartLine = ((GrapeCity.Documents.Excel.Drawing.ChartShape)shape).Extension.ChartFormat.ChartFormat.Line;

                // The border is drawn only for a set, non-automatic line colour, using that
                // colour, weight, cap, join and dash style over the same rectangle as the chart.
                if (chartLine.Color != null && chartLine.Color.ColorType != GrapeCity.Documents.Excel.Drawing.SolidColorType.Automatic)
                {
                    GrapeCity.Documents.Excel.ViewModel.StrokeShape chartBorder = new GrapeCity.Documents.Excel.ViewModel.StrokeShape(baseRectangle, (Color2)chartLine.Color.RGB, chartLine.Weight);
                    chartBorder.CapStyle = chartLine.CapStyle;
                    chartBorder.JoinStyle = chartLine.JoinStyle;
                    chartBorder.DashStyle = chartLine.DashStyle;

                    renderer.DrawElement(chartBorder);
                }
            }
        }

        /// <summary>
        /// Scans every slicer cache for a slicer whose name equals the shape's name and draws its
        /// layout in the rectangle, using the font of the workbook's style 0 as the default.
        /// </summary>
        private void RenderSlicer(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle, ViewModelRendererBase renderer)
        {
            foreach (Object cache in ((Worksheet2)shape.OwnerWorksheet.Loader).Book.SlicerCaches)
            {
                foreach (GrapeCity.Documents.Excel.ISlicer slicer in ((GrapeCity.Documents.Excel.ISlicerCache)cache).Slicers)
                {
                    if (shape.Name == slicer.Name)
                    {
                        GrapeCity.Documents.Excel.ViewModel.SlicerLayout2 data = new GrapeCity.Documents.Excel.ViewModel.SlicerLayout2(slicer, baseRectangle, renderer, null, ((Worksheet2)shape.OwnerWorksheet.Loader).Book.GetDefinedStyle(0).Font);

                        GrapeCity.Documents.Excel.ViewModel.DrawingElement pages = ((GrapeCity.Documents.Excel.ViewModel.ViewModelItem)data).CreateElement();
                        pages.Prepare();
                        renderer.DrawElement(pages);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws each member of a group at its position relative to the outermost group, since that
        /// group's corner is the canvas origin. Nested groups recurse with the same outermost
        /// origin. Form controls and signatures inside a group are not drawn here.
        /// </summary>
        private void RenderGroup(GrapeCity.Documents.Excel.Drawing.GroupShape shape, ViewModelRendererBase renderer, Boolean gif)
        {
            GrapeCity.Documents.Excel.Drawing.ShapeBase topmostGroupShape = shape;
            while (topmostGroupShape.Parent != null)
            {
                topmostGroupShape = topmostGroupShape.Parent;
            }

            foreach (GrapeCity.Documents.Excel.Drawing.ShapeBase item in shape.GroupItems)
            {
                DoubleRect bounds = item.BoundingBox;
                DoubleRect baseRectangle = item.RotatedBoundingBox;


                // For example, an outermost group at (100, 50) and a child at (130, 70) put the
                // child at (30, 20).
                bounds.Offset(-topmostGroupShape.BoundingBox.Left, -topmostGroupShape.BoundingBox.Top);
                baseRectangle.Offset(-topmostGroupShape.RotatedBoundingBox.Left, -topmostGroupShape.RotatedBoundingBox.Top);

                // Group members move back by their own line weight, because RenderPicture,
                // RenderTextShape and RenderChart move forward by it again. The child in the
                // example then starts at (28, 18) before that forward move when its weight is 2.
                if (item.Line.Weight > 0)
                {
                    bounds.Offset(-item.Line.Weight, -item.Line.Weight);
                    baseRectangle.Offset(-item.Line.Weight, -item.Line.Weight);
                }

                // 描画を行う
                if (item is GrapeCity.Documents.Excel.Drawing.PictureShape)
                {
                    // 画像
                    RenderPicture(item, renderer, bounds, gif);
                }
                else if (item is GrapeCity.Documents.Excel.Drawing.AutoShape2 || item is GrapeCity.Documents.Excel.Drawing.ConnectorShape)
                {
                    // オートシェイプまたはコネクター
                    RenderTextShape(item, bounds, baseRectangle, renderer);
                }
                else if (item is GrapeCity.Documents.Excel.Drawing.ChartShape)
                {
                    // グラフ
                    RenderChart(item, bounds, renderer);
                }
                else if (item is GrapeCity.Documents.Excel.Drawing.GroupShape)
                {
                    // グループ化図形
                    RenderGroup(item as GrapeCity.Documents.Excel.Drawing.GroupShape, renderer, gif);
                }
                else if (item is GrapeCity.Documents.Excel.Drawing.GroupModel)
                {
                    // スライサー
                    RenderSlicer(item, bounds, renderer);
                }
            }
        }

        /// <summary>
        /// Renders a picture shape with its border.
        /// </summary>
        /// <param name="shape">Shape to be published</param>
        /// <param name="renderer">GraphicsRenderer</param>
        /// <param name="baseRectangle">size of baserectangle</param>
        /// <param name="gif">gif publish or not</param>
        private void RenderPicture(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, ViewModelRendererBase renderer, DoubleRect baseRectangle, Boolean gif)
        {
            // Draws the picture with crop, rounded corners, rotation and flips, and transparency,
            // then its solid or gradient outline. EMF and WMF pictures draw nothing at all.
            GrapeCity.Documents.Excel.Drawing.PictureShape picture = (GrapeCity.Documents.Excel.Drawing.PictureShape)shape;
            // The crop offsets move the image origin, and the crop ratio getters supply the image
            // rectangle's width and height.
            Double left = baseRectangle.X + ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropOffsetX();
            Double top = baseRectangle.Y + ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropOffsetY();
            Double width = ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropWidthRatio();
            Double height = ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropHeightRatio();
            DoubleRect rect = new DoubleRect(left, top, width, height);

            Double borderWeight = (picture.Line.Weight > 0) ? picture.Line.Weight : 0;
            rect.Offset(borderWeight, borderWeight);

            System.Collections.Generic.List<System.Tuple<Double, Int32, System.Numerics.Vector2>> rotationInfos = new System.Collections.Generic.List<System.Tuple<Double, Int32, System.Numerics.Vector2>>();
            // Rotation and flip data is collected from the picture up through its parent groups;
            // the border shapes below reuse the same list.
            SearchRotationNodes(rotationInfos, picture, picture.BoundingBox);

            // 回転値の作成
            DoubleRect orgRect = new DoubleRect(baseRectangle.X, baseRectangle.Y, baseRectangle.Width + borderWeight, baseRectangle.Height + borderWeight);

            GrapeCity.Documents.Excel.Drawing.PictureFormat pictureFormat = (picture.PictureFormat as GrapeCity.Documents.Excel.Drawing.PictureFormat);
            // The method returns before anything is drawn, so a picture of this kind gets neither
            // content nor border in the image.
            if (pictureFormat.Type == GrapeCity.Documents.Excel.Drawing.ImageType.EMF || pictureFormat.Type == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
            {
                return;
            }

            System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath> clipPoints = new System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath>();
            // A non-zero Index turns on rounded corners: its value goes through
            // FormulaUtil.PointsToPixels and becomes the corner value of a round-rect path around
            // the picture's outer rectangle.
            if (pictureFormat.Index != 0)
            {
                Double angle = FormulaUtil.PointsToPixels(pictureFormat.Index, -1);
                clipPoints = GrapeCity.Documents.Excel.ViewModel.ShapeLayerBuilder.CreateRoundRectPath(orgRect, angle);
            }

            GrapeCity.Documents.Excel.ViewModel.ImageShape background = new GrapeCity.Documents.Excel.ViewModel.ImageShape(rect);
            background.Anchor = new DoubleRect?(rect);
            background.Outline = rect;

            // Grayscale and black-and-white colour types set IsFilled; other colour types leave it
            // false.
            background.IsFilled = pictureFormat.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.Grayscale || pictureFormat.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.BlackAndWhite;

            background.ImageData = pictureFormat.ImageData;
            background.Angle = picture.Rotation;
            background.FillFormat = picture.Fill;
            // GIF output gets opacity 0, while other formats take the picture's Transparency.
            background.Opacity = gif ? 0 : pictureFormat.Transparency;

            background.Points = rotationInfos;
            // 画像自体回転
            background.Layout = pictureFormat.Layout;
            background.ImageKind = pictureFormat.Type;
            // The clip paths are cloned for the image, and again for each border below, so
            // shifting one copy leaves clipPoints and the other copies unchanged.
            System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath> paths = new System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath>();
            foreach (GrapeCity.Documents.Excel.ViewModel.ShapePath item in clipPoints)
            {
                paths.Add(item.Clone());
            }

            background.Paths = paths;
            // The image and both kinds of border move by half the line weight, keeping image and
            // stroke on the same offset.
            background.ShiftPaths(borderWeight / 2, borderWeight / 2);
            renderer.DrawElement(background);

            // 画像枠取得
            switch (picture.Line.Type)
            {
                // 線単色
                case GrapeCity.Documents.Excel.Drawing.FillType.Solid:
                    // Solid borders are drawn only for a non-automatic colour on a picture that is
                    // not SVG.
                    if (picture.Line.Color.ColorType != GrapeCity.Documents.Excel.Drawing.SolidColorType.Automatic && pictureFormat.PictureType != GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
                    {
                        if (pictureFormat.Index != 0)
                        {
                            // A rounded picture gets a freeform outline that follows the same
                            // round-rect paths and carries the rotation handles.
                            GrapeCity.Documents.Excel.ViewModel.FreeformScaler lineInfo = new GrapeCity.Documents.Excel.ViewModel.FreeformScaler();
                            lineInfo.Host = new DoubleRect(0, 0, orgRect.Width, orgRect.Height);
                            lineInfo.Line = picture.Line;
                            lineInfo.Angle = picture.Line.Weight;
                            lineInfo.Rotation = picture.Rotation;
                            System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath> linePaths = new System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath>();
                            foreach (GrapeCity.Documents.Excel.ViewModel.ShapePath item in clipPoints)
                            {
                                linePaths.Add(item.Clone());
                            }

                            lineInfo.Paths = linePaths;
                            lineInfo.Translate(borderWeight / 2, borderWeight / 2);
                            lineInfo.IsLocked = true;

                            foreach (System.Tuple<Double, Int32, System.Numerics.Vector2> item in rotationInfos)
                            {
                                lineInfo.Handles.Add(new Tuple<double, int, Vector2>(item.Item1, item.Item2, item.Item3));
                            }

                            renderer.DrawElement(lineInfo);
                        }
                        else
                        {
                            // A square-cornered picture gets a stroked rectangle carrying the same
                            // cap, join, dash, rotation and flip data.
                            GrapeCity.Documents.Excel.ViewModel.StrokeShape border =
                                new GrapeCity.Documents.Excel.ViewModel.StrokeShape(orgRect, (Color2)picture.Line.Color.RGB, picture.Line.Weight);
                            border.CapStyle = picture.Line.CapStyle;
                            border.JoinStyle = picture.Line.JoinStyle;
                            border.DashStyle = picture.Line.DashStyle;
                            border.Angle = picture.Rotation;
                            foreach (System.Tuple<Double, Int32, System.Numerics.Vector2> item in rotationInfos)
                            {
                                border.Points.Add(new Tuple<double, int, Vector2>(item.Item1, item.Item2, item.Item3));
                            }

                            border.Translate(borderWeight / 2, borderWeight / 2);
                            renderer.DrawElement(border);
                        }
                    }

                    break;

                // 線グラデーション
                case GrapeCity.Documents.Excel.Drawing.FillType.Gradient:
                    // Gradient borders follow the same rounded or rectangular split as solid ones,
                    // but do not check the colour type or whether the picture is SVG.
                    if (pictureFormat.Index != 0)
                    {
                        GrapeCity.Documents.Excel.ViewModel.FreeformScaler borderInfo = new GrapeCity.Documents.Excel.ViewModel.FreeformScaler();
                        borderInfo.Host = new DoubleRect(0, 0, orgRect.Width, orgRect.Height);
                        borderInfo.Line = picture.Line;
                        borderInfo.Angle = picture.Line.Weight;
                        borderInfo.Rotation = picture.Rotation;
                        System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath> linePaths = new System.Collections.Generic.List<GrapeCity.Documents.Excel.ViewModel.ShapePath>();
                        foreach (GrapeCity.Documents.Excel.ViewModel.ShapePath item in clipPoints)
                        {
                            linePaths.Add(item.Clone());
                        }

                        borderInfo.Paths = linePaths;
                        borderInfo.Translate(borderWeight / 2, borderWeight / 2);
                        borderInfo.IsLocked = true;

                        foreach (System.Tuple<Double, Int32, System.Numerics.Vector2> item in rotationInfos)
                        {
                            borderInfo.Handles.Add(new Tuple<double, int, Vector2>(item.Item1, item.Item2, item.Item3));
                        }

                        renderer.DrawElement(borderInfo);
                    }
                    else
                    {
                        // A rectangular gradient border is drawn in the colour of the first
                        // gradient stop only, so at least one stop must exist.
                        GrapeCity.Documents.Excel.ViewModel.StrokeShape border = new GrapeCity.Documents.Excel.ViewModel.StrokeShape(orgRect, (Color2)picture.Line.GradientStops[0].Color.RGB, picture.Line.Weight);
                        border.CapStyle = picture.Line.CapStyle;
                        border.JoinStyle = picture.Line.JoinStyle;
                        border.DashStyle = picture.Line.DashStyle;

                        border.Angle = picture.Rotation;
                        foreach (System.Tuple<Double, Int32, System.Numerics.Vector2> item in rotationInfos)
                        {
                            border.Points.Add(new Tuple<double, int, Vector2>(item.Item1, item.Item2, item.Item3));
                        }

                        border.Translate(borderWeight / 2, borderWeight / 2);

                        renderer.DrawElement(border);
                    }

                    break;
            }
        }

        /// <summary>
        /// Recursion function to process rotation of shapes
        /// </summary>
        /// <param name="rotationInfos">list of rotation information</param>
        /// <param name="shape">target shape</param>
        /// <param name="baseRectangle">Base rectangle</param>
        private void SearchRotationNodes(System.Collections.Generic.List<System.Tuple<Double, Int32, System.Numerics.Vector2>> rotationInfos, GrapeCity.Documents.Excel.Drawing.ShapeBase shape, DoubleRect baseRectangle)
        {
            // Adds an entry for this shape if it is rotated or flipped, then repeats for each
            // parent with the parent's own BoundingBox, so entries go from the innermost shape to
            // the outermost. The centre is taken from the given rectangle; for example (10, 20,
            // 100, 40) gives (60, 40).
            if (shape.Rotation != 0 || shape.IsFlippedHorizontal || shape.IsFlippedVertical)
            {
                Double left = baseRectangle.Left;
                Double top = baseRectangle.Top;
                Double width = baseRectangle.Width;
                Double height = baseRectangle.Height;
                Vector2 center = default(Vector2);
                center.X = (float)(left + width * 0.5);
                center.Y = (float)(top + height * 0.5);
                // Flip code: 0 for none, 1 for vertical only, 2 for horizontal only, 3 for both.
                int flipFlag = 0;
                if (shape.IsFlippedVertical && shape.IsFlippedHorizontal)
                {
                    flipFlag = 3;
                }
                else if (shape.IsFlippedVertical)
                {
                    flipFlag = 1;
                }
                else if (shape.IsFlippedHorizontal)
                {
                    flipFlag = 2;
                }
                // The entry is added only when the shape's picture fill reports AllowsFillValue. A
                // rotated shape without it adds nothing, but its parents are still checked.
                if (((GrapeCity.Documents.Excel.Drawing.FillFormat)shape.Fill).PictureFill.AllowsFillValue)
                {
                    rotationInfos.Add(new Tuple<double, int, Vector2>(shape.Rotation, flipFlag, center));

                }
            }

            // The walk ends at a shape without a parent, so a top-level picture adds at most its
            // own entry.
            if (shape.Parent != null)
            {
                SearchRotationNodes(rotationInfos, shape.Parent, shape.Parent.BoundingBox);
            }
        }

        /// <summary>
        /// Exports several workbooks into one PDF: the pages of each workbook are paginated in
        /// turn, numbered across the combined list and written with no save options.
        /// </summary>
        public void SaveWorkbooksAsPdf(System.IO.Stream stream, System.Collections.Generic.IEnumerable<Workbook> workbookCollection)
        {
            var printManager = new PrintManager();
            System.Collections.Generic.List<WorkbookContext2> contextList = new System.Collections.Generic.List<WorkbookContext2>();
            foreach (var book in workbookCollection)
            {
                contextList.Add(printManager.GetWorkbookContext(book));
            }

            var pages = PdfExportHelper.PaginateSheets(contextList);
            PdfExportHelper.ApplyPageNumbering(pages);

            /* Save Pdf */
            PdfExportHelper.WritePdfPages(printManager, stream, pages);
        }

        /// <summary>
        /// Exports the whole workbook, or only the sheet at sheetIndexInWorkbook. Sheet size runs
        /// that pagination may touch are snapshotted first, and pages are paginated, numbered and
        /// written through WritePdfPages. The snapshotted sizes are then applied back to the
        /// sheets.
        /// </summary>
        public void SaveWorkbookAsPdf(System.IO.Stream stream, Workbook book, PdfSaveOptions saveOptions, System.Nullable<Int32> sheetIndexInWorkbook = default(System.Nullable<Int32>))
        {
            if (!sheetIndexInWorkbook.HasValue)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Save pdf of the workbook.");
            }
            else
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Save pdf of the worksheet(index): " + sheetIndexInWorkbook);
            }

            if (saveOptions != null)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "PdfSaveOptions: " + (saveOptions == null ? null : saveOptions.ToString()));
            }

            System.Collections.Generic.IList<PageInfo> pages = new System.Collections.Generic.List<PageInfo>();
            var printManager = new PrintManager();

            // Keyed by sheet. The first item holds the ColumnAxis size runs, the second the
            // ColumnAxis2 size runs, and either is null when its flag is off.
            var autoPrintableArrayVerticalFitInfos = new System.Collections.Generic.Dictionary<IWorksheet2, Tuple<RangeMap<Double>, RangeMap<Double>>>();
            foreach (IWorksheet2 sheet in book.WorkbookModel.Worksheets)
            {
                RangeMap<Double> x = null;
                RangeMap<Double> y = null;
                // Sheets without a setup object are skipped, and a sheet is recorded only when at
                // least one flag asks for a snapshot.
                if (sheet.PageSetup.Setup != null)
                {
                    // bestFitRows/bestFitColumns, held in useFirstPageNumber/fitToPage (PrintStep).
                    if (sheet.PageSetup.Setup.useFirstPageNumber)
                    {
                        x = sheet.ColumnAxis.SizeRuns.Clone();
                    }

                    if (sheet.PageSetup.Setup.fitToPage)
                    {
                        y = sheet.ColumnAxis2.SizeRuns.Clone();
                    }
                }

                if (x != null || y != null)
                {
                    autoPrintableArrayVerticalFitInfos.Add(sheet, new System.Tuple<RangeMap<Double>, RangeMap<Double>>(x, y));
                }
            }
            // One workbook context covers every sheet; the single-sheet path indexes its Pages
            // list directly.
            var sheetCollection = printManager.GetWorkbookContext(book);

            if (sheetIndexInWorkbook.HasValue)
            {
                Int32 sheetTopIndexInBook = sheetIndexInWorkbook.Value;
                // The single-sheet path paginates the requested index without the visibility check
                // that PaginateWorkbook applies, so a hidden sheet can still be exported by index.
                pages = PdfExportHelper.PaginateWorksheet(sheetCollection.Pages /* totalSheets */[sheetTopIndexInBook]);
            }
            else
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Paginate Start(Workbook)");
                pages = PdfExportHelper.PaginateWorkbook(sheetCollection);
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Paginate End(Workbook)");
            }
            PdfExportHelper.ApplyPageNumbering(pages);
            /* Save Pdf */
            PdfExportHelper.WritePdfPages(printManager, stream, pages, saveOptions);
            // After the PDF is written, each snapshotted axis is cleared and rebuilt span by span
            // from the clone, so sizes changed during export go back to their earlier values.
            if (autoPrintableArrayVerticalFitInfos.Count > 0)
            {
                foreach (var infoPair in autoPrintableArrayVerticalFitInfos)
                {
                    var sheet = infoPair.Key;
                    var x = infoPair.Value.Item1;
                    var y = infoPair.Value.Item2;
                    if (x != null)
                    {
                        sheet.ColumnAxis.SizeRuns.Clear();
                        foreach (TaggedSpan<Double> item in x)
                        {
                            sheet.ColumnAxis.ApplySize(item.Start, item.Length, item.Tag);
                        }
                    }
                    if (y != null)
                    {
                        sheet.ColumnAxis2.SizeRuns.Clear();
                        foreach (TaggedSpan<Double> item in y)
                        {
                            sheet.ColumnAxis2.ApplySize(item.Start, item.Length, item.Tag);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders a print job into a PDF stream. It paginates and numbers the pages, drops the
        /// ones skipped in pagination, clamps the requested page range and hands it to
        /// WritePrintPages. borderOffset and topOfFirstPage are passed through to the watermark
        /// placement.
        /// </summary>
        public void PrintWorkbook(System.IO.Stream stream, Workbook book, PrintOutOptions options, float borderOffset, float topOfFirstPage, System.Nullable<Int32> sheetIndexInWorkbook = default(System.Nullable<Int32>))
        {
            if (!sheetIndexInWorkbook.HasValue)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Print the workbook.");
            }
            else
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Print the worksheet(index): " + sheetIndexInWorkbook);
            }

            // Prepare
            System.Collections.Generic.IList<PageInfo> pages = new System.Collections.Generic.List<PageInfo>();
            var printManager = new PrintManager();
            var sheetCollection = printManager.GetWorkbookContext(book);

            // Paginate
            if (sheetIndexInWorkbook.HasValue)
            {
                Int32 sheetTopIndexInBook = sheetIndexInWorkbook.Value;
                pages = PdfExportHelper.PaginateWorksheet(sheetCollection.Pages /* totalSheets */[sheetTopIndexInBook]);
            }
            else
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Paginate Start(Workbook)");
                pages = PdfExportHelper.PaginateWorkbook(sheetCollection);
                Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, "Paginate End(Workbook)");
            }
            PdfExportHelper.ApplyPageNumbering(pages);
            // Page positions From and To count only the pages that survive pagination, not the
            // skipped ones.
            System.Collections.Generic.IList<PageInfo> targetPages = new System.Collections.Generic.List<PageInfo>();
            foreach (PageInfo page in pages)
            {
                if (!page.IsSkippedInPaginate)
                {
                    targetPages.Add(page);
                }
            }

            // Print
            Int32 first = 1;
            Int32 last = targetPages.Count;

            // Reversed bounds are swapped and both are clamped to 1 through the page count. For
            // example, From 5 and To 2 on 10 pages print 2 to 5, and To 99 becomes 10.
            Int32? from = options.From;
            Int32? to = options.To;
            // When either bound is null this lifted comparison is false, so a single bound is
            // never swapped with a missing one.
            if (options.From > options.To)
            {
                from = options.To;
                to = options.From;
            }
            if (from != null)
            {
                Int32 fromValue = from.Value;
                first = Math.Max(1, Math.Min(targetPages.Count, fromValue));
            }
            if (to != null)
            {
                Int32 toValue = to.Value;
                last = Math.Max(1, Math.Min(targetPages.Count, toValue));
            }
            // first and last are one-based page positions in targetPages.
            PdfExportHelper.WritePrintPages(printManager, stream, targetPages, options, borderOffset, topOfFirstPage, first, last);
        }

        /// <summary>
        /// 複数のブックのページネートを行います。
        /// </summary>
        public static System.Collections.Generic.IList<PageInfo> PaginateSheets(System.Collections.Generic.IEnumerable<WorkbookContext2> contexts)
        {
            // Workbooks are paginated in the order given, and their pages are joined in that
            // order.
            var pages = new System.Collections.Generic.List<PageInfo>();

            foreach (var context in contexts)
            {
                pages.AddRange(PaginateWorkbook(context));
            }

            return pages;
        }

        /// <summary>
        /// Any sheet whose Visible value is not Visibility.Visible is skipped; visible sheets add
        /// their pages in sheet order.
        /// </summary>
        public static System.Collections.Generic.IList<PageInfo> PaginateWorkbook(WorkbookContext2 context)
        {
            var pages = new System.Collections.Generic.List<PageInfo>();

            foreach (var sheet in context.Pages /* totalSheets */)
            {
                if (sheet.Sheet.Visible == Visibility.Visible)
                {
                    pages.AddRange(PaginateWorksheet(sheet));
                }
            }

            return pages;
        }

        /// <summary>
        /// A null area lets the paginator use the sheet's own print settings.
        /// </summary>
        public static System.Collections.Generic.IList<PageInfo> PaginateWorksheet(PrintSheetPage sheet)
        {
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(sheet);
            return paginator.Paginate(null);
        }

        /// <summary>
        /// Paginates only the given area of the sheet instead of the sheet's own print range.
        /// </summary>
        public static System.Collections.Generic.IList<PageInfo> PaginateRange(PrintSheetPage sheet, IRange area)
        {
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(sheet);
            return paginator.Paginate(area);
        }

        /// <summary>
        /// Numbers every page with no first or last limits, through
        /// PagePaginator.AssignPageNumbers.
        /// </summary>
        public static void ApplyPageNumbering(System.Collections.Generic.IList<PageInfo> pages)
        {
            GrapeCity.Documents.Excel.ViewModel.PagePaginator.AssignPageNumbers(pages, null, null);
        }

        /// <summary>
        /// Same as ApplyPageNumbering but passes firstPage and lastPage to
        /// PagePaginator.AssignPageNumbers.
        /// </summary>
        public static void ApplyPageNumberingRange(System.Collections.Generic.IList<PageInfo> pages, Int32 firstPage, Int32 lastPage)
        {
            GrapeCity.Documents.Excel.ViewModel.PagePaginator.AssignPageNumbers(pages, firstPage, lastPage);
        }

        /// <summary>
        /// ページを PDF 形式で保存します。
        /// </summary>
        public static void WritePdfPages(PrintManager printManager, System.IO.Stream stream, System.Collections.Generic.IList<PageInfo> pages, PdfSaveOptions saveOptions = null)
        {
            // An empty list is rejected before any document exists, with the same error that is
            // raised when every page ends up skipped.
            if (pages == null || pages.Count == 0)
            {
                string message = ResourceStrings.ExceptionPdfNoContentToPrint2;
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, message);
                throw new System.InvalidOperationException(message);
            }

            // The document is created only when the first page is really written, so a run where
            // every page is skipped or vetoed writes nothing and throws below.
            GrapeCity.Documents.Pdf.EldeRaDocument doc = null;
            var docColors = new PdfImageStore();
            // The watermark and document properties come from the first page's workbook, even when
            // the pages come from several workbooks.
            var book = (Workbook)pages[0].PageContent.Range.Worksheet.Workbook;
            string watermark = GetPdfWatermarkText(book.WorkbookModel as WorkbookDocument);
            IFontCollection fonts = PdfExportHelper.GetFontCollection();
            // The count includes skipped pages, so page numbers reported to the events are
            // positions in the full list.
            var pageCount = pages.Count;

            for (int i = 0; i < pages.Count; i++)
            {
                if (!pages[i].IsSkippedInPaginate)
                {
                    // For example, if the page at index 0 was skipped in pagination, the next
                    // written page still reports number 2.
                    var pageNumber = i + 1;

                    if (saveOptions != null)
                    {
                        // call PagePrintingEvent
                        var printingArgs = new PagePrintingEventArgs();
                        printingArgs.PageCount = pageCount;
                        printingArgs.PageNumber = pageNumber;
                        // A handler can set SkipThisPage to leave this page out without stopping
                        // the loop.
                        saveOptions.OnPagePrinting(printingArgs);
                        if (printingArgs.SkipThisPage)
                            continue;
                    }

                    // create pdf document
                    if (doc == null)
                    {
                        // Workbook properties are applied first, and the save options come after
                        // them, so non-null option values take the place of the workbook ones.
                        doc = new GrapeCity.Documents.Pdf.EldeRaDocument(LicenseKey);
                        // This default is replaced when DocumentProperties is set, because
                        // ApplyDocumentProperties picks the embed mode from
                        // EmbedStandardWindowsFonts.
                        doc.FontEmbedMode = FontEmbedMode.EmbedSubset;
                        PdfExportHelper.ApplyWorkbookProperties(doc, book);
                        if (saveOptions != null)
                        {
                            if (saveOptions.DocumentProperties != null)
                            {
                                PdfExportHelper.ApplyDocumentProperties(doc, saveOptions.DocumentProperties);
                            }

                            if (saveOptions.SecurityOptions != null)
                            {
                                PdfExportHelper.ApplySecurity(doc, saveOptions.SecurityOptions);
                            }

                            if (saveOptions.ViewerPreferences != null)
                            {
                                if (saveOptions.ViewerPreferences.PickTrayByPDFSize != null)
                                {
                                    if (saveOptions.ViewerPreferences.PickTrayByPDFSize.Value)
                                    {
                                        doc.ViewerPreferences.PickTrayByPDFSize = true;
                                    }
                                }
                            }

                            // JPEG quality follows the options only when options exist; without
                            // them the document's default quality is kept.
                            doc.ImageOptions.JpegQuality = saveOptions.ImageQuality;

                            if (saveOptions.OpenActionScript != null)
                            {
                                // The script becomes a JavaScript action that runs when the PDF is
                                // opened.
                                doc.OpenAction = new ActionJavaScript(saveOptions.OpenActionScript);
                            }
                        }
                    }

                    // creates a page and sets the page size
                    Page page = doc.Pages.Add();
                    PageInfo pageInfo = pages[i];
                    // Each PDF page takes the paper size from its own page settings, so sheets
                    // with different paper sizes give pages of different sizes.
                    page.Size = new SizeF((float)pageInfo.PageSettings.PaperWidth, (float)pageInfo.PageSettings.PaperHeight);

                    // creates a page content via the page graphics
                    var printBackgroundPicture = saveOptions != null && saveOptions.PrintBackgroundPicture;
                    var printTransparentCell = saveOptions != null && saveOptions.PrintTransparentCell;
                    PrintSheetPage sheet = printManager.GetWorksheetContext(pageInfo.PageContent.Range.Worksheet);
                    // Form fields are turned on only when FormFields is true; border options come
                    // from the save options and may be null.
                    var dataConfig
                        = new GrapeCity.Documents.Excel.ViewModel.PageLayout(sheet, pageInfo, i, pageInfo.PageCount, printBackgroundPicture, printTransparentCell, saveOptions?.BorderOptions, saveOptions?.FormFields == true);
                    // The form writer shares docColors across pages and uses the shared fonts and
                    // the workbook's format culture.
                    dataConfig.Render(new PdfFormWriter(page, fonts, saveOptions, docColors, book.FormatCulture.cg));

                    // Draw watermark
                    if (!String.IsNullOrEmpty(watermark))
                    {
                        var textFormat = new GrapeCity.Documents.Text.TextFormat() { RecalcFontSizeForFallbackFonts = false, SkipNormalization = true };
                        textFormat.Font = GrapeCity.Documents.Pdf.StandardFonts.Times;
                        textFormat.FontSize = 11;
                        textFormat.ForeColor = Color.Red;

                        // A 72-unit resolution keeps the layout in PDF points, like the page.
                        var textLayout = new GrapeCity.Documents.Text.TextLayout(72);
                        if (fonts is FontCollection) textLayout.FontCollection = fonts as FontCollection;
                        textLayout.Append(watermark, textFormat);
                        textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                        textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                        textLayout.JustifiedTextExtension = 0;
                        // For example, a 612-point wide page gives a 572-point line, placed 20
                        // points from the left edge at the top.
                        textLayout.MaxWidth = (float)(pageInfo.PageSettings.PaperWidth - 20f * 2);
                        textLayout.WrapMode = GrapeCity.Documents.Text.WrapMode.NoWrap;
                        textLayout.PerformLayout(true);
                        page.Graphics.DrawTextLayout(textLayout, new PointF(20, 0));
                    }


                    if (saveOptions != null)
                    {
                        // call PagePrintedEvent
                        var printedArgs = new PagePrintedEventArgs();
                        printedArgs.PageCount = pageCount;
                        printedArgs.PageNumber = pageNumber;
                        // HasMorePages starts true for every page but the last; a handler that
                        // sets it to false ends the export after this page.
                        printedArgs.HasMorePages = pageNumber < pageCount;
                        saveOptions.OnPagePrinted(printedArgs);
                        if (!printedArgs.HasMorePages)
                            break;
                    }
                }
            }

            // This branch is reached when pages existed but the events or pagination skipped every
            // one of them.
            if (doc == null)
            {
                // If there is no page to print, the process ends in an error.
                var message = ResourceStrings.ExceptionPdfNoContentToPrint2;
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, message);
                throw new System.InvalidOperationException(message);
            }

            // Form fields are ordered by the page of their first widget, then by top, then by
            // left; every field must therefore have at least one widget.
            doc.AcroForm.Fields.Sort((first, second) =>
            {
                int ret;

                var pageIndexOfFirst = first.Widgets[0].Page.Index;
                ret = pageIndexOfFirst.CompareTo(second.Widgets[0].Page.Index);
                if (ret != 0) return ret;

                var topOfFirst = first.Widgets[0].Rect.Top;
                ret = topOfFirst.CompareTo(second.Widgets[0].Rect.Top);
                if (ret != 0) return ret;

                var leftOfFirst = first.Widgets[0].Rect.X;
                return leftOfFirst.CompareTo(second.Widgets[0].Rect.X);
            });

            foreach (var page in doc.Pages)
            {
                // Within each page, annotations are ordered by top and then by left, in the same
                // way as the fields.
                page.Annotations.Sort((first, second) =>
                {
                    int ret;
                    var topOfFirst = first.Rect.Top;
                    ret = topOfFirst.CompareTo(second.Rect.Top);
                    if (ret != 0) return ret;

                    var leftOfFirst = first.Rect.X;
                    return leftOfFirst.CompareTo(second.Rect.X);
                });
            }

            doc.Save(stream);
        }

        /// <summary>
        /// Assumes a non-empty list, which WritePrintPages checks before calling it.
        /// </summary>
        private static Workbook GetFirstPageWorkbook(System.Collections.Generic.IList<PageInfo> pages)
        {
            return pages[0].PageContent.Range.Worksheet.Workbook as Workbook;
        }

        /// <summary>
        /// Writes pages firstPageNumber through lastPageNumber (one-based) of an already filtered
        /// list into a new PDF. The PagePrinting and PagePrinted events of options can skip pages
        /// or stop the run. The options are converted to PdfSaveOptions for document setup and page
        /// rendering, and options must not be null because its events are called directly.
        /// </summary>
        public static void WritePrintPages(PrintManager printManager, System.IO.Stream stream, System.Collections.Generic.IList<PageInfo> pages, GrapeCity.Documents.Excel.PrintOutOptions options, float borderOffset, float topOfFirstPage, Int32 firstPageNumber, Int32 lastPageNumber)
        {
            if (pages == null || pages.Count == 0)
            {
                throw new System.InvalidOperationException(ResourceStrings.ExceptionPdfNoContentToPrint2);
            }

            PdfSaveOptions saveOptions = ConvertToPdfSaveOptions(options);
            GrapeCity.Documents.Pdf.EldeRaDocument doc = null;
            var docColors = new PdfImageStore();
            string watermark = GetPdfWatermarkText(GetFirstPageWorkbook(pages).WorkbookModel as WorkbookDocument);
            IFontCollection fonts = PdfExportHelper.GetFontCollection();
            // The loop index is zero-based, so firstPageNumber 3 starts at index 2.
            for (Int32 i = firstPageNumber - 1; i < lastPageNumber; i++)
            {
                var pageNumber = i + 1;

                // PagePrinting event handling
                var printingArgs = new PagePrintingEventArgs();
                // The reported count is the last page number, not the size of the range. For
                // example, printing 3 to 5 reports PageCount 5 with numbers 3, 4 and 5.
                printingArgs.PageCount = lastPageNumber;
                printingArgs.PageNumber = pageNumber;
                options.OnPagePrinting(printingArgs);
                if (printingArgs.SkipThisPage)
                    continue;

                // Add PDF page
                doc = PrepareDocument(saveOptions, doc);
                // Every written page goes through AddPrintPage with the same image store,
                // watermark and fonts.
                AddPrintPage(printManager, pages, saveOptions, doc, docColors, watermark, fonts, i, borderOffset, topOfFirstPage);

                // PagePrinted event handling
                var printedArgs = new PagePrintedEventArgs();
                printedArgs.PageCount = lastPageNumber;
                printedArgs.PageNumber = pageNumber;
                printedArgs.HasMorePages = pageNumber < lastPageNumber;
                options.OnPagePrinted(printedArgs);

                // Break if no pages to print
                if (!printedArgs.HasMorePages)
                    break;
            }

            // An empty result throws instead of saving a PDF with no pages.
            if (doc == null)
            {
                // If there is no page to print, the process ends in an error.
                throw new System.InvalidOperationException(ResourceStrings.ExceptionPdfNoContentToPrint2);
            }

            doc.Save(stream);
        }

        /// <summary>
        /// Builds PDF options for printing at image quality 100. It copies the background-picture
        /// and transparent-cell flags and the three shrink-to-fit values from the print options.
        /// </summary>
        private static PdfSaveOptions ConvertToPdfSaveOptions(PrintOutOptions options)
        {
            PdfSaveOptions ret = new PdfSaveOptions()
            {
                ImageQuality = 100,
                PrintBackgroundPicture = options.PrintBackgroundPicture,
                PrintTransparentCell = options.PrintTransparentCell
            };
            IShrinkToFitSettings dest = ret.ShrinkToFitSettings;
            IShrinkToFitSettings src = options.ShrinkToFitSettings;
            dest.CanShrinkToFitWrappedText = src.CanShrinkToFitWrappedText;
            dest.Ellipsis = src.Ellipsis;
            dest.MinimumFont = src.MinimumFont;
            return ret;
        }

        /// <summary>
        /// Adds one page sized from its page settings and renders it through PageLayout without
        /// border options or form fields. The watermark uses a side padding of at least 20 points.
        /// For example, topOfFirstPage 36 on a 612-point page gives padding 36, a 540-point line,
        /// and a start at (36, borderOffset).
        /// </summary>
        private static void AddPrintPage(PrintManager printManager, System.Collections.Generic.IList<PageInfo> pages, PdfSaveOptions pdfOptions, GrapeCity.Documents.Pdf.EldeRaDocument doc, PdfImageStore docColors, String watermark, IFontCollection fonts, Int32 pageIndex, Single borderOffset = 0, Single topOfFirstPage = 0)
        {
            // Add PDF page
            GrapeCity.Documents.Pdf.Page page = doc.Pages.Add();

            PageInfo pageInfo = pages[pageIndex];
            page.Size = new SizeF((Single)pageInfo.PageSettings.PaperWidth, (Single)pageInfo.PageSettings.PaperHeight);
            var printBackgroundPicture = pdfOptions != null && pdfOptions.PrintBackgroundPicture;
            var printTransparentCell = pdfOptions != null && pdfOptions.PrintTransparentCell;

            // Add content for the page
            PrintSheetPage sheet = printManager.GetWorksheetContext(pageInfo.PageContent.Range.Worksheet);
            var dataConfig = new GrapeCity.Documents.Excel.ViewModel.PageLayout(sheet, pageInfo, pageIndex, pageInfo.PageCount, printBackgroundPicture, printTransparentCell, null, false);
            dataConfig.Render(new PdfFormWriter(page, fonts, pdfOptions, docColors, sheet.Context.Workbook.FormatCulture.cg));

            // Draw watermark
            if (!String.IsNullOrEmpty(watermark))
            {
                var textFormat = new GrapeCity.Documents.Text.TextFormat() { RecalcFontSizeForFallbackFonts = false, SkipNormalization = true };
                textFormat.Font = GrapeCity.Documents.Pdf.StandardFonts.Times;
                textFormat.FontSize = 11;
                textFormat.ForeColor = Color.Red;

                var textLayout = new GrapeCity.Documents.Text.TextLayout();
                if (fonts is FontCollection) textLayout.FontCollection = fonts as FontCollection;
                textLayout.Append(watermark, textFormat);
                textLayout.TextAlignment = GrapeCity.Documents.Text.TextAlignment.Center;
                textLayout.ParagraphAlignment = GrapeCity.Documents.Text.ParagraphAlignment.Center;
                textLayout.JustifiedTextExtension = 0;
                var padding = Math.Max(topOfFirstPage, 20);
                textLayout.MaxWidth = (float)pageInfo.PageSettings.PaperWidth - padding * 2;
                textLayout.WrapMode = GrapeCity.Documents.Text.WrapMode.NoWrap;
                textLayout.PerformLayout(true);
                PointF point = new PointF(padding, borderOffset);
                page.Graphics.DrawTextLayout(textLayout, point);
            }
        }


        /// <summary>
        /// Returns an existing document unchanged. Otherwise it creates one and applies the
        /// document properties, security, tray preference and JPEG quality from the options.
        /// </summary>
        private static GrapeCity.Documents.Pdf.EldeRaDocument PrepareDocument(PdfSaveOptions pdfOptions, GrapeCity.Documents.Pdf.EldeRaDocument doc)
        {
            if (doc == null)
            {
                // Create a new document
                doc = new GrapeCity.Documents.Pdf.EldeRaDocument(LicenseKey);
                if (pdfOptions != null)
                {
                    if (pdfOptions.DocumentProperties != null)
                    {
                        PdfExportHelper.ApplyDocumentProperties(doc, pdfOptions.DocumentProperties);
                    }

                    if (pdfOptions.SecurityOptions != null)
                    {
                        PdfExportHelper.ApplySecurity(doc, pdfOptions.SecurityOptions);
                    }

                    if (pdfOptions.ViewerPreferences != null)
                    {
                        if (pdfOptions.ViewerPreferences.PickTrayByPDFSize != null)
                        {
                            if (pdfOptions.ViewerPreferences.PickTrayByPDFSize.Value)
                            {
                                doc.ViewerPreferences.PickTrayByPDFSize = true;
                            }
                        }
                    }

                    doc.ImageOptions.JpegQuality = pdfOptions.ImageQuality;
                }
            }

            return doc;
        }

        /// <summary>
        /// Copies the workbook's built-in properties into the PDF info dictionary, keeps any
        /// producer from the existing metadata, and then removes the metadata.
        /// </summary>
        internal static void ApplyWorkbookProperties(GrapeCity.Documents.Pdf.EldeRaDocument doc, Workbook book)
        {
            // Applies document properties before defining document for pdf
            doc.DocumentInfo.Author = book.BuiltInDocumentProperties.Author;
            doc.DocumentInfo.Title = book.BuiltInDocumentProperties.Title;
            doc.DocumentInfo.Subject = book.BuiltInDocumentProperties.Subject;
            doc.DocumentInfo.Keywords = book.BuiltInDocumentProperties.Keywords;
            doc.DocumentInfo.Creator = book.BuiltInDocumentProperties.NameOfApplication;
            doc.DocumentInfo.CreationDate = (GrapeCity.Documents.Pdf.Spec.PdfDateTime)book.BuiltInDocumentProperties.CreatedDate;
            doc.DocumentInfo.ModifyDate = (GrapeCity.Documents.Pdf.Spec.PdfDateTime)book.BuiltInDocumentProperties.LastSavedTime;
            // The producer is read before the metadata is set to null below, because afterwards it
            // cannot be read any more.
            if (doc.Metadata != null && !String.IsNullOrEmpty(doc.Metadata.Producer))
            {
                doc.DocumentInfo.Producer = doc.Metadata.Producer;
            }

            // Clearing the metadata leaves the info dictionary as the only source of document
            // properties.
            doc.Metadata = null;
        }

        /// <summary>
        /// A PdfVersion of 0 leaves the version to the library; any other value is written with
        /// invariant culture, so the decimal separator is always a dot. Text properties replace
        /// existing values only when they are not null.
        /// </summary>
        internal static void ApplyDocumentProperties(GrapeCity.Documents.Pdf.EldeRaDocument doc, DocumentProperties docProps)
        {
            // PDF document properties
            doc.PdfVersion = (docProps.PdfVersion == 0) ? null : docProps.PdfVersion.ToString(CultureInfo.InvariantCulture);
            // This setting replaces the subset embedding chosen when the document was created.
            doc.FontEmbedMode = docProps.EmbedStandardWindowsFonts ? FontEmbedMode.EmbedSubset : FontEmbedMode.NotEmbed;

            if (docProps.Title != null)
            {
                doc.DocumentInfo.Title = docProps.Title;
            }

            if (docProps.Author != null)
            {
                doc.DocumentInfo.Author = docProps.Author;
            }

            if (docProps.Subject != null)
            {
                doc.DocumentInfo.Subject = docProps.Subject;
            }

            if (docProps.Keywords != null)
            {
                doc.DocumentInfo.Keywords = docProps.Keywords;
            }

            if (docProps.Creator != null)
            {
                doc.DocumentInfo.Creator = docProps.Creator;
            }

            // Both dates are always written, even when the caller never set them.
            doc.DocumentInfo.CreationDate = (GrapeCity.Documents.Pdf.Spec.PdfDateTime)docProps.CreationDate;

            doc.DocumentInfo.ModifyDate = (GrapeCity.Documents.Pdf.Spec.PdfDateTime)docProps.ModifyDate;

            if (docProps.Producer != null)
            {
                doc.DocumentInfo.Producer = docProps.Producer;
            }
        }

        /// <summary>
        /// With a PDF/A level set, the author, subject, keywords, creator and dates are copied into
        /// the metadata under the PDF namespace, along with title and producer. Otherwise the
        /// metadata is removed. doc.Metadata must not be null on entry.
        /// </summary>
        internal static void ApplyPdfAMetadata(GrapeCity.Documents.Pdf.EldeRaDocument doc)
        {
            // isPDFA がtrueのときのみメタを設定する
            if (doc.Metadata.PdfA != (GrapeCity.Documents.Pdf.PdfAConformanceLevel)0)
            {
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "Author", doc.DocumentInfo.Author);
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "Subject", doc.DocumentInfo.Subject);
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "Keywords", doc.DocumentInfo.Keywords);
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "Creator", doc.DocumentInfo.Creator);
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "CreateDate", doc.DocumentInfo.CreationDate.ToString());
                doc.Metadata.AddProperty("http://ns.adobe.com/pdf/1.3/", "ModifyDate", doc.DocumentInfo.ModifyDate.ToString());
                doc.Metadata.Title = doc.DocumentInfo.Title;
                doc.Metadata.Producer = doc.DocumentInfo.Producer;
            }
            else
            {
                doc.Metadata = null;
            }
        }


        /// <summary>
        /// Encrypts with a revision 3 standard handler using both passwords and permissions mapped
        /// from the options.
        /// </summary>
        internal static void ApplySecurity(GrapeCity.Documents.Pdf.EldeRaDocument doc, PdfSecurityOptions securityOptions)
        {
            StandardSecurityHandlerRev3 secHandler = new StandardSecurityHandlerRev3();
            secHandler.UserPassword = securityOptions.UserPassword;
            secHandler.OwnerPassword = securityOptions.OwnerPassword;
            secHandler.PrintingPermissions = ToPrintingPermissions(securityOptions.PrintPermission, securityOptions.FullQualityPrintPermission);
            // The extract-content option controls both copying and copying for accessibility.
            secHandler.CopyContent = securityOptions.ExtractContentPermission;
            secHandler.CopyContentAccessibility = securityOptions.ExtractContentPermission;
            secHandler.EditingPermissions = ToEditingPermissions(securityOptions);
            doc.Security.EncryptHandler = secHandler;
        }

        /// <summary>
        /// Printing off gives Disabled, printing on without full quality gives LowResolution, and
        /// printing on with full quality gives Enabled.
        /// </summary>
        private static PrintingPermissions ToPrintingPermissions(Boolean print, Boolean fullQualityPrintPermission)
        {
            if (print)
            {
                if (fullQualityPrintPermission)
                {
                    return PrintingPermissions.Enabled;
                }

                return PrintingPermissions.LowResolution;
            }

            return PrintingPermissions.Disabled;
        }

        /// <summary>
        /// Starts from Disabled and adds a flag for each permission granted. For example,
        /// annotations plus form filling give CreateModifyAnnotationsFillFieldValues combined with
        /// FillFieldValues.
        /// </summary>
        private static EditingPermissions ToEditingPermissions(PdfSecurityOptions options)
        {
            EditingPermissions ret = EditingPermissions.Disabled;
            if (options.ModifyAnnotationsPermission)
            {
                ret |= EditingPermissions.CreateModifyAnnotationsFillFieldValues;
            }

            if (options.AssembleDocumentPermission)
            {
                ret |= EditingPermissions.AssembleDocument;
            }

            if (options.FillFormsPermission)
            {
                ret |= EditingPermissions.FillFieldValues;
            }

            if (options.ModifyDocumentPermission)
            {
                ret |= EditingPermissions.CreateModifyFormFields;
            }

            return ret;
        }

        /// <summary>
        /// 行ページネーションを作ります。
        /// </summary>
        public static System.Collections.Generic.List<RowPageBreak> GetRowPageInfos(PrintSheetPage activeSheet, CellRange4 useablePaperSize)
        {
            // Builds row page breaks for one range of the sheet through a paginator created for
            // that sheet.
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(activeSheet);
            /* 行ページネーションの取得 */
            return paginator.GetRowPages(activeSheet, useablePaperSize);
        }

        /// <summary>
        /// 列ページネーションを作ります。
        /// </summary>
        public static System.Collections.Generic.List<ColumnPageBreak> GetColumnPageInfos(PrintSheetPage activeSheet, CellRange4 useablePaperSize)
        {
            // Column page breaks also take the row-heading width into account, so the paginator
            // knows how much of each page the heading column takes.
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(activeSheet);
            /* 列ページネーションの取得 */
            Int32 rowHeadingWidth = Math.Max((useablePaperSize.Row + useablePaperSize.RowCount).ToString().Length, 3);
            // Uses the same heading formula as SaveSheetImage, based on the digit count of Row +
            // RowCount with at least three digits. For example, Row 0 with RowCount 250 gives
            // "250", so 3 digits.
            Double pixelColumnWidth = activeSheet.Context.Workbook.MeasureValue(ExportFormat.Pdf) * rowHeadingWidth + 0.36363636363636365 * activeSheet.Context.Workbook.GetDefinedStyle(0).Font.Size;
            return paginator.GetColumnPages(activeSheet, useablePaperSize, pixelColumnWidth);
        }

        /// <summary>
        /// 範囲列ページネーションに基づく最終列リストを作ります。
        /// </summary>
        public static System.Collections.Generic.List<Int32> GetColumnPageIndexes(PrintSheetPage sheet)
        {
            // Lists the last column of every column page across all print ranges, in range order;
            // the result is null when the sheet has no print range.
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(sheet);
            /* PrintAreaの取得 */
            System.Collections.Generic.IList<CellRange4> useablePaperSizeList = paginator.GetPrintRanges(null);

            // NOTE: 印刷範囲を指定しない場合にExceptionが発生したため対応する(Range.LastColumn が大きすぎる場合に発生)
            if (useablePaperSizeList.Count <= 0)
            {
                // Callers must handle null as well as a list.
                return null;
            }

            /* 列ページネーションをとる */
            Double pixelColumnWidth = paginator.CalculateRowHeaderWidth(useablePaperSizeList);
            // The heading width is calculated once over all ranges, so every range is split with
            // the same width.
            var lastColumnSegmentList = new System.Collections.Generic.List<Int32>();
            foreach (var useablePaperSize in useablePaperSizeList)
            {
                foreach (var segment in paginator.GetColumnPages(sheet, useablePaperSize, pixelColumnWidth))
                {
                    lastColumnSegmentList.Add(segment.EndColumn);
                }
            }

            return lastColumnSegmentList;
        }

        /// <summary>
        /// 範囲行ページネーションに基づく最終行リストを作ります。
        /// </summary>
        public static System.Collections.Generic.List<Int32> GetRowPageIndexes(PrintSheetPage sheet)
        {
            // Lists the last row of every row page across all print ranges, in range order; the
            // result is null when there are none.
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator(sheet);
            /* PrintAreaの取得 */
            System.Collections.Generic.IList<CellRange4> useablePaperSizeList = paginator.GetPrintRanges(null);

            // NOTE: 印刷範囲を指定しない場合にExceptionが発生したため対応する(Range.LastColumn が大きすぎる場合に発生)
            if (useablePaperSizeList.Count <= 0)
            {
                // A null result, not an empty list, signals that the sheet has no print range.
                return null;
            }

            /* 行ページネーションをとる */
            var lastRowSegmentList = new System.Collections.Generic.List<Int32>();
            // Row pages need no heading width, unlike the column pages in GetColumnPageIndexes.
            foreach (var useablePaperSize in useablePaperSizeList)
            {
                foreach (var segment in paginator.GetRowPages(sheet, useablePaperSize))
                {
                    lastRowSegmentList.Add(segment.EndRow);
                }
            }

            return lastRowSegmentList;
        }

        /// <summary>
        /// 行と列のページネーションからページリストを作ります。
        /// </summary>
        public static System.Collections.Generic.List<PageInfo> BuildPages(System.Collections.Generic.IList<RowPageBreak> rowPage, System.Collections.Generic.IList<ColumnPageBreak> columnPage, Boolean backgroundOfFormula)
        {
            // The paginator is created without a sheet, because the pages are built only from the
            // row and column breaks passed in.
            var paginator = new GrapeCity.Documents.Excel.ViewModel.PagePaginator();
            return paginator.BuildSheetPages(rowPage, columnPage, backgroundOfFormula);
        }

        /// <summary>
        /// PDFページの指定領域にシートを描画します。
        /// </summary>
        public static void DrawSheetIntoPage(PrintSheetPage sheet, GrapeCity.Documents.Pdf.Page page, System.Drawing.RectangleF area, PageInfo pageInfo, PdfSaveOptions options = null)
        {
            // Draws one page's content into a rectangle of an existing PDF page, shrinking it
            // evenly to fit and centring it. Workbook properties and any option properties,
            // security and tray setting are applied to the page's document on every call.
            var printBackgroundPicture = options != null && options.PrintBackgroundPicture;
            var printTransparentCell = options != null && options.PrintTransparentCell;

            // The page number is passed where the other callers pass the page index.
            var dataConfig = new GrapeCity.Documents.Excel.ViewModel.PageLayout(sheet, pageInfo, pageInfo.PageNumber, pageInfo.PageCount, printBackgroundPicture, printTransparentCell, null, false);
            GrapeCity.Documents.Excel.ViewModel.DrawingElement element = dataConfig.CreateElement();

            /* NOTE: ドキュメントプロパティ設定 PDF保存時に適応させる */
            PdfExportHelper.ApplyWorkbookProperties(page.Doc, sheet.Context.Workbook);

            // PDF出力オプション設定
            if (options != null)
            {
                // ドキュメントプロパティをここで代入する
                if (options.DocumentProperties != null)
                {
                    // Option properties are applied after the workbook properties, so they take
                    // the place of the workbook values.
                    PdfExportHelper.ApplyDocumentProperties(page.Doc, options.DocumentProperties);
                }

                // PDF保護の設定
                if (options.SecurityOptions != null)
                {
                    PdfExportHelper.ApplySecurity(page.Doc, options.SecurityOptions);
                }

                if (options.ViewerPreferences != null)
                {
                    if (options.ViewerPreferences.PickTrayByPDFSize != null)
                    {
                        if (options.ViewerPreferences.PickTrayByPDFSize.Value)
                        {
                            page.Doc.ViewerPreferences.PickTrayByPDFSize = true;
                        }
                    }
                }
            }

            // Content is only ever shrunk, never enlarged, and both axes use the smaller factor.
            // For example, 800 by 600 into 400 by 500 gives factors 0.5 and 1, so the content
            // becomes 400 by 300.
            if (element != null)
            {
                Double scaleX = 1;
                if (dataConfig.Width > area.Width)
                {
                    scaleX = area.Width / dataConfig.Width;
                }

                Double scaleY = 1;
                if (dataConfig.Height > area.Height)
                {
                    scaleY = area.Height / dataConfig.Height;
                }

                var width = dataConfig.Width;
                var height = dataConfig.Height;
                if (scaleX < 1 || scaleY < 1)
                {
                    var minScale = Math.Min(scaleX, scaleY);
                    width *= minScale;
                    height *= minScale;
                    element.ApplyScale(minScale, minScale);
                }

                // The content is centred; in the example it sits 100 points below area.Y.
                Double startX = area.X + (area.Width - width) / 2;
                Double startY = area.Y + (area.Height - height) / 2;
                // No image store is passed, so images drawn here are not shared with other pages.
                var writer = new PdfFormWriter(page, GetFontCollection(), options, null, sheet.Context.Workbook.FormatCulture.cg);
                writer.BeginRender(Color2.ey);
                // The element is scaled first and then moved to its centred start, and it is
                // prepared only after both changes, just before it is drawn.
                element.Translate(startX, startY);
                element.Prepare();
                writer.DrawElement(element);
            }
        }
    }
}
