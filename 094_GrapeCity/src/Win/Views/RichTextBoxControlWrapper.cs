/*
 * Hides the right-click menu of an embedded rich text control by catching the native context-menu
 * message in the wrapper.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using WinForms = System.Windows.Forms;

namespace GrapeCity.Win.Views
{
	internal class RichTextBoxControlWrapper : ControlWrapper
	{
		private const int WM_CONTEXTMENU = 0x007B;

		public RichTextBoxControlWrapper(EmbeddedControlElement containerElement)
			: base(containerElement) { }

		// ShowContextMenu が false の場合はコンテキストメニューを表示しない
		protected internal override bool PreProcessNativeWindowMessage(ref WinForms.Message m)
		{
			if (m.Msg == WM_CONTEXTMENU)
			{
				var targetElement = ContainerElement as RichTextBoxEmbeddedControlElement;
				if (targetElement != null && targetElement.ShowContextMenu == false)
				{
					// Returning true swallows the message; any other message or container returns
					// false.
					return true;
				}
			}
			return false;
		}
	}
}
