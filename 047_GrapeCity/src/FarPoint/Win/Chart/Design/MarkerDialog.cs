using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// The marker dialog of the chart designer: automatic, no marker, or a built-in marker of a shape and size. Written from
	/// its caller (ShowMarkerEditorHandler) and its strings (DefaultResources.MarkerDialog_*), as LineDialog does for lines.
	/// </summary>
	internal class MarkerDialog : Form
	{
		private const float DEFAULT_MARKER_SIZE = 7f;

		private readonly RadioButton radioButtonAutomatic, radioButtonNoMarker, radioButtonBuiltinMarker;
		private readonly ComboBox comboShape;
		private readonly NumericUpDown numericSize;
		private Marker marker;

		public MarkerDialog()
		{
			Name = "MarkerDialog";
			Text = DefaultResources.MarkerTitle;
			radioButtonAutomatic = ChartDialogLayout.AddRadio(this, "radioButtonAutomatic", DefaultResources.MarkerDialog_AutomaticRadioButton_Text);
			radioButtonNoMarker = ChartDialogLayout.AddRadio(this, "radioButtonNoMarker", DefaultResources.MarkerDialog_NoMarkerRadioButton_Text);
			radioButtonBuiltinMarker = ChartDialogLayout.AddRadio(this, "radioButtonBuiltinMarker", DefaultResources.MarkerDialog_BuiltinMarkerRadioButton_Text);
			comboShape = ChartDialogLayout.AddField(this, DefaultResources.MarkerDialog_ShapeLabel_Text,
				new ComboBox { Name = "comboShape", DropDownStyle = ComboBoxStyle.DropDownList });
			foreach (MarkerShape shape in Enum.GetValues(typeof(MarkerShape)))
				comboShape.Items.Add(shape);
			numericSize = ChartDialogLayout.AddNumber(this, "numericSize", DefaultResources.MarkerDialog_SizeLabel_Text, 1, 72);
			ChartDialogLayout.AddButtons(this, DefaultResources.MarkerDialog_OkButton_Text, DefaultResources.MarkerDialog_CancelButton_Text, buttonOK_Click);
			radioButtonBuiltinMarker.CheckedChanged += (s, e) => comboShape.Enabled = numericSize.Enabled = radioButtonBuiltinMarker.Checked;
			Marker = null;
		}

		/// <summary>
		/// The marker the dialog starts from and, after OK, its result: null for automatic (the marker collection editor's
		/// placeholder reads as automatic too), the given marker where nothing changed, else a new one.
		/// </summary>
		public Marker Marker
		{
			get { return marker; }
			set
			{
				marker = value;
				BuiltinMarker builtin = value as BuiltinMarker;
				numericSize.Value = (decimal)(builtin != null ? builtin.Size : DEFAULT_MARKER_SIZE);
				comboShape.SelectedItem = builtin != null ? builtin.Shape : MarkerShape.Square;
				if (builtin != null)
					radioButtonBuiltinMarker.Checked = true;
				else if (value is NoMarker)
					radioButtonNoMarker.Checked = true;
				else
					radioButtonAutomatic.Checked = true;
				comboShape.Enabled = numericSize.Enabled = builtin != null;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (radioButtonAutomatic.Checked)
				marker = null;
			else if (radioButtonNoMarker.Checked)
			{
				if (!(marker is NoMarker))
					marker = new NoMarker();
			}
			else
			{
				MarkerShape shape = (MarkerShape)comboShape.SelectedItem;
				float size = (float)numericSize.Value;
				BuiltinMarker builtin = marker as BuiltinMarker;
				if (builtin == null || builtin.Shape != shape || builtin.Size != size)
					marker = new BuiltinMarker(shape, size);
			}
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
