/*
 * Copies a WinForms mouse event into behavior arguments and adds a sticky Handled flag.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorMouseEventArgs : MouseEventArgs
	{
		bool _isHandled;

		public BehaviorMouseEventArgs(MouseEventArgs mouseArgs)
			: base(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta)
		{
		}

		public bool Handled
		{
			get { return this._isHandled; }
			// Once true, stays true; setting false is ignored.
			set { _isHandled |= value; }
		}
	}
}
