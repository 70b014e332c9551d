using System;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Common.Editors
{
    /// <summary>
    /// The combo's drop-down panel (ComboBoxCellTypeDropDownPage): the common drop-down settings and the list's
    /// Width and Height (ComboDropDownInfo; its setters cap and raise them to the drop-down's bounds, which the boxes
    /// then show).
    /// </summary>
    internal class ComboDropDownEditor : DropDownEditor
    {
        private readonly NumericUpDown numWidth = new NumericUpDown();
        private readonly NumericUpDown numHeight = new NumericUpDown();

        public event EventHandler EditSizeChanged;

        public ComboDropDownEditor()
        {
            numWidth.Maximum = numHeight.Maximum = 32767;
            numWidth.ValueChanged += (s, e) => Edit(() => ((ComboDropDownInfo)EditDropDown).Width = (int)numWidth.Value, OnEditSize);
            numHeight.ValueChanged += (s, e) => Edit(() => ((ComboDropDownInfo)EditDropDown).Height = (int)numHeight.Value, OnEditSize);
            AddRow("Width:", numWidth);
            AddRow("Height:", numHeight);
        }

        protected override void LoadEditDropDown(DropDownInfo value)
        {
            ComboDropDownInfo dropDown = value as ComboDropDownInfo;
            if (dropDown != null)
            {
                numWidth.Value = dropDown.Width;
                numHeight.Value = dropDown.Height;
            }
        }

        private void OnEditSize(object sender, EventArgs e)
        {
            ComboDropDownInfo dropDown = (ComboDropDownInfo)EditDropDown;
            ValueIsChangeByUser = false;
            numWidth.Value = dropDown.Width;
            numHeight.Value = dropDown.Height;
            ValueIsChangeByUser = true;
            EditSizeChanged?.Invoke(this, e);
        }
    }
}
