/*
 * Builds the default style tree for a color picker: first the main editor box with its button and
 * underline, then the drop-down panel with its list items, buttons, tabs and an embedded editor.
 * Almost every color comes from SystemColors or PickerDefaults, so the look follows the system
 * palette. Each sub-style is held in a local so that later statements can edit it again. The
 * closing Windows 11 block relies on this to overwrite borders, button backgrounds and corners
 * before the filled ColorPickerStyles is returned.
 */
using System.Drawing;

using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Styles;
using C1.Win.Themes;

internal class ColorPickerThemeProvider : BaseThemeProvider
{
  /// <summary>
  /// Returns a new style object on each call. State properties not assigned here keep whatever
  /// ColorPickerStyles gives them, for example the box's Hot BackColor.
  /// </summary>
  protected override BaseStyle CreateEmptyTheme()
  {
    ColorPickerStyles colorPickerStyles = new ColorPickerStyles(this);
    // The main box uses a uniform 3-unit padding and margin with a 1-unit border, and marks an
    // empty color in red.
    colorPickerStyles.Padding = new Thickness(3);
    colorPickerStyles.Margins = new Thickness(3);
    colorPickerStyles.Border = new Thickness(1);
    colorPickerStyles.MarkEmptyColor = Color.Red;
    // The Default state sets all three colors. Below it, Hot and Focused change only the border,
    // Readonly only the background, and Disabled all three.
    StateElementStyle stateElementStyle1 = colorPickerStyles.Default;
    stateElementStyle1.BackColor = SystemColors.Window;
    stateElementStyle1.ForeColor = SystemColors.WindowText;
    stateElementStyle1.BorderColor = PickerDefaults.FrameLight;
    StateElementStyle stateElementStyle2 = colorPickerStyles.Hot;
    stateElementStyle2.BorderColor = PickerDefaults.FrameDark;
    StateElementStyle stateElementStyle3 = colorPickerStyles.Focused;
    stateElementStyle3.BorderColor = SystemColors.Highlight;
    StateElementStyle stateElementStyle4 = colorPickerStyles.Readonly;
    stateElementStyle4.BackColor = SystemColors.Control;
    StateElementStyle stateElementStyle5 = colorPickerStyles.Disabled;
    stateElementStyle5.ForeColor = SystemColors.GrayText;
    stateElementStyle5.BackColor = SystemColors.Control;
    stateElementStyle5.BorderColor = PickerDefaults.FrameLightBright;
    // On the box's button, the Default border equals its Window background, so the frame only
    // stands apart once hover or press changes it. Hot, Pressed and HotPressed all use HotTrack
    // borders, and the last two share one active-caption background.
    ItemStyle button1 = colorPickerStyles.Button;
    StateElementStyle stateElementStyle6 = button1.Default;
    stateElementStyle6.BackColor = SystemColors.Window;
    stateElementStyle6.ForeColor = SystemColors.WindowText;
    stateElementStyle6.BorderColor = SystemColors.Window;
    StateElementStyle stateElementStyle7 = button1.Hot;
    stateElementStyle7.BackColor = SystemColors.GradientInactiveCaption;
    stateElementStyle7.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle8 = button1.Pressed;
    stateElementStyle8.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle8.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle9 = button1.HotPressed;
    stateElementStyle9.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle9.BorderColor = SystemColors.HotTrack;
    // The Disabled state swaps roles: ScrollBar text on a ControlDark background.
    StateElementStyle stateElementStyle10 = button1.Disabled;
    stateElementStyle10.ForeColor = SystemColors.ScrollBar;
    stateElementStyle10.BackColor = SystemColors.ControlDark;
    stateElementStyle10.BorderColor = SystemColors.ActiveBorder;
    // The Default underline has zero width and zero indent with a light frame color; Focused
    // overrides only the color.
    UnderlineStyle underline1 = colorPickerStyles.Underline;
    StateUnderlineStyle stateUnderlineStyle1 = underline1.Default;
    stateUnderlineStyle1.Width = 0;
    stateUnderlineStyle1.Indent = 0;
    stateUnderlineStyle1.Color = PickerDefaults.FrameLight;
    StateUnderlineStyle stateUnderlineStyle2 = underline1.Focused;
    stateUnderlineStyle2.Color = SystemColors.HotTrack;
    // Sets the drop-down panel's background and border; the styles for its list items follow.
    ColorPickerDropDownStyle dropDown = colorPickerStyles.DropDown;
    dropDown.BackColor = SystemColors.Menu;
    dropDown.BorderColor = SystemColors.Highlight;
    // For list items, Hot, Pressed and HotPressed are identical MenuHighlight/HighlightText pairs,
    // and Default has an empty border color.
    ComboBoxItemStyle item = dropDown.Item;
    StateElementStyle stateElementStyle11 = item.Default;
    stateElementStyle11.BackColor = SystemColors.Window;
    stateElementStyle11.ForeColor = SystemColors.WindowText;
    stateElementStyle11.BorderColor = Color.Empty;
    StateElementStyle stateElementStyle12 = item.Hot;
    stateElementStyle12.BackColor = SystemColors.MenuHighlight;
    stateElementStyle12.ForeColor = SystemColors.HighlightText;
    StateElementStyle stateElementStyle13 = item.Pressed;
    stateElementStyle13.BackColor = SystemColors.MenuHighlight;
    stateElementStyle13.ForeColor = SystemColors.HighlightText;
    StateElementStyle stateElementStyle14 = item.HotPressed;
    stateElementStyle14.BackColor = SystemColors.MenuHighlight;
    stateElementStyle14.ForeColor = SystemColors.HighlightText;
    StateElementStyle stateElementStyle15 = item.Disabled;
    stateElementStyle15.BackColor = SystemColors.ScrollBar;
    stateElementStyle15.ForeColor = SystemColors.ControlDark;
    // The drop-down button has 3-unit padding, no margins, a 1-unit border and empty corners. It
    // uses Control colors instead of the Window colors of the box's button.
    C1.Win.Input.Pickers.Styles.PickerButtonStyle button2 = dropDown.Button;
    button2.Padding = new Thickness(3);
    button2.Margins = Thickness.Empty;
    button2.Border = new Thickness(1);
    button2.Corners = Corners.Empty;
    StateElementStyle stateElementStyle16 = button2.Default;
    stateElementStyle16.ForeColor = SystemColors.ControlText;
    stateElementStyle16.BackColor = SystemColors.Control;
    stateElementStyle16.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle stateElementStyle17 = button2.Hot;
    stateElementStyle17.BackColor = SystemColors.GradientInactiveCaption;
    stateElementStyle17.BorderColor = SystemColors.Highlight;
    StateElementStyle stateElementStyle18 = button2.Pressed;
    stateElementStyle18.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle18.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle19 = button2.HotPressed;
    stateElementStyle19.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle19.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle20 = button2.Disabled;
    stateElementStyle20.ForeColor = SystemColors.ControlDark;
    stateElementStyle20.BackColor = SystemColors.ScrollBar;
    // Tabs share the button's padding, margins and corners, but their border is 1 for the first
    // three values and 0 for the last.
    C1.Win.Input.Pickers.Styles.PickerButtonStyle tab = dropDown.Tab;
    tab.Padding = new Thickness(3);
    tab.Margins = Thickness.Empty;
    tab.Border = new Thickness(1, 1, 1, 0);
    tab.Corners = Corners.Empty;
    // The Default tab leaves background and border as Color.Empty. Pressed and HotPressed fill
    // them with Control and ActiveBorder, while Hot changes only the text.
    StateElementStyle stateElementStyle21 = tab.Default;
    stateElementStyle21.ForeColor = SystemColors.ControlText;
    stateElementStyle21.BackColor = Color.Empty;
    stateElementStyle21.BorderColor = Color.Empty;
    tab.Hot.ForeColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle22 = tab.Pressed;
    stateElementStyle22.BackColor = SystemColors.Control;
    stateElementStyle22.BorderColor = SystemColors.ActiveBorder;
    StateElementStyle stateElementStyle23 = tab.HotPressed;
    stateElementStyle23.BackColor = SystemColors.Control;
    stateElementStyle23.ForeColor = SystemColors.HotTrack;
    stateElementStyle23.BorderColor = SystemColors.ActiveBorder;
    tab.Disabled.ForeColor = SystemColors.ControlDark;
    // The drop-down's embedded editor repeats the main box settings value for value, from padding
    // through underline. A change to one set is not carried to the other, so keep both in step.
    C1.Win.Input.Pickers.Styles.PickerEditorStyle editor = dropDown.Editor;
    editor.Padding = new Thickness(3);
    editor.Margins = new Thickness(3);
    editor.Border = new Thickness(1);
    editor.MarkEmptyColor = Color.Red;
    StateElementStyle stateElementStyle24 = editor.Default;
    stateElementStyle24.BackColor = SystemColors.Window;
    stateElementStyle24.ForeColor = SystemColors.WindowText;
    stateElementStyle24.BorderColor = PickerDefaults.FrameLight;
    StateElementStyle stateElementStyle25 = editor.Hot;
    stateElementStyle25.BorderColor = PickerDefaults.FrameDark;
    StateElementStyle stateElementStyle26 = editor.Focused;
    stateElementStyle26.BorderColor = SystemColors.Highlight;
    StateElementStyle stateElementStyle27 = editor.Readonly;
    stateElementStyle27.BackColor = SystemColors.Control;
    StateElementStyle stateElementStyle28 = editor.Disabled;
    stateElementStyle28.ForeColor = SystemColors.GrayText;
    stateElementStyle28.BackColor = SystemColors.Control;
    stateElementStyle28.BorderColor = PickerDefaults.FrameLightBright;
    ItemStyle button3 = editor.Button;
    StateElementStyle stateElementStyle29 = button3.Default;
    stateElementStyle29.BackColor = SystemColors.Window;
    stateElementStyle29.ForeColor = SystemColors.WindowText;
    stateElementStyle29.BorderColor = SystemColors.Window;
    StateElementStyle stateElementStyle30 = button3.Hot;
    stateElementStyle30.BackColor = SystemColors.GradientInactiveCaption;
    stateElementStyle30.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle31 = button3.Pressed;
    stateElementStyle31.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle31.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle32 = button3.HotPressed;
    stateElementStyle32.BackColor = SystemColors.GradientActiveCaption;
    stateElementStyle32.BorderColor = SystemColors.HotTrack;
    StateElementStyle stateElementStyle33 = button3.Disabled;
    stateElementStyle33.ForeColor = SystemColors.ScrollBar;
    stateElementStyle33.BackColor = SystemColors.ControlDark;
    stateElementStyle33.BorderColor = SystemColors.ActiveBorder;
    // Reached through dropDown.Editor, the same chain that editor was read from.
    UnderlineStyle underline2 = dropDown.Editor.Underline;
    StateUnderlineStyle stateUnderlineStyle3 = underline2.Default;
    stateUnderlineStyle3.Width = 0;
    stateUnderlineStyle3.Indent = 0;
    stateUnderlineStyle3.Color = PickerDefaults.FrameLight;
    StateUnderlineStyle stateUnderlineStyle4 = underline2.Focused;
    stateUnderlineStyle4.Color = SystemColors.HotTrack;
    // On Windows 11 some of the defaults above are overwritten. The statements run in order and
    // some read values set just before them, so their order matters.
    if (C1.Util.Win.Win32.IsWin11())
    {
      // Only the main box gets corners of 1; the drop-down editor's Corners is never assigned
      // here.
      colorPickerStyles.Corners = new Corners(1);
      // The chained assignment gives the main box's Default, Hot, Readonly and Disabled states one
      // FrameHalfLight border, while Focused keeps Highlight. The next statement does the same for
      // the embedded editor.
      stateElementStyle1.BorderColor = stateElementStyle2.BorderColor = stateElementStyle4.BorderColor = stateElementStyle5.BorderColor = PickerDefaults.FrameHalfLight;
      stateElementStyle24.BorderColor = stateElementStyle25.BorderColor = stateElementStyle27.BorderColor = stateElementStyle28.BorderColor = PickerDefaults.FrameHalfLight;
      // Disabled borders are set back to FrameLightBright, so Disabled ends with the value it had
      // before this block, while the other three states keep FrameHalfLight.
      stateElementStyle5.BorderColor = stateElementStyle28.BorderColor = PickerDefaults.FrameLightBright;
      // Button hover and press backgrounds move from gradient caption colors to the lighter
      // PickerDefaults values, for both the box's button and the editor's button.
      stateElementStyle7.BackColor = stateElementStyle30.BackColor = PickerDefaults.InactiveCaptionLight;
      stateElementStyle8.BackColor = stateElementStyle9.BackColor = stateElementStyle31.BackColor = stateElementStyle32.BackColor = PickerDefaults.ActiveCaptionLight;
      // The Default button text takes the box's Default border color. It is read after the
      // statement above set it, so it becomes FrameHalfLight.
      stateElementStyle6.ForeColor = stateElementStyle29.ForeColor = stateElementStyle1.BorderColor;
      // Disabled button text becomes FrameLightBright, the Disabled border value left by this
      // block.
      stateElementStyle10.ForeColor = stateElementStyle33.ForeColor = stateElementStyle5.BorderColor;
      // The Disabled button's background and border become the Default button background, Window,
      // matching an idle button apart from the text.
      stateElementStyle10.BackColor = stateElementStyle10.BorderColor = stateElementStyle33.BackColor = stateElementStyle33.BorderColor = stateElementStyle6.BackColor;
    }
    return colorPickerStyles;
  }
}
