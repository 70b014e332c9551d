using System;
using System.Linq.Expressions;
using System.Windows.Threading;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.WpfSpecific;

namespace GrapeCity.Viewer.Common.ViewModel
{
  ///<summary>Viewer view model.</summary>
  /// <remarks>Provides binding support between <see cref="ViewerModel">Viewer model</see> and views.</remarks>
  public class ViewerViewModel : ActiveModel, IDisposable
  {
    private int _sidebarWidth;

    ///<summary>Initializes instance of the view model class.</summary>
    /// <param name="applicationContext">Application context.</param>
    /// <param name="model">View model.</param>
    public ViewerViewModel(IApplicationContext applicationContext, ViewerModel model)
    {
      if (applicationContext == null)
      {
        throw new ArgumentNullException(nameof(applicationContext));
      }
      if (model == null)
      {
        throw new ArgumentNullException(nameof(model));
      }
      ErrorPane = new ErrorPaneViewModel(model, applicationContext);
      Model = model;
      if (DesignModeDetector.NotInDesignTool)
      { 
        SubscribeToModelChanges();
      }
      CreateToolbar(applicationContext, model);
      Sidebar = new SidebarViewModel(applicationContext, model);
      PrimaryReportPane = new ReportPaneViewModel(applicationContext, Model.PrimaryPane, model);
      SecondaryReportPane = new ReportPaneViewModel(applicationContext, Model.SecondaryPane, model);
      FindDialog = new FindDialogViewModel(model);

      Load = new DelegateCommand<IDocumentLoader>(@params => LoadImpl(@params, applicationContext), s => true);
      SetReport = new DelegateCommand<ReportModelBase>(SetReportImpl, s => true);
      CancelLoad = DelegateCommand.NullCommand;
    }

    /// <summary>
    /// Gets the viewer model.
    /// </summary>
    public ViewerModel Model { get; private set; }

    /// <summary>
    /// Gets the error pane view model.
    /// </summary>
    public ErrorPaneViewModel ErrorPane { get; private set; }

    /// <summary>
    /// Creates the viewer toolbar model.
    /// </summary>
    /// <param name="applicationContext">Application context.</param>
    /// <param name="model">Viewer model.</param>
    protected virtual void CreateToolbar(IApplicationContext applicationContext, ViewerModel model)
    {
      Toolbar = new ToolbarViewModel(applicationContext, model);
    }

    /// <summary>
    /// A command that loads a document.
    /// </summary>
    /// <remarks>
    /// A command to be executed from External UI markups. 
    /// <para>
    /// Loads a document from stream or file and fills a viewer toolbar and a left pane with parameters if any found.
    /// </para>
    /// The command Execute method's argument is type of <see cref="IDocumentLoader" />.
    /// </remarks>
    public IDelegateCommand Load { get; private set; }
    /// <summary>
    /// A command that loads a report.
    /// </summary>
    /// <remarks>
    /// A command to be used from Side panel Parameters view or from External UI markups.
    /// <para>
    /// Assign a report <see cref="ReportModelBase" /> through this command.
    /// It detects if a report has parameters and shows a parameters view in sidebar.
    /// </para>
    /// The command Execute method's argument is type of <see cref="ReportModelBase" />.
    /// </remarks>
    public IDelegateCommand SetReport { get; private set; }
    // ReSharper disable once MemberCanBePrivate.Global
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    /// <summary>
    /// A command that cancels asynchronous report loading.
    /// </summary>
    public IDelegateCommand CancelLoad { get; private set; }

    /// <summary>
    /// Gets or sets the value that specifies visibility of sidebar.
    /// </summary>
    public bool SidebarCollapsed
    {
      get { return !Model.IsSidebarVisible; }
      set { Model.IsSidebarVisible = !value; }
    }

    /// <summary>
    /// Gets or sets the value that specifies whether the primary report pane is selected.
    /// </summary>
    public bool IsPrimaryPaneSelected
    {
      get { return Model.IsPrimaryPaneSelected; }
      set { Model.IsPrimaryPaneSelected = value; }
    }

    private void LoadImpl(IDocumentLoader input, IApplicationContext context)
    {
      try
      {
        Model.ClearErrors();
        if (Model.Report.LoadState == LoadState.InProgress || Model.Report.LoadState == LoadState.Cancelling)
        {
          return;
        }
        var model = context.CreateReport(input.DocumentFormat);
        LoadReport(input, model);      
      }
      catch (Exception ex)
      {
        Model.HandleError(ex);
      }
    }

