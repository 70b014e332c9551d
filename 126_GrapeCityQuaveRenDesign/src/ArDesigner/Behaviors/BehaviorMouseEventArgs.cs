/*
 * Copies the button, clicks, position and wheel delta of a mouse event and adds a Handled flag
 * that stays true once set.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorMouseEventArgs : MouseEventArgs
	{
		private bool _isHandled;

		public BehaviorMouseEventArgs(MouseEventArgs mouseArgs) : base(mouseArgs.Button, mouseArgs.Clicks, mouseArgs.X, mouseArgs.Y, mouseArgs.Delta)
		{
		}

		public bool Handled
		{
			get => _isHandled;
			set => _isHandled |= value;
		}
	}
}
