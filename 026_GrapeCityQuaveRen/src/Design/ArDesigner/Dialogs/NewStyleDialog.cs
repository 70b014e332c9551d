using System.Drawing;
using System.Windows.Forms;
using StyleSheet = GrapeCity.QuaveRen.SectionReportModel.StyleSheet;
using Style = GrapeCity.QuaveRen.SectionReportModel.Style;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Asks the style settings page for a new style's name and, optionally, the existing style it is
	/// based on. StyleName stays null when the dialog is cancelled; ParentStyleName is null when no
	/// parent is chosen.
	/// </summary>
	internal sealed class NewStyleDialog : Form
	{
		private readonly TextBox _name = new TextBox();
		private readonly ComboBox _parent = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

		public NewStyleDialog(StyleSheet styleSheet)
		{
			Text = Resources.NewStyleDialog_Text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(300, 136);

			var label1 = new Label { Text = Resources.NewStyleDialog_label1Text, Location = new Point(8, 8), AutoSize = true };
			_name.SetBounds(8, 26, 284, 20);
			var label2 = new Label { Text = Resources.NewStyleDialog_label2Text, Location = new Point(8, 54), AutoSize = true };
			_parent.SetBounds(8, 72, 284, 21);
			_parent.Items.Add(string.Empty);
			foreach (Style style in styleSheet)
				_parent.Items.Add(style.Name);
			_parent.SelectedIndex = 0;

			var btnOK = new Button { Text = Resources.NewStyleDialog_btnOKText };
			var btnCancel = new Button { Text = Resources.NewStyleDialog_btnCancelText, DialogResult = DialogResult.Cancel };
			btnCancel.Location = new Point(292 - btnCancel.Width, 104);
			btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, 104);
			btnOK.Click += (s, e) =>
			{
				// A blank name is no style: the dialog stays open.
				if (_name.Text.Trim().Length == 0)
					return;
				StyleName = _name.Text.Trim();
				ParentStyleName = _parent.SelectedIndex > 0 ? (string)_parent.SelectedItem : null;
				DialogResult = DialogResult.OK;
			};
			Controls.AddRange(new Control[] { label1, _name, label2, _parent, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>The new style's name; null until OK is pressed with a name.</summary>
		public string StyleName { get; private set; }

		/// <summary>The style the new one is based on; null for none.</summary>
		public string ParentStyleName { get; private set; }
	}
}