    /// <summary>
    /// Virtual method intended to define logic of report loading
    /// </summary>
    /// <param name="input">Document loader.</param>
    /// <param name="report">Report model to load the document into.</param>
    protected virtual void LoadReport(IDocumentLoader input, ReportModelBase report)
    {
      report.Load(input);
      SetReportImpl(report);
    }

    /// <summary>
    /// Gets boolean value that enables notification if the notification makes sense.
    /// </summary>
    public bool ShowWaitMessage { get { return Model.ShowWaitMessage; } }

    /// <summary>
    /// Gets or sets the default WPF sidebar width.
    /// </summary>
    public int SidebarWidth
    {
      get { return _sidebarWidth; }
      set
      {
        _sidebarWidth = value;
        RaisePropertyChanged(() => SidebarWidth);
      }
    }

    private void SetReportImpl(ReportModelBase report)
    {
      Model.Document = DocumentModel.NullInstance;
      if (Model.Report != ReportModelBase.NullReport)
      {
        Model.Report.Dispose();
        Model.Report = ReportModelBase.NullReport;
      }
      Model.Report = report;

      if (report.AutoRun && report.Run != null && report.Run.CanExecute(null))
      {
        report.Run.Execute(null);
      }
      else
      {
        if (report.HasParameters)
        {
          Model.ActiveSidebarPane = SidebarTabs.Parameters;
          Model.IsSidebarVisible = true;
        }
      }
    }

    #region Model binding support
    private void SubscribeToModelChanges()
    {
      Model.Listen(m => m.IsSidebarVisible, () => RaisePropertyChanged(() => SidebarCollapsed));
      Model.Listen(m => m.IsPrimaryPaneSelected, () => RaisePropertyChanged(() => IsPrimaryPaneSelected));
      Model.Listen(m => m.ShowWaitMessage, () => RaisePropertyChanged(() => ShowWaitMessage));
    }

    /// <summary>
    /// Gets the find dialog view model.
    /// </summary>
    public FindDialogViewModel FindDialog { get; private set; }

    /// <summary>
    /// Gets the parameters pane model.
    /// </summary>
    public SidebarViewModel Sidebar { get; private set; }
    /// <summary>
    /// Gets the viewer toolbar model.
    /// </summary>
    public ToolbarViewModel Toolbar { get; protected set; }

    /// <summary>
    /// Gets the main report pane model.
    /// </summary>
    public ReportPaneViewModel PrimaryReportPane { get; private set; }

    /// <summary>
    /// Gets the secondary report pane model.
    /// </summary>
    public ReportPaneViewModel SecondaryReportPane { get; private set; }

    /// <summary>
    /// Gets if the drop-down arrow is visible or collapsed on the Annotation button. 
    /// </summary>
    /// <returns>If the value is set to False, the drop-down arrow  on the annotation button is collapsed.</returns>
    public bool AnnotationDropDownVisible
    {
      get { return Model.AnnotationDropDownVisible; }
      set { Model.AnnotationDropDownVisible = value; }
    }

    /// <summary>
    /// Gets the value indicating if mouse mode buttons are enabled.
    /// </summary>
    /// <returns>set to True if the Mouse Mode Buttons Visible, otherwise set to False.</returns>
    public bool MouseModeButtonsVisible
    {
      get { return Model.MouseModeButtonsVisible; }
      set { Model.MouseModeButtonsVisible = value; }
    }

    /// <summary>
    /// Gets the touch mode button visibility
    /// </summary>
    public TouchModeButtonVisibility TouchModeButtonVisibility
    {
      get { return Model.TouchModeButtonVisibility; }
      set { Model.TouchModeButtonVisibility = value; }
    }

    #endregion
#if DEBUG
    internal bool IsDebugBuild { get { return true; } }
#else
    internal bool IsDebugBuild { get { return false; } }
#endif

    /// <summary>
    /// Releases the report and document held by the viewer model.
    /// </summary>
    public void Dispose()
    {
      Model.Document = DocumentModel.NullInstance;
      if (Model.Report != null)
      {
        Model.Report.Dispose();
      }
      Model = null;
    }
  }
}
