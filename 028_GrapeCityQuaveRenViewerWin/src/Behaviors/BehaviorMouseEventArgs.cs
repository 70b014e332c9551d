using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class BehaviorMouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Without explicit keys the modifier keys are reported as none.
        /// </summary>
        public BehaviorMouseEventArgs(MouseEventArgs mouseArgs) : this(mouseArgs, Keys.None)
        {

        }

        /// <summary>
        /// Copies button, clicks, position and delta from the original event so the behaviors see
        /// the same values.
        /// </summary>
        public BehaviorMouseEventArgs(MouseEventArgs mouseArgs, Keys keys) :
            base(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta)
        {
            ModifierKeys = keys;
        }

        /// <summary>
        /// Indicates whether the event is processed by some behavior or not.
        /// </summary>
		public bool Handled
		{
			get{ return _isHandled;}
            // Sticky flag: assigning false never clears it, so once one behavior marks the event
            // handled it stays handled for the rest of the routing.
            set { _isHandled |= value; }
        }

        /// <summary>
        /// Indicates whether the cursor is updated by some behavior or not.
        /// </summary>
	    public bool CursorUpdated
	    {
	        get{ return _updatedCursor; }
	        // Also sticky, so a later behavior cannot undo another's cursor update.
	        set { _updatedCursor |= value; }
	    }

		public Keys ModifierKeys { get; private set; }

        private bool _isHandled;
        private bool _updatedCursor;
    }
}
