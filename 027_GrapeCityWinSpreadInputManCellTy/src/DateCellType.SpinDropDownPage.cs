/*
 * Page for the spin and drop-down settings of a GcDateTimeCellType. EditComponent must be set
 * before the control loads, because OnLoad passes the cell type's Spin and DropDown objects to the
 * two child editors.
 */
#nullable enable
#pragma warning disable CS8600, CS8618, CS8632 // Adjust to C# version in .csproj
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    #region DateCellTypeSpinDropDownPage
    partial class DateCellTypeSpinDropDownPage : UserControl
    {
        /// <summary>
        /// 初期値を設定
        /// </summary>
        public DateCellTypeSpinDropDownPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        internal GcDateTimeCellType? EditComponent { get; set; }

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcDateTimeCellType dateTime = EditComponent!;

            // If EditComponent was never set, both editors keep their defaults; the ! above only
            // silences the nullable warning.
            if (dateTime != null)
            {
                this.timeSpinEditor.EditSpin = dateTime.Spin;
                this.dropDownEditor.EditDropDown = dateTime.DropDown;
            }
        }
    }
    #endregion
}
