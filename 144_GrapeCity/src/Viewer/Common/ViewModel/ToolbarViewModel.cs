/*
 * Exposes the viewer model's current pane, document and report as bindable toolbar properties and
 * commands. The constructor checks its arguments, computes IsUIEnabled and builds the commands;
 * outside a design tool it then attaches model listeners. Each listener raises change
 * notifications, and most of them go through RefreshUiState, which re-raises every derived
 * property and then has the listed commands re-query CanExecute. Almost all state is read live
 * from the model, and setters and commands write straight back to it. The exceptions are
 * IsUIEnabled, PageNumberHasFocus and a throttled page count used while a document is still
 * generating.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Reflection;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
    /// <summary>
    /// Provides data contract of toolbar controls.
    /// </summary>
    /// <remarks class="note">
    /// This class and it's commands are intended mostly for viewer development and
    /// strongly dependent on the viewer model. It's not a desirable nor stable approach
    /// for the use in application code.
    /// </remarks>
    public class ToolbarViewModel : GrapeCity.Viewer.Common.Model.ActiveModel 
    {
        /// <summary>
        /// Minimum time between samples of the page count shown while generation is in progress;
        /// see PageCountInternal.
        /// </summary>
        private const int InprogressPageCountRefreshInterval = 500; // ms

        private bool _pageNumberHasFocus;
        /// <summary>
        /// Backing field for IsUIEnabled, which is true only when the document reports a positive
        /// page count.
        /// </summary>
        private bool _isUIEnabled;
        /// <summary>
        /// Time the in-progress page count was last sampled. Starting at MinValue makes the first
        /// check exceed the interval, so the cache is filled on first use.
        /// </summary>
        private DateTime _lastInprogressPageCountRefreshTime = DateTime.MinValue;
        /// <summary>
        /// Page count shown during generation; it keeps the last sampled value between refreshes.
        /// </summary>
        private int _lastInprogressPageCount;

        /// <summary>
        /// Provides model object. Do not use in application code.
        /// </summary>
        protected GrapeCity.Viewer.Common.Model.ViewerModel Model { get; private set; }

        ///<summary>
        /// Creates new instance of <see cref="ToolbarViewModel"/> class using
        /// application context and root model object.
        /// </summary>
        /// <param name="context">Application context</param>
        /// <param name="model">Root model object</param>
        public ToolbarViewModel(IApplicationContext context, ViewerModel model)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (model == null)
                throw new ArgumentNullException("model");

            Model = model;
            // PageCount is nullable, and comparing null with 0 yields false, so a document with no
            // count yet starts with the UI disabled.
            IsUIEnabled = Model.Document.PageCount > 0;
            // The change handlers call RaiseCanExecuteChanged on the command properties, so the
            // commands are assigned before any listener is attached.
            InitCommands(context, Model);
            // Instances created inside a design tool get no listeners and show only their initial
            // state.
            if (DesignModeDetector.NotInDesignTool)
                SubscribeToModelChanges();
        }

        /// <summary>
        /// Event handlers. Virtual for test considerations.
        /// </summary>
        protected virtual void SubscribeToModelChanges()
        {
            // Each handler here only raises notifications or updates this view model; none of them
            // writes back to the model.
            Model.Listen(m => m.ActiveSidebarPane, () =>
                RaisePropertyChanged(() => SidebarSearchPaneActive));

            // SidebarSearchPaneActive also depends on visibility, so both are raised.
            Model.Listen(m => m.IsSidebarVisible, () =>
            {
                RaisePropertyChanged(() => SidebarVisible);
                RaisePropertyChanged(() => SidebarSearchPaneActive);
            });

            Model.Listen(m => m.AnnotationDropDownVisible, () =>
                RaisePropertyChanged(() => AnnotationButtonVisible));
            Model.Listen(m => m.MouseModeButtonsVisible, () =>
                RaisePropertyChanged(() => MouseModeButtonsVisible));

            Model.Listen(m => m.TouchModeButtonVisibility, () =>
                RaisePropertyChanged(() => TouchModeButtonVisibility));
            Model.Listen(m => m.TouchMode, () =>
                RaisePropertyChanged(() => TouchMode));

            // Replacing the whole document refreshes everything, since page counts, the selection
            // and the bookmarks all come from it.
            Model.Listen(m => m.Document, RefreshUiState);
            // IsUIEnabled is recomputed before RefreshUiState so that the CanExecute checks that
            // read it see the new value.
            Model.Listen(m => m.Document, d => d.PageCount, () =>
            {
                IsUIEnabled = Model.Document.PageCount > 0;
                RefreshUiState();
            });
            // TotalPageCount above PageCount marks generation in progress, which adds the "+"
            // suffix and turns on throttling in PageCountInternal.
            Model.Listen(m => m.Document, d => d.TotalPageCount, RefreshUiState);
            // Selection changes affect only CopySelection, which is not in the
            // RefreshCommandsState list.
            Model.Listen(m => m.Document, d => d.CurrentSelection, () => CopySelection.RaiseCanExecuteChanged());

            Model.Listen(m => m.CurrentPane, RefreshUiState);
            Model.Listen(m => m.CurrentPane, p => p.RowsCount, () => RaisePropertyChanged(() => RowsCount));
            Model.Listen(m => m.CurrentPane, p => p.ColumnsCount, () => RaisePropertyChanged(() => ColumnsCount));
            // A history change affects only which commands can run (history back and next), so no
            // properties are raised.
            Model.Listen(m => m.CurrentPane, p => p.History, RefreshCommandsState);
            Model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, RefreshUiState);
            // ZoomMode is not raised by RefreshUiState, so it is raised here explicitly; MouseMode
            // below is handled the same way.
            Model.Listen(m => m.CurrentPane, p => p.ZoomMode, () =>
            {
                RaisePropertyChanged(() => ZoomMode);
                RefreshUiState();
            });
            Model.Listen(m => m.CurrentPane, p => p.ZoomValue, RefreshUiState);
            Model.Listen(m => m.CurrentPane, p => p.ViewType, RefreshUiState);
            Model.Listen(m => m.CurrentPane, p => p.MouseMode, () =>
            {
                RaisePropertyChanged(() => MouseMode);
                RefreshUiState();
            });

            // Report flags feed both the bool properties (GalleyMode, AllowGalleyMode,
            // AllowBackToParent, AllowCancel) and command availability, so each one triggers a
            // full refresh.
            Model.Listen(m => m.Report, r => r.GalleyMode, RefreshUiState);
            Model.Listen(m => m.Report, r => r.AllowGalleyMode, RefreshUiState);
            Model.Listen(m => m.Report, r => r.AllowBackToParent, RefreshUiState);
            Model.Listen(m => m.Report, r => r.LoadState, RefreshUiState);
            Model.Listen(m => m.Report, r => r.DisableRefreshCancel, RefreshUiState);

            Model.Listen(m => m.AnnotationKind, () =>
                RaisePropertyChanged(() => CurrentAnnotationKind));

            Model.Listen(m => m.Report.HasParameters, () =>
                RaisePropertyChanged(() => ShowSidebarEnabled));

            // Bookmark edits can change whether a table of contents exists. ToggleTOC's CanExecute
            // reads TocEnabled but is only re-queried at the next RefreshCommandsState.
            Model.ListenCollection(m => m.Document, d => d.Bookmarks, (NotifyCollectionChangedEventArgs args) =>
                RaisePropertyChanged(() => TocEnabled));

        }

        /// <summary>
        /// Computes the next zoom step for ZoomIn (multiplier 1) and ZoomOut (-1), clamped to
        /// 0.1–8. Steps are 10 percent below 100% and 50 percent from 100% up, except that zooming
        /// out from exactly 100% uses the small step. For example, 1.0 in gives 1.5, 1.0 out gives
        /// about 0.9, 1.5 out gives 1.0, and 0.75 in gives about 0.85.
        /// </summary>
        private static double GetNewZoomValue(ViewerModel model, double zoomValue, int multiplier)
        {
            // A value already outside the range is only pulled back to the nearest bound, with no
            // step applied.
            if (zoomValue < 0.1)
            {
                zoomValue = 0.1;
            }
            else if (zoomValue > 8d)
            {
                zoomValue = 8d;
            }
            else
            {
                // Works in whole percent, reading the pane's zoom from the model; both callers
                // pass that same value as zoomValue. Adding 0.005 before rounding keeps a zoom
                // stored as 0.84999 at 85 rather than truncating it to 84.
                int percFloat = (int)(Math.Round(model.CurrentPane.ZoomValue + 0.005f, 3) * 100);

                // Below 1 the small step is always used; at exactly 1 it is used only when zooming
                // out.
                if ((zoomValue < 1 && multiplier > 0) || (zoomValue <= 1 && multiplier < 0))
                {
                    percFloat = percFloat + (10 * multiplier);
                    zoomValue = percFloat / 100f;
                }
                else
                {
                    percFloat = percFloat + (50 * multiplier);
                    zoomValue = percFloat / 100f;
                }

                // A step can overshoot: 7.8 zoomed in gives 830 percent, or 8.3, which is clamped
                // to 8.
                if (zoomValue > 8d)
                {
                    zoomValue = 8d;
                }
                // For example, 0.15 zoomed out gives 0.05, which is raised to 0.1.
                if (zoomValue < 0.1)
                {
                    zoomValue = 0.1;
                }
            }

            return zoomValue;
        }

        /// <summary>
        /// Provides zoom out command.
        /// </summary>
        public IDelegateCommand ZoomOut { get; private set; }
        /// <summary>
        /// Provides zoom in command.
        /// </summary>
        public IDelegateCommand ZoomIn { get; private set; }
        /// <summary>
        /// Provides zoom reset command.
        /// </summary>
        public IDelegateCommand ZoomReset { get; private set; }
        /// <summary>
        /// Provides view types command.
        /// </summary>
        public IDelegateCommand SetViewType { get; private set; }
        /// <summary>
        /// Provides galley mode command.
        /// </summary>
        public IDelegateCommand SetGalleyMode { get; private set; }
        /// <summary>
        /// Provides set zoom mode command.
        /// </summary>
        public IDelegateCommand SetZoomMode { get; private set; }
        /// <summary>
        /// Provides go to previous page command.
        /// </summary>
        public IDelegateCommand GoPreviousPage { get; private set; }
        /// <summary>
        /// Provides go to next page command.
        /// </summary>
        public IDelegateCommand GoNextPage { get; private set; }
        /// <summary>
        /// Provides go to first page command.
        /// </summary>
        public IDelegateCommand GoFirstPage { get; private set; }
        /// <summary>
        /// Provides go to last page command.
        /// </summary>
        public IDelegateCommand GoLastPage { get; private set; }
        /// <summary>
        /// Provides print command.
        /// </summary>
        public IDelegateCommand Print { get; private set; }
        /// <summary>
        /// Provides go to history back command.
        /// </summary>
        public IDelegateCommand GoHistoryBack { get; private set; }
        /// <summary>
        /// Provides go to history next command.
        /// </summary>
        public IDelegateCommand GoHistoryNext { get; private set; }
        /// <summary>
        /// Provides display find dialog command.
        /// </summary>
        public IDelegateCommand DisplayFindDialog { get; private set; }
        /// <summary>
        /// Provides toggle table of contents panel command.
        /// </summary>
        public IDelegateCommand ToggleTOC { get; private set; }
        /// <summary>
        /// Provides open external doc command.
        /// </summary>
        /// <remarks class="note">
        /// This command is a placeholder and currently has no real implementation..
        /// </remarks>
        public IDelegateCommand OpenReport { get; private set; }
        /// <summary>
        /// Provides toggle find panel command.
        /// </summary>
        public IDelegateCommand ToggleFindPanel { get; private set; }
        /// <summary>
        /// Provides refresh report command.
        /// </summary>
        public IDelegateCommand RefreshReport { get; private set; }
        /// <summary>
        /// Provides focus on page number command.
        /// </summary>
        public IDelegateCommand FocusOnPageNumber { get; private set; }
        /// <summary>
        /// Provides mouse mode command.
        /// </summary>
        public IDelegateCommand SetMouseMode { get; private set; }
        /// <summary>
        /// Provides copy selection command.
        /// </summary>
        public IDelegateCommand CopySelection { get; private set; }
        /// <summary>
        /// Provides back to parent report command.
        /// </summary>
        public IDelegateCommand BackToParentReport { get; private set; }
        /// <summary>
        /// Provides cancel report loading/running command.
        /// </summary>
        public IDelegateCommand CancelLoading { get; private set; }
        /// <summary>
        /// Provides touch mode command.
        /// </summary>
        public IDelegateCommand SetTouchMode { get; private set; }


        /// <summary>
        /// Provides page number for navigation purposes.
        /// </summary>
        public string CurrentPageAndCount
        {
            get
            {
                // Guards against reads before the constructor has assigned Model.
                if (Model == null)
                    return String.Empty;

                string format = "{0}/{1}{2}";
                // Shows the one-based page over the page count, with "+" while generation
                // continues; a null current index shows 0. Index 2 with 10 of 25 pages gives
                // "3/10+".
                return string.Format(format,  Model.CurrentPane.CurrentPageIndex + 1 ?? 0,
                    PageCountInternal,
                    Model.Document.TotalPageCount > Model.Document.PageCount ? "+" : "");
            }
            set
            {
                // Writing back the exact displayed text does nothing, so echoing the getter from
                // the UI does not move the page.
                if (CurrentPageAndCount == value)
                    return;

                // Only the text before the first '/' is used, so both "7" and "7/10+" go to index
                // 6.
                value = value.Split('/')[0];

                int n;
                if (int.TryParse(value, out n))
                { // ignore all changes from this UI control if value is not valid
                    try
                    {
                        // Numbers outside 1..PageCount are ignored, and any exception from setting
                        // the index is swallowed.
                        if (ValidatePageNumber(n))
                        {
                            int page = n - 1;
                            Model.CurrentPane.CurrentPageIndex = page;
                        }
                    }
                    catch
                    { // never mind
                    }
                }

                // Raised even for invalid or unchanged input, so the bound control is reset to the
                // model's actual page text.
                RaisePropertyChanged(() => CurrentPageAndCount);
            }
        }

        /// <summary>
        /// Page count used for display and by GoNextPage and GoLastPage. While generation runs, it
        /// is resampled at most every 500 ms. Between samples it returns the cached value, which
        /// can be lower than the document's current PageCount.
        /// </summary>
        private int PageCountInternal
        {
            get
            {
                var pageCount = Model.Document.PageCount;
                if (pageCount == null)
                    return 0;

                var pagesCountValue = pageCount.Value;
                // Zero or negative counts are returned as they are, without touching the cache.
                if (pagesCountValue <= 0)
                    return pagesCountValue;

                bool generateInProgress = Model.Document.TotalPageCount > pagesCountValue;
                // Once generation is complete, the live count is returned and the cache is
                // bypassed.
                if (!generateInProgress)
                    return pagesCountValue;

                var now = DateTime.Now;
                var refreshInterval = (now - _lastInprogressPageCountRefreshTime).TotalMilliseconds;
                var shouldRefreshPageCount = refreshInterval > InprogressPageCountRefreshInterval;
                if (shouldRefreshPageCount)
                {
                    _lastInprogressPageCountRefreshTime = now;
                    _lastInprogressPageCount = pagesCountValue;
                }

                return _lastInprogressPageCount;
            }
        }

        /// <summary>
        /// When PageCount is null, the second comparison is false, so every number is rejected.
        /// </summary>
        private bool ValidatePageNumber(int pageNumber)
        {
            return (pageNumber > 0) 
                && (pageNumber <= Model.Document.PageCount);
        }

        /// <summary>
        /// Gets/sets whether controls which depend on model state should be configured as enabled.
        /// </summary>
        public bool IsUIEnabled
        {
            get { return _isUIEnabled; }
            // Only the constructor and the PageCount listener change this.
            private set { SetProperty(() => IsUIEnabled, ref _isUIEnabled, value); }
        }

        /// <summary>
        /// Provides zoom factor for user interface.
        /// </summary>
        public string ZoomValue
        {
            // Rounds to two decimals before percent formatting, so 1.234 shows as 123 percent; the
            // exact text follows the current culture.
            get { return Math.Round(Model.CurrentPane.ZoomValue, 2).ToString("p0"); }
            set
            {
                if (value == null)
                    return;

                // Accepts input with or without a trailing "%": "150%" and "150" both give 1.5.
                var text = value.EndsWith("%") ? value.Substring(0, value.Length - 1) : value;
                try
                {
                    // The mode switches to Free before parsing, so it stays Free even when the
                    // text fails to parse.
                    Model.CurrentPane.ZoomMode = ZoomMode.Free;
                    Model.CurrentPane.ZoomValue = double.Parse(text) / 100;
                }
                catch
                { // in case of problems reload value back from model
                    RaisePropertyChanged(() => ZoomValue);
                }
            }
        }

        /// <summary>
        /// Minimum allowed zoom value.
        /// </summary>
        public double MinZoomValue { get { return 0.1; } }
        /// <summary>
        /// Maximum allowed zoom value.
        /// </summary>
        public double MaxZoomValue { get { return 8d; } }

        /// <summary>
        /// Current zoom value.
        /// </summary>
        public double ZoomDoubleValue
        {
            get { return Model.CurrentPane.ZoomValue; }
            set
            {
                // Out-of-range values are dropped silently, leaving the model unchanged and
                // raising no notification.
                if (value < MinZoomValue)
                    return;

                if (value > MaxZoomValue)
                    return;

                Model.CurrentPane.ZoomMode = ZoomMode.Free;
                Model.CurrentPane.ZoomValue = value;
                RaisePropertyChanged(() => ZoomDoubleValue);
            }
        }

        /// <summary>
        /// Gets/sets whether UI should be configured as in ZoomMode.FitWidth.
        /// </summary>
        public bool IsFitWidth
        {
            get { return Model.CurrentPane.ZoomMode == ZoomMode.FitWidth; }
            // Clearing the flag selects Free rather than restoring a previous mode. Going through
            // SetZoomMode applies its view-type switch as well.
            set { this.SetZoomMode.Execute(value ? ZoomMode.FitWidth : ZoomMode.Free); }
        }

        /// <summary>
        /// Gets/sets whether UI should be configured as in ZoomMode.FitPage.
        /// </summary>
        public bool IsFitPage
        {
            get { return Model.CurrentPane.ZoomMode == ZoomMode.FitPage; }
            set { this.SetZoomMode.Execute(value ? ZoomMode.FitPage : ZoomMode.Free); }
        }

        /// <summary>
        /// Gets/sets whether UI should be configured as in ViewType.SinglePage.
        /// </summary>
        public bool IsSinglePage
        {
            get { return Model.CurrentPane.ViewType == ViewType.SinglePage; }
            set
            {
                // Setting false is ignored, so the view-type flags act like radio buttons: only
                // the one being checked writes.
                if (!value)
                    return;

                Model.CurrentPane.ViewType = ViewType.SinglePage;
                // Choosing a view type through this flag resets the zoom mode to Free.
                Model.CurrentPane.ZoomMode = ZoomMode.Free;
            }
        }

        /// <summary>
        /// Has each listed command re-query CanExecute. CopySelection, OpenReport, ToggleFindPanel
        /// and FocusOnPageNumber are not listed; CopySelection is refreshed by the selection
        /// listener instead.
        /// </summary>
        private void RefreshCommandsState()
        {
            var commands = new[]
            {
                ZoomIn,
                ZoomOut,
                ZoomReset,
                SetViewType,
                SetZoomMode,
                SetMouseMode,
                SetTouchMode,
                GoNextPage,
                GoPreviousPage,
                Print,
                DisplayFindDialog,
                GoFirstPage,
                GoLastPage,
                GoHistoryBack,
                GoHistoryNext,
                RefreshReport,
                SetGalleyMode,
                BackToParentReport,
                CancelLoading,
                ToggleTOC,
            };

            // All is used only to visit each element: the lambda always returns true, so
            // enumeration never stops early.
            commands.All(command =>
            {
                command.RaiseCanExecuteChanged();
                return true;
            });
        }

        /// <summary>
        /// Provides available annotation kinds for other sources of information, i.e. view.
        /// </summary>
        public GrapeCity.Viewer.Common.Model.Annotations.AnnotationKind[] AvailableAnnotationKinds
        {
            get
            {
                // Built on the first read; the same array instance is returned after that.
                if (_availableAnnotationKinds == null)
                {
                    _availableAnnotationKinds = new[]
                    {
                        AnnotationKind.Text,
                        AnnotationKind.Circle,
                        AnnotationKind.Square,
                        AnnotationKind.Arrow,
                        AnnotationKind.Balloon,
                        AnnotationKind.Line,
                        AnnotationKind.Image,
                    };
                }
                return _availableAnnotationKinds;
            }
        }

        private GrapeCity.Viewer.Common.Model.Annotations.AnnotationKind[] _availableAnnotationKinds;

        /// <summary>
        /// Fit modes set here force SinglePage from any view type. SetZoomMode, by contrast, only
        /// leaves MultiPage, for any mode.
        /// </summary>
        public GrapeCity.Viewer.Common.Model.ZoomMode ZoomMode
        {
            get { return Model.CurrentPane.ZoomMode; }
            set
            {
                if (value == ZoomMode.FitWidth || value == ZoomMode.FitPage)
                {
                    // Set Single Page. Multi Page and Zoom (FitWidth, FitPage) don't work together.
                    Model.CurrentPane.ViewType = ViewType.SinglePage;
                }
                Model.CurrentPane.ZoomMode = value;
            }
        }

        /// <summary>
        /// Builds the commands over the given model. Services are resolved once here. The
        /// CanExecute predicates read live model state, so the UI sees changes only when
        /// RaiseCanExecuteChanged is called.
        /// </summary>
        private void InitCommands(IApplicationContext context, ViewerModel model)
        {
            RefreshReport = new DelegateCommand(
                () =>
                {
                    // Errors are cleared before the report runs again.
                    model.ClearErrors();
                    model.Report.Run.Execute(null);
                },
                () => !model.Report.DisableRefreshCancel && model.Report.Run.CanExecute(null));

            CancelLoading = new DelegateCommand(
                () => model.Report.Cancel.Execute(null),
                () => !model.Report.DisableRefreshCancel && model.Report.Cancel.CanExecute(null));

            ZoomIn = new DelegateCommand(
                () =>
                {
                    // The mode becomes Free before the new value is set, so a zoom step always
                    // leaves any fit mode.
                    model.CurrentPane.ZoomMode = ZoomMode.Free;
                    model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, 1);
                },
                () => IsUIEnabled && model.CurrentPane.ZoomValue < 8d);

            ZoomOut = new DelegateCommand(
                () =>
                {
                    model.CurrentPane.ZoomMode = ZoomMode.Free;
                    model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, -1);
                },
                () => IsUIEnabled && model.CurrentPane.ZoomValue - 0.1 > 0.001d);

            ZoomReset = new DelegateCommand(
                () =>
                {
                    model.CurrentPane.ZoomMode = ZoomMode.Free;
                    model.CurrentPane.ZoomValue = 1d;
                },
                () => IsUIEnabled && model.CurrentPane.ZoomValue != 1d);

            SetViewType = new DelegateCommand<ViewTypeParameters>(
                viewTypeParameters =>
                {
                    model.CurrentPane.ViewType = viewTypeParameters.ViewType;

                    // Rows and columns are applied only for MultiPage; other view types keep the
                    // pane's grid and zoom mode.
                    if (viewTypeParameters.ViewType == ViewType.MultiPage)
                    {
                        model.CurrentPane.RowsCount = viewTypeParameters.RowsCount;
                        model.CurrentPane.ColumnsCount = viewTypeParameters.ColumnsCount; // stupid listener design, viewsCount will work only if ColumnsCount will set later
                        model.CurrentPane.ZoomMode = ZoomMode.FitGrid;
                    }
                    
                    
                },
                viewTypeParameters => IsUIEnabled && Enum.IsDefined(typeof(GrapeCity.Viewer.Common.Model.ViewType), viewTypeParameters.ViewType));

            SetGalleyMode = new DelegateCommand(
                () => model.Report.GalleyMode = !model.Report.GalleyMode,
                () => IsUIEnabled && model.Report.AllowGalleyMode);

            SetZoomMode = new DelegateCommand<ZoomMode>(
                mode =>
                {
                    // Any mode chosen here, including Free, moves a multi-page view back to single
                    // page; a continuous view is left as it is.
                    if (model.CurrentPane.ViewType == GrapeCity.Viewer.Common.Model.ViewType.MultiPage)
                        model.CurrentPane.ViewType = GrapeCity.Viewer.Common.Model.ViewType.SinglePage;
                    model.CurrentPane.ZoomMode = mode;
                },
                mode => IsUIEnabled && Enum.IsDefined(typeof(GrapeCity.Viewer.Common.Model.ZoomMode), mode));

            GoFirstPage = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex = 0,
                () => model.CurrentPane.CurrentPageIndex > 0);

            GoPreviousPage = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex--,
                () => model.CurrentPane.CurrentPageIndex > 0);

            GoNextPage = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex++,
                () => model.CurrentPane.CurrentPageIndex < (PageCountInternal - 1));

            GoLastPage = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex = (PageCountInternal - 1),
                () => model.CurrentPane.CurrentPageIndex < (PageCountInternal - 1));

            GoHistoryBack = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Previous,
                () => model.CurrentPane.History.HasPrevious);

            GoHistoryNext = new DelegateCommand(
                () => model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Next,
                () => model.CurrentPane.History.HasNext);

            // May be null; in that case Print does nothing and can never execute.
            var printService = context.ServiceContainer.GetService<IPrintService>();
            Print = new DelegateCommand(
                () =>
                {
                    try
                    {
                        if (printService != null)
                            printService.Print(model.Document, model.Report, context, model.PrintingSettings);
                    }
                    catch (System.SystemException ex)
                    {
                        // A SystemException from printing goes to the model's error handling
                        // instead of escaping the command.
                        model.HandleError(ex);
                    }
                },
                () =>
                          printService != null && printService.CanPrint
                          && model.Document.PageCount != null
                          && model.Document.PageCount.Value > 0
                          && !model.Report.GalleyMode);

            DisplayFindDialog = new DelegateCommand(
                () => model.IsFindDialogVisible = true,
                () => IsUIEnabled);

            ToggleTOC = new DelegateCommand(
                () =>
                {
                    // Hides the sidebar only when it is already showing the TOC; from a hidden
                    // sidebar or another pane, it opens the TOC.
                    if (model.IsSidebarVisible && model.ActiveSidebarPane == SidebarTabs.Toc)
                        model.IsSidebarVisible = false;
                    else
                    {
                        model.IsSidebarVisible = true;
                        model.ActiveSidebarPane = SidebarTabs.Toc;
                    }
                },
                () => TocEnabled);

            OpenReport = new DelegateCommand(() => { });

            ToggleFindPanel = new DelegateCommand(
                () =>
                {
                    // Flips visibility and always selects Search, so a sidebar open on the TOC
                    // closes rather than switching panes.
                    model.IsSidebarVisible = !model.IsSidebarVisible;
                    model.ActiveSidebarPane = SidebarTabs.Search;
                });

            FocusOnPageNumber = new DelegateCommand(
                () => PageNumberHasFocus = true,
                () => true);

            SetMouseMode = new DelegateCommand<MouseMode>(
                mode => model.CurrentPane.MouseMode = mode,
                _ => IsUIEnabled);

            ICopySelectionService cps = context.ServiceContainer.GetService<ICopySelectionService>();
            CopySelection = new DelegateCommand(
                () => cps.CopySelection(model.Document.CurrentSelection),
                () => !model.Document.CurrentSelection.IsEmpty && cps != null);

            // Reuses the model's own command instance, so its CanExecute comes from the model; it
            // is still re-queried through RefreshCommandsState.
            BackToParentReport = model.BackToParent;

            SetTouchMode = new DelegateCommand<TouchMode>(
                touchMode => model.TouchMode = touchMode);
        }

        public bool ShowSidebarEnabled { get { return Model.Report.HasParameters; } }
        public bool SidebarVisible { get { return Model.IsSidebarVisible; } set { Model.IsSidebarVisible = value; } }
        public bool SidebarSearchPaneActive
        {
            get { return SidebarVisible && Model.ActiveSidebarPane == SidebarTabs.Search; }
            set
            {
                // Setting false is ignored, so unchecking does not hide the sidebar.
                if (!value)
                    return;
                SidebarVisible = true;
                Model.ActiveSidebarPane = SidebarTabs.Search;
            }
        }
        public bool TocEnabled
        {
            get
            {
                var t = Model.Document.Bookmarks;
                // The TOC is available only when bookmarks exist and their root is not a leaf.
                return t != null && !t.IsLeaf;
            }
        }

        /// <summary>
        /// Gets/sets the flag which indicates whether UI control responsible 
        /// for getting/setting current page index (number) has focus or not.
        /// </summary>
        /// <remarks>
        /// This flag is required in addition to command approach because RequestBringInto 
        /// (which was added in ARv6) brings focus to ANY control when this control receives focus. 
        /// This is sometimes not the behavior users want, e.g. when they just want to look 
        /// all pages sequentially from left to right. In this case, the page number will be significan-
        /// tly shifted as the user will move. Clicking page number TextBox when image is already 
        /// in visible area will help to avoid these undesired jumps.
        /// </remarks>
        public bool PageNumberHasFocus
        {
            get { return _pageNumberHasFocus; }
            set { SetProperty(() => PageNumberHasFocus, ref _pageNumberHasFocus, value); }
        }
        public bool AnnotationButtonsAvailable
        {
            // Only the Text kind is checked when deciding availability.
            get { return Model.Annotations.CanCreate(AnnotationKind.Text); }
        }
        public AnnotationKind CurrentAnnotationKind
        {
            get { return Model.AnnotationKind; }
            set
            {
                // A non-None kind first switches the mouse mode to Pan. If that is not allowed,
                // for example when IsUIEnabled is false, the whole assignment is dropped. None is
                // always stored without touching the mouse mode.
                if (value != AnnotationKind.None)
                {
                    if (!SetMouseMode.CanExecute(MouseMode.Pan))
                        return;
                    SetMouseMode.Execute(MouseMode.Pan);
                }
                Model.AnnotationKind = value;
            }
        }
        public bool AnnotationButtonVisible { get { return Model.AnnotationDropDownVisible; } }
        public bool MouseModeButtonsVisible { get { return Model.MouseModeButtonsVisible; } }
        public TouchModeButtonVisibility TouchModeButtonVisibility { get { return Model.TouchModeButtonVisibility; } }
        public TouchMode TouchMode { get { return Model.TouchMode; } }

        #region bool MouseMode properies (UI notifications helpers)

        /// <summary>
        /// Gets whether Pan mouose mode is currently set.
        /// </summary>
        public bool IsPanMode
        {
            // Read from the current pane; RefreshUiState raises these three flags after every
            // mouse-mode change.
            get { return MouseMode == MouseMode.Pan; }
            set
            {
                // Setting false is ignored, as with the view-type flags.
                if (value)
                    SetMouseMode.Execute(MouseMode.Pan);
            }
        }
        /// <summary>
        /// Gets whether Copy selection mouose mode is currently set.
        /// </summary>
        public bool IsCopySelectMode
        {
            get { return MouseMode == MouseMode.CopySelect; }
            set
            {
                if (value)
                    SetMouseMode.Execute(MouseMode.CopySelect);
            }
        }
        /// <summary>
        /// Gets whether Snapshot mouose mode is currently set.
        /// </summary>
        public bool IsSnapshotMode
        {
            get { return MouseMode == MouseMode.Snapshot; }
            set
            {
                if (value)
                    SetMouseMode.Execute(MouseMode.Snapshot);
            }
        }

        #endregion

        /// <summary>
        /// Because these properties read the model directly, raising their change notifications is
        /// enough to show new values. RowsCount, ColumnsCount, ZoomMode and MouseMode are not
        /// raised here; dedicated listeners raise them instead.
        /// </summary>
        protected virtual void RefreshUiState()
        {
            RaisePropertyChanged(() => ZoomValue);
            RaisePropertyChanged(() => ZoomDoubleValue);
            RaisePropertyChanged(() => IsFitPage);
            RaisePropertyChanged(() => IsFitWidth);
            RaisePropertyChanged(() => CurrentPageAndCount);
            RaisePropertyChanged(() => IsSinglePage);
            RaisePropertyChanged(() => IsMultiPage);
            RaisePropertyChanged(() => IsContinuous);
            RaisePropertyChanged(() => SidebarVisible);
            RaisePropertyChanged(() => ShowSidebarEnabled);
            RaisePropertyChanged(() => GalleyMode);
            RaisePropertyChanged(() => AllowGalleyMode);
            RaisePropertyChanged(() => AllowBackToParent);
            RaisePropertyChanged(() => AllowCancel);
            RaisePropertyChanged(() => CurrentAnnotationKind);
            RaisePropertyChanged(() => AnnotationButtonsAvailable);
            RaisePropertyChanged(() => IsUIEnabled);
            RaisePropertyChanged(() => TocEnabled);
            RaisePropertyChanged(() => TouchMode);

            RaisePropertyChanged(() => IsPanMode);
            RaisePropertyChanged(() => IsCopySelectMode);
            RaisePropertyChanged(() => IsSnapshotMode);

            // Commands are refreshed last, after every property notification has been raised.
            RefreshCommandsState();
        }


        public bool IsMultiPage
        {
            get { return Model.CurrentPane.ViewType == GrapeCity.Viewer.Common.Model.ViewType.MultiPage; }
            set
            {
                if (!value)
                    return;

                // Unlike SetViewType, this leaves rows and columns unchanged and sets Free zoom
                // rather than FitGrid.
                Model.CurrentPane.ViewType = GrapeCity.Viewer.Common.Model.ViewType.MultiPage;
                Model.CurrentPane.ZoomMode = ZoomMode.Free;
            }
        }

        public bool IsContinuous
        {
            get { return Model.CurrentPane.ViewType == ViewType.Continuous; }
            set
            {
                if (!value)
                    return;

                Model.CurrentPane.ViewType = ViewType.Continuous;
                Model.CurrentPane.ZoomMode = ZoomMode.Free;
            }
        }

        public bool GalleyMode { get { return Model.Report.GalleyMode; } }
        public bool AllowGalleyMode { get { return Model.Report.AllowGalleyMode; } }
        public bool AllowBackToParent { get { return Model.Report.AllowBackToParent; } }
        /// <summary>
        /// Follows the report's cancel command only; the DisableRefreshCancel flag checked by
        /// CancelLoading is not applied here.
        /// </summary>
        public bool AllowCancel { get { return Model.Report.Cancel.CanExecute(null); } }

        public GrapeCity.Viewer.Common.Model.MouseMode MouseMode { get { return Model.CurrentPane.MouseMode; } }

        public int ColumnsCount
        {
            get { return Model.CurrentPane.ColumnsCount; }
            set
            {
                // Notification for this value comes back through the pane's ColumnsCount listener,
                // not from this setter.
                Model.CurrentPane.ColumnsCount = value;
            }
        }

        public int RowsCount
        {
            get { return Model.CurrentPane.RowsCount; }
            set
            {
                Model.CurrentPane.RowsCount = value;
            }
        }


    }
}
