using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The interface providing the method for handling key input events.
    /// </summary>
    internal interface IFocusManagement
    {
        /// <summary>
        /// Pass the focus to the field of the forward or backward.
        /// </summary>
        /// <param name="forward"></param>
        bool MoveFocus(bool forward);
    }
}
