using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A control of items to pick from, hosted in a drop-down by <see cref="PickerHost"/>: it holds the selected
    /// index and raises SelectedIndexChanged when the user clicks (or presses Enter on) an item, not when code sets
    /// SelectedIndex.
    /// </summary>
    internal abstract class PickerControl : Control
    {
        private int _selectedIndex = -1;

        public event ClickedEventHandler SelectedIndexChanged;

        public virtual int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    Invalidate();
                }
            }
        }

        protected virtual void OnSelectedIndexChanged(ClickedEventArgs e)
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged(this, e);
            }
        }
    }
}
