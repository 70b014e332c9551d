using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// The fill dialog of the chart designer: automatic, no fill, a solid colour, a gradient of two colours in a direction,
	/// or an image from a file. Written from its caller (ShowFillEditorHandler) and its strings
	/// (DefaultResources.FillEffectDialog_*), as LineDialog does for lines.
	/// </summary>
	internal class FillDialog : Form
	{
		private readonly RadioButton radioButtonAutomatic, radioButtonNoFill, radioButtonSolidFill, radioButtonGradientFill, radioButtonImageFill;
		private readonly Button buttonColor, buttonColor0, buttonColor1, buttonImage;
		private readonly ComboBox comboStyle;
		private Image image;
		private Fill fill;

		public FillDialog()
		{
			Name = "FillDialog";
			Text = DefaultResources.FillTitle;
			radioButtonAutomatic = ChartDialogLayout.AddRadio(this, "radioButtonAutomatic", DefaultResources.FillEffectDialog_RadioButtonAutomatic_Text);
			radioButtonNoFill = ChartDialogLayout.AddRadio(this, "radioButtonNoFill", DefaultResources.FillEffectDialog_RadioButtonNoFill_Text);
			radioButtonSolidFill = ChartDialogLayout.AddRadio(this, "radioButtonSolidFill", DefaultResources.FillEffectDialog_RadioButtonSolidFill_Text);
			buttonColor = ChartDialogLayout.AddColor(this, "buttonColor", DefaultResources.FillEffectDialog_LabelColor_Text);
			radioButtonGradientFill = ChartDialogLayout.AddRadio(this, "radioButtonGradientFill", DefaultResources.FillEffectDialog_RadioButtonGradientFill_Text);
			buttonColor0 = ChartDialogLayout.AddColor(this, "buttonColor0", DefaultResources.FillEffectDialog_LabelColor0_Text);
			buttonColor1 = ChartDialogLayout.AddColor(this, "buttonColor1", DefaultResources.FillEffectDialog_LabelColor1_Text);
			comboStyle = ChartDialogLayout.AddField(this, DefaultResources.FillEffectDialog_LabelStyle_Text,
				new ComboBox { Name = "comboStyle", DropDownStyle = ComboBoxStyle.DropDownList });
			foreach (GradientStyle style in Enum.GetValues(typeof(GradientStyle)))
				comboStyle.Items.Add(style);
			radioButtonImageFill = ChartDialogLayout.AddRadio(this, "radioButtonImageFill", DefaultResources.FillEffectDialog_RadioButtonImageFill_Text);
			buttonImage = ChartDialogLayout.AddField(this, string.Empty,
				new Button { Name = "buttonImage", Text = DefaultResources.FillEffectDialog_BtnOpenImageFileDialog_Text, AutoSize = true });
			buttonImage.Click += buttonImage_Click;
			ChartDialogLayout.AddButtons(this, DefaultResources.FillEffectDialog_ButtonOK_Text, DefaultResources.FillEffectDialog_ButtonCancel_Text, buttonOK_Click);
			foreach (RadioButton radio in new[] { radioButtonAutomatic, radioButtonNoFill, radioButtonSolidFill, radioButtonGradientFill, radioButtonImageFill })
				radio.CheckedChanged += (s, e) => UpdateEnabled();
			Fill = null;
		}

		/// <summary>
		/// The fill the dialog starts from and, after OK, its result: null for automatic (the fill collection editor's
		/// placeholder reads as automatic too), the given fill where nothing changed, else a new one.
		/// </summary>
		public Fill Fill
		{
			get { return fill; }
			set
			{
				fill = value;
				SolidFill solid = value as SolidFill;
				GradientFill gradient = value as GradientFill;
				ImageFill imageFill = value as ImageFill;
				buttonColor.BackColor = solid != null ? solid.Color : Color.White;
				buttonColor0.BackColor = gradient != null ? gradient.Color0 : Color.White;
				buttonColor1.BackColor = gradient != null ? gradient.Color1 : Color.Black;
				comboStyle.SelectedItem = gradient != null ? gradient.Style : GradientStyle.Horizontal;
				image = imageFill != null ? imageFill.Image : null;
				RadioButton choice = solid != null ? radioButtonSolidFill : gradient != null ? radioButtonGradientFill
					: imageFill != null ? radioButtonImageFill : value is NoFill ? radioButtonNoFill : radioButtonAutomatic;
				choice.Checked = true;
				UpdateEnabled();
			}
		}

		private void UpdateEnabled()
		{
			buttonColor.Enabled = radioButtonSolidFill.Checked;
			buttonColor0.Enabled = buttonColor1.Enabled = comboStyle.Enabled = radioButtonGradientFill.Checked;
			buttonImage.Enabled = radioButtonImageFill.Checked;
		}

		private void buttonImage_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = DefaultResources.ImageFillFileFilter })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					image = Image.FromFile(dialog.FileName);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (radioButtonAutomatic.Checked)
				fill = null;
			else if (radioButtonNoFill.Checked)
			{
				if (!(fill is NoFill))
					fill = new NoFill();
			}
			else if (radioButtonSolidFill.Checked)
			{
				if (!(fill is SolidFill solid) || solid.Color != buttonColor.BackColor)
					fill = new SolidFill(buttonColor.BackColor);
			}
			else if (radioButtonGradientFill.Checked)
			{
				GradientStyle style = (GradientStyle)comboStyle.SelectedItem;
				if (!(fill is GradientFill gradient) || gradient.Color0 != buttonColor0.BackColor || gradient.Color1 != buttonColor1.BackColor || gradient.Style != style)
					fill = new GradientFill(buttonColor0.BackColor, buttonColor1.BackColor, style);
			}
			else
			{
				// an image fill needs an image
				if (image == null)
					return;
				if (!(fill is ImageFill imageFill) || imageFill.Image != image)
					fill = new ImageFill(image);
			}
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
