using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Touch features: selection grippers and the touch toolbar.
    /// </summary>
    internal interface ITouchEditor
    {
        /// <summary>
        /// Gets or sets a value indicating whether to show gripper.
        /// </summary>
        bool ShowGrippers { get; set; }

        /// <summary>
        /// Gets the value indicating if the gripper can be displayed or not.
        /// </summary>
        bool CanShowSelectionGripper { get; }

        /// <summary>
        /// Gets or sets the option for whether to show touch tool bar.
        /// </summary>
        TouchToolBarDisplayOptions ShowTouchToolBar { get; set; }

        /// <summary>
        /// Gets or sets the TouchToolBar associated with the editor.
        /// </summary>
        TouchToolBar TouchToolBar { get; set; }

        /// <summary>
        /// Hide the gripper.
        /// </summary>
        void HideSelectionGripper();

        /// <summary>
        /// Show the gripper.
        /// </summary>
        void ShowSelectionGripper();
    }
}
