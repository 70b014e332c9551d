/*
 * Handles presses on the adorner's delete and conversation-box buttons, the right-click context
 * menu, and the Delete key for annotations. A left press on a button captures the behavior host
 * and records the handle. The matching left release runs the action only if the pointer is still
 * over that same handle, then always releases capture. Right-button down on any handle attaches
 * the context menu, and right-button up detaches it. Subclasses supply the dialog and the menu.
 */
using System;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.ViewModel;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// Performs actions for annotations layer.
	/// </summary>
	internal abstract class AnnotationsActionsBehavior : BehaviorBase
	{
		private readonly BehavioralView _view;
		private readonly Action<Action<ViewerModel, ReportPaneModel>> _getModels;
		private readonly Func<bool> _canActivatePredicate;
		private readonly IBehaviorsHost _behaviorHost;
		private readonly ViewTypeViewModel _vm;
		/// <summary>
		/// Stays None unless a left button press is in progress. OnMouseDown sets it and OnMouseUp
		/// resets it.
		/// </summary>
		private AdornerHandleType _activeHandle = AdornerHandleType.None;

		public AnnotationsActionsBehavior(BehavioralView view, Action<Action<ViewerModel, ReportPaneModel>> getModels, Func<bool> activatePredicate, ViewTypeViewModel vm, IBehaviorsHost behavior)
		{
			_view = view ?? throw new ArgumentNullException(nameof(view));
			_getModels = getModels ?? throw new ArgumentNullException(nameof(getModels));
			_canActivatePredicate = activatePredicate ?? throw new ArgumentNullException(nameof(activatePredicate));
			_behaviorHost = behavior ?? throw new ArgumentNullException(nameof(behavior));
			_vm = vm;
		}

        public override void OnMouseDown(BehaviorMouseEventArgs e)
        {
			if (e.Handled || !_canActivatePredicate())
				return;

			if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right) return;

			var hitRes = HitTest(e);
			if (e.Button == MouseButtons.Left && (hitRes.Handle == AdornerHandleType.DeleteButton ||
			                                      hitRes.Handle == AdornerHandleType.ConversationBoxButton))
			{
				// If any behavior already holds the capture, the press is ignored and left
				// unhandled.
				if (_behaviorHost.IsCaptured()) return;
				e.Handled = true;
				_behaviorHost.Capture(this);
				_activeHandle = hitRes.Handle;
				return;
			}

			if (e.Button == MouseButtons.Right && hitRes.Handle != AdornerHandleType.None)
			{
				AttachContextMenu(_view);
			}
        }

        protected abstract void ShowDialog(AnnotationBook model, Control view);
		protected abstract void AttachContextMenu(Control view);
		protected abstract void DetachContextMenu(Control view);

		public override void OnMouseMove(BehaviorMouseEventArgs e)
		{
			if (e.Handled) return;

			// While this behavior holds the capture, move events are consumed so that other
			// behaviors don't react to them mid-press.
			if (_behaviorHost.IsCaptured(this))
				e.Handled = true;

			// During a press, the cursor is not updated.
			if (_activeHandle != AdornerHandleType.None) return;

			var hitRes = HitTest(e);
			if (hitRes.Handle == AdornerHandleType.DeleteButton || hitRes.Handle == AdornerHandleType.ConversationBoxButton)
			{
				_view.Cursor = Cursors.Arrow;
				e.CursorUpdated = true;
				e.Handled = true;
			}
		}

		public override void OnMouseUp(BehaviorMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				DetachContextMenu(_view);

			// Only a left release completes a press. A right release merely detaches the menu.
			if (_activeHandle == AdornerHandleType.None || e.Button != MouseButtons.Left)
				return;

			var hitRes = HitTest(e);
			var model = GetModel();
			// Example: a press on DeleteButton followed by a release over None removes nothing,
			// but capture is still released below.
			if (_activeHandle == hitRes.Handle)
			{
				switch (hitRes.Handle)
				{
					case AdornerHandleType.ConversationBoxButton:
						ShowDialog(model, _view);
						break;
					case AdornerHandleType.DeleteButton:
						RemoveSelectedItems(model);
						break;
				}
			}

			e.Handled = true;
			_behaviorHost.Release(this);
			_activeHandle = AdornerHandleType.None;
		}

		/// <summary>
		/// Returns empty info when the point lies outside any page, so callers see Handle None.
		/// </summary>
		private AnnotationLayerViewModel.HitTestInfo HitTest(MouseEventArgs e)
		{
			var viewHitRes = _view.HitTest(e.X, e.Y);
			if (viewHitRes.IsEmpty)
				return AnnotationLayerViewModel.HitTestInfo.CreateEmpty();
			var pageBasePoint = PagePointFromView(viewHitRes.Point);
			var res = _vm.AnnotationLayer.HitTest(pageBasePoint.X, pageBasePoint.Y);
			return res;
		}

		public override void ProcessCmdKey(BehaviorKeyboardEventArgs e)
		{
			if (e.Handled) return;

			var model = GetModel();
			// With nothing selected, Delete stays unhandled and passes on to other handlers.
			if (!model.Selection.Items.Any())
				return;

			if (e.Keys == Keys.Delete)
			{
				RemoveSelectedItems(model);
				e.Handled = true;
			}
		}

		protected static void RemoveSelectedItems(AnnotationBook model)
		{
			// Every item is removed from the page at Selection.PageIndex, which relies on the
			// selection belonging to a single page.
			var deletedItems = model.Selection.Items.ToArray();
			var modelPage = model.Pages[model.Selection.PageIndex].Items;
			foreach(var item in deletedItems)
			{
				modelPage.Remove(item);
			}
			model.ClearSelection();
		}

		protected AnnotationBook GetModel()
		{
			// NullInstance is returned if the callback does not supply a model.
			var model = AnnotationBook.NullInstance;
			_getModels((viewer, _) => model = viewer.Annotations);
			return model;
		}
	}
}
