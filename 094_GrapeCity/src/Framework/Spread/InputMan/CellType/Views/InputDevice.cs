/*
 * Base class for input devices; IsInputMessage reports whether a message is a mouse, keyboard or
 * gesture message, checking in that order and stopping at the first match.
 */
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
	internal abstract class InputDevice : Device {
		internal InputDevice(IElementContainer owner) : base(owner) { }

		public static bool IsInputMessage(ElementMessage message) {
			return
				MouseDevice.IsMouseMessage(message) ||
				KeyboardDevice.IsKeyboardMessage(message) ||
				GestureDevice.IsGestureMessage(message);

		}
	}
}
