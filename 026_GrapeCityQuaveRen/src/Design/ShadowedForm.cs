using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Borderless window of the flat designer (its main form and new-report dialog) that carries a
	/// drop shadow: a ShadowForm owned by it follows its bounds, and is hidden while the window is
	/// hidden, minimized or maximized.
	/// </summary>
	public class ShadowedForm : Form
	{
		private ShadowForm _shadow;

		public ShadowedForm()
		{
			FormBorderStyle = FormBorderStyle.None;
		}

		/// <summary>Height of the top band that moves the window like a caption.</summary>
		public int CaptionHeight { get; set; }

		/// <summary>Size of the top left corner that opens the window menu.</summary>
		public Size SysMenuSize { get; set; }

		/// <summary>The window became the active one.</summary>
		public new event Action Activated;

		/// <summary>The window stopped being the active one.</summary>
		public event Action Deactivated;

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			Activated?.Invoke();
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			Deactivated?.Invoke();
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_NCHITTEST = 0x84, HTCLIENT = 1, HTCAPTION = 2, HTSYSMENU = 3;
			base.WndProc(ref m);
			if (m.Msg != WM_NCHITTEST || m.Result.ToInt32() != HTCLIENT)
				return;
			var lp = m.LParam.ToInt64();
			var p = PointToClient(new Point((short)(lp & 0xFFFF), (short)((lp >> 16) & 0xFFFF)));
			if (p.Y < 0 || p.Y >= CaptionHeight)
				return;
			m.Result = (IntPtr)(new Rectangle(Point.Empty, SysMenuSize).Contains(p) ? HTSYSMENU : HTCAPTION);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (_shadow == null)
			{
				_shadow = new ShadowForm { Owner = this, ShowInTaskbar = false, FormBorderStyle = FormBorderStyle.None };
				_shadow.CreateControl();
			}
			UpdateShadow();
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			_shadow?.FollowMainWindow();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateShadow();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			UpdateShadow();
		}

		private void UpdateShadow()
		{
			if (_shadow == null || _shadow.IsDisposed)
				return;
			if (!Visible || WindowState != FormWindowState.Normal)
			{
				_shadow.HideShadowWindow();
				return;
			}
			_shadow.FollowMainWindow();
			_shadow.PostDrawShadow();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _shadow != null)
			{
				_shadow.Dispose();
				_shadow = null;
			}
			base.Dispose(disposing);
		}
	}
}
