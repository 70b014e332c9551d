/*
 * Implements a ribbon toggle button on top of the button element: its checked state lives in the
 * base's _button, read through CheckButton as a CheckButtonElement, and Clicked turns that into a
 * true/false value used everywhere else. That value drives the accessibility role, state and
 * default action, and the colors, borders and brushes that UpdateStyle writes into each named
 * dynamic style. ApplyStyleRecursive picks the layout and style set from where the item is hosted,
 * testing hosts in a fixed order so the first match wins. A click flips the checked state, either
 * on the element itself or through the RibbonToggleButton2 item's Pressed property, and then
 * performs the click action. The icon's visual state is set from Clicked whenever the state
 * changes or layout, medium or large icon sizing is redone.
 */
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class XRibbonToggleButton : XRibbonButton
    {
		#region ** constructor
		internal XRibbonToggleButton(IRibbonItem a) : base(a)
		{
		}
		#endregion
		#region ** overrides
		internal override void Dispose()
		{
			base.Dispose();
		}
		/// <summary>
		/// Reports a menu item inside an extra owner or item list and a push button elsewhere;
		/// AccDefaultAction uses the same test, so the role and the action text always agree.
		/// </summary>
		protected override AccessibleRole AccRole
		{
			get
			{
                if (IsInExtraOwner || IsInItemList)
                {
					return AccessibleRole.MenuItem;
				}
				return AccessibleRole.PushButton;
			}
		}
		/// <summary>
		/// Keeps every flag from the base and adds Pressed while checked, so assistive tools can
		/// read the toggle state.
		/// </summary>
		protected override AccessibleStates AccState
		{
			get
			{
				AccessibleStates baseStates =  base.AccState;
				if (Clicked)
				{
					baseStates |= AccessibleStates.Pressed;
				}
				return baseStates;
			}
		}

		/// <summary>
		/// Inside menus the action names the change the next click makes: Check while unchecked,
		/// Uncheck while checked. Everywhere else it is Press, whatever the state.
		/// </summary>
		protected override string AccDefaultAction
		{
			get
			{
				if (IsInExtraOwner || IsInItemList)
				{
					if (!Clicked)
					{
						return "Check";
					}
					else
					{
						return "Uncheck";
					}
				}
				return "Press";
			}
		}

		/// <summary>
		/// Hides the base member with a typed view of _button; the cast throws InvalidCastException
		/// if _button is not a CheckButtonElement.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new CheckButtonElement CheckButton
        {
            get { return (CheckButtonElement)_button; }
        }

		/// <summary>
		/// True only for CheckState.Checked, so an Indeterminate state reads as false. The setter
		/// writes only when the value changes, so assigning the current value leaves the icon state
		/// alone.
		/// </summary>
		internal bool Clicked
		{
			get
			{
				if (CheckButton.CheckState == CheckState.Checked)
				{
					return true;
				}
				return false;
			}
			set
			{
				if (CheckButton.Checked != value)
				{
					CheckButton.Checked = value;
					// Puts the icon in its Pressed state while checked, so the pressed icon set
					// registered in UpdateImages is the one shown.
					this._iconElement.State = value==true?IconVisualState.Pressed:IconVisualState.Normal;
				}
			}
		}
		/// <summary>
		/// CheckButton casts _button to CheckButtonElement, so whatever this returns must be one of
		/// those for the checked-state members to work.
		/// </summary>
		protected override ButtonElement CreateButton()
		{
			return new ToggleButtonElement();
		}
		/// <summary>
		/// Fills in the dynamic style named by ds.Name for the current enabled, hot, pressed and
		/// checked state, returning true for a handled name and false otherwise. Glyph, border and
		/// fill cases write ds directly. Text cases first choose a color into ue and raise
		/// UpdatingItemStyle so handlers can change it.
		/// </summary>
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			// Takes a snapshot of enabled, hot and pressed for style handlers; the item is passed
			// as null when it is not a RibbonItem2.
			UpdatingItemStyleEventArgs ue = new UpdatingItemStyleEventArgs((RibbonItem == null) ? null : (RibbonItem as RibbonItem2))
			{
				IsEnabled = this.IsEnabled,
				IsHot = this.IsHot,
				IsPressed = this.IsPressed
			};

			// ds.Owner must be an XStyleSet; every color, brush, constant and glyph below comes
			// from its RibbonStyle.
			var ReflectedRibbonControl = ((XStyleSet)ds.Owner).RibbonStyle;
			var colorSet = ReflectedRibbonControl.ColorSet;
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					// Image color depends only on placement, not on hover or press, and group
					// state is tested before the below-QAT position.
					if (IsInGroupState)
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					else if (IsBelowRibbonQat)
						ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = colorSet[StyleColor.Text];
					return true;
				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					// Inside a container list the states are tested in the order disabled,
					// pressed, hot, normal, so a disabled item keeps the disabled color even while
					// hot.
					if (this.IsInContainerList)
					{
						if (!IsEnabled)
							ds.ForeColor = colorSet[StyleColor.AppMenuItemDisabledText];
						else if (IsPressed)
							ds.ForeColor = colorSet[StyleColor.AppMenuItemPressedText];
						else if (IsHot)
							ds.ForeColor = colorSet[StyleColor.AppMenuItemHotText];
						else
							ds.ForeColor = colorSet[StyleColor.AppMenuItemText];
					}
					else
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					return true;
				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = colorSet[StyleColor.MenuBoldText];
					return true;
				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if (this.IsBelowRibbonQat)
						ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = colorSet[StyleColor.ToolBarText];
					return true;
				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsInGroupState)
						ds.ForeColor = colorSet[StyleColor.DropDownText];
					else if (this.IsBelowRibbonQat)
						ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = colorSet[StyleColor.FormItemText];
					return true;
				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = colorSet[StyleColor.StatusBarText];
					return true;
				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
				case "MediumButton":
					// The below-QAT branch uses form brushes. An item in group state falls to the
					// general branch even when it sits below the QAT.
					if (this.IsBelowRibbonQat && !IsInGroupState)
					{
						// Checked adds a border and a pressed-form fill. A press then swaps only
						// the border brush and fill, while hover also narrows the border to one
						// logical unit. Unchecked items get no border change, only a fill when
						// pressed or hot.
						if (this.Clicked)
						{
							ds.Border = (Thickness)ScaleToDeviceDPI(ReflectedRibbonControl.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.ToggledBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
							if (IsPressed)
							{
								ds.BorderBrush = colorSet.GetBrush(StyleColor.PressedToggledBorder);
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
							}
							else if (IsHot)
							{
								// This width goes through the item's ISupportDpi, so RibbonItem
								// must implement that interface or the cast throws.
								ds.Border = (Thickness)((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
								ds.BorderBrush = colorSet.GetBrush(StyleColor.FormInactiveGlyph);
								// IsDesignerEnabled picks the FormAccessible brush for hover
								// instead of ActiveHill.
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormAccessible : StyleBrush.ActiveHill);
							}
						}
						else
						{
							if (IsPressed)
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
							else if (IsHot)
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormAccessible : StyleBrush.ActiveHill);
						}
					}
					else
					{
						// Same checked, pressed and hot pattern as above, using the general
						// Toggled, Pressed and Hot brushes.
						if (this.Clicked)
						{
							ds.Border = (Thickness)ScaleToDeviceDPI(ReflectedRibbonControl.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.ToggledBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.Toggled);
							if (IsPressed)
							{
								ds.BorderBrush = colorSet.GetBrush(StyleColor.PressedToggledBorder);
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.Pressed);
							}
							else if (IsHot)
							{
								ds.Border = (Thickness)this.ScaleToDeviceDPI(1);
								ds.BorderBrush = colorSet.GetBrush(StyleColor.HotToggledBorder);
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.Hot);
							}
						}
						else
						{
							if (IsPressed)
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.Pressed);
							else if (IsHot)
								ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
					}
					return true;
				// Tool-bar version of the same pattern, using tool-bar border colors and brushes.
				case "ToolBarButton":
					if (this.Clicked)
					{
						ds.Border = ds.Border = (Thickness)ScaleToDeviceDPI(ReflectedRibbonControl.ConstSet[StyleConst.ElementBorder]);
						ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarToggledBorder);
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
						if (IsPressed)
						{
							ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarPressedToggledBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsHot)
						{
							ds.Border = (Thickness)this.ScaleToDeviceDPI(1);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarHotToggledBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
						}
					}
					else
					{
						if (IsPressed)
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
						else if (IsHot)
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
					}
					return true;
				// Border and border brush are set before the state test, so every config tool-bar
				// button shows a border. Unchecked buttons start from the TabBackground2 fill,
				// which a press or hover then replaces.
				case "ConfigToolBarButton":
					ds.Border = (Thickness)ScaleToDeviceDPI(ReflectedRibbonControl.ConstSet[StyleConst.ElementBorder]);
					ds.BorderBrush = colorSet.GetBrush(StyleColor.ConfigToolBarElementBorder);
					if (this.Clicked)
					{
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarToggled);
						if (IsPressed)
						{
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsHot)
						{
							ds.Border = (Thickness)this.ScaleToDeviceDPI(1);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.ConfigToolBarHotToggledBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
						}
					}
					else
					{
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
						if (IsPressed)
						{
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
						}
						
					}
					return true;
				case "ListItemButton":
					// Only isolated list items get state fills. A checked item adds a one-unit
					// border only while hot; a pressed item gets the pressed fill and no border.
					if (GetFlags(C1.Framework.Element.ElementFlags.Isolated))
					{
						if (IsPressed)
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
						else if (IsHot)
						{
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
							if (this.Clicked)
							{
								ds.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
								ds.BorderBrush = colorSet.GetBrush(StyleColor.HotToggledBorder);
							}
						}
					}
					return true;
				case "MenuItem":
					if (IsHot)
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
					return true;
				case "MenuToggleImageCell":
					// The cell is styled while checked and also during a press, even if the item
					// is unchecked.
					if (this.Clicked || IsPressed)
					{
						bool enabled = true;
						// Without a custom image the cell shows the theme check mark tinted with
						// the MenuCheckMark color.
						if (!HasCustomImage)
						{
							ds.BackImage = ReflectedRibbonControl.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, colorSet[StyleColor.MenuCheckMark], false);

							//Disable check mark border so it doesn't show up for unspecified check mark icons
							var item = RibbonItem as RibbonToggleButton2;
							// && binds tighter than ||, so border and fill are dropped when the
							// item is not a RibbonToggleButton2, or when it has neither a small
							// image nor any icon set entry. The check mark set above stays either
							// way.
							if (item == null || item.SmallImage == null && item.IconSet.Count == 0)
							{
								enabled = false;
							}
						}
							
						if (enabled)
						{
							ds.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
							ds.BorderBrush = colorSet.GetBrush(StyleColor.MenuCheckBoxBorder);
							ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.MenuCheckBox);
						}
						
					}
					return true;
				case "StatusButton":
					// In the status bar, pressed and checked share one fill; the hot fill applies
					// only when neither holds.
					if (IsPressed || this.Clicked)
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
					else if (IsHot)
						ds.BackBrushProvider = ReflectedRibbonControl.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
					return true;
				// Each text case chooses a default color into ue, raises UpdatingItemStyle so
				// handlers can replace it, and only then copies ue.ForeColor into ds. Reversing
				// the last two steps would ignore handlers.
				case "BoldText":
					if (!IsEnabled)
						ue.ForeColor = colorSet[StyleColor.DropDownDisabledText];
					else if (IsHot)
						ue.ForeColor = colorSet[StyleColor.DropDownHotText];
					else
						ue.ForeColor = colorSet[StyleColor.MenuBoldText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				case "DescriptionElement":
				case "MenuText":
				case "LabelText":
					if (!IsEnabled)
						ue.ForeColor = colorSet[StyleColor.DropDownDisabledText];
					else if (IsHot)
						ue.ForeColor = colorSet[StyleColor.DropDownHotText];
					else
						ue.ForeColor = colorSet[StyleColor.DropDownText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				case "CenteredText":
				case "NormalText":
					// Priority is disabled, pressed, hot, checked, then normal. For example, a
					// checked, enabled item under the mouse gets HotText, not ToggledText.
					if (!IsEnabled)
						ue.ForeColor = colorSet[StyleColor.DisabledText];
					else if (IsPressed)
						ue.ForeColor = colorSet[StyleColor.PressedText];
					else if (IsHot)
						ue.ForeColor = colorSet[StyleColor.HotText];
					else if (Clicked)
						ue.ForeColor = colorSet[StyleColor.ToggledText];
					else
						ue.ForeColor = colorSet[StyleColor.Text];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				case "ConfigText":
					// Below the QAT only enabled or disabled matters; the full state chain applies
					// only elsewhere.
					if (this.IsBelowRibbonQat)
						ue.ForeColor = colorSet[this.IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
					else if (!IsEnabled)
						ue.ForeColor = colorSet[StyleColor.ToolBarDisabledText];
					else if (IsPressed)
						ue.ForeColor = colorSet[StyleColor.ToolBarPressedText];
					else if (IsHot)
						ue.ForeColor = colorSet[StyleColor.ToolBarHotText];
					else if (Clicked)
						ue.ForeColor = colorSet[StyleColor.ToolBarToggledText];
					else
						ue.ForeColor = colorSet[StyleColor.ToolBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				case "QatText":
					// Three placements, each with its own palette: group state uses drop-down
					// colors, below-QAT uses form title colors, and everything else uses the
					// general chain ending in FormItemText.
					if (IsInGroupState)
					{
						if (!IsEnabled)
							ue.ForeColor = colorSet[StyleColor.DropDownDisabledText];
						else if (IsPressed)
							ue.ForeColor = colorSet[StyleColor.DropDownPressedText];
						else if (IsHot)
							ue.ForeColor = colorSet[StyleColor.DropDownHotText];
						else if (Clicked)
							ue.ForeColor = colorSet[StyleColor.ToggledText];
						else
							ue.ForeColor = colorSet[StyleColor.DropDownText];
					}
					else if (this.IsBelowRibbonQat)
					{
						if (!IsEnabled)
							ue.ForeColor = colorSet[StyleColor.FormDisabledGlyph];
						else
							ue.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					}
					else
					{
						if (!IsEnabled)
							ue.ForeColor = colorSet[StyleColor.DisabledText];
						else if (IsPressed)
							ue.ForeColor = colorSet[StyleColor.PressedText];
						else if (IsHot)
							ue.ForeColor = colorSet[StyleColor.HotText];
						else if (Clicked)
							ue.ForeColor = colorSet[StyleColor.ToggledText];
						else
							ue.ForeColor = colorSet[StyleColor.FormItemText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				case "OuterTextWithHotKey":
				case "OuterText":
					// Checked shares the pressed color here, so a checked status bar item looks
					// pressed even when the mouse is elsewhere.
					if (this.IsBelowRibbonQat)
						ue.ForeColor = colorSet[this.IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
					else if (!IsEnabled)
						ue.ForeColor = colorSet[StyleColor.StatusBarDisabledText];
					else if (IsPressed || Clicked)
						ue.ForeColor = colorSet[StyleColor.StatusBarPressedText];
					else if (IsHot)
						ue.ForeColor = colorSet[StyleColor.StatusBarHotText];
					else
						ue.ForeColor = colorSet[StyleColor.StatusBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
				// Unhandled names return false and leave ds untouched.
				default:
					return false;
			}
		}
		/// <summary>
		/// Resets the press flag, base style and auto width, then runs exactly one branch chosen by
		/// host. The tests run in a fixed order and an item can satisfy several, so the first match
		/// decides; if none matches, only the reset applies.
		/// </summary>
		internal override void ApplyStyleRecursive(XStyleSet a)
		{
            var xs = a.RibbonStyle;
			// Clears a leftover press, so the new style starts from the released state.
			_button.IsPressed = false;
			this.Style = a[XCommonStyles.SpreadContents];
			this.AutoWidth = true;

			// An unsuppressed compact-menu item gets width 0 and none of the host styling below.
			if (ShowsCompactMenu && !IsSuppressed)
			{
				if (IsImageHidden)
                    SetupDefaultMode();
				this.Width = 0;
			}
			
			else if (IsInStatusBar)
			{
				if (!IsImageHidden)
					this.SetupMenuItemMode();
				this.UpdateImages(xs, StyleImagePalette.DropDown);
				this.Button.Style = a[XMenuStyles.MenuItem];
				this._dockPanel.Style = a[XCommonStyles.SpreadContents];
				this._rightPanel.Style = a[XCommonStyles.SpreadContents];
				// Height is the scaled MoreMenuItemHeight plus this element's vertical padding and
				// margins. For example, if scaling yields 33, the final height is 33 plus those
				// two amounts. The second line depends on Style, which was set at the start of the
				// method.
				this.Height = RibbonItem.LogicalToDeviceUnits(a.RibbonStyle.ConstSet[StyleConst.MoreMenuItemHeight]);
				this.Height = this.Height + (this.Style.Padding.Height + this.Style.Margins.Height);

				this._imageCell.Style = a[XMenuStyles.MenuToggleImageCell];
				// The image cell is a 16-logical-unit square, grown on each side by the cell
				// style.
				int w = RibbonItem.LogicalToDeviceUnits(16);
				this._imageCell.Size = this._imageCell.Style.Inflate(w, w);

				this._iconElement.Style = a[IsBorderDrawn ? XMenuStyles.MenuIcon : XMenuStyles.MenuImage];
				this.ResetLayout();

				this._textCell.Style = a[XMenuStyles.MenuLabelCell];
				this._textElement.Style = a[XMenuStyles.LabelText];
				// Font handlers are raised after the label style is set and before its height is
				// derived, so a font change can affect the height.
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, this._textElement) {IsHostedInGroup = true });
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);

				this._shortcutCell.Style = a[XMenuStyles.MenuShortcutCell];
				this._shortcutElement.Style = a[XMenuStyles.MenuText];
				this._shortcutElement.Height = this._shortcutElement.Style.InflateHeight(a.textHeight);

				this._arrowCell.Style = a[XMenuStyles.SubmenuArrowCell];
				this._arrowCell.Size = this._arrowCell.Style.Inflate(
					(xs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow)) );
			}
			else if (IsInPanel)
			{
				if (IsImageHidden)
					this.SetupDefaultMode();
				this.UpdateImages(xs, StyleImagePalette.RibbonItem);
				this._text2Element.Style = a[XCommonStyles.CenteredText];
				this._text2Element.Height = this._text2Element.Style.InflateHeight(a.textHeight);

				// Panel items leave their final size to ApplySizing, using the group's sizing
				// mode.
				this.ApplySizing(GroupSizingMode, a);
			}
			else if (IsInMenuOwner)
			{
				if (this.IsImageHidden)
					this.SetupDefaultMode();
				this.UpdateImages(xs, StyleImagePalette.FormItem);
				this.Height = RibbonItem.LogicalToDeviceUnits(xs.ConstSet[StyleConst.QatItemHeight]);

				// Inline layout uses tool-bar and config styles; otherwise the QAT small-button
				// styles apply.
				if (this.ShowsInlineLayout)
				{
					this.Button.Style = a[XElementStyles.ToolBarButton];
					this._textElement.Style = a[XCommonStyles.ConfigText];
					this._iconElement.Style = a[IsBorderDrawn ? XCommonStyles.ConfigIcon : XCommonStyles.ConfigImage];
				}
				else
				{
					this.Button.Style = a[XElementStyles.SmallButton];
					this._textElement.Style = a[XQatStyles.QatText];
					this._iconElement.Style = a[IsBorderDrawn ? XQatStyles.QatIcon : XQatStyles.QatImage];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2,_textElement) { IsHostedInToolBar = true });
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);
				this.ResetLayout();
			}
			else if (IsInDropDownOwner && !IsInPanelWrapper && ShowsCompactMenu)
			{
				if (IsImageHidden)
					this.SetupDefaultMode();
				
				this.UpdateImages(xs, StyleImagePalette.RibbonItem);
				this._textElement.Style = a[XCommonStyles.NormalText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
				this.Button.Style = a[XElementStyles.MediumButton];
				// A medium button takes the whole content area height, and ApplyMediumIconSize
				// runs last, once the icon style is set.
				this.Height = a.contentAreaHeight;

				this._iconElement.Style = a[IsBorderDrawn ? XCommonStyles.RibbonIcon : XCommonStyles.RibbonImage];
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);

				this.ApplyMediumIconSize();
			}
			else if (IsInDropDownOwner)
			{
				if (IsImageHidden)
					this.SetupDefaultMode();
				// Inside a panel wrapper the button uses the config tool-bar styles and form
				// palette; otherwise it uses the small-button styles and ribbon palette.
				if (IsInPanelWrapper)
				{
					this.UpdateImages(xs, StyleImagePalette.FormItem);
					this._textElement.Style = a[XCommonStyles.ConfigText];
					this.Button.Style = a[XElementStyles.ConfigToolBarButton];
				}
				else
				{
					this.UpdateImages(xs, StyleImagePalette.RibbonItem);
					this._textElement.Style = a[XCommonStyles.NormalText];
					this.Button.Style = a[XElementStyles.SmallButton];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
				// Height comes from the scaled SmallItemHeight constant, whichever styles were
				// chosen above.
				this.Height = RibbonItem.LogicalToDeviceUnits(xs.ConstSet[StyleConst.SmallItemHeight]);

				this._iconElement.Style = a[IsBorderDrawn ? XCommonStyles.RibbonIcon : XCommonStyles.RibbonImage];
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);
				this.ResetLayout();
			}
			else if (IsInItemList)
			{
				// A size-locked item skips the mode setup, but the styling below still runs.
				if (!IsSizeLocked)
					this.SetupAppMenuItemMode();
				this.UpdateImages(xs, StyleImagePalette.DropDown);
				this._iconElement.SetFlags(ElementFlags.AutoWidth, true, false);
				this._iconElement.SetFlags(ElementFlags.AutoHeight, true, false);

				this.Button.Style = a[XMenuStyles.MenuItem];
				this._dockPanel.Style = a[XCommonStyles.SpreadContents];

				this._imageCell.Style = a[XMenuStyles.MenuToggleImageCell];
				// Item-list icons use a 32-logical-unit square, and the icon is sized to match its
				// cell.
				int w = RibbonItem.LogicalToDeviceUnits(32);
				this._imageCell.Size = this._imageCell.Style.Inflate(w, w);

				this._iconElement.Style = a[IsBorderDrawn ? XMenuStyles.MenuIcon : XMenuStyles.MenuImage];
				this._iconElement.Size = this._iconElement.Style.Inflate(w, w);

				this._textCell.Style = a[XMenuStyles.MenuLabelCell];
				this._textElement.Style = a[XMenuStyles.LabelText];
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);

				this._arrowCell.Style = a[XMenuStyles.SubmenuArrowCell];
				this._arrowCell.Size = this._arrowCell.Style.Inflate(
					(xs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow)));
			}
			else if (IsLargeInDropDown)
			{
				if (!IsTextWrapped)
					this.SetupAppSubMenuItemMode();
				this.UpdateImages(xs, StyleImagePalette.DropDown);
				this._iconElement.SetFlags(ElementFlags.AutoWidth, true, false);
				this._iconElement.SetFlags(ElementFlags.AutoHeight, true, false);
				
				// Rebuilds the description only when IsFocusable2 differs from the cached
				// _lastDescription, so children are not cleared and re-added on every restyle.
				if (IsFocusable2 != _lastDescription)
				{
					this._descriptionElement.Children.Clear();
					this._descriptionElement.AddText(IsFocusable2);
					_lastDescription = IsFocusable2;
				}
					
				// With no description the label fills the panel; otherwise it docks to the top and
				// leaves room for the description cell.
				this._dockPanel.SetDock(this._textCell, string.IsNullOrEmpty(IsFocusable2) ? DockStyle.Fill : DockStyle.Top);										  
				this.Button.Style = a[XMenuStyles.MenuItem];
				RibbonMenuItem group = RibbonItem.Owner as RibbonMenuItem;
				// A drop-down whose LargeItemDropDownWidth is under 100 logical units keeps the
				// button's own width. For example, 80 is narrow, so the button is not stretched;
				// 120 is not narrow, so a ColumnPanel parent stretches the button to its width.
				bool narrowDropDown = group != null && group.LargeItemDropDownWidth < RibbonItem.LogicalToDeviceUnits(100);
				if (this.Parent is ColumnPanel && !narrowDropDown)
					this.Button.Width = this.Parent.Width;
				this._dockPanel.Style = a[XCommonStyles.SpreadContents];

				this._imagePanel.Style = a[XMenuStyles.LargeImagePanel];
				this._imageCell.Style = a[XMenuStyles.MenuToggleImageCell];
				int w = RibbonItem.LogicalToDeviceUnits(32);
				this._imageCell.Size = this._imageCell.Style.Inflate(w, w);

				this._iconElement.Style = a[IsBorderDrawn ? XMenuStyles.MenuLargeIcon : XMenuStyles.MenuLargeImage];
				this._iconElement.Size = this._iconElement.Style.Inflate(w, w);

				this._textCell.Style = a[XMenuStyles.LargeLabelCell];
				this._textElement.Style = a[XMenuStyles.BoldText];
				this._textElement.Height = this._textElement.Style.InflateHeight(a.menuBoldHeight);

				this._descriptionCell.Style = a[XMenuStyles.DescriptionCell];
				this._descriptionElement.Style = a[XMenuStyles.DescriptionElement];

				this._arrowCell.Style = a[XMenuStyles.SubmenuArrowCell];
				this._arrowCell.Size = this._arrowCell.Style.Inflate(
					(xs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow)));
				// Large icon sizing runs last, after every cell style has been assigned.
				this.ApplyLargeIconSize();
			}
			else if (IsInExtraOwner)
			{										   
				if (!IsImageHidden)
					this.SetupMenuItemMode();
				this.UpdateImages(xs, StyleImagePalette.DropDown);
				this.Button.Style = a[XMenuStyles.MenuItem];
				this._dockPanel.Style = a[XCommonStyles.SpreadContents];
				this._rightPanel.Style = a[XCommonStyles.SpreadContents];

				this._imageCell.Style = a[XMenuStyles.MenuToggleImageCell];
				int w = RibbonItem.LogicalToDeviceUnits(16);
				this._imageCell.Size = this._imageCell.Style.Inflate(w, w);

				this._iconElement.Style = a[IsBorderDrawn ? XMenuStyles.MenuIcon : XMenuStyles.MenuImage];
				this.ResetLayout();

				this._textCell.Style = a[XMenuStyles.MenuLabelCell];
				this._textElement.Style = a[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2,this._textElement) { IsHostedInMenu = true });
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);

				this._shortcutCell.Style = a[XMenuStyles.MenuShortcutCell];
				this._shortcutElement.Style = a[XMenuStyles.MenuText];
				this._shortcutElement.Height = this._shortcutElement.Style.InflateHeight(a.textHeight);

				this._arrowCell.Style = a[XMenuStyles.SubmenuArrowCell];
				this._arrowCell.Size = this._arrowCell.Style.Inflate(
					(xs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow)));
			}
			else if (IsHostedInQAT)
			{
				if (this.IsImageHidden)
					this.SetupDefaultMode();
				this.UpdateImages(xs, StyleImagePalette.FormItem);
				this.Height = RibbonItem.LogicalToDeviceUnits(xs.ConstSet[StyleConst.QatItemHeight]);
				this.Button.Style = a[XElementStyles.SmallButton];
				this.ResetLayout();
				// A custom image hides the text; without one, the QAT shows the text styled as
				// QatText.
				if (HasCustomImage)
				{
					this._iconElement.Style = a[IsBorderDrawn ? XQatStyles.QatIcon : XQatStyles.QatImage];
					this._textElement.Visible = false;
				}
				else
				{
					this._textElement.Style = a[XQatStyles.QatText];
					this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);
					this._textElement.Visible = true;
				}
				// When IsDropTarget is already set or the tooltip is empty, the tooltip is rebuilt
				// from Text with accelerators removed and IsDropTarget is set. Later restyles
				// therefore keep refreshing it from Text, while a tooltip set earlier with
				// IsDropTarget false is kept.
				if (IsDropTarget || this.ToolTip.Length == 0)
				{
					ToolTip = DisplayHelpers.RemoveAccelerators(Text);
					this.IsDropTarget = true;
				}
			}
			else if (IsFirstInStatusBar)
			{
				if (!IsLabelHidden)
					this.SetupStatusBarItemMode();
				this.UpdateImages(xs, StyleImagePalette.StatusBar);
				this.Height = RibbonItem.LogicalToDeviceUnits(xs.ConstSet[StyleConst.StatusBarHeight]);

				this.Button.Style = a[XStatusBarStyles.StatusButton];
				this._iconElement.Style = a[IsBorderDrawn ? XCommonStyles.StatusBarIcon : XCommonStyles.StatusBarImage];

				this._textCell.Style = a[XCommonStyles.SpreadContents];
				StatusBarControl ribbonCtrl = RibbonItem.RibbonControl as StatusBarControl;
				// When the status bar shows key tips, the text style switches to the hot-key
				// variant.
				if (ribbonCtrl != null && ribbonCtrl.KeyTipsVisible)
					this._textElement.Style = a[XCommonStyles.OuterTextWithHotKey];
				else
					this._textElement.Style = a[XCommonStyles.OuterText];
				// Font handlers get no hosting flag here, unlike the tool-bar, group and menu
				// branches.
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2,this._textElement));
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);
				this.ResetLayout();
			}
			else if (IsInGroupOwner)
			{
				if (IsImageHidden)
					this.SetupDefaultMode();
				this.UpdateImages(xs, StyleImagePalette.DropDown);
				// Group-owner items use the list item button style, whose fills apply only to
				// isolated elements.
				this.Button.Style = a[XAppMenuStyles.ListItemButton];

				this._iconElement.Style = a[IsBorderDrawn ? XMenuStyles.MenuIcon : XMenuStyles.MenuImage];
				this._textElement.Style = a[XMenuStyles.LabelText];
				this._textElement.Height = this._textElement.Style.InflateHeight(a.textHeight);
				this.ResetLayout();
			}
		}

		/// <summary>
		/// Raises Clicked before the state change, so handlers see the old state. Without a
		/// RibbonToggleButton2 the element flips its own Clicked. Otherwise the item's Pressed is
		/// flipped, and PerformClickAction runs after the new state is in place.
		/// </summary>
		internal override void OnClickInternal()
		{
			this.RaiseClicked();
			RibbonToggleButton2 atc = RibbonItem as RibbonToggleButton2;
			if (atc == null)
			{
				this.Clicked = !this.Clicked;
			}
			else
			{
				// An unpressed item always becomes pressed, but a pressed item is released only
				// when CanDepress is true; otherwise the click leaves it pressed.
				if (!atc.Pressed || atc.CanDepress)
				{
					atc.Pressed = !atc.Pressed;
				}
			}
			this.PerformClickAction();
		}

		/// <summary>
		/// Repaints so every style that reads Clicked is drawn again; derived elements can override
		/// this.
		/// </summary>
		internal virtual void OnCheckedChanged()
		{
			this.Invalidate();
		}
		/// <summary>
		/// When the item is a RibbonItem2 whose SharedItem is a SharedToggleButton, that object's
		/// ToolTipText icon set becomes the Pressed-state icons. This happens before
		/// base.UpdateImages, and a null set leaves the pressed icons unchanged.
		/// </summary>
		internal override void UpdateImages(RibbonThemeStyle a, StyleImagePalette b = StyleImagePalette.RibbonItem)
		{
			SharedToggleButton xbr = null;
			if (this.RibbonItem is RibbonItem2)
			{
				xbr = (RibbonItem as RibbonItem2).SharedItem as SharedToggleButton;
			}
			if (xbr != null)
			{
				IconSet iconSet = xbr.ToolTipText;
				if (iconSet != null)
				{
					this._iconElement.SetIconSet(IconVisualState.Pressed, iconSet);
				}
			}
			base.UpdateImages(a, b);
		}

		/// <summary>
		/// Sets the icon state from Clicked before the base runs, so layout works with the icon
		/// matching the checked state; the two sizing overrides below do the same.
		/// </summary>
		internal override void ResetLayout()
		{
			this._iconElement.State = (Clicked == true)? IconVisualState.Pressed:IconVisualState.Normal;
			base.ResetLayout();
		}
		internal override void ApplyMediumIconSize()
		{
			this._iconElement.State = (Clicked == true)? IconVisualState.Pressed:IconVisualState.Normal;
			base.ApplyMediumIconSize();
		}
		internal override void ApplyLargeIconSize()
		{
			this._iconElement.State = (Clicked == true)? IconVisualState.Pressed:IconVisualState.Normal;
			base.ApplyLargeIconSize();
		}
		#endregion
	}
}
