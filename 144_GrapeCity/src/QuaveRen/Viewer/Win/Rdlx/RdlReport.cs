/*
 * Wraps a page report document for the viewer, turning parameters, settings and a background
 * render into a model that a document consumer shows page by page. A report enters through the
 * file, stream or runtime loaders or the document constructor, and SetupReport then stores it,
 * sets fixed rendering settings, and wires parameter and data source events into a collection that
 * Dispose releases. Running the command calls LoadImpl, which renders on an AsyncLoader and uses
 * the synchronization context to hand page counts, page size and the finished model to the
 * consumer. SetupExecutionContext must have supplied a context and consumer before a load starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	[SuppressMessage(
		"Microsoft.Design",
		"CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
		Justification = "DisposablesCollection disposed in Dispose")]
	internal sealed class RdlReport : ReportModelBase, IParameterizedReport, ILoadableFromFileAndStream, IDataSourceEvents
	{
		private const double TwipsPerInch = 1440;

		/// <summary>
		/// Context that carries every consumer and model update from the render callbacks back to
		/// the consumer's side.
		/// </summary>
		private SynchronizationContext _context;
		private IDocumentConsumer _consumer;
		private PageDocument _document;
		/// <summary>
		/// True only when this instance owns _document and must dispose it; cleared after disposal
		/// so it runs once.
		/// </summary>
		private bool _doDocumentDisposing;
		private IList<IReportParameter> _parametersReadonly;
		/// <summary>
		/// Default parameter values, stored in the same order as _parametersReadonly so that
		/// Refresh can match them by index.
		/// </summary>
		private IList<object> _parametersDefaultValues;

		private readonly DisposablesCollection _disposablesCollection;

		//needed because our render call is synchronous and cannot be cancelled externally
		private AsyncLoader _reportLoader;

		public event LocateDataSourceEventHandler LocateDataSource;

		public event LocateCredentialsEventHandler LocateCredentials;

		public RdlReport(SynchronizationContext context, IDocumentConsumer consumer)
			: this(context, consumer, null)
		{
		}

		private readonly NameValueCollection _renderingSettings = new NameValueCollection();
		/// <summary>
		/// Page index limit for rendering; int.MaxValue means the whole report, and
		/// LoadFromReportRuntime lowers it.
		/// </summary>
		private int _pagesToLoad = int.MaxValue;

		/// <summary>
		/// Copies the caller's settings so that later UpdateRenderingSettings and Pagination writes
		/// never touch the caller's collection.
		/// </summary>
		public RdlReport(SynchronizationContext context, IDocumentConsumer consumer, NameValueCollection renderingSettings)
		{
			SetupExecutionContext(context, consumer);
			if (renderingSettings != null && renderingSettings.Count != 0)
			{
				_renderingSettings.Add(renderingSettings);
			}
			_disposablesCollection = new DisposablesCollection();
		}

		/// <summary>
		/// This constructor sets no context or consumer, so SetupExecutionContext must be called
		/// before a load, or LoadImpl throws.
		/// </summary>
		public RdlReport(PageDocument pageDocument, bool doDocumentDisposing)
		{
			if (pageDocument == null) { throw new ArgumentNullException("pageDocument"); }

			_disposablesCollection = new DisposablesCollection();
			SetupReport(pageDocument, doDocumentDisposing);
		}

		private void InitReportLoader()
		{
			// Keeps an existing loader, so only one loader is alive at a time.
			if (_reportLoader != null)
			{
				return;
			}

			_reportLoader = new AsyncLoader();
		}

		private void DestroyReportLoader()
		{
			if (_reportLoader == null)
			{
				return;
			}

			_reportLoader.Dispose();
			_reportLoader = null;
		}

		public override void Load(IDocumentLoader loader) => loader.Load(this);

		public override void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
		{
			if (context == null) { throw new ArgumentNullException("context"); }
			if (consumer == null) { throw new ArgumentNullException("consumer"); }

			_context = context;
			_consumer = consumer;
		}

		protected override IDelegateCommand CreateExecuteCommand()
		{
			// The command runs LoadImpl only when refresh is enabled, every parameter is valid and
			// no load is in progress.
			return new DelegateCommand<RunOptions>(
				LoadImpl,
				options => !DisableRefreshCancel && AllParametersValid && !(LoadState == LoadState.InProgress));
		}

		public IList<IReportParameter> Parameters { get { return _parametersReadonly; } }

		public void Refresh()
		{
			// Resets each parameter to the value it had at SetupReport time, pairing list entries
			// by position through the shared counter.
			var index = 0;
			_parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
		}

		protected override void CancelLoad()
		{
			base.CancelLoad();
			// The loader is null when no load is running, so there is nothing to cancel then.
			if (_reportLoader != null)
			{
				_reportLoader.CancelAsync();
			}
		}

		/// <summary>
		/// Gets the size for the given report page.
		/// </summary>
		private Size GetReportPageSize(IRenderingExtensionInternal renderer, int pageIndex)
		{
			// Returns Size.Empty when there is no layout yet or the index is out of range, and
			// callers treat a zero side as "not ready".
			var pagesCount = renderer.LayoutTree != null ? renderer.LayoutTree.PageCount : 0;
			if (renderer.LayoutTree == null || pagesCount < 1 || pageIndex < 0 || pageIndex >= pagesCount)
			{
				return Size.Empty;
			}

			var layoutPage = renderer.LayoutTree[pageIndex];

			// Layout sizes are in twips, so dividing by 1440 gives inches: 12240 by 15840 twips
			// becomes 8.5 by 11 inches, and the margins are added on top.
			var reportPageSize = new Size(layoutPage.Width, layoutPage.Height) * (1.0 / TwipsPerInch);

			//add reserved place for the pages. This corresponds the filling in the RdlxDocumentModel.
			var reportPageMargins = GetMargins();
			return reportPageSize + new Size(reportPageMargins.Horizontal, reportPageMargins.Vertical);
		}

		private void LoadImpl(RunOptions options)
		{
			if (_context == null) { throw new InvalidOperationException("SynchronizationContext is not initialized!"); }
			if (_consumer == null) { throw new InvalidOperationException("DocumentConsumer is not initialized!"); }

			// Send blocks until the wait message is shown, so it appears before rendering starts.
			_context.Send(o => _consumer.ShowWaitMessage = true, null);

			_renderingSettings["Pagination"] = GalleyMode ? "off" : "on";

			IRenderingExtensionInternal renderer = CreateRenderingExtension();
			var model = new RdlxDocumentModel(_document, renderer)
			{
				TotalPageCount = MaxTotalPageCount,
				Margins = GetMargins(),
			};

			var documentReadyCalled = false;
			RenderingPageEventHandler pageReadyCallback = (s, e) =>
			{
				var requestCancellation = _reportLoader != null && _reportLoader.PendingCancellation;
				// Stops rendering on a pending cancel or at the last wanted page: with
				// _pagesToLoad of 3, the render stops at CurrentPage 2, after three pages.
				e.Cancel = requestCancellation || e.CurrentPage == _pagesToLoad - 1;
				if (requestCancellation)
				{
					return;
				}

				if (e.CurrentPage < 0)
				{
					return;
				}

				// The handler runs on the render thread, so model changes are posted to the
				// context; CurrentPage is zero-based, hence the +1.
				_context.Post(state => model.PageCount = e.CurrentPage + 1, null);

				if (documentReadyCalled)
				{
					return;
				}

				// The consumer gets the model once, at the first page whose size is known, so
				// viewing can begin before rendering ends.
				var maxSize = GetReportPageSize(renderer, e.CurrentPage);
				if (maxSize.Width == 0 || maxSize.Height == 0)
				{
					return;
				}

				//we're about to fire DocumentReady event
				//for this event to be effective when re-using viewer control all the report model should be set up
				//dublicate here page count and max page size
				documentReadyCalled = true;
				_context.Post(state =>
				{
					_consumer.Document = model;
					_consumer.ShowWaitMessage = false;
					model.MaxPageSize = maxSize;
				}, null);
			};
			renderer.PageReady += pageReadyCallback;

			options = options ?? RunOptions.CreateDefault();

			LoadState = LoadState.InProgress;

			ExtractBookmarksAction = () => model.Bookmarks = renderer.LayoutTree.ExtractBookmarks();

			ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode();

			InitReportLoader();
			// The render runs off the calling thread; the second delegate handles completion or
			// cancellation, the third handles a failure.
			_reportLoader.LoadAsync(
				() => _document.Render(renderer, options.StreamProvider as StreamProvider, _renderingSettings, options.ForceDataRefresh),
				cancelled =>
				{
					_context.Post(
						_ =>
						{
							// Final counts come from the layout tree, which holds every rendered
							// page once the render has returned.
							model.PageCount = model.TotalPageCount = GetPageCount(renderer);
							ExtractBookmarksAction();
							// Read before DestroyReportLoader sets the loader to null, so a cancel
							// is still seen here.
							var pendingCancellation = _reportLoader != null && _reportLoader.PendingCancellation;
							// Covers reports where no page reached the size check, so the consumer
							// still receives the model unless the load was being cancelled.
							if (!documentReadyCalled && !pendingCancellation)
							{
								_consumer.Document = model;
							}

							// Unsubscribing stops the handler, which captures this load's model,
							// from receiving later page events.
							renderer.PageReady -= pageReadyCallback;

							DestroyReportLoader();
							_consumer.ShowWaitMessage = false;
							if (options.LoadCompleteCallback != null)
							{
								options.LoadCompleteCallback();
							}
							LoadState = cancelled ? LoadState.Cancelled : LoadState.Loaded;
						},
						null);
				},
				exception =>
				{
					renderer.PageReady -= pageReadyCallback;
					DestroyReportLoader();
					HandleError(_consumer, exception);
				},
				GracefulShutdownTimeoutMs);
		}

		private static int GetPageCount(IRenderingExtensionInternal renderer)
		{
			if (renderer.LayoutTree == null)
			{
				return 0;
			}

			return renderer.LayoutTree.PageCount;
		}

		public override bool AllowGalleyMode
		{
			get
			{
				// Galley mode needs a loaded report that is not a fixed page layout report.
				return _document != null && _document.PageReport != null && !IsFplReport(_document.PageReport.Report);
			}
		}

		public override bool AllowBackToParent
		{
			get { return true; }
		}

		private static bool IsFplReport(Report report)
		{
			if (report == null || report.Body == null)
			{
				return false;
			}

			var reportItems = report.Body.ReportItems;
			// Counts as a fixed page layout report only when the body holds exactly one item and
			// that item is a FixedPage.
			return reportItems != null && reportItems.Count == 1 && reportItems[0] is FixedPage;
		}

		public override void Dispose()
		{
			// Stops any running load first, then drops event subscriptions, before the document
			// they use is disposed.
			DestroyReportLoader();

			_disposablesCollection.Dispose();

			if (_doDocumentDisposing)
			{
				_document.Dispose();
				_doDocumentDisposing = false;
			}

			ClearBookmarksAction = null;
			ExtractBookmarksAction = null;

			_parametersReadonly = null;

			base.Dispose();
		}

		internal PageDocument Document
		{
			get { return _document; }
		}

		private void SetupReport(PageDocument rr, bool doDocumentDisposing)
		{
			_document = rr;
			_doDocumentDisposing = doDocumentDisposing;

			// Set replaces the values of existing keys, so each key keeps one value.
			UpdateRenderingSettings(new NameValueCollection
			{
				{ "Target", "Screen" }, // For local expressions in ReportItem.
				{ "ImageType", "EMF" },
				{ "ObtainLayoutOnly", "true" },
				{ "Interactivity", "true" },
				{ "PrintLayoutMode", "OneLogicalPageOnSinglePhysicalPage" },
			});

			// All subscriptions go into the collection so that Dispose removes them together.
			_disposablesCollection.Add(WireDatasourceEvents(_document));
			_disposablesCollection.Add(
				this.Listen(m => m.AllParametersValid, () => Run.RaiseCanExecuteChanged()),
				this.Listen(m => m.GalleyMode, () =>
				{
					// A change of galley mode re-renders at once when AutoRun is on and the
					// command can run.
					if (AutoRun && Run.CanExecute(null))
					{
						Run.Execute(null);
					}
				}));

			// Only parameters that prompt the user and are visible are exposed; the rest keep
			// their report values.
			var rrParameters = _document.Parameters.Cast<Parameter>().Where(p => p.PromptUser && !p.Hidden).ToList();

			_parametersReadonly = rrParameters.Select(p => (IReportParameter)new RdlxReportParameter(p)).ToList().AsReadOnly();
			_parametersDefaultValues = new List<object>();
			// Stored in the same order as _parametersReadonly, which Refresh relies on.
			_parametersReadonly.ForEach(p => _parametersDefaultValues.Add(p.Value));

			// subscribe to Value property change, to allow switching dependencies and their lists forth and back
			_disposablesCollection.Add(
				_parametersReadonly.Cast<RdlxReportParameter>()
					.Select(p => p.Listen(pv => pv.Value, () => p.UpdateDependentProperties(_parametersReadonly)))
					.ToArray());

			// subscribe to Values property change, to update the dependent parameters
			_disposablesCollection.Add(
				_parametersReadonly.Cast<RdlxReportParameter>()
					.Select(p => p.Listen(pv => pv.Values, () => p.UpdateDependentProperties(_parametersReadonly)))
					.ToArray());

			// subscribe to SelectAll property change, to update the dependent parameters
			_disposablesCollection.Add(
				_parametersReadonly.Cast<RdlxReportParameter>()
					.Select(p => p.Listen(pv => pv.SelectAll, () => p.UpdateDependentProperties(_parametersReadonly)))
					.ToArray());

			ReportCulture = ExctractReportCulture(_document.PageReport.Report.Language);

			OnParametersUpdate();
		}

		private IDisposable WireDatasourceEvents(PageDocument rr)
		{
			// Forwards the document's data source and credential requests to this instance's
			// events; the returned disposable removes both handlers.
			rr.LocateDataSource += OnLocateDataSource;
			rr.LocateCredentials += OnLocateCredentials;

			return DisposablesCollection.From(
				() =>
				{
					rr.LocateDataSource -= OnLocateDataSource;
					rr.LocateCredentials -= OnLocateCredentials;
				});
		}

		private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
		{
			LocateCredentialsEventHandler handler = LocateCredentials;
			if (handler != null)
			{
				handler(sender, args);
			}
		}

		private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
		{
			LocateDataSourceEventHandler handler = LocateDataSource;
			if (handler != null)
			{
				handler(sender, args);
			}
		}

		private static CultureInfo ExctractReportCulture(ExpressionInfo languageExpression)
		{
			if (languageExpression == null)
			{
				return null;
			}

			// A culture name that CultureInfo rejects is dropped, leaving the culture null.
			string expression = EvaluateExpressionAsString(languageExpression);
			CultureInfo culture = null;

			if (!string.IsNullOrEmpty(expression))
			{
				try
				{
					culture = new CultureInfo(expression);
				}
				catch (ArgumentException)
				{
				}
			}

			if (culture != null && culture.IsNeutralCulture)
			{
				// A neutral name such as "de" names no region, so it is turned into a specific
				// culture.
				culture = CultureInfo.CreateSpecificCulture(culture.Name);
			}
			return culture;
		}

		private static string EvaluateExpressionAsString(ExpressionInfo expression)
		{
			if (IsEmptyExpression(expression))
			{
				// An empty expression yields an empty string, which ExctractReportCulture treats
				// as no culture.
				return string.Empty;
			}

			// expression is valid and non-empty

			if (expression.IsConstant)
			{
				// A constant expression returns its literal text; any other expression returns
				// ToString.
				return expression.Expression;
			}

			return expression.ToString();
		}

		private static bool IsEmptyExpression(ExpressionInfo expression)
		{
			// Null, an empty expression and the quoted empty string literal all count as empty.
			return (expression == null || expression == ExpressionInfo.FromString(String.Empty) || expression == ExpressionInfo.FromString("\"\""));
		}

		void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
		{
			string ext = f.Extension.ToLowerInvariant();
			// Files ending in .json or .bson, in any letter case, load as rendered snapshots;
			// other files load as report definitions.
			bool isSnapshot = ext == ".json" || ext == ".bson";

			PageReport pageReport;
			PageDocument pageDoc;

			if (isSnapshot)
			{
				pageDoc = PageDocument.LoadSnapshot(f);
				pageReport = pageDoc.PageReport;
			}
			else
			{
				pageReport = new PageReport();
				pageReport.Load(f);
				pageDoc = new PageDocument(pageReport);
			}

			// The PageReport goes into the disposables collection, and passing true makes this
			// instance own the PageDocument.
			_disposablesCollection.Add(pageReport);
			SetupReport(pageDoc, true);
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s)
		{
			var sr = new StreamReader(s);
			var pageReport = new PageReport(sr);
			_disposablesCollection.Add(pageReport);

			SetupReport(new PageDocument(pageReport), true);
		}

		void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
		{
			var pageReport = new PageReport();
			pageReport.ResourceLocator.BaseUri = baseUri;
			var sr = new StreamReader(s);
			pageReport.Load(sr);

			_disposablesCollection.Add(pageReport);

			SetupReport(new PageDocument(pageReport), true);
		}

		public void LoadFromReportRuntime(PageDocument pageDocument, int pagesToLoad)
		{
			// At least one page is required, since the render stops at index pagesToLoad - 1.
			if (pagesToLoad <= 0)
			{
				throw new ArgumentOutOfRangeException("pagesToLoad");
			}

			_pagesToLoad = pagesToLoad;
			// A runtime document stays owned by the caller, so Dispose does not dispose it.
			SetupReport(pageDocument, false);
		}

		public void UpdateRenderingSettings(NameValueCollection settings)
		{
			foreach (var key in settings.AllKeys)
			{
				// Set replaces an existing value instead of adding a second one under the same
				// key.
				_renderingSettings.Set(key, settings[key]);
			}
		}

		private Margin GetMargins()
		{
			// Galley output has no page margins, so no space is reserved; GetReportPageSize adds
			// these margins too.
			if (GalleyMode)
			{
				return Margin.Empty;
			}
			else
			{
				return PageSettings.Margins;
			}
		}

		internal PageSettingsImpl PageSettings
		{
			// Built lazily from the current document, so it needs a loaded report before first
			// use.
			get { return _settings ?? (_settings = new PageSettingsImpl(_document.PageReport)); }
		}

		private PageSettingsImpl _settings;

		internal sealed class PageSettingsImpl
		{
			private readonly PageReport _report;

			public PageSettingsImpl(PageReport report)
			{
				if (report == null) { throw new ArgumentNullException("report"); }
				_report = report;
			}

			public PageSetup.Orientation Orientation
			{
				get
				{
					bool isLandscape = _report.Report.PaperOrientation == PaperOrientation.Landscape;
					return isLandscape ? PageSetup.Orientation.Landscape : PageSetup.Orientation.Portrait;
				}
				set
				{
					_report.Report.PaperOrientation = value == PageSetup.Orientation.Landscape ? PaperOrientation.Landscape : PaperOrientation.Portrait;
				}
			}

			public PageSetup.PaperSize PaperSize
			{
				get
				{
					var width = _report.Report.PageWidth;
					if (width.IsUndefined)
					{
						// Undefined page sizes fall back to the printing defaults, so PaperSize
						// always has both sides.
						width = PrintUtils.PageDefaultWidth;
					}
					var height = _report.Report.PageHeight;
					if (height.IsUndefined)
					{
						height = PrintUtils.PageDefaultHeight;
					}
					return new PageSetup.PaperSize("Custom", PageSetup.PaperSizeUnit.US, new Size(width.ToInches(), height.ToInches()));
				}
				set
				{
					// Paper size can only be read here; set width and height on the report
					// instead.
					throw new NotSupportedException();
				}
			}

			public Margin Margins
			{
				get
				{
					var report = _report.Report;
					var left = report.LeftMargin.ToInches();
					var right = report.RightMargin.ToInches();
					var top = report.TopMargin.ToInches();
					var bottom = report.BottomMargin.ToInches();
					return new Margin(left, right, top, bottom);
				}
				set
				{
					var report = _report.Report;
					// Multiplies each value by 1440 to get twips, so a Left of 0.5 becomes 720
					// twips; the getter reads margins back with ToInches.
					Func<float, Length> fromMillimeters = f => Length.FromTwips((float)(f * TwipsPerInch));
					report.LeftMargin = fromMillimeters(value.Left);
					report.RightMargin = fromMillimeters(value.Right);
					report.TopMargin = fromMillimeters(value.Top);
					report.BottomMargin = fromMillimeters(value.Bottom);
				}
			}
		}

		private static IRenderingExtensionInternal CreateRenderingExtension()
		{
			// Each load gets a new renderer, so the layout tree and PageReady handlers of one load
			// do not carry into the next.
			return new ImageRenderingExtension();
		}
	}
}
