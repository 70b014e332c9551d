/*
 * Selects document items inside a selection frame while the frame is dragged.
 * SelectionBehaviorBase tracks the frame; every change to it and the final frame pass the frame's
 * page index and bounds to the document's item selection, so the selection follows the frame as it
 * moves and ends matching the final frame.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using Point = System.Drawing.Point;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class CopySelectBehavior : SelectionBehaviorBase
    {
        public CopySelectBehavior(Func<bool> canActivate, BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, IBehaviorsHost host)
            : base (canActivate, view, getModels, host)
        { }

        #region Overrides of SelectionBehaviorBase

        protected override void OnSelectionFrameChanged(Frame f, BehaviorMouseEventArgs mouseState)
        {
            Viewer.Document.SelectItems(f.PageIndex, f.Bounds, false);
        }

        protected override void OnSelectionFinished(Frame currentFrame, BehaviorMouseEventArgs mouseState)
        {
            Viewer.Document.SelectItems(currentFrame.PageIndex, currentFrame.Bounds, false);
        }
        #endregion
    }
}
