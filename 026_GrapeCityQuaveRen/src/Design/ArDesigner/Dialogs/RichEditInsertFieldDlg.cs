using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Asks for the name of the field the rich text editor's Insert Field command inserts at the caret.
	/// </summary>
	internal sealed class RichEditInsertFieldDlg : Form
	{
		private readonly TextBox _fieldName = new TextBox();

		public RichEditInsertFieldDlg()
		{
			Text = Resources.RichEditInsertFieldDlg_Text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(300, 90);

			var label1 = new Label { Text = Resources.RichEditInsertFieldDlg_label1Text, Location = new Point(8, 8), AutoSize = true };
			_fieldName.SetBounds(8, 28, 284, 20);
			var btnOK = new Button { Text = Resources.RichEditInsertFieldDlg_btnOKText, DialogResult = DialogResult.OK };
			var btnCancel = new Button { Text = Resources.RichEditInsertFieldDlg_btnCancelText, DialogResult = DialogResult.Cancel };
			btnCancel.Location = new Point(292 - btnCancel.Width, 58);
			btnOK.Location = new Point(btnCancel.Left - btnOK.Width - 6, 58);
			Controls.AddRange(new Control[] { label1, _fieldName, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>The field name typed.</summary>
		public string FieldName
		{
			get { return _fieldName.Text; }
			set { _fieldName.Text = value; }
		}
	}
}
