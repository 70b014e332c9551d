/*
 * Builds the sidebar from table-of-contents, thumbnail, search and parameter view models sharing
 * one viewer model, and exposes each pane's visibility and enabled state as pass-through
 * properties over that model. Listeners on the model re-raise notifications for these properties,
 * so bindings refresh when the flags, the report or the document's bookmarks change. The
 * table-of-contents and parameter properties also depend on content: they read false and ignore
 * writes when there is no bookmark tree with children or the report has no parameters. The active
 * tab lives on the model and is also offered as a numeric index.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class SidebarViewModel : ActiveModel
	{
		private readonly ViewerModel _viewerModel;


		public SidebarViewModel(IApplicationContext applicationContext, ViewerModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			_viewerModel = model;

			Toc = new TocViewModel(_viewerModel);
			ThumbnailsPane = new ThumbnailsViewModel(_viewerModel, applicationContext);
			SearchPane = new SearchPanelViewModel(_viewerModel, applicationContext);
			ParamsViewModel = new ParametersViewModel(_viewerModel);
			if (DesignHelper.NotInDesignTool)
				SubscribeToModelChanges();
		}
		
		/// <summary>
		/// Subscriptions are made only outside design tools; without them the derived properties
		/// below would not notify when the model changes.
		/// </summary>
		private void SubscribeToModelChanges()
		{
				_viewerModel.Listen(m => m.Report, r => r.HasParameters, () =>
				{
					// Losing parameters while the Parameters tab is active falls back to Thumbs;
					// both parameter properties are re-raised because their values include
					// HasParameters.
					if (!_viewerModel.Report.HasParameters && ActiveTab == SidebarTabs.Parameters)
					{
						ActiveTab = SidebarTabs.Thumbs;
					}
					RaisePropertyChanged(() => ParamsPanelVisible);
					RaisePropertyChanged(() => ParamsPanelEnabled);
				});

				// Any report replacement resets the active tab to Thumbs.
				_viewerModel.Listen(m => m.Report, () => { ActiveTab = SidebarTabs.Thumbs; });

				// Bookmark changes alter the leaf test used by the TOC properties, so both are
				// re-raised.
				_viewerModel.ListenCollection(m => m.Document, d => d.Bookmarks, _ =>
				{
					RaisePropertyChanged(() => TocPanelVisible);
					RaisePropertyChanged(() => TocPanelEnabled);
				});
				// ActiveTab and ActiveTabIndex both derive from ActiveSidebarPane, so each gets
				// its own notification.
				_viewerModel.Listen(m => m.ActiveSidebarPane, () => RaisePropertyChanged(() => ActiveTab));
				_viewerModel.Listen(m => m.ActiveSidebarPane, () => RaisePropertyChanged(() => ActiveTabIndex));
				_viewerModel.Listen(m => m.IsParamsPanelEnabled, () => RaisePropertyChanged(() => ParamsPanelEnabled));
				_viewerModel.Listen(m => m.IsParamsPanelVisible, () => RaisePropertyChanged(() => ParamsPanelVisible));
				_viewerModel.Listen(m => m.IsTocVisible, () => RaisePropertyChanged(() => TocPanelVisible));
				_viewerModel.Listen(m => m.IsTocEnabled, () => RaisePropertyChanged(() => TocPanelEnabled));
				_viewerModel.Listen(m => m.IsSearchPanelVisible, () => RaisePropertyChanged(() => SearchPanelVisible));
				_viewerModel.Listen(m => m.IsSearchPanelEnabled, () => RaisePropertyChanged(() => SearchPanelEnabled));
				_viewerModel.Listen(m => m.IsThumbnailPanelVisible, () => RaisePropertyChanged(() => ThumbnailPanelVisible));
				_viewerModel.Listen(m => m.IsThumbnailPanelEnabled, () => RaisePropertyChanged(() => ThumbnailPanelEnabled));
		}

		/// <summary>
		/// Replaces the TOC view model without raising a change notification for Toc.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ReplaceTocViewModel(TocViewModel toc)
		{
			Toc = toc;
		}

		public TocViewModel Toc { get; private set; }

		public ThumbnailsViewModel ThumbnailsPane { get; private set; }

		public SearchPanelViewModel SearchPane { get; private set; }
        
		public ParametersViewModel ParamsViewModel { get; private set; }

		public bool TocPanelVisible
		{
			get
			{
				var bookmarksTree = _viewerModel.Document.Bookmarks;
				// True only when the flag is set and a bookmark tree with children exists; a null
				// tree yields null == false, which is false.
				return _viewerModel.IsTocVisible && bookmarksTree?.IsLeaf == false;
			}
			set
			{
				var bookmarksTree = _viewerModel.Document.Bookmarks;
				// Writes are dropped when there is no bookmark tree or it is a leaf, so the stored
				// flag keeps its old value.
				if (bookmarksTree != null && !bookmarksTree.IsLeaf)
				{
					_viewerModel.IsTocVisible = value;
				}
			}
		}

		public bool TocPanelEnabled
		{
			get
			{
				var bookmarksTree = _viewerModel.Document.Bookmarks;
				return _viewerModel.IsTocEnabled && bookmarksTree?.IsLeaf == false;
			}
			set
			{
				var bookmarksTree = _viewerModel.Document.Bookmarks;
				if (bookmarksTree != null && !bookmarksTree.IsLeaf)
				{
					_viewerModel.IsTocEnabled = value;
				}
			}
		}

		public bool ThumbnailPanelVisible
		{
			get
			{
				return _viewerModel.IsThumbnailPanelVisible;
			}
			set
			{
				_viewerModel.IsThumbnailPanelVisible = value;
			}
		}

		public bool ThumbnailPanelEnabled
		{
			get
			{
				return _viewerModel.IsThumbnailPanelEnabled;
			}
			set
			{
				_viewerModel.IsThumbnailPanelEnabled = value;
			}
		}

		public bool SearchPanelVisible
		{
			get { return _viewerModel.IsSearchPanelVisible; }
			set { _viewerModel.IsSearchPanelVisible = value; }
		}

		public bool SearchPanelEnabled
		{
			get { return _viewerModel.IsSearchPanelEnabled; }
			set { _viewerModel.IsSearchPanelEnabled = value; }
		}

		public bool ParamsPanelVisible
		{
			// Parameter properties read false and ignore writes when the report has no parameters.
			get { return _viewerModel.IsParamsPanelVisible && _viewerModel.Report.HasParameters; }
			set
			{
				if (_viewerModel.Report.HasParameters)
				{
					_viewerModel.IsParamsPanelVisible = value;
				}
			}
		}

		public bool ParamsPanelEnabled
		{
			get { return _viewerModel.IsParamsPanelEnabled && _viewerModel.Report.HasParameters; }
			set
			{
				if (_viewerModel.Report.HasParameters)
				{
					_viewerModel.IsParamsPanelEnabled = value;
				}
			}
		}

		public SidebarTabs ActiveTab
		{
			get { return _viewerModel.ActiveSidebarPane; }
			set { _viewerModel.ActiveSidebarPane = value; }
		}

		public int ActiveTabIndex
		{
			get => SidebarTabToIndex(ActiveTab);
			set => ActiveTab = IndexToSidebar(value);
		}

		private SidebarTabs IndexToSidebar(int index)
		{
			// Indexes outside 0 to 3 return the current tab, so setting ActiveTabIndex to 5 while
			// Search is active leaves Search selected.
			if (index < 0 || index > 3)
				return ActiveTab;
			return index switch
			{
				0 => SidebarTabs.Thumbs,
				1 => SidebarTabs.Toc,
				2 => SidebarTabs.Search,
				3 => SidebarTabs.Parameters,
				_ => ActiveTab,
			};
		}

		private static int SidebarTabToIndex(SidebarTabs tab)
		{
			// Any tab other than the first three maps to 3, the Parameters index.
			return tab switch
			{
				SidebarTabs.Thumbs => 0,
				SidebarTabs.Toc => 1,
				SidebarTabs.Search => 2,
				_ => 3,
			};
		}
	}
}
