/*
 * Holds a chart view's scrollbar object and a manager that keeps a list of scrollable views. On
 * construction, _DvScrollbar stores its view and calls the view's _scrollableViewManager().
 * _ScrollableViewManager gathers views through _addViews and drops them through _removeViews.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization
{
    class _DvScrollbar
    {
        private _DvView ___dvView;
        private List<_ScrollableView> ___xScrollViews;
        private List<_ScrollableView> ___yScrollViews;
        private List<_ScrollableView> ___xyScrollViews;
        public _DvScrollbar(_DvView dvView, dynamic option)
        {
            this.___dvView = dvView;
            this._init();
        }

        private void _init()
        {
            this.___dvView._scrollableViewManager();
        }

        public void update(dynamic option)
        {
        }
        public void dispose()
        {
        }
    }
    class _ScrollableViewManager
    {

        private List<_ScrollableView> ___scrollableViews;
        public _ScrollableViewManager()
        {
            this.___scrollableViews = new List<_ScrollableView>();
        }
        /// <summary>
        /// Appends views in the order given. A null or empty list leaves the stored list as it is,
        /// and a view that is already present is added again.
        /// </summary>
        public void _addViews(List<_ScrollableView> views)
        {
            if (views != null && views.Count > 0)
            {
                this.___scrollableViews.AddRange(views);
            }
        }
        /// <summary>
        /// Rebuilds the list without any view that List.IndexOf finds in the argument, so every
        /// copy of a listed view is dropped. Null or empty input changes nothing.
        /// </summary>
        public void _removeViews(List<_ScrollableView> views)
        {
            if (views != null && views.Count > 0)
            {
                this.___scrollableViews = this.___scrollableViews.Where(delegate (_ScrollableView v)
                {
                    return views.IndexOf(v) == -1;
                }).ToList();
            }
        }
    }
}
