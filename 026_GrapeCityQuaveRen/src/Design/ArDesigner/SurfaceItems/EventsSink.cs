/*
 * Forwards mouse, keyboard and drag-and-drop events from a WinForms control to one target
 * behavior, wrapping each in the behavior argument types and copying results such as drag effect,
 * default-cursor flag and handled state back to the caller. It also serves as the behaviors host
 * for mouse capture: a behavior captures through Capture, which sets the main control's Capture,
 * and must release with the same instance. If a mouse-down arrives while a capture is still held,
 * a mouse-up is built from the previous mouse-down and one later real mouse-up is swallowed.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal sealed class EventsSink : IBehaviorsHost
	{
		#region Fields

		private readonly Control _mainControl;

		private IBehavior _targetBehavior;

		/// <summary>
		/// Count of real mouse-up events still to drop; raised in OnMouseDown when a mouse-up is
		/// built there, lowered in OnMouseUp.
		/// </summary>
		private int _supressMouseUpCount;

		/// <summary>
		/// Arguments of the latest mouse-down, reused to build the mouse-up sent while a capture is
		/// still held.
		/// </summary>
		private MouseEventArgs _lastMouseEventArgs;

		/// <summary>
		/// Behavior holding mouse capture, or null; set by Capture and cleared by Release.
		/// </summary>
		private IBehavior _captureBehavior;

		#endregion

		#region Constructor

		public EventsSink(Control mainControl, IBehavior behavior)
		{
			if (mainControl == null)
				throw new ArgumentNullException("mainControl");

			_mainControl = mainControl;
			// A null behavior becomes NullBehavior.Instance so every forwarding method can call
			// the target without a null check.
			_targetBehavior = behavior ?? NullBehavior.Instance;
		}

		#endregion

		#region Properties

		public IBehavior Behavior
		{
			get
			{
				// Maps the null object back to null, so the getter returns null after null was
				// set.
				return ReferenceEquals(NullBehavior.Instance, _targetBehavior) ? null : _targetBehavior;
			}
			set
			{
				_targetBehavior = value ?? NullBehavior.Instance;
			}
		}

		#endregion

		#region Methods

		#region Event Methods

		public void OnMouseDown(MouseEventArgs e)
		{
			// A capture still held here means the previous press never got its mouse-up; sending
			// one lets the behavior finish and release, and capture must be gone afterwards or an
			// exception is thrown.
			if (_captureBehavior != null)
			{
				BehaviorMouseEventArgs le = new BehaviorMouseEventArgs(_lastMouseEventArgs);
				_targetBehavior.OnMouseUp(null, le);
				_supressMouseUpCount++;
				if (_captureBehavior != null)
					throw new Exception("Supress MouseCount doesnt work");
			}

			_lastMouseEventArgs = e;

			BehaviorMouseEventArgs args = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseDown(null, args);
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			// Example: a mouse-down arrives while capture is held, so the count is 1; the next
			// real mouse-up is dropped and the one after is forwarded.
			if (_supressMouseUpCount > 0)
			{
				_supressMouseUpCount--;
				return;
			}
			BehaviorMouseEventArgs args = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseUp(null, args);
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			BehaviorMouseEventArgs args = new BehaviorMouseEventArgs(e);
			_targetBehavior.OnMouseMove(null, args);
		}

		public void OnDoubleClick(EventArgs e)
		{
			BehaviorEventArgs args = new BehaviorEventArgs();
			_targetBehavior.OnDoubleClick(null, args);
		}

		public void OnDragEnter(DragEventArgs e)
		{
			BehaviorDragEventArgs args = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragEnter(args);

			// The effect chosen by the behavior is copied back so the drag source sees it.
			e.Effect = args.Effect;
		}

		public void OnDragOver(DragEventArgs e)
		{
			BehaviorDragEventArgs args = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragOver(args);

			e.Effect = args.Effect;
		}

		public void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			BehaviorGiveFeedbackEventArgs args = new BehaviorGiveFeedbackEventArgs(e);
			_targetBehavior.OnGiveFeedback(args);

			e.UseDefaultCursors = args.UseDefaultCursors;
		}

		public void OnDragLeave(EventArgs e)
		{
			_targetBehavior.OnDragLeave(BehaviorEventArgs.Empty);
		}

		public void OnDragDrop(DragEventArgs e)
		{
			BehaviorDragEventArgs args = new BehaviorDragEventArgs(e);
			_targetBehavior.OnDragDrop(args);
		}

		public bool ProcessCmdKey(Keys keyCode)
		{
			BehaviorCommandKeyArgs args = new BehaviorCommandKeyArgs(keyCode);
			_targetBehavior.OnCommandKey(args);
			// True when the behavior marked the key handled.
			return args.Handled;
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			_targetBehavior.OnKeyDown(e);
		}

		public void OnKeyUp(KeyEventArgs e)
		{
			_targetBehavior.OnKeyUp(e);
		}

		#endregion Event Methods

		#region IBehaviorsHost members

		public void Capture(IBehavior behavior, bool captureMouse)
		{
			// A call with captureMouse false changes nothing.
			if (captureMouse)
			{
				_captureBehavior = behavior;
				_mainControl.Capture = true;
			}
		}

		public void Release(IBehavior behavior)
		{
			// Release with no capture held does nothing; releasing a different behavior throws and
			// keeps the capture.
			if (_captureBehavior != null)
			{
				if (!ReferenceEquals(_captureBehavior, behavior))
					throw new InvalidOperationException("behavior captured and released don't match");

				_mainControl.Capture = false;
				_captureBehavior = null;
			}
		}

		public bool IsCaptured(IBehavior behavior)
		{
			// Passing null returns true when nothing is captured.
			return ReferenceEquals(_captureBehavior, behavior);
		}

		#endregion

		#endregion
	}
}
