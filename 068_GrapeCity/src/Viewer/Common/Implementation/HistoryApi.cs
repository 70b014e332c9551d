/*
 * Exposes the navigation history of whichever pane is current in the viewer model. The pane is
 * read again on each call, so switching panes takes effect at once. Moving forward or back shifts
 * the history position and sets the pane's current page to the page stored there, doing nothing
 * when no step is available.
 */
using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Implementation
{
    internal class HistoryApi : IHistoryApi
    {
        readonly ViewerModel _viewerModel;
        
        public HistoryApi(ViewerModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            _viewerModel = model;
        }

        private HistoryService CurrentPaneHistory
        {
            get { return _viewerModel.CurrentPane.History; }
        }

        public int Count
        {
            get { return CurrentPaneHistory.Count; }
        }

        public int Position
        {
            get { return CurrentPaneHistory.CurrentElementIndex; }
        }

        /// <summary>
        /// Reading Next advances the history position and raises its change handler before the page
        /// index is set.
        /// </summary>
        public void MoveNext()
        {
            var pane = _viewerModel.CurrentPane;
            var historyService = pane.History;
            if (historyService.HasNext)
                pane.CurrentPageIndex = historyService.Next;
        }

        public void MovePrev()
        {
            var pane = _viewerModel.CurrentPane;
            var historyService = pane.History;
            if (historyService.HasPrevious)
                pane.CurrentPageIndex = historyService.Previous;
        }

        public void Clear()
        {
            CurrentPaneHistory.Clear();
        }
    }
}
