/*
 * Exposes a document viewer's model to a toolbar as bindable properties and commands, and keeps
 * them in sync with that model. The constructor builds every command in InitCommands, then,
 * outside a design tool, subscribes to model and pane changes in SubscribeToModelChanges. Most
 * model changes end in RefreshUiState, which raises change notifications for the toolbar
 * properties and then re-queries CanExecute on the commands through RefreshCommandsState. Property
 * setters mostly write straight into the model's current pane, and the resulting model change
 * flows back through these subscriptions. Zoom is kept within 0.1 to 8.0, and the page counter is
 * throttled while a document is still loading.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ToolbarViewModel : ActiveModel
	{
		/// <summary>
		/// Bound focus flag for the page number box; FocusOnPageNumber sets it to true.
		/// </summary>
		private bool _pageNumberHasFocus;
		/// <summary>
		/// Backing field for IsUIEnabled; it is true only while the document reports a positive
		/// page count.
		/// </summary>
		private bool _isUIEnabled;
		/// <summary>
		/// Minimum time in milliseconds between updates of the page count shown while pages are
		/// still arriving.
		/// </summary>
		internal const int InprogressPageCountRefreshInterval = 500;
		/// <summary>
		/// Page count last shown while loading; PageCountInternal returns it between refreshes.
		/// </summary>
		private int _lastInprogressPageCount = 0;
		/// <summary>
		/// Starts at MinValue so that the first read during loading always takes a fresh count.
		/// </summary>
		private DateTime _lastInprogressPageCountRefreshTime = DateTime.MinValue;
		/// <summary>
		/// Filled lazily on the first read of AvailableAnnotationKinds.
		/// </summary>
		private AnnotationKind[] _availableAnnotationKinds = null;

		protected ViewerModel Model { get; private set; }

		public ToolbarViewModel(IApplicationContext context, ViewerModel model)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (model == null) throw new ArgumentNullException("model");
			Model = model;
			// PageCount can be null; a lifted comparison with null is false, so the toolbar starts
			// disabled until pages exist.
			IsUIEnabled = Model.Document.PageCount > 0;

			InitCommands(context, Model);

			// Model subscriptions are made only at run time, so a designer instance gets no change
			// notifications.
			if (DesignModeDetector.NotInDesignTool)
			{
				SubscribeToModelChanges();
			}
		}


		protected virtual void SubscribeToModelChanges()
		{
			Model.Listen(m => m.ActiveSidebarPane, () => RaisePropertyChanged(() => SidebarSearchPaneActive));
			Model.Listen(m => m.IsSidebarVisible, () =>
			{
				RaisePropertyChanged(() => SidebarVisible);
				RaisePropertyChanged(() => SidebarSearchPaneActive);
			});
			Model.Listen(m => m.AnnotationDropDownVisible, () => RaisePropertyChanged(() => AnnotationButtonVisible));
			Model.Listen(m => m.MouseModeButtonsVisible, () => RaisePropertyChanged(() => MouseModeButtonsVisible));
			Model.Listen(m => m.TouchModeButtonVisibility, () => RaisePropertyChanged(() => TouchModeButtonVisibility));
			Model.Listen(m => m.TouchMode, () => RaisePropertyChanged(() => TouchMode));
			// Replacing the whole document refreshes everything; the listeners below also watch
			// members of the current document, pane and report.
			Model.Listen(m => m.Document, RefreshUiState);
			Model.Listen(m => m.Document, d => d.PageCount, () =>
			{
				// IsUIEnabled is updated before RefreshUiState so that the commands' CanExecute
				// checks read the new value.
				IsUIEnabled = Model.Document.PageCount > 0;
				RefreshUiState();
			});
			Model.Listen(m => m.Document, d => d.TotalPageCount, RefreshUiState);
			Model.Listen(m => m.Document, d => d.CurrentSelection, () => CopySelection.RaiseCanExecuteChanged());
			Model.Listen(m => m.CurrentPane, RefreshUiState);
			Model.Listen(m => m.CurrentPane, p => p.RowsCount, () => RaisePropertyChanged(() => RowsCount));
			Model.Listen(m => m.CurrentPane, p => p.ColumnsCount, () => RaisePropertyChanged(() => ColumnsCount));
			// A history change affects only the Back and Next commands, so no property
			// notifications are raised.
			Model.Listen(m => m.CurrentPane, p => p.History, RefreshCommandsState);
			Model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, RefreshUiState);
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
			Model.Listen(m => m.Report, r => r.GalleyMode, RefreshUiState);
			Model.Listen(m => m.Report, r => r.AllowGalleyMode, RefreshUiState);
			Model.Listen(m => m.Report, r => r.AllowBackToParent, RefreshUiState);
			Model.Listen(m => m.Report, r => r.LoadState, RefreshUiState);
			Model.Listen(m => m.Report, r => r.DisableRefreshCancel, RefreshUiState);
			Model.Listen(m => m.AnnotationKind,
				() => RaisePropertyChanged(() => CurrentAnnotationKind));
			Model.Listen(m => m.Report.HasParameters, () => RaisePropertyChanged(() => ShowSidebarEnabled));
			// Bookmark collection changes re-evaluate only TocEnabled.
			Model.ListenCollection(m => m.Document, d => d.Bookmarks, (NotifyCollectionChangedEventArgs args) =>
			{
				RaisePropertyChanged(() => TocEnabled);
			});
		}
		
		/// <summary>
		/// Computes the next zoom factor for ZoomIn (multiplier 1) or ZoomOut (multiplier -1).
		/// Out-of-range input is clamped to 0.1 or 8. Otherwise the current pane zoom is rounded to
		/// whole percent and stepped by 10 below 100% or 50 from 100% upward. Worked example: 1.0
		/// zoomed in becomes 150 and returns 1.5; 1.0 zoomed out takes the 10-step branch and
		/// returns 0.9; 1.4224 zoomed in becomes 142 + 50, giving 1.92.
		/// </summary>
		private static double GetNewZoomValue(ViewerModel model, double zoomValue, int multiplier)
		{
			if (zoomValue < 0.1)
				zoomValue = 0.1;
			else if (zoomValue > 8)
				zoomValue = 8;
			else
			{
				// Round current zoom value with 3 digits after point.
				// This is needed because of precision issues with zoom value
				// in some rare cases, when it's value may be like 1.4223852061735089. 
				// Then toolbar have shown 142% and after zoom in value was like 1.7304988999421913

				var newZoom = (int) (Math.Round(model.CurrentPane.ZoomValue + 0.005f, 3)*100);
				// At exactly 100%, zooming out uses the fine 10% step and zooming in uses the
				// coarse 50% step.
				if ((zoomValue < 1 && multiplier > 0) || (zoomValue <= 1 && multiplier < 0))
				{
					newZoom += 10*multiplier;
					zoomValue = newZoom/100f;
				}
				else
				{
					newZoom += 50*multiplier;
					zoomValue = newZoom/100f;
				}
				// The step can overshoot the range, for example 7.8 + 0.5, so the result is
				// clamped again.
				if (zoomValue > 8)
					zoomValue = 8;
				if (zoomValue < 0.1)
					zoomValue = 0.1;
			}
			return zoomValue;
		}


		public IDelegateCommand ZoomOut { get; private set; }
		public IDelegateCommand ZoomIn { get; private set; }
		public IDelegateCommand ZoomReset { get; private set; }
		public IDelegateCommand SetViewType { get; private set; }
		public IDelegateCommand SetGalleyMode { get; private set; }
		public IDelegateCommand SetZoomMode { get; private set; }
		public IDelegateCommand GoPreviousPage { get; private set; }
		public IDelegateCommand GoNextPage { get; private set; }
		public IDelegateCommand GoFirstPage { get; private set; }
		public IDelegateCommand GoLastPage { get; private set; }
		public IDelegateCommand Print { get; private set; }
		public IDelegateCommand GoHistoryBack { get; private set; }
		public IDelegateCommand GoHistoryNext { get; private set; }
		public IDelegateCommand DisplayFindDialog { get; private set; }
		public IDelegateCommand ToggleTOC { get; private set; }
		public IDelegateCommand OpenReport { get; private set; }
		public IDelegateCommand ToggleFindPanel { get; private set; }
		public IDelegateCommand RefreshReport { get; private set; }
		public IDelegateCommand FocusOnPageNumber { get; private set; }
		public IDelegateCommand SetMouseMode { get; private set; }
		public IDelegateCommand CopySelection { get; private set; }
		public IDelegateCommand BackToParentReport { get; private set; }
		public IDelegateCommand CancelLoading { get; private set; }
		public IDelegateCommand SetTouchMode { get; private set; }

		/// <summary>
		/// Text of the page box, such as "3/10", or "3/10+" while TotalPageCount still exceeds the
		/// loaded PageCount. With no current page the index part shows 0.
		/// </summary>
		public string CurrentPageAndCount
		{
			get { 
				if (Model == null)
					return string.Empty;
				return string.Format("{0}/{1}{2}",
					Model.CurrentPane.CurrentPageIndex.HasValue ? Model.CurrentPane.CurrentPageIndex + 1 : 0, PageCountInternal,
					Model.Document.TotalPageCount > Model.Document.PageCount ? "+" : "");
			}
			set
			{
				// Echoed text from the binding is ignored, so writing back the displayed value
				// does not navigate.
				if (CurrentPageAndCount == value)
					return;
				// Only the part before '/' is read, so the user can edit just the number and leave
				// "/10" in place.
				value = value.Split('/')[0];
				int pageNumber;
				if (int.TryParse(value, out pageNumber))
				{
					try
					{
						// Out-of-range numbers are skipped silently, and any exception from
						// setting the index is swallowed.
						if (ValidatePageNumber(pageNumber))
						{
							int newIndex = pageNumber - 1;
							Model.CurrentPane.CurrentPageIndex = newIndex;
						}
					}
					catch
					{
					}
				}
				// Raised in every case, so invalid input reverts the box to the real page text.
				RaisePropertyChanged(() => CurrentPageAndCount);
			}
		}

		/// <summary>
		/// Page count used for display and for navigation limits. Null counts give 0. While more
		/// pages are expected, the last shown value is returned and is renewed at most every 500
		/// ms. For example, a read at 0 ms shows 20, and a read at 300 ms still shows 20 even if 35
		/// pages have loaded.
		/// </summary>
		private int PageCountInternal
		{
			get
			{
				var count = Model.Document.PageCount;
				if (count == null)
					return 0;
				var result = count.Value;
				// Zero or negative counts are returned unchanged and skip the throttling.
				if (result <= 0)
					return result;
				if (Model.Document.TotalPageCount > result)
				{
					var currentTime = DateTime.Now;
					if ((currentTime - _lastInprogressPageCountRefreshTime).TotalMilliseconds >
						InprogressPageCountRefreshInterval)
					{
						_lastInprogressPageCountRefreshTime = currentTime;
						_lastInprogressPageCount = result;
					}
					return _lastInprogressPageCount;
				}
				return result;
			}
		}

		private bool ValidatePageNumber(int pageNumber)
		{
			// A null PageCount makes the lifted comparison false, so every number is rejected.
			if (pageNumber > 0 && pageNumber <= Model.Document.PageCount)
				return true;
			return false;
		}

		public bool IsUIEnabled
		{
			get { return _isUIEnabled; }
			// SetProperty raises the change notification for the bound enable state.
			private set { SetProperty(() => IsUIEnabled, ref _isUIEnabled, value); }
		}

		public string ZoomValue
		{
			get
			{
				// The "p0" format multiplies by 100 and adds the culture's percent sign, so 1.426
				// is rounded to 1.43 and shows as 143 %.
				return Math.Round(Model.CurrentPane.ZoomValue, 2).ToString("p0");
			}
			set
			{
				if (value == null)
					return;
				// A trailing "%" is optional; "150%" and "150" both give a zoom of 1.5.
				var zoomValue = value.EndsWith("%") ? value.Substring(0, value.Length - 1) : value;
				try
				{
					// Switching to Free first keeps a fit mode from recomputing the zoom that is
					// about to be set.
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
					Model.CurrentPane.ZoomValue = double.Parse(zoomValue)/100;
				}
				catch
				{
					// Parse failures re-raise the change so the box shows the current zoom again.
					RaisePropertyChanged(() => ZoomValue);
				}
			}
		}

		public double MinZoomValue
		{
			get { return 0.1; }
		}

		public double MaxZoomValue
		{
			get { return 8.0; }
		}

		public double ZoomDoubleValue
		{
			get
			{
				return Model.CurrentPane.ZoomValue;
			}
			set
			{
				// Values outside 0.1 to 8.0 are ignored without notification.
				if (value >= MinZoomValue && value <= MaxZoomValue)
				{
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
					Model.CurrentPane.ZoomValue = value;
					RaisePropertyChanged(() => ZoomDoubleValue);
				}
			}
		}

		public bool IsFitWidth
		{
			get { return Model.CurrentPane.ZoomMode == ZoomMode.FitWidth; }
			// Unchecking a fit mode falls back to Free zoom through the same command as the
			// toolbar buttons.
			set { SetZoomMode.Execute(value ? ZoomMode.FitWidth : ZoomMode.Free); }
		}

		public bool IsFitPage
		{
			get { return Model.CurrentPane.ZoomMode == ZoomMode.FitPage; }
			set { SetZoomMode.Execute(value ? ZoomMode.FitPage : ZoomMode.Free); }
		}

		public bool IsSinglePage
		{
			get { return Model.CurrentPane.ViewType == ViewType.SinglePage; }
			set
			{
				// These work as radio options: writing false does nothing, and writing true
				// selects the view with Free zoom.
				if (!value)
					return;
				Model.CurrentPane.ViewType = ViewType.SinglePage;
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

		public bool GalleyMode
		{
			get { return Model.Report.GalleyMode; }
		}
		public bool AllowGalleyMode
		{
			get { return Model.Report.AllowGalleyMode; }
		}
		public bool AllowBackToParent
		{
			get { return Model.Report.AllowBackToParent; }
		}
		public bool AllowCancel
		{
			get { return Model.Report.Cancel.CanExecute(null); }
		}
		public MouseMode MouseMode
		{
			get { return Model.CurrentPane.MouseMode; }
		}
		public int ColumnsCount
		{
			get { return Model.CurrentPane.ColumnsCount; }
			set { Model.CurrentPane.ColumnsCount = value; }
		}
		public int RowsCount
		{
			get { return Model.CurrentPane.RowsCount; }
			set { Model.CurrentPane.RowsCount = value; }
		}
		public bool SidebarVisible
		{
			get { return Model.IsSidebarVisible; }
			set { Model.IsSidebarVisible = value; }
		}
		public bool SidebarSearchPaneActive
		{
			// True only when the sidebar is shown with the Search tab; hiding the sidebar clears
			// it even if Search stays selected.
			get { return SidebarVisible && Model.ActiveSidebarPane == SidebarTabs.Search; }
			set
			{
				// Writing false does nothing; writing true opens the sidebar on the Search tab.
				if (!value)
					return;
				SidebarVisible = true;
				Model.ActiveSidebarPane = SidebarTabs.Search;
			}
		}
		public bool ShowSidebarEnabled
		{
			get { return Model.Report.HasParameters; }
		}
		public bool TocEnabled
		{
			get
			{
				var bookmarks = Model.Document.Bookmarks;
				// The table of contents is offered only when the bookmark root exists and has
				// entries beneath it.
				return bookmarks != null && !bookmarks.IsLeaf;
			}
		}
		public bool PageNumberHasFocus
		{
			get { return _pageNumberHasFocus; }
			set { SetProperty(() => PageNumberHasFocus, ref _pageNumberHasFocus, value); }
		}
		public AnnotationKind CurrentAnnotationKind
		{
			get
			{
				return Model.AnnotationKind;
			}
			set
			{
				// Picking any annotation kind other than None first switches to Pan mouse mode. If
				// Pan cannot be set, because the UI is disabled, the kind is left unchanged.
				if (value != AnnotationKind.None)
				{
					if (!SetMouseMode.CanExecute(MouseMode.Pan))
						return;
					SetMouseMode.Execute(MouseMode.Pan);
				}
				Model.AnnotationKind = value;
			}
		}
		public bool AnnotationButtonsAvailable
		{
			get 
			{
				// Text annotation creation is used as the test for showing all annotation buttons.
				return Model.Annotations.CanCreate(AnnotationKind.Text); 
			}
		}
		public bool AnnotationButtonVisible
		{
			get { return Model.AnnotationDropDownVisible; }
		}
		public bool MouseModeButtonsVisible
		{
			get { return Model.MouseModeButtonsVisible; }
		}
		public TouchModeButtonVisibility TouchModeButtonVisibility
		{
			get { return Model.TouchModeButtonVisibility; }
		}
		public TouchMode TouchMode
		{
			get { return Model.TouchMode; }
		}

		public bool IsPanMode
		{
			get { return MouseMode == MouseMode.Pan; }
			set
			{
				// Writing false is ignored; another mode is chosen by setting its own flag to
				// true.
				if (value)
				{
					SetMouseMode.Execute(MouseMode.Pan);
				}
			}
		}

		public bool IsCopySelectMode
		{
			get { return MouseMode == MouseMode.CopySelect; }
			set
			{
				if (value)
				{
					SetMouseMode.Execute(MouseMode.CopySelect);
				}
			}
		}

		public bool IsSnapshotMode
		{
			get { return MouseMode == MouseMode.Snapshot; }
			set
			{
				if (value)
				{
					SetMouseMode.Execute(MouseMode.Snapshot);
				}
			}
		}

		/// <summary>
		/// Raises notifications for all derived toolbar properties, because one model change (page,
		/// zoom, view or load state) can affect many of them. Finishes by refreshing command
		/// availability.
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
			RefreshCommandsState();
		}

		private void RefreshCommandsState()
		{
			// All() is used only to visit each command; the lambda always returns true, so none is
			// skipped.
			new[]
			{
				ZoomIn, ZoomOut, ZoomReset, SetViewType, SetZoomMode, SetMouseMode,
				SetTouchMode, GoNextPage, GoPreviousPage, Print, DisplayFindDialog,
				GoFirstPage, GoLastPage, GoHistoryBack, GoHistoryNext, RefreshReport, SetGalleyMode,
				BackToParentReport, CancelLoading, ToggleTOC
			}.All(command => { command.RaiseCanExecuteChanged(); return true; });
		}

		/// <summary>
		/// Replaces the Print command built in InitCommands; this does not raise a property change.
		/// </summary>
		internal void SetPrintCommand(IDelegateCommand command)
		{
			Print = command;
		}



		public AnnotationKind[] AvailableAnnotationKinds
		{
			get
			{
				// The same array instance is returned on every read after the first.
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
						AnnotationKind.Image
					};
				}
				return _availableAnnotationKinds;
			}
		}
		public ZoomMode ZoomMode
		{
			get { return Model.CurrentPane.ZoomMode; }
			set
			{
				// Fit modes apply only to single-page view, so the view type is changed before the
				// zoom mode.
				if (value == ZoomMode.FitWidth || value == ZoomMode.FitPage)
				{
					Model.CurrentPane.ViewType = ViewType.SinglePage;
				}
				Model.CurrentPane.ZoomMode = value;
			}
		}
		public Func<bool> IsRunningInsideVisualStudio
		{
			get { return Model.IsRunningInsideVisualStudio; }
		}

		/// <summary>
		/// Builds every toolbar command over the given model. CanExecute predicates read the model
		/// when they are queried, so RefreshCommandsState must run after relevant changes for
		/// buttons to update.
		/// </summary>
		private void InitCommands(IApplicationContext context, ViewerModel model)
		{
			RefreshReport = new DelegateCommand(() =>
			{
				// Errors from an earlier run are cleared before the report runs again.
				model.ClearErrors();
				model.Report.Run.Execute(null);
			}, () => !model.Report.DisableRefreshCancel && model.Report.Run.CanExecute(null));
			CancelLoading = new DelegateCommand(() =>
			{
				model.Report.Cancel.Execute(null);

			}, () => !model.Report.IsRemoteReport && !model.Report.DisableRefreshCancel && model.Report.Cancel.CanExecute(null));
			ZoomIn = new DelegateCommand(() =>
			{
				model.CurrentPane.ZoomMode = ZoomMode.Free;
				model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, 1);
			}, () => IsUIEnabled && model.CurrentPane.ZoomValue < 8.0);

			ZoomOut = new DelegateCommand(
				() =>
				{
					model.CurrentPane.ZoomMode = ZoomMode.Free;
					model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, -1);
				}, () => IsUIEnabled && (model.CurrentPane.ZoomValue - 0.1) > 0.001);

			ZoomReset = new DelegateCommand(
				() =>
				{
					model.CurrentPane.ZoomMode = ZoomMode.Free;
					model.CurrentPane.ZoomValue = 1.0;
				}, () => IsUIEnabled && (model.CurrentPane.ZoomValue != 1.0));

			SetViewType = new DelegateCommand<ViewTypeParameters>(viewTypeParameters =>
			{
				model.CurrentPane.ViewType = viewTypeParameters.ViewType;

				// Only MultiPage takes rows and columns from the parameters; it fits the grid
				// instead of using a fixed zoom.
				if (viewTypeParameters.ViewType == ViewType.MultiPage)
				{
					model.CurrentPane.RowsCount = viewTypeParameters.RowsCount;
					model.CurrentPane.ColumnsCount = viewTypeParameters.ColumnsCount;
					model.CurrentPane.ZoomMode = ZoomMode.FitGrid;
				}
			}, viewTypeParameters => IsUIEnabled && Enum.IsDefined(typeof(ViewType), viewTypeParameters.ViewType));

			SetGalleyMode = new DelegateCommand(
				() =>
				{
					model.Report.GalleyMode = !model.Report.GalleyMode;
				}, () => model.Report.LoadState != LoadState.InProgress && model.Report.LoadState != LoadState.Cancelled && IsUIEnabled && model.Report.AllowGalleyMode);
			
			SetZoomMode = new DelegateCommand<ZoomMode>(mode =>
			{
				// Setting a zoom mode leaves MultiPage view, whose grid layout sets its own zoom
				// through FitGrid.
				if (model.CurrentPane.ViewType == ViewType.MultiPage)
				{
					model.CurrentPane.ViewType = ViewType.SinglePage;
				}
				model.CurrentPane.ZoomMode = mode;
			}, mode => IsUIEnabled && Enum.IsDefined(typeof(ZoomMode), mode));
			GoFirstPage = new DelegateCommand(() => { model.CurrentPane.CurrentPageIndex = 0; },
				() => model.CurrentPane.CurrentPageIndex > 0);
			GoPreviousPage = new DelegateCommand(() => { model.CurrentPane.CurrentPageIndex--; },
				() => model.CurrentPane.CurrentPageIndex > 0);
			GoNextPage = new DelegateCommand(() => { model.CurrentPane.CurrentPageIndex++; },
				() => model.CurrentPane.CurrentPageIndex < (PageCountInternal - 1));
			GoLastPage = new DelegateCommand( 
				() => { model.CurrentPane.CurrentPageIndex = PageCountInternal - 1; }, 
				() => model.CurrentPane.CurrentPageIndex < (PageCountInternal - 1));
			GoHistoryBack = new DelegateCommand(() => { model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Previous; },
				() => model.CurrentPane.History.HasPrevious);
			GoHistoryNext = new DelegateCommand(() => { model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Next; },
				() => model.CurrentPane.History.HasNext);
			// The print service is looked up once. If it is missing, Print never becomes
			// executable.
			var printService = context.ServiceContainer.GetService<IPrintService>();
			Print = new DelegateCommand(() =>
			{
				try
				{
					if (printService != null)
						printService.Print(model.Document, model.Report, context, model.PrintingSettings);
				}
				catch (System.SystemException exception)
				{
					model.HandleError(exception);
				}
				
			}, () => printService != null && printService.CanPrint && model.Document.PageCount != null && model.Document.PageCount.Value > 0 && !model.Report.GalleyMode);
			DisplayFindDialog = new DelegateCommand(() => { model.IsFindDialogVisible = true; },()=>IsUIEnabled);
			ToggleTOC =
				new DelegateCommand(
					() =>
					{
						// Toggles only the TOC tab: if the TOC is showing, the sidebar is hidden;
						// otherwise the sidebar is shown on the TOC tab.
						if (model.IsSidebarVisible && model.ActiveSidebarPane == SidebarTabs.Toc)
						{
							model.IsSidebarVisible = false;
							return;
						}
						model.IsSidebarVisible = true;
						model.ActiveSidebarPane = SidebarTabs.Toc;
					}, () => TocEnabled);
			OpenReport = new DelegateCommand(() => { });
			ToggleFindPanel = new DelegateCommand(()=>
			{
				// The Search tab is selected even when this toggle hides the sidebar.
				model.IsSidebarVisible = !model.IsSidebarVisible;
				model.ActiveSidebarPane = SidebarTabs.Search;
			});
			FocusOnPageNumber = new DelegateCommand(() => PageNumberHasFocus = true, () => true);
			SetMouseMode = new DelegateCommand<MouseMode>(mode => { model.CurrentPane.MouseMode = mode; },
				 mode => IsUIEnabled);
			var cps = context.ServiceContainer.GetService<ICopySelectionService>();
			// The copy command also has its availability refreshed when the document's current
			// selection changes.
			CopySelection = new DelegateCommand(() => cps.CopySelection(model.Document.CurrentSelection), () => !model.Document.CurrentSelection.IsEmpty && cps != null);
			// The model's own command is reused, so its availability comes from the model.
			BackToParentReport = model.BackToParent;
			SetTouchMode = new DelegateCommand<TouchMode>(touchMode => { model.TouchMode = touchMode; });
		}

		/// <summary>
		/// MultiPage through this flag keeps the pane's current rows and columns and sets Free
		/// zoom, unlike SetViewType, which sets FitGrid.
		/// </summary>
		public bool IsMultiPage
		{
			get { return Model.CurrentPane.ViewType == ViewType.MultiPage; }
			set
			{
				if (!value)
					return;
				Model.CurrentPane.ViewType = ViewType.MultiPage;
				Model.CurrentPane.ZoomMode = ZoomMode.Free;

			}
		}
	}
}
