using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    /// <summary>
    /// A drop-down list whose items carry a check state (<see cref="CheckedListComboBoxItem"/>, the first one standing
    /// for all the others). <see cref="ListBoxNative"/>, hooked on its drop-down list, changes the states on clicks and
    /// reports each change, before it is applied, through <see cref="RaiseCheckStateChanged"/>.
    /// </summary>
    internal class CheckedListComboBox : ComboBox
    {
        /// <summary>Occurs before an item's check state changes (the index, the new and the current state).</summary>
        public event ItemCheckEventHandler CheckStateChanged;

        internal void RaiseCheckStateChanged(object sender, ItemCheckEventArgs e)
        {
            CheckStateChanged?.Invoke(sender, e);
        }
    }

    /// <summary>An item of a <see cref="CheckedListComboBox"/>: its check state.</summary>
    internal class CheckedListComboBoxItem
    {
        public CheckState CheckState { get; set; }
    }
}
