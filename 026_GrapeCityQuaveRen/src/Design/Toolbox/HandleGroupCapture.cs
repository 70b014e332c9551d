/*
 * Uses a transparent control to take mouse capture while a group header of a GroupListbar is held.
 * Show marks the group pressed if it is enabled and remembers its bounds. Mouse moves switch the
 * pressed look as the pointer enters or leaves those bounds. On release the listbar is hit-tested
 * again, and GroupClicked runs only if the pointer is still over that same enabled group; Escape
 * just drops capture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal sealed class HandleGroupCapture : Control
	{
		private readonly GroupListbar listBar;
		private Group group = null;
		private RectangleF tab;

		public HandleGroupCapture(GroupListbar theListBar)
		{
			listBar = theListBar;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = System.Drawing.Color.Transparent;
			CreateControl();
		}

		public void Show(Group aTab)
		{
			Capture = true;
			this.group = aTab;
			if (group.Enabled)
				group.Pressed = true;
			tab = group.Bounds;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point ptTest = new Point(e.X, e.Y);
			ptTest = PointToScreen(ptTest);
			// Converted into listbar client space, the space in which the stored group bounds are
			// compared.
			ptTest = listBar.PointToClient(ptTest);

			if (group != null && group.Enabled)
			{
				if (tab.Contains(ptTest))
				{
					if (group.Pressed == false)
						group.Pressed = true;
				}
				else
				{
					if (group.Pressed)
						group.Pressed = false;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			Point ptTest = listBar.PointToClient(PointToScreen(new Point(e.X, e.Y)));
			group.Pressed = false;

			object hitObject = listBar.HitTest(ptTest.X, ptTest.Y);
			// Releasing over a different group, empty space or a disabled group ends the press
			// without a click.
			if (hitObject != null && hitObject == group && ((Group)hitObject).Enabled)
			{
				listBar.GroupClicked((Group)hitObject);
			}
			Capture = false;
			Hide();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				Capture = false;
				Hide();
			}
		}
	}
}
