/*
 * A backstage tab row built from a BackstageTabButton. The button holds a dock panel with border
 * and image cells on the left, an arrow cell on the right and the label cell filling the rest. The
 * button's check state is the selected state read by AccState, ISelectableItem and UpdateStyle;
 * clicks select a BackstageViewTab or toggle the check for other items. A hosted control lives in
 * a HostPanelElement exposed as Glyph. In text-only mode, splitting changed text across two labels
 * is deferred through IsPressedState to Layout or Render.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class BackstageTabElement : XRibbonElement, IMnemonicElement, IPopupLocator, ISelectableItem
{
	private HostPanelElement controlHost;
	private RowPanel labelCell;
	private RowPanel arrowCell;
	private DockPanel dockPanel;
	private Element borderElement;
	private RowPanel borderPanel;
	private IconElementWithStates imageElement;
	private AccessibleProxyElement labelElement;
	private TextElement secondLabelElement;
	private C1.Win.Ribbon.TextImageRelation textImageRelation;
	private bool isTextOnly;
	private ButtonElement button;
	private RowPanel imageCell;
	private string text = string.Empty;
	private string altText = string.Empty;

	internal BackstageTabElement(IRibbonItem item) : base(item)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
		// CreateButton's result is stored through IsTrialMode and the image cell through
		// AutoActivate. Later code reaches both only through those properties.
		controlHost = new HostPanelElement();
		IsTrialMode = CreateButton();
		imageElement = new IconElementWithStates(RibbonItem);
		imageElement.Visible = true;
		labelElement = new AccessibleProxyElement(null);
		secondLabelElement = new TextElement();
		secondLabelElement.Visible = false;
		borderElement = new Element();
		Children.Add(IsTrialMode);
		dockPanel = new DockPanel();
		AutoActivate = new RowPanel();
		labelCell = new RowPanel();
		arrowCell = new RowPanel();
		borderPanel = new RowPanel();
		borderPanel.Children.Add(borderElement);
		IsTrialMode.Children.Add(dockPanel);
		dockPanel.AddChild(borderPanel, DockStyle.Left);
		dockPanel.AddChild(AutoActivate, DockStyle.Left);
		dockPanel.AddChild(arrowCell, DockStyle.Right);
		dockPanel.AddChild(labelCell, DockStyle.Fill);
		AutoActivate.Children.Add(imageElement);
		labelCell.Children.Add(labelElement);
		IsSizeLocked = true;
		// The image cell starts with the element's current pressed state, and SyncPressedState
		// keeps it in step later.
		AutoActivate.IsPressed = IsPressed;
	}

	internal override void Dispose()
	{
		// The host is disposed before the base and the field is nulled, so a second Dispose skips
		// it.
		if (controlHost != null)
		{
			controlHost.Dispose();
			controlHost = null;
		}
		base.Dispose();
	}

	public override bool SupportsImageProperty()
	{
		return true;
	}

	internal override bool IsPopupOpen()
	{
		return true;
	}

	bool IMnemonicElement.HandleMnemonic()
	{
		// A mnemonic clicks the tab button and always reports itself handled.
		IsTrialMode.PerformClick();
		return true;
	}

	string IPopupLocator.GetCaption()
	{
		return GetDisplayText();
	}

	Point IPopupLocator.GetLocation(Size size, Rectangle bounds)
	{
		return ComputeAnchorPoint(size, bounds);
	}

	IPopupContainer IPopupLocator.GetOwnerHost()
	{
		// Clicks the tab button as a side effect and returns no host.
		IsTrialMode.PerformClick();
		return null;
	}

	internal string AltText
	{
		get { return altText; }
		set { altText = value; }
	}

	internal override string GetToolTipTextInternal()
	{
		return AltText;
	}

	internal override string GetAccessibleTextInternal()
	{
		return Text;
	}

	protected override AccessibleRole AccRole
	{
		get { return AccessibleRole.PageTab; }
	}

	protected override string AccName
	{
		get
		{
			string name = Text;
			name = name.Length > 0 ? DisplayHelpers.RemoveAccelerators(name) : base.AccName;
			return name;
		}
	}

	protected override AccessibleStates AccState
	{
		get
		{
			AccessibleStates state = base.AccState;
			// Selected is added while the tab button is checked.
			if (LicenseRegion)
			{
				state |= AccessibleStates.Selected;
			}
			return state;
		}
	}

	protected override string AccDefaultAction
	{
		get { return "Press"; }
	}

	protected override void DoAccDefaultAction()
	{
		if (IsEnabled)
		{
			// Runs only for an enabled element that is visible or hidden by collapse.
			if (IsVisible || HiddenByCollapse)
			{
				OnClickInternal();
			}
		}
	}

	bool ISelectableItem.IsSelected
	{
		get { return LicenseRegion; }
		set
		{
			// Setting forwards to BackstageViewTab.Selected and does nothing for other items. The
			// getter always reads the button's check state.
			BackstageViewTab tab = RibbonItem as BackstageViewTab;
			if (tab != null)
			{
				tab.Selected = value;
			}
		}
	}

	bool ISelectableItem.CanSelect
	{
		// Both need a hosted control, and focusability also needs that control to contain focus.
		get { return Glyph != null; }
	}

	bool ISelectableItem.IsFocusable2
	{
		get { return Glyph != null && Glyph.ContainsFocus; }
	}

	void ISelectableItem.Reset()
	{
		Glyph?.Focus();
	}

	public event EventHandler ItemSelected;

	private void RaiseItemSelected()
	{
		ItemSelected?.Invoke(this, EventArgs.Empty);
	}

	internal bool Renderer
	{
		get
		{
			BackstageViewTab tab = RibbonItem as BackstageViewTab;
			// True only when the item is a BackstageViewTab that is disposed.
			return tab is not null && tab.IsDisposed;
		}
	}

	internal ControlHostElement PathIcon
	{
		get { return controlHost; }
	}

	internal Control Glyph
	{
		get { return controlHost.Control; }
		set { controlHost.Control = value; }
	}

	internal CheckButtonElement LicenseCompany
	{
		get { return (CheckButtonElement)IsTrialMode; }
	}

	internal bool LicenseRegion
	{
		// Only Checked counts, so an indeterminate state reads as false. Setting acts only on a
		// change, and it raises ItemSelected only when becoming checked, never when unchecking.
		get { return LicenseCompany.CheckState == CheckState.Checked; }
		set
		{
			if (LicenseCompany.Checked != value)
			{
				LicenseCompany.Checked = value;
				if (value)
				{
					RaiseItemSelected();
				}
			}
		}
	}

	internal ButtonElement IsTrialMode
	{
		get { return button; }
		private set { button = value; }
	}

	internal RowPanel AutoActivate
	{
		get { return imageCell; }
		private set { imageCell = value; }
	}

	internal string Text
	{
		get { return text; }
		set
		{
			// The second label is emptied and the text is marked for splitting before the refresh.
			if (text != value)
			{
				text = value;
				labelElement.Text = value;
				secondLabelElement.Text = string.Empty;
				MarkTextDirty();
				RefreshIfVisible();
			}
		}
	}

	internal bool IsActivated
	{
		get { return !imageElement.IsDefaultImage; }
	}

	internal override C1.Win.Ribbon.TextImageRelation TextImageRelation
	{
		get { return textImageRelation; }
		set
		{
			if (textImageRelation != value)
			{
				textImageRelation = value;
			}
		}
	}

	internal override bool IsTextOnly
	{
		get { return isTextOnly; }
		set
		{
			// Only a change to false is acted on: pending text is applied, the button is laid out
			// horizontally and the flag is cleared. Passing true leaves it as is.
			if (IsTextOnly != value && !value)
			{
				ApplyPendingText();
				IsTrialMode.Orientation = System.Windows.Forms.Orientation.Horizontal;
				isTextOnly = false;
			}
		}
	}

	internal void SetPressedState(bool pressed)
	{
		// Pressing only sets hot silently, while releasing clears pressed as well as hot.
		if (pressed)
		{
			XRibbonElement.SetHotSilently(IsTrialMode, true);
			return;
		}
		IsTrialMode.IsPressed = false;
		XRibbonElement.SetHotSilently(IsTrialMode, false);
	}

	internal void MarkTextDirty()
	{
		if (IsTextOnly)
		{
			IsPressedState = true;
		}
	}

	internal void ApplyPendingText()
	{
		// A set IsPressedState is cleared and the current labels are kept. Without it, the whole
		// text returns to the first label and the second is emptied.
		if (IsPressedState)
		{
			IsPressedState = false;
			return;
		}
		labelElement.Text = text;
		secondLabelElement.Text = string.Empty;
	}

	protected void SyncHotState()
	{
		AutoActivate.IsHot = IsHot;
	}

	internal void RefreshPressedState()
	{
		SyncPressedState();
	}

	protected void SyncPressedState()
	{
		AutoActivate.IsPressed = IsPressed;
	}

	internal override Image GetImage2()
	{
		return imageElement.CreateImage();
	}

	private void UpdateImageVisibility()
	{
		// The image is visible when it is non-default or the element sits in tab items or an item
		// list. In an extra owner it needs its own image, so a default-image element there stays
		// hidden even inside tab items.
		imageElement.Visible = IsActivated || IsInTabItems || IsInItemList;
		if (IsInExtraOwner && !IsActivated)
		{
			imageElement.Visible = false;
		}
	}

	internal override void ResetLayout()
	{
		int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
		imageElement.UpdateSize(new Size(size, size));
		UpdateImageVisibility();
	}

	internal virtual void ApplyLargeIcon()
	{
		int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
		imageElement.UpdateSize(new Size(size, size));
		UpdateImageVisibility();
	}

	protected override bool UpdateStyle(DynamicStyle style, Element element)
	{
		RibbonThemeStyle theme = ((XStyleSet)style.Owner).RibbonStyle;
		StyleColorSet colors = theme.ColorSet;
		switch (style.Name)
		{
			case "MenuButtonImage":
			case "MenuButtonImageFlip":
				if (IsInContainerList)
				{
					style.ForeColor = colors[StyleColor.AppMenuItemText];
				}
				else
				{
					style.ForeColor = colors[StyleColor.DropDownText];
				}
				return true;
			case "MenuItem":
				// Hot wins over selected. With neither, the background brush is left unchanged.
				if (IsHot)
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuHotItem);
				}
				else if (LicenseRegion)
				{
					style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
				}
				return true;
			// Reported handled without any change.
			case "MenuToggleImageCell":
				return true;
			case "TabBorder":
				// Here selected wins over hot, the reverse of MenuItem.
				if (LicenseRegion)
				{
					style.BackBrushProvider = colors.GetBrushProvider(StyleColor.TabCaptionBorder);
				}
				else if (IsHot)
				{
					style.BackBrushProvider = colors.GetBrushProvider(StyleColor.TabCaptionHotBorder);
				}
				return true;
			case "LabelText":
				style.ForeColor = colors[IsEnabled ? StyleColor.MenuItemText : StyleColor.MenuItemDisabledText];
				return true;
			default:
				return false;
		}
	}

	internal virtual void UpdateImages(RibbonThemeStyle theme, StyleImagePalette palette = StyleImagePalette.RibbonItem)
	{
		Color color = Color.Transparent;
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
			UpdateImageVisibility();
		}
		imageElement.AllowImageScaling = IsHitTestEnabled;
	}

	internal override void ApplyStyleRecursive(XStyleSet styles)
	{
		RibbonThemeStyle theme = styles.RibbonStyle;
		IsTrialMode.IsPressed = false;
		Style = styles[XCommonStyles.SpreadContents];
		// Recolours with the DropDown palette rather than the RibbonItem default.
		UpdateImages(theme, StyleImagePalette.DropDown);
		imageElement.SetFlags(Element.ElementFlags.AutoWidth, true, false);
		imageElement.SetFlags(Element.ElementFlags.AutoHeight, true, false);
		IsTrialMode.Style = styles[XMenuStyles.MenuItem];
		dockPanel.Style = styles[XCommonStyles.SpreadContents];
		AutoActivate.Style = styles[XMenuStyles.MenuToggleImageCell];
		int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
		// The image cell and the image are both 32 logical units scaled to device units, then
		// padded by their styles.
		AutoActivate.Size = AutoActivate.Style.Inflate(size, size);
		imageElement.Style = styles[IsBorderDrawn ? XMenuStyles.MenuBorderedImage : XMenuStyles.MenuImage];
		imageElement.Size = imageElement.Style.Inflate(size, size);
		labelCell.Style = styles[XMenuStyles.MenuLabelCell];
		labelElement.Style = styles[XMenuStyles.LabelText];
		labelElement.Height = labelElement.Style.InflateHeight(styles.textHeight);
		arrowCell.Style = styles[XMenuStyles.SubmenuArrowCell];
		arrowCell.Size = arrowCell.Style.Inflate(theme.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
		// The border's height copies the image's size, so it must follow the image sizing above.
		// Without the theme flag, the border panel is hidden instead.
		if (theme.FlagSet[StyleFlag.BackstageElementBorder])
		{
			borderPanel.Style = styles[XBackStageViewStyles.TabBorderPanel];
			borderElement.Style = styles[XBackStageViewStyles.TabBorder];
			borderElement.Width = theme.ConstSet[StyleConst.TabLineHeight];
			borderElement.Height = imageElement.Size.Height;
		}
		else
		{
			borderPanel.Visible = false;
		}
		// Runs last, resizing the image to 32 units and recomputing its visibility.
		ApplyLargeIcon();
	}

	public override void Layout(Graphics graphics)
	{
		// Layout and Render share one pending flag. Whichever runs first splits the text with its
		// Graphics, and the other skips the split.
		if (IsPressedState)
		{
			IsPressedState = false;
			DisplayHelpers.SplitTextElements(graphics, text, labelElement, secondLabelElement);
		}
		base.Layout(graphics);
	}

	public override void Render(Graphics graphics, Rectangle clip)
	{
		if (IsPressedState)
		{
			IsPressedState = false;
			DisplayHelpers.SplitTextElements(graphics, text, labelElement, secondLabelElement);
		}
		base.Render(graphics, clip);
	}

	public override Rectangle GetTextRect(XView view)
	{
		if (!labelElement.Visible)
		{
			// A hidden label yields an empty rectangle.
			return Rectangle.Empty;
		}
		return view.GetBounds(labelElement);
	}

	internal override void OnClickInternal()
	{
		BackstageViewTab tab = RibbonItem as BackstageViewTab;
		if (tab == null)
		{
			LicenseRegion = !LicenseRegion;
			return;
		}
		if (!tab.Selected)
		{
			tab.Selected = true;
		}
	}

	internal override void UpdateHotState()
	{
		// The image cell's hot state is synced before the base update runs.
		SyncHotState();
		base.UpdateHotState();
	}

	internal void InvalidateLayout()
	{
		Invalidate();
	}

	internal BackstageViewTab IsEvaluation
	{
		// This is a direct cast, so it needs RibbonItem to be a BackstageViewTab, unlike the as
		// casts elsewhere in the class.
		get { return (BackstageViewTab)RibbonItem; }
	}

	private ButtonElement CreateButton()
	{
		return new BackstageTabButton();
	}
}
