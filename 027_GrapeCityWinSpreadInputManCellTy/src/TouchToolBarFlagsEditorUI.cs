using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// The drop-down of <see cref="TouchToolBarFlagsEditor"/>: one check box a flag of
    /// <see cref="TouchToolBarDisplayOptions"/> (as the holiday editor's week flags list); no flag
    /// checked is None.
    /// </summary>
    [ToolboxItem(false)]
    internal class TouchToolBarFlagsEditorUI : UserControl
    {
        private readonly CheckedListBox _flagsList = new CheckedListBox();

        public TouchToolBarFlagsEditorUI()
        {
            _flagsList.CheckOnClick = true;
            _flagsList.BorderStyle = BorderStyle.None;
            _flagsList.Dock = DockStyle.Fill;
            foreach (TouchToolBarDisplayOptions option in Enum.GetValues(typeof(TouchToolBarDisplayOptions)))
            {
                if (option != TouchToolBarDisplayOptions.None)
                {
                    _flagsList.Items.Add(option);
                }
            }
            Size = _flagsList.PreferredSize;
            Controls.Add(_flagsList);
        }

        public TouchToolBarDisplayOptions ShowTouchToolBar
        {
            get
            {
                TouchToolBarDisplayOptions value = TouchToolBarDisplayOptions.None;
                foreach (TouchToolBarDisplayOptions option in _flagsList.CheckedItems)
                {
                    value |= option;
                }
                return value;
            }
            set
            {
                for (int i = 0; i < _flagsList.Items.Count; i++)
                {
                    TouchToolBarDisplayOptions option = (TouchToolBarDisplayOptions)_flagsList.Items[i];
                    _flagsList.SetItemChecked(i, (value & option) == option);
                }
            }
        }
    }
}
