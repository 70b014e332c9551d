using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Configuration;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.JpCalendar;
using GrapeCity.QuaveRen.Loader;
using CommonProperties = GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using PaperOrientation = GrapeCity.QuaveRen.PageReportModel.PaperOrientation;
using static GrapeCity.Enterprise.Data.Expressions.Evaluation.ExpressionExtensions;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Represents a report preview.
    /// </summary>
    public sealed class PageDocument : IDisposable
    {
        private const string ArCustomForm = "ARCustomForm";
        /// <summary>
        /// Never decode or depend on this value; nothing shown in this class reads it.
        /// </summary>
        private const string Key = "RSA_KEY_PLACEHOLDER";

        private PageReport _pageReport;

        private GrapeCity.QuaveRen.Rendering.ReportProcessor _reportProcessor;
        static PageDocument()
        {
            CultureInfoExtension.InitJpCalendar();
        }

        internal ReportSnapshot Data 
        {
            get
            {
                // Reading Data creates the processor on first access, so the getter is never
                // null-safe against a disposed document whose report has been cleared.
                return ReportProcessor.Data;
            }
            private set
            {
                // Assigning a snapshot never stores it directly: it rebuilds the whole processor
                // around that snapshot, so any state held by the previous processor is dropped.
                _reportProcessor = CreateReportProcessor(value);
            }
        }

        private readonly PrintOptions _printOptions = PrintOptions.CreateDefault();
        

        private Printer _printer;

        private bool _isDisposed;

        private Exception _codeException;

        private InteractiveActions _interactiveActions;

        private IAssemblyLoader _assemblyLoader;

        private string _evaluationMessage;

        /// <summary>
        /// Initializes new instance of <see cref="PageDocument"/> class.
        /// Report will be empty until <see cref="Render(IRenderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider)"/> is called.
        /// </summary>
        public PageDocument(PageReport pageReport)
        {
            if (pageReport == null)
                throw new ArgumentNullException(nameof(pageReport));

            _pageReport = PrepareReportDefinition(pageReport);
            _pageReport.Document = this;
        }

        /// <summary>
        /// Starts the process of report generation, and schedules the process of rendering of the result of the process.
        /// </summary>
        public void Render(IRenderingExtension renderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams)
        {
            Render(renderingExtension, streams, null);
        }

        /// <summary>
        /// Starts the process of report generation, and schedules the process of rendering of the result of the process.
        /// </summary>
        public void Render(IRenderingExtension renderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, System.Collections.Specialized.NameValueCollection settings)
        {
            Render(renderingExtension, streams, settings, false);
        }

        /// <summary>
        /// Renders the report with the provided rendering extension.
        /// </summary>
        /// <param name="renderingExtension">Rendering extension that is used to produce report</param>
        /// <param name="streams">Provider for streams the rendered report will be written to</param>
        /// <param name="settings">Report settings (extension-specific)</param>
        /// <param name="forceDataRefresh">Specifies whether report data should be re-fetched each time method Render is called</param>
        public void Render(IRenderingExtension renderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, System.Collections.Specialized.NameValueCollection settings, bool forceDataRefresh)
        {
            Render(renderingExtension, streams, settings, forceDataRefresh, false, System.Threading.CancellationToken.None);
        }


        /// <summary>
        /// Renders the report with the provided rendering extension.
        /// </summary>
        /// <param name="renderingExtension">Rendering extension that is used to produce report</param>
        /// <param name="streams">Provider for streams the rendered report will be written to</param>
        /// <param name="settings">Report settings (extension-specific)</param>
        /// <param name="forceDataRefresh">Specifies whether report data should be re-fetched each time method Render is called</param>
        /// <param name="forceParameterDataRefresh">Specifies whether report data should be re-fetched if there are parameters</param>
        public void Render(IRenderingExtension renderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, System.Collections.Specialized.NameValueCollection settings, bool forceDataRefresh, bool forceParameterDataRefresh)
        {
            Render(renderingExtension, streams, settings, forceDataRefresh, forceParameterDataRefresh, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Renders the report with the provided rendering extension.
        /// </summary>
        /// <param name="renderingExtension">Rendering extension that is used to produce report</param>
        /// <param name="streams">Provider for streams the rendered report will be written to</param>
        /// <param name="settings">Report settings (extension-specific)</param>
        /// <param name="forceDataRefresh">Specifies whether report data should be re-fetched each time method Render is called</param>
        /// <param name="forceParameterDataRefresh">Specifies whether report data should be re-fetched if there are parameters</param>
        /// <param name="token">The token that is used to cancel this task.</param>
        public void Render(IRenderingExtension renderingExtension, GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider streams, System.Collections.Specialized.NameValueCollection settings, bool forceDataRefresh, bool forceParameterDataRefresh, System.Threading.CancellationToken token)
        {
            // A license failure recorded on the report is thrown before any argument check, so it
            // takes priority over a null extension.
            if (_pageReport.LicenseError != null)
            {
                throw _pageReport.LicenseError;
            }
            if (renderingExtension == null)
            {
                throw new ArgumentNullException(nameof(renderingExtension));
            }

            try
            {
                IReport renderableReport;
                renderableReport = GetRenderableReport(forceDataRefresh, forceParameterDataRefresh, token);
                // The settings are copied so the rendering extension can modify its collection
                // without changing the caller's; null becomes an empty collection.
                renderingExtension.Render(renderableReport, streams, settings != null ? new System.Collections.Specialized.NameValueCollection(settings) : new System.Collections.Specialized.NameValueCollection());
            }
            catch (ReportParameterException error)
            {
                throw PageDocumentException.ReportParameterException(error);
            }
            catch (ReportException)
            {
                throw;
            }
            catch (System.ComponentModel.LicenseException)
            {
                throw;
            }
            catch (System.OperationCanceledException ex)
            {
                // Rethrown as a new exception carrying the same message and token, so the original
                // stack stays only as the exception's source in ex, not as an inner exception.
                throw new OperationCanceledException(ex.Message, ex.CancellationToken);
            }
            catch (Enterprise.Data.DataEngine.DataEngineException ex)
            {
                throw new ReportException(CommonResources.DataEngineErrorOccured, ex) { ErrorCode = ReportProcessingError.InvalidData };
            }
            catch (JsonDataProviderException ex)
            {
                throw PageDocumentException.JsonDataProviderException(ex);
            }
            catch (System.Data.DataException ex)
            {
                throw new ReportException(ex.Message, ex) { ErrorCode = ReportProcessingError.InvalidData };
            }
            catch (Rendering.EraConfigurationException ex)
            {
                throw PageDocumentException.EraConfigurationException(ex);
            }
            catch (Rendering.Layout.LayoutException ex)
            {
                throw PageDocumentException.LayoutException(ex);
            }
            catch (Exception ex)
            {
                // Any exception not matched above becomes a ReportException with InternalError, so
                // callers only need to handle ReportException, LicenseException and
                // OperationCanceledException.
                var errorMessage = string.Format(CommonResources.UnexpectedErrorOccuredFormat, ex.Message);
                throw new ReportException(errorMessage, ex) { ErrorCode = ReportProcessingError.InternalError };
            }
        }

        /// <summary>
        /// Applies the interactive actions to the report processing session.
        /// </summary>
        public void ApplyInteractivity(InteractiveActions actions)
        {
            _interactiveActions = actions;
        }

        /// <summary>
        /// Saves the latest report generation result as a snapshot.
        /// </summary>
        /// <param name="snapshotFile"><see cref="FileInfo"/> instance representing a file where snapshot will be saved.</param>
        /// <param name="options"><see cref="PersistOptions"/></param>
        public void SaveSnapshot(FileInfo snapshotFile, PersistOptions options = PersistOptions.None)
        {
            using (var snapshotFileStream = snapshotFile.Create())
            {
                SaveSnapshot(snapshotFileStream,options);
            }
        }

        /// <summary>
        /// Saves the latest report generation result as a snapshot.
        /// </summary>
        /// <param name="snapshotStream"><see cref="Stream"/> instance representing a stream where snapshot will be saved.</param>
        /// <param name="options"><see cref="PersistOptions"/></param>
        public void SaveSnapshot(Stream snapshotStream, PersistOptions options = PersistOptions.None)
        {
            if (snapshotStream == null)
            {
                throw new ArgumentNullException(nameof(snapshotStream));
            }
            ReportSnapshot snapshot;
            // Without parameters the processed snapshot is saved as is. With parameters a new
            // snapshot is built so the current parameter labels and values travel with the data
            // and can be restored by LoadSnapshot.
            if (Data == null || Parameters == null || Parameters.Count == 0)
            {
                snapshot = Data;
            }
            else
            {
                // Parameters whose Values is null are left out; a parameter name appearing twice
                // would make ToDictionary throw.
                var parameters = Parameters.Where(x => x.Values != null).ToDictionary(
                    x => x.Name,
                    x => x.Values.Cast<ParameterValue>().Select(v => new ReportParameterInfo<object>(v.Label, v.Value)).ToList());
                // Only the data part is reused here; template and evaluation message are applied
                // below for both branches.
                snapshot = new ReportSnapshot(Data.Data, null, null, null, null, parameters);

            }
            // Data is null when no report has been processed yet, so saving before rendering fails
            // with this message.
            if (snapshot == null)
                throw new InvalidOperationException("Call to SaveSnapshot before Run");
            
            snapshot = snapshot
                .UpdateReportTemplate(_pageReport.Report, _pageReport.ResourceLocator)
                .UpdateEvalMessage(_evaluationMessage);

            try
            {
                snapshot.Save(snapshotStream, (options & PersistOptions.Interactive) != 0);
            }
            catch (Exception ex)
            {
                // A ReportException or FormatException wrapped by the serializer is rethrown
                // unwrapped so callers see the same exception types as from Render; any other
                // failure keeps its original stack via throw.
                if (ex.InnerException != null)
                    if (ex.InnerException is ReportException || ex.InnerException is FormatException)
                        throw ex.InnerException;
                throw;
            }
        }


        internal void SetEvaluationMessage(string message)
        {
            // The message is set at most once and only for the Professional license level; later
            // calls never overwrite it.
            if (PageReport.LicenseLevel != LicenseLevel.Professional || _evaluationMessage != null)
                return;
            if (string.IsNullOrEmpty(_evaluationMessage))
                _evaluationMessage = message;
        }

        /// <summary>
        /// Loads a snapshot of a report from the given file and returns a new instance of <see cref="PageDocument"/> based on this snapshot.
        /// </summary>
        /// <param name="snapshotFile"><see cref="FileInfo"/> instance representing a file from which snapshot will be loaded.</param>
        public static PageDocument LoadSnapshot(FileInfo snapshotFile)
        {
            using (var snapshotFileStream = snapshotFile.OpenRead())
            {
                return LoadSnapshot(snapshotFileStream);
            }
        }

        /// <summary>
        /// Loads a snapshot of a report from the given stream and returns a new instance of <see cref="PageDocument"/> based on this snapshot.
        /// </summary>
        /// <param name="snapshotStream"><see cref="Stream"/> instance representing a stream from which snapshot will be loaded.</param>
        public static PageDocument LoadSnapshot(Stream snapshotStream, ResourceLocator resourceLocator = null)
        {
            if (snapshotStream == null)
            {
                throw new ArgumentNullException(nameof(snapshotStream));
            }
            var snapshot = ReportSnapshot.Load(snapshotStream);
            var pageReport = new PageReport();
            if (resourceLocator != null)
            {
                pageReport.ResourceLocator = resourceLocator;
            }
            // The template stored in the snapshot is loaded before verification, so a damaged
            // template can fail here with a loader error before the "Invalid snapshot" check is
            // reached.
            using (var reader = new StringReader(snapshot.Template))
                pageReport.Load(reader);
            if (!snapshot.Verify())
                throw new Exception("Invalid snapshot");
            // Setting Data builds the processor from the snapshot, so the Parameters read below
            // come from that processor and the snapshot values are added to them.
            var doc = new PageDocument(pageReport) { Data = snapshot, _evaluationMessage = snapshot.EvaluationMessage };
            if (snapshot.Parameters != null)
                foreach (var dsParameter in snapshot.Parameters)
                {
                    var dsName = dsParameter.Key;
                    var dsParameterValues = dsParameter.Value;
                    // Parameters stored in the snapshot but no longer defined by the template are
                    // skipped without error.
                    var reportParameter = doc.Parameters[dsName];
                    if (reportParameter != null)
                    {
                        foreach (var parameterValue in dsParameterValues)
                            reportParameter.Values.Add(new ParameterValue
                            {
                                Label = parameterValue.Label,
                                Value = parameterValue.Value.ToObject()
                            });
                    }
                }
            return doc;
        }

        /// <summary>
        /// Occurs when dataset is using dataset parameters and calculated dataset parameter values are used to fetch the data.
        /// </summary>
        public event LocateDataSourceEventHandler LocateDataSource;

        /// <summary>
        /// Occurs when a data source is configured as requiring credentials and does not have credentials.
        /// </summary>
        public event LocateCredentialsEventHandler LocateCredentials;

        /// <summary>
        /// Occurs when the row/record has been read and all fields have been calculated.
        /// </summary>
        [
        System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public event System.ComponentModel.CancelEventHandler RecordProcessed;

        /// <summary>
        /// Returns false when a handler cancels, which asks the caller to stop processing records;
        /// with no handlers it always returns true.
        /// </summary>
        internal bool OnRecordProcessed()
        {
            bool result = true;
            if (RecordProcessed != null)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                RecordProcessed(this, args);
                result = !args.Cancel;
            }
            return result;
        }

        internal IReport GetRenderableReport(bool forceDataRefresh, bool forceParameterDataRefresh = false)
        {
            return GetRenderableReport(forceDataRefresh, forceParameterDataRefresh, System.Threading.CancellationToken.None);
        }

        internal IReport GetRenderableReport(bool forceDataRefresh, bool forceParameterDataRefresh, System.Threading.CancellationToken token)
        {
            
            try
            {
                // Cleared before each run so a failure from custom code in an earlier run is never
                // rethrown for this one.
                _codeException = null;
                // _interactiveActions is only set by ApplyInteractivity, so rendering before that
                // call dereferences a null field and ends up as an unexpected-error exception.
                var result = ReportProcessor.Process(forceDataRefresh, forceParameterDataRefresh, token, false, _interactiveActions.ClickHistory);
               
                // Custom code errors caught inside the processor are recorded in _codeException by
                // the "Code" extension; rethrowing here surfaces them even when the processor
                // swallowed them.
                if (_codeException != null)
                    throw _codeException;
                return result;
            }
            catch (Rendering.DataBuilderException ex)
            {
                throw PageDocumentException.DataBuilderException(ex);
            }
            catch (JsonDataProviderException ex)
            {
                throw PageDocumentException.JsonDataProviderException(ex);
            }
            catch (GrapeCity.QuaveRen.Rendering.DataProcessingException ex)
            {
                throw PageDocumentException.DataProcessingException(ex);
            }
            catch (ReportException)
            {
                // ReportException is let through unchanged so it is not wrapped again as an
                // unexpected error by the catch below.
                throw;
            }
            catch (Exception ex)
            {
                throw PageDocumentException.UnexpectedError(ex);
            }
        }

        private IAssemblyLoader AssemblyLoader => _assemblyLoader ?? (_assemblyLoader = new AssemblyLoader());

        internal GrapeCity.QuaveRen.Rendering.ReportProcessor ReportProcessor => _reportProcessor ?? (_reportProcessor = CreateReportProcessor());

        private GrapeCity.QuaveRen.Rendering.ReportProcessor CreateReportProcessor(ReportSnapshot snapshot = null)
        {
            // The "Code" context builds the report's custom code lazily when the processor asks
            // for it; parameters are wrapped in Lazy so they are evaluated only if the code uses
            // them.
            var customContextExtensions = new Dictionary<string, Func<GrapeCity.QuaveRen.Rendering.CustomContextArgs, object>>()
            {
                {
                    "Code",
                    (args) =>
                    {
                        try
                        {
                            return ReportCustomCodeBuilder.Build(args.Report,
                                PageReport.Site?.GetService(typeof(Expressions.Remote.IInstanceFactory)) as Expressions.Remote.IInstanceFactory, AssemblyLoader, new Lazy<Expressions.Remote.GlobalDataTypes.Parameters>(() => args.Parameters));
                        }
                        catch (Exception ex)
                        {
                            // Recorded before rethrowing so GetRenderableReport can report the
                            // failure even if the processor handles the exception itself.
                            _codeException = ex;
                            throw;
                        }
                    }
                },
            };

            var processorConfig = new GrapeCity.QuaveRen.Rendering.DataTreeBuilderConfig() 
            {
                ResolveCredentials = ResolveCredentialsFn,
                LocateDataSource = LocateDataSourceFn,
                DataProviders = new QuaveRen.ReportsCore.Data.CustomDataProvidersFactory(new ReportingConfiguration(PageReport.ConfigurationProvider ?? new DefaultConfigurationProvider()).DataProviders),
            };

            try
            {
                var processor = new GrapeCity.QuaveRen.Rendering.ReportProcessor(
                    PageReport.Report,
                    PageReport.ResourceLocator,
                    processorConfig,
                    customContextExtensions,
                    snapshot,
                    new Services(PageReport, this))
                {
                    ReportItemFactory = Rendering.Components.CustomRenderReportItemFactory.Instance,
                };

                processor.SetLicenseLevel(_pageReport.LicenseLevel);

                // A message already stored, such as one restored from a snapshot, wins over the
                // generated notice, which uses the major version of this assembly.
                processor.SetEvaluationMessage(pro =>
                   _evaluationMessage ?? string.Format(pro ? CommonProperties.EvaluationNoticePro : CommonProperties.EvaluationNotice, GetType().Assembly.GetName().Version.Major));
                Extensibility.Layout.EvalPosition evalPosition = Extensibility.Layout.EvalPosition.Bottom;
                // If the resource value does not parse, TryParse sets evalPosition to the enum's
                // default rather than keeping Bottom.
                Enum.TryParse(CommonResources.EvaluationPosition, out evalPosition);
                processor.SetEvaluationMessagePosition(evalPosition);

                processor.SetErrorMessageLocalizationService(new LocalizedMessageService());

                return processor;
            }
            catch (Expressions.ExpressionObjectModel.ReportParameterException ex)
            {
                // Only parameter errors during construction are converted; any other exception
                // from building the processor passes through unchanged.
                throw PageDocumentException.ReportParameterException(ex);
            }
        }

        public ParameterCollection Parameters => ReportProcessor.Parameters;

        /// <summary>
        /// Provides access to report's metadata.
        /// </summary>
        public PageReport PageReport => _pageReport;

        /// <summary>
        /// Provides access to report's printer.
        /// </summary>
        public Printer Printer
        {
            get
            {
                if (_printer != null)
                {
                    return _printer;
                }

                // The printer is created once and cached; page settings are applied only at
                // creation, so later changes to the report's page size need ResetPrinter.
                _printer = new Printer(
                    () => new ActiveReportPrintController(),
                    PrintProgressEventHandler,
                    PrintAbortedEventHandler,
                    PrintingThreadErrorHandler);

                _printer.Landscape =
                    _pageReport.Report.PaperOrientation == PaperOrientation.Landscape;

                // Report lengths are converted to hundredths of an inch, the unit PaperSize uses;
                // for example 8.5 in is 12240 twips, which divided by 14.4 gives 850. A report that
                // names no page size is printed on the page it is laid out at (the renderer's default).
                var report = _pageReport.Report;
                var pageWidth = (int) Math.Round((report.PageWidth.IsUndefined ? Core.Rendering.Charts.ReportRenderer.PAGE_WIDTH_DEFAULT_VALUE : report.PageWidth).ToTwips() / LengthConversionExtensions.TWIPS_PER_HUNDREDTHS_OF_INCH);
                var pageHeight = (int) Math.Round((report.PageHeight.IsUndefined ? Core.Rendering.Charts.ReportRenderer.PAGE_HEIGHT_DEFAULT_VALUE : report.PageHeight).ToTwips() / LengthConversionExtensions.TWIPS_PER_HUNDREDTHS_OF_INCH);
                // Paper sizes are listed in portrait, so for landscape reports width and height
                // are swapped back before matching; Landscape already tells the printer to rotate.
                if (_pageReport.Report.PaperOrientation == PaperOrientation.Landscape)
                {
                    var tmp = pageWidth;
                    pageWidth = pageHeight;
                    pageHeight = tmp;
                }
                var customPaperSize = _printer.DefaultPageSettings.PrinterSettings.PaperSizes.Cast<System.Drawing.Printing.PaperSize>()
                    .FirstOrDefault(ps => ps.Width == pageWidth && ps.Height == pageHeight);
                // When no installed paper size matches exactly, a custom size with the same
                // dimensions is used instead.
                _printer.PaperSize = customPaperSize ?? new System.Drawing.Printing.PaperSize(ArCustomForm, pageWidth, pageHeight);
                
                _printer.DocumentName = PageReport.ReportName;
            
                return _printer;
            }
        }

        /// <summary>
        /// Raises <see cref="Printer"/> recreation.
        /// </summary>
        public void ResetPrinter()
        {
            // An empty name is passed on when no printer existed yet.
            var printerName = string.Empty;
            if (_printer != null)
            {
                printerName = _printer.PrinterName;
                _printer.Dispose();
                _printer = null;
            }
            // Reading Printer here creates a fresh instance with current page settings, then
            // restores the previous printer name on it.
            Printer.PrinterName = printerName;
        }

        private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            var handler = PrintProgress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            var handler = PrintAborted;
            if (handler != null)
            {
                // A new EventArgs is passed instead of the one received, so handlers never see the
                // printer's own arguments.
                handler(this, new EventArgs());
            }
        }

        private void PrintingThreadErrorHandler(Exception e)
        {
            var handler = PrintingThreadErrorEvent;
            if (handler != null)
            {
                handler(this, new PrintingThreadErrorEventArgs(e));
            }
        }


        /// <summary>
        /// Provides access to report's print options
        /// </summary>
        public PrintOptions PrintOptions => _printOptions;

        /// <summary>
        /// Occurs when print progress is aborted
        /// </summary>
        public event PrintAbortedEventHandler PrintAborted;
        /// <summary>
        /// Occurs when report is in printing process
        /// </summary>
        public event PrintProgressEventHandler PrintProgress;
        /// <summary>
        /// Occurs when print processing report is in progress in background thread.
        /// This event provides an ability to intercept the exception that was thrown in the background thread and handle it in the main thread.
        /// This will help setting a breakpoint in the code of the handler and analyze the cause of error.
        /// Also if we throw an exception that was thrown in the background thread in the event handler, it will display the message box with the exception, which is very clear from the user standpoint.
        /// </summary>
        public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

        public Func<Rendering.LocateDataSourceArgs, object> LocateDataSourceFn =>
            (x) =>
            {
                // With no handler, null tells the processor that no data is supplied by the host.
                if(LocateDataSource==null) 
                    return null;
                var args = new LocateDataSourceEventArgs(x.Report, x.DataSet, x.Parameters);
                LocateDataSource(this, args);
                return args.Data;
            };

        /// <summary>
        /// Initializes <see cref="PageDocument"/> events to provide two way communications: each event on original report is handled by analogous event on stored report and vice versa.
        /// </summary>
        /// <param name="document">The document to watch for events.</param>
        public void InitializeReportHandlers(PageDocument document)
        {
            // Requests raised on this document are forwarded to the other document, so the host
            // handlers attached to that one supply data and credentials for both.
            LocateDataSource += (sender, args) => { args.Data = document.LocateDataSourceFn(new Rendering.LocateDataSourceArgs(args.Report, args.DataSet, args.Parameters)); };
            LocateCredentials += (sender, args) =>
            {
                var creds = document.ResolveCredentialsFn(
                    args.DataSource,
                    args.ReportPath);
                args.UserName = creds.Login;
                args.Password = creds.Password;
            };
        }

        public Rendering.ResolveCredentials ResolveCredentialsFn => (dataSource, reportName) =>
        {
            // With no handler, empty login and password are returned rather than null, so callers
            // can always read both fields.
            if(LocateCredentials==null) 
                return new LoginPasswordCredentials(string.Empty, string.Empty);
            var args = new LocateCredentialsEventArgs(
                dataSource,
                reportName,
                Resources.DefaultCredentialsPrompt);
            LocateCredentials(this, args);
            var creds = new LoginPasswordCredentials(
                args.UserName,
                args.Password);
            return creds;
        };

        /// <summary>
        /// Releases the Report memory.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            _printer?.Dispose();
            // The processor is only dropped, not disposed; this class never disposes it.
            _reportProcessor = null;

            _assemblyLoader?.Dispose();

            // After disposal PageReport returns null, so most members of this document fail on
            // use.
            _pageReport = null;
            _isDisposed = true;
        }

        ~PageDocument()
        {
            // The finalizer disposes the loader on a worker task, so disposal can happen even when
            // Dispose was never called; after Dispose it may run a second time on an already
            // disposed loader.
            if (_assemblyLoader != null)
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    _assemblyLoader.Dispose();
                });
            }
        }

        private class Services : IServiceProvider
        {
            private readonly PageReport _pageReport;
            private readonly PageDocument _pageDocument;
            private IConfigurationProvider _configurationProvider;
            private IConfigurationManager _configurationManager;
            private Rendering.GraphicalRenderers.Map.TileProviders.ITileProvidersManager _tileProviderManager;
            private Extensibility.Rendering.Components.Map.IMapTileProviderFactory _mapTileProviderFactory;
            private ITextLayoutService _textLayoutService;

            public Services(PageReport pageReport, PageDocument pageDocument)
            {
                _pageReport = pageReport;
                _pageDocument = pageDocument;
            }

            public object GetService(Type serviceType)
            {
                if (typeof(IReportInformationService) == serviceType)
                {
                    return new ReportInfo(_pageReport);
                }
                if (typeof(PageDocument) == serviceType) return _pageDocument;
                if (typeof(PageReport) == serviceType) return _pageReport;
                if (typeof(IConfigurationProvider) == serviceType)
                {
                    // A configuration provider set on the report is returned as is and never
                    // cached, so a later change on the report is picked up; the default one is
                    // created once.
                    return _configurationProvider ?? _pageReport.ConfigurationProvider ?? (_configurationProvider = new DefaultConfigurationProvider());
                }
                if (typeof(IConfigurationManager).IsAssignableFrom(serviceType))
                {
                    // Any type assignable from IConfigurationManager, including base interfaces,
                    // gets the same cached instance.
                    return _configurationManager ?? (_configurationManager = new ReportingConfiguration((IConfigurationProvider)GetService(typeof(IConfigurationProvider))));
                }
                if (typeof(Rendering.GraphicalRenderers.Map.TileProviders.ITileProvidersManager).IsAssignableFrom(serviceType))
                {
                    return _tileProviderManager ?? (_tileProviderManager = new QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders.ConfigurableTileProvidersManager((IConfigurationManager)GetService(typeof(IConfigurationManager))));
                }
                if (typeof(Extensibility.Rendering.Components.Map.IMapTileProviderFactory).IsAssignableFrom(serviceType))
                {
                    return _mapTileProviderFactory ?? (_mapTileProviderFactory = new QuaveRen.ReportsCore.Rendering.Components.Map.MapTileProviderFactory((Rendering.GraphicalRenderers.Map.TileProviders.ITileProvidersManager)GetService(typeof(Rendering.GraphicalRenderers.Map.TileProviders.ITileProvidersManager)), null));
                }
                if (typeof(ITextLayoutService) == serviceType)
                {
                    // The report language is evaluated once, invariantly, when the text layout
                    // service is first requested; later language changes are not seen.
                    return _textLayoutService ?? (_textLayoutService = new TextLayoutService(_pageReport.Report.Language != null ? Convert.ToString(_pageReport.Report.Language.EvalConst(false), System.Globalization.CultureInfo.InvariantCulture) : null));
                }
                if (typeof(Rendering.Image.IImageConverterService) == serviceType)
                {
                    return QuaveRen.ReportsCore.Tools.ImageConverterService.Instance;
                }
                if (typeof(Extensibility.Layout.ILayoutEngineFactory) == serviceType)
                {
                    // The exports lay the report out through the engine they get here.
                    return new Layout.LayoutEngineFactory();
                }

                // Anything not handled here is delegated to the report's site, and null is
                // returned when there is no site.
                return _pageReport.Site?.GetService(serviceType);
            }
        }

        private class ReportInfo : IReportInformationService
        {
            private readonly PageReport _pageReport;

            public ReportInfo(PageReport pageReport)
            {
                _pageReport = pageReport;
                // MinValue stands for an execution time that has not been set.
                ExecutionTime = DateTime.MinValue;
            }

            public DateTime ExecutionTime { get; set; }
            public string UserID => "";
            public string Language => System.Globalization.CultureInfo.CurrentCulture.Name;
            public string ReportFolder => _pageReport.ReportFolder;
            public string ReportName => _pageReport.ReportName;
        }

        private static PageReport PrepareReportDefinition(PageReport pageReport)
        {
            var resultReport = pageReport;
            // Only reports with a master report are copied; other reports are used as passed, so
            // rendering can change the caller's instance.
            if (pageReport.Report.MasterReport.Length > 0)
            {
                //Rendering PageReport.Report may modify it and it may be unwanted for the user so better to work with report copy
                var reportCopy = PageReport.DeepCopy(pageReport);
                // A report already merged is merged again only when it is sited, where it may
                // still be edited.
                if (!pageReport.Report.IsMerged || pageReport.Report.Site != null)
                    reportCopy.MergeWithMaster();
                resultReport = reportCopy;
            }
            return resultReport;
        }

        /// <summary>
        /// This API supports the ActiveReport infrastructure and is not intended to be used on the user code. It can be removed or changed in future releases. 
        /// </summary>
        /// <returns>This API returns true if all sections of the report may have empty dataset table, because they do not have linked data region.</returns>
        public bool IsEmpty
        {
            get
            {
                if (PageReport.Report.IsFixedPageReport)
                {
                    // Reading this property on a fixed-page report fetches data again and replaces
                    // the processor through the Data setter, so it has side effects and discards
                    // any earlier processing state. The evaluation message and signature are
                    // carried over from the previous snapshot when one exists.
                    Data = new ReportSnapshot(ReportDataProcessor.FetchData(PageReport, true), null, null, Data?.EvaluationMessage, Data?.Signature, null);
                }
                if (Data == null)
                {
                    throw new InvalidOperationException(CommonResources.RunMustBeCalledBefore);
                }
                // A snapshot with no data table throws here rather than reporting empty, so
                // callers must run the report first unless it is a fixed-page report.
                return !Data.Data.HasData();
            }
        }
    }
}
