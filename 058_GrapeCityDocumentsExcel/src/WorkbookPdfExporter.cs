/*
 * Routes PDF, image and SVG export requests to a single PdfExportHelper, created by whichever save
 * method runs first and reused afterwards. Save methods taking an object view model cast it to the
 * renderer type they expect, ask it to build one element, and pass both to the helper, which
 * writes PNG or SVG into the stream. The remaining methods build a print preview element for a
 * worksheet's first print area and load an image file or stream to return its width and height
 * converted by FormulaUtil.PointsToPixels.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.PDF;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
    internal class WorkbookPdfExporter : IWorkbookExporter
    {
        /// <summary>
        /// Typed as object and cast with as at each use; it only ever holds a PdfExportHelper.
        /// </summary>
        private object exportHelper;

        public void SaveToPdf(Stream stream, Workbook workbook, PdfSaveOptions options, int? printRange = null)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveWorkbookAsPdf(stream, workbook, options, printRange);
        }

        public void SaveToPdfWithPrintOptions(Stream stream, Workbook workbook, PrintOutOptions options, float dpiX, float dpiY, int? printRange = default)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).PrintWorkbook(stream, workbook, options, dpiX, dpiY, printRange);
        }

        public void SaveWorkbooksToPdf(Stream stream, IEnumerable<Workbook> workbooks)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveWorkbooksAsPdf(stream, workbooks);
        }

        public void SaveRangeAsImage(Stream stream, Worksheet2 worksheet, ImageType format, IRange range = null, bool includeHeadings = false, bool includeGridlines = true, ImageSaveOptions exportOptions = null)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveSheetImage(stream, worksheet, format, range, includeHeadings, includeGridlines, exportOptions);
        }

        public void SaveShapeAsImage(Stream stream, ShapeBase shape, ImageType format, ImageSaveOptions options)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveShapeAsImage(stream, shape, format, options);
        }

        public void SaveShapeAsPdf(Stream stream, ShapeBase shape)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveShapeAsPng(stream, shape);
        }

        /// <summary>
        /// viewModel must be a ViewModel.CellRenderer: the direct cast throws InvalidCastException
        /// for any other type, and a null view model fails on the BuildDataBarOnly call.
        /// </summary>
        public void SaveWorkbookPageSetup(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.CellRenderer, ((ViewModel.CellRenderer)viewModel).BuildDataBarOnly());
        }

        /// <summary>
        /// Same rule on the view model type as SaveWorkbookPageSetup; only the build call differs,
        /// so each such method saves a different element from the same renderer.
        /// </summary>
        public void SaveWorkbookSheetRange(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.CellRenderer, ((ViewModel.CellRenderer)viewModel).BuildSparklineOnly());
        }

        public void SaveWorkbookSheets(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.CellRenderer, ((ViewModel.CellRenderer)viewModel).BuildDropdownOnly());
        }

        /// <summary>
        /// Here viewModel must be a ViewModel.BarcodeRenderer; CreateElement builds what is saved.
        /// </summary>
        public void SaveDocumentViewModel(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.BarcodeRenderer, ((ViewModel.BarcodeRenderer)viewModel).CreateElement());
        }

        /// <summary>
        /// viewModel must be a ViewModel.PictureCellLayout; the element passed on is what
        /// InvalidateChildren returns.
        /// </summary>
        public void SaveChartViewModel(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.PictureCellLayout, ((ViewModel.PictureCellLayout)viewModel).InvalidateChildren());
        }

        /// <summary>
        /// The only view-model method that writes SVG; renderModel must be a
        /// ViewModel.DrawingContainer, and both resolutions go to the helper unchanged.
        /// </summary>
        public void SaveCanvasViewModel(Stream stream, double dpiX, double dpiY, object renderModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsSvg(stream, dpiX, dpiY, (ViewModel.DrawingContainer)renderModel);
        }

        /// <summary>
        /// Uses as for both objects, so a renderModel or worksheet of another type reaches the
        /// helper as null instead of throwing here.
        /// </summary>
        public void SaveImageWithSize(Stream stream, ImageType format, object renderModel, object worksheet, double dpiX, double dpiY)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveRangeImage(stream, format, renderModel as BarcodeOptions2, worksheet as Worksheet2, dpiX, dpiY);
        }

        public void SaveTableViewModel(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.SparklineRenderer, ((ViewModel.SparklineRenderer)viewModel).CreateElement());
        }

        public void SaveWorkbookViewModel(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.CellRenderer, ((ViewModel.CellRenderer)viewModel).BuildFullCell());
        }

        /// <summary>
        /// The direct cast requires a ViewModel.JsonSheetPrinter, while the first argument is the
        /// same object read with as ViewModel.CellRenderer, null if it is not one.
        /// </summary>
        public void SaveSlicerViewModel(Stream stream, object viewModel)
        {
            if (this.exportHelper == null)
            {
                this.exportHelper = new PdfExportHelper();
            }
            (this.exportHelper as PdfExportHelper).SaveViewAsPng(stream, viewModel as ViewModel.CellRenderer, ((ViewModel.JsonSheetPrinter)viewModel).InvalidateLayout());
        }

        /// <summary>
        /// Builds a preview from the first print area only, so a sheet with several areas previews
        /// just its first and the list must hold at least one entry; page settings are those for
        /// odd pages of the area's sheet, and the element is prepared before it is returned.
        /// </summary>
        public object GetPrintPreviewModel(Worksheet2 worksheet)
        {
            PrintManager printManager = new PrintManager();
            PrintSheetPage layout = printManager.GetWorksheetContext(worksheet);
            IRange range = printManager.GetPrintAreas(worksheet)[0];
            PageSettings pageSettings = printManager.GetPageSettings(range.Worksheet, PageType.OddPage);
            ViewModel.PageRenderer pageRenderer = new ViewModel.PageRenderer();
            pageRenderer.Initialize(layout, range.Row, range.Column, range.LastRow, range.LastColumn, pageSettings, false, true, null, false);
            ViewModel.DrawingElement element = pageRenderer.CreateElement();
            element.Prepare();
            return element;
        }

        public Tuple<double, double> GetImageSizeFromFile(string filePath)
        {
            GrapeCity.Documents.Drawing.Image image = GrapeCity.Documents.Drawing.Image.FromFile(filePath);
            // Width and height of the loaded image each go through PointsToPixels with -1 as its
            // second argument; the pair is (width, height).
            return new Tuple<double, double>(FormulaUtil.PointsToPixels(image.Width, -1), FormulaUtil.PointsToPixels(image.Height, -1));
        }

        public Tuple<double, double> GetImageSizeFromStream(Stream bmpStream)
        {
            // Rewinds a seekable stream so an image already read or written is measured from its
            // first byte; a non-seekable stream is read from where it stands.
            if (bmpStream.CanSeek)
            {
                bmpStream.Seek(0L, SeekOrigin.Begin);
            }
            GrapeCity.Documents.Drawing.Image image = GrapeCity.Documents.Drawing.Image.FromStream(bmpStream, false);
            return new Tuple<double, double>(FormulaUtil.PointsToPixels(image.Width, -1), FormulaUtil.PointsToPixels(image.Height, -1));
        }
    }
}
