/*
 * Hosts a RichTextBox under a RichTextBoxView two levels up and sets the box's menu when a
 * context-menu message arrives. It creates the wrapper that can block that same message, and both
 * sides use ShowContextMenu.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;

namespace GrapeCity.Win.Views
{
	internal class RichTextBoxEmbeddedControlElement : EmbeddedControlElement
	{
		private const int WM_CONTEXTMENU = 0x007B;

		public RichTextBoxEmbeddedControlElement(Control embeddedControl) :
			base(embeddedControl) { }
		protected override ControlWrapper CreateControlWrapper()
		{
			return new RichTextBoxControlWrapper(this);
		}
		protected override bool PreProcessEmbededControlMessage(ref WinForms.Message m)
		{
			var view = this.Parent.Parent as RichTextBoxView;
			if (m.Msg == WM_CONTEXTMENU && this.ShowContextMenu == true)
			{
				var text = EmbededControl as RichTextBox;
				if (text != null && view != null)
				{
					// With no owner menu, the view's temporary system menu is used instead.
					if (view.Owner.ContextMenuStrip == null)
					{
						text.ContextMenuStrip = view.TempSystemContextMenuStrip;
					}
					else
					{
						text.ContextMenuStrip = view.Owner.ContextMenuStrip;
					}
					if (view.Owner.Enabled && !view.Owner.Focused && view.Owner.CanSelect)
						//入力が出来るようセルにフォーカスを移動する
						text.Focus();
				}
			}
			// Always false, so this handler never consumes the message.
			return false;
		}

		/// <summary>
		/// True only for a RichTextBox under a RichTextBoxView whose ShowContextMenu is set.
		/// </summary>
		internal bool ShowContextMenu
		{
			get
			{
				var text = EmbededControl as RichTextBox;
				var view = this.Parent.Parent as RichTextBoxView;
				if (text != null && view != null && view.ShowContextMenu)
				{
					return true;
				}
				return false;
			}
		}
	}
}
