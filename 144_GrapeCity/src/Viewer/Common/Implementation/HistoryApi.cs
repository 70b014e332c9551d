/*
 * Exposes back and forward navigation over whichever pane the ViewerModel currently reports,
 * reading the pane afresh on each call so that a pane switch also switches the history being read
 * or moved. Moving reads HistoryService.Next or Previous, which shifts the history cursor, and
 * then writes the returned page to the pane.
 */
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Implementation
{
    class HistoryApi : IHistoryApi
    {
        readonly ViewerModel _viewerModel;

        public HistoryApi(ViewerModel model)
        {
            if (model == null)
                throw new System.ArgumentNullException("model");
            _viewerModel = model;
        }

        HistoryService CurrentPaneHistory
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

        public void MoveNext()
        {
            ReportPaneModel pane = _viewerModel.CurrentPane;
            HistoryService paneHistory = pane.History;
            // The guard keeps Next from throwing at the newest entry, because reading Next
            // advances the cursor before the page index is set.
            if (paneHistory.HasNext)
                pane.CurrentPageIndex = paneHistory.Next;
        }

        public void MovePrev()
        {
            ReportPaneModel pane = _viewerModel.CurrentPane;
            HistoryService paneHistory = pane.History;
            if (paneHistory.HasPrevious)
                pane.CurrentPageIndex = paneHistory.Previous;
        }

        public void Clear()
        {
            CurrentPaneHistory.Clear();
        }
    }
}
