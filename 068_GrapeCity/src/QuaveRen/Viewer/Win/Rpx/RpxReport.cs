/*
 * Adapts a SectionReport to the viewer's document-report base. The report comes from a layout
 * file, an XML stream, or an existing SectionReport instance. Each load path builds the parameter
 * lists and then calls OnParametersUpdate. Parameters that prompt the user become Parameters, with
 * their defaults kept for Refresh, and all others become HiddenParameters. CreateDocument takes
 * the report's Document, and LoadDocument then runs the report. A report created here from a file
 * or stream is disposed with this object; one passed to LoadFromReport is not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Viewer.Win.Rpx
{
	internal sealed class RpxReport : RdfDocumentReportBase, IParameterizedReport, ILoadableFromFileAndStream
	{
		public RpxReport(SynchronizationContext context, IDocumentConsumer model)
			: base(context, model)
		{
			// Empty arrays keep both parameter lists non-null before anything is loaded.
			_parametersReadonly = new IReportParameter[0];
			HiddenParameters = new IReportParameter[0];
		}

		void SetupParameters()
		{
			_report.Parameters.SetParameterQueryAsCustom();

			// A parameter is visible only if it prompts and the report's ShowParameterUI is on. If
			// ShowParameterUI is off, every parameter ends up hidden.
			var parameterDefinitions = _report.Parameters.Cast<GrapeCity.QuaveRen.SectionReportModel.Parameter>()
				.Where(p => p.PromptUser && _report.ShowParameterUI).ToList();
			_parametersReadonly = parameterDefinitions
				.Select<GrapeCity.QuaveRen.SectionReportModel.Parameter, ParameterAdapter>(p => new ParameterAdapter(p)).Cast<IReportParameter>().ToList()
				.AsReadOnly();

			// Defaults are stored in the same order as _parametersReadonly, so Refresh can pair
			// them by index.
			_parametersDefaultValues = new List<object>();
			parameterDefinitions.ForEach(p => _parametersDefaultValues.Add(p.DefaultValue));
			// This is cleared only after parameterDefinitions has been materialized by ToList,
			// because the filter above reads it.
			_report.ShowParameterUI = false;

			// Hidden parameters are all report parameters minus the visible ones, matched by
			// object identity through Contains.
			HiddenParameters = _report.Parameters.Cast<GrapeCity.QuaveRen.SectionReportModel.Parameter>()
				.Where(p => !parameterDefinitions.Contains(p)).Select<GrapeCity.QuaveRen.SectionReportModel.Parameter, ParameterAdapter>
					(p => new ParameterAdapter(p)).Cast<IReportParameter>().ToList().AsReadOnly();
		}

		public override void Load(IDocumentLoader loader)
		{
            if (loader == null)
                throw new ArgumentNullException("loader");
            loader.Load(this);
		}

		public override bool AutoRun
		{
			get
			{
				// The report runs automatically only when HasParameters is false.
				return !HasParameters;
			}
		}

		protected override void GracefullyStopReportLoading()
		{
			_report.Stop();
		}

		protected override GrapeCity.QuaveRen.Document.SectionDocument CreateDocument()
		{
			// The document model is reset to the null instance and any running report is cancelled
			// before the report's Document is adopted.
			SetDocument(DocumentModel.NullInstance);
			_report.Cancel();
			Document = _report.Document;
			return Document;
		}

		protected override void LoadDocument(GrapeCity.QuaveRen.Document.SectionDocument document)
		{
			_report.Run();
		}

		void StopWork()
		{
			// This is hooked to the report's OnCancel in LoadFromReport.
			this.CallCancelAsync();
		}

		public IList<IReportParameter> HiddenParameters { get; private set; }

		IList<IReportParameter> _parametersReadonly;

		public IList<IReportParameter> Parameters
		{
			get
			{
				return _parametersReadonly;
			}
		}

		public void Refresh()
		{
			var index = 0;
			// This depends on SetupParameters having filled both lists from the same filter. For
			// example, with two visible parameters, the first gets default 0 and the second gets
			// default 1.
			_parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
		}

		private SectionReport _report;

		private bool _doReportDisposing;

		private IList<object> _parametersDefaultValues;

		public override void Dispose()
		{
			// Only a report this object created from a file or stream is disposed, together with
			// its document. Clearing the flag prevents a second Dispose from repeating this.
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
			// The resource base URI is set only when one is given; the one-argument overload
			// passes null.
			if (baseUri != null)
			{
				_report.ResourceLocator.BaseUri = baseUri;
			}
			_doReportDisposing = true;
			using (var xml = new System.Xml.XmlTextReader(s))
			    _report.LoadLayout(xml);
			SetupParameters();
			OnParametersUpdate();
		}

		public void LoadFromReport(SectionReport report, int maxPages)
		{
			// A report can be attached only once, since the parameters and cancel hook are bound
			// to it.
			if (_report != null)
				throw new InvalidOperationException("Report was already loaded");
			// MaxPages is set on the caller's report before it is attached.
			report.MaxPages = maxPages;
			LoadFromReport(report);
		}

		public void LoadFromReport(SectionReport report)
		{
			if (_report != null)
				throw new InvalidOperationException("Report was already loaded");
			// The caller keeps ownership, so Dispose leaves this report and its document alone.
			_doReportDisposing = false;
			_report = report;
			SetupParameters();
			OnParametersUpdate();
			// Cancelling the report also cancels the viewer's asynchronous work through StopWork.
			_report.OnCancel += StopWork;
		}

		public SectionReport Report
		{
			get
			{
				return _report;
			}
		}
	}
}
