/*
 * Wraps a paginated report document so a viewer can load it from a file, a stream or an already
 * generated document, and render it in the background. The report is rendered on a worker task,
 * and each step that touches the consumer is marshalled back through the stored synchronization
 * context. Loading sets up the document, its prompted parameters and their default values, and the
 * listeners that are released on disposal. A report built from a file or stream only gets an
 * execution context from the constructor, while one built from a document needs
 * SetupExecutionContext before Run can load it. Each load builds a fresh renderer, interactive
 * model and cancellation source, and hands the model to the consumer as soon as the first page
 * with a usable size is ready.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.QuaveRen.Core.Rendering.Tools.PageSize;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  using GrapeCity.Enterprise.Data.Expressions;
  using NameValueCollection = System.Collections.Specialized.NameValueCollection;

  /// <summary>
  /// Represents abstraction for RDL report
  /// </summary>
  public sealed class RdlReport : ReportModelBase, IParameterizedReport, ILoadableFromFileAndStream, IReportViewerSource
  {
    /// <summary>
    /// Equals 1/1440, the number of inches in one twip, so page sizes in twips are converted to
    /// inches.
    /// </summary>
    private const double TwipsToInches = 0.0006944444444444445;

    /// <summary>
    /// Every change to the consumer or model made from the rendering task is sent or posted through
    /// this context.
    /// </summary>
    private SynchronizationContext _context;
    /// <summary>
    /// Receives the interactive model as its Document and has its wait-message flag switched on and
    /// off while a load runs.
    /// </summary>
    private IDocumentConsumer _consumer;
    /// <summary>
    /// Replaced by a new source on every load, so CancelLoad and Dispose only affect the most
    /// recent render.
    /// </summary>
    private CancellationTokenSource _cancelTokenSource;
    private PageDocument _document;
    /// <summary>
    /// True only when this object owns the document; Dispose disposes the document and clears the
    /// flag.
    /// </summary>
    private bool _doDocumentDisposing;
    private IList<IReportParameter> _parametersReadonly;
    /// <summary>
    /// Holds the starting value of each prompted parameter at the same index as Parameters, which
    /// Refresh relies on to restore them.
    /// </summary>
    private IList<object> _parametersDefaultValues;
    /// <summary>
    /// The task of the most recent load; a new load waits for it, and Dispose cancels and then
    /// waits for it.
    /// </summary>
    private Task _renderingTask;
    /// <summary>
    /// Gathers property listeners, event unsubscriptions and loaded report definitions, which are
    /// all released together in Dispose.
    /// </summary>
    private readonly DisposablesCollection _disposablesCollection;
    /// <summary>
    /// Created the first time PageSettings is read and reused afterwards.
    /// </summary>
    private PageSetupInfo _settings;
    /// <summary>
    /// Passed to every render; the constructor adds caller values, and SetupReport then sets the
    /// screen defaults and the pagination flag.
    /// </summary>
    private readonly NameValueCollection _renderingSettings = new NameValueCollection();

    /// <exception cref="ArgumentNullException">Thrown when <paramref name="context"/> parameter
    /// or <paramref name="consumer"/> parameter are <see langword="null"/>.</exception>
    public RdlReport(SynchronizationContext context, IDocumentConsumer consumer): this(context, consumer, null)
    {
    }

    /// <summary>
    /// Shared with every interactive model this instance builds, so the record of clicked actions
    /// carries over from one load to the next.
    /// </summary>
    private List<ActionKey> _clickHistory = new List<ActionKey>();

    /// <exception cref="ArgumentNullException">Thrown when <paramref name="context"/> parameter
    /// or <paramref name="consumer"/> parameter are <see langword="null"/>.</exception>
    public RdlReport(SynchronizationContext context, IDocumentConsumer consumer, NameValueCollection renderingSettings)
    {
      // Throws when the context or consumer is null, before any settings are copied.
      SetupExecutionContext(context, consumer);
      if (renderingSettings != null && renderingSettings.Count > 0)
      {
        // Add appends values, so a key given here keeps its caller value until a later Set on the
        // same key replaces it.
        this._renderingSettings.Add(renderingSettings);
      }

      this._disposablesCollection = new DisposablesCollection();
    }

    /// <exception cref="ArgumentNullException">Thrown when <paramref name="pageDocument"/> parameter is <see langword="null"/>.</exception>
    public RdlReport(PageDocument pageDocument, bool doDocumentDisposing)
    {
      if (pageDocument == null)
        throw new ArgumentNullException(nameof(pageDocument));

      this._disposablesCollection = new DisposablesCollection();

      // The caller chooses ownership; with false, the document stays alive after this object is
      // disposed.
      this.SetupReport(pageDocument, doDocumentDisposing);
    }

    /// <inheritdoc />
    public override void Load(IDocumentLoader loader)
    {
      loader.Load(this);
    }

    /// <inheritdoc />
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="context"/> parameter
    /// or <paramref name="consumer"/> parameter are <see langword="null"/>.</exception>
    public override sealed void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
    {
      if (context == null)
        throw new ArgumentNullException(nameof(context));
      if (consumer == null)
        throw new ArgumentNullException(nameof(consumer));

      this._context = context;
      this._consumer = consumer;
    }

    /// <summary>
    /// Creates LoadCommand
    /// </summary>
    protected override IDelegateCommand CreateExecuteCommand()
    {
      // Run can execute only while refresh and cancel are enabled, every parameter is valid and no
      // load is already in progress.
      return new DelegateCommand<RunOptions>(
        this.LoadImpl,
        options =>
          !this.DisableRefreshCancel &&
          this.AllParametersValid &&
          this.LoadState != LoadState.InProgress
      );
    }

    /// <summary>
    /// Gets collection of report parameters
    /// </summary>
    public IList<IReportParameter> Parameters => this._parametersReadonly;

    /// <summary>Restores parameter's default values.</summary>
    public void Refresh()
    {
      var index = 0;
      // Relies on the defaults list keeping the order in which SetupReport captured the values.
      this._parametersReadonly.ForEach(p => { p.Value = this._parametersDefaultValues[index++]; });
    }

    /// <inheritdoc />
    protected override void CancelLoad()
    {
      base.CancelLoad();
      // Cancelling the token stops the rendering task and its PageReady handler.
      this._cancelTokenSource.Cancel();
    }

    private Size GetReportPageSize(ReportRenderingExtension renderer, int pageIndex)
    {
      var page = renderer.GetPage(pageIndex);
      // Page sizes come from the renderer in twips; for example, 12240 by 15840 twips scales to
      // 8.5 by 11 inches.
      return new Size(page.Size.Width,page.Size.Height) * TwipsToInches;
    }

    private Size GetReportMaxPageSize(ReportRenderingExtension renderer)
    {
      double maxWidth = 0;
      double maxHeight = 0;

      // Only pages rendered so far are scanned; with none rendered, the result is a zero size.
      for (var idx = 0; idx < renderer.RenderedPagesCount; idx++)
      {
        var currentPageSize = renderer.GetPage(idx).Size;

        if (currentPageSize.Width > maxWidth)
          maxWidth = currentPageSize.Width;

        if (currentPageSize.Height > maxHeight)
          maxHeight = currentPageSize.Height;
      }

      // Width and height are taken separately, so the result can combine the widest page with the
      // tallest page.
      return new Size(maxWidth, maxHeight) * TwipsToInches;
    }

    private void LoadImpl(RunOptions options)
    {
      // A report built from a PageDocument has no context or consumer until SetupExecutionContext
      // is called.
      if (this._context == null)
        throw new InvalidOperationException("SynchronizationContext is not initialized!");
      if (this._consumer == null)
        throw new InvalidOperationException("DocumentConsumer is not initialized!");

      //RenderingTask waiting

      if (this._renderingTask != null
          && this._renderingTask.Status != TaskStatus.Canceled
          && this._renderingTask.Status != TaskStatus.RanToCompletion)
      {
        // An earlier render that is still running must end before this load replaces the task,
        // cancellation source and model.
        try
        {
          this._renderingTask.Wait();
        }
        catch (Exception)
        {
          this._renderingTask.Dispose();
        }
      }

      //Start loading
      this._context.Send(_ => this._consumer.ShowWaitMessage = true, null);

      // Galley mode may have changed since setup, so the pagination flag is set again before each
      // render.
      SetPaginationSettings(this._renderingSettings, this.GalleyMode);

      options = options ?? RunOptions.CreateDefault();
      // Render errors are posted to the context so the consumer handles them on its own thread;
      // NumberOfPages limits how many pages the renderer produces.
      var renderer = new ReportRenderingExtension(e => this._context.Post(_ => this.HandleError(this._consumer, e), null), this.NumberOfPages);

      // A new model per load wraps the same document and renderer while keeping the shared click
      // history.
      var model = new InteractiveReportDocument(this._document, renderer, this._clickHistory) {TotalPageCount = this.MaxTotalPageCount};
      // Interactivity is switched on when a load completes and again in the finishing step, unless
      // InteractiveOff is set.
      Action applyInteractiveSetting = () =>
      {
        if (!this.InteractiveOff)
          model.SetInteractiveOn();
      };
      // This handler is subscribed for this load only; the finishing step removes it.
      EventHandler onLoadCompleted = (a, e) => applyInteractiveSetting();
      this.LoadCompleted += onLoadCompleted;
      // Makes sure the consumer receives the model only once per load, either from the first
      // usable page or from the finishing step.
      bool documentReadyCalled = false;

      this._cancelTokenSource = new CancellationTokenSource();

      // Runs on the rendering thread for each page; setting e.Cancel stops rendering.
      renderer.PageReady += (s, e) =>
      {
        var startParams = new CancelEventArgs();

        // Callers can cancel through the options before the page is counted.
        options.OnPageReady(s, startParams);
        if (startParams.Cancel == true)
        {
          e.Cancel = true;
          return;
        }

        int currentPage = e.CurrentPage;
        // Stops after the last wanted page: with NumberOfPages of 3, page index 2 cancels the
        // render.
        e.Cancel = currentPage == this.NumberOfPages - 1;
        if (e.Cancel)
        {
          this._cancelTokenSource.Cancel();
        }

        // A negative page index means no page is ready yet, so there is nothing to count.
        if (currentPage < 0)
        {
          return;
        }

        // Once cancellation is requested, the wait message is hidden and the page count is left
        // unchanged.
        if (this._cancelTokenSource.Token.IsCancellationRequested)
        {
          this._context.Post(a => this._consumer.ShowWaitMessage = false, null);
          return;
        }

        // Page indexes start at zero, so index 4 gives a count of 5.
        this._context.Post(st =>
        {
          model.PageCount = currentPage + 1;
        }, null);

        if (documentReadyCalled)
          return;

        var pageSize = this.GetReportPageSize(renderer, currentPage);
        // A page counts as usable only when the model paper height and both page dimensions are
        // nonzero; until one is, later pages are checked.
        if (model.PaperSize.Height == 0 ||
            pageSize.Width == 0 ||
            pageSize.Height == 0)
          return;

        documentReadyCalled = true;

        this._context.Post(a =>
        {
          this._consumer.Document = model;
          this._consumer.ShowWaitMessage = false;
        }, null);
      };
      // Set before the task starts, so the command's can-execute check blocks a second Run during
      // this load.
      this.LoadState = LoadState.InProgress;
      this.ExtractBookmarksAction = () =>
      {
        // Without a layout tree, bookmark extraction is skipped and an empty root node is used.
        var bookmarkRoot = renderer.LayoutTree == null ? null : renderer.BookmarkService.ExtractTocBookmarks();
        model.Bookmarks = bookmarkRoot ?? new QuaveRen.Rendering.Components.ToC.TocTreeNode(string.Empty);
      };
      this.ClearBookmarksAction = () => { model.Bookmarks = new QuaveRen.Rendering.Components.ToC.TocTreeNode(string.Empty); };
      // Runs after a successful, cancelled or faulted-by-cancellation render, and posts the final
      // state to the context.
      Action<bool> finished = cancelled =>
      {
        applyInteractiveSetting();
        this._context.Post(
          a =>
          {
            // The totals now use the pages actually rendered, replacing the running counts from
            // PageReady.
            model.PageCount = model.TotalPageCount = renderer.RenderedPagesCount;
            model.MaxPageSize = this.GetReportMaxPageSize(renderer);

            this.ExtractBookmarksAction?.Invoke();

            // Covers renders where no page had a usable size, so the consumer still receives the
            // model.
            if (!documentReadyCalled)
            {
              this._consumer.Document = model;
              this._consumer.ShowWaitMessage = false;
            }

            options.LoadCompleteCallback?.Invoke();

            if (cancelled)
              this._consumer.ShowWaitMessage = false;

            // The load state changes last, after the consumer has the document and the callback
            // has run.
            this.LoadState = cancelled ? LoadState.Canceled : LoadState.Succeded;
            this.LoadCompleted -= onLoadCompleted;
          }, null);
      };
      // The same cancellation token goes to the task and to Render, so a cancel can end the task
      // before it starts or during rendering.
      this._renderingTask = new Task(() =>
      {
        options.LoadStartedCallback?.Invoke(model, this._renderingSettings);
        this._document.Render(renderer, null, this._renderingSettings, options.ForceDataRefresh, false, this._cancelTokenSource.Token);
      }, this._cancelTokenSource.Token);
      // The three continuations cover the outcomes with no overlap: completed, cancelled and
      // faulted.
      this._renderingTask.ContinueWith(t => finished(false), TaskContinuationOptions.OnlyOnRanToCompletion);
      this._renderingTask.ContinueWith(t => finished(true), TaskContinuationOptions.OnlyOnCanceled);
      this._renderingTask.ContinueWith(t =>
      {
        // A cancellation that surfaces as a fault ends like a cancel instead of being reported as
        // an error.
        if (t.Exception.InnerException is OperationCanceledException)
        {
          finished(true);
          return;
        }

        this._context.Post(a => this.HandleError(this._consumer, t.Exception.InnerException ?? t.Exception), null);
      }, TaskContinuationOptions.OnlyOnFaulted);
      // The task runs synchronously on a thread-pool thread, so LoadImpl returns at once.
      Task.Run(this._renderingTask.RunSynchronously);
    }

    /// <inheritdoc />
    public override bool AllowGalleyMode
    {
      get
      {
        var document = this._document;
        if (document == null)
          return false;

        if (this._document.PageReport == null)
          return false;

        // Fixed-page reports are excluded from galley mode.
        return !IsFplReport(this._document.PageReport.Report);
      }
    }

    /// <inheritdoc />
    public override bool AllowBackToParent => true;

    /// <summary>
    /// Gets value indicates that report type is FixedPage
    /// </summary>
    public bool IsFplReport()
    {
      var document = this._document;
      if (document == null)
        return false;

      if (this._document.PageReport == null)
        return false;

      return IsFplReport(this._document.PageReport.Report);
    }

    private static bool IsFplReport(Report report)
    {
      ReportItemCollection items = null;

      if (report != null)
      {
        // A report with exactly one section supplies that section's body items, but a non-null
        // report-level body replaces them.
        if (report.ReportSections.Count == 1)
          items = report.ReportSections[0].Body?.ReportItems;
        if (report?.Body != null)
          items = report.Body.ReportItems;
      }

      // The report counts as fixed-page only when its single item is a FixedPage; no items or more
      // than one item give false.
      if (items != null && items.Count == 1)
        return items[0] is FixedPage;

      return false;
    }

    /// <inheritdoc />
    public override void Dispose()
    {
      // The running render is cancelled and awaited before listeners and loaded reports are
      // disposed. The document is disposed only when owned, and the flag is cleared so a second
      // Dispose skips it.
      this._cancelTokenSource?.Cancel();
      try
      {
        this._renderingTask?.Wait();
      }
      catch (AggregateException)
      {
        // A cancelled or faulted render has already ended; disposal goes on.
      }
      this._disposablesCollection?.Dispose();
      if (this._doDocumentDisposing)
      {
        this._document.Dispose();
        this._doDocumentDisposing = false;
      }

      this.ClearBookmarksAction = null;
      this.ExtractBookmarksAction = null;
      this._parametersReadonly = null;
      base.Dispose();
    }

    /// <summary>
    /// Gets Document for internal use
    /// </summary>
    internal PageDocument Document => this._document;

    /// <summary>
    /// Gets report sections collection
    /// </summary>
    public ReportSectionsCollection ReportSections
    {
      get
      {
        // Returns a new empty collection, never null, when there is no document, report or section
        // list.
        if (this.Document?.PageReport?.Report?.ReportSections == null)
          return new ReportSectionsCollection();

        return this.Document.PageReport.Report.ReportSections;
      }
    }

    #region initialize

    private void SetupReport(PageDocument rr, bool doDocumentDisposing)
    {
      this._document = rr;
      this._doDocumentDisposing = doDocumentDisposing;
      // A missing document, report or viewer type falls back to ViewerType.None.
      var viewerType = this._document?.PageReport?.Report?.ViewerType ?? ViewerType.None;
      this.ViewerType = viewerType;
      // Set overwrites keys, so Target and Interactivity passed to the constructor are replaced by
      // the screen defaults.
      this.UpdateRenderingSettings(GetSettings());
      SetPaginationSettings(this._renderingSettings, this.GalleyMode);
      this._disposablesCollection.Add(WireDatasourceEvents(this._document));
      // A change in parameter validity refreshes the Run command; turning galley mode on or off
      // reruns the report when AutoRun is set and Run can execute.
      this._disposablesCollection.Add(

        this.Listen(m => m.AllParametersValid, () =>
          {
            this.Run.RaiseCanExecuteChanged();
          }),
        this.Listen(m => m.GalleyMode, () =>
       {
         if(AutoRun && this.Run.CanExecute(null))
         {
           this.Run.Execute(null);
         }
       }));

      // Only parameters that prompt the user and are not hidden appear in Parameters.
      var parameters = this._document.Parameters.Where(p => p.PromptUser && !p.Hidden).ToList();
      this._parametersReadonly = parameters.Select(p => (IReportParameter)new ReportParameterItem(p)).ToList().AsReadOnly();
      this._parametersDefaultValues = new List<object>();
      // Default values are captured in the same order as the read-only list, so Refresh can
      // restore them by index.
      this._parametersReadonly.ForEach(p => { this._parametersDefaultValues.Add(p.Value); });

      // A change to a parameter's Value, Values or SelectAll updates the dependent properties
      // against the whole parameter list.
      this._disposablesCollection.Add(this._parametersReadonly.Cast<ReportParameterItem>().Select(p =>
        p.Listen(pv => pv.Value, () => { p.UpdateDependentProperties(this._parametersReadonly); })
      ).ToArray());
      this._disposablesCollection.Add(this._parametersReadonly.Cast<ReportParameterItem>().Select(p =>
        p.Listen(pv => pv.Values, () => { p.UpdateDependentProperties(this._parametersReadonly); })
      ).ToArray());
      this._disposablesCollection.Add(this._parametersReadonly.Cast<ReportParameterItem>().Select(p =>
        p.Listen(pv => pv.SelectAll, () => { p.UpdateDependentProperties(this._parametersReadonly); })
      ).ToArray());
      // The culture is null when the language expression is empty or names no valid culture.
      this.ReportCulture = ExctractReportCulture(this._document.PageReport.Report.Language);
      this.OnParametersUpdate();
    }

    private IDisposable WireDatasourceEvents(PageDocument pageDocument)
    {
      // Forwarding handlers relay these document events to this object's public events; the
      // returned disposable unsubscribes them.
      pageDocument.LocateDataSource += this.OnLocateDataSource;
      pageDocument.LocateCredentials += this.OnLocateCredentials;
      return DisposablesCollection.From(() =>
      {
        pageDocument.LocateDataSource -= this.OnLocateDataSource;
        pageDocument.LocateCredentials -= this.OnLocateCredentials;
      });
    }

    private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
    {
      this.LocateCredentials?.Invoke(sender, args);
    }

    private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
    {
      this.LocateDataSource?.Invoke(sender, args);
    }

    /// <summary>
    /// Represents a method used to handle LocateDataSource event
    /// </summary>
    public event LocateDataSourceEventHandler LocateDataSource;

    /// <summary>
    /// Represents a method used to handle LocateCredentials event
    /// </summary>
    public event LocateCredentialsEventHandler LocateCredentials;

    private static CultureInfo ExctractReportCulture(ExpressionInfo languageExpression)
    {
      CultureInfo resultCulture = null;

      if (languageExpression != null)
      {
        // A constant expression gives its text, and any other expression gives its ToString form.
        var expression = EvaluateExpressionAsString(languageExpression);
        if (!string.IsNullOrEmpty(expression))
        {
          try
          {
            // An unknown culture name throws ArgumentException, which is caught, and the culture
            // stays null.
            resultCulture = new CultureInfo(expression);

          }
          catch (ArgumentException)
          {

          }
        }

        // A neutral culture such as "de" becomes a specific one such as "de-DE".
        if (resultCulture != null && resultCulture.IsNeutralCulture)
        {
          resultCulture = CultureInfo.CreateSpecificCulture(resultCulture.Name);
        }
      }

      return resultCulture;
    }

    private static string EvaluateExpressionAsString(ExpressionInfo expression)
    {
      if (IsEmptyExpression(expression))
        return string.Empty;

      if (expression.IsConstant)
        return expression.Expression;

      return expression.ToString();
    }

    private static bool IsEmptyExpression(ExpressionInfo expression)
    {
      // Null counts as empty, and so does an expression equal to one built from an empty string or
      // from a pair of quote marks.
      if (expression == null || expression == ExpressionInfo.FromString(string.Empty) || expression == ExpressionInfo.FromString("\"\""))
        return true;

      return false;
    }

    #endregion

    void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
    {
      PageDocument pageReport;
      PageReport pr;
      // The extension is compared in lower case, so ".JSON" also loads as a snapshot; any other
      // extension is read as a report definition.
      switch (f.Extension.ToLowerInvariant())
      {
        case ".json":
        case ".bson":
          pageReport = PageDocument.LoadSnapshot(f);
          pr = pageReport.PageReport;
          break;
        default:
          pr = new PageReport();
          pr.Load(f);
          pageReport = new PageDocument(pr);
          break;
      }

      // The report definition is released with this object, and the document built from it is
      // owned.
      this._disposablesCollection.Add(pr);
      this.SetupReport(pageReport, true);
    }

    void ILoadableFromFileAndStream.LoadFromStream(Stream s)
    {
      // The stream is read as a report definition with no base URI for resolving resources.
      var pageReport = new PageReport(new StreamReader(s));
      this._disposablesCollection.Add(pageReport);
      this.SetupReport(new PageDocument(pageReport), true);
    }

    void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
    {
      var pageReport = new PageReport();
      pageReport.ResourceLocator.BaseUri = baseUri;
      pageReport.Load(new StreamReader(s));
      this._disposablesCollection.Add(pageReport);
      this.SetupReport(new PageDocument(pageReport), true);
    }

    /// <summary>
    /// Loads a document that was already generated using the report runtime
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">thrown when pagesToLoad is less than 1</exception>
    public void LoadFromReportRuntime(PageDocument pageDocument, int pagesToLoad, bool interactiveOff)
    {
      // At least one page must be requested, because PageReady cancels after page index
      // NumberOfPages minus one.
      if (pagesToLoad < 1)
        throw new ArgumentOutOfRangeException(nameof(pagesToLoad));

      this.NumberOfPages = pagesToLoad;
      this.InteractiveOff = interactiveOff;
      // The document belongs to the caller, so Dispose leaves it alive.
      this.SetupReport(pageDocument, false);
    }

    /// <summary>
    /// Updates or adds additional rendering settings.
    /// </summary>
    public void UpdateRenderingSettings(NameValueCollection settings)
    {
      // Set replaces any values already stored under a key instead of appending to them.
      foreach(var key in settings.AllKeys)
      {
        this._renderingSettings.Set(key, settings[key]);
      }
    }
    
    #region PageSettings

    internal sealed class PageSetupInfo
    {
      private readonly PageReport _report;

      public PageSetupInfo(PageReport report)
      {
        // The report is stored without being copied, so later reads of orientation and paper size
        // use its current state.
        if (report == null)
          throw new ArgumentNullException(nameof(report));
        
          this._report = report;
      }

      public GrapeCity.Viewer.Common.Model.PageSetup.Orientation Orientation
      {
        get
        {
            // Orientation comes from the landscape state of the first page.
            return PrinterSettings.GetFirstPageLandscapeState(this._report.Report)
                ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape
                : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;
        }
      }

      public PaperSize PaperSize
      {
        get
        {
          var paperSize = PrinterSettings.GetPaperSize(this._report.Report);
          // A positive paper kind number becomes the size name, for example 9 gives "9"; zero or a
          // negative number gives "Custom".
          var sizeName = paperSize.Item1 > 0
            ? paperSize.Item1.ToString()
            : "Custom";

          return new PaperSize(
            sizeName,
            PaperSizeUnit.US,
            new Size(
              paperSize.Item2.ToInches(),
              paperSize.Item3.ToInches()));
        }
      }
    }
    #endregion

    /// <summary>
    /// Created on first read, so a report loaded later by SetupReport does not change it.
    /// </summary>
    internal PageSetupInfo PageSettings => this._settings ??= new PageSetupInfo(this._document.PageReport);

    internal static void SetPaginationSettings(NameValueCollection settings, bool isGalleyMode)
    {
      // Galley mode turns pagination off, and page mode turns it on.
      settings["Pagination"] = isGalleyMode ? "false" : "true";
    }

    private static NameValueCollection GetSettings()
    {
      // Screen output with interactivity on are the defaults applied to every document set up by
      // this class.
      return new NameValueCollection
      {
        ["Target"] = "Screen",
        ["Interactivity"] = "true"
      };
    }
  }
}
