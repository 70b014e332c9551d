using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the Options for when to show the TouchToolBar.
    /// </summary>
    [Flags]
    public enum TouchToolBarDisplayOptions
    {
        /// <summary>
        /// The TouchToolBar will not be shown
        /// </summary>
        None = 0,
        /// <summary>
        /// The TouchToolBar will be shown on press and hold.
        /// </summary>
        PressAndHold = 1,
        /// <summary>
        /// The TouchToolBar will be shown on select text.
        /// </summary>
        TapSelection = 2,
        /// <summary>
        /// The TouchToolBar will be shown on select gripper.
        /// </summary>
        TapGripper = 4,
    }
}
