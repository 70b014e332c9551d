using System;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Specifies the type of the Ribbon event.
	/// </summary>
	public enum RibbonEventType
	{
		/// <summary>
		/// Indicates that the checked state of a toggle command has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Checked"/>.
		/// </summary>
		CheckedChanged,
		/// <summary>
		/// Indicates that the  Command has been invoked.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Text"/>  - indicates text of the command invoked; <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Checked"/> / <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Pressed"/> - used for toggle commands - indicates the state of the toggle during invocation.
		/// </summary>
		Click,
		/// <summary>
		/// Indicates that the  Command has been double clicked.
		/// </summary>
		DoubleClick,
		/// <summary>
		/// Indicates that the Dialog Launcher Button was clicked on the Group the command belongs to.
		/// </summary>
		DialogLauncherClick,
		/// <summary>
		/// Indicates that the Item's dropdown popup is about to open.
		/// </summary>
		DropDown,
		/// <summary>
		/// Indicates that the Item's dropdown popup has been closed.
		/// </summary>
		DropDownClosed,
		/// <summary>
		/// Indicates that the Item got focus.
		/// </summary>
		GotFocus,
		/// <summary>
		/// Indicates that the Item lost focus.
		/// </summary>
		LostFocus,
        /// <summary>
        /// Indicates that the mouse has entered into Item region.
        /// </summary>
        MouseEnter,
        /// <summary>
        /// Indicates that the mouse has left the Item.
        /// </summary>
        MouseLeave,
		/// <summary>
		/// Indicates that the value of the Pressed property has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Checked"/> / <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Pressed"/> - used for toggle commands - indicates the state of the toggle during invocation.
		/// </summary>
		PressedChanged,
		/// <summary>
		/// Indicates that the value of the ToggleButton's PressedButton property has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index "/>  - indicates the index of the toggle group.
		/// </summary>
		PressedButtonChanged,
		/// <summary>
        /// Indicates that a QAT item has been added or removed or reseted.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.QatAction"/> - specifies wheter the QAT item has been added, removed or reseted; <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/> - the affected item`s position.
		/// </summary>
		QatItemsChanged,
		/// <summary>
        /// Indicates that the QAT position has been changed.
		/// </summary>
		QatPositionChanged,
		/// <summary>
        /// Indicates that the SelectedIndex value of an item has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index value of the ribbon combobox, ribbon gallery;
		/// </summary>
		SelectedIndexChanged,
		/// <summary>
		/// Indicates that the selected color of a color picker has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index value of the ribbon color picker;
		/// </summary>
		SelectedColorChanged,
		/// <summary>
        /// Indicates that the FocusedIndex/HighlightedIndex value of an item has been changed.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the focused index value of the ribbon color picker, ribbon gallery, ribbon color picker editor.
		/// </summary>
		HighlightedIndexChanged,
		/// <summary>
        /// Indicates that a tab is about to be selected.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index of the ribbon tab.
		/// </summary>
		SelectTab,
		/// <summary>
        /// Indicates that the a tab is about to be deselected.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index of the ribbon tab.
		/// </summary>
		DeselectTab,
		/// <summary>
        /// Indicates that a BackstageTab is about to be selected.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index of the backstage tab.
		/// </summary>
		SelectBackstageViewTab,
		/// <summary>
        /// Indicates that a BackstageTab is about to be deselected.
		/// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Index"/>  - specifies the selected index of the backstage tab.
		/// </summary>
		DeselectBackstageViewTab,
        /// <summary>
        /// Indicates that a Text value has been changed.
        /// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Text"/>  - indicates new text of item;
        /// </summary>
        TextChanged,
        /// <summary>
        /// Indicates that a change was committed.
        /// </summary>
        ChangeCommitted,
        /// <summary>
        /// Indicates that a change was canceled.
        /// </summary>
        ChangeCanceled,
        /// <summary>
        /// Indicates that a Value value has been changed.
        /// This event uses the following properties of C1RibbonEventArgs class defined in TargetCommand parameter. <see cref="C1.Win.Ribbon.C1RibbonEventArgs.Value"/>  - indicates new value of item;
        /// </summary>
        ValueChanged,
    }
}
