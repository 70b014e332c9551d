/*
 * Exposes the document's bookmark tree and turns the selection of a bookmark or tree node into
 * navigation: the current pane's page index and scroll area are set from that bookmark. The
 * selection getters return Bookmark.Empty and null, so no selection is stored here. Commands clear
 * or refresh the report's bookmarks. Outside design tools, changes to the document's bookmarks
 * raise Bookmarks.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class TocViewModel : ActiveModel
    {
        readonly ViewerModel _model;

        public TocViewModel(ViewerModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            _model = model;

            if (DesignModeDetector.NotInDesignTool)
                _model.Listen(a => a.Document, b => b.Bookmarks, () => RaisePropertyChanged(() => Bookmarks));

            ClearToc = new DelegateCommand(() => _model.Report.ClearBookmarks());
            RefreshToc = new DelegateCommand(() => _model.Report.RefreshBookmarks());
        }

        public TocTreeNode Bookmarks => _model.Document.Bookmarks;

        public Bookmark SelectedBookmark
        {
            get => Bookmark.Empty;
            set
            {
                // Empty bookmarks carry no target and are ignored.
                if (value.IsEmpty)
                    return;
                _model.CurrentPane.CurrentPageIndex = value.PageIndex;
                _model.CurrentPane.ScrollArea = value.Area;
                // Raising the change makes bound views read Bookmark.Empty back, so the same
                // bookmark can be chosen again.
                RaisePropertyChanged(() => SelectedBookmark);
            }
        }

        public TocTreeNode SelectedNode
        {
            get => null;
            set
            {
                // A null node or a node without a bookmark, such as a pure grouping entry, causes
                // no navigation.
                if (value == null || value.Bookmark.IsEmpty)
                    return;
                _model.CurrentPane.CurrentPageIndex = value.Bookmark.PageIndex;
                _model.CurrentPane.ScrollArea = value.Bookmark.Area;
            }
        }

        bool _expanded = true;

        public bool Expanded
        {
            get => _expanded;
            set
            {
                _expanded = value;
                RaisePropertyChanged(() => Expanded);
            }
        }

        public IDelegateCommand ClearToc { get; private set; }

        public IDelegateCommand RefreshToc { get; private set; }

        object _contextMenu;

        string _text ;

        public object ContextMenu
        {
            get => _contextMenu;
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }
    }
}
