/*
 * Selects document items under a dragged rectangle, for copying. On every frame change and again
 * on release, the current selection is cleared and the items inside the frame's bounds on its page
 * are selected, so the selection always matches the latest rectangle. It activates only in
 * CopySelect mouse mode.
 */
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public sealed class CopySelectBehavior : SelectionBehaviorBase
    {
        protected override void OnSelectionFrameChanged(Frame f, MouseEventArgs mouseState)
        {
            ViewerModel.Document.ClearSelection();
            ViewerModel.Document.SelectItems(f.PageIndex, f.Bounds);
        }
        
        protected override void OnSelectionFinished(Frame currentFrame, MouseButtonEventArgs mouseState)
        {
            ViewerModel.Document.ClearSelection();
            ViewerModel.Document.SelectItems(currentFrame.PageIndex, currentFrame.Bounds);
        }

        protected override bool CanActivate()
        {
            return Model != null && Model.MouseMode == MouseMode.CopySelect;
        }
    }
}
