/*
 * Represents one page in a thumbnail list. The page view is fetched through the supplied delegate
 * on every read, and selection maps onto the parent ThumbnailsViewModel's CurrentPageIndex.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ThumbnailItemViewModel : ActiveModel
	{
		private readonly ThumbnailsViewModel _tvm;
		private readonly Func<int, PageView> _getView;
		private readonly int _pageIndex;

		internal ThumbnailItemViewModel(int pageIndex, ThumbnailsViewModel tvm, Func<int, PageView> getView)
		{
			if (tvm == null)
				throw new ArgumentNullException("tvm");
			if (getView == null)
				throw new ArgumentNullException("getView");
			_tvm = tvm;
			_getView = getView;
			_pageIndex = pageIndex;
			// The caption is one-based: page index 0 gives "1".
			Caption = (_pageIndex + 1).ToString();
		}

		public PageView View
		{
			get { return _getView(_pageIndex); }
		}

		public Color PaperColor
		{
			get { return _tvm.PaperColor; }
		}

		public string Caption { get; private set; }

		public bool IsSelected
		{
			get { return _pageIndex == _tvm.CurrentPageIndex; }
			set
			{
				// Setting true makes this page current. Setting false clears the current page only
				// if this item is the selected one, so deselecting another item does not clear it.
				if (value)
				{
					_tvm.CurrentPageIndex = _pageIndex;
				}
				else
				{
					if (IsSelected)
						_tvm.CurrentPageIndex = -1;
				}
			}
		}

		/// <summary>
		/// IsSelected is derived rather than stored, so it raises no change on its own; this method
		/// lets the owner signal that change.
		/// </summary>
		internal void RaiseIsSelectedChange()
		{
			RaisePropertyChanged(() => IsSelected);
		}
	}
}
