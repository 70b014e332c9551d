/*
 * Wraps a section report as a viewer document: the report comes from a layout file, a layout
 * stream or an existing instance, and its parameters are split into prompted and hidden lists. One
 * of the load methods must run first, because the base-class hooks (CreateDocument, LoadDocument,
 * stopping) all use _report. _doReportDisposing records whether this wrapper created the report
 * and therefore disposes it. AutoRun is the negation of the base HasParameters flag.
 */
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace GrapeCity.QuaveRen.Viewer.Win.Rpx
{
    internal sealed class RpxReport : RdfDocumentReportBase, IParameterizedReport, ILoadableFromFileAndStream
    {
        /// <summary>
        /// Adapters for the parameters the user is prompted for. It starts as an empty array so
        /// Parameters never returns null before a load.
        /// </summary>
        private IList<IReportParameter> _parametersReadonly;
        private SectionReport _report;
        /// <summary>
        /// True only for reports built here from a file or stream. A report passed to
        /// LoadFromReport stays owned by the caller.
        /// </summary>
        private bool _doReportDisposing;
        /// <summary>
        /// Defaults captured in the same order as _parametersReadonly; Refresh pairs the two lists
        /// by position.
        /// </summary>
        private IList<object> _parametersDefaultValues;

        public RpxReport(SynchronizationContext context, IDocumentConsumer model)
            : base(context, model)
        {
            _parametersReadonly = new IReportParameter[0];
            HiddenParameters = new IReportParameter[0];
        }

        /// <summary>
        /// Called by every load path after _report is set and before OnParametersUpdate.
        /// ShowParameterUI is read in the filter before it is set to false, so swapping these steps
        /// would send every parameter to HiddenParameters. When ShowParameterUI is already false,
        /// nothing is prompted and all parameters end up hidden.
        /// </summary>
        private void SetupParameters()
        {
            _report.Parameters.SetParameterQueryAsCustom();
            var parameterDefinitions = _report.Parameters.Cast<Parameter>().Where(p => p.PromptUser && _report.ShowParameterUI).ToList();
            _parametersReadonly = parameterDefinitions.Select(p => new ParameterAdapter(p)).Cast<IReportParameter>().ToList().AsReadOnly();
            _parametersDefaultValues = new List<object>();
            parameterDefinitions.ForEach(p => _parametersDefaultValues.Add(p.DefaultValue));
            _report.ShowParameterUI = false;
            // Hidden parameters are the remainder. Contains matches the same Parameter instances
            // taken from the filtered list, so each parameter lands in exactly one of the two
            // lists.
            HiddenParameters = _report.Parameters.Cast<Parameter>().Where(p => !parameterDefinitions.Contains(p)).Select(p => new ParameterAdapter(p)).Cast<IReportParameter>().ToList().AsReadOnly();
        }

        public override void Load(IDocumentLoader loader)
        {
            if (loader == null)
                throw new ArgumentNullException(nameof(loader));
            loader.Load(this);
        }

        public override bool AutoRun
        {
            get { return !HasParameters; }
        }

        protected override void GracefullyStopReportLoading()
        {
            _report.Stop();
        }

        /// <summary>
        /// The current document is reset to the null instance and any run is cancelled before the
        /// report's Document is exposed, so the viewer never holds the previous document while a
        /// new one is prepared.
        /// </summary>
        protected override Document.SectionDocument CreateDocument()
        {
            SetDocument(DocumentModel.NullInstance);
            _report.Cancel();
            Document = _report.Document;
            return Document;
        }

        protected override void LoadDocument(Document.SectionDocument document)
        {
            _report.Run();
        }

        private void StopWork()
        {
            CallCancelAsync();
        }

        public IList<IReportParameter> HiddenParameters { get; private set;}

        public IList<IReportParameter> Parameters
        {
            get { return _parametersReadonly; }
        }

        /// <summary>
        /// Puts every prompted parameter back to the default captured at load, matching them by
        /// position. For example, with parameters A and B and defaults 1 and "x", A gets 1 and B
        /// gets "x".
        /// </summary>
        public void Refresh()
        {
            var index = 0;
            _parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
        }

        /// <summary>
        /// The report and its document are disposed only when this wrapper owns them. The flag is
        /// then cleared, so a second Dispose does not dispose them again. The OnCancel handler is
        /// removed whenever a report exists.
        /// </summary>
        public override void Dispose()
        {
            if (_doReportDisposing)
            {
                _report.Document.Dispose();
                _report.Dispose();
                _doReportDisposing = false;
            }

            if (_report != null)
                _report.OnCancel -= StopWork;

            base.Dispose();
        }

        #region ILoadableFromFile impl

        void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
        {
          _report = new SectionReport();
          _doReportDisposing = true;
          _report.LoadLayout(f.FullName);
          SetupParameters();
          OnParametersUpdate();
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s)
        {
            ((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
        {
            _report = new SectionReport();
            if (baseUri != null)
                _report.ResourceLocator.BaseUri = baseUri;
            _doReportDisposing = true;
            // A null XmlResolver stops the reader from fetching external resources that the layout
            // XML refers to.
            using (var xmlReader = new XmlTextReader(s) { XmlResolver = null })
              _report.LoadLayout(xmlReader);
            SetupParameters();
            OnParametersUpdate();
        }

        public void LoadFromReport(SectionReport report, int maxPages)
        {
            // The check runs before MaxPages is written, so a caller's report is left untouched if
            // this wrapper already holds one.
            if (_report != null)
                throw new InvalidOperationException("Report was already loaded");

            report.MaxPages = maxPages;
            LoadFromReport(report);
        }

        public void LoadFromReport(SectionReport report)
        {
            if (_report != null)
                throw new InvalidOperationException("Report was already loaded");

            // An externally supplied report is not disposed here. OnCancel is subscribed so that
            // cancelling the report itself routes through CallCancelAsync in the base class.
            _report = report;
            _doReportDisposing = false;
            SetupParameters();
            OnParametersUpdate();
            _report.OnCancel += StopWork;
        }

        public SectionReport Report
        {
            get
            {
                return _report;
            }
        }
        #endregion
    }
}
