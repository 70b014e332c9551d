/*
 * Looks up fixed colors for a flat, gray designer theme from two enum values: a control kind
 * (ControlType) and a visual part of it (ElementType). GetColor is the one public entry point. It
 * switches on the ControlType and passes the ElementType to one private method per control, and
 * that method switches again on the element. Those methods share the static readonly shade fields
 * declared at the end of the class, so editing one field changes every control that returns it. A
 * control with no case yields null, while a known control asked for an element it does not handle
 * throws ArgumentOutOfRangeException, so callers must handle both outcomes.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Theming
{
    /// <summary>
    /// Holds no mutable state. Each lookup depends only on its two enum arguments and the readonly
    /// shade fields, so calls can come in any order and always repeat the same result.
    /// </summary>
    internal static class FlatDesignerColorHelper
    {
        /// <summary>
        /// Returns a nullable Color so that an unknown control can be told apart from a real color.
        /// Each private method returns a plain Color, which C# wraps into Color? on return. For
        /// example, GetColor(ControlType.Ruler, ElementType.Shadow) reaches GetRulerColor and comes
        /// back holding ControlBoundsGrey, RGB 210,210,210 with alpha 255. Only the default branch
        /// below produces null; the per-control methods never do.
        /// </summary>
        public static Color? GetColor(ControlType control, ElementType element)
        {
            // Each case passes the element through unchanged, so elements are checked in the
            // called method, not here. A new ControlType member needs both a case here and a
            // matching method; without the case, GetColor returns null for it.
            switch (control)
            {
                case ControlType.Viewer:
                    return GetViewerColor(element);
                case ControlType.CheckBox:
                    return GetCheckBoxColor(element);
                // States such as disabled, hover, pressed, selected and checked are separate
                // ControlType members with their own methods rather than a flag. A caller picks
                // the state by choosing the enum value.
                case ControlType.CheckBoxDisabled:
                    return GetCheckBoxDisabledColor(element);
                case ControlType.ComboBox:
                    return GetComboBoxColor(element);
                case ControlType.ComboBoxDisabled:
                    return GetComboBoxDisabledColor(element);
                case ControlType.ComboBoxItem:
                    return GetComboBoxItemColor(element);
                case ControlType.ComboBoxItemHover:
                    return GetComboBoxItemHoverColor(element);
                case ControlType.DateTimePicker:
                    return GetDateTimePickerColor(element);
                case ControlType.DateTimePickerCalendarTitle:
                    return GetDateTimePickerCalendarTitleColor(element);
                case ControlType.DesignerSurface:
                    return GetDesignerSurfaceColor(element);
                case ControlType.Panel:
                    return GetPanelColor(element);
                case ControlType.Ruler:
                    return GetRulerColor(element);
                case ControlType.RulerInner:
                    return GetRulerInnerColor(element);
                case ControlType.RulerOuter:
                    return GetRulerOuterColor(element);
                case ControlType.ActiveCaption:
                    return GetActiveCaptionColor(element);
                case ControlType.Button:
                    return GetButtonColor(element);
                case ControlType.ButtonChecked:
                    return GetButtonCheckedColor(element);
                case ControlType.ButtonDisabled:
                    return GetButtonDisabledColor(element);
                case ControlType.ButtonHover:
                    return GetButtonHoverColor(element);
                case ControlType.ButtonPressed:
                    return GetButtonPressedColor(element);
                case ControlType.ListBox:
                    return GetListBoxColor(element);
                case ControlType.ListBoxItem:
                    return GetListBoxItemColor(element);
                case ControlType.ListBoxItemChecked:
                    return GetListBoxItemCheckedColor(element);
                case ControlType.TextBox:
                    return GetTextBoxColor(element);
                case ControlType.TextBoxDisabled:
                    return GetTextBoxDisabledColor(element);
                case ControlType.TreeView:
                    return GetTreeViewColor(element);
                case ControlType.PageDesignerPanel:
                    return GetPageDesignerPanelColor(element);
                case ControlType.PageThumbnail:
                    return GetPageThumbnailColor(element);
                case ControlType.PageThumbnailSelected:
                    return GetPageThumbnailSelectedColor(element);
                case ControlType.Menu:
                    return GetMenuColor(element);
                case ControlType.MenuItemArrow:
                    return GetMenuItemArrowColor(element);
                case ControlType.MenuItemPressed:
                    return GetMenuItemPressedColor(element);
                case ControlType.MenuItemSelected:
                    return GetMenuItemSelectedColor(element);
                case ControlType.ToolStrip:
                    return GetToolStripColor(element);
                case ControlType.ToolStripButtonHoverActive:
                    return GetToolStripButtonHoverActiveColor(element);
                case ControlType.ToolStripButtonHoverInactive:
                    return GetToolStripButtonHoverInactiveColor(element);
                case ControlType.ToolStripButtonSelected:
                    return GetToolStripButtonSelectedColor(element);
                case ControlType.ToolStripDropDown:
                    return GetToolStripDropDownColor(element);
                case ControlType.ToolStripDropDownChecked:
                    return GetToolStripDropDownCheckedColor(element);
                case ControlType.ToolStripDropDownCheckedSelected:
                    return GetToolStripDropDownCheckedSelectedColor(element);
                case ControlType.ToolStripDropDownDisabled:
                    return GetToolStripDropDownDisabledColor(element);
                case ControlType.ToolStripDropDownImageMargin:
                    return GetToolStripDropDownImageMarginColor(element);
                case ControlType.ToolStripDropDownSelected:
                    return GetToolStripDropDownSelectedColor(element);
                case ControlType.ToolStripGrip:
                    return GetToolStripGripColor(element);
                case ControlType.ToolStripItem:
                    return GetToolStripItemColor(element);
                case ControlType.ToolStripItemDisabled:
                    return GetToolStripItemDisabledColor(element);
                case ControlType.ToolStripMenuItem:
                    return GetToolStripMenuItemColor(element);
                case ControlType.ToolStripPanel:
                    return GetToolStripPanelColor(element);
                case ControlType.ToolStripPanelOverflowButton:
                    return GetToolStripPanelOverflowButtonColor(element);
                case ControlType.ToolStripSeparator:
                    return GetToolStripSeparatorColor(element);
                case ControlType.ToolStripTextBox:
                    return GetToolStripTextBoxColor(element);
                case ControlType.ToolStripTextBoxSelected:
                    return GetToolStripTextBoxSelectedColor(element);
                case ControlType.TabButton:
                    return GetTabButtonColor(element);
                case ControlType.TabButtonDisabled:
                    return GetTabButtonDisabledColor(element);
                case ControlType.TabButtonHover:
                    return GetTabButtonHoverColor(element);
                case ControlType.TabButtonSelected:
                    return GetTabButtonSelectedColor(element);
                case ControlType.TabControl:
                    return GetTabControlColor(element);
                case ControlType.TabControlHover:
                    return GetTabControlHoverColor(element);
                case ControlType.TabControlSelected:
                    return GetTabControlSelectedColor(element);
                // Any ControlType without a case lands here and gives null instead of an
                // exception, including an integer cast to ControlType outside the named members. A
                // caller that reads .Value without checking HasValue would then get
                // InvalidOperationException.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Background is DesignerSurfaceGray (224) and Text is pure black. Border is an inline RGB
        /// 160,160,160, darker than every shade field; the darkest field, DarkGray, is 200. Any
        /// other element throws, so asking for Shadow here fails rather than falling back to
        /// another color.
        /// </summary>
        private static Color GetDesignerSurfaceColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DesignerSurfaceGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.FromArgb(160, 160, 160);
                default:
                    // Passing null as the message gives the exception its default text. The
                    // rejected enum value is still carried in ActualValue, and ParamName is
                    // "element". Every per-control method below ends with this same throw.
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border both return LightGray (241,241,241), so a panel's border cannot be
        /// told apart from its fill. Text is black.
        /// </summary>
        private static Color GetPanelColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background matches the designer surface at 224, while Border uses the lighter LightGray
        /// at 241. So this border is lighter than its fill, the reverse of DesignerSurface, whose
        /// 160 border is darker than its 224 fill.
        /// </summary>
        private static Color GetPageDesignerPanelColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DesignerSurfaceGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Text is handled. A request for Background or Border throws rather than returning
        /// null, because GetColor keeps null for unknown controls only.
        /// </summary>
        private static Color GetCheckBoxColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Disabled check-box text uses the DarkGray field (200,200,200), which is lighter than the
        /// black of the enabled state. Other elements throw, as in the enabled method.
        /// </summary>
        private static Color GetCheckBoxDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Border is an inline RGB 100,100,100, the darkest non-black gray in the class. Background
        /// is white and Text is black.
        /// </summary>
        private static Color GetComboBoxColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.FromArgb(100, 100, 100);
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Against the enabled combo box, only fill and border change. Background goes from white
        /// to LightGray (241), Border from 100 to the DarkGray field (200), and Text stays black.
        /// </summary>
        private static Color GetComboBoxDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Border returns white, the same as Background, so on a white fill the item border does
        /// not show. Text is black.
        /// </summary>
        private static Color GetComboBoxItemColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.White;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border both return Gray (224), so a hovered item draws as one flat gray
        /// block with black text.
        /// </summary>
        private static Color GetComboBoxItemHoverColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Gray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }


        /// <summary>
        /// This is the only method in the class that handles ElementType.Shadow. It returns
        /// ControlBoundsGrey (210), which lies between DarkGray (200) and Gray (224). Background
        /// and Border are both LightGray (241), and Text is black.
        /// </summary>
        private static Color GetRulerColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return LightGray;
                case ElementType.Shadow:
                    return ControlBoundsGrey;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled and it returns LightGray (241), the same as the plain ruler
        /// fill. Text, Border and Shadow all throw here.
        /// </summary>
        private static Color GetRulerInnerColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background takes the designer surface shade (224) instead of the ruler's 241, and Border
        /// is LightGray. Text and Shadow throw, unlike in GetRulerColor.
        /// </summary>
        private static Color GetRulerOuterColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DesignerSurfaceGray;
                case ElementType.Border:
                    return LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is the DarkGray field (200), not the CaptionBlue field, and Text is black.
        /// Border throws.
        /// </summary>
        private static Color GetActiveCaptionColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DarkGray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }

        }

        /// <summary>
        /// Background is Gray (224), Border the DarkGray field (200) and Text black. For example,
        /// GetColor(ControlType.Button, ElementType.Border) gives a Color? whose R, G and B are all
        /// 200 with alpha 255.
        /// </summary>
        private static Color GetButtonColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border both return the named System.Drawing red (255,0,0). Text is not
        /// handled and throws, unlike in the plain Button method.
        /// </summary>
        private static Color GetButtonCheckedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is LightGray (241), Border DarkGray (200) and Text Gray (224). Disabled
        /// button text is therefore a 224 gray on a 241 fill, much lower contrast than the black
        /// text of the enabled button.
        /// </summary>
        private static Color GetButtonDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Gray;
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, and it returns the named red. Text and Border throw, so a
        /// hovered button has no border or text color of its own here.
        /// </summary>
        private static Color GetButtonHoverColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border return the named red, and Text throws. This matches ButtonChecked
        /// element for element.
        /// </summary>
        private static Color GetButtonPressedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// The list box handles Background (white) and Text (black). Border throws, even though the
        /// item methods below do handle Border.
        /// </summary>
        private static Color GetListBoxColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Border returns Color.Transparent, whose alpha is 0, so drawing a border with it leaves
        /// the pixels under it unchanged. Background is white and Text black.
        /// </summary>
        private static Color GetListBoxItemColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.Transparent;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// This is the same as ListBoxItem except that Background is Gray (224) instead of white.
        /// Border stays transparent, and Text stays black.
        /// </summary>
        private static Color GetListBoxItemCheckedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.Transparent;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is white and Text black, while Border returns the named red.
        /// </summary>
        private static Color GetTextBoxColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Border uses Color.LightGray, the named System.Drawing color (211,211,211), not this
        /// class's LightGray field (241). The Color. prefix selects the library member. Fill and
        /// text match the enabled text box.
        /// </summary>
        private static Color GetTextBoxDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return Color.LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is LightGray (241) and Text black. Border throws.
        /// </summary>
        private static Color GetTreeViewColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border both return LightGray (241), so an unselected thumbnail's border
        /// blends into its fill.
        /// </summary>
        private static Color GetPageThumbnailColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return LightGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background darkens to the DarkGray field (200), and Text is black. Border throws here
        /// although the unselected thumbnail handles it, so code that draws borders in both states
        /// must handle the exception.
        /// </summary>
        private static Color GetPageThumbnailSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DarkGray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is white and Text black. Border uses the DarkGray field (200), which is
        /// lighter than the combo box's inline 100 border.
        /// </summary>
        private static Color GetDateTimePickerColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.White;
                case ElementType.Text:
                    return Color.Black;
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is the DarkGray field (200) and Text black. Border throws.
        /// </summary>
        private static Color GetDateTimePickerCalendarTitleColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return DarkGray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background returns the named red and Border the named BlueViolet. Text throws.
        /// </summary>
        private static Color GetToolStripColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Border:
                    return Color.BlueViolet;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Border is handled, and it returns the named Color.Blue. Background and Text throw.
        /// </summary>
        private static Color GetMenuColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Border:
                    return Color.Blue;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetMenuItemArrowColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red. This matches MenuItemArrow and
        /// MenuItemSelected.
        /// </summary>
        private static Color GetMenuItemPressedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetMenuItemSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red. The inactive variant below returns
        /// the same value, so callers do not get different colors for the two hover cases.
        /// </summary>
        private static Color GetToolStripButtonHoverActiveColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red, the same as the active hover case.
        /// </summary>
        private static Color GetToolStripButtonHoverInactiveColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Border both return the named red, and Text throws.
        /// </summary>
        private static Color GetToolStripButtonSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// All three of Background, Text and Border return the named red, so text drawn on this
        /// fill would be the same color as the fill.
        /// </summary>
        private static Color GetToolStripDropDownColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Text:
                    return Color.Red;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripDropDownCheckedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripDropDownCheckedSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Text both return the named red. Border throws, although the enabled
        /// drop-down handles it.
        /// </summary>
        private static Color GetToolStripDropDownDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripDropDownImageMarginColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripDropDownSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background returns the named Color.Green (0,128,0) and Text the named red. Border
        /// throws.
        /// </summary>
        private static Color GetToolStripGripColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Green;
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Text is handled, returning the named red. Background and Border throw.
        /// </summary>
        private static Color GetToolStripItemColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Text is handled, returning the named red, the same value as the enabled item.
        /// </summary>
        private static Color GetToolStripItemDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Text and Border both return the named red. Background throws.
        /// </summary>
        private static Color GetToolStripMenuItemColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return Color.Red;
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Text is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripMenuItemDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled. It returns Gray (224), the only gray returned by any
        /// ToolStrip-prefixed method in this class.
        /// </summary>
        private static Color GetToolStripPanelColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning the named red.
        /// </summary>
        private static Color GetToolStripPanelOverflowButtonColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Text both return the named red. Border throws.
        /// </summary>
        private static Color GetToolStripSeparatorColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background and Text both return the named red, so text drawn on this fill would be the
        /// same color as the fill.
        /// </summary>
        private static Color GetToolStripTextBoxColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.Red;
                case ElementType.Text:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Border is handled, returning the named red. Background and Text throw, although the
        /// unselected text box handles them.
        /// </summary>
        private static Color GetToolStripTextBoxSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Border:
                    return Color.Red;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is LightGray (241) and Text black. Border throws.
        /// </summary>
        private static Color GetTabButtonColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background returns the WrongBackColor field (named red) and Text returns WrongTextColor
        /// (named DarkRed). Border throws.
        /// </summary>
        private static Color GetTabButtonDisabledColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return WrongBackColor;
                case ElementType.Text:
                    return WrongTextColor;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled. It uses the named Color.DarkGray (169,169,169), not the
        /// DarkGray field (200). The tab fills thus run from 241 normal, to 224 selected, to 169
        /// hover.
        /// </summary>
        private static Color GetTabButtonHoverColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Color.DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Background is Gray (224), between the normal tab's 241 and the hover tab's 169. Text is
        /// black.
        /// </summary>
        private static Color GetTabButtonSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                case ElementType.Text:
                    return Color.Black;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Border is handled. It uses the named Color.DarkGray (169), while the hover and
        /// selected tab controls below use the DarkGray field (200). The normal border is therefore
        /// darker than both of the other states.
        /// </summary>
        private static Color GetTabControlColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Border:
                    return Color.DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Border is handled, returning the DarkGray field (200).
        /// </summary>
        private static Color GetTabControlHoverColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Border is handled, returning the DarkGray field (200), the same as the hover state.
        /// </summary>
        private static Color GetTabControlSelectedColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Border:
                    return DarkGray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// Only Background is handled, returning Gray (224). Any other element throws.
        /// </summary>
        private static Color GetViewerColor(ElementType element)
        {
            switch (element)
            {
                case ElementType.Background:
                    return Gray;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// This is the lightest shade, RGB 241 each, with alpha 255 from the three-argument
        /// FromArgb. Color cannot be const, so these fields are static readonly and are set once by
        /// the type initializer before any method reads them. Inside this class the bare name
        /// LightGray resolves to this field; only a Color. prefix reaches the library color.
        /// </summary>
        private static readonly Color LightGray = Color.FromArgb(241, 241, 241);
        /// <summary>
        /// It has the same RGB (224) as DesignerSurfaceGray but is a separate field. Changing one
        /// leaves the other as it is.
        /// </summary>
        private static readonly Color Gray = Color.FromArgb(224, 224, 224);
        /// <summary>
        /// It is RGB 200, which differs from the named Color.DarkGray (169). Methods that write
        /// Color.DarkGray get 169, not this value.
        /// </summary>
        private static readonly Color DarkGray = Color.FromArgb(200, 200, 200);
        /// <summary>
        /// The only reader is the Shadow case in GetRulerColor. The value is RGB 210.
        /// </summary>
        private static readonly Color ControlBoundsGrey = Color.FromArgb(210, 210, 210);
        /// <summary>
        /// This is the Background of the DesignerSurface, PageDesignerPanel and RulerOuter methods,
        /// RGB 224.
        /// </summary>
        private static readonly Color DesignerSurfaceGray = Color.FromArgb(224, 224, 224);
        /// <summary>
        /// An opaque mid blue, RGB 51,102,153.
        /// </summary>
        private static readonly Color CaptionBlue = Color.FromArgb(51, 102, 153);
        /// <summary>
        /// These two fields are read only by GetTabButtonDisabledColor, for its Background and
        /// Text.
        /// </summary>
        private static readonly Color WrongBackColor = Color.Red;
        private static readonly Color WrongTextColor = Color.DarkRed;
    }
}
