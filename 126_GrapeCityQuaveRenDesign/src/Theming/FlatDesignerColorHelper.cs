/*
 * Maps a pair of control kind and element type to a fixed color for a flat designer theme.
 * GetColor switches on the control kind and hands the element to one private getter per kind, and
 * that getter switches on the element and returns a shared readonly gray or a System.Drawing.Color
 * constant. A control kind with no case yields null, while a known kind asked for an element its
 * getter does not list throws ArgumentOutOfRangeException. The class keeps no mutable state: the
 * fields are static readonly, so the result depends only on the two arguments and calls can come
 * in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using ControlType =GrapeCity.QuaveRen.Viewer.Win.Theming.ControlType;
namespace GrapeCity.QuaveRen.Design.Theming
{
	/// <summary>
	/// Static lookup table written as code: the only entry point is GetColor, and every private
	/// getter either returns a color or throws for the element it was given.
	/// </summary>
	internal static class FlatDesignerColorHelper
	{
		#region Color getters

		/// <summary>
		/// Lightest shared gray (241,241,241). Inside this class the bare name LightGray means this
		/// field, not Color.LightGray, which is (211,211,211). Panels, rulers, the tree view, page
		/// thumbnails, tab buttons and disabled combo box and button backgrounds read it.
		/// </summary>
		private static readonly Color LightGray = Color.FromArgb(241, 241, 241);

		/// <summary>
		/// Mid gray (224,224,224), the same RGB as DesignerSurfaceGray but kept as a separate
		/// field, so changing one leaves the other alone. Used for button faces, hovered combo box
		/// items, checked list box items, the tool strip panel, selected tab buttons and the viewer
		/// background.
		/// </summary>
		private static readonly Color Gray = Color.FromArgb(224, 224, 224);

		/// <summary>
		/// Darker gray (200,200,200). The bare name means this field, while Color.DarkGray is
		/// (169,169,169). GetTabControlColor and GetTabButtonHoverColor use the library color and
		/// the other getters use this one.
		/// </summary>
		private static readonly Color DarkGray = Color.FromArgb(200, 200, 200);

		/// <summary>
		/// Read only for the Custom element of the ruler, the one place where GetColor accepts
		/// ElementType.Custom.
		/// </summary>
		private static readonly Color ControlBoundsGrey = Color.FromArgb(210, 210, 210);

		/// <summary>
		/// Background shared by the designer surface, the page designer panel and the outer ruler
		/// strip, so those three areas show one continuous tone.
		/// </summary>
		private static readonly Color DesignerSurfaceGray = Color.FromArgb(224, 224, 224);
		
		private static readonly Color CaptionBlue = Color.FromArgb(51, 102, 153);
		
		#region Wrong colors

		/// <summary>
		/// Returned only as the disabled tab button background. Its value is Color.Red, the same
		/// color that many tool strip getters return directly without going through this field.
		/// </summary>
		private static readonly Color WrongBackColor = Color.Red;

		/// <summary>
		/// Returned only as the disabled tab button foreground.
		/// </summary>
		private static readonly Color WrongTextColor = Color.DarkRed;
		
		#endregion

		/// <summary>
		/// Two-level lookup. The result is nullable so that a control kind with no case can return
		/// null and let the caller fall back, but a kind that has a case never yields null: its
		/// getter either returns a Color, lifted to Color?, or throws ArgumentOutOfRangeException.
		/// Example: (Ruler, Custom) gives (210,210,210), (Viewer, Background) gives (224,224,224),
		/// and (Viewer, Foreground) throws.
		/// </summary>
		public static Color? GetColor(Viewer.Win.Theming.ControlType control, ElementType element)
		{
			// Each case forwards the element unchanged, so the check on which elements are valid
			// happens only inside the selected getter.
			switch (control)
			{
				case Viewer.Win.Theming.ControlType.Viewer:
					return GetViewerColor(element);
				
				case Viewer.Win.Theming.ControlType.CheckBox:
					return GetCheckBoxColor(element);
				
				case Viewer.Win.Theming.ControlType.CheckBoxDisabled:
					return GetCheckBoxDisabledColor(element);
				
				case Viewer.Win.Theming.ControlType.ComboBox:
					return GetComboBoxColor(element);
				
				case Viewer.Win.Theming.ControlType.ComboBoxDisabled:
					return GetComboBoxDisabledColor(element);
				
				case Viewer.Win.Theming.ControlType.ComboBoxItem:
					return GetComboBoxItemColor(element);
				
				case Viewer.Win.Theming.ControlType.ComboBoxItemHover:
					return GetComboBoxItemHoverColor(element);
				
				case Viewer.Win.Theming.ControlType.DateTimePicker:
					return GetDateTimePickerColor(element);
				
				case Viewer.Win.Theming.ControlType.DateTimePickerCalendarTitle:
					return GetDateTimePickerCalendarTitleColor(element);
				
				case Viewer.Win.Theming.ControlType.DesignerSurface:
					return GetDesignerSurfaceColor(element);
				
				case Viewer.Win.Theming.ControlType.Panel:
					return GetPanelColor(element);
				
				case Viewer.Win.Theming.ControlType.Ruler:
					return GetRulerColor(element);
				
				case Viewer.Win.Theming.ControlType.RulerInner:
					return GetRulerInnerColor(element);
				
				case Viewer.Win.Theming.ControlType.RulerOuter:
					return GetRulerOuterColor(element);
				
				case Viewer.Win.Theming.ControlType.ActiveCaption:
					return GetActiveCaptionColor(element);
				
				case Viewer.Win.Theming.ControlType.Button:
					return GetButtonColor(element);
				
				case Viewer.Win.Theming.ControlType.ButtonChecked:
					return GetButtonCheckedColor(element);
				
				case Viewer.Win.Theming.ControlType.ButtonDisabled:
					return GetButtonDisabledColor(element);
				
				case Viewer.Win.Theming.ControlType.ButtonHover:
					return GetButtonHoverColor(element);
				
				case Viewer.Win.Theming.ControlType.ButtonPressed:
					return GetButtonPressedColor(element);
				
				case Viewer.Win.Theming.ControlType.ListBox:
					return GetListBoxColor(element);
				
				case Viewer.Win.Theming.ControlType.ListBoxItem:
					return GetListBoxItemColor(element);
				
				case Viewer.Win.Theming.ControlType.ListBoxItemChecked:
					return GetListBoxItemCheckedColor(element);
				
				case Viewer.Win.Theming.ControlType.TextBox:
					return GetTextBoxColor(element);
				
				case Viewer.Win.Theming.ControlType.TextBoxDisabled:
					return GetTextBoxDisabledColor(element);
				
				case Viewer.Win.Theming.ControlType.TreeView:
					return GetTreeViewColor(element);

				case Viewer.Win.Theming.ControlType.PageDesignerPanel:
					return GetPageDesignerPanelColor(element);

				case Viewer.Win.Theming.ControlType.PageThumbnail:
					return GetPageThumbnailColor(element);

				case Viewer.Win.Theming.ControlType.PageThumbnailSelected:
			        return GetPageThumbnailSelectedColor(element);

				case Viewer.Win.Theming.ControlType.Menu:
					return GetMenuColor(element);

				case Viewer.Win.Theming.ControlType.MenuItemArrow:
					return GetMenuItemArrowColor(element);

				case Viewer.Win.Theming.ControlType.MenuItemPressed:
					return GetMenuItemPressedColor(element);

				case Viewer.Win.Theming.ControlType.MenuItemSelected:
					return GetMenuItemSelectedColor(element);

				case Viewer.Win.Theming.ControlType.ToolStrip:
					return GetToolStripColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripButtonHoverActive:
					return GetToolStripButtonHoverActiveColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripButtonHoverInactive:
					return GetToolStripButtonHoverInactiveColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripButtonSelected:
					return GetToolStripButtonSelectedColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDown:
					return GetToolStripDropDownColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDownChecked:
					return GetToolStripDropDownCheckedColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDownCheckedSelected:
					return GetToolStripDropDownCheckedSelectedColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDownDisabled:
					return GetToolStripDropDownDisabledColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDownImageMargin:
					return GetToolStripDropDownImageMarginColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripDropDownSelected:
					return GetToolStripDropDownSelectedColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripGrip:
					return GetToolStripGripColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripItem:
					return GetToolStripItemColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripItemDisabled:
					return GetToolStripItemDisabledColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripMenuItem:
					return GetToolStripMenuItemColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripPanel:
					return GetToolStripPanelColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripPanelOverflowButton:
					return GetToolStripPanelOverflowButtonColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripSeparator:
					return GetToolStripSeparatorColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripTextBox:
					return GetToolStripTextBoxColor(element);

				case Viewer.Win.Theming.ControlType.ToolStripTextBoxSelected:
					return GetToolStripTextBoxSelectedColor(element);

				case Viewer.Win.Theming.ControlType.TabButton:
					return GetTabButtonColor(element);

				case Viewer.Win.Theming.ControlType.TabButtonDisabled:
					return GetTabButtonDisabledColor(element);

				case Viewer.Win.Theming.ControlType.TabButtonHover:
					return GetTabButtonHoverColor(element);

				case Viewer.Win.Theming.ControlType.TabButtonSelected:
					return GetTabButtonSelectedColor(element);

				case Viewer.Win.Theming.ControlType.TabControl:
					return GetTabControlColor(element);

				case Viewer.Win.Theming.ControlType.TabControlHover:
					return GetTabControlHoverColor(element);

				case Viewer.Win.Theming.ControlType.TabControlSelected:
					return GetTabControlSelectedColor(element);
				
				// Reached by control kinds that have no case below as well as by integers cast to
				// ControlType that match no named member. None of these throws.
				default:
					return null;
			}
		}

		
		/// <summary>
		/// Supports Background, Foreground and Border. Every other element, Custom included,
		/// reaches the default and throws.
		/// </summary>
		private static Color GetDesignerSurfaceColor(ElementType element)
		{
			 switch (element)
            {
                case ElementType.Background:
                    return DesignerSurfaceGray;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    // (160,160,160) appears nowhere else in the class, so the surface border is
                    // darker than any of the shared grays.
                    return Color.FromArgb(160, 160, 160);

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		} 
		
		/// <summary>
		/// Background and Border are both LightGray, so a panel border has the same tone as its
		/// fill. Example: asking for either one gives (241,241,241).
		/// </summary>
		private static Color GetPanelColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return LightGray;
                
                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return LightGray;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		} 

		/// <summary>
		/// Matches the designer surface in background (224) but uses the lighter panel tone (241)
		/// for its border, so the edge is lighter than the fill.
		/// </summary>
		private static Color GetPageDesignerPanelColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return DesignerSurfaceGray;

				case ElementType.Foreground:
					return Color.Black;

				case ElementType.Border:
					return LightGray;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Accepts only Foreground. Background and Border throw, so the caller has to get a check
		/// box background from somewhere else or catch the exception.
		/// </summary>
		private static Color GetCheckBoxColor(ElementType element)
		{
			if (element != ElementType.Foreground)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);
			
			return Color.Black;
		}

		/// <summary>
		/// Same rule as the enabled check box: only Foreground is valid, and it returns DarkGray
		/// (200) in place of black.
		/// </summary>
		private static Color GetCheckBoxDisabledColor(ElementType element)
		{
			if (element != ElementType.Foreground)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);
			
			return DarkGray;
		}

		/// <summary>
		/// The border (100,100,100) is the darkest gray this class returns for any combo box state.
		/// </summary>
		private static Color GetComboBoxColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.FromArgb(100, 100, 100);

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// The disabled combo box keeps black text and shows its state only through a lighter
		/// background (241) and a lighter border (200) than the enabled one.
		/// </summary>
		private static Color GetComboBoxDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return LightGray;

				case ElementType.Foreground:
					return Color.Black;

				case ElementType.Border:
					return DarkGray;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Border and Background are both white, so an unhovered item draws no visible edge against
		/// a white list.
		/// </summary>
		private static Color GetComboBoxItemColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.White;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Hovering changes fill and border together to Gray (224). Text stays black, the same as
		/// for an unhovered item.
		/// </summary>
		private static Color GetComboBoxItemHoverColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Gray;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Gray;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Accepts Custom as well as the three usual elements, which makes it the only getter with
		/// four valid elements. Custom returns ControlBoundsGrey.
		/// </summary>
		private static Color GetRulerColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return LightGray;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return LightGray;

                case ElementType.Custom:
                    return ControlBoundsGrey;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Only Background is valid. Asking for Foreground or Border throws, even though the plain
		/// Ruler getter accepts both.
		/// </summary>
		private static Color GetRulerInnerColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

            return LightGray;
		}

		/// <summary>
		/// Accepts Background and Border but not Foreground. The background matches the designer
		/// surface and the border matches the inner ruler.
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
		/// Accepts Background (200) and Foreground (black) only. Asking for Border throws.
		/// </summary>
		private static Color GetActiveCaptionColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return DarkGray;

                case ElementType.Foreground:
                    return Color.Black;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Normal button: a 224 face, a 200 border and black text. The hover, pressed, checked and
		/// disabled getters below use this as their base.
		/// </summary>
		private static Color GetButtonColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Gray;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return DarkGray;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Only Background and Border are valid. Asking for Foreground throws, so no text color
		/// exists for this state in this table.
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
		/// Disabled text uses Gray (224), the same value as the enabled button face, while the face
		/// itself becomes LightGray (241) and the border stays at 200.
		/// </summary>
		private static Color GetButtonDisabledColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return LightGray;

                case ElementType.Foreground:
                    return Gray;

                case ElementType.Border:
                    return DarkGray;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Only Background is valid. A hovered button has no border or text entry in this table.
		/// </summary>
		private static Color GetButtonHoverColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);
            
            return Color.Red;
		}

		/// <summary>
		/// Same element rules as the checked state: Background and Border only, both Color.Red.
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
		/// Accepts Background and Foreground only. Asking for Border throws, unlike the item
		/// getters below, which accept it.
		/// </summary>
		private static Color GetListBoxColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}
		
		/// <summary>
		/// The border is Color.Transparent (alpha 0), so drawing it with this color leaves the
		/// pixels under it unchanged.
		/// </summary>
		private static Color GetListBoxItemColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.Transparent;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Differs from the unchecked item only in background: Gray (224) in place of white. Text
		/// and transparent border stay the same.
		/// </summary>
		private static Color GetListBoxItemCheckedColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Gray;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.Transparent;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}
		
		/// <summary>
		/// Accepts Background, Foreground and Border, and returns Color.Red for the border.
		/// </summary>
		private static Color GetTextBoxColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// The border is the library's Color.LightGray (211,211,211), not this class's LightGray
		/// field (241). Background and text match the enabled text box.
		/// </summary>
		private static Color GetTextBoxDisabledColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.White;

                case ElementType.Foreground:
                    return Color.Black;

                case ElementType.Border:
                    return Color.LightGray;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Accepts Background and Foreground only. Border throws.
		/// </summary>
		private static Color GetTreeViewColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return LightGray;

				case ElementType.Foreground:
					return Color.Black;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}
		
		/// <summary>
		/// Background and Border are both LightGray (241), so a thumbnail border blends with its
		/// fill.
		/// </summary>
		private static Color GetPageThumbnailColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return LightGray;

				case ElementType.Foreground:
					return Color.Black;

				case ElementType.Border:
					return LightGray;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Unlike the unselected thumbnail, this getter has no Border case, so asking for the
		/// selected thumbnail's border throws.
		/// </summary>
		private static Color GetPageThumbnailSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return DarkGray;

				case ElementType.Foreground:
					return Color.Black;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Same white background and black text as the combo box, but a lighter border: 200 against
		/// 100.
		/// </summary>
		private static Color GetDateTimePickerColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return Color.White;

				case ElementType.Foreground:
					return Color.Black;

				case ElementType.Border:
					return DarkGray;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// The title bar uses DarkGray (200) behind black text. Border throws.
		/// </summary>
		private static Color GetDateTimePickerCalendarTitleColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background:
					return DarkGray;

				case ElementType.Foreground:
					return Color.Black;

				default:
					throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Background is Color.Red and Border is Color.BlueViolet. Foreground throws.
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
		/// Only Border is valid and it returns Color.Blue. Background and Foreground throw.
		/// </summary>
		private static Color GetMenuColor(ElementType element)
		{
			if (element != ElementType.Border)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Blue;
		}

		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetMenuItemArrowColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Background only, Color.Red, the same result as the arrow and selected menu item getters.
		/// </summary>
		private static Color GetMenuItemPressedColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetMenuItemSelectedColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background only. The active and inactive hover states return the same Color.Red, so a
		/// caller cannot tell them apart by color.
		/// </summary>
		private static Color GetToolStripButtonHoverActiveColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Background only, Color.Red, identical to the active hover getter above.
		/// </summary>
		private static Color GetToolStripButtonHoverInactiveColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background and Border are both valid and both give Color.Red.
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
		/// All three basic elements are valid and each returns Color.Red.
		/// </summary>
		private static Color GetToolStripDropDownColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.Red;

                case ElementType.Foreground:
                    return Color.Red;

                case ElementType.Border:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}
		
		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetToolStripDropDownCheckedColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetToolStripDropDownCheckedSelectedColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background and Foreground are valid. Border throws, unlike the enabled drop-down getter.
		/// </summary>
		private static Color GetToolStripDropDownDisabledColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.Red;

                case ElementType.Foreground:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetToolStripDropDownImageMarginColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetToolStripDropDownSelectedColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background is Color.Green and Foreground is Color.Red. Border throws.
		/// </summary>
		private static Color GetToolStripGripColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.Green;

                case ElementType.Foreground:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}
		
		/// <summary>
		/// Only Foreground is valid.
		/// </summary>
		private static Color GetToolStripItemColor(ElementType element)
		{
			if (element != ElementType.Foreground)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Only Foreground is valid, with the same Color.Red as the enabled item, so the disabled
		/// state gives no different text color.
		/// </summary>
		private static Color GetToolStripItemDisabledColor(ElementType element)
		{
			if (element != ElementType.Foreground)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Accepts Foreground and Border but not Background, the reverse of most getters here,
		/// where Background is the element always present.
		/// </summary>
		private static Color GetToolStripMenuItemColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Foreground:
                    return Color.Red;

                case ElementType.Border:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Only Foreground is valid and it returns Color.Red.
		/// </summary>
		private static Color GetToolStripMenuItemDisabledColor(ElementType element)
		{
			if (element != ElementType.Foreground)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}
		
		/// <summary>
		/// Background only. It returns the shared Gray (224), not one of the Color constants the
		/// other tool strip getters use.
		/// </summary>
		private static Color GetToolStripPanelColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Gray;
		}

		/// <summary>
		/// Background only, Color.Red.
		/// </summary>
		private static Color GetToolStripPanelOverflowButtonColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Background and Foreground are valid, both Color.Red. Border throws.
		/// </summary>
		private static Color GetToolStripSeparatorColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.Red;

                case ElementType.Foreground:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Background and Foreground are valid, both Color.Red.
		/// </summary>
		private static Color GetToolStripTextBoxColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.Red;

                case ElementType.Foreground:
                    return Color.Red;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}
		
		/// <summary>
		/// Only Border is valid, so a selected tool strip text box has no background or text entry
		/// in this table.
		/// </summary>
		private static Color GetToolStripTextBoxSelectedColor(ElementType element)
		{
			if (element != ElementType.Border)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.Red;
		}

		/// <summary>
		/// Normal tab button: a LightGray (241) background with black text. Border throws.
		/// </summary>
		private static Color GetTabButtonColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return LightGray;

                case ElementType.Foreground:
                    return Color.Black;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Returns the two fields grouped under the wrong colors region, Color.Red behind
		/// Color.DarkRed text.
		/// </summary>
		private static Color GetTabButtonDisabledColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return WrongBackColor;

                case ElementType.Foreground:
                    return WrongTextColor;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// Uses the library's Color.DarkGray (169), which makes the hovered tab darker than the
		/// selected tab (Gray, 224) and the normal tab (241).
		/// </summary>
		private static Color GetTabButtonHoverColor(ElementType element)
		{
			switch (element)
            {
                case ElementType.Background:
                    return Color.DarkGray;

                case ElementType.Foreground:
                    return Color.Black;

                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
		}

		/// <summary>
		/// The selected tab sits between the normal tab and the hovered tab in tone: 224, between
		/// 241 and 169.
		/// </summary>
		private static Color GetTabButtonSelectedColor(ElementType element)
		{
			switch (element)
			{
			    case ElementType.Background:
				    return Gray;

			    case ElementType.Foreground:
				    return Color.Black;

			    default:
				    throw new ArgumentOutOfRangeException(nameof(element), element, null);
			}
		}

		/// <summary>
		/// Only Border is valid. It returns the library's Color.DarkGray (169), while the hover and
		/// selected getters below return this class's DarkGray (200).
		/// </summary>
		private static Color GetTabControlColor(ElementType element)
		{
			if (element != ElementType.Border)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return Color.DarkGray;
		}

		/// <summary>
		/// Only Border is valid, returning the class's DarkGray (200).
		/// </summary>
		private static Color GetTabControlHoverColor(ElementType element)
		{
			if (element != ElementType.Border)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return DarkGray;
		}

		/// <summary>
		/// Only Border is valid, returning the class's DarkGray (200), the same as the hover state.
		/// </summary>
		private static Color GetTabControlSelectedColor(ElementType element)
		{
			if (element != ElementType.Border)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);

			return DarkGray;
		}

		/// <summary>
		/// Only Background is valid. The viewer background is Gray (224).
		/// </summary>
		private static Color GetViewerColor(ElementType element)
		{
			if (element != ElementType.Background)
				throw new ArgumentOutOfRangeException(nameof(element), element, null);
			
			return Gray;
		}
		#endregion
	}
}
