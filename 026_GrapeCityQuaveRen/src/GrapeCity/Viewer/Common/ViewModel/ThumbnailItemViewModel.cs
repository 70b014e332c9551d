/*
 * Represents one thumbnail with its page index, a one-based caption and a view rendered on demand
 * through the supplied delegate. Selection is not stored but derived from the parent's
 * CurrentPageIndex, so the parent must call RaiseIsSelectedChange when the selection moves.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ThumbnailItemViewModel : ActiveModel
    {
        private readonly ThumbnailsViewModel _tvm;
        private readonly Func<int, PageView> _getView;
        private readonly int _pageIndex;
        /// <summary>
        /// Caption is one-based: page index 0 gives "1", and index 9 gives "10".
        /// </summary>
        internal ThumbnailItemViewModel(int pageIndex, ThumbnailsViewModel tvm, Func<int, PageView> getView)
        {
            if (tvm == null)
                throw new ArgumentNullException(nameof(tvm));
            if(getView == null)
                throw new ArgumentNullException(nameof(getView));
            _tvm = tvm;
            _getView = getView;
            _pageIndex = pageIndex;
            Caption = (_pageIndex + 1).ToString();
        }
        public PageView View
        {
            // Calls the delegate on every read, so each read renders the page again at the
            // parent's current zoom.
            get { return _getView(_pageIndex); }
        }

        public Color PaperColor
        {
            get { return _tvm.PaperColor; }
        }

        public String Caption { get; private set; }

        public Boolean IsSelected
        {
            get { return _pageIndex == _tvm.CurrentPageIndex; }
            // Setting true selects this page. Setting false clears the selection only when this
            // page is the selected one, so deselecting another item leaves the current selection
            // alone.
            set
            {
                if (value)
                    _tvm.CurrentPageIndex = _pageIndex;
                else if (IsSelected)
                    _tvm.CurrentPageIndex = -1;
            }
        }

        /// <summary>
        /// Called by the parent when the selection moves, because IsSelected has no backing field
        /// whose setter could raise this.
        /// </summary>
        internal void RaiseIsSelectedChange()
        {
            RaisePropertyChanged(() => IsSelected);
        }
    }
}
