/*
 * Renders a check box item on the ribbon, built on the toggle button element. It copies the
 * checked state back to the owning CheckBoxItem and switches the label off when the item is
 * reduced to its image. UpdateStyle turns named dynamic styles into theme colors, brushes and the
 * check-mark glyph for the current state. Text colors go through RaiseUpdatingItemStyle so
 * handlers can change them. ApplyStyleRecursive picks styles, font, images and height from where
 * the item is hosted, testing placements in a fixed order and stopping at the first that matches.
 */
namespace C1.Win.Ribbon
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal class XRibbonCheckBox : XRibbonToggleButton
	{
		internal XRibbonCheckBox(IRibbonItem item) : base (item)
		{
			CheckButton.CheckBoxIndex = 1;
		}
		/// <summary>
		/// A check box never reports an open popup, so this always returns false.
		/// </summary>
		internal override bool IsPopupOpen()
		{
			return default(bool);
		}
		internal override bool IsContextMenuHost
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Base handling runs first, then the button's Checked value is copied to the item; items
		/// that are not a CheckBoxItem are left unchanged.
		/// </summary>
		internal override void OnCheckedChanged()
		{
			base.OnCheckedChanged();
			CheckBoxItem r = RibbonItem as CheckBoxItem;
			if (r != null)
			{
				r.Checked = CheckButton.Checked;
			}
		}
		internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleSet)
		{
			// IsDropTarget marks a tooltip that this method filled in itself; clearing that
			// tooltip first means a tooltip the user set is never wiped.
			if (IsDropTarget)
			{
				ToolTip = string.Empty;
				IsDropTarget = false;
			}

			// The text is hidden only when all three hold: the sizing has SmallToCG bits, the item
			// has a custom image, and SupportedSizing is 0; any other case keeps it visible.
			if ((sizing & GroupSizing.SmallToCG) == 0
				|| !HasCustomImage
				|| SupportedSizing != 0
				)
			{
				_textElement.Visible = true;
			}
			else
			{
				_textElement.Visible = false;

				// With the text hidden, the label without accelerators becomes the tooltip, but
				// only if no tooltip exists; the flag lets the next call remove it.
				if (ToolTip.Length == 0)
				{
					this.ToolTip = DisplayHelpers.RemoveAccelerators(Text);
					IsDropTarget = true;
				}
			}
			return true;
		}
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			// The event args are built once with the item and its enabled state; only the three
			// text cases below use them.
			UpdatingItemStyleEventArgs updatingItemStyleEventArgs = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2)
			{
				IsEnabled = IsEnabled,
			};

			RibbonThemeStyle styleDefinition = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colors = styleDefinition.ColorSet;

			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = colors[StyleColor.Text];
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					// A QAT below the ribbon uses the active title text color; otherwise group
					// state picks the QAT inactive view color and anything else the inactive title
					// color.
					if (this.IsBelowRibbonQat)
					{
						ds.ForeColor = colors[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = colors[IsInGroupState
							? StyleColor.QAT_InactiveViewText
							: StyleColor.FormInactiveTitleText
							];
					}
					return true;

				case "CheckBoxImage":
					// The border is one logical unit scaled to device units through the item's DPI
					// support.
					ds.Border = (C1.Framework.Thickness)((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);

					// States are checked in the order disabled, pressed, hot, normal, and only the
					// first match applies; a pressed box drops its border. The check mark glyph is
					// drawn only when Clicked is set, in the color of that state.
					if (!IsEnabled)
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxDisabledBorder);
						ds.BackBrushProvider = styleDefinition.BrushSet.GetBrushProvider(StyleBrush.CheckBoxDisabled);

						if (this.Clicked)
						{
							ds.BackImage = styleDefinition.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkDisabled], false);
						}
					}
					else if (IsPressed)
					{
						ds.Border = C1.Framework.Thickness.Empty;
						ds.BackBrushProvider = styleDefinition.BrushSet.GetBrushProvider(StyleBrush.CheckBoxPressed);

						if (this.Clicked)
						{
							ds.BackImage = styleDefinition.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkPressed], false);
						}
					}
					else if (IsHot)
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxHotBorder);
						ds.BackBrushProvider = styleDefinition.BrushSet.GetBrushProvider(StyleBrush.CheckBoxHot);

						if (this.Clicked)
						{
							ds.BackImage = styleDefinition.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMarkHot], false);
						}
					}
					else
					{
						ds.BorderBrush = colors.GetBrush(StyleColor.CheckBoxBorder);
						ds.BackBrushProvider = styleDefinition.BrushSet.GetBrushProvider(StyleBrush.CheckBox);

						if (this.Clicked)
						{
							ds.BackImage = styleDefinition.GlyphSet.GetColored(StyleGlyph.CheckMark, colors[StyleColor.CheckMark], false);
						}
					}
					return true;

				// Handled with no changes, but returning true keeps the caller from applying its
				// own handling.
				case "SmallButton":
					return true;

				case "NormalText":
					if (!IsEnabled)
					{
						updatingItemStyleEventArgs.ForeColor = colors[StyleColor.DisabledText];
					}
					else
					{
						updatingItemStyleEventArgs.ForeColor = colors[StyleColor.Text];
					}

					// Handlers may replace the proposed color; the value left in the args, changed
					// or not, is what goes into the style.
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
					ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
					return true;

				case "ConfigText":
					updatingItemStyleEventArgs.ForeColor = colors[IsEnabled
						? StyleColor.RibbonConfigText
						: StyleColor.RibbonConfigText_Disabled
						];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
					ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
					return true;

				case "QatText":
					// Group state is tested before the below-ribbon QAT, and each branch has a
					// disabled color variant.
					if (IsInGroupState)
					{
						updatingItemStyleEventArgs.ForeColor = colors[IsEnabled
							? StyleColor.QAT_InactiveViewText
							: StyleColor.QAT_InactiveViewText_Disabled
							];
					}
					else if (this.IsBelowRibbonQat)
					{
						updatingItemStyleEventArgs.ForeColor = colors[IsEnabled
							? StyleColor.FormActiveTitleText
							: StyleColor.FormActiveTitleText_Disabled
							];
					}
					else
					{
						updatingItemStyleEventArgs.ForeColor = colors[IsEnabled
							? StyleColor.FormInactiveTitleText
							: StyleColor.FormInactiveTitleText_Disabled
							];
					}

					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
					ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
					return true;

				// Unknown style names return false so the caller can handle them.
				default:
					return false;
			}
		}
		internal override void ApplyStyleRecursive(XStyleSet styleSet)
		{
			RibbonThemeStyle palette = styleSet.RibbonStyle;

			Style = styleSet[XCommonStyles.SpreadContents];

			// Pressed state is cleared on every restyle before sizes are worked out.
			_button.IsPressed = false;

			C1.Framework.Element e = CheckButton.CheckboxImageElement;
			e.Style = styleSet[XElementStyles.CheckBoxImage];
			// The box is the theme CheckBoxSize in device units plus the style margins; for
			// example, a scaled size of 14 with margins 2 and 2 gives a width of 18.
			e.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.CheckBoxSize]) + e.Style.Margins.Width;
			e.Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.CheckBoxSize]) + e.Style.Margins.Height;

			AutoWidth = true;

			// A compact-menu item that is not suppressed takes no width, and none of the placement
			// styling below is applied.
			if (this.ShowsCompactMenu && !this.IsSuppressed)
			{
				Width = 0;
				return;
			}

			// Menu-owner items use form images, QAT icon and text styles, a toolbar font and the
			// QAT item height.
			if (this.IsInMenuOwner)
			{
				UpdateImages(palette, StyleImagePalette.FormItem);
				_iconElement.Style = styleSet[IsBorderDrawn
					? XQatStyles.QatButtonIconPressed
					: XQatStyles.QatButtonIcon
					];
				_textElement.Style = styleSet[XQatStyles.QatText];

				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement)
				{
					IsHostedInToolBar = true,
				});
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.QatItemHeight]);

				Button.Style = styleSet[XElementStyles.SmallButton];
				ResetLayout();
				return;
			}

			// Status bar items use ribbon images, normal text with a group font, and the small
			// item height.
			if (IsInStatusBar)
			{
				UpdateImages(palette, StyleImagePalette.RibbonItem);

				_textElement.Style = styleSet[XCommonStyles.NormalText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement)
				{
					IsHostedInGroup = true,
				});

				_iconElement.Style = styleSet[IsBorderDrawn
					? XCommonStyles.LargeButtonIconPressed
					: XCommonStyles.LargeButtonIcon
					];

				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.SmallItemHeight]);
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);

				Button.Style = styleSet[XElementStyles.SmallButton];
				ResetLayout();
				return;
			}

			// The two panel and drop-down blocks have opposite inner conditions, so exactly one of
			// them runs. This one sizes to the content area and uses ApplyMediumIconSize instead
			// of ResetLayout.
			if (this.IsInPanel
				|| IsInDropDownOwner
				)
			{
				if (!IsInPanelWrapper
					&& this.ShowsCompactMenu
					)
				{
					UpdateImages(palette, StyleImagePalette.RibbonItem);

					_textElement.Style = styleSet[XCommonStyles.NormalText];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement)
					{
						IsHostedInGroup = this.IsInPanel,
						IsHostedInToolBar = IsInDropDownOwner,
					});

					_iconElement.Style = styleSet[IsBorderDrawn
						? XCommonStyles.LargeButtonIconPressed
						: XCommonStyles.LargeButtonIcon
						];

					Height = styleSet.contentAreaHeight;
					_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);

					Button.Style = styleSet[XElementStyles.SmallButton];
					ApplyMediumIconSize();
					return;
				}
			}

			if (this.IsInPanel
				|| IsInDropDownOwner
				)
			{
				if (IsInPanelWrapper
					|| !this.ShowsCompactMenu
					)
				{
					// Inside a panel wrapper the item uses form images and config text; otherwise
					// it uses ribbon images and normal text.
					UpdateImages(palette, IsInPanelWrapper
						? StyleImagePalette.FormItem
						: StyleImagePalette.RibbonItem
						);

					_textElement.Style = styleSet[IsInPanelWrapper
						? XCommonStyles.ConfigText
						: XCommonStyles.NormalText
						];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement)
					{
						IsHostedInGroup = this.IsInPanel,
						IsHostedInToolBar = IsInDropDownOwner,
					});

					_iconElement.Style = styleSet[IsBorderDrawn
						? XCommonStyles.LargeButtonIconPressed
						: XCommonStyles.LargeButtonIcon
						];

					Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.SmallItemHeight]);
					_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);

					Button.Style = styleSet[XElementStyles.SmallButton];
					ResetLayout();
					return;
				}
			}

			// QAT items show only their text. A placement that matches none of these branches
			// keeps just the common settings made above.
			if (IsHostedInQAT)
			{
				_iconElement.Visible = false;

				_textElement.Style = styleSet[XQatStyles.QatText];
				_textElement.Height = _textElement.Style.InflateHeight(styleSet.textHeight);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.QatItemHeight]);

				Button.Style = styleSet[XElementStyles.SmallButton];
			}
		}
	}
}
