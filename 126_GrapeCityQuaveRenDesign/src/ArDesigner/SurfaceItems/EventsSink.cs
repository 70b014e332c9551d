/*
 * Routes Windows Forms input from one control to a single target behavior, wrapping each event's
 * arguments in behavior argument types and copying results such as drag effect, cursor choice and
 * key handling back to the caller. A missing behavior is replaced by a placeholder, so every
 * forwarding method can call the target without null checks. A behavior may take mouse capture
 * through Capture and must give it up through Release. If a new mouse-down arrives while capture
 * is still held, a synthetic mouse-up is sent first and the real mouse-up that follows is
 * swallowed.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class EventsSink : IBehaviorsHost
	{
		private readonly Control _mainControl;
		private IBehavior _targetBehavior;
		/// <summary>
		/// Number of real mouse-up events still to be swallowed, one for each synthetic mouse-up
		/// sent from OnMouseDown.
		/// </summary>
		private int _supressMouseUpCount;
		/// <summary>
		/// Arguments of the latest mouse-down, replayed as the synthetic mouse-up.
		/// </summary>
		private MouseEventArgs _lastMouseEventArgs;
		private IBehavior _captureBehavior;

		public EventsSink(Control mainControl, IBehavior behavior)
		{
			if (mainControl == null)
			{
				throw new ArgumentNullException("mainControl");
			}
			_mainControl = mainControl;
			_targetBehavior = behavior ?? NullBehavior.Instance;
		}

		public IBehavior Behavior
		{
			get
			{
				// Hides the placeholder, so callers get null both before a behavior is set and
				// after null is assigned.
				if (!ReferenceEquals(NullBehavior.Instance, _targetBehavior))
				{
					return _targetBehavior;
				}
				return null;
			}
			set
			{
				_targetBehavior = value ?? NullBehavior.Instance;
			}
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			if (_captureBehavior != null)
			{
				// Ends the captured gesture with a fake mouse-up carrying the previous mouse-down
				// position.
				var up = new BehaviorMouseEventArgs(_lastMouseEventArgs);
				_targetBehavior.OnMouseUp(null, up);
				_supressMouseUpCount++;
				// The synthetic mouse-up must make the capturing behavior call Release; otherwise
				// this throws.
				if (_captureBehavior != null)
				{
					throw new Exception("Supress MouseCount doesnt work");
				}
			}
			_lastMouseEventArgs = e;
			var behaviorMouseEventArgs = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseDown(null, behaviorMouseEventArgs);
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			if (_supressMouseUpCount > 0)
			{
				_supressMouseUpCount--;
				return;
			}
			var behaviorMouseEventArgs = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseUp(null, behaviorMouseEventArgs);
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			var behaviorMouseEventArgs = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseMove(null, behaviorMouseEventArgs);
		}

		public void OnDoubleClick(EventArgs e)
		{
			var behaviorEventArgs = new BehaviorEventArgs();
			_targetBehavior.OnDoubleClick(null, behaviorEventArgs);
		}

		public void OnDragEnter(DragEventArgs e)
		{
			var behaviorDragEventArgs = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragEnter(behaviorDragEventArgs);
			// Copies the behavior's chosen effect back so Windows Forms shows the matching drop
			// cursor.
			e.Effect = behaviorDragEventArgs.Effect;
		}

		public void OnDragOver(DragEventArgs e)
		{
			var behaviorDragEventArgs = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragOver(behaviorDragEventArgs);
			e.Effect = behaviorDragEventArgs.Effect;
		}

		public void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			var behaviorDragEventArgs = new BehaviorGiveFeedbackEventArgs(e);
			_targetBehavior.OnGiveFeedback(behaviorDragEventArgs);
			e.UseDefaultCursors = behaviorDragEventArgs.UseDefaultCursors;
		}

		public void OnDragLeave(EventArgs e)
		{
			_targetBehavior.OnDragLeave(BehaviorEventArgs.Empty);
		}

		public void OnDragDrop(DragEventArgs e)
		{
			var behaviorDragEventArgs = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragDrop(behaviorDragEventArgs);
		}

		public bool ProcessCmdKey(Keys keyCode)
		{
			var behaviorCommandKeyArgs = new BehaviorCommandKeyArgs(keyCode);
			_targetBehavior.OnCommandKey(behaviorCommandKeyArgs);
			// Tells the caller whether the behavior consumed the key.
			return behaviorCommandKeyArgs.Handled;
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			_targetBehavior.OnKeyDown(e);
		}

		public void OnKeyUp(KeyEventArgs e)
		{
			_targetBehavior.OnKeyUp(e);
		}

		public void Capture(IBehavior behavior, bool captureMouse)
		{
			// With captureMouse false, the capture state is left unchanged.
			if (captureMouse)
			{
				_captureBehavior = behavior;
				_mainControl.Capture = true;
			}
		}

		public void Release(IBehavior behavior)
		{
			// Releasing when nothing is captured does nothing, even for an unrelated behavior.
			if (_captureBehavior == null)
			{
				return;
			}
			if (!ReferenceEquals(_captureBehavior, behavior))
			{
				throw new InvalidOperationException("behavior captured and released don't match");
			}
			_mainControl.Capture = false;
			_captureBehavior = null;
		}

		public bool IsCaptured(IBehavior behavior)
		{
			// Returns true for a null argument whenever no behavior holds capture.
			return ReferenceEquals(_captureBehavior, behavior);
		}
	}
}
