/*
 * Creates an annotation on a page when the user finishes dragging a selection frame, using the
 * annotation kind currently chosen on the viewer. The frame is clamped to the page and grown to
 * the minimum annotation size. If the grown rectangle would leave the page, CreateAnnotationRect
 * throws and the catch drops the creation without feedback. After the item is added, it is
 * selected if the callback asks for it, and the chosen kind is reset unless Control is held, so
 * the user can keep drawing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	// Inside the namespace, so it is found before the GrapeCity.QuaveRen.Viewer.Common namespace.
	using Common = GrapeCity.Viewer.Common;
	internal class AnnotationCreationBehavior : SelectionBehaviorBase
	{
		private readonly Func<bool> _selectNew;

		public AnnotationCreationBehavior(Func<bool> canActivate, BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, IBehaviorsHost host, Func<bool> selectNew) : base(canActivate, view, getModels, host)
		{
			_selectNew = selectNew;
		}

		protected override void OnSelectionFrameChanged(Common.Model.Frame f, BehaviorMouseEventArgs mouseState) { }
		protected override void OnSelectionFinished(Common.Model.Frame currentFrame, BehaviorMouseEventArgs mouseState)
		{
			var kind = Viewer.AnnotationKind;
			var book = Viewer.Annotations;
			if (!book.CanCreate(kind))
			{
				return;
			}

			try
			{
				var item = book.Create(kind, CreateAnnotationRect(currentFrame.Bounds, new Common.Rect(Common.Point.Empty, View.PageSizeInInches)));
				book.GetPageSafe(currentFrame.PageIndex).Items.Add(item);
				if (_selectNew())
				{
					book.ReplaceSelection(currentFrame.PageIndex, item);
				}

				// ModifierKeys is compared for equality, so Control together with Shift or Alt
				// still resets the kind.
				if (mouseState.ModifierKeys != Keys.Control)
				{
					Viewer.AnnotationKind = AnnotationKind.None;
				}
			}
			catch (InvalidOperationException)
			{
			}
		}

		private static Common.Rect CreateAnnotationRect(Common.Rect candidate, Common.Rect pageRect)
		{
			// Negative edges are pulled to zero, and width and height are cut so they do not pass
			// the page's right or bottom edge.
			var x = Math.Max(candidate.Left, 0);
			var y = Math.Max(candidate.Top, 0);
			candidate = new Common.Rect(
				x,
				y,
				Math.Min(pageRect.Width - x, candidate.Right - x),
				Math.Min(pageRect.Height - y, candidate.Bottom - y)
				);
			// Width and height are then raised to the minimum size. This can push the rectangle
			// back off the page: at x = 8.45 on a page 8.5 wide, only 0.05 remains, so any larger
			// minimum width fails the Contains test below.
			var res = new Common.Rect(
				candidate.Left,
				candidate.Y,
				Math.Max(candidate.Width, AnnotationItem.MinSize.Width),
				Math.Max(candidate.Height, AnnotationItem.MinSize.Height)
				);

			return pageRect.Contains(res) ? res : throw new InvalidOperationException("can't create annotation: not enough space");
		}
	}
}
