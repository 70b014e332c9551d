using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Lists the errors a layout load reported (one line each) with an OK button; the section
	/// designer shows it when it has no package output window.
	/// </summary>
	internal sealed class ErrorsDialog : Form
	{
		private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };

		public ErrorsDialog()
		{
			Text = CommonResources.LoadLayoutString;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(480, 240);

			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = ok.Height + 12 };
			ok.Location = new Point(buttons.Width - ok.Width - 6, 6);
			buttons.Controls.Add(ok);
			Controls.Add(_list);
			Controls.Add(buttons);
			AcceptButton = CancelButton = ok;
		}

		/// <summary>The errors to list; each is shown by its text.</summary>
		public IList Errors
		{
			get
			{
				var errors = new ArrayList();
				foreach (var item in _list.Items)
					errors.Add(item);
				return errors;
			}
			set
			{
				_list.Items.Clear();
				if (value == null)
					return;
				foreach (var error in value)
					_list.Items.Add(error);
			}
		}
	}
}
