/*
 * Edits one chart line setting: automatic, no line, or a solid line with color, width and
 * transparency. Setting Line picks the matching radio button and fills the width box, color button
 * and transparency slider. The radio handlers then show the settings group only for a solid line.
 * The slider and the numeric box mirror each other, and each slider change rewrites the alpha of
 * the color button's background, which is the color a new SolidLine receives. After OK, Line holds
 * the result, which is null for automatic.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
	internal partial class LineDialog
			: Form
	{
		/// <summary>
		/// Width shown in the box when the incoming line is automatic or no line, so switching to
		/// Solid Line starts from a usable value.
		/// </summary>
		private const float DEFAULT_LINE_WIDTH = (float) 0.75;

		private Line line;
		/// <summary>
		/// Transparency percent taken from the incoming solid line's alpha; OK compares the slider
		/// against it to detect a change.
		/// </summary>
		private int transparent;

		/// <summary>
		/// Initializes a new instance of the LineDialog class.
		/// </summary>
		public LineDialog()
		{
			this.InitializeComponent();
			this.LocalizeGUIStrings();

			this.buttonColor.BackColor = Color.White;

			this.txtSolidLineWidth.SetBoundary(typeof(float), 3f, true, 0f, false);
		}

		private void LocalizeGUIStrings()
		{
			this.buttonCancel.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_ButtonCancel_Text;
			this.buttonOK.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_ButtonOK_Text;
			this.labelColor.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_LabelColor_Text;
			this.labelWidth.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_LabelWidth_Text;
			this.labelWidthRange.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_LabelWidthRange_Text;
		    this.lblTransparency.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_LabelTransparency_Text;
			this.radioButtonAutomatic.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_RadioButtonAutomatic_Text;
			this.radioButtonNoLine.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_RadioButtonNoLine_Text;
			this.radioButtonSolidLine.Text = FarPoint.Win.Chart.DefaultResources.LineDialog_RadioButtonSolidLine_Text;
			this.Text = FarPoint.Win.Chart.DefaultResources.LineTitle;
		}

		/// <summary>
		/// A Chart Line used for initialization or return result.
		/// 
		/// If passed in Line is null or Automatic then Automatic is checked.
		/// If passed in Line is NoLine then NoLine is checked.
		/// If passed in Line is SolidLine then SolidLine is checked and
		/// color and width are populated.
		/// 
		/// If something other than Automatic is checked and it is equivalent
		/// to the passed in Line then that Line is returned
		/// Otherwise a new Line is created.
		/// </summary>
		public Line Line
		{
			get
			{
				return this.line;
			}

			set
			{
				this.line = value;
				// The automatic marker is recognized only by its full type name string, so
				// renaming or moving that type sends it down the other branches; null counts as
				// automatic.
				if ((this.line == null) ||
					(this.line.GetType().FullName ==
					 "GrapeCity.Win.Chart.Design.Surface.Core.Editors.LineCollectionEditor+Automatic"))
				{
					this.radioButtonAutomatic.Checked = true;
				    this.txtSolidLineWidth.Value = float.Parse(DEFAULT_LINE_WIDTH.ToString());
				}
				else
				if (this.line is NoLine)
				{
					this.radioButtonNoLine.Checked = true;
				    this.txtSolidLineWidth.Value = float.Parse(DEFAULT_LINE_WIDTH.ToString());
				}
				else
				if (this.line is SolidLine)
				{
					SolidLine solid = (SolidLine) this.line;
					this.radioButtonSolidLine.Checked = true;
					this.buttonColor.BackColor = solid.Color;
					this.txtSolidLineWidth.Value = float.Parse(solid.Width.ToString());
				    // Example: alpha 128 gives (255 - 128) / 2.55 = 49.8, truncated to 49. Setting
				    // the slider fires its handler, which rewrites the button's alpha as (int)(255
				    // - 49 * 2.55) = 130, not 128.
				    this.transparent = (int)((255 - solid.Color.A) / 2.55f);
                    this.trackBarTransparency.Value = transparent;
                }

				// Called directly because CheckedChanged does not fire when the chosen radio
				// button was already checked.
				this.UpdateVisible();
			}
		}

		private void UpdateVisible()
		{
			// If no radio button is checked, the group keeps its current visibility.
			if (this.radioButtonAutomatic.Checked)
			{
				this.groupBox.Visible = false;
				return;
			}

			if (radioButtonNoLine.Checked)
			{
				this.groupBox.Visible = false;
				return;
			}

			if (this.radioButtonSolidLine.Checked)
			{
				this.groupBox.Visible = true;
			}
		}

		/// <summary>
		/// Checking one radio button unchecks another, so this and the two handlers below may each
		/// run for a single click.
		/// </summary>
		private void radioButtonAutomatic_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateVisible();
		}

		private void radioButtonNoLine_CheckedChanged(
			object sender,
			EventArgs e)
		{
			this.UpdateVisible();
		}

		private void radioButtonSolidLine_CheckedChanged(
			object sender,
			EventArgs e)
		{
			this.UpdateVisible();
		}

		private void buttonColor_Click(object sender, EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.Color = this.buttonColor.BackColor;
			dlg.FullOpen = true;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Alpha comes from the slider, not from the dialog: at 40 percent, 255 - 102 =
				// 153.
				this.buttonColor.BackColor = Color.FromArgb((int)(255d - this.trackBarTransparency.Value * 2.55), dlg.Color);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Automatic is returned as null, not as the marker object that may have been passed
			// in.
			if (this.radioButtonAutomatic.Checked)
			{
				if (this.line != null)
				{
					this.line = null;
				}
			}
			else
			if (this.radioButtonNoLine.Checked)
			{
				if (!(this.line is NoLine))
				{
					this.line = new NoLine();
				}
			}
			else
			if (this.radioButtonSolidLine.Checked)
			{
				// The Line object that was passed in is returned unchanged only when its type,
				// color and width all still match.
				float width = Convert.ToSingle(this.txtSolidLineWidth.Value);
				if (!(this.line is SolidLine))
				{
					this.line = new SolidLine(this.buttonColor.BackColor, width);
				}
				else
				{
					SolidLine solid = (SolidLine) this.line;
					if ((solid.Color != this.buttonColor.BackColor) ||
						(solid.Width != width))
					{
						this.line =
							new SolidLine(this.buttonColor.BackColor, width);
					}
					else
					{
					    // Moving the slider alters the button's alpha, so the color check above
					    // usually catches it; this check also covers a slider that moved and then
					    // returned to a different value.
					    if (this.trackBarTransparency.Value != this.transparent)
					    {
					        this.line =
					            new SolidLine(this.buttonColor.BackColor, width);
					    }
					}
				}
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Line keeps the value given to the setter, so callers read the original line back.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

        private void numericUpDownTransparency_ValueChanged(object sender, EventArgs e)
        {
            // TrackBar raises ValueChanged only on a real change, so this mirroring does not loop.
            this.trackBarTransparency.Value = Convert.ToInt32(this.numericUpDownTransparency.Value);
        }

        private void trackBarTransparency_ValueChanged(object sender, EventArgs e)
        {
            this.numericUpDownTransparency.Value = Convert.ToDecimal(this.trackBarTransparency.Value);
            // Keeps the current RGB and replaces only alpha: 20 percent gives 255 - 51 = 204.
            this.buttonColor.BackColor = Color.FromArgb((int)(255d - this.trackBarTransparency.Value * 2.55), this.buttonColor.BackColor);
        }
    }
}
