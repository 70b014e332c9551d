/*
 * Selects document items on the selection frame's page and inside its bounds, both while the frame
 * changes and when the selection finishes, passing false to SelectItems each time.
 */
using GrapeCity.QuaveRen.Viewer.Wpf.Common.MVVM;
using System.Windows.Input;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
	public sealed class CopySelectBehavior : SelectionBehaviorBase
	{
		protected override void OnSelectionFrameChanged(GrapeCity.Viewer.Common.Model.Frame f, MouseEventArgs mouseState)
		{
			ViewerModel.Document.SelectItems(f.PageIndex, f.Bounds, false);
		}

		protected override void OnSelectionFinished(Frame currentFrame, MouseButtonEventArgs mouseState)
		{
			ViewerModel.Document.SelectItems(currentFrame.PageIndex, currentFrame.Bounds, false);
		}

		protected override bool CanActivate()
		{
			// The behavior can activate only when a model exists and its mouse mode is Copy.
			return Model != null && Model.MouseMode == MouseMode.Copy;
		}
	}
}
