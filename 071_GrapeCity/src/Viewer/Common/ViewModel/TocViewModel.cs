/*
 * Connects a table-of-contents tree to the viewer model. Bookmarks reads the document's bookmark
 * tree, and outside the design tool a listener re-raises its change when the document's bookmarks
 * change. Choosing a bookmark or a tree node moves the current pane to that bookmark's page index
 * and area. Both selection getters always return an empty value, so no selection is kept here. The
 * two commands ask the report to clear or refresh its bookmarks.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class TocViewModel : ActiveModel
	{
		private readonly ViewerModel _model;

		public TocViewModel(ViewerModel model) 
		{
			if (model == null) throw new ArgumentNullException("model");
			_model = model;
			// In the design tool no listener is added, so no change notification for Bookmarks is
			// raised.
			if (_model.NotInDesignTool)
				_model.Listen(a => a.Document, b => b.Bookmarks, () => RaisePropertyChanged(() => Bookmarks));
			ClearToc = new DelegateCommand(() => _model.Report.ClearBookmarks());
			RefreshToc = new DelegateCommand(() => _model.Report.RefreshBookmarks());
		}

		public TocTreeNode Bookmarks
		{
			get { return _model.Document.Bookmarks; }
		}

		public Bookmark SelectedBookmark
		{
			get { return Bookmark.Empty; }
			set
			{
				// An empty bookmark is ignored and leaves the pane where it is.
				if (value.IsEmpty) return;
				_model.CurrentPane.CurrentPageIndex = value.PageIndex;
				_model.CurrentPane.ScrollArea = value.Area;
				RaisePropertyChanged(() => SelectedBookmark);
			}
		}

		/// <summary>
		/// Unlike SelectedBookmark, this setter raises no change notification.
		/// </summary>
		public TocTreeNode SelectedNode
		{
			get { return null; }
			set
			{
				var node = value;
				// A null node, or a node whose bookmark is empty, leaves the pane unchanged.
				if (node == null) return;
				var bookmark = value.Bookmark;
				if (bookmark.IsEmpty) return;
				_model.CurrentPane.CurrentPageIndex = value.Bookmark.PageIndex;
				_model.CurrentPane.ScrollArea = value.Bookmark.Area;
			}
		}

		/// <summary>
		/// Starts expanded, and every set raises a notification even when the value is unchanged.
		/// </summary>
		private bool _expanded = true;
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

		private object _contextMenu;
		private string _text;
	}
}
