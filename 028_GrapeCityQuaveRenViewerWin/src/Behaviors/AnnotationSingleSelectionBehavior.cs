/*
 * Selects annotations from mouse clicks and sets a move cursor when the pointer is over an
 * annotation. On mouse down, the view point is mapped to a page point and hit-tested against the
 * annotation layer. The result then either clears the selection, toggles one item when a modifier
 * key is held, or replaces the selection with the clicked item. The viewer model is stored once
 * from the getModels callback in the constructor and read by both mouse handlers.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal class AnnotationSingleSelectionBehavior : BehaviorBase
	{
		/// <summary>
		/// The modifier state must equal one of these values exactly, so Ctrl+Alt matches none of
		/// them and is treated as a plain click.
		/// </summary>
		private static readonly Keys[] AppendKeys = { Keys.Control, Keys.Shift, Keys.Control | Keys.Shift };

		private readonly Func<bool> _canActivate;

		private ViewerModel _viewerModel;

		private readonly BehavioralView _view;
		private readonly ViewTypeViewModel _vm;

		public AnnotationSingleSelectionBehavior(Func<bool> canActivate, BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, ViewTypeViewModel vm)
		{
			if (getModels == null) throw new ArgumentNullException(nameof(getModels));
			_canActivate = canActivate;
			_view = view;
			_vm = vm;
			// The callback assigns the model to a field. Both mouse handlers use that stored
			// reference later.
			getModels((model, paneModel) => _viewerModel = model);
		}

		public override void OnMouseDown(BehaviorMouseEventArgs e)
		{
			if (e.Handled || !_canActivate())
			{
				return;
			}

			if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
			{
				return;
			}

			var viewHitRes = _view.HitTest(e.X, e.Y);
			if (viewHitRes.IsEmpty)
				return;
			var pageBasePoint = PagePointFromView(viewHitRes.Point);
			var hitRes = _vm.AnnotationLayer.HitTest(pageBasePoint.X, pageBasePoint.Y);
			AnnotationItem annotationUnderMouse = null;
			if (!hitRes.IsEmpty)
			{
				switch (hitRes.Handle)
				{
					case AdornerHandleType.None:
						annotationUnderMouse = null;
						break;
					case AdornerHandleType.Item:
						annotationUnderMouse = hitRes.Item;
						break;
					case AdornerHandleType.ConversationBoxButton:
					case AdornerHandleType.DeleteButton:
						return; // skip, button is pressed
					default:
						// Handle values that fall numerically between None and
						// ConversationBoxButton count as adorner handles, so the press is left to
						// other behaviors. Any other unlisted handle falls through with no item,
						// which clears the selection.
						if (hitRes.Handle > AdornerHandleType.None && hitRes.Handle < AdornerHandleType.ConversationBoxButton)
							return; // skip, adorner handle is pressed
						break;
				}
			}

			// A click on empty page space or on a None handle drops the whole selection but leaves
			// the event unhandled.
			if (annotationUnderMouse == null)
			{
				_viewerModel.Annotations.ClearSelection();
				return;
			}
			e.Handled = true;
			var alreadyInSelection = _viewerModel.Annotations.Selection.Items.Contains(annotationUnderMouse);
			if (AppendKeys.Contains(e.ModifierKeys))
			{
				if (!alreadyInSelection)
				{
					// A modified click on an unselected item adds it to the current selection,
					// whichever button was used.
					var union = _viewerModel.Annotations.Selection.Items.Union(new[] { annotationUnderMouse });
					_viewerModel.Annotations.ReplaceSelection(viewHitRes.PageIndex, union);
				}
				else if (e.Button == MouseButtons.Left)
				{
					var newSelection = _viewerModel
						.Annotations.Selection.Items
						.Where(item => item != annotationUnderMouse)
						.ToArray();
					_viewerModel.Annotations.ReplaceSelection(viewHitRes.PageIndex, newSelection);
				}
				return;
			}
			// A plain click on an item that is already selected keeps any multi-item selection
			// intact.
			if (alreadyInSelection)
			{
				// don't change selection
				return;
			}
			_viewerModel.Annotations.ReplaceSelection(viewHitRes.PageIndex, annotationUnderMouse);
		}

		public override void OnMouseMove(BehaviorMouseEventArgs e)
		{
			if (e.Handled || !_canActivate())
			{
				return;
			}
			var viewHitRes = _view.HitTest(e.X, e.Y);
			if (viewHitRes.IsEmpty)
				return;
			var pagePoint = PagePointFromView(viewHitRes.Point);
			// This test uses each item's Bounds directly rather than the layer hit test, so any
			// annotation on the page whose rectangle contains the point triggers the move cursor.
			var itemsUnderMouse = _viewerModel.Annotations.GetPageSafe(viewHitRes.PageIndex)
				.Items
				.Where(item => item.Bounds.Contains(pagePoint.X, pagePoint.Y));
			if (itemsUnderMouse == null || itemsUnderMouse.Count() <= 0)
				return;

			e.Handled = true;
			_view.Cursor = Cursors.SizeAll;
			e.CursorUpdated = true;
		}
	}
}
