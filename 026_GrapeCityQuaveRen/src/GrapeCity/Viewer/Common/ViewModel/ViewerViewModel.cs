/*
 * Top-level viewer view model built on one ViewerModel. It creates the child view models (error
 * pane, toolbar, sidebar, two report panes, find dialog) and exposes Load and SetReport commands.
 * Loading asks the application context for a report of the loader's format, loads it, and installs
 * it through SetReportImpl, which resets the document and drill history, disposes the previous
 * report, and then either runs the new one or opens the parameters pane. Exceptions during loading
 * go to the model's error handling instead of escaping the command.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using WeakValueList = System.Collections.Generic.List<System.WeakReference>;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ViewerViewModel : ActiveModel, IDisposable
    {
        public ViewerModel Model { get; private set; }
        public ErrorPaneViewModel ErrorPane { get; private set; }

        public ViewerViewModel(IApplicationContext applicationContext, ViewerModel model)
        {
            if (applicationContext == null)
                throw new ArgumentNullException("applicationContext");
            if (model == null)
                throw new ArgumentNullException("model");
            // setup Error Pane
            ErrorPane = new ErrorPaneViewModel(model, applicationContext);
            Model = model;

            // In a design tool no model subscriptions are made, so these properties do not raise
            // change events there.
            if (DesignModeDetector.NotInDesignTool)
                SubscribeToModelChanges();

            // setup user interface
            CreateToolbar(applicationContext, model);
            Sidebar = new SidebarViewModel(applicationContext, model);
            PrimaryReportPane = new ReportPaneViewModel(applicationContext, Model.PrimaryPane, model);
            SecondaryReportPane = new ReportPaneViewModel(applicationContext, Model.SecondaryPane, model);

            // setup dialogs
            FindDialog = new FindDialogViewModel(model);

            // CanExecute is always true for both commands, so they are never disabled.
            Load = new DelegateCommand<IDocumentLoader>(
                @params => LoadImpl(@params, applicationContext),
                s => true);
            SetReport = new DelegateCommand<ReportModelBase>(
                SetReportImpl, s => true);
            CancelLoad = DelegateCommand.NullCommand;
        }

        protected virtual void CreateToolbar(IApplicationContext applicationContext, ViewerModel model)
        {
            Toolbar = new ToolbarViewModel(applicationContext, model);
        }

        private void SubscribeToModelChanges()
        {
            // Sidebar
            Model.Listen(m => m.IsSidebarVisible, () =>
                RaisePropertyChanged(() => SidebarCollapsed));

            // PrimaryPane/SecondaryPane
            Model.Listen(m => m.IsPrimaryPaneSelected, () =>
                RaisePropertyChanged(() => IsPrimaryPaneSelected));

            // Wait message
            Model.Listen(m => m.ShowWaitMessage, () =>
                RaisePropertyChanged(() => ShowWaitMessage));
        }

        public FindDialogViewModel FindDialog { get; private set; }
        public SidebarViewModel Sidebar { get; private set; }
        public ToolbarViewModel Toolbar { get; protected set; }
        public ReportPaneViewModel PrimaryReportPane { get; private set; }
        public ReportPaneViewModel SecondaryReportPane { get; private set; }

        public bool AnnotationDropDownVisible
        {
            get { return Model.AnnotationDropDownVisible; }
            set { Model.AnnotationDropDownVisible = value; }
        }

        public bool MouseModeButtonsVisible
        {
            get { return Model.MouseModeButtonsVisible; }
            set { Model.MouseModeButtonsVisible = value; }
        }

        public TouchModeButtonVisibility TouchModeButtonVisibility
        {
            get { return Model.TouchModeButtonVisibility; }
            set { Model.TouchModeButtonVisibility = value; }
        }

        internal ViewerModel Model_ForTests {
            get { return Model; }
        }

        internal bool IsDebugBuild
        {
            // Always false.
            get { return false; }
        }

        public IDelegateCommand Load { get; private set; }
        public IDelegateCommand SetReport { get; private set; }
        public IDelegateCommand CancelLoad { get; private set; }

        public bool SidebarCollapsed
        {
            // The model stores visibility, so the collapsed flag is its inverse in both
            // directions.
            get { return !Model.IsSidebarVisible; }
            set { Model.IsSidebarVisible = !value; }
        }

        public bool IsPrimaryPaneSelected
        {
            get { return Model.IsPrimaryPaneSelected; }
            set { Model.IsPrimaryPaneSelected = value; }
        }

        private void LoadImpl(IDocumentLoader input, IApplicationContext context)
        {
            try
            {
                // Errors from a previous load are cleared first, so only this load's errors
                // remain.
                Model.ClearErrors();
                var report = context.CreateReport(input.DocumentFormat);
                LoadReport(input, report);
            }
            catch (Exception ex)
            {
                // Any exception from creating, loading or installing the report is reported
                // through the model rather than thrown out of the command.
                Model.HandleError(ex);
            }
        }

        /// <summary>
        /// Virtual hook; the base version loads synchronously and then installs the report.
        /// </summary>
        protected virtual void LoadReport(IDocumentLoader input, ReportModelBase report)
        {
            report.Load(input);
            SetReportImpl(report);
        }

        public bool ShowWaitMessage
        {
            get { return Model.ShowWaitMessage; }
        }

        private int _sidebarWidth;

        public int SidebarWidth
        {
            get { return _sidebarWidth; }
            set
            {
                // Unlike SetProperty, this raises the event even when the width is unchanged.
                _sidebarWidth = value;
                RaisePropertyChanged(() => SidebarWidth);
            }
        }

        private void SetReportImpl(ReportModelBase report)
        {
            // The document is reset before the old report is disposed, so views drop it first.
            Model.Document = DocumentModel.NullInstance;
            Model.ClearDrillHistory();
            // NullReport is a shared sentinel and is never disposed; any other current report is
            // disposed before the new one is set.
            if (!ReferenceEquals(Model.Report, ReportModelBase.NullReport))
            {
                Model.Report.Dispose();
                Model.Report = ReportModelBase.NullReport;
            }
            Model.Report = report;
            // An AutoRun report whose Run command can execute is run at once. Otherwise, a report
            // with parameters opens the sidebar on the Parameters tab. If neither applies, the
            // report is only set.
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
            // Resets the document, disposes the current report and drops the model reference, so
            // Model is null after disposal.
            Model.Document = DocumentModel.NullInstance;
            if (Model.Report != null)
            {
                Model.Report.Dispose();   
            }
            Model = null;
        }
    }
}
