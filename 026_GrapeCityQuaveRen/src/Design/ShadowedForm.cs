using System;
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
