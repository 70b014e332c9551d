/*
 * Carries the key code of a command key to behaviors, with the shared sticky Handled flag.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorCommandKeyArgs : BehaviorEventArgs
	{
		readonly Keys _keyCode;
		public BehaviorCommandKeyArgs(Keys keyCode)
		{
			this._keyCode = keyCode;
		}

		public Keys KeyCode
		{
			get { return this._keyCode; }
		}
	}
}
