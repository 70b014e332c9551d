using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// The designers' error box: a message with its icon and, below it, the details (such as the
	/// exception text) in a read-only box, with an OK button.
	/// </summary>
	internal sealed class ArMessageBox : Form
	{
		public ArMessageBox(string details, string message, string caption, MessageBoxIcon icon)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(440, 220);

			var image = GetIcon(icon);
			var picture = new PictureBox { Image = image?.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
			var text = new Label { Text = message, Location = new Point(56, 12), Size = new Size(372, 40), AutoEllipsis = true };
			var detailsBox = new TextBox
			{
				Text = details,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Vertical,
				Location = new Point(12, 60),
				Size = new Size(416, 112)
			};
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(353, 184) };
			Controls.AddRange(new Control[] { picture, text, detailsBox, ok });
			AcceptButton = CancelButton = ok;
		}

		/// <summary>Shows the message with its details as a modal dialog of the owner.</summary>
		public static DialogResult Show(IWin32Window owner, string details, string message, string caption, MessageBoxIcon icon)
		{
			using (var box = new ArMessageBox(details, message, caption, icon))
				return box.ShowDialog(owner);
		}

		private static Icon GetIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Error:
					return SystemIcons.Error;
				case MessageBoxIcon.Warning:
					return SystemIcons.Warning;
				case MessageBoxIcon.Information:
					return SystemIcons.Information;
				case MessageBoxIcon.Question:
					return SystemIcons.Question;
				default:
					return null;
			}
		}
	}
}
