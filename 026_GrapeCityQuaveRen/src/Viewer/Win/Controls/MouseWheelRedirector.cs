using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// While active, sends the application's mouse-wheel messages to the attached control whose
	/// parent is under the pointer (a scroll bar that scrolls its panel without holding the focus).
	/// </summary>
	internal static class MouseWheelRedirector
	{
		private const int WM_MOUSEWHEEL = 0x020A;
		private static readonly List<Control> Attached = new List<Control>();
		private static Filter _filter;

		/// <summary>
		/// Gets or sets whether wheel messages are redirected.
		/// </summary>
		public static bool Active { get; set; }

		public static void Attach(Control control)
		{
			if (Attached.Contains(control))
				return;
			Attached.Add(control);
			if (_filter == null)
			{
				_filter = new Filter();
				Application.AddMessageFilter(_filter);
			}
		}

		public static void Detach(Control control)
		{
			Attached.Remove(control);
			if (Attached.Count == 0 && _filter != null)
			{
				Application.RemoveMessageFilter(_filter);
				_filter = null;
			}
		}

		private static Control Target()
		{
			foreach (var control in Attached)
			{
				var area = control.Parent ?? control;
				if (control.IsHandleCreated && control.Visible &&
					area.RectangleToScreen(area.ClientRectangle).Contains(Control.MousePosition))
					return control;
			}
			return null;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		private sealed class Filter : IMessageFilter
		{
			public bool PreFilterMessage(ref Message m)
			{
				if (!Active || m.Msg != WM_MOUSEWHEEL)
					return false;
				var target = Target();
				if (target == null || target.Handle == m.HWnd)
					return false;
				SendMessage(target.Handle, m.Msg, m.WParam, m.LParam);
				return true;
			}
		}
	}
}
