using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Lets a cell type act after the drop-down syncs data and closes.
    /// </summary>
    internal interface IInternalDropDownSyncDataNotification
    {
        /// <summary>
        /// When sync data and then close the drop down control, notify the cell type to act.
        /// </summary>
        void OnDropDownSyncDataAndClosed();
    }
}
