/*
 * Exposes the document's bookmark tree and turns a bookmark or tree node chosen in the view into
 * navigation. Navigation sets the current pane's page index and then its scroll area. The
 * selection getters return Bookmark.Empty and null, so each set acts as a navigation request
 * rather than stored state. ClearToc and RefreshToc forward to the report's bookmark methods.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class TocViewModel : ActiveModel
    {
        private readonly ViewerModel _model;
        private object _contextMenu;
        private string _text;
        private bool _expanded = true;
        public TocViewModel(ViewerModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            _model = model;

            // Bookmarks change notifications are wired only outside a design tool.
            if (DesignModeDetector.NotInDesignTool)
                _model.Listen(a => a.Document,
                              b => b.Bookmarks,
                              () => RaisePropertyChanged(() => Bookmarks));

            ClearToc = new DelegateCommand(() => { _model.Report.ClearBookmarks(); });
            RefreshToc = new DelegateCommand(() => { _model.Report.RefreshBookmarks(); });
        }

        public TocTreeNode Bookmarks
        {
            get { return _model.Document.Bookmarks; }
        }

        /// <summary>
        /// Reads always return Bookmark.Empty. Setting an empty bookmark is ignored; otherwise the
        /// page is set before the area, and a change notification follows.
        /// </summary>
        public Bookmark SelectedBookmark
        {
            get { return Bookmark.Empty; }
            set
            {
                if (value.IsEmpty)
                    return;
                _model.CurrentPane.CurrentPageIndex = value.PageIndex;
                _model.CurrentPane.ScrollArea = value.Area;
                RaisePropertyChanged(() => SelectedBookmark);
            }
        }

        /// <summary>
        /// Reads always return null. A null node or a node with an empty bookmark is ignored, and
        /// unlike SelectedBookmark no notification is raised.
        /// </summary>
        public TocTreeNode SelectedNode
        {
            get { return null; }
            set
            {
                if (value == null || value.Bookmark.IsEmpty)
                    return;
                _model.CurrentPane.CurrentPageIndex = value.Bookmark.PageIndex;
                _model.CurrentPane.ScrollArea = value.Bookmark.Area;
            }
        }

        public Boolean Expanded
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
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }
    }
}
