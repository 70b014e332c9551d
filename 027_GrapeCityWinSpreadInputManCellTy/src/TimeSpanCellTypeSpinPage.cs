/*
 * A page that hands a time-span cell type's Spin settings to a TimeSpinEditor when it loads, so
 * EditComponent must be set before the control loads.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class TimeSpanCellTypeSpinPage : UserControl
    {
        public TimeSpanCellTypeSpinPage()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Set by whoever hosts the page; if it is still null at load, the spin editor is left
        /// unbound.
        /// </summary>
        internal GcTimeSpanCellType EditComponent
        {
            get;
            set;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcTimeSpanCellType cellType = this.EditComponent;
            if (cellType != null)
            {
                this.timeSpinEditor1.EditSpin = cellType.Spin;
            }
        }
    }
}
