/*
 * Wraps a ViewerModel as a view model, builds the child view models for the error pane, toolbar,
 * sidebar, both report panes and find dialog, and exposes commands for loading and installing
 * reports. Outside a design tool it listens to model properties and re-raises change notifications
 * for the properties derived from them. Loading runs Load, then LoadImpl, then LoadReport, then
 * SetReportImpl, which replaces the current report and then either runs the new one or opens its
 * parameters. ViewTypeParameters holds a view type with row and column counts.
 */
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Linq.Expressions;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ViewerViewModel : ActiveModel, IDisposable
    {
        private int _sidebarWidth;
        public ViewerModel Model { get; private set; }
        public ErrorPaneViewModel ErrorPane { get; private set; }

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

            // Without these subscriptions the derived properties below raise no change
            // notifications, so a designer sees only their initial values.
            if (DesignHelper.NotInDesignTool)
            {
                SubscribeToModelChanges();
            }

            // Derived classes override CreateToolbar to supply a different toolbar; it runs inside
            // this constructor, before the body of any derived constructor.
            CreateToolbar(applicationContext, model);
            Sidebar = new SidebarViewModel(applicationContext, model);
            PrimaryReportPane = new ReportPaneViewModel(applicationContext, Model.PrimaryPane, model);
            SecondaryReportPane = new ReportPaneViewModel(applicationContext, Model.SecondaryPane, model);
            FindDialog = new FindDialogViewModel(model);
            // Both commands report themselves as always executable; Load captures the
            // constructor's context so LoadImpl can create reports later.
            Load = new DelegateCommand<IDocumentLoader>((@params => LoadImpl(@params, applicationContext)), s => true);
            SetReport = new DelegateCommand<ReportModelBase>(SetReportImpl, s => true);
            CancelLoad = DelegateCommand.NullCommand;
        }

        protected virtual void CreateToolbar(IApplicationContext applicationContext, ViewerModel model)
        {
            Toolbar = new ToolbarViewModel(applicationContext, model);
        }

        private void SubscribeToModelChanges()
        {
            // SidebarCollapsed is the inverse of IsSidebarVisible, so a change to the model flag
            // must be re-announced under the view model's name.
            Model.Listen(m => m.IsSidebarVisible, () => RaisePropertyChanged(() => SidebarCollapsed));
            Model.Listen(m => m.IsPrimaryPaneSelected, () => RaisePropertyChanged(() => IsPrimaryPaneSelected));
            Model.Listen(m => m.ShowWaitMessage, () => RaisePropertyChanged(() => ShowWaitMessage));
            // IsDashboard feeds two derived properties, so one model change raises two
            // notifications.
            Model.Listen(m => m.IsDashboard, () =>
            {
                RaisePropertyChanged(() => IsActiveSecondaryViewSplitter);
                RaisePropertyChanged(() => IsActiveSecondaryViewArea);
            });
        }

        public FindDialogViewModel FindDialog { get; private set; }
        public SidebarViewModel Sidebar { get; private set; }
        public ToolbarViewModel Toolbar { get; protected set; }
        public ReportPaneViewModel PrimaryReportPane { get; private set; }
        public ReportPaneViewModel SecondaryReportPane { get; private set; }
		public bool AnnotationDropDownVisible { get => Model.AnnotationDropDownVisible; set => Model.AnnotationDropDownVisible = value; }
		public bool MouseModeButtonsVisible { get => Model.MouseModeButtonsVisible; set => Model.MouseModeButtonsVisible = value; }
        public TouchModeButtonVisibility TouchModeButtonVisibility { get => Model.TouchModeButtonVisibility; set => Model.TouchModeButtonVisibility = value; }
        public int NumberOfPagesToLoad { get; set; }

        internal ViewerModel Model_ForTests => Model;
        internal bool IsDebugBuild
        {
            get
            {
                return false;
            }
        }

        public IDelegateCommand Load { get; private set; }
        public IDelegateCommand SetReport { get; private set; }
        public IDelegateCommand CancelLoad { get; private set; }

        public bool SidebarCollapsed
        {
            // Inverted mapping: setting SidebarCollapsed to true stores false in IsSidebarVisible.
            get { return !Model.IsSidebarVisible; }
            set { Model.IsSidebarVisible = !value; }
        }

        public bool IsPrimaryPaneSelected
        {
            get { return Model.IsPrimaryPaneSelected; }
            set { Model.IsPrimaryPaneSelected = value; }
        }

        public bool IsFplDocumentOpened()
        {
            // Yields false when no report is loaded or the report is not an RdlReport.
            return (Model.Report as RdlReport)?.IsFplReport() ?? false;
        }

        internal bool IsDashboardDocumentOpened()
        {
            return Model.Report != null && Model.Report.ViewerType == GrapeCity.QuaveRen.PageReportModel.ViewerType.Dashboard;
        }

        internal bool IsSectionDocumentOpened()
        {
            // Tries RpxReport first, then RdfDocumentReport; either counts only once its Document
            // is non-null.
            RdfDocumentReportBase report = Model.Report as RpxReport;
            if (report == null && Model.Report is RdfDocumentReport)
            {
                report = (RdfDocumentReport)Model.Report;
            }
            return report?.Document != null;
        }

        public OpenedReport OpenedReport
        {
            // The checks run in a fixed order and the first match wins, so a report matching
            // several kinds is reported as the earliest: FPL, then dashboard, then section.
            get
            {
                if (Model == null)
                    return OpenedReport.None;
                var report = Model.Report;
                if (report == null)
                    return OpenedReport.None;
                if (IsFplDocumentOpened())
                    return OpenedReport.Fpl;
                if (IsDashboardDocumentOpened())
                    return OpenedReport.Dashboard;
                if (IsSectionDocumentOpened())
                    return OpenedReport.Section;

                return OpenedReport.None;
            }
        }

        /// <summary>
        /// Any exception from creating or loading the report goes to Model.HandleError instead of
        /// leaving the command; errors from an earlier load are cleared first.
        /// </summary>
        private void LoadImpl(IDocumentLoader input, IApplicationContext context)
        {
            try
            {
                Model.ClearErrors();
                var report = context.CreateReport(input.DocumentFormat);
                // The page count is copied into each new report when the load starts, so later
                // changes to NumberOfPagesToLoad do not reach a report that is already loading.
                report.NumberOfPages = NumberOfPagesToLoad;
                LoadReport(input, report);
            }
            catch (Exception e)
            {
                Model.HandleError(e);
            }
        }

        /// <summary>
        /// Override point for derived viewers; the default loads synchronously and then installs
        /// the report through SetReportImpl.
        /// </summary>
        protected virtual void LoadReport(IDocumentLoader input, ReportModelBase report)
        {
            report.Load(input);
            SetReportImpl(report);
        }

        public bool ShowWaitMessage => Model.ShowWaitMessage;

        public bool IsActiveSecondaryViewSplitter => !Model.IsDashboard;

        public bool IsActiveSecondaryViewArea => !Model.IsDashboard;

        public int SidebarWidth
        {
            get { return _sidebarWidth; }
            // Width is kept only in this view model, not the model, and every set raises a
            // notification even when the value is unchanged.
            set
            {
                _sidebarWidth = value;
                RaisePropertyChanged(() => SidebarWidth);
            }
        }

        private void SetReportImpl(ReportModelBase report)
        {
            // The document and drill history are reset before the report is swapped, so nothing
            // from the old report is shown with the new one.
            Model.Document = DocumentModel.NullInstance;
            Model.ClearDrillHistory();
            // The shared NullReport is never disposed; any other report is disposed and replaced
            // by NullReport before the new one is assigned.
            if (Model.Report != ReportModelBase.NullReport)
            {
                Model.Report.Dispose();
                Model.Report = ReportModelBase.NullReport;
            }
            Model.Report = report;
            // Auto-run needs a non-null Run command that can execute. Otherwise a report with
            // parameters opens the Parameters tab and shows the sidebar. A report with neither
            // stays loaded but does not run.
            if (report.AutoRun && report.Run != null && report.Run.CanExecute(null))
            {
                report.Run.Execute(null);
            }
            else if (report.HasParameters)
            {
                Model.ActiveSidebarPane = SidebarTabs.Parameters;
                Model.IsSidebarVisible = true;
            }
        }

        public void Dispose()
        {
            // After this Model is null. OpenedReport checks for that and returns None.
            Model.Document = DocumentModel.NullInstance;
            if (Model.Report != null)
            {
                Model.Report.Dispose();
            }
            Model = null;
        }
    }

    /// <summary>
    /// Immutable layout setting that pairs a view type with a grid of rows and columns.
    /// </summary>
    public struct ViewTypeParameters
    {
        private readonly ViewType _viewType;
        private readonly int _rowsCount;
        private readonly int _columnsCount;

        public ViewTypeParameters(ViewType viewType, int rowsCount, int columnsCount)
        {
            _viewType = viewType;
            _rowsCount = rowsCount;
            _columnsCount = columnsCount;
        }

        /// <summary>
        /// Defaults to a one-by-one grid. default(ViewTypeParameters) instead has zero rows and
        /// zero columns.
        /// </summary>
        public ViewTypeParameters(ViewType viewType) : this(viewType, 1, 1) { }

        public ViewType ViewType => _viewType;
        public int RowsCount => _rowsCount;
        public int ColumnsCount => _columnsCount;
    }
}
