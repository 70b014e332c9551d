/*
 * Behavior event arguments that carry the key code of a command key, fixed at construction.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorCommandKeyArgs : BehaviorEventArgs
	{
		private readonly Keys _keyCode;

		public BehaviorCommandKeyArgs(Keys keyCode)
		{
			_keyCode = keyCode;
		}

		public Keys KeyCode => _keyCode;
	}
}
