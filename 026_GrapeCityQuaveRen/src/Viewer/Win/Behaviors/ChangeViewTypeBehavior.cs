/*
 * Runs the given view-type change on a left double-click that no earlier behavior handled. In
 * emulation mode the real double-click event is ignored; instead, two unhandled left presses
 * within the system double-click time count. With a 500 ms setting, presses 300 ms apart trigger
 * the change.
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
        public ChangeViewTypeBehavior (Action viewTypeChange):this(viewTypeChange, false)
        {}

        public ChangeViewTypeBehavior(Action viewTypeChange, bool emulate)
        {
            _viewTypeChange = viewTypeChange;
            _emulate = emulate;
            // In emulation the first interval is measured from construction, so the first press is
            // compared against this time.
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
            if ((DateTime.Now - _lastClick).TotalMilliseconds < SystemInformation.DoubleClickTime)
            {
                _viewTypeChange();
                e.Handled = true;
            }
            // Every qualifying press restarts the interval, including one that just triggered the
            // change.
            _lastClick = DateTime.Now;
        }

	   }
}
