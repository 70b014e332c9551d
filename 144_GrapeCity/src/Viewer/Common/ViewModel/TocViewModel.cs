/*
 * Exposes the document's bookmark tree and turns bookmark or node selection into navigation of the
 * current pane on the shared ViewerModel. The selection properties hold no state: setting them
 * moves the pane's current page and scroll area, and their getters always return an empty value.
 * Clear and refresh commands delegate to the report.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class TocViewModel : ActiveModel
	{
		readonly ViewerModel _model;
		object _contextMenu;
		string _text;
		/// <summary>
		/// The tree starts expanded.
		/// </summary>
		bool _expanded = true;

		public TocViewModel(ViewerModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");
			_model = model;

			if (DesignModeDetector.NotInDesignTool)
				_model.Listen(a => a.Document, b => b.Bookmarks, () => RaisePropertyChanged(() => Bookmarks));
			ClearToc = new DelegateCommand(() => _model.Report.ClearBookmarks());
			RefreshToc = new DelegateCommand(() => _model.Report.RefreshBookmarks());
		}

        public TocTreeNode Bookmarks
        {
            get{return _model.Document.Bookmarks;}
        }

        public Bookmark SelectedBookmark
        {
            get
            {
                // Always empty, so selecting a bookmark only triggers navigation and stores
                // nothing.
                return Bookmark.Empty;
            }
            set
            {
                // Empty bookmarks are ignored and raise no notification.
                if (value.IsEmpty)
                    return; 
                // Page is set before the scroll area so the area applies to the new page.
                _model.CurrentPane.CurrentPageIndex = value.PageIndex;
                _model.CurrentPane.ScrollArea = value.Area;
                RaisePropertyChanged(() => SelectedBookmark);
            }
        }

        public TocTreeNode SelectedNode
        {
            get
            {
                return null;
            }
            set
            {
                // Null nodes and nodes without a bookmark are ignored; unlike SelectedBookmark, no
                // change notification is raised.
                if (value == null || value.Bookmark.IsEmpty)
                    return; 
                _model.CurrentPane.CurrentPageIndex = value.Bookmark.PageIndex;
                _model.CurrentPane.ScrollArea = value.Bookmark.Area;
            }
        }

		public bool Expanded
		{
			get{ return _expanded; }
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
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				RaisePropertyChanged(() => Text);
			}
		}
	}
}
