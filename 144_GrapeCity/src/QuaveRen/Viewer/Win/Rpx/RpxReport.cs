using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.Viewer.Common.Model;
using System.Threading;
using GrapeCity.Viewer.Common;
using System.Xml;

namespace GrapeCity.QuaveRen.Viewer.Win.Rpx
{
	/// <summary>
	/// Contains the information for an QuaveRen report (RPX format).
	/// </summary>
	internal sealed class RpxReport : RdfDocumentReportBase, IParameterizedReport, ILoadableFromFileAndStream
	{
		public RpxReport(SynchronizationContext context, IDocumentConsumer model) : base(context, model)
		{
			_parametersReadonly = new IReportParameter[0];
			HiddenParameters = new IReportParameter[0];
		}

		private void SetupParameters()
		{
			_report.Parameters.SetParameterQueryAsCustom();
			// A parameter counts as prompted only when it asks for a prompt and the report shows
			// its parameter UI; otherwise it lands in HiddenParameters.
			var parameterDefinitions = (from p in _report.Parameters.Cast<Parameter>() where p.PromptUser && _report.ShowParameterUI select p).ToList();

			_parametersReadonly = (from p in parameterDefinitions select (IReportParameter)new ParameterAdapter(p)).ToList().AsReadOnly();
			_parametersDefaultValues = new List<object>();
			// Defaults are stored in the same order as the prompted parameters, which Refresh
			// relies on to pair them by index.
			parameterDefinitions.ForEach(p => _parametersDefaultValues.Add(p.DefaultValue));
			// Turning off the report's own parameter UI after sorting keeps the viewer as the only
			// prompt; calling SetupParameters again would then treat every parameter as hidden.
			_report.ShowParameterUI = false;
			HiddenParameters = (from p in _report.Parameters.Cast<Parameter>() where !parameterDefinitions.Contains(p) select (IReportParameter)new ParameterAdapter(p)).ToList().AsReadOnly();
		}
		/// <summary>
		/// Loads the report using the specified loader.
		/// </summary>
		/// <param name="loader">The <see cref="IDocumentLoader"/> to use.</param>
		public override void Load(IDocumentLoader loader)
		{
			if (loader == null)
			{
				throw new ArgumentNullException("loader");
			}
			loader.Load(this);
		}

		/// <summary>
		/// Gets whether the <see cref="RpxReport"/> should run automatically.
		/// </summary>
		/// <value>True if the <see cref="RpxReport"/> should run automatically.</value>
		public override bool AutoRun => !HasParameters;

		/// <summary>
		/// Stops the report generation.
		/// </summary>
		protected override void GracefullyStopReportLoading()
		{
			_report.Stop();
		}

		/// <summary>
		/// Creates a new <see cref="SectionDocument"/>.
		/// </summary>
		/// <returns>The new <see cref="SectionDocument"/> instance.</returns>
		protected override SectionDocument CreateDocument()
		{
			// The current document is cleared and any running generation cancelled before the
			// report's document is taken as the new one.
			SetDocument(DocumentModel.NullInstance);
			_report.Cancel();
			Document = _report.Document;
			return Document;
		}

		/// <summary>
		/// Loads a <see cref="SectionDocument"/>.
		/// </summary>
		/// <param name="document">The <see cref="SectionDocument"/> instance to load.</param>
		protected override void LoadDocument(SectionDocument document)
		{
			_report.Run();
		}

		private void StopWork()
		{
			CallCancelAsync();
		}

		/// <summary>
		/// Gets the list of parameters for the report that are not prompted to the user.
		/// </summary>
		/// <value>The list of parameters.</value>
		public IList<IReportParameter> HiddenParameters { get; private set; }

		/// <summary>
		/// Gets the list of parameters for the report.
		/// </summary>
		/// <value>The list of parameters.</value>
		public IList<IReportParameter> Parameters => _parametersReadonly;



		private IList<IReportParameter> _parametersReadonly;
		private SectionReport _report;
		private bool _doReportDisposing;
		private IList<object> _parametersDefaultValues;

		/// <summary>
		/// Restores a <see cref="RpxReport">RpxReport</see> to its default state.
		/// </summary>
		public void Refresh()
		{
			int index = 0;
			// Walks prompted parameters in order and resets each to the default at the same index.
			_parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
		}

		/// <summary>
		/// Releases all managed resources.
		/// </summary>
		public override void Dispose()
		{
			// Only a report created here from a file or stream is disposed; a report passed to
			// LoadFromReport stays owned by the caller.
			if (_doReportDisposing)
			{
				_report.Document.Dispose();
				_report.Dispose();
				_doReportDisposing = false;
			}
			// Skipped when no report was loaded, so Dispose also works before any load.
			if (_report != null)
				_report.OnCancel -= StopWork;
			base.Dispose();
		}

		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			_report = new SectionReport();
			_doReportDisposing = true;
			using (var reader = new XmlTextReader(f.FullName))
			{
				// A null resolver keeps the layout reader from fetching external entities or DTDs.
				reader.XmlResolver = null;
				_report.LoadLayout(reader);
			}
			SetupParameters();
			OnParametersUpdate();
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			ILoadableFromFileAndStream loader = this;
			loader.LoadFromStream(s, null);
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s, System.Uri baseUri)
		{
			_report = new SectionReport();
			_doReportDisposing = true;
			using (var reader = new XmlTextReader(s))
			{
				reader.XmlResolver = null;
				_report.LoadLayout(reader);
			}
			SetupParameters();
			OnParametersUpdate();
		}

		public void LoadFromReport(SectionReport report, int maxPages)
		{
			// A viewer instance loads at most one report; a second load throws.
			if (_report != null)
				throw new System.InvalidOperationException("Report was already loaded");

			// The page limit is written onto the caller's report object itself.
			report.MaxPages = maxPages;
			LoadFromReport(report);
		}

		public void LoadFromReport(SectionReport report)
		{
			if (_report != null)
				throw new System.InvalidOperationException("Report was already loaded");

			_report = report;
			_doReportDisposing = false;

			SetupParameters();
			OnParametersUpdate();

			// Cancelling the report from outside also cancels the viewer's asynchronous work;
			// Dispose removes this handler.
			_report.OnCancel += StopWork;
		}

		public SectionReport Report => _report;
	}
}
