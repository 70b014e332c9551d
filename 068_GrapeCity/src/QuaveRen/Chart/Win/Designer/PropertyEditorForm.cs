using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer
{
	/// <summary>
	/// A dialog that edits one object in a property grid, such as a series' custom properties.
	/// Changes go straight to the object; the dialog only closes.
	/// </summary>
	internal sealed class PropertyEditorForm : Form
	{
		private readonly PropertyGrid grid = new PropertyGrid();
		private readonly Button buttonClose = new Button();

		public PropertyEditorForm()
		{
			Text = Globalization.strings.PropertyEditorFormText;
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 400);

			grid.Dock = DockStyle.Fill;
			grid.ToolbarVisible = false;

			buttonClose.Text = Globalization.strings.BtnOKText;
			buttonClose.DialogResult = DialogResult.OK;
			buttonClose.Dock = DockStyle.Bottom;

			Controls.Add(grid);
			Controls.Add(buttonClose);
			AcceptButton = CancelButton = buttonClose;
		}

		/// <summary>
		/// The object the grid edits.
		/// </summary>
		public object SelectedObject
		{
			get => grid.SelectedObject;
			set => grid.SelectedObject = value;
		}
	}
}
