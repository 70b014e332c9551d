/*
 * Builds the picker's fallback theme in code: one FontPickerStyles whose text box states,
 * drop-down button, underline, drop-down list and drop-down item states are filled from system
 * colours and PickerDefaults frame colours. On Windows 11 a second pass overrides the corners,
 * frame borders and button colours, and it reads values that the first pass set, so the two passes
 * must keep their order.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal sealed class FontPickerThemeProvider : BaseThemeProvider
{
    protected override BaseStyle CreateEmptyTheme()
    {
        FontPickerStyles styles = new FontPickerStyles(this)
        {
            Padding = new Thickness(3),
            Margins = new Thickness(3),
            Border = new Thickness(1),
            MarkEmptyColor = Color.Red,
        };

        StateElementStyle textBoxDefault = styles.Default;
        textBoxDefault.BackColor = SystemColors.Window;
        textBoxDefault.ForeColor = SystemColors.WindowText;
        textBoxDefault.BorderColor = PickerDefaults.FrameLight;

        StateElementStyle textDoxHot = styles.Hot;
        textDoxHot.BorderColor = PickerDefaults.FrameDark;

        StateElementStyle textBoxFocused = styles.Focused;
        textBoxFocused.BorderColor = SystemColors.Highlight;

        StateElementStyle textBoxReadonly = styles.Readonly;
        textBoxReadonly.BackColor = SystemColors.Control;

        StateElementStyle textBoxDisabled = styles.Disabled;
        textBoxDisabled.ForeColor = SystemColors.GrayText;
        textBoxDisabled.BackColor = SystemColors.Control;
        textBoxDisabled.BorderColor = PickerDefaults.FrameLightBright;

        ItemStyle buttonStyle = styles.Button;

        StateElementStyle buttonDefault = buttonStyle.Default;
        buttonDefault.BackColor = SystemColors.Window;
        buttonDefault.ForeColor = SystemColors.WindowText;
        buttonDefault.BorderColor = SystemColors.Window;

        StateElementStyle buttonHot = buttonStyle.Hot;
        buttonHot.BackColor = SystemColors.GradientInactiveCaption;
        buttonHot.BorderColor = SystemColors.HotTrack;

        StateElementStyle buttonPressed = buttonStyle.Pressed;
        buttonPressed.BackColor = SystemColors.GradientActiveCaption;
        buttonPressed.BorderColor = SystemColors.HotTrack;

        StateElementStyle buttonHotPressed = buttonStyle.HotPressed;
        buttonHotPressed.BackColor = SystemColors.GradientActiveCaption;
        buttonHotPressed.BorderColor = SystemColors.HotTrack;

        StateElementStyle buttonDisabled = buttonStyle.Disabled;
        buttonDisabled.ForeColor = SystemColors.ScrollBar;
        buttonDisabled.BackColor = SystemColors.ControlDark;
        buttonDisabled.BorderColor = SystemColors.ActiveBorder;

        UnderlineStyle underline = styles.Underline;
        StateUnderlineStyle underlineDefault = underline.Default;
        // The default underline has zero width and indent; only the Focused state gets its own
        // colour afterwards.
        underlineDefault.Width = 0;
        underlineDefault.Indent = 0;
        underlineDefault.Color = PickerDefaults.FrameLight;
        underline.Focused.Color = SystemColors.HotTrack;

        PickerDropDownStyle dropDown = styles.DropDown;
        dropDown.BackColor = SystemColors.Menu;
        dropDown.BorderColor = SystemColors.Highlight;

        ComboBoxItemStyle dropDownItem = dropDown.Item;

        StateElementStyle dropDownItemDefault = dropDownItem.Default;
        dropDownItemDefault.BackColor = SystemColors.Window;
        dropDownItemDefault.ForeColor = SystemColors.WindowText;
        // Default items get an empty border colour; the hot, pressed and disabled item states set
        // only back and fore colours.
        dropDownItemDefault.BorderColor = System.Drawing.Color.Empty;

        StateElementStyle dropDownItemHot = dropDownItem.Hot;
        dropDownItemHot.BackColor = SystemColors.MenuHighlight;
        dropDownItemHot.ForeColor = SystemColors.HighlightText;

        StateElementStyle dropDownItemPressed = dropDownItem.Pressed;
        dropDownItemPressed.BackColor = SystemColors.Highlight;
        dropDownItemPressed.ForeColor = SystemColors.HighlightText;

        StateElementStyle dropDownItemHotPressed = dropDownItem.HotPressed;
        dropDownItemHotPressed.BackColor = SystemColors.Highlight;
        dropDownItemHotPressed.ForeColor = SystemColors.HighlightText;

        StateElementStyle dropDownItemDisabled = dropDownItem.Disabled;
        dropDownItemDisabled.BackColor = SystemColors.ScrollBar;
        dropDownItemDisabled.ForeColor = SystemColors.ControlDark;

        // Windows 11 pass: sets Corners to 1 and switches the frames and button captions to
        // lighter PickerDefaults colours.
        if (C1.Util.Win.Win32.IsWin11())
        {
            styles.Corners = new C1.Framework.Corners(1);

            // The default, hot, readonly and disabled frames all take FrameHalfLight; the Focused
            // border keeps SystemColors.Highlight.
            textBoxDefault.BorderColor = textDoxHot.BorderColor =
            textBoxReadonly.BorderColor = textBoxDisabled.BorderColor = PickerDefaults.FrameHalfLight;
            // Disabled is reassigned straight after the chain, so it ends with FrameLightBright,
            // the same value it has outside Windows 11.
            textBoxDisabled.BorderColor = PickerDefaults.FrameLightBright;

            buttonHot.BackColor = PickerDefaults.InactiveCaptionLight;
            buttonPressed.BackColor = buttonHotPressed.BackColor = PickerDefaults.ActiveCaptionLight;
            // This must follow the chain above: the button fore colour copies the text box default
            // frame, FrameHalfLight at this point, and the next line copies FrameLightBright for
            // the disabled button.
            buttonDefault.ForeColor = textBoxDefault.BorderColor;
            buttonDisabled.ForeColor = textBoxDisabled.BorderColor;
            // The disabled button's border and back both become SystemColors.Window, the default
            // button back colour set earlier.
            buttonDisabled.BorderColor = buttonDisabled.BackColor = buttonDefault.BackColor;
        }

        return styles;
    }
}
