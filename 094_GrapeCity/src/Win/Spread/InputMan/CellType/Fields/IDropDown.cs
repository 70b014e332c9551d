namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Drop-down state shared by fields that can open a list.
    /// </summary>
    internal interface IDropDown
    {
        /// <summary>
        /// Gets or sets a value that controls the automatic opening and closing of the drop-down.
        /// </summary>
        [SRDescription("IDropDown.AutoDropDown")]
        bool AutoDropDown { get; set; }

        /// <summary>
        /// Gets or sets whether the drop-down is currently displayed.
        /// </summary>
        [SRDescription("IDropDown.DroppedDown")]
        bool DroppedDown { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether the drop-down button is enabled.
        /// </summary>
        [SRDescription("IDropDown.DropDownEnabled")]
        bool DropDownEnabled { get; set; }
    }
}
