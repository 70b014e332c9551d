using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Controls
{
	/// <summary>
	/// A form that is never shown, with its window handle made at once: the parking window of
	/// custom controls (controls are parented and invoked on it) and the message loop of the OLE
	/// object's worker thread (Application.Run(form) leaves it hidden).
	/// </summary>
	internal sealed class HiddenForm : Form
	{
		private HiddenForm()
		{
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(-32000, -32000);
			Size = new Size(1, 1);
		}

		public static HiddenForm Create()
		{
			var form = new HiddenForm();
			// Invoke and BeginInvoke need the handle before any message loop runs.
			form.CreateHandle();
			return form;
		}

		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(false);
		}
	}
}
