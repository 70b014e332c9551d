/*
 * Selects the document items inside the selection frame on the frame's page. It does this each
 * time the frame changes during a drag and once more when the selection finishes, so the selection
 * follows the frame as it moves.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class CopySelectBehavior : SelectionBehaviorBase
	{
		public CopySelectBehavior(Func<bool> canActivate, BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, IBehaviorsHost host)
			: base(canActivate, view, getModels, host)
		{
		}

		protected override void OnSelectionFrameChanged(Frame f, BehaviorMouseEventArgs mouseState)
		{
			Viewer.Document.SelectItems(f.PageIndex, f.Bounds, false);
		}

		protected override void OnSelectionFinished(Frame currentFrame, BehaviorMouseEventArgs mouseState)
		{
			Viewer.Document.SelectItems(currentFrame.PageIndex, currentFrame.Bounds, false);
		}
	}
}
