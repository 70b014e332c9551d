/*
 * Names the ribbon item kinds reported by IRibbonItem.TypeCode; members count up implicitly from
 * Abstract = 0 to TrackBar = 37, so inserting a member shifts every later value.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Specifies the ribbon item types.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum RibbonItemTypeCode
	{
        /// <summary>
        /// Being 0, Abstract is also the value an unassigned RibbonItemTypeCode holds.
        /// </summary>
        Abstract,
        AppMenu,
        BackstageViewTab,
        BackstageView,
        BottomToolBar,
        Button,
        CheckBox,
        ColorPicker,
        ColorPickerItem,
        ComboBox,
        ConfigToolBar,
        ContextualTabGroup,
        ControlHost,
        DatePicker,
        FontComboBox,
        Gallery,
        GalleryItem,
        Group,
        Label,
        ListItem,
        Menu,
        NumericBox,
        ProgressBar,
        Qat,
        QatGroupButton,
        RadioButton,
        Ribbon,
        Separator,
        SplitButton,
        StatusBar,
        Tab,
        TextBox,
        TimePicker,
        ToggleButton,
        ToggleGroup,
        ToolBar,
        TopToolBar,
        TrackBar
    }
}
