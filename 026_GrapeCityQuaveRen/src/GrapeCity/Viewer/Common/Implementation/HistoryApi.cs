using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Implementation
{
    /// <summary>
    /// Models history of viewed pages.
    /// </summary>
    internal class HistoryApi : IHistoryApi
    {
        private readonly ViewerModel _viewerModel;

        public HistoryApi(ViewerModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _viewerModel = model;
        }

        /// <summary>
        /// Every member reads the pane current at call time, so switching panes switches the
        /// history being used.
        /// </summary>
        private HistoryService CurrentPaneHistory
        {
            get
            {
                return this._viewerModel.CurrentPane.History;
            }
        }

        /// <summary>
        /// Gets history items count.
        /// </summary>       
        public int Count
        {
            get{
                return this.CurrentPaneHistory.Count;
            }
        }
   
        /// <summary>
        /// Gets history position index.
        /// </summary>
        public int Position
        {
            get
            {
                return this.CurrentPaneHistory.CurrentElementIndex;
            }
        }
      
        /// <summary>
        /// Moves history to next item and sets view to corresponding page number.
        /// </summary>
        public void MoveNext()
        {
            var reportPane = this._viewerModel.CurrentPane;
            var nextPageNumber = reportPane.History;
            if (nextPageNumber.HasNext)
            {
                // Reading Next moves the history cursor and raises its change event before the
                // page index is set.
                reportPane.CurrentPageIndex = nextPageNumber.Next;
            }
        }

        /// <summary>
        /// Moves history to prev item and sets view to corresponding page number.
        /// </summary>
        public void MovePrev()
        {
            var reportPane = this._viewerModel.CurrentPane;
            var prevPageNumber = reportPane.History;
            if (prevPageNumber.HasPrevious)
            {
                reportPane.CurrentPageIndex =  prevPageNumber.Previous;
            }
        }

        /// <summary>
        /// Clears history.
        /// </summary>
        public void Clear()
        {
            this.CurrentPaneHistory.Clear();
        }
    }
}
