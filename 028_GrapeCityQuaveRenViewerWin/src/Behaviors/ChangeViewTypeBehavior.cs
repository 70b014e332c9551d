/*
 * Runs the supplied view-type callback on an unhandled left-button double click. It uses either
 * the control's own double-click event or, in emulate mode, two mouse-down events that fall within
 * the system double-click time.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class ChangeViewTypeBehavior : BehaviorBase
	{
		private readonly bool _emulate;
		private readonly Action _viewTypeChange;
		private DateTime _lastClick;

		public ChangeViewTypeBehavior(Action viewTypeChange) : this(viewTypeChange, false)
		{
		}

		public ChangeViewTypeBehavior(Action viewTypeChange, bool emulate)
		{
			_viewTypeChange = viewTypeChange;
			_emulate = emulate;
			// In emulate mode the first press is timed against the moment of construction.
			if (_emulate)
				_lastClick = DateTime.Now;
		}

		public override void OnDoubleClick(BehaviorMouseEventArgs e)
		{
			if (_emulate)
				return;
			if (e.Handled)
				return;
			if (e.Button != MouseButtons.Left)
				return;
			_viewTypeChange();
			e.Handled = true;
		}

		public override void OnMouseDown(BehaviorMouseEventArgs e)
		{
			if (!_emulate)
				return;
			if (e.Handled)
				return;
			if (e.Button != MouseButtons.Left)
				return;
			var interval = DateTime.Now - _lastClick;
			if (interval.TotalMilliseconds < SystemInformation.DoubleClickTime)
			{
				_viewTypeChange();
				e.Handled = true;
			}
			// Reset after every unhandled left press, including one that fired, so a third quick
			// press fires again.
			_lastClick = DateTime.Now;
		}
	}
}
