/*
 * Exposes a viewer model's table of contents to a bound view: the bookmark tree, navigation by
 * selecting a bookmark or tree node, commands that clear or refresh the report's bookmarks, and
 * simple expanded, context-menu and text state. Selection setters move the current pane to the
 * chosen page and area rather than storing anything.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class TocViewModel : ActiveModel
	{
		public TocViewModel(ViewerModel model)
		{
			if (model == null)
				throw new ArgumentNullException(nameof(model));
			_model = model;

			if (dk.NotInDesignTool)
			{
				// Bookmarks has no backing field, so this callback raises its change notification
				// and lets views re-read _model.Document.Bookmarks.
				_model.Listen(a => a.Document, b => b.Bookmarks, () => RaisePropertyChanged(() => Bookmarks));
			}
			ClearToc = new DelegateCommand(() => _model.Report.ClearBookmarks());
			RefreshToc = new DelegateCommand(() => _model.Report.RefreshBookmarks());
		}

		private readonly ViewerModel _model;

		public TocTreeNode Bookmarks => _model.Document.Bookmarks;

		private object _contextMenu;
		public Bookmark SelectedBookmark
		{
			// Always returns Bookmark.Empty, because the setter only navigates and never keeps the
			// value.
			get { return Bookmark.Empty; }
			set
			{
				// An empty bookmark is ignored, leaving the current page and scroll position as
				// they were.
				if (value.IsEmpty)
					return;

				_model.CurrentPane.CurrentPageIndex = value.PageIndex;
				_model.CurrentPane.ScrollArea = value.Area;

				RaisePropertyChanged(() => SelectedBookmark);
			}
		}

			public TocTreeNode SelectedNode
			{
			get { return null; }
			set
			{
				// A null node, or a node whose bookmark is empty, is ignored; unlike
				// SelectedBookmark, no change notification is raised here.
				if (value == null || value.Bookmark.IsEmpty)
					return;

				_model.CurrentPane.CurrentPageIndex = value.Bookmark.PageIndex;
				_model.CurrentPane.ScrollArea = value.Bookmark.Area;
			}
		}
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

		private string _text;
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
