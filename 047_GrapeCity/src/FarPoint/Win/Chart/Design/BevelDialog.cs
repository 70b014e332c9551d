using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// The bevel dialog of the chart designer: automatic, no bevel, or a circle bevel of a width and height. Written from
	/// its caller (ShowBevelEditorHandler) and its strings (DefaultResources.BevelDialog_*), as LineDialog does for lines.
	/// </summary>
	internal class BevelDialog : Form
	{
		private readonly RadioButton radioButtonAutomatic, radioButtonNoBevel, radioButtonCircleBevel;
		private readonly NumericUpDown numericWidth, numericHeight;
		private Bevel bevel;

		public BevelDialog()
		{
			Name = "BevelDialog";
			Text = DefaultResources.BevelTitle;
			radioButtonAutomatic = ChartDialogLayout.AddRadio(this, "radioButtonAutomatic", DefaultResources.BevelDialog_AutomaticRadioButton_Text);
			radioButtonNoBevel = ChartDialogLayout.AddRadio(this, "radioButtonNoBevel", DefaultResources.BevelDialog_NoBevelRadioButton_Text);
			radioButtonCircleBevel = ChartDialogLayout.AddRadio(this, "radioButtonCircleBevel", DefaultResources.BevelDialog_CircleBevelRadioButton_Text);
			numericWidth = ChartDialogLayout.AddNumber(this, "numericWidth", DefaultResources.BevelDialog_WidthLabel_Text, 0, 1584);
			numericHeight = ChartDialogLayout.AddNumber(this, "numericHeight", DefaultResources.BevelDialog_HeightLabel_Text, 0, 1584);
			ChartDialogLayout.AddButtons(this, DefaultResources.BevelDialog_OkButton_Text, DefaultResources.BevelDialog_CancelButton_Text, buttonOK_Click);
			radioButtonCircleBevel.CheckedChanged += (s, e) => numericWidth.Enabled = numericHeight.Enabled = radioButtonCircleBevel.Checked;
			Bevel = null;
		}

		/// <summary>
		/// The bevel the dialog starts from and, after OK, its result: null for automatic (the bevel collection editor's
		/// placeholder reads as automatic too), the given bevel where nothing changed, else a new one.
		/// </summary>
		public Bevel Bevel
		{
			get { return bevel; }
			set
			{
				bevel = value;
				CircleBevel circle = value as CircleBevel;
				numericWidth.Value = (decimal)(circle ?? new CircleBevel()).Width;
				numericHeight.Value = (decimal)(circle ?? new CircleBevel()).Height;
				if (circle != null)
					radioButtonCircleBevel.Checked = true;
				else if (value is NoBevel)
					radioButtonNoBevel.Checked = true;
				else
					radioButtonAutomatic.Checked = true;
				numericWidth.Enabled = numericHeight.Enabled = circle != null;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (radioButtonAutomatic.Checked)
				bevel = null;
			else if (radioButtonNoBevel.Checked)
			{
				if (!(bevel is NoBevel))
					bevel = new NoBevel();
			}
			else
			{
				float width = (float)numericWidth.Value, height = (float)numericHeight.Value;
				if (!(bevel is CircleBevel) || bevel.Width != width || bevel.Height != height)
					bevel = new CircleBevel(width, height);
			}
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
