/*
 * Represents one page in the thumbnails list. It supplies that page's view through the given
 * callback, its section paper colour and a one-based caption. Selection maps onto the thumbnails
 * view model's current page index.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ThumbnailItemViewModel : GrapeCity.Viewer.Common.Model.ActiveModel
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
            // Captions are one-based, so page index 0 is shown as "1".
            Caption = (_pageIndex + 1).ToString();
        }

        public PageView View => _getView(_pageIndex);

        public Color PaperColor => _tvm.GetSectionPaperColor(_pageIndex).ToGcColor();

        public string Caption { get; private set; }

        public bool IsSelected
        {
            // Selection is derived from the shared current page index rather than stored, so
            // change notifications have to be raised through RaiseIsSelectedChange.
            get { return _pageIndex == _tvm.CurrentPageIndex; }
            set
            {
                if (value)
                {
                    _tvm.CurrentPageIndex = _pageIndex;
                }

                else if (IsSelected)
                {
                    // Reached only when this item is the selected one, so deselecting an item that
                    // is not current leaves the selection unchanged.
                    _tvm.CurrentPageIndex = -1;
                }
            }
        }

        internal void RaiseIsSelectedChange()
        {
            this.RaisePropertyChanged(() => IsSelected);
        }
    }
}
