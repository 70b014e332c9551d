/*
 * A scroll bar gripper that cannot be selected, is painted in the system control colour and
 * returns false when asked to show a context menu.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Provides the gripper of scroll bar.
	/// </summary>
	internal class ScrollBarGripperView : BaseView
	{
		public ScrollBarGripperView()
		{
			SetStyle(ViewStyles.Selectable, false);
			Data.BackColor = SystemColors.Control;
		}

		protected override bool PopupContextMenuStrip(Point point, ContextMenuStrip menu)
		{
			return false;
		}
	}
}
