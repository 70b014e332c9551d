/*
 * Wraps a SectionReport as a viewer document with parameters. The report comes from a layout file,
 * from a stream, or from an existing instance, and each path ends by sorting its parameters into
 * prompted and hidden lists and raising OnParametersUpdate. CreateDocument hands out the report's
 * own Document, which Run then fills. _doReportDisposing records whether this object created the
 * report and must therefore dispose it.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Common.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using GrapeCity.QuaveRen.Rendering.Core;
using Parameter = GrapeCity.QuaveRen.SectionReportModel.Parameter;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.QuaveRen.Viewer.Common
{
	public sealed class RpxReport : RdfDocumentReportBase, IParameterizedReport, ILoadableFromFileAndStream
	{
		public RpxReport(SynchronizationContext context, IDocumentConsumer model) : base(context, model)
		{
			_parametersReadonly = new IReportParameter[0];
			HiddenParameters = new IReportParameter[0];
		}

		/// <summary>
		/// SetParameterQueryAsCustom runs before the parameters are read. A parameter is prompted
		/// only when it has PromptUser set and the report still shows its parameter UI. Every other
		/// parameter becomes hidden, so if ShowParameterUI was already false, all of them are
		/// hidden. Default values are kept in the same order as the prompted list so that Refresh
		/// can restore them.
		/// </summary>
		void SetupParameters()
		{
			_report.Parameters.SetParameterQueryAsCustom();
			var parameterDefinitions = _report.Parameters.Cast<Parameter>()
				.Where(p => p.PromptUser && _report.ShowParameterUI)
				.ToList();
			_parametersReadonly =
				parameterDefinitions.Select(p => new ParameterAdapter(p) as IReportParameter).ToList().AsReadOnly();
			_parametersDefaultValues = new List<object>();
			parameterDefinitions.ForEach(p => _parametersDefaultValues.Add(p.DefaultValue));
			// The viewer takes over prompting, so the report's own parameter UI is switched off. A
			// second call would therefore treat every parameter as hidden.
			_report.ShowParameterUI = false;
			HiddenParameters = _report.Parameters.Cast<Parameter>()
				.Where(p => !parameterDefinitions.Contains(p)).Select(p => new ParameterAdapter(p) as IReportParameter)
				.ToList().AsReadOnly();
		}

		/// <summary>
		/// Loads given document
		/// </summary>
		/// <param name="loader"></param>
		public override void Load(IDocumentLoader loader)
		{
			if (loader == null)
				throw new ArgumentNullException(nameof(loader));
			loader.Load(this);
		}

		/// <summary>
		/// Gets if the document can be opened at the start
		/// </summary>
		public override bool AutoRun => !HasParameters;

		/// <summary>
		/// Stops the report
		/// </summary>
		protected override void GracefullyStopReportLoading()
		{
			_report.Stop();
		}

		/// <summary>
		/// Creates empty document to add pages to
		/// </summary>
		/// <returns></returns>
		protected override SectionDocument CreateDocument()
		{
			// The viewer document is reset to the null instance before cancelling. The report's
			// Document object is then handed out as the target that Run fills.
			this.SetDocument(DocumentModel.NullInstance);
			_report.Cancel();
			this.Document = _report.Document;
			return this.Document;
		}

		/// <summary>
		/// Loads document and puts it pages to the empty document
		/// created in CreateDocument
		/// </summary>
		/// <param name="document"></param>
		protected override void LoadDocument(SectionDocument document)
		{
			// Run writes pages into _report.Document, the same object that CreateDocument
			// returned, so the document parameter needs no direct use.
			_report.Run();
		}

		/// <summary>
		/// Subscribed to OnCancel only for reports passed to LoadFromReport.
		/// </summary>
		private void StopWork()
		{
			CallCancelAsync();
		}


		public IList<IReportParameter> HiddenParameters { get; private set; }

		public IList<IReportParameter> Parameters => _parametersReadonly;
		/// <summary>
		/// Matches values by position: the closure's index advances per parameter, so the third
		/// prompted parameter gets the third captured default.
		/// </summary>
		public void Refresh()
		{
			int index = 0;
			_parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);

		}

		/// <summary>
		/// The report and its document are disposed only when they were created here. A report
		/// given to LoadFromReport stays with the caller. Clearing the flag keeps a repeated
		/// Dispose from disposing them twice.
		/// </summary>
		public override void Dispose()
		{
			if (_doReportDisposing)
			{
				_report.Document.Dispose();
				this._report.Dispose();
				_doReportDisposing = false;
			}
			if (_report != null)
				_report.OnCancel -= StopWork;
			base.Dispose();
		}

		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			this._report = new SectionReport();
			// Marks the report as owned so Dispose releases it.
			_doReportDisposing = true;
			_report.LoadLayout(f.FullName);
			SetupParameters();
			OnParametersUpdate();
		}

		/// <summary>
		/// Loads document from stream.
		/// </summary>
		/// <param name="s">Stream to read the document from</param>
		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
		}

		/// <summary>
		/// Loads document from stream.
		/// </summary>
		/// <param name="s">Stream to read the document from</param>
		void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
		{
			this._report = new SectionReport();
			// BaseUri is set before LoadLayout so that resources named in the layout resolve
			// against it.
			if (baseUri != null)
			{
				_report.ResourceLocator.BaseUri = baseUri;
			}
			_doReportDisposing = true;
			using (var r = new XmlTextReader(s))
			{
				_report.LoadLayout(r);
			}
			SetupParameters();
			OnParametersUpdate();
		}

		/// <summary>
		/// Loads document from the custom report
		/// </summary>
		public void LoadFromReport(SectionReport report, int maxPages)
		{
			// Rejects a second load before MaxPages is changed, so a rejected report is left
			// untouched.
			if (_report != null)
			{
				throw new InvalidOperationException("Report was already loaded");
			}
			report.MaxPages = maxPages;
			LoadFromReport(report);
		}

		/// <summary>
		/// Loads document from the custom report
		/// </summary>
		public void LoadFromReport(SectionReport report)
		{
			if (_report != null)
			{
				throw new InvalidOperationException("Report was already loaded");
			}
			_report = report;
			// A caller-supplied report is not owned and is not disposed here.
			_doReportDisposing = false;
			SetupParameters();
			OnParametersUpdate();
			_report.OnCancel += StopWork;
		}

		public SectionReport Report => _report;
		private IList<IReportParameter> _parametersReadonly;
		private SectionReport _report;
		private bool _doReportDisposing;
		private IList<object> _parametersDefaultValues;
	}
}
