/*
 * Routes designer-surface mouse, drag and key events to the surface item under the pointer,
 * converting each position into that item's local coordinates and forwarding it to the item's own
 * behavior. It also acts as the behaviors host for those item behaviors. A capture request is
 * passed up to the outer host with this dispatcher as the capturer, and the captured behavior is
 * kept so later mouse events go to it. Hovered, pressed, dragged-over and captured items are
 * remembered between calls, so double clicks and key presses reach the item chosen by earlier
 * mouse or drag events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal class SectionEventsDispatcher : IBehavior, IBehaviorsHost
	{
		private readonly DesignSurfaceView _designSurfaceView;
		private readonly IBehaviorsHost _behaviorHost;

		/// <summary>
		/// Item currently receiving drag events. It changes only through ChangeCurrentSurfaceItem,
		/// so every change sends leave to the old item and enter to the new one.
		/// </summary>
		private IDesignSurfaceItem _dragOpItem;
		/// <summary>
		/// Last item a mouse move was dispatched to. It is cleared when a move hits nothing while
		/// nothing is captured, and double clicks and key events fall back to it.
		/// </summary>
		private IDesignSurfaceItem _mouseOpItem;
		private IBehavior _captureBehavior;
		/// <summary>
		/// Item whose coordinates are used for captured mouse events. It is set in OnMouseMove only
		/// when the captured behavior belongs to the pressed item, and cleared on release.
		/// </summary>
		private IDesignSurfaceItem _captureItem;
		private IDesignSurfaceItem _mouseDownItem;

		public SectionEventsDispatcher(DesignSurfaceView surfaceView, IBehaviorsHost behaviorHost)
		{
			if (surfaceView == null)
				throw new ArgumentNullException("surfaceView");

			if (behaviorHost == null)
				throw new ArgumentNullException("behaviorHost");

			_designSurfaceView = surfaceView;
			_behaviorHost = behaviorHost;
		}

		private static BehaviorMouseEventArgs ConvertArgs(BehaviorMouseEventArgs e, Point local)
		{
			// Copies button, clicks, delta and Handled and replaces only the position, so the
			// caller can copy Handled back after the item behavior runs.
			return new BehaviorMouseEventArgs(new MouseEventArgs(e.Button, e.Clicks, local.X, local.Y, e.Delta)){Handled = e.Handled};
		}

		private static BehaviorDragEventArgs ConvertArgs(BehaviorDragEventArgs e, Point local)
		{
			return new BehaviorDragEventArgs(new DragEventArgs(e.Data, e.KeyState, local.X, local.Y, e.AllowedEffect, e.Effect)){Handled = e.Handled};
		}

		private static Point ToPoint(MouseEventArgs args)
		{
			return new Point(args.X, args.Y);
		}

		private static Point ToPoint(DragEventArgs args)
		{
			return new Point(args.X, args.Y);
		}

		#region IBehavior Members

		public void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			IDesignSurfaceItem operationItem;
			// Mouse down always hit-tests, even under capture, and remembers the pressed item so a
			// capture taken later can be tied to it.
			Point local = _designSurfaceView.ScreenToLocal(ToPoint(e), out operationItem);
			if (operationItem != null)
			{
				_mouseDownItem = operationItem;
				var args = ConvertArgs(e, local);
				operationItem.Behavior.OnMouseDown(null, args);
				e.Handled = args.Handled;
			}
		}

		public void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			DispatchEvent(e, (item, behavior, args) => behavior.OnMouseUp(null, args));
		}

		public void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// With a button held and the capture owned by the pressed item's behavior, the capture
			// is pinned to that item, so moves outside its bounds still use its coordinates.
			if (e.Button != MouseButtons.None && _mouseDownItem != null && _captureBehavior == _mouseDownItem.Behavior)
			{
				_captureItem = _mouseDownItem;
			}
			var handled = DispatchEvent(e, (item, behavior, args) =>
			{
				behavior.OnMouseMove(null, args);
				_mouseOpItem = item;
			});
			if (!handled)
			{
				_mouseOpItem = null;
				_mouseDownItem = null;
			}
		}

		private bool DispatchEvent(BehaviorMouseEventArgs e, Action<IDesignSurfaceItem, IBehavior, BehaviorMouseEventArgs> action)
		{
			Point local;
			IDesignSurfaceItem operationItem;
			// Under a pinned capture the point is mapped relative to the captured item instead of
			// hit-testing. A capture without a pinned item passes the hit-tested item, possibly
			// null, along with the captured behavior.
			if (_captureBehavior != null && _captureItem != null)
			{
				local = _designSurfaceView.ScreenToLocal(ToPoint(e), operationItem = _captureItem);
			}
			else
			{
				local = _designSurfaceView.ScreenToLocal(ToPoint(e), out operationItem);
			}
			var args = ConvertArgs(e, local);

			if (_captureBehavior != null)
			{
				action(operationItem, _captureBehavior, args);
			}
			else if (operationItem != null)
			{
				action(operationItem, operationItem.Behavior, args);
			}
			else
			{
				// Nothing is captured and nothing is under the pointer, so e.Handled is left
				// untouched.
				return false;
			}

			e.Handled = args.Handled;
			return true;
		}

		/// <summary>
		/// Forwards double click event to operation item.
		/// </summary>
		public void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			if (_mouseOpItem != null)
				_mouseOpItem.Behavior.OnDoubleClick(null, e);
		}

		public void OnDragEnter(BehaviorDragEventArgs e)
		{
			IDesignSurfaceItem operationItem;
			// WinForms drag positions are in screen coordinates, so unlike mouse events they are
			// converted to client coordinates before the item lookup.
			Point client = _designSurfaceView.PointToClient(ToPoint(e));
			Point local = _designSurfaceView.ScreenToLocal(client, out operationItem);
			var args = ConvertArgs(e, local);
			// The effect starts as none, so the drop is refused unless the entered item's behavior
			// sets one.
			args.Effect = DragDropEffects.None;
			ChangeCurrentSurfaceItem(operationItem, args);

			e.Effect = args.Effect;
			e.Handled = args.Handled;
		}

		public void OnDragOver(BehaviorDragEventArgs e)
		{
			IDesignSurfaceItem operationItem;
			Point client = _designSurfaceView.PointToClient(ToPoint(e));
			Point local = _designSurfaceView.ScreenToLocal(client, out operationItem);
			BehaviorDragEventArgs args = ConvertArgs(e, local);
			args.Effect = DragDropEffects.None;
			ChangeCurrentSurfaceItem(operationItem, args);

			if (operationItem != null)
			{
				operationItem.Behavior.OnDragOver(args);
			}

			e.Effect = args.Effect;
			e.Handled = args.Handled;
		}

		public void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e)
		{
			if (_dragOpItem != null)
				_dragOpItem.Behavior.OnGiveFeedback(e);
		}

		public void OnDragLeave(BehaviorEventArgs e)
		{
			ChangeCurrentSurfaceItem(null, null);
		}

		public void OnDragDrop(BehaviorDragEventArgs e)
		{
			IDesignSurfaceItem operationItem;
			Point client = _designSurfaceView.PointToClient(ToPoint(e));
			Point local = _designSurfaceView.ScreenToLocal(client, out operationItem);
			BehaviorDragEventArgs args = ConvertArgs(e, local);
			if (operationItem != null)
			{
				operationItem.Behavior.OnDragDrop(args);
				e.Handled = args.Handled;
			}

			// Resetting the drag item also sends it a leave notification after the drop.
			ChangeCurrentSurfaceItem(null, null);
		}

		public void OnCommandKey(BehaviorCommandKeyArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Forwards key events to the captured, dragged over or hovered surface item.
		/// </summary>
		public void OnKeyDown(KeyEventArgs e)
		{
			// The captured item wins, then the dragged-over item, then the hovered one. If all are
			// null, the key is dropped.
			var item = _captureItem ?? _dragOpItem ?? _mouseOpItem;
			item?.Behavior.OnKeyDown(e);
		}

		/// <summary>
		/// Forwards key events to the captured, dragged over or hovered surface item.
		/// </summary>
		public void OnKeyUp(KeyEventArgs e)
		{
			var item = _captureItem ?? _dragOpItem ?? _mouseOpItem;
			item?.Behavior.OnKeyUp(e);
		}

		private void ChangeCurrentSurfaceItem(IDesignSurfaceItem item, BehaviorDragEventArgs drgevent)
		{
			// Only a clearing call with a null item may omit the event args, because entering an
			// item passes them to OnDragEnter.
			if (item != null && drgevent == null)
				throw new ArgumentNullException("drgevent");

			// Repeated DragOver over the same item returns here, so no leave and enter pair is
			// sent.
			if (_dragOpItem == item)
				return;

			if (_dragOpItem != null)
				_dragOpItem.Behavior.OnDragLeave(BehaviorEventArgs.Empty);

			_dragOpItem = item;

			if (_dragOpItem != null)
				_dragOpItem.Behavior.OnDragEnter(drgevent);
		}

		#region IBehaviorsHost Members

		/// <summary>
		/// Forwards to behavior host and keeps captured behavior.
		/// </summary>
		public void Capture(IBehavior behavior, bool captureMouse)
		{
			// The outer host sees this dispatcher as the capturer and keeps routing events here.
			// Only mouse captures are recorded locally.
			_behaviorHost.Capture(this, captureMouse);
			if (captureMouse)
			{
				_captureBehavior = behavior;
			}
		}

		public void Release(IBehavior behavior)
		{
			_behaviorHost.Release(this);
			// A release with nothing captured only forwards. A mismatched release throws after the
			// outer host has already been released.
			if (_captureBehavior != null)
			{
				if (_captureBehavior != behavior)
				{
					throw new InvalidOperationException("behavior captured and released don't match");
				}
				_captureBehavior = null;
				_captureItem = null;
			}
		}

		/// <summary>
		/// Returns true if the behavior captures mouse.
		/// </summary>
		public bool IsCaptured(IBehavior behavior)
		{
			return _captureBehavior == behavior;
		}

		#endregion

	}
}
