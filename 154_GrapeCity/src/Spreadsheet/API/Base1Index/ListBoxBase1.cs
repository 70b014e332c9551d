/*
 * Presents a list box with one-based item positions by wrapping a zero-based IListBox. Positions
 * passed in are lowered by one, and selected positions read out are raised by one. MultiSelect and
 * the members inherited from ListControlBase1 act on the same wrapped control.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal sealed class ListBoxBase1 : ListControlBase1, GrapeCity.Spreadsheet.FormControls.IListBox, GrapeCity.Spreadsheet.FormControls.IListControl, GrapeCity.Spreadsheet.FormControls.IFormControl, GrapeCity.Spreadsheet.Drawing.IDrawingObject
    {
        private GrapeCity.Spreadsheet.FormControls.IListBox _lstBox;

        public ListBoxBase1(GrapeCity.Spreadsheet.FormControls.IListBox lstBox) : base(lstBox)
        {
            _lstBox = lstBox;
        }

        public GrapeCity.Spreadsheet.Drawing.SelectionMode MultiSelect
        {
            get
            {
                return _lstBox.MultiSelect;
            }
            set
            {
                _lstBox.MultiSelect = value;
            }
        }

        public bool GetSelected(int index)
        {
            // Position 1 reads the wrapped control's item 0.
            return _lstBox.GetSelected(index - 1);
        }

        public void SetSelected(int index, bool value)
        {
            _lstBox.SetSelected(index - 1, value);
        }

        public int[] SelectedItems
        {
            get
            {
                // Each entry of the array the wrapped control returned is raised by one in place,
                // so {0, 2} is returned as {1, 3}, and an empty array comes back empty.
                int[] items = _lstBox.SelectedItems;
                for (int i = 0; i < items.Length; i++)
                {
                    items[i]++;
                }
                return items;
            }
        }
    }
}
