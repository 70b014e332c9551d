using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The rich text tool bar's font name box, the twin of <see cref="ToolStripFontSizeComboBox"/>: it lists the
    /// installed font families, shows the selection's font name (SelectedIndex -1 when the name is not listed) and
    /// raises PressEnterKey on Enter.
    /// </summary>
    [System.Windows.Forms.Design.ToolStripItemDesignerAvailability(System.Windows.Forms.Design.ToolStripItemDesignerAvailability.None)]
    class ToolStripFontNameComboBox : ToolStripComboBox
    {
        internal event EventHandler PressEnterKey;

        public ToolStripFontNameComboBox()
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                this.Items.Add(family.Name);
            }
            this.ComboBox.KeyDown += InnerComboBox_KeyDown;
        }

        /// <summary>
        /// The selected name, or the typed text when nothing is selected. Setting a listed name selects it; any
        /// other name clears the selection and is shown as text.
        /// </summary>
        internal string SelectedFontName
        {
            get
            {
                if (this.SelectedIndex == -1)
                {
                    return this.Text;
                }
                return Convert.ToString(this.Items[this.SelectedIndex]);
            }
            set
            {
                int index = string.IsNullOrEmpty(value) ? -1 : this.FindStringExact(value);
                this.SelectedIndex = index;
                if (index == -1)
                {
                    this.Text = value;
                }
            }
        }

        private void InnerComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter && this.PressEnterKey != null)
            {
                this.PressEnterKey(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.ComboBox != null)
            {
                this.ComboBox.KeyDown -= InnerComboBox_KeyDown;
            }
            base.Dispose(disposing);
        }
    }
}
