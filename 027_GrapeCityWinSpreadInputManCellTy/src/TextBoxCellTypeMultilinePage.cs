/*
 * Edits the multiline and scroll-bar settings of a GcTextBoxCellType. Assigning the cell type
 * fills the scroll-bar list with the names of its ScrollBars enum and selects the current value.
 * Picking an item parses the text back into the cell type. The multiline group is enabled only
 * while the checkbox is checked, both at construction and after each change.
 */
using GrapeCity.Win.Spread.InputMan.CellType;

using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// TextBoxCellType プロパティ - 複数行ページ クラス
    /// </summary>
    internal partial class TextBoxCellTypeMultilinePage : CellTypePropertyPageBase
    {
        private GcTextBoxCellType _gcTextBoxCellType;

        /// <summary>
        /// ゲット/セット TextBoxCellType
        /// </summary>
        public GcTextBoxCellType GcTextBoxCellType
        {
            get
            {
                return _gcTextBoxCellType;
            }
            set
            {
                // The field is set before the list is refilled. Setting Text below changes the
                // selected index from -1, which fires the handler that reads this property. The
                // value must not be null, because its ScrollBars is read.
                _gcTextBoxCellType = value;
                this.cmbScrollBars.Items.Clear();
                this.cmbScrollBars.Items.AddRange(System.Enum.GetNames(value.ScrollBars.GetType()));
                this.cmbScrollBars.Text = value.ScrollBars.ToString();
            }
        }

        private void cmbScrollBars_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The text is always an enum name, because the list is a DropDownList filled from
            // Enum.GetNames.
            this.GcTextBoxCellType.ScrollBars = (System.Windows.Forms.ScrollBars)System.Enum.Parse(typeof(System.Windows.Forms.ScrollBars), this.cmbScrollBars.Text);
        }

        /// <summary>
        /// 使用している全てのリソースを破棄する。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は True。アンマネージド リソースのみを破棄する場合は False を指定</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// initialize
        /// </summary>
        public TextBoxCellTypeMultilinePage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            // CheckedChanged fires only on a change, so the starting state is copied here.
            grpMultiLine.Enabled = ckbMultiline.Checked;
            // The checkbox sits at (11,1), over the top border of the untitled group box, and acts
            // as its header.
            ckbMultiline.BringToFront();
        }

        /// <summary>
        /// change Multiline
        /// </summary>
        private void ckbMultiline_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbMultiline.Checked)
            {
                grpMultiLine.Enabled = true;
            }
            else
            {
                grpMultiLine.Enabled = false;
            }
        }
    }
}
