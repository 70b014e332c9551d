/*
 * Uses a transparent control to take mouse capture while a Tool of a GroupListbar is pressed. Show
 * marks the tool pressed if it is enabled and stores its hit-test bounds; mouse moves switch the
 * pressed state as the pointer enters or leaves them. On release, the listbar's IsMouseDown is
 * cleared. When the release lands on the same enabled tool, a LinkButton's Url is opened through
 * the shell, or otherwise the listbar raises a tool click. Escape clears IsMouseDown and drops
 * capture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal sealed class HandleToolCapture : Control
	{
		private readonly GroupListbar listBar;
		private Tool m_theTool = null;
		private RectangleF m_rcTool;

		public HandleToolCapture(GroupListbar theListBar)
		{
			listBar = theListBar;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = System.Drawing.Color.Transparent;
			CreateControl();
		}

		public void Show(Tool aTool)
		{
			Capture = true;
			this.m_theTool = aTool;
			if (m_theTool.Enabled)
			{
				m_theTool.Pressed = true;
			}
			m_rcTool = m_theTool.HitTestBounds;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			Point ptTest = new Point(e.X, e.Y);
			ptTest = PointToScreen(ptTest);
			ptTest = listBar.PointToClient(ptTest);

			if (m_theTool != null)
			{
				if (m_rcTool.Contains(ptTest))
				{
					if (m_theTool.Pressed == false)
						m_theTool.Pressed = true;
				}
				else
				{
					if (m_theTool.Pressed)
						m_theTool.Pressed = false;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			Point ptTest = listBar.PointToClient(PointToScreen(new Point(e.X, e.Y)));
			m_theTool.Pressed = false;
			if (m_theTool is Button)
				((Button)m_theTool).Checked = !((Button)m_theTool).Checked;
			listBar.IsMouseDown = false;
			object hitObject = listBar.HitTest(ptTest.X, ptTest.Y);
			// Identity comparison: the click counts only when the release lands on the exact tool
			// that was pressed.
			if (hitObject != null && hitObject == m_theTool && m_theTool.Enabled)
			{
				if (hitObject is LinkButton)
				{
					LinkButton linkButton = (LinkButton)hitObject;
					// A LinkButton with a non-empty Url opens it with the shell's Open verb
					// instead of raising a tool click; with a null or empty Url it acts like any
					// other tool.
					if (!string.IsNullOrEmpty(linkButton.Url))
                        System.Diagnostics.Process.Start(new ProcessStartInfo { Verb = "Open", FileName = linkButton.Url, UseShellExecute = true });
					else
						listBar.RaiseToolClick((Tool)hitObject, e.Clicks);
				}
				else
				{
					// e.Clicks is passed on so the listbar can tell a single click from a double
					// click.
					listBar.RaiseToolClick((Tool)hitObject, e.Clicks);
				}
			}
			Capture = false;
			Hide();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				listBar.IsMouseDown = false;
				Capture = false;
				Hide();
			}
		}
	}
}
