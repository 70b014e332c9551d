using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Picks a font: its family (the installed ones, or a typed name) and size, with Bold/Italic when made with
    /// showStyle and Underline/Strikeout when made with showEffects. FontSelected occurs on each change the user makes.
    /// </summary>
    public class FontPicker : UserControl
    {
        private readonly ComboBox familyBox = new ComboBox { Name = "FontName", Width = 150, DropDownStyle = ComboBoxStyle.DropDown };
        private readonly NumericUpDown sizeBox = new NumericUpDown { Name = "Size", Width = 60, Minimum = 1, Maximum = 409, DecimalPlaces = 1 };
        private readonly CheckBox bold = new CheckBox { Name = "Bold", Text = "Bold", AutoSize = true };
        private readonly CheckBox italic = new CheckBox { Name = "Italic", Text = "Italic", AutoSize = true };
        private readonly CheckBox underline = new CheckBox { Name = "Underline", Text = "Underline", AutoSize = true };
        private readonly CheckBox strikeout = new CheckBox { Name = "Strikeout", Text = "Strikeout", AutoSize = true };
        private bool showing;

        /// <param name="showEffects">Whether Underline and Strikeout are offered.</param>
        /// <param name="showStyle">Whether Bold and Italic are offered.</param>
        public FontPicker(bool showEffects, bool showStyle)
        {
            using (var fonts = new InstalledFontCollection())
                foreach (FontFamily family in fonts.Families)
                    familyBox.Items.Add(family.Name);
            bold.Visible = italic.Visible = showStyle;
            underline.Visible = strikeout.Visible = showEffects;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = true };
            panel.Controls.AddRange(new Control[] { familyBox, sizeBox, bold, italic, underline, strikeout });
            Controls.Add(panel);
            familyBox.TextChanged += OnChanged;
            sizeBox.ValueChanged += OnChanged;
            foreach (CheckBox box in new[] { bold, italic, underline, strikeout })
                box.CheckedChanged += OnChanged;
        }

        /// <summary>Occurs when the user changes the font.</summary>
        public event EventHandler FontSelected;

        /// <summary>Gets or sets the font shown (setting it raises no FontSelected); null while no family name is given.</summary>
        public Font SelectedFont
        {
            get
            {
                if (familyBox.Text.Trim().Length == 0)
                    return null;
                FontStyle style = (bold.Checked ? FontStyle.Bold : 0) | (italic.Checked ? FontStyle.Italic : 0)
                    | (underline.Checked ? FontStyle.Underline : 0) | (strikeout.Checked ? FontStyle.Strikeout : 0);
                return new Font(familyBox.Text.Trim(), (float)sizeBox.Value, style);
            }
            set
            {
                showing = true;
                try
                {
                    familyBox.Text = value?.Name ?? string.Empty;
                    sizeBox.Value = value == null ? sizeBox.Minimum : Math.Min(sizeBox.Maximum, Math.Max(sizeBox.Minimum, (decimal)value.SizeInPoints));
                    bold.Checked = value != null && value.Bold;
                    italic.Checked = value != null && value.Italic;
                    underline.Checked = value != null && value.Underline;
                    strikeout.Checked = value != null && value.Strikeout;
                }
                finally
                {
                    showing = false;
                }
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (!showing)
                FontSelected?.Invoke(this, EventArgs.Empty);
        }
    }
}
