/*
 * Builds the four sidebar pane view models over one shared ViewerModel. It exposes the sidebar's
 * visibility flags, enabled flags and active tab, which read and write state on that model.
 * Listeners on the model re-raise property changes when the values behind those flags change. The
 * table-of-contents flags read false while the bookmark tree is null or its root is a leaf. The
 * parameter flags read false while the report has no parameters, and the setters in both groups
 * ignore writes in those cases. ActiveTabIndex maps tabs to positions 0–3 for index-based tab
 * controls.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class SidebarViewModel : ActiveModel
    {
        private readonly ViewerModel _viewerModel;

        /// <summary>
        /// applicationContext is not checked here, but SearchPanelViewModel throws
        /// ArgumentNullException when it is null.
        /// </summary>
        public SidebarViewModel(IApplicationContext applicationContext, ViewerModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            _viewerModel = model;

            Toc = new TocViewModel(_viewerModel);
            ThumbnailsPane = new ThumbnailsViewModel(_viewerModel, applicationContext);
            SearchPane = new SearchPanelViewModel(_viewerModel, applicationContext);
            ParamsViewModel = new ParametersViewModel(_viewerModel);

            // Subscriptions are skipped inside a design tool, so the properties then raise no
            // change notifications from model updates.
            if (DesignModeDetector.NotInDesignTool)
            {
                SubscribeToModelChanges();
            }
        }

        private void SubscribeToModelChanges()
        {
            // When HasParameters changes, the Parameters tab is abandoned for Thumbs if it is
            // active and the report has lost its parameters. Both parameter flags are then
            // re-raised, because their getters depend on HasParameters.
            _viewerModel
                .Listen(m => m.Report, r => r.HasParameters,
                    () =>
                    {
                        if (!_viewerModel.Report.HasParameters && ActiveTab == SidebarTabs.Parameters)
                        {
                            ActiveTab = SidebarTabs.Thumbs;
                        }

                        RaisePropertyChanged(() => ParamsPanelVisible);
                        RaisePropertyChanged(() => ParamsPanelEnabled);
                    });
            // Loading a different report always returns the sidebar to the Thumbs tab.
            _viewerModel
                .Listen(m => m.Report,
                    () =>
                    {
                        ActiveTab = SidebarTabs.Thumbs;
                    });
            // The table-of-contents getters test the bookmark tree, so a change to the Bookmarks
            // collection can flip both flags.
            _viewerModel
                .ListenCollection(m => m.Document, d => d.Bookmarks,
                    _ =>
                    {
                        RaisePropertyChanged(() => TocPanelVisible);
                        RaisePropertyChanged(() => TocPanelEnabled);
                    });
            _viewerModel
                .Listen(m => m.ActiveSidebarPane,
                    () =>
                    {
                        RaisePropertyChanged(() => ActiveTab);
                    });
            // ActiveTabIndex is derived from the same model value as ActiveTab, so it needs its
            // own notification when ActiveSidebarPane changes.
            _viewerModel
                .Listen(m => m.ActiveSidebarPane,
                    () =>
                    {
                        RaisePropertyChanged(() => ActiveTabIndex);
                    });
            // Each remaining listener forwards one model flag to the property that reads it.
            _viewerModel
                .Listen(m => m.IsParamsPanelEnabled,
                    () =>
                    {
                        RaisePropertyChanged(() => ParamsPanelEnabled);
                    });
            _viewerModel
                .Listen(m => m.IsParamsPanelVisible,
                    () =>
                    {
                        RaisePropertyChanged(() => ParamsPanelVisible);
                    });
            _viewerModel
                .Listen(m => m.IsTocVisible,
                    () =>
                    {
                        RaisePropertyChanged(() => TocPanelVisible);
                    });
            _viewerModel
                .Listen(m => m.IsTocEnabled,
                    () =>
                    {
                        RaisePropertyChanged(() => TocPanelEnabled);
                    });
            _viewerModel
                .Listen(m => m.IsSearchPanelVisible,
                    () =>
                    {
                        RaisePropertyChanged(() => SearchPanelVisible);
                    });
            _viewerModel
                .Listen(m => m.IsSearchPanelEnabled,
                    () =>
                    {
                        RaisePropertyChanged(() => SearchPanelEnabled);
                    });
            _viewerModel
                .Listen(m => m.IsThumbnailPanelVisible,
                    () =>
                    {
                        RaisePropertyChanged(() => ThumbnailPanelVisible);
                    });
            _viewerModel
                .Listen(m => m.IsThumbnailPanelEnabled,
                    () =>
                    {
                        RaisePropertyChanged(() => ThumbnailPanelEnabled);
                    });
        }

        public TocViewModel Toc { get; private set; }

        public ThumbnailsViewModel ThumbnailsPane { get; private set; }

        public SearchPanelViewModel SearchPane { get; private set; }

        public ParametersViewModel ParamsViewModel { get; private set; }

        /// <summary>
        /// Gets or sets whether the table of contents panel is visible in the sidebar.
        /// </summary>
        public bool TocPanelVisible
        {
            // True only when the model flag is set and the root bookmark node exists and is not a
            // leaf. A document whose bookmark root is a leaf reads false even when IsTocVisible is
            // true.
            get
            {
                TocTreeNode bookmarks = _viewerModel.Document.Bookmarks;
                return _viewerModel.IsTocVisible && bookmarks != null && !bookmarks.IsLeaf;
            }
            // Writes are dropped while there is no usable bookmark tree, so the model flag keeps
            // its previous value.
            set
            {
                TocTreeNode bookmarks = _viewerModel.Document.Bookmarks;

                if (bookmarks != null && !bookmarks.IsLeaf)
                {
                    _viewerModel.IsTocVisible = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the table of contents panel is enabled.
        /// </summary>
        public bool TocPanelEnabled
        {
            // Follows the same bookmark rule as TocPanelVisible, applied to the model's enabled
            // flag.
            get
            {
                TocTreeNode bookmarks = _viewerModel.Document.Bookmarks;
                return _viewerModel.IsTocEnabled && bookmarks != null && !bookmarks.IsLeaf;
            }
            set
            {
                TocTreeNode bookmarks = _viewerModel.Document.Bookmarks;

                if (bookmarks != null && !bookmarks.IsLeaf)
                {
                    _viewerModel.IsTocEnabled = value;
                }
            }
        }

        /// <summary>
        /// The thumbnail and search flags pass straight through to the model with no extra
        /// conditions.
        /// </summary>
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
            get
            {
                return _viewerModel.IsSearchPanelVisible;
            }
            set
            {
                _viewerModel.IsSearchPanelVisible = value;
            }
        }

        public bool SearchPanelEnabled
        {
            get
            {
                return _viewerModel.IsSearchPanelEnabled;
            }
            set
            {
                _viewerModel.IsSearchPanelEnabled = value;
            }
        }

        /// <summary>
        /// Reads false and ignores writes whenever the current report has no parameters, whatever
        /// the model flag holds.
        /// </summary>
        public bool ParamsPanelVisible
        {
            get
            {
                return _viewerModel.IsParamsPanelVisible && _viewerModel.Report.HasParameters;
            }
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
            get
            {
                return _viewerModel.IsParamsPanelEnabled && _viewerModel.Report.HasParameters;
            }
            set
            {
                if (_viewerModel.Report.HasParameters)
                {
                    _viewerModel.IsParamsPanelEnabled = value;
                }
            }
        }

        /// <summary>
        /// The tab lives on the model, so the listener on ActiveSidebarPane raises the change for
        /// both ActiveTab and ActiveTabIndex.
        /// </summary>
        public SidebarTabs ActiveTab
        {
            get
            {
                return _viewerModel.ActiveSidebarPane;
            }
            set
            {
                _viewerModel.ActiveSidebarPane = value;
            }
        }

        /// <summary>
        /// For example, setting 2 selects Search, while setting 7 leaves the active tab as it is.
        /// </summary>
        public int ActiveTabIndex
        {
            get { return SidebarTabToIndex(ActiveTab); }
            set { ActiveTab = IndexToSidebar(value); }
        }

        private SidebarTabs IndexToSidebar(int index)
        {
            // An out-of-range index returns the current tab, so the write keeps the selection
            // unchanged.
            if (index < 0 || index > 3)
                return ActiveTab;

            switch (index)
            {
                case 0:
                    return SidebarTabs.Thumbs;
                case 1:
                    return SidebarTabs.Toc;
                case 2:
                    return SidebarTabs.Search;
                case 3:
                    return SidebarTabs.Parameters;
                default:
                    return ActiveTab;
            }
        }

        /// <summary>
        /// Any tab other than Thumbs, Toc or Search maps to 3, the Parameters position, so
        /// IndexToSidebar maps every result back to its tab (Toc → 1 → Toc).
        /// </summary>
        private static int SidebarTabToIndex(SidebarTabs tab)
        {
            switch (tab)
            {
                case SidebarTabs.Thumbs:
                    return 0;
                case SidebarTabs.Toc:
                    return 1;
                case SidebarTabs.Search:
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
