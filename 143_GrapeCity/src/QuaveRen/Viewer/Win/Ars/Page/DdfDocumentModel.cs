/*
 * Wraps a loaded export document and its image rendering extension as an interactive document
 * model for the viewer. The layout comes from the document, or from the renderer's layout tree if
 * the document has none. Each page is wrapped in an RdlxPage that carries the report margins, and
 * galley mode uses empty margins. A drillthrough click is passed to the DrillthroughAction
 * subscriber, which returns the target model. The printer is built on first use from the report's
 * page size and orientation. Its progress, abort and error callbacks are raised again as this
 * model's events, with this model as sender.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Ars.Page
{
    using QuaveRen.Export.Document;
    using QuaveRen.Export.Image.Page;
    using QuaveRen.Extensibility.Definition.Components;
    using QuaveRen.Extensibility.Layout;
    using QuaveRen.Extensibility.Printing;
    using QuaveRen.Extensibility.Rendering;
    using QuaveRen.Extensibility.Rendering.Components;
    using QuaveRen.Extensibility.Rendering.IO;
    using QuaveRen.Viewer.Win.Printing;
    using QuaveRen.Viewer.Win.Rdlx;
    using QuaveRen.Viewer.Win.Rdlx.Base;
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;
    using GrapeCity.Viewer.Common.Model.Interactivity;
    using GrapeCity.Viewer.Common.Model.PageSetup;
    using Wpf;

    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using ArsExport = QuaveRen.Export;

    [DocumentRenderer(typeof(RdlxDocumentRenderer.Factory))]
    internal class DdfDocumentModel : InteractiveDocumentModel, IRendererProvider, IDisposable
    {
        /// <summary>
        /// Name given to a new printer paper size when none of the installed sizes matches the
        /// report page exactly.
        /// </summary>
        private const string ArCustomForm = "ARCustomForm";
        private readonly Export.Document.Document _document;
        /// <summary>
        /// Created on the first read of AnnotationsDocument and released in Dispose.
        /// </summary>
        private ExternalAnnotationDocument _annotationsDocument;
        public event DrillthroughActionEventHandler DrillthroughAction;

        /// <summary>
        /// Returns null when nothing handles DrillthroughAction. Otherwise it wraps the model that
        /// the handler returns. A null drillthrough throws even when there is no handler.
        /// </summary>
        protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
        {
            if (drillthrough == null) { throw new ArgumentNullException("drillthrough"); }
            if (DrillthroughAction != null)
            {
                var args = new DrillthroughActionEventHandlerArgs
                {
                    Drillthrough = drillthrough,
                };
                // If several handlers are attached, invoking the delegate returns only the last
                // handler's result.
                return new DrillthroughAction(DrillthroughAction(this, args));
            }
            return null;
        }

        private readonly PrintOptions _printOptions = PrintOptions.CreateDefault();
        private readonly ImageRenderingExtension _renderer;
        private readonly bool _galleyMode;
        private Printer _printer;
        
        /// <summary>
        /// Both document and renderer are required. galleyMode only changes which margins are
        /// reported.
        /// </summary>
        public DdfDocumentModel(Export.Document.Document document, ImageRenderingExtension renderer, bool galleyMode)
        {
            if (document == null) { throw new ArgumentNullException("document"); }
            if (renderer == null) { throw new ArgumentNullException("renderer"); }

            _document = document;
            _renderer = renderer;
            _galleyMode = galleyMode;
        }

        IImageRenderingExtension IRendererProvider.Renderer { get { return _renderer; } }

        private IReport Report { get { return _document.Report; } }

        #region Overrides of DocumentModel

        /// <summary>
        /// A missing report gives default margins, and galley mode gives empty margins. Otherwise
        /// the report margins are converted to inches in the order left, right, top, bottom.
        /// </summary>
        public global::GrapeCity.Viewer.Common.Margin Margins
        {
            get
            {
                if (Report == null) { return default(global::GrapeCity.Viewer.Common.Margin); }
                if (_galleyMode) { return global::GrapeCity.Viewer.Common.Margin.Empty; }
                return new global::GrapeCity.Viewer.Common.Margin(Report.LeftMargin.ToInches(), Report.RightMargin.ToInches(), Report.TopMargin.ToInches(), Report.BottomMargin.ToInches());
            }
        }

        public PaperOrientation PaperOrientation
        {
            // Unlike Margins, this reads Report without a null check, so it needs a loaded report.
            get { return Report.PaperOrientation; }
        }

        public override global::GrapeCity.Viewer.Common.Size PaperSize
        {
            // Always empty, whatever the report says. The report's own page size is exposed
            // through PrintingPaperSize.
            get { return global::GrapeCity.Viewer.Common.Size.Empty; }
        }

        public override DocumentModel AnnotationsDocument
        {
            get
            {
                // The annotation wrapper is created once and reused on every later read.
                return (_annotationsDocument ?? (_annotationsDocument = new ExternalAnnotationDocument(this))).Document;
            }
        }

        #region Overrides of DocumentModel

        public global::GrapeCity.Viewer.Common.Model.PageSetup.PaperSize PrintingPaperSize
        {
            get
            {
                // An undefined page width or height falls back to the print defaults, so the
                // returned Custom size, in inches, is always defined.
                Length length = Report.PageWidth;
                if (length.IsUndefined)
                {
                    length = PrintUtils.PageDefaultWidth;
                }
                Length length2 = Report.PageHeight;
                if (length2.IsUndefined)
                {
                    length2 = PrintUtils.PageDefaultHeight;
                }

                return new global::GrapeCity.Viewer.Common.Model.PageSetup.PaperSize("Custom", PaperSizeUnit.US, new global::GrapeCity.Viewer.Common.Size(length.ToInches(), length2.ToInches()));
            }
        }

        public override IPage GetPage(int pageIndex)
        {
            // With no layout yet, every index gives the shared empty page instead of throwing.
            if (LayoutTree == null) { return EmptyPage.Instance; }

            // PageCount is raised by the loader as pages render, so an index past the pages
            // rendered so far throws even while rendering continues.
            if (pageIndex < 0 || pageIndex >= PageCount) { throw new IndexOutOfRangeException("The page index is out of range"); }

            ILayoutPage layoutPage = LayoutTree[pageIndex];
            // A new page wrapper is made on each call, with the margins as they are at that
            // moment.
            return new RdlxPage(layoutPage) { Margins = Margins };
        }

        #endregion

        public void Export(StreamProvider streamProvider, IRenderingExtension renderingExtension, NameValueCollection settings)
        {
            // Null settings are replaced with an empty collection before the call is passed to the
            // document.
            _document.Export(streamProvider, renderingExtension, settings ?? new NameValueCollection());
        }

        /// <summary>
        /// Exports the master report of the current layout tree. pageRange is passed on as is.
        /// </summary>
        public void Export(Stream stream, ArsExport.IDocumentExportEx export, string pageRange)
        {
            if (LayoutTree == null || LayoutTree.MasterReport == null)
            {
                throw new InvalidOperationException("No document is loaded");
            }

            export.Export(LayoutTree.MasterReport, stream, pageRange);
        }

        /// <summary>
        /// Same as the stream overload, but the exporter writes to a file path.
        /// </summary>
        public void Export(string filePath, ArsExport.IDocumentExportEx export, string pageRange)
        {
            if (LayoutTree == null || LayoutTree.MasterReport == null)
            {
                throw new InvalidOperationException("No document is loaded");
            }

            export.Export(LayoutTree.MasterReport, filePath, pageRange);
        }

        /// <summary>
        /// Prefers the layout stored in the document. Otherwise it uses the tree the renderer
        /// builds while rendering.
        /// </summary>
        public override ILayoutTree LayoutTree { get { return _document.Layout ?? _renderer.LayoutTree; } }

        #endregion

        /// <summary>
        /// Releases only the annotation document. The export document, renderer and printer are
        /// left alone.
        /// </summary>
        public void Dispose()
        {
            if (_annotationsDocument != null)
            {
                _annotationsDocument.Dispose();
                _annotationsDocument = null;
            }
        }

        /// <summary>
        /// Built once and cached, so later changes to the report's size or orientation do not reach
        /// the printer.
        /// </summary>
        public GrapeCity.QuaveRen.Extensibility.Printing.Printer Printer
        {
            get
            {
                if (_printer != null) { return _printer; }

                _printer = new Printer(
                    () => new ActiveReportPrintController(), PrintProgressEventHandler, PrintAbortedEventHandler, PrintingThreadErrorHandler)
                {
                    Landscape = Report.PaperOrientation == PaperOrientation.Landscape
                };
                // Converts twips to hundredths of an inch by dividing by 14.4, because 1440 twips
                // per inch divided by 100 is 14.4. For example, an 8.5 in width is 12240 twips,
                // which gives 850.
                int pageWidth = Convert.ToInt32(Math.Round((Report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : Report.PageWidth).ToTwips() / 14.4));
                int pageHeight = Convert.ToInt32(Math.Round((Report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : Report.PageHeight).ToTwips() / 14.4));
                
                // For landscape the two sizes swap, so 850 x 1100 becomes 1100 x 850 before the
                // search among installed paper sizes.
                if (Report.PaperOrientation == Extensibility.Rendering.Components.PaperOrientation.Landscape)
                {
                    var temp = pageWidth;
                    pageWidth = pageHeight;
                    pageHeight = temp;
                    
                }

                // Width and height must match exactly in hundredths of an inch. Without a match, a
                // custom paper size named ArCustomForm is created.
                var pageSize =  _printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<System.Drawing.Printing.PaperSize>()
                    .FirstOrDefault(ps => ps.Width == pageWidth && ps.Height == pageHeight );

                _printer.PaperSize = pageSize ?? new System.Drawing.Printing.PaperSize(ArCustomForm, pageWidth, pageHeight);

                _printer.DocumentName = Report.Name;

                return _printer;
            }
        }

        /// <summary>
        /// Copies the event to a local variable first, so an unsubscribe between the null check and
        /// the call cannot make it null.
        /// </summary>
        private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            PrintProgressEventHandler handler = PrintProgress;
            if (handler != null) { handler(this, e); }
        }

        /// <summary>
        /// The incoming arguments are dropped and subscribers get a new EventArgs.
        /// </summary>
        private void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            PrintAbortedEventHandler handler = PrintAborted;
            if (handler != null) { handler(this, new EventArgs()); }
        }

        /// <summary>
        /// Wraps the exception from the printing thread in event arguments for
        /// PrintingThreadErrorEvent subscribers.
        /// </summary>
        private void PrintingThreadErrorHandler(Exception e)
        {
            PrintingThreadErrorEventHandler handler = PrintingThreadErrorEvent;
            if (handler != null) { handler(this, new PrintingThreadErrorEventArgs(e)); }
        }

        public PrintOptions PrintOptions
        {
            get { return _printOptions; }
        }

        public event PrintAbortedEventHandler PrintAborted;

        public event PrintProgressEventHandler PrintProgress;

        public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

        #region Nested classes

        /// <summary>
        /// A stateless singleton used when there is no layout. It has no items and empty paper
        /// info, and any item index throws.
        /// </summary>
        private class EmptyPage : IPage
        {
            public static readonly EmptyPage Instance = new EmptyPage();
            private EmptyPage()
            {
            }

            private static readonly IPageItem[] EmptyArray = new IPageItem[0];
            public PaperInfo PaperInfo { get { return PaperInfo.Empty; } }
           
            public IList<IPageItem> GetItems()
            {
                return EmptyArray;
            }

            public IPageItem GetItem(int itemIndex)
            {
                throw new IndexOutOfRangeException();
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the clicked drillthrough link to the DrillthroughAction handler.
    /// </summary>
    internal class DrillthroughActionEventHandlerArgs : EventArgs
    {
        public IDrillthrough Drillthrough { get; set; }
    }
}
