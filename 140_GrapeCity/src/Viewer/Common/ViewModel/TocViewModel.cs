/*
 * Exposes the document's table of contents to a view and turns a chosen bookmark into navigation
 * on the viewer model's current pane. Bookmarks are read straight from the model, and their change
 * notification is wired only outside a design tool. The clear and refresh commands forward to the
 * model's report.
 */
using System;
using System.ComponentModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Rendering.Components.ToC;


namespace GrapeCity.Viewer.Common.ViewModel
{
  /// <summary>
  /// Represents Toc model.
  /// </summary>
  public class TocViewModel : ActiveModel
  {
    private readonly ViewerModel _model;
    private object _contextMenu;
    private string _text;
    /// <summary>
    /// The table of contents starts out expanded.
    /// </summary>
    private bool _expanded = true;

    public TocViewModel(ViewerModel model)
    {
      if (model == null)
        throw new ArgumentNullException("model");
      _model = model;

      if (GrapeCity.QuaveRen.Viewer.Common.Internal.DesignHelper.NotInDesignTool)
      {
        _model.Listen(a => a.Document, b => b.Bookmarks, () => RaisePropertyChanged(() => AllBookmarks));
      }

      ClearToc = new DelegateCommand(() => _model.Report.ClearBookmarks());
      RefreshToc = new DelegateCommand(() => _model.Report.RefreshBookmarks());
    }

    /// <summary>
    /// Protected ctor for derived view models
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected TocViewModel(TocViewModel toc):this(toc._model) {}
    
    /// <summary>
    /// All available bookmarks
    /// </summary>
    public TocTreeNode AllBookmarks
    {
      get { return _model.Document.Bookmarks; }
    }

    /// <summary>
    /// Selected bookmark
    /// </summary>
    public TocTreeNode SelectedBookmark
    {
      // Returns a new node with an empty name on every read, so the getter never reflects the
      // bookmark last set.
      get { return new TocTreeNode(string.Empty); }

      set
      {
        // A null value or a node with an empty name changes nothing; otherwise the one-based
        // bookmark page becomes a zero-based index, e.g. page 3 becomes index 2, and the pane
        // scrolls to the bookmark's area.
        switch (value)
        {
          case TocTreeNode node:
            switch (value.Name)
            {
              case var name when !string.IsNullOrEmpty(name):
                _model.CurrentPane.CurrentPageIndex = value.Page - 1;
                _model.CurrentPane.ScrollArea = value.Area;
                RaisePropertyChanged(() => SelectedBookmark);
                break;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Toc expanded?
    /// </summary>
    public bool Expanded
    {
      get { return _expanded; }
      set
      {
        _expanded = value;
        RaisePropertyChanged(() => Expanded);
      }
    }

    public IDelegateCommand ClearToc { get; private set; }

    public IDelegateCommand RefreshToc { get; private set; }

    public object ContextMenu
    {
      get { return _contextMenu; }
      set { _contextMenu = value; RaisePropertyChanged(() => ContextMenu); }
    }

    public string Text
    {
      get { return _text; }
      set { _text = value;  RaisePropertyChanged(()=>Text); }
    }
  }
}
