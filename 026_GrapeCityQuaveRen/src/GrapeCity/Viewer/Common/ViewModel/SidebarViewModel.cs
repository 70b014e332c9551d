/*
 * Exposes the viewer model's sidebar state to the view. It builds four child panes for table of
 * contents, thumbnails, search and parameters over one shared ViewerModel. Its visibility, enabled
 * and active-tab properties read and write model flags directly. The TOC flags are gated on a
 * non-leaf bookmark tree and the parameter flags on the report having parameters: while a gate is
 * closed the getters return false and the setters ignore writes. Outside a design tool it listens
 * to the model and raises PropertyChanged for the matching properties, moving the active tab to
 * thumbnails when the report changes or loses its parameters.
 */
using System.Collections.Specialized;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public class SidebarViewModel : ActiveModel
  {
    private readonly ViewerModel _viewerModel;

    public SidebarViewModel(IApplicationContext applicationContext, ViewerModel model)
    {
      _viewerModel = model ?? throw new System.ArgumentNullException(nameof(model));

      Toc = new TocViewModel(_viewerModel);
      ThumbnailsPane = new ThumbnailsViewModel(_viewerModel, applicationContext);
      SearchPane = new SearchPanelViewModel(_viewerModel, applicationContext);
      ParamsViewModel = new ParametersViewModel(_viewerModel);

      // In a design tool no listeners are registered, so model changes are not forwarded as
      // property notifications.
      if (DesignModeDetector.NotInDesignTool)
        SubscribeToModelChanges();
    }

    private void SubscribeToModelChanges()
    {
      // Both parameter properties depend on HasParameters, so both are raised; an active
      // Parameters tab is switched to Thumbs first once parameters disappear.
      _viewerModel.Listen(m => m.Report, r => r.HasParameters, () =>
      {
        if (!_viewerModel.Report.HasParameters)
        {
          //hide parameters tab if it's active
          if (ActiveTab == SidebarTabs.Parameters)
            ActiveTab = SidebarTabs.Thumbs;
        }
        //update visible tabs
        RaisePropertyChanged(() => ParamsPanelVisible);
        RaisePropertyChanged(() => ParamsPanelEnabled);
      });
      // Any report replacement returns the sidebar to the thumbnails tab.
      _viewerModel.Listen(m => m.Report, () =>
      {
        ActiveTab = SidebarTabs.Thumbs;
      });
      // Bookmark changes can flip the TOC getters because they depend on the tree's IsLeaf state.
      _viewerModel.ListenCollection(m => m.Document, d => d.Bookmarks, (NotifyCollectionChangedEventArgs _) =>
      {
        RaisePropertyChanged(() => TocPanelVisible);
        RaisePropertyChanged(() => TocPanelEnabled);
      });

      // ActiveTab and ActiveTabIndex both read ActiveSidebarPane, so each gets a listener on it.
      _viewerModel.Listen(m => m.ActiveSidebarPane, () =>
      {
        RaisePropertyChanged(() => ActiveTab);
      });

      _viewerModel.Listen(m => m.ActiveSidebarPane, () =>
      {
        RaisePropertyChanged(() => ActiveTabIndex);
      });

      _viewerModel.Listen(m => m.IsParamsPanelEnabled, () =>
      {
        RaisePropertyChanged(() => ParamsPanelEnabled);
      });

      _viewerModel.Listen(m => m.IsParamsPanelVisible, () =>
      {
        RaisePropertyChanged(() => ParamsPanelVisible);
      });

      _viewerModel.Listen(m => m.IsTocVisible, () =>
      {
        RaisePropertyChanged(() => TocPanelVisible);
      });

      _viewerModel.Listen(m => m.IsTocEnabled, () =>
      {
        RaisePropertyChanged(() => TocPanelEnabled);
      });

      _viewerModel.Listen(m => m.IsSearchPanelVisible, () =>
      {
        RaisePropertyChanged(() => SearchPanelVisible);
      });

      _viewerModel.Listen(m => m.IsSearchPanelEnabled, () =>
      {
        RaisePropertyChanged(() => SearchPanelEnabled);
      });

      _viewerModel.Listen(m => m.IsThumbnailPanelVisible, () =>
      {
        RaisePropertyChanged(() => ThumbnailPanelVisible);
      });

      _viewerModel.Listen(m => m.IsThumbnailPanelEnabled, () =>
      {
        RaisePropertyChanged(() => ThumbnailPanelEnabled);
      });
    }

    public TocViewModel Toc { get; private set; }

    public ThumbnailsViewModel ThumbnailsPane { get; private set; }

    public SearchPanelViewModel SearchPane { get; private set; }

    public ParametersViewModel ParamsViewModel { get; private set; }

    public bool TocPanelVisible
    {
      get
      {
        var toc = _viewerModel.Document.Bookmarks;
        // For example, IsTocVisible true with null Bookmarks still yields false.
        return _viewerModel.IsTocVisible && toc != null && !toc.IsLeaf;
      }
      set
      {
        var toc = _viewerModel.Document.Bookmarks;
        // With no bookmark tree, or a leaf one, the write is dropped and the model flag keeps its
        // previous value.
        if (toc != null && !toc.IsLeaf)
          _viewerModel.IsTocVisible = value;
      }
    }

    public bool TocPanelEnabled
    {
      get
      {
        var toc = _viewerModel.Document.Bookmarks;
        return _viewerModel.IsTocEnabled && toc != null && !toc.IsLeaf;
      }
      set
      {
        var toc = _viewerModel.Document.Bookmarks;
        if (toc != null && !toc.IsLeaf)
          _viewerModel.IsTocEnabled = value;
      }
    }

    public bool ThumbnailPanelVisible
    {
      get { return _viewerModel.IsThumbnailPanelVisible; }
      set { _viewerModel.IsThumbnailPanelVisible = value; }
    }

    public bool ThumbnailPanelEnabled
    {
      get { return _viewerModel.IsThumbnailPanelEnabled; }
      set { _viewerModel.IsThumbnailPanelEnabled = value; }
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
      // Visible only when the model flag is set and the report has parameters; the setter is gated
      // the same way.
      get { return _viewerModel.IsParamsPanelVisible && _viewerModel.Report.HasParameters; }
      set
      {
        if (_viewerModel.Report.HasParameters)
          _viewerModel.IsParamsPanelVisible = value;
      }
    }

    public bool ParamsPanelEnabled
    {
      get { return _viewerModel.IsParamsPanelEnabled && _viewerModel.Report.HasParameters; }
      set
      {
        if (_viewerModel.Report.HasParameters)
          _viewerModel.IsParamsPanelEnabled = value;
      }
    }

    public SidebarTabs ActiveTab
    {
      get { return _viewerModel.ActiveSidebarPane; }
      set { _viewerModel.ActiveSidebarPane = value; }
    }

    /// <summary>
    /// Maps tabs to positions Thumbs 0, Toc 1, Search 2, Parameters 3 and back.
    /// </summary>
    public int ActiveTabIndex
    {
      get { return SidebarTabToIndex(ActiveTab); }
      set { ActiveTab = IndexToSidebar(value); }
    }

    private SidebarTabs IndexToSidebar(int index)
    {
      // An index outside 0 to 3, e.g. -1 or 4, returns the current tab, so assigning it leaves the
      // selection unchanged.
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
        // Every tab not matched above, including Parameters, maps to 3.
        default:
          return 3;
      }
    }
  }
}
