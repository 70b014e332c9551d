/*
 * Shows the combo box cell type's list grid lines in a preview control that fills the page,
 * filling that control from the edited cell type when the page loads.
 */
using System.Windows.Forms;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ComboBoxCellTypeGridLinesPage : CellTypePropertyPageBase {
        private ListGridLinesPreviewControl listGridLinesControl;

        public ComboBoxCellTypeGridLinesPage() : base() {

            InitializeComponent();

            this.Dock = DockStyle.Fill;
        }


        private void InitializeComponent() {
            this.listGridLinesControl = new ListGridLinesPreviewControl();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            // listGridLinesControl
            this.listGridLinesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listGridLinesControl.Location = new System.Drawing.Point(0, 0);
            this.listGridLinesControl.Name = "listGridLineEditor";
            this.listGridLinesControl.Size = new System.Drawing.Size(549, 380);
            this.listGridLinesControl.TabIndex = 1;
            this.SetSelectedPropertyName(this.listGridLinesControl, "ListGridLines");
            this.Controls.Add(this.listGridLinesControl);
            this.Name = "ComboBoxGridLinesPage";

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void LoadComponent() {
            base.LoadComponent();
            var cbr = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (cbr != null) {
                // The control gets the cell type's current ListGridLines; if EditComponent is not
                // a GcComboBoxCellType, the control keeps its own default.
                this.listGridLinesControl.Value = cbr.ListGridLines;
            }
        }
    }
}
