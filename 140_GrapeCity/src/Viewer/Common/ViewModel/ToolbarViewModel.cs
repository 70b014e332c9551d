/*
 * Exposes a viewer's zoom, page position, view layout, sidebar, mouse, touch and annotation state
 * to a toolbar as bindable properties and commands. The constructor checks its arguments, stores
 * the model, sets IsUIEnabled from the page count, builds every command in InitCommands, and then
 * subscribes to model changes unless running in a design tool. Change handlers either raise one
 * matching property or call RefreshUiState, which re-raises the toolbar properties and then
 * refreshes command CanExecute states. Most setters write straight through to Model,
 * Model.CurrentPane or Model.Report. Locally the class keeps only a focus flag, the enabled flag,
 * a throttled page count and a cached annotation-kind array.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.ViewModel.Services;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ToolbarViewModel : ActiveModel
	{
		private bool _pageNumberHasFocus;
		private bool _isUIEnabled;
		/// <summary>
		/// Milliseconds between updates of the page count shown while the document still has more
		/// pages than are loaded.
		/// </summary>
		internal const int InprogressPageCountRefreshInterval = 500;
		/// <summary>
		/// Page count last shown during an in-progress load; PageCountInternal replaces it at most
		/// once per interval.
		/// </summary>
		private int _lastInprogressPageCount;
		/// <summary>
		/// Filled on first read of AvailableAnnotationKinds.
		/// </summary>
		private AnnotationKind[] _availableAnnotationKinds;
		protected ViewerModel Model { get; private set; }

		public ToolbarViewModel(IApplicationContext context, ViewerModel model)
		{
			if(context == null)
				throw new ArgumentNullException("context");
			if(model == null)
				throw new ArgumentNullException("model");
			// Model must be set before IsUIEnabled and InitCommands, because the command lambdas
			// and property getters read it.
			Model = model;
			// PageCount is nullable; null > 0 is false, so a document whose page count is unknown
			// starts with the UI disabled.
			IsUIEnabled = Model.Document.PageCount > 0;
			InitCommands(context, Model);
			if(DesignHelper.NotInDesignTool)
				SubscribeToModelChanges();
		}

		/// <summary>
		/// Each handler either raises the toolbar property that mirrors the changed value, or calls
		/// RefreshUiState when the change can affect several properties and commands.
		/// </summary>
		protected virtual void SubscribeToModelChanges()
		{
			Model.Listen(m => m.ActiveSidebarPane, () =>
			{
				RaisePropertyChanged(() => SidebarSearchPaneActive);
			});

			Model.Listen(m => m.IsSidebarVisible, () =>
			{
				RaisePropertyChanged(() => SidebarVisible);
				RaisePropertyChanged(() => SidebarSearchPaneActive);
			});

			Model.Listen(m => m.AnnotationDropDownVisible, () =>
			{
				RaisePropertyChanged(() => AnnotationButtonVisible);
			});

			Model.Listen(m => m.MouseModeButtonsVisible, () =>
			{
				RaisePropertyChanged(() => MouseModeButtonsVisible);
			});

			Model.Listen(m => m.TouchModeButtonVisibility, () =>
			{
				RaisePropertyChanged(() => TouchModeButtonVisibility);
			});

			Model.Listen(m => m.TouchMode, () =>
			{
				RaisePropertyChanged(() => TouchMode);
			});

			Model.Listen(m => m.Document, RefreshUiState);
			Model.Listen(m => m.Document, d => d.PageCount, () =>
			{
				// IsUIEnabled is recomputed before RefreshUiState so that the command CanExecute
				// checks see the new value.
				IsUIEnabled = Model.Document.PageCount > 0;
				RefreshUiState();
			});
			Model.Listen(m => m.Document, d => d.TotalPageCount, RefreshUiState);
			// Only CopySelection depends on the selection, and it is not in the
			// RefreshCommandsState list, so it is refreshed here.
			Model.Listen(m => m.Document, d => d.CurrentSelection, () => CopySelection.RaiseCanExecuteChanged());
			Model.Listen(m => m.CurrentPane, RefreshUiState);
			Model.Listen(m => m.CurrentPane, p => p.RowsCount, () => RaisePropertyChanged(() => RowsCount));
			Model.Listen(m => m.CurrentPane, p => p.ColumnsCount, () => RaisePropertyChanged(() => ColumnsCount));
			// History only affects the back and next commands, so no property notifications are
			// raised.
			Model.Listen(m => m.CurrentPane, p => p.History, RefreshCommandsState);
			Model.Listen(m => m.CurrentPane, p => p.CurrentPageIndex, RefreshUiState);
			Model.Listen(m => m.CurrentPane, p => p.ZoomMode, () =>
			{
				RaisePropertyChanged(() => ZoomMode);
				RefreshUiState();
			});
			Model.Listen(m => m.CurrentPane, p => p.ZoomValue, RefreshUiState);
			Model.Listen(m => m.CurrentPane, p => p.ViewType, RefreshUiState);
			Model.Listen(m => m.CurrentPane, p => p.IsPagedScrolling, RefreshUiState);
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
			Model.Listen(m => m.AnnotationKind, () => RaisePropertyChanged(() => CurrentAnnotationKind));
			Model.Listen(m => m.Report.HasParameters, () => RaisePropertyChanged(() => ShowSidebarEnabled));
			Model.Listen(m => m.IsDashboard, RefreshUiState);
			Model.ListenCollection(m => m.Document, d => d.Bookmarks, args => RaisePropertyChanged(() => TocEnabled));
		}

		/// <summary>
		/// Steps zoom in 10-point increments below 100% and 50-point increments from 100% upward,
		/// clamped to 0.1–8.0. An input already outside that range returns the bound without
		/// stepping. Example: 0.9 zoomed in gives percent 90 + 10 = 100, so 1.0. 1.0 zoomed in
		/// gives 150, so 1.5. 1.0 zoomed out gives 90, so 0.9.
		/// </summary>
		private static double GetNewZoomValue(ViewerModel model, double zoomValue, int multiplier)
		{
			if(zoomValue < 0.1)
				return 0.1;
			if(zoomValue > 8.0)
				return 8.0;

			// The step is based on the pane's current value. Adding 0.005 before rounding keeps a
			// value like 0.8999 from truncating to 89: 0.9049 rounds to 0.905, which becomes 90.
			int percent = (int)(Math.Round(model.CurrentPane.ZoomValue + 0.005f, 3) * 100);
			// At exactly 1.0, zooming in takes the 50-point step and zooming out takes the
			// 10-point step, so in and out are symmetric around 100%.
			if(zoomValue < 1 && multiplier > 0 || zoomValue <= 1 && multiplier < 0)
			{
				percent += 10 * multiplier;
				zoomValue = percent / 100f;
			}
			else
			{
				percent += 50 * multiplier;
				zoomValue = percent / 100f;
			}

			if(zoomValue > 8.0)
				zoomValue = 8.0;
			if(zoomValue < 0.1)
				zoomValue = 0.1;
			return zoomValue;
		}

		#region Commands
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
		#endregion

		#region IToolbarViewModel implementation
		public string CurrentPageAndCount
		{
			get
			{
				if(Model == null)
					return string.Empty;
				// A null CurrentPageIndex plus 1 stays null and shows as 0. Example: index 4, 10
				// loaded pages and a total of 25 give "5/10+".
				return string.Format("{0}/{1}{2}", /*current page*/Model.CurrentPane.CurrentPageIndex + 1 ?? 0,
					PageCountInternal, Model.Document.TotalPageCount > Model.Document.PageCount ? "+" : "");
			}
			set
			{
				// Skipping unchanged text avoids a redundant notification.
				if(CurrentPageAndCount == value)
					return;
				// Only the part before '/' is used, so the user may edit either just the page
				// number or the whole "5/10" text.
				var arr = value.Split('/');
				value = arr[0];
				int pageNumber;
				if(int.TryParse(value, out pageNumber))
				{
					try
					{
						// Out-of-range numbers are ignored, and any exception from changing the
						// page is swallowed.
						if(ValidatePageNumber(pageNumber))
							Model.CurrentPane.CurrentPageIndex = pageNumber - 1;
					}
					catch
					{ //ignore
					}
				}
				// Raised even when parsing or validation fails, so the bound text reverts to the
				// real page and count.
				RaisePropertyChanged(() => CurrentPageAndCount);
			}
		}

		private DateTime _lastInprogressPageCountRefreshTime = DateTime.MinValue;
		/// <summary>
		/// Returns 0 for an unknown page count. While TotalPageCount is larger than PageCount, it
		/// returns the cached count, refreshed at most every 500 ms. The navigation commands use
		/// this too, so during loading they can lag behind newly arrived pages.
		/// </summary>
		private int PageCountInternal
		{
			get
			{
				var pageCount = Model.Document.PageCount;
				if(pageCount != null)
				{
					var nPageCount = pageCount.Value;
					if(nPageCount > 0)
					{
						var totalPages = Model.Document.TotalPageCount;
						if(totalPages != null && totalPages > nPageCount)
						{
							//limiting updates of PageCount property to reduce load caused by rendering the PageCount textbox
							var now = DateTime.Now;
							// The MinValue start time makes the first call during loading always
							// update the cache.
							if((now - _lastInprogressPageCountRefreshTime).TotalMilliseconds > InprogressPageCountRefreshInterval)
							{
								_lastInprogressPageCountRefreshTime = now;
								_lastInprogressPageCount = nPageCount;
							}

							return _lastInprogressPageCount;
						}
						return nPageCount;
					}
					return nPageCount;
				}
				return 0;
			}
		}

		private bool ValidatePageNumber(int pageNumber)
		{
			// Comparing with a null PageCount is false, so every number is rejected when the count
			// is unknown.
			return pageNumber > 0 && pageNumber <= Model.Document.PageCount;
		}

		public bool IsUIEnabled
		{
			get => _isUIEnabled;
			private set => SetProperty(() => IsUIEnabled, ref _isUIEnabled, value);
		}

		public string ZoomValue
		{
			// Rounded to two decimals and shown as a whole percent, so 0.753 shows as 75% in the
			// culture's percent format.
			get { return Math.Round(Model.CurrentPane.ZoomValue, 2).ToString(@"p0"); }
			set
			{
				if(value == null)
					return;
				// A trailing % is stripped, and the number is read as a percent: "150" becomes
				// 1.5. Parsing uses the current culture.
				var str = value.EndsWith(@"%") ? value.Substring(0, value.Length - 1) : value;
				try
				{
					// The mode is switched to Free before the value is set, so the typed zoom
					// applies in free zoom.
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
					Model.CurrentPane.ZoomValue = (double.Parse(str)/100);

				}
				catch
				{
					// Re-raised on a parse failure so the box shows the actual zoom again.
					RaisePropertyChanged(() => ZoomValue);
				}
			}
		}

		/// <summary>
		/// Same lower bound as GetNewZoomValue and the ZoomIn/ZoomOut checks.
		/// </summary>
		public double MinZoomValue
		{
			get => 0.1;
		}

		public double MaxZoomValue
		{
			get => 8.0;
		}

		public double ZoomDoubleValue
		{
			get => Model.CurrentPane.ZoomValue;
			set
			{
				// Values outside 0.1–8.0 are dropped without a notification.
				if(value >= MinZoomValue && value <= MaxZoomValue)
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
			set
			{
				// Goes through the SetZoomMode command, which also leaves MultiPage layout.
				// Setting false selects Free zoom. CanExecute is not checked here.
				SetZoomMode.Execute(value ? ZoomMode.FitWidth : ZoomMode.Free);
			}
		}

		public bool IsFitPage
		{
			get { return Model.CurrentPane.ZoomMode == ZoomMode.FitPage; }
			set
			{
				SetZoomMode.Execute(value ? ZoomMode.FitPage : ZoomMode.Free);
			}
		}

		public bool IsSinglePage
		{
			get => Model.CurrentPane.ViewType == ViewType.SinglePage;
			set
			{
				// Only setting true acts; false is ignored, so a view type changes only when
				// another one is selected. Each choice also resets zoom to Free.
				if(value)
				{
					Model.CurrentPane.ViewType = ViewType.SinglePage;
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
				}
			}
		}

		public bool IsMultiPage
		{
			get => Model.CurrentPane.ViewType == ViewType.MultiPage;
			set
			{
				if(value)
				{
					Model.CurrentPane.ViewType = ViewType.MultiPage;
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
				}
			}
		}

		public bool IsContinuous
		{
			get => Model.CurrentPane.ViewType == ViewType.Continuous;
			set
			{
				if(value)
				{
					Model.CurrentPane.ViewType = ViewType.Continuous;
					Model.CurrentPane.ZoomMode = ZoomMode.Free;
				}
			}
		}

		public bool IsPagedScrolling
		{
			get => Model.CurrentPane.IsPagedScrolling;
		}

		public bool GalleyMode
		{
			get
			{
				return Model.Report.GalleyMode;
			}
		}

		public bool AllowGalleyMode
		{
			get
			{
				return Model.Report.AllowGalleyMode;
			}
		}

		public bool AllowBackToParent
		{
			get
			{
				return Model.Report.AllowBackToParent;
			}
		}

		public bool AllowCancel
		{
			get
			{
				return Model.Report.Cancel.CanExecute(null);
			}
		}

		public MouseMode MouseMode
		{
			get => Model.CurrentPane.MouseMode;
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
			get => Model.IsSidebarVisible;
			set => Model.IsSidebarVisible = value;
		}

		public bool SidebarSearchPaneActive
		{
			// True only when the sidebar is visible and showing the search tab. Setting false has
			// no effect.
			get => SidebarVisible && Model.ActiveSidebarPane == SidebarTabs.Search;
			set
			{
				if(value)
				{
					SidebarVisible = true;
					Model.ActiveSidebarPane = SidebarTabs.Search;
				}
			}
		}

		public bool ShowSidebarEnabled => Model.Report.HasParameters;

		/// <summary>
		/// A null Bookmarks yields null, which does not equal false. The TOC is enabled only when a
		/// bookmark root exists and has children.
		/// </summary>
		public bool TocEnabled => Model.Document.Bookmarks?.IsLeaf == false;

		public bool PageNumberHasFocus
		{
			get { return _pageNumberHasFocus; }
			set
			{
				SetProperty(() => PageNumberHasFocus, ref _pageNumberHasFocus, value);
			}
		}

		public AnnotationKind CurrentAnnotationKind { get => Model.AnnotationKind; 
			set
			{
				// None is applied directly. Any other kind first switches to Pan mode, and if Pan
				// is not allowed (UI disabled), the annotation kind is left unchanged.
				switch(value)
				{
					case AnnotationKind.None:
						break;
					default:
						if(!SetMouseMode.CanExecute(MouseMode.Pan))
							return;
						SetMouseMode.Execute(MouseMode.Pan);
						break;
				}
				Model.AnnotationKind = value;
			}
		}

		public bool AnnotationButtonsAvailable => Model.Annotations.CanCreate(AnnotationKind.Text);

		public bool AnnotationButtonVisible =>  Model.AnnotationDropDownVisible;

		public bool MouseModeButtonsVisible => Model.MouseModeButtonsVisible;

		public TouchModeButtonVisibility TouchModeButtonVisibility => Model.TouchModeButtonVisibility;

		public TouchMode TouchMode => Model.TouchMode;

		/// <summary>
		/// These buttons are off for dashboards and for documents with no pages.
		/// </summary>
		public bool IsGalleyModeButtonActivate => !Model.IsDashboard && IsUIEnabled;

		public bool IsSinglePageModeButtonActivate => !Model.IsDashboard && IsUIEnabled;

		public bool IsMultiPageModeButtonActivate => !Model.IsDashboard && IsUIEnabled;

		public bool IsContinuousModeButtonActivate => !Model.IsDashboard && IsUIEnabled;

		public bool IsPrintButtonActivate => !Model.IsDashboard && IsUIEnabled;

		public bool IsPanMode
		{
			get => MouseMode == MouseMode.Pan;
			set
			{
				if(value)
				{
					// Runs SetMouseMode without checking CanExecute. Setting false does nothing.
					SetMouseMode.Execute(MouseMode.Pan);
				}
			}
		}

		public bool IsCopySelectMode
		{
			get => MouseMode == MouseMode.CopySelect;
			set
			{
				if(value)
				{
					SetMouseMode.Execute(MouseMode.CopySelect);
				}
			}
		}

		public bool IsSnapshotMode
		{
			get => MouseMode == MouseMode.Snapshot;
			set
			{
				if(value)
				{
					SetMouseMode.Execute(MouseMode.Snapshot);
				}
			}
		}

		#endregion

		/// <summary>
		/// Raises every toolbar property and then refreshes all command states. Used as the common
		/// handler for model changes that can affect several bindings.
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
			RaisePropertyChanged(() => IsPagedScrolling);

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

			RaisePropertyChanged(() => IsContinuousModeButtonActivate);
			RaisePropertyChanged(() => IsMultiPageModeButtonActivate);
			RaisePropertyChanged(() => IsPrintButtonActivate);
			RaisePropertyChanged(() => IsGalleyModeButtonActivate);
			RaisePropertyChanged(() => IsSinglePageModeButtonActivate);

			RefreshCommandsState();
		}

		/// <summary>
		/// All is used only to loop; the lambda always returns true, so each listed command is
		/// visited. Every listed command must be non-null. CopySelection, OpenReport,
		/// ToggleFindPanel, FocusOnPageNumber and SetTouchMode are not in this list.
		/// </summary>
		private void RefreshCommandsState()
		{
			//make all Commands refresh their CanExecute
			new IDelegateCommand[]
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
				ToggleTOC
			}.All(command => { command.RaiseCanExecuteChanged(); return true; });
		}

		/// <summary>
		/// Replaces the Print command built in InitCommands. No property change is raised for the
		/// new instance.
		/// </summary>
		internal void SetPrintCommand(IDelegateCommand command)
		{
			Print = command;
		}

		/// <summary>
		/// Built once on first read; later reads return the same array instance.
		/// </summary>
		public AnnotationKind[] AvailableAnnotationKinds =>
			_availableAnnotationKinds ?? (_availableAnnotationKinds = new[]
			{
				AnnotationKind.Text, AnnotationKind.Circle, AnnotationKind.Square,
				AnnotationKind.Arrow, AnnotationKind.Balloon, AnnotationKind.Line, AnnotationKind.Image
			});

		public ZoomMode ZoomMode
		{
			get => Model.CurrentPane.ZoomMode;
			set
			{
				// Fit modes force SinglePage layout before the mode is applied.
				switch(value)
				{
					case ZoomMode.FitWidth:
					case ZoomMode.FitPage:
						Model.CurrentPane.ViewType = ViewType.SinglePage;
						break;
				}

				Model.CurrentPane.ZoomMode = value;
			}
		}

		public Func<bool> IsRunningInsideVisualStudio
		{
			// Returns the model's delegate itself; the caller invokes it to get the answer.
			get { return Model.IsRunningInsideVisualStudio; }
		}

		/// <summary>
		/// Builds every command. The model parameter and the Model property refer to the same
		/// object, because the constructor passes Model.
		/// </summary>
		private void InitCommands(IApplicationContext context, ViewerModel model)
		{
			//commands start
			//reportCommands
			RefreshReport = new DelegateCommand(() =>
			{
				Model.ClearErrors();
				model.Report.Run.Execute(null);
			},
										() =>
										{
											// Refresh is allowed only when refresh is not
											// disabled, the report can run, and no cancellation is
											// underway.
											if (!model.Report.DisableRefreshCancel && model.Report.Run.CanExecute(null))
											{
												return model.Report.LoadState != LoadState.Cancelling;
											}
											return false;
										});
			CancelLoading = new DelegateCommand(() => { model.Report.Cancel.Execute(null); },
												() =>
												{
													// Cancel is never offered for remote reports, and
													// otherwise needs at least one loaded page while
													// loading is in progress.
													if (model.Report.IsRemoteReport)
														return false;
													if (!model.Report.DisableRefreshCancel && model.Report.Cancel.CanExecute(null))
													{
														if (model.Document.PageCount != null && model.Document.PageCount.Value > 0)
														{
															return model.Report.LoadState == LoadState.InProgress;
														}
													}
													return false;
												});
			ZoomIn = new DelegateCommand(() =>
			{
				model.CurrentPane.ZoomMode = ZoomMode.Free;
				model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, 1);
			},
										() => IsUIEnabled && !IsPagedScrolling && model.CurrentPane.ZoomValue < MaxZoomValue);
			ZoomOut = new DelegateCommand(() =>
			{
				model.CurrentPane.ZoomMode = ZoomMode.Free;
				model.CurrentPane.ZoomValue = GetNewZoomValue(model, model.CurrentPane.ZoomValue, -1);
			},
										() => IsUIEnabled && !IsPagedScrolling && (model.CurrentPane.ZoomValue - 0.1) > 0.001);
			ZoomReset = new DelegateCommand(() =>
			{
				// Paged scrolling is checked at execution time here, not in CanExecute.
				if (model.CurrentPane.IsPagedScrolling)
					return;
				model.CurrentPane.ZoomMode = ZoomMode.Free;
				model.CurrentPane.ZoomValue = 1;
			},
											() => IsUIEnabled && model.CurrentPane.ZoomValue != 1);
			SetViewType = new DelegateCommand<ViewTypeParameters>(viewTypeParameters =>
			{
				// Dashboards always get SinglePage, whatever view type is requested. MultiPage
				// copies the grid size and switches to FitGrid zoom.
				if (!model.IsDashboard)
				{
					model.CurrentPane.ViewType = viewTypeParameters.ViewType;
					if (viewTypeParameters.ViewType == ViewType.MultiPage)
					{
						model.CurrentPane.RowsCount = viewTypeParameters.RowsCount;
						model.CurrentPane.ColumnsCount = viewTypeParameters.ColumnsCount;
						model.CurrentPane.ZoomMode = ZoomMode.FitGrid;
					}
				}
				else
				{
					model.CurrentPane.ViewType = ViewType.SinglePage;
					return;
				}
			},
										viewTypeParameters => IsUIEnabled && Enum.IsDefined(typeof(ViewType), viewTypeParameters.ViewType));
			SetGalleyMode = new DelegateCommand(() =>
			{
				// Dashboards can only turn galley mode on; other reports toggle it. The command is
				// off while loading or after a cancel.
				if (model.IsDashboard)
				{
					model.Report.GalleyMode = true;
				}
				else
				{
					model.Report.GalleyMode = !model.Report.GalleyMode;
				}
			},
										() => model.Report.LoadState != LoadState.Cancelled && model.Report.LoadState != LoadState.InProgress && model.Report.AllowGalleyMode);
			SetZoomMode = new DelegateCommand<ZoomMode>(mode =>
			{
				// Any explicit zoom mode leaves MultiPage layout first.
				if (model.CurrentPane.ViewType == ViewType.MultiPage)
				{
					model.CurrentPane.ViewType = ViewType.SinglePage;
				}
				// When a fit mode is active and the target is not Free, the pane passes through
				// Free before taking the new mode, so FitWidth to FitPage is two assignments.
				if (IsFitPage || IsFitWidth)
					if (mode != ZoomMode.Free)
						model.CurrentPane.ZoomMode = ZoomMode.Free;
				model.CurrentPane.ZoomMode = mode;
			},
										mode => IsUIEnabled && Enum.IsDefined(typeof(ZoomMode), mode));
			// With a null page index, the comparisons are false and these commands stay disabled.
			GoFirstPage = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = 0, () => model.CurrentPane.CurrentPageIndex > 0);
			GoPreviousPage = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = model.CurrentPane.CurrentPageIndex - 1, () => (model.CurrentPane.CurrentPageIndex ?? 0) > 0);
			// The upper bound uses the throttled PageCountInternal.
			GoNextPage = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = model.CurrentPane.CurrentPageIndex + 1, () => model.CurrentPane.CurrentPageIndex < PageCountInternal - 1);
			GoLastPage = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = PageCountInternal - 1, () => model.CurrentPane.CurrentPageIndex < PageCountInternal - 1);
			GoHistoryBack = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Previous, () => model.CurrentPane.History.HasPrevious);
			GoHistoryNext = new DelegateCommand(() => model.CurrentPane.CurrentPageIndex = model.CurrentPane.History.Next, () => model.CurrentPane.History.HasNext);
			// The print service may be absent, in which case Print stays disabled. Only
			// SystemException is caught, and it is passed to the model's error handling.
			var printService = context.ServiceContainer.GetService<IPrintService>();
			Print = new DelegateCommand(() =>
			{
				try
				{
					if (printService != null && !model.IsDashboard)
						printService.Print(model.Document, model.Report, context, model.PrintingSettings);
				}
				catch (SystemException ex)
				{
					model.HandleError(ex);
				}
			},
									() => printService != null && printService.CanPrint && (model.Document.PageCount ?? 0) > 0 && !model.Report.GalleyMode);
			DisplayFindDialog = new DelegateCommand(() => { model.IsFindDialogVisible = true; }, () => IsUIEnabled);
			ToggleTOC = new DelegateCommand(() =>
			{
				// Hides the sidebar only when it is already showing the TOC; otherwise it shows
				// the sidebar and switches to the TOC tab.
				if (model.IsSidebarVisible)
				{
					if (model.ActiveSidebarPane == SidebarTabs.Toc)
					{
						model.IsSidebarVisible = false;
						return;
					}
				}
				model.IsSidebarVisible = true;
				model.ActiveSidebarPane = SidebarTabs.Toc;
			},
										() => TocEnabled);
			OpenReport = new DelegateCommand(() => { });

			ToggleFindPanel = new DelegateCommand(() => {
				// Visibility is flipped, but the pane is set to Search even when the sidebar is
				// being hidden.
				model.IsSidebarVisible = !model.IsSidebarVisible;
				model.ActiveSidebarPane = SidebarTabs.Search;
			});
			FocusOnPageNumber = new DelegateCommand(() => { PageNumberHasFocus = true; }, () => true);
			SetMouseMode = new DelegateCommand<MouseMode>(mode =>
			{
				model.CurrentPane.MouseMode = mode;
			}, mode => IsUIEnabled);
			// The service may be null; CanExecute then reports false.
			var CopySelectionService = context.ServiceContainer.GetService<ICopySelectionService>();
			CopySelection = new DelegateCommand(() =>
			{
				CopySelectionService.CopySelection(this.Model.Document.CurrentSelection);
			}, () => !this.Model.Document.CurrentSelection.IsEmpty && CopySelectionService != null);
			// Reuses the model's own command instance rather than wrapping it.
			BackToParentReport = model.BackToParent;
			SetTouchMode = new DelegateCommand<TouchMode>(touchMode =>
			{
				model.TouchMode = touchMode;
			});
		}
	}
}
