/*
 * Edits a GcComboBoxCellType's ListDefaultColumn through a DefaultColumnInfoControl that fills the
 * page. Assigning EditComponent pushes the cell type's ListDefaultColumn into the control.
 * LoadComponent then calls SetDefaultValue with the cell type. Every ValueChanged event from the
 * control assigns the control's DefaultColumn back to the cell type.
 */
using System;

using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ComboBoxCellTypeListDefaultColumnPage : CellTypePropertyPageBase {


        DefaultColumnInfoControl defaultColumnInfoControl;

        public ComboBoxCellTypeListDefaultColumnPage() : base() {

            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        private void InitializeComponent() {
            this.defaultColumnInfoControl = new DefaultColumnInfoControl();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            // 
            // defaultColumnInfoControl
            // 
            this.defaultColumnInfoControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.defaultColumnInfoControl.Location = new System.Drawing.Point(0, 0);
            this.defaultColumnInfoControl.Name = "ComboBoxListDefaultColumnPage";
            this.defaultColumnInfoControl.Size = new System.Drawing.Size(549, 380);
            this.defaultColumnInfoControl.TabIndex = 1;
            this.defaultColumnInfoControl.ValueChanged += new System.EventHandler(this.DefaultColumnInfoControl_ValueChanged);
            this.SetSelectedPropertyName(this.defaultColumnInfoControl, "ListDefaultColumn");
            this.Controls.Add(this.defaultColumnInfoControl);
            this.Name = "ComboBoxListDefaultColumnPage";

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Writes the control's DefaultColumn back into ListDefaultColumn each time the control
        /// reports a change.
        /// </summary>
        private void DefaultColumnInfoControl_ValueChanged(object sender, EventArgs e) {

            GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType gcl = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            gcl.ListDefaultColumn = this.defaultColumnInfoControl.DefaultColumn;
        }

        /// <summary>
        /// 変更前データの読み込み
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            var cliEditComponent = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (cliEditComponent != null)
            {
                // Passes the whole cell type to the control rather than only its default column.
                defaultColumnInfoControl.SetDefaultValue(cliEditComponent);
            }
        }

        internal override object EditComponent {
            get {
                return base.EditComponent;
            }
            // The base setter runs first, so the base class holds the new component before the
            // control is given its default column.
            set {
                base.EditComponent = value;

                var cliEditComponent = value as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;

                this.defaultColumnInfoControl.DefaultColumn = cliEditComponent.ListDefaultColumn;

            }
        }
    }
}
