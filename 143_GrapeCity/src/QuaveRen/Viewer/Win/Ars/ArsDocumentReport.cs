/*
 * Loads a report from a remote server through an ArsRestClient, keeps its parameters in step with
 * server-side validation, and leaves fetching and showing the document to subclasses.
 * LoadFromRemote must run first: it builds the RemoteReport, connects the client, gets the
 * starting parameters and makes every later parameter change trigger revalidation. The command
 * built by CreateExecuteCommand runs LoadImpl, which shows the wait message, marks the load in
 * progress and calls the subclass's OnLoad. OnLoad then reports back through OnLoadCompleted,
 * OnLoadCancelled or OnError. Every server request is addressed by ReportId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
    internal abstract class ArsDocumentReport
        : ReportModelBase, ILoadableFromRemote, IParameterizedReport
    {
        /// <summary>
        /// Upper limit for the render request timeout, and the value used when the report gives no
        /// positive timeout.
        /// </summary>
        private const int LongPollInterval = 30000;
        private readonly SynchronizationContext _syncContext;
        private readonly IDocumentConsumer _documentConsumer;
        private RemoteReport _remoteReport;
        private ArsReportParameterCollection _parameters;
        private readonly DisposablesCollection _disposablesCollection;
        private ArsRestClient _client;

        protected ArsDocumentReport(SynchronizationContext syncContext, IDocumentConsumer documentConsumer)
        {
            if (syncContext == null) throw new ArgumentNullException("syncContext");
            if (documentConsumer == null) throw new ArgumentNullException("documentConsumer");

            _syncContext = syncContext;
            _documentConsumer = documentConsumer;
            _disposablesCollection = new DisposablesCollection();
            // The run command's predicate reads AllParametersValid, so its availability is
            // re-announced whenever that value changes.
            _disposablesCollection.Add(this.Listen(m => m.AllParametersValid, () => Run.RaiseCanExecuteChanged()));
            // Switching galley mode reruns the report at once, but only when AutoRun is set and
            // the command can execute now.
            _disposablesCollection.Add(this.Listen(m => m.GalleyMode, () =>
            {
                if (AutoRun && Run.CanExecute(null))
                {
                    Run.Execute(null);
                }
            }));
        }
        
        public override void Dispose()
        {
            base.Dispose();
            // Removes the listeners registered in the constructor.
            _disposablesCollection.Dispose();
        }

        public override void Load(IDocumentLoader loader)
        {
            // Reports of this kind are loaded through LoadFromRemote, so a document loader is
            // rejected.
            throw new NotSupportedException();
        }

        protected virtual object ExtensionSettings
        {
            get { return null; }
        }

        protected abstract string ExtensionName { get; }
        protected override IDelegateCommand CreateExecuteCommand()
        {
            return new DelegateCommand<RunOptions>(LoadImpl,
                                                   options => LoadState != LoadState.InProgress && !DisableRefreshCancel
                                                                && AllParametersValid);
        }

        protected abstract void OnLoad(RunOptions options);

        private void LoadImpl(RunOptions options)
        {
            // Send blocks until the wait message is set on the context's thread, so it appears
            // before the state changes and OnLoad starts.
            _syncContext.Send(_ => _documentConsumer.ShowWaitMessage = true, null);
            LoadState = LoadState.InProgress;
            OnLoad(options);
        }

        protected void OnError(Exception e)
        {
            LoadState = LoadState.Error;
            HandleError(_documentConsumer, e);
        }

        protected static bool IsFplReport(IReport report)
        {
            if (report == null || report.Body == null)
                return false;
            IReadOnlyReportItemCollection reportItems = report.Body.ReportItems;
            // True only for a body with exactly one item that is an IFixedPage. A null report,
            // body or item collection gives false.
            return reportItems != null && reportItems.Count == 1 && reportItems[0] is IFixedPage;
        }

        protected void OnLoadCancelled()
        {
            LoadState = LoadState.Cancelled;
        }

        protected void OnLoadCompleted()
        {
            LoadState = LoadState.Completed;
        }

        protected RemoteReport RemoteReport { get { return _remoteReport; } }
        protected SynchronizationContext SyncContext { get { return _syncContext; } }
        protected IDocumentConsumer DocumentConsumer { get { return _documentConsumer; } }

        protected static int GetPageCount(IRenderingExtensionInternal renderer)
        {
            // Returns 0 until the renderer has a layout tree.
            return renderer.LayoutTree != null ? renderer.LayoutTree.PageCount : 0;
        }

        #region ILoadableFromRemote implementation

        public void LoadFromRemote(RemoteReportDescriptor remoteReport)
        {
            if (remoteReport == null) throw new ArgumentNullException("remoteReport");

            _remoteReport = new RemoteReport(remoteReport);
            _client = new ArsRestClient();
            // The client needs the server URL and token before any parameter request in
            // GetInitialParameters.
            _client.ConnectToServer(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);

            var availableParama = GetInitialParameters();
            _parameters = new ArsReportParameterCollection(availableParama);
            // Any change to the collection sends the current values back to the server for
            // validation.
            _parameters.CollectionChanged += (sender, args) => ValidateParameters();

            // When values were supplied, the collection built from them is validated once more,
            // which also raises OnParametersUpdate.
            if (_remoteReport.ParametersValues != null)
            {
                ValidateParameters();
            }

            OnParametersUpdate();
        }

        private IEnumerable<ArsParameterInfo> GetInitialParameters()
        {
            if (_remoteReport.ParametersValues == null)
            {
                // With no supplied values, the server's parameter definitions are used as they
                // are.
                return ResolveParameters();
            }

            // Each non-null supplied parameter becomes a SpecifiedValues parameter. Null Values
            // becomes empty and null entries are dropped. Each value is turned into a string with
            // the invariant culture, so 1.5 becomes "1.5" whatever the current culture.
            var requestedParameters =
                _remoteReport.ParametersValues
                    .Where(parameter => parameter != null)
                    .Select(parameter => new ArsParameter
                    {
                        Name = parameter.Name,
                        Domain = ParameterDomain.SpecifiedValues.ToString(),
                        Values = (parameter.Values ?? new string[] { })
                            .Where(parameterValue => parameterValue != null)
                            .Select(
                                parameterValue => (string)Convert.ChangeType(parameterValue, typeof(string), System.Globalization.CultureInfo.InvariantCulture))
                            .ToArray()
                    });

            return ValidateParameters(requestedParameters);
        }

        #endregion

        public IList<IReportParameter> Parameters
        {
            // Hides hidden parameters and builds a new list on each call, so editing the returned
            // list does not change the collection.
            get { return _parameters.Where(p => !p.Hidden).Select<ArsReportParameter, IReportParameter>(p => p).ToList(); }
        }

        public void Refresh()
        {
            // Fetches the definitions from the server again and merges them into the existing
            // collection.
            var arsParameters = ResolveParameters();
            _parameters.Refresh(arsParameters);
            OnParametersUpdate();
        }

        #region Private Methods

        protected Stream RenderReport()
        {
            var args = new ArsRestClient.RenderRequest
            {
                ExtensionName = ExtensionName,
                ReportParameters = _parameters.CreateArsParameters(),
                ExtensionSettings = ExtensionSettings,
                UseCache = _remoteReport.UseCache,
                Timeout = _remoteReport.Timeout > 0 ? Math.Min(_remoteReport.Timeout, LongPollInterval) : LongPollInterval
            };

            try
            {
                return _client.RenderReport(ReportId, args);
            }
            catch (Exception ex)
            {
                // Any client failure is rethrown as ArsException with the same message and the
                // original exception as its inner exception.
                throw new ArsException(ex.Message, ex);
            }
        }

        protected Stream GetDefinitionContent() {
            return _client.GetDocumentContentStream<ArsReport>(ReportId);
        }

        private IEnumerable<ArsParameterInfo> ResolveParameters()
        {
            return _client.GetReportParameters(ReportId);
        }

        private void ValidateParameters()
        {
            // Begin and End bracket the server call, and End sits in finally so validation mode is
            // left even if the call throws. OnParametersUpdate runs only when validation succeeds.
            _parameters.BeginValidateParameters();
            try
            {
                var arsParameters = _parameters.CreateArsParameters();
                var updatedParameters = ValidateParameters(arsParameters);
                _parameters.Refresh(updatedParameters);
            }
            finally
            {
                _parameters.EndValidateParameters();
            }
            OnParametersUpdate();
        }

        private IEnumerable<ArsParameterInfo> ValidateParameters(IEnumerable<ArsParameter> parameters)
        {
            return _client.ValidateReportParameters(ReportId, parameters);
        }

        private string ReportId
        {
            get
            {
                // Appends the revision when one is set, so report "sales" with revision 3 is
                // requested as "sales.3".
                return _remoteReport.RevisionNumber.HasValue
                           ? string.Format("{0}.{1}", _remoteReport.ReportId, _remoteReport.RevisionNumber)
                           : _remoteReport.ReportId;
            }
        }

        #endregion
    }
}
