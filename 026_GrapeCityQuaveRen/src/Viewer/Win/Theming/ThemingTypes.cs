using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
	/// <summary>
	/// A control whose colours a theme sets: its own colourable elements and the colourable
	/// controls inside it.
	/// </summary>
	public interface IColorableControl
	{
		/// <summary>
		/// Gets the control's colourable elements.
		/// </summary>
		IEnumerable<ColorableElement> GetElements();

		/// <summary>
		/// Gets the colourable controls inside this control.
		/// </summary>
		IEnumerable<IColorableControl> GetChildControls();

		/// <summary>
		/// Gets or sets the action the control calls when its colours must be applied again.
		/// </summary>
		Action<IColorableControl> ReApplyColors { get; set; }
	}

	/// <summary>
	/// A colourable control that is told when its colours have changed.
	/// </summary>
	public interface IObservableColorableControl : IColorableControl
	{
		/// <summary>
		/// Gets or sets the action called after the theme's colours are applied.
		/// </summary>
		Action ColorsChanged { get; set; }
	}

	/// <summary>
	/// A control that draws icons, which a theme can invert to suit the background.
	/// </summary>
	public interface IIconicControl
	{
		/// <summary>
		/// Gets or sets the function that turns an icon into one that shows on the given background.
		/// </summary>
		Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }
	}

	/// <summary>
	/// The kind of control part a theme colour is chosen for.
	/// </summary>
	public enum ControlType
	{
		ActiveCaption,
		Button,
		ButtonChecked,
		ButtonDisabled,
		ButtonHover,
		ButtonPressed,
		CheckBox,
		CheckBoxDisabled,
		ComboBox,
		ComboBoxDisabled,
		ComboBoxItem,
		ComboBoxItemHover,
		DateTimePicker,
		DateTimePickerCalendarTitle,
		DesignerPanel,
		DesignerSurface,
		GroupBox,
		Label,
		LayerListToolbar,
		LayerListToolbarButton,
		ListBox,
		ListBoxItem,
		ListBoxItemChecked,
		PageDesignerPanel,
		PageThumbnail,
		PageThumbnailSelected,
		Panel,
		PanelSeparator,
		RadioButton,
		RadioButtonDisabled,
		Ruler,
		RulerInner,
		RulerOuter,
		TextBox,
		TextBoxDisabled,
		TreeView,
		Viewer,
		ToolStripComboBoxArrow,
		ToolStripComboBoxArrowChecked,
		ToolStripComboBoxArrowDisabled,
		ToolStripComboBoxArrowHover,
		ToolStripComboBoxArrowHoverDisabled,
		ToolStripComboBoxChecked,
		ToolStripComboBoxDisabled,
		ToolStripComboBoxHover,
		ScriptEditorGutter,
		ControlRenderingHighlight,
		ControlRenderingWindow,
		LayerList,
		LayerListCell,
		LayerListCellSelected,
		LayerListHeaderCell,
		TablixGroupButtonHover,
		TablixGroupButtonPressed,
		TablixGroupDynamic,
		TablixGroupDynamicSelected,
		TablixGroupSelectedButtonHover,
		TablixGroupSelectedButtonPressed,
		TablixGroupStatic,
		TablixGroupStaticSelected,
		TabButton,
		TabButtonDisabled,
		TabButtonHover,
		TabButtonSelected,
		TabControl,
		TabControlHover,
		TabControlSelected,
		Menu,
		MenuItemArrow,
		MenuItemPressed,
		MenuItemSelected,
		ToolStrip,
		ToolStripButtonHoverActive,
		ToolStripButtonHoverInactive,
		ToolStripButtonSelected,
		ToolStripDropDown,
		ToolStripDropDownChecked,
		ToolStripDropDownCheckedSelected,
		ToolStripDropDownDisabled,
		ToolStripDropDownImageMargin,
		ToolStripDropDownSelected,
		ToolStripGrip,
		ToolStripItem,
		ToolStripItemDisabled,
		ToolStripMenuItem,
		ToolStripPanel,
		ToolStripPanelOverflowButton,
		ToolStripSeparator,
		ToolStripTextBox,
		ToolStripTextBoxSelected,
		TrackBar,
		TrackBarHover,
		TrackBarLine,
	}

	/// <summary>
	/// The part of a control a colour is applied to.
	/// </summary>
	public enum ElementType
	{
		Background,
		Text,
		Border,
		Shadow,
	}
}
