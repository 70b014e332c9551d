using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class DrawingHelper
	{

		/// <summary>
		/// public function from the win32 user32 dll which sends a message to a window
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

		/// <summary>
		/// define WM_SETREDRAW
		/// </summary>
		const int WM_SETREDRAW = 11;

		#region SuspendDrawing
		/// <summary>
		/// Stops all drawing of a container and all its child components
		/// </summary>
		/// <param name="parent">The container control to stop all drawing</param>
		public static void SuspendDrawing(Control parent)
		{
			// Reading Handle creates the window handle if it does not exist yet. Each call must be
			// paired with ResumeDrawing, or the window stays unpainted.
			SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
		}
		#endregion SuspendDrawing

		#region ResumeDrawing
		/// <summary>
		/// Enables all control drawing that was suspended using the SuspendDrawing method.
		/// </summary>
		/// <param name="parent">The container control to resume all drawing</param>
		public static void ResumeDrawing(Control parent)
		{
			// Turning redraw back on does not repaint what changed meanwhile.
			SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
			// Refresh forces that repaint of the control and its children.
			parent.Refresh();
		}
		#endregion ResumeDrawing
	}
}
