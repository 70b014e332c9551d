/*
 * Draws the ribbon's application button: a check button holding an icon, a text label and a glyph,
 * plus a drop-down whose pane CreatePane stores for AddItems. ApplyStyleRecursive sets heights and
 * styles, measures the text and ends with ResetLayout. UpdateStyle picks brushes and colours by
 * style name from the enabled, dropped-down and hot states. Text, Appearance and CloseForm update
 * visibility, width or the drop-down at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class AppMenuButton : XRibbonDropDownBase
{
	private AppMenuDropDownPane pane;
	private IconElementWithStates imageElement;
	private AccessibleProxyElement textElement;
	private ImageElement glyphElement;
	private AppMenuAppearance appearance;

	internal AppMenuButton(IRibbonItem item) : base(item)
	{
	}

	/// <summary>
	/// All three children start hidden. Text, CloseForm and NotifyPressedChanged later show the
	/// ones that have content.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		imageElement = new IconElementWithStates(RibbonItem);
		imageElement.Visible = false;
		CheckButton.Children.Add(imageElement);
		textElement = new AccessibleProxyElement(null);
		CheckButton.Children.Add(textElement);
		textElement.Visible = false;
		glyphElement = new ImageElement();
		CheckButton.Children.Add(glyphElement);
		glyphElement.Visible = false;
		Children.Add(CheckButton);
	}

	internal override void Dispose()
	{
		base.Dispose();
	}

	public override bool IsDraggable
	{
		get { return false; }
	}

	public override bool SupportsImageProperty()
	{
		return true;
	}

	internal override bool IsPopupOpen()
	{
		return true;
	}

	internal override Point ComputeAnchorPoint(Size size, Rectangle bounds)
	{
		// Centres a popup of the given size on the button: with bounds X 10, width 60 and a popup
		// 200 wide, x is (60 - 200) / 2 + 10 = -60.
		int x = (bounds.Width - size.Width) / 2 + bounds.X;
		int y;
		ILicenseStatus settings = StyleSettings;
		if (settings == null || !settings.IsCompactAppMenu)
		{
			// In the non-compact case the popup sits three quarters down, plus one, so height 40
			// at Y 0 gives 31. A null settings object also takes this branch.
			y = bounds.Height * 3 / 4 + bounds.Y + 1;
		}
		else
		{
			// In the compact case the popup sits two thirds down, minus one logical unit in device
			// units, so height 30 at Y 0 gives 20 minus that unit.
			y = bounds.Height * 2 / 3 + bounds.Y - ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
		}
		return new Point(x, y);
	}

	internal override void AddItems(List<IPopupLocator> items)
	{
		// Locators are gathered in a fixed order: main items, then right-pane containers, then
		// extra items. The pane must already exist, since only CreatePane assigns it.
		RibbonHelpers.CollectVisibleItems(items, pane.GetItemList(ItemListType.Items));
		foreach (object item in pane.GetItemList(ItemListType.RightPaneItems))
		{
			// Each right-pane entry is cast to Element. Only visible, hit-testable containers are
			// kept, and each is added to the list before its a call runs on the same list.
			ElementContainer container = (Element)item as ElementContainer;
			if (container != null && container.Visible && container.HitTestable)
			{
				items.Add((IPopupLocator)container);
				container.a(items);
			}
		}
		RibbonHelpers.CollectVisibleItems(items, pane.GetItemList(ItemListType.ExtraItems));
	}

	protected override AccessibleRole AccRole
	{
		get { return AccessibleRole.ButtonDropDownGrid; }
	}

	protected override string AccName
	{
		get
		{
			// Empty text falls back to a fixed name. Otherwise the text goes through
			// DisplayHelpers.RemoveAccelerators.
			if (Text.Length <= 0)
			{
				return "Application Button";
			}
			return DisplayHelpers.RemoveAccelerators(Text);
		}
	}

	protected override string AccDefaultAction
	{
		get { return "Press"; }
	}

	internal AppMenuDropDownPane Pane
	{
		get { return pane; }
	}

	internal void CloseForm()
	{
		// The label is shown only when it has text, and the glyph always. ResetLayout then resizes
		// the icon and recomputes its visibility.
		textElement.Visible = textElement.Text.Length > 0;
		glyphElement.Visible = true;
		ResetLayout();
	}

	internal bool HasIcon
	{
		get { return !imageElement.IsDefaultImage; }
	}

	protected void NotifyPressedChanged()
	{
		imageElement.Visible = HasIcon;
	}

	internal string Text
	{
		get { return textElement.Text; }
		set
		{
			// Null is stored as an empty string, and an unchanged value skips the update. The
			// label's visibility and measured width are therefore recomputed only on a real
			// change.
			if (value == null)
			{
				value = string.Empty;
			}
			if (Text != value)
			{
				textElement.Text = value;
				textElement.Visible = value.Length > 0;
				UpdateTextWidth();
			}
		}
	}

	internal void NotifyOpened()
	{
		// Compares the UtcNow ticks elapsed since DropDownTick with the system double-click time.
		// There are 10,000 ticks per millisecond, so a 500 ms setting gives a limit of 5,000,000
		// ticks.
		if (DateTime.UtcNow.Ticks - DropDownTick < 10000L * SystemInformation.DoubleClickTime)
		{
			OnLayoutReset();
		}
	}

	internal AppMenuAppearance Appearance
	{
		get { return appearance; }
		set
		{
			// On a real change the drop-down is closed before the new appearance is stored.
			// Assigning the same value leaves it open.
			if (appearance != value)
			{
				IsDroppedDown = false;
				appearance = value;
			}
		}
	}

	internal override Image GetImage2()
	{
		return imageElement.CreateImage();
	}

	internal override string GetAccessibleTextInternal()
	{
		return Text;
	}

	internal override XRibbonDropDownPane CreatePane()
	{
		pane = new AppMenuDropDownPane(this);
		return pane;
	}

	internal override RibbonDropDownForm CreateForm()
	{
		return new RibbonDropDownNavigator(this);
	}

	internal override void OnLayoutReset()
	{
		base.OnLayoutReset();
		RefreshOwnerItem();
	}

	internal override void ResetLayout()
	{
		// Sets the icon to 16 logical units in device units, half the 32 used by ApplyLargeIcon.
		// It then shows the icon only if it holds a non-default image.
		int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
		imageElement.UpdateSize(new Size(size, size));
		NotifyPressedChanged();
	}

	internal virtual void OnLayoutChanged()
	{
	}

	internal virtual void ApplyLargeIcon()
	{
		int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
		imageElement.UpdateSize(new Size(size, size));
		NotifyPressedChanged();
	}

	protected override bool UpdateStyle(DynamicStyle style, Element element)
	{
		XStyleSet styles = (XStyleSet)style.Owner;
		RibbonThemeStyle theme = styles.RibbonStyle;
		StyleColorSet colors = theme.ColorSet;
		// Each handled name returns true. Any other name returns false and leaves the style
		// untouched.
		switch (style.Name)
		{
			case "AppButton":
				// The checks run in priority order: disabled beats dropped down, which beats hot.
				// A hot but disabled button therefore gets the disabled brush.
				if (!IsEnabled)
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppButtonDisabled);
				}
				else if (IsDroppedDown)
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppButtonPressed);
				}
				else if (IsHot)
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppButtonHot);
					// Only the hot state adds a border, with its last component set to the theme's
					// tab line height.
					style.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 0, 0, theme.ConstSet[StyleConst.TabLineHeight]);
					style.BorderBrush = colors.GetBrush(StyleColor.TabCaptionHotBorder);
				}
				else
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppButton);
				}
				return true;
			case "AppButtonText":
				if (!IsEnabled)
				{
					style.ForeColor = colors[StyleColor.AppButtonDisabledText];
				}
				else if (IsDroppedDown)
				{
					style.ForeColor = colors[StyleColor.AppButtonPressedText];
				}
				else if (IsHot)
				{
					style.ForeColor = colors[StyleColor.AppButtonHotText];
				}
				else
				{
					style.ForeColor = colors[StyleColor.AppButtonText];
				}
				// The font depends only on IsHot, so a disabled or dropped-down button still
				// switches to the hot font while hovered.
				element.Style.Font = styles[IsHot ? XAppMenuStyles.AppButtonHotText : XAppMenuStyles.AppButtonText].Font;
				return true;
			case "AppButtonImage":
				style.ForeColor = colors[StyleColor.AppButtonText];
				return true;
			default:
				return false;
		}
	}

	protected void ApplyIconImage(RibbonThemeStyle theme, StyleImagePalette palette = StyleImagePalette.RibbonItem)
	{
		Color color = Color.Transparent;
		// The tint is reset to transparent first, so a null theme or a recolour with zero alpha
		// leaves no tint from an earlier theme.
		imageElement.Style.ForeColor = color;
		if (theme != null)
		{
			color = theme.GetImageRecolor(palette);
		}
		if (color.A != 0)
		{
			imageElement.Style.ForeColor = color;
		}
		imageElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
		IconSet iconSet = GetIconSet();
		if (iconSet != null)
		{
			imageElement.SetIconSet(IconVisualState.Normal, iconSet);
			NotifyPressedChanged();
		}
		imageElement.AllowImageScaling = IsHitTestEnabled;
	}

	private void UpdateTextWidth()
	{
		RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
		if (ribbon == null)
		{
			return;
		}
		XStyleSet styles = ribbon.RootElement.StyleSet;
		Style textStyle = styles[XAppMenuStyles.AppButtonText];
		Size textSize = TextRenderer.MeasureText(Text, textStyle.Font);
		Style hotStyle = styles[XAppMenuStyles.AppButtonHotText];
		Size hotSize = TextRenderer.MeasureText(Text, hotStyle.Font);
		// Both the normal and the hot font are measured, and the wider result is kept, so hovering
		// never needs a wider label. For example, text 40 wide normally and 44 hot is padded from
		// 44 by the hot style.
		if (hotSize.Width > textSize.Width)
		{
			textStyle = hotStyle;
			textSize = hotSize;
		}
		textSize = textStyle.Inflate(textSize);
		textElement.Width = textSize.Width;
	}

	internal override void ApplyStyleRecursive(XStyleSet styles)
	{
		RibbonThemeStyle theme = styles.RibbonStyle;
		ApplyIconImage(theme, StyleImagePalette.RibbonItem);
		RibbonControl2 ribbon = (RibbonControl2)RibbonItem.RibbonControl;
		Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(theme.ConstSet[ribbon.HideTabHeaderRow ? StyleConst.AppButtonCompactHeight : StyleConst.AppButtonHeight]);
		Style = styles[XCommonStyles.SpreadContents];
		imageElement.Style = styles[XAppMenuStyles.AppButtonImage];
		textElement.Height = -1;
		// The style is cloned, so later writes to the label's own style go to a copy rather than
		// the shared entry in the style set.
		textElement.Style = styles[XAppMenuStyles.AppButtonText].Clone();
		UpdateTextWidth();
		glyphElement.Visible = false;
		CheckButton.Style = styles[XAppMenuStyles.AppButton];
		CheckButton.Height = -1;
		CheckButton.Width = -1;
		if (IsDroppedDown)
		{
			((Control)DropDownForm).BackColor = DisplayHelpers.MakeOpaque(theme.ColorSet[StyleColor.DropDownBackground]);
		}
		ResetLayout();
	}

	protected override void OnStateChanged(Element.ElementFlags flags)
	{
		base.OnStateChanged(flags);
		// Acts only when the current Visible flag differs from the one in flags. Any other state
		// change leaves the ribbon alone.
		if (RibbonItem != null && GetFlags(Element.ElementFlags.Visible) ^ ((flags & Element.ElementFlags.Visible) == Element.ElementFlags.Visible))
		{
			IRibbonControl ribbon = RibbonItem.RibbonControl;
			if (ribbon != null)
			{
				ribbon.Update(true, true);
			}
		}
	}

	internal virtual void RefreshOwnerItem()
	{
		ApplicationMenuHandle menu = RibbonItem as ApplicationMenuHandle;
		if (menu != null)
		{
			menu.LaunchLicenseManager(); // a re-open within the double-click time is a double click (as XRibbonButton.OnLayoutReset)
		}
	}
}
