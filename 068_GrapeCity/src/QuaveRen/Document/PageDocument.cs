using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.JpCalendar;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.Data;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.Documents.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.Enterprise.Data.BaseProviders.Authentication;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.BI.Data.DataProviders;
using System.Globalization;

using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Rendering engine for active report page documents.
    /// </summary>
    public sealed class PageDocument : IDisposable
    {
        /// <summary>
        /// A mapping of the data structures used for data binding.
        /// </summary>
        internal ReportSnapshot Data
        {
            get => ReportProcessor.Data;
            private set => _reportProcessor = CreateReportProcessor(value);
        }

        private GrapeCity.QuaveRen.Rendering.ReportProcessor _reportProcessor;
        private readonly PrintOptions _printOptions = PrintOptions.CreateDefault();

        private bool _isDisposed;
        private Exception _codeException;
        private InteractiveActions _interactiveActions;
        private IAssemblyLoader _assemblyLoader;
        private string _evaluationMessage;
        private const string Key = "RSA_KEY_PLACEHOLDER";

        private PageReport _pageReport;

        static PageDocument()
        {
            CultureInfoExtension.InitJpCalendar();
        }

        /// <summary>
        /// Creates a new instance of <see cref="PageDocument"/>.
        /// </summary>
        /// <param name="pageReport">An object model of the report.</param>
        /// <exception cref="ArgumentNullException">In the event if <paramref name="pageReport"/> is <c>null</c>.</exception>
        public PageDocument(PageReport pageReport)
        {
            if (pageReport == null)
            {
                throw new ArgumentNullException(nameof(pageReport));
            }
            _pageReport = PrepareReportDefinition(pageReport);
            _pageReport.Document = this;
        }

        /// <summary>
        /// Renders the document using rendering extension and output stream.
        /// </summary>
        /// <param name="renderingExtension"><see cref="IRenderingExtension"/> instance.</param>
        /// <param name="streams">The stream provider</param>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams)
        {
            Render(renderingExtension, streams, null);
        }

        /// <summary>
        /// Renders the document using rendering extension and output stream.
        /// </summary>
        /// <param name="renderingExtension"><see cref="IRenderingExtension"/> instance.</param>
        /// <param name="streams">The stream provider</param>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams,
                           NameValueCollection settings)
        {
            Render(renderingExtension, streams, settings, forceDataRefresh: false);
        }

        /// <summary>
        /// Renders the document using rendering extension and output stream.
        /// </summary>
        /// <param name="renderingExtension"><see cref="IRenderingExtension"/> instance.</param>
        /// <param name="streams">The stream provider</param>
        /// <param name="forceDataRefresh">If <c>true</c> data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="Run(bool)"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then <see cref="Data"/> will be processed. Setting this flag to <c>true</c> may grant performance boost.</param>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams, NameValueCollection settings, bool forceDataRefresh)
        {
            Render(renderingExtension, streams, settings, forceDataRefresh, false, CancellationToken.None);
        }

        /// <summary>
        /// Renders the document using rendering extension and output stream.
        /// </summary>
        /// <param name="renderingExtension"><see cref="IRenderingExtension"/> instance.</param>
        /// <param name="streams">The stream provider</param>
        /// <param name="forceDataRefresh">If <c>true</c> data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="Run(bool)"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then <see cref="Data"/> will be processed. Setting this flag to <c>true</c> may grant performance boost.</param>
        /// <param name="forceParameterDataRefresh">If <c>true</c> parameter data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="Run(bool)"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then parameter data providers will not be processed.</param>
        /// <exception cref="ArgumentNullException">In the event if <paramref name="renderingExtension"/> is <c>null</c>.</exception>
        /// <exception cref="ReportException">In the case the error is reported.</exception>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams, NameValueCollection settings, bool forceDataRefresh, bool forceParameterDataRefresh)
        {
            Render(renderingExtension, streams, settings, forceDataRefresh, forceParameterDataRefresh, CancellationToken.None);
        }

        /// <summary>
        /// Renders the document using rendering extension and output stream.
        /// </summary>
        /// <param name="renderingExtension"><see cref="IRenderingExtension"/> instance.</param>
        /// <param name="streams">The stream provider</param>
        /// <param name="forceDataRefresh">If <c>true</c> data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="Run(bool)"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then <see cref="Data"/> will be processed. Setting this flag to <c>true</c> may grant performance boost.</param>
        /// <param name="forceParameterDataRefresh">If <c>true</c> parameter data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="Run(bool)"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then parameter data providers will not be processed.</param>
        /// <param name="token">Cancellation token for operation.</param>
        /// <exception cref="ArgumentNullException">In the event if <paramref name="renderingExtension"/> is <c>null</c>.</exception>
        /// <exception cref="ReportException">In the case the error is reported.</exception>
        /// <exception cref="T:System.OperationCanceledException">Thrown if cancellation is requested.</exception>
        public void Render(IRenderingExtension renderingExtension, StreamProvider streams, NameValueCollection settings, bool forceDataRefresh, bool forceParameterDataRefresh, CancellationToken token)
        {
            // A license error recorded on the report is thrown before the arguments are checked,
            // so it takes priority over the null renderingExtension check.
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
                IReport report = GetRenderableReport(forceDataRefresh, forceParameterDataRefresh, token);
                // The extension receives a copy of the settings, so whatever it changes never
                // reaches the caller's collection. A null collection becomes an empty one.
                NameValueCollection copy = settings == null ? new NameValueCollection() : new NameValueCollection(settings);
                renderingExtension.Render(report, streams, copy);
            }
            catch (Expressions.ExpressionObjectModel.ReportParameterException e)
            {
                throw GrapeCity.QuaveRen.ReportsCore.PageDocumentException.ReportParameterException(e);
            }
            catch (ReportException)
            {
                throw;
            }
            catch (LicenseException)
            {
                throw;
            }
            catch (OperationCanceledException e)
            {
                // The cancellation is rethrown as a new exception that carries the same token.
                // Without this, the general handler below would wrap it as a ReportException.
                throw new OperationCanceledException(e.Message, e.CancellationToken);
            }
            catch (Enterprise.Data.DataEngine.DataEngineException e)
            {
                throw new ReportException(CommonResources.DataEngineErrorOccured, e)
                {
                    ErrorCode = ReportProcessingError.InvalidData
                };
            }
            catch (BI.Data.DataProviders.Json.JsonDataProviderException e)
            {
                throw PageDocumentException.JsonDataProviderException(e);
            }
            catch (DataException e)
            {
                throw new ReportException(e.Message, e)
                {
                    ErrorCode = ReportProcessingError.InvalidData
                };
            }
            catch (Rendering.EraConfigurationException e)
            {
                throw PageDocumentException.EraConfigurationException(e);
            }
            catch (Rendering.Layout.LayoutException e)
            {
                throw PageDocumentException.LayoutException(e);
            }
            catch (Exception e)
            {
                throw new ReportException(
                    string.Format(CommonResources.UnexpectedErrorOccuredFormat, e.Message), e)
                {
                    ErrorCode = ReportProcessingError.InternalError
                };
            }
        }

        /// <summary>
        /// Applies actions of the interactive elements.
        /// </summary>
        /// <param name="actions"><see cref="InteractiveActions"/> collection with bookmarks and hyperlinks actions.</param>
        public void ApplyInteractivity(InteractiveActions actions)
        {
            _interactiveActions = actions;
        }

        /// <summary>
        /// Saves snapshot of report data to file with indicated path.
        /// <para><b><i><u>WARNING!</u></i>It's not recommended to use this method explicitly as it suppresses any exceptions thrown while saving.
        /// Use <c>SaveSnapshot</c> methods of <c>IPageDocumentWithSnapshot</c> implementations instead.</b></para>
        /// </summary>
        /// <param name="snapshotFile">The snapshot file</param>
        /// <param name="isInteractive">If <c>true</c> the snapshot is generated only if report has only interactive items.</param>
        public void SaveSnapshot(FileInfo snapshotFile, bool isInteractive = false)
        {
            using (FileStream stream = snapshotFile.Create())
            {
                SaveSnapshot(stream, isInteractive);
            }
        }

        /// <summary>
        /// Saves snapshot of report data to a stream.
        /// </summary>
        /// <param name="snapshotStream">The snapshot stream</param>
        /// <param name="isInteractive">If <c>true</c> the snapshot is generated only if report has only interactive items.</param>
        public void SaveSnapshot(Stream snapshotStream, bool isInteractive = false)
        {
            if (snapshotStream == null)
            {
                throw new ArgumentNullException(nameof(snapshotStream));
            }

            ReportSnapshot snapshot;
            // Without parameters the stored snapshot is saved as it is. Otherwise a new snapshot
            // is built from the current parameter values, so values changed after Run are the ones
            // that get saved and signed.
            if (this.Data == null || this.Parameters == null || this.Parameters.Count == 0)
            {
                snapshot = this.Data;
            }
            else
            {
                // SaveSnapshot may be called after cloning a report. In this case Parameters.Variant contains a deep copy of snapshot.Data.Parameters
                // and we must use them for signing the snapshot.
                var paramsData = this.Parameters.Where(x => x.Values != null)
                                                .ToDictionary(
                                                    x => x.Name,
                                                     x => x.Values.Cast<ParameterValue>().Select(
                                                         v => new ReportParameterInfo<object>(v.Label, v.Value)).ToList());
                snapshot = new ReportSnapshot(this.Data.Data, null, null, null, null, paramsData);
            }

            if (snapshot == null)
            {
                throw new InvalidOperationException("Call to SaveSnapshot before Run");
            }

            // The template and the evaluation message are attached at save time, so LoadSnapshot
            // can rebuild the report definition from the snapshot alone.
            snapshot = snapshot.UpdateReportTemplate(_pageReport.Report, _pageReport.ResourceLocator).UpdateEvalMessage(_evaluationMessage);
            try
            {
                snapshot.Save(snapshotStream, isInteractive);
            }
            catch (Exception e)
            {
                // When saving fails, a ReportException or FormatException wrapped inside the save
                // error is rethrown directly, so callers see the real cause. Any other error is
                // rethrown unchanged.
                if (e.InnerException != null)
                {
                    switch (e.InnerException)
                    {
                        case ReportException _:
                        case FormatException _:
                            throw e.InnerException;
                    }
                }

                throw;
            }
        }

        internal void SetEvaluationMessage(string message)
        {
            // The message is taken only at the Professional license level, and only the first
            // value is kept. Later calls never replace it.
            if (PageReport.LicenseLevel != LicenseLevel.Professional || _evaluationMessage != null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_evaluationMessage))
            {
                _evaluationMessage = message;
            }
        }

        /// <summary>
        /// Loads document from previously created snapshot. See also <see cref="SaveSnapshot(FileInfo?,bool)"/>.
        /// </summary>
        /// <returns>An instance of <see cref="PageDocument"/>.</returns>
        public static PageDocument LoadSnapshot(FileInfo snapshotFile)
        {
            using (FileStream snapshotStream = snapshotFile.OpenRead())
            {
                return LoadSnapshot(snapshotStream);
            }
        }

        /// <summary>
        /// Loads document from a snapshot stream. See also <see cref="SaveSnapshot(Stream,bool)"/>.
        /// </summary>
        /// <param name="snapshotStream">The snapshot stream</param>
        /// <param name="resourceLocator">The resource locator for embedded images</param>
        /// <returns>An instance of <see cref="PageDocument"/>.</returns>
        /// <exception cref="ArgumentNullException">In the event if <paramref name="snapshotStream"/> is <c>null</c>.</exception>
        /// <exception cref="Exception">In the event if <paramref name="snapshotStream"/> does not contain a valid snapshot.</exception>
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

            // The report definition is loaded from the template stored inside the snapshot. The
            // ResourceLocator must be set before this step, because the definition's embedded
            // images are resolved through it.
            using (var template = new StringReader(snapshot.Template))
            {
                pageReport.Load(template);
            }

            // Verification happens after the template load but before any document is created. An
            // invalid snapshot fails here and never reaches the processor.
            if (!snapshot.Verify())
            {
                throw new Exception("Invalid snapshot");
            }

            // Setting Data builds a new processor bound to the snapshot, which replaces the
            // default one. The saved evaluation message is carried over so rendering shows the
            // same notice as the original run.
            var document = new PageDocument(pageReport)
            {
                Data = snapshot,
                _evaluationMessage = snapshot.EvaluationMessage
            };

            if (snapshot.Parameters != null)
            {
                foreach (KeyValuePair<string, List<ReportParameterInfo<Enterprise.Data.Expressions.Evaluation.Variant>>>
                    param in snapshot.Parameters)
                {
                    string parName = param.Key;
                    List<ReportParameterInfo<Enterprise.Data.Expressions.Evaluation.Variant>> parValues = param.Value;
                    // Snapshot parameters with no matching name in the report definition are
                    // skipped. Values for matching parameters are added to whatever values the
                    // parameter already holds.
                    var p = document.Parameters[parName];
                    if (p != null)
                    {
                        foreach (ReportParameterInfo<Enterprise.Data.Expressions.Evaluation.Variant> value in parValues)
                        {
                            p.Values.Add(new ParameterValue
                            {
                                Label = value.Label,
                                Value = value.Value.ToObject()
                            });
                        }
                    }
                }
            }

            return document;
        }

        /// <summary>
        /// An event of locating the data source retrieval.
        /// </summary>
        public event LocateDataSourceEventHandler LocateDataSource;

        /// <summary>
        /// An event of locating the credentials retrieval.
        /// </summary>
        public event LocateCredentialsEventHandler LocateCredentials;

        /// <summary>
        /// An event occurring after processing each record is is complete.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event CancelEventHandler RecordProcessed;

        internal bool OnRecordProcessed()
        {
            bool eventResult = true;

            if (RecordProcessed != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                RecordProcessed(this, e);
                eventResult = !e.Cancel;
            }

            return eventResult;
        }

        /// <summary>
        /// Returns renderable report object.
        /// </summary>
        /// <param name="forceDataRefresh">If <c>true</c> data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="EvaluateAsync()"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then <see cref="Data"/> will be processed. Setting this flag to <c>true</c> may grant performance boost.</param>
        /// <param name="forceParameterDataRefresh">If <c>true</c> parameter data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="EvaluateAsync()"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then parameter data providers will not be processed.</param>
        /// <returns>An instance of <see cref="IReport"/> object.</returns>
        /// <exception cref="ReportException">In the case if the error is reported</exception>
        internal IReport GetRenderableReport(bool forceDataRefresh, bool forceParameterDataRefresh = false)
        {
            return GetRenderableReport(forceDataRefresh, forceParameterDataRefresh, CancellationToken.None);
        }

        /// <summary>
        /// Returns renderable report object.
        /// </summary>
        /// <param name="forceDataRefresh">If <c>true</c> data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="EvaluateAsync()"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then <see cref="Data"/> will be processed. Setting this flag to <c>true</c> may grant performance boost.</param>
        /// <param name="forceParameterDataRefresh">If <c>true</c> parameter data providers will be executed again and evaluation will be performed.
        /// If false and <see cref="Data"/> isn't <c>null</c> (<see cref="EvaluateAsync()"/> or <see cref="LoadSnapshot(Stream?,ResourceLocator?)"/> were called before) then parameter data providers will not be processed.</param>
        /// <param name="token">Cancellation token for operation.</param>
        /// <returns>An instance of <see cref="IReport"/> object.</returns>
        /// <exception cref="ReportException">In the case if the error is reported</exception>
        /// <exception cref="T:System.ArgumentNullException">In the event if parameter is null</exception>
        /// <exception cref="T:System.OperationCanceledException">Thrown if cancellation is requested.</exception>
        internal IReport GetRenderableReport(bool forceDataRefresh, bool forceParameterDataRefresh, CancellationToken token)
        {
            try
            {
                // The Code builder stores any compilation error here and still lets processing go
                // on. The error is reset before each Process call and rethrown afterwards, so a
                // custom code failure surfaces even when the processor absorbs it.
                _codeException = null;
                // This throws if ApplyInteractivity has not been called with a non-null
                // collection, because _interactiveActions is dereferenced without a check.
                IReport report = ReportProcessor.Process(forceDataRefresh, forceParameterDataRefresh, token, false, _interactiveActions.ClickHistory);

                if (_codeException != null)
                {
                    throw _codeException;
                }

                return report;
            }
            catch (Rendering.DataBuilderException e)
            {
                throw PageDocumentException.DataBuilderException(e);
            }
            catch (BI.Data.DataProviders.Json.JsonDataProviderException e)
            {
                throw PageDocumentException.JsonDataProviderException(e);
            }
            catch (Rendering.DataProcessingException e)
            {
                throw PageDocumentException.DataProcessingException(e);
            }
            catch (ReportException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw PageDocumentException.UnexpectedError(e);
            }
        }

        private IAssemblyLoader AssemblyLoader => _assemblyLoader ?? (_assemblyLoader = new AssemblyLoader());

        internal Rendering.ReportProcessor ReportProcessor => _reportProcessor ?? (_reportProcessor = CreateReportProcessor());

        private Rendering.ReportProcessor CreateReportProcessor(ReportSnapshot snapshot = null)
        {
            // Parameters are read lazily, only if the custom code actually asks for them while
            // running.
            Lazy<GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameters> LocParams(Rendering.CustomContextArgs args) => new Lazy<GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameters>(() => args.Parameters);

            var customBuilders = new Dictionary<string, Func<Rendering.CustomContextArgs, object>>
            {
                {
                    "Code",
                    args =>
                    {
                        try
                        {
                            var pars = LocParams(args);
                            return ReportCustomCodeBuilder.Build(args.Report,
                                PageReport.Site?.GetService(typeof(Expressions.Remote.IInstanceFactory)) as Expressions.Remote.IInstanceFactory,
                                AssemblyLoader, () => pars.Value);
                        }
                        catch (Exception ex)
                        {
                            _codeException = ex;
                            throw;
                        }
                    }
                }
            };

            var config = new Rendering.DataTreeBuilderConfig
            {
                ResolveCredentials = ResolveCredentialsFn,
                LocateDataSource = LocateDataSourceFn,
                DataProviders = new CustomDataProvidersFactory(
                    new ReportingConfiguration(PageReport.ConfigurationProvider ?? new DefaultConfigurationProvider()).DataProviders)
            };

            try
            {
                var processor = new Rendering.ReportProcessor(_pageReport.Report, _pageReport.ResourceLocator, config, customBuilders, snapshot, new Services(PageReport, this))
                {
                    ReportItemFactory = Rendering.Components.CustomRenderReportItemFactory.Instance
                };

                processor.SetLicenseLevel(_pageReport.LicenseLevel);
                // A message stored earlier, for example one taken from a loaded snapshot, wins
                // over the default notice. The argument chooses between the Pro and the standard
                // notice text.
                processor.SetEvaluationMessage(pro =>
                    _evaluationMessage ??
                    string.Format(pro ? CommonResources.EvaluationNoticePro : CommonResources.EvaluationNotice,
                        "15"));
                // Bottom stays the position when the resource string is not a valid EvalPosition
                // name.
                var res = EvalPosition.Bottom;
                Enum.TryParse(CommonResources.EvaluationPosition, out res);
                processor.SetEvaluationMessagePosition(res);
                processor.SetErrorMessageLocalizationService(new LocalizedMessageService());
                return processor;
            }
            catch (GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException e)
            {
                throw PageDocumentException.ReportParameterException(e);
            }
        }

        /// <summary>
        /// Parameter collection of a processed report.
        /// </summary>
        public ParameterCollection Parameters => ReportProcessor.Parameters;

        /// <summary>
        /// A report definition. 
        /// </summary>
        public PageReport PageReport => _pageReport;

        /// <summary>
        /// Locates a Data Source. 
        /// </summary>
        public Func<Rendering.LocateDataSourceArgs, object> LocateDataSourceFn
        {
            get
            {
                return x =>
                {
                    // Cannot call event handler directly because event need to correctly perform check for null delegate.
                    var handler = LocateDataSource;
                    if (handler == null)
                    {
                        return null;
                    }

                    // Actual event consumers use LocateDataSourceEventArgs so the event argument must be constructed.
                    var dataEventArgs = new LocateDataSourceEventArgs(x.Report, x.DataSet, x.Parameters);
                    handler(this, dataEventArgs);
                    return dataEventArgs.Data;
                };
            }
        }

        /// <summary>
        /// Initializes the document.
        /// </summary>
        /// <param name="document">An instance of the document</param>
        public void InitializeReportHandlers(PageDocument document)
        {
            LocateDataSource += (sender, args) =>
            {
                args.Data = document.LocateDataSourceFn(new Rendering.LocateDataSourceArgs(args.Report, args.DataSet,
                    args.Parameters));
            };

            LocateCredentials += (sender, args) =>
            {
                var credentials = document.ResolveCredentialsFn(args.DataSource, args.ReportPath);
                args.UserName = credentials.Login;
                args.Password = credentials.Password;
            };
        }

        /// <summary>
        /// Called to locate credentials for a data provider.
        /// </summary>
        public Rendering.ResolveCredentials ResolveCredentialsFn
        {
            get
            {
                return (dataSource, reportName) =>
                {
                    // With no subscribers, empty login and password are returned instead of null.
                    if (LocateCredentials == null)
                    {
                        return new LoginPasswordCredentials(string.Empty, string.Empty);
                    }

                    var arg = new LocateCredentialsEventArgs(dataSource, reportName,
                        CommonResources.DefaultCredentialsPrompt);

                    LocateCredentials(this, arg);

                    return new LoginPasswordCredentials(arg.UserName, arg.Password);
                };
            }
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _printer?.Dispose();
            _reportProcessor = null;
            _assemblyLoader?.Dispose();
            _pageReport = null;

            _isDisposed = true;
        }

        /// <summary>
        /// The finalizer disposes only the assembly loader, and does it on a pool thread rather
        /// than on the finalizer thread. If Dispose has already run, the loader is disposed a
        /// second time.
        /// </summary>
        ~PageDocument()
        {
            if (_assemblyLoader != null)
            {
                Task.Run(() => _assemblyLoader.Dispose());
            }
        }

        private static PageReport PrepareReportDefinition(PageReport pageReport)
        {
            PageReport expanded = pageReport;
            // A report that has a master is deep-copied before it is merged. The caller's
            // PageReport is left unchanged. The merge runs unless the report is already merged and
            // has no Site.
            if (pageReport.Report.MasterReport.Length > 0)
            {
                PageReport copy = PageReport.DeepCopy(pageReport);
                if (!pageReport.Report.IsMerged || pageReport.Report.Site != null)
                {
                    copy.MergeWithMaster();
                }
                expanded = copy;
            }
            return expanded;
        }

        /// <summary>
        /// Check for the document
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A fixed page report fetches its data again on every read of this property. It
                // keeps the earlier evaluation message and signature, and the processor is rebuilt
                // each time.
                if (PageReport.Report.IsFixedPageReport)
                {
                    Data = new ReportSnapshot(ReportDataProcessor.FetchData(PageReport, true), null, null,
                        Data?.EvaluationMessage, Data?.Signature, null);
                }

                if (Data == null)
                {
                    throw new InvalidOperationException(CommonResources.RunMustBeCalledBefore);
                }
                return !Data.Data.HasData();
            }
        }

        /// <summary>
        /// Gets the <see cref="Printer"/> underlying the document instance.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public Printer Printer
        {
            get
            {

                if (_printer != null)
                {
                    return _printer;
                }

                _printer = new Printer(() => new ActiveReportPrintController(), PrintProgressEventHandler, PrintAbortedEventHandler, PrintingThreadErrorHandler);
                _printer.Landscape = _pageReport.Report.PaperOrientation == PageReportModel.PaperOrientation.Landscape;

                // Twips are 1/1440 inch and printer paper sizes are in hundredths of an inch, so
                // dividing by 14.4 converts the page size. A 8.5 inch page is 12240 twips, and
                // 12240 / 14.4 = 850.
                int width = (int)Math.Round(_pageReport.Report.PageWidth.ToTwips() / 14.4);
                int height = (int)Math.Round(_pageReport.Report.PageHeight.ToTwips() / 14.4);

                // Printer paper sizes are always listed in portrait form, so for a landscape
                // report the width and height are swapped before matching. The landscape flag set
                // above rotates the output again when printing.
                if (_pageReport.Report.PaperOrientation == PageReportModel.PaperOrientation.Landscape)
                {
                    var tmp = width;
                    width = height;
                    height = tmp;
                }

                // Only an exact match on both dimensions after rounding is accepted. When no
                // installed size matches, a custom size under the ArCustomForm name is used so the
                // report still prints at its own page size.
                var printerPaper = _printer.DefaultPageSettings.PrinterSettings.PaperSizes
                    .Cast<System.Drawing.Printing.PaperSize>().FirstOrDefault(ps => ps.Width == width && ps.Height == height);

                _printer.PaperSize = printerPaper ?? new System.Drawing.Printing.PaperSize(ArCustomForm, width, height);
                _printer.DocumentName = this.PageReport.ReportName;

                return _printer;
            }
        }

        /// <summary>
        /// Resets printer to print report in current page layout.
        /// This should be called before passing a printer with AR page sized of legal to another document.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public void ResetPrinter()
        {
            string printerName = string.Empty;
            if (_printer != null)
            {
                printerName = _printer.PrinterName;
                _printer.Dispose();
                _printer = null;
            }

            // Reading Printer here builds a fresh instance from the current report layout. The
            // name of the previously selected printer carries over; it is an empty string when no
            // printer had been created yet.
            Printer.PrinterName = printerName;
        }

        private void PrintProgressEventHandler(object sender, PrintProgressEventArgs e)
        {
            PrintProgressEventHandler handler = PrintProgress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void PrintAbortedEventHandler(object sender, EventArgs e)
        {
            PrintAbortedEventHandler handler = PrintAborted;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void PrintingThreadErrorHandler(Exception e)
        {
            PrintingThreadErrorEventHandler handler = PrintingThreadErrorEvent;
            if (handler != null)
            {
                handler(this, new PrintingThreadErrorEventArgs(e));
            }
        }

        /// <summary>
        /// Provides printing customization options.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public PrintOptions PrintOptions => _printOptions;

        /// <summary>
        /// Occurs when printing is aborted.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public event PrintAbortedEventHandler PrintAborted;

        /// <summary>
        /// Occurs as each page of a <see cref="PageDocument"/> is printed.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public event PrintProgressEventHandler PrintProgress;

        /// <summary>
        /// Occurs when an exception is thrown during asynchronous printing.
        /// </summary>
        [Obsolete("Can be removed in future versions, please pass settings to Print method instead.")]
        public event PrintingThreadErrorEventHandler PrintingThreadErrorEvent;

        /// <summary>
        /// Gets the paper size name that used for extending standard page sizes.
        /// </summary>
        private const string ArCustomForm = "ARCustomForm";

        private Printer _printer;

        private class Services : IServiceProvider
        {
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
                if (typeof(PageDocument) == serviceType)
                {
                    return _pageDocument;
                }
                if (typeof(PageReport) == serviceType)
                {
                    return _pageReport;
                }
                if (typeof(IConfigurationProvider) == serviceType)
                {
                    // A provider supplied by the report is returned each time. A default provider
                    // is created and cached only when the report has none.
                    return _configurationProvider ?? _pageReport.ConfigurationProvider ??
                        (_configurationProvider = new DefaultConfigurationProvider());
                }
                // The dependent services are built in a chain: configuration manager, then tile
                // providers manager, then map tile factory. Each one is resolved through this same
                // method and cached on first use.
                if (typeof(IConfigurationManager).IsAssignableFrom(serviceType))
                {
                    return _configurationManager ?? (_configurationManager =
                        new ReportingConfiguration((IConfigurationProvider)GetService(typeof(IConfigurationProvider))));
                }
                if (typeof(ITileProvidersManager).IsAssignableFrom(serviceType))
                {
                    return _tileProviderManager ?? (_tileProviderManager =
                        new ConfigurableTileProvidersManager((IConfigurationManager)GetService(typeof(IConfigurationManager))));
                }
                if (typeof(IMapTileProviderFactory).IsAssignableFrom(serviceType))
                {
                    return _mapTileProviderFactory ?? (_mapTileProviderFactory =
                        new MapTileProviderFactory((ITileProvidersManager)GetService(typeof(ITileProvidersManager)), null));
                }
                if (typeof(ITextLayoutService) == serviceType)
                {
                    return _textLayoutService ?? (_textLayoutService =
                        new TextLayoutService(_pageReport.Report.Language == null ?
                            null :
                            Convert.ToString(_pageReport.Report.Language.EvalConst(false), CultureInfo.InvariantCulture)));
                }
                if (typeof(IImageConverterService) == serviceType)
                {
                    return ImageConverterService.Instance;
                }
                if (typeof(IFontsFactory) == serviceType)
                {
                    // A new fonts factory is created on every request and is not cached.
                    if (_pageReport.FontResolver == null)
                    {
                        return new FontsFactory(true, null, null, true);
                    }
                    return new CustomFontsFactory(_pageReport.FontResolver);

                }

                // Services not handled above go to the report's Site. The result is null when the
                // report has no Site.
                return _pageReport.Site?.GetService(serviceType);
            }

            private readonly PageReport _pageReport;
            private readonly PageDocument _pageDocument;
            private IConfigurationProvider _configurationProvider;
            private IConfigurationManager _configurationManager;
            private ITileProvidersManager _tileProviderManager;
            private IMapTileProviderFactory _mapTileProviderFactory;
            private ITextLayoutService _textLayoutService;
        }

        private class ReportInfo : IReportInformationService
        {
            public ReportInfo(PageReport pageReport)
            {
                _pageReport = pageReport;
                ExecutionTime = DateTime.MinValue;
            }

            public DateTime ExecutionTime { get; set; }

            public string UserID => "";

            public string Language => CultureInfo.CurrentCulture.Name;

            public string ReportFolder => _pageReport.ReportFolder;

            public string ReportName => _pageReport.ReportName;

            private readonly PageReport _pageReport;
        }
    }
}
