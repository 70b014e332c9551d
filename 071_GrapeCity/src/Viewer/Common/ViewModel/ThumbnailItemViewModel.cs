/*
 * Represents one page in the thumbnail strip by its zero-based index and defers the rendered view,
 * paper colour and selection to the owning thumbnails view model. Selection has no field of its
 * own: it is the comparison of this index with the owner's current page index. The owner calls
 * RaiseIsSelectedChange when that index moves, so bindings re-read IsSelected.
 */
using System;
using System.Linq.Expressions;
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
			if (tvm == null) throw new ArgumentNullException("tvm");
			if (getView == null) throw new ArgumentNullException("getView");
            _tvm = tvm;
			_getView = getView;
		    _pageIndex = pageIndex;
			// The caption is one-based, so page index 0 shows as "1".
			Caption = (_pageIndex + 1).ToString();
		}

		public PageView View
		{
            // Calls the delegate with this item's index on every read; the result is not cached
            // here.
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
                // True always makes this page the owner's current page, whatever was selected
                // before.
                if (value)
                {
                    _tvm.CurrentPageIndex = _pageIndex;
                }
                else if (IsSelected)
                {
                    // False is honoured only by the selected item. It clears the pane's current
                    // page, which also resets the strip's tracked selection.
                    _tvm.CurrentPageIndex = -1;
                }
            }
        }

	    /// <summary>
	    /// IsSelected has no backing field to notify from, so the owner calls this for both the old
	    /// and the new selected item.
	    /// </summary>
	    internal void RaiseIsSelectedChange()
        {
            RaisePropertyChanged(() => IsSelected);
        }
    }
}
