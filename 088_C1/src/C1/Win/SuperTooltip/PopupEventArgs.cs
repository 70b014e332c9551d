using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Arguments needed for the PopupEvent.
	/// The handler of the PopupEvent can change the Text or Location
	/// of the SuperTooltip control.
	/// </summary>
	public class PopupEventArgs : CancelEventArgs
	{

        /// <summary>
        /// Field backing the read-only Form property; set once in the constructor and never changed
        /// by the handler.
        /// </summary>
        private System.Windows.Forms.Form _form;
        private System.Windows.Forms.Control _control;
        private Point _location;
        private Point _mouse_location;
        private string _text;
	
		/// <summary>
		/// Initialize an instance of PopupEventArgs.
		/// </summary>
		/// <param name="form">The form containing the window that will be displaying the tooltip.</param>
		/// <param name="control">The window that will be displaying the tooltip.</param>
		/// <param name="location">The location of the tooltip.</param>
		/// <param name="text">The text of the tooltip.</param>
		public PopupEventArgs(
            System.Windows.Forms.Form form, 
            System.Windows.Forms.Control control, 
            Point location, 
            string text)
		{
			_form = form;
			_control = control;
			_location = location;

			// since the mouse may move before the event handler is called
			// also store the current mouse location.
            _mouse_location = System.Windows.Forms.Control.MousePosition;
            _text = text;
		}
		/// <summary>
		/// Actual form in which the SuperTooltip's host control is located.
		/// </summary>
        public System.Windows.Forms.Form Form
		{
			get { return _form; }
		}
		/// <summary>
		/// Control for which we are displaying the tool tip.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get { return _control; }
		}

        /// <summary>
        /// ToolStripItem for which we are displaying the tool tip or null if it's not a toolbar button or menu item.
        /// </summary>
        public ToolStripItem ToolStripItem
        {
            // Looked up on every read instead of stored, so the result follows whatever
            // GetToolStripItem returns for the control at that moment.
            get { return C1SuperTooltipBase.GetToolStripItem(_control); }
        }

		/// <summary>
		/// Location of the tooltip in screen coordinates.
		/// Note: this is not the same as mouse location.
		/// </summary>
		public Point Location
		{
			// While the location still equals the base class's offscreen point, callers see the
			// mouse position captured at construction instead of the raw placeholder.
			get
			{
				// if the handler does not change the location, return the current or
				// mouse location.
				if(_location == C1SuperTooltipBase.offscreenPoint) return _mouse_location;
				return _location;
			}
			set
			{
				// change the location of the tooltip window.
				_location = value;
            }
		}

        /// <summary>
        /// Returns the stored location as is, including the offscreen point, so internal callers
        /// can tell whether a handler set a location; the public getter hides that.
        /// </summary>
        internal Point GetLocation()
        {
            return _location;
        }

		/// <summary>
		/// Text of the tooltip window.
		/// </summary>
		public string Text
		{
			// Holds whatever the handler last assigned, including null; no check is made here.
			get
			{
				// the text this SuperTooltip will display.
				return _text;
			}
			set
			{
				// change the text the tool tip will display.
                _text = value;
			}
		}

	}
}
