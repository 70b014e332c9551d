using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class BehaviorMouseEventArgs : MouseEventArgs
    {
        private bool _isHandled;
        private bool _updatedCursor;
        public BehaviorMouseEventArgs(MouseEventArgs mouseArgs)
            :this(mouseArgs, Keys.None)
        {}

        public BehaviorMouseEventArgs(MouseEventArgs mouseArgs, Keys keys)
            : base(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta)
        {
            ModifierKeys = keys;
        }

        public bool Handled
        {
            get { return _isHandled; }
            // Only ever becomes true; once a behavior handles the event, later ones cannot reset
            // it.
            set { _isHandled |= value; }
        }

        // event capture is not suitable for cursor routing - cursor flag remains false
        // and this is not our intention - we want individual behavior cursor control
        public bool CursorUpdated
        {
            get { return _updatedCursor; }
            // Same sticky rule as Handled, so any behavior that set the cursor wins.
            set { _updatedCursor |= value; }
        }

        public Keys ModifierKeys { get; private set; }
    }
}
