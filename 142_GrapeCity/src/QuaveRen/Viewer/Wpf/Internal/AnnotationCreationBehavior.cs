/*
 * Creates an annotation from the rectangle the user drags out with the mouse. Frame changes are
 * ignored. When the selection finishes, the frame is clamped to a 1000×1000 page area and the new
 * item is added to that page's annotation list. Unless a Ctrl key is held, the annotation kind is
 * then reset to None. The behavior can only activate in Selection, Annotation or Snapshot mouse
 * mode with a kind chosen.
 */
using System;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	class AnnotationCreationBehavior : SelectionBehaviorBase
	{
		protected override void OnSelectionFrameChanged(Frame selectionFrame, MouseEventArgs mouseEventArgs)
		{
		}

		protected override void OnSelectionFinished(Frame currentSelectionFrame, MouseButtonEventArgs mouseButtonEventArgs)
		{
			var kind = ViewerModel.AnnotationKind;
			var book = ViewerModel.Annotations;

			if (!book.CanCreate(kind)) return;

			// An InvalidOperationException, such as the out-of-space error from
			// CreateAnnotationRect, drops the selection without adding anything.
			try
			{
				var item = book.Create(kind, CreateAnnotationRect(currentSelectionFrame.Bounds, new Rect(Point.Empty, new Size(1000, 1000))));
				var annotations = book.GetPageSafe(currentSelectionFrame.PageIndex).Items;
				annotations.Add(item);
				// Holding Ctrl keeps the current kind so that several annotations can be drawn in
				// a row.
				if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
				{
					ViewerModel.AnnotationKind = AnnotationKind.None;
				}
			}
			catch (InvalidOperationException)
			{
				// Pass
			}
		}

		protected override bool CanActivate()
		{
			return Model != null
				&& (Model.MouseMode == MouseMode.Selection || Model.MouseMode == MouseMode.Annotation || Model.MouseMode == MouseMode.Snapshot)
				&& Model.AnnotationKind != AnnotationKind.None;
		}

		private static Rect CreateAnnotationRect(Rect candidate, Rect pageRect)
		{
			// Example on a 1000×1000 page: candidate (-10, 20, 50, 5) has right 40 and bottom 25,
			// giving left 0 and top 20. Width becomes min(1000, 40) = 40 and height min(980, 5) =
			// 5; both are then raised to MinSize if smaller. Near an edge, that raise can push the
			// rect past the page, and the Contains check then throws.
			var left = Math.Max(candidate.Left, 0);
			var top = Math.Max(candidate.Top, 0);
			candidate = new Rect(
				left, top, Math.Min(pageRect.Width - left, candidate.Right - left),
				Math.Min(pageRect.Height - top, candidate.Bottom - top));
			var result = new Rect(
				candidate.Left, candidate.Y,
				Math.Max(candidate.Width, AnnotationItem.MinSize.Width),
				Math.Max(candidate.Height, AnnotationItem.MinSize.Height));
			if (pageRect.Contains(result)) return result;
			throw new InvalidOperationException("can't create annotation: not enough space");
		}

		protected override void OnInitilalize(ViewTypeViewModel viewModel)
		{
		}
	}
}
