/*
 * Hosts a WinForms TextBox in a ribbon element tree as icon, label and a host panel that wraps the
 * EditBox. The TextBox events drive an edit session: focus snapshots the text into savedText, each
 * user change marks a pending edit and pushes the text to the item's SharedState, Enter or losing
 * focus commits, and Escape restores savedText and cancels. ApplySizing hides the label and
 * supplies a tooltip when the group shrinks. UpdateStyle colors borders and text by enabled,
 * focused and hot state, and lets RaiseUpdatingItemStyle handlers adjust text colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Text box item with an optional label. ApplyStyleRecursive picks heights and styles by placement:
/// quick-access styles, a menu image cell, medium or small ribbon size, or status bar.
/// </summary>
internal class RibbonTextBoxElement : IconRibbonElement, IMnemonicElement, IPopupLocator, IFocusableItem
{
	internal RibbonTextBoxElement(IRibbonItem ribbonItem) : base(ribbonItem)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
		this.labelElement = new AccessibleProxyElement(null);
		this.editBox = new EditBox(this);
		this.textBoxPanel = new TextBoxHostPanel(this);
		// Children are ordered icon, label, text box panel, and AttachImageCell and
		// DetachImageCell rebuild the same order.
		base.Children.Add(base.iconElement);
		base.Children.Add(this.labelElement);
		base.Children.Add(this.textBoxPanel);
		this.textBoxPanel.Children.Add(this.editBox);
		// The label starts hidden, and the Label setter and ApplySizing show it only when it has
		// text.
		this.labelElement.Visible = false;
		Control control = this.editBox.TextBox;
		control.TextChanged += this.OnTextBoxTextChanged;
		control.GotFocus += this.OnTextBoxGotFocus;
		// Leave and LostFocus share one handler. A second call commits nothing, because HasPendingEdit is
		// already cleared, and raises no second LostFocus, because IsTextBoxFocused is already cleared.
		control.Leave += this.OnTextBoxLostFocus;
		control.LostFocus += this.OnTextBoxLostFocus;
		control.KeyDown += this.OnTextBoxKeyDown;
		control.KeyPress += this.OnTextBoxKeyPress;
		control.KeyUp += this.OnTextBoxKeyUp;
		control.MouseDown += this.OnTextBoxMouseDown;
		control.MouseUp += this.OnTextBoxMouseUp;
		control.ParentChanged += this.OnTextBoxParentChanged;
	}

	bool IMnemonicElement.HandleMnemonic()
	{
		// A mnemonic activates the edit box and always reports itself handled.
		this.editBox.Activate();
		return true;
	}

	string IPopupLocator.GetCaption()
	{
		return this.GetDisplayText();
	}

	Point IPopupLocator.GetLocation(Size size, Rectangle bounds)
	{
		return this.ComputeAnchorPoint(size, bounds);
	}

	IPopupContainer IPopupLocator.GetOwnerHost()
	{
		this.editBox.Activate();
		return null;
	}

	internal string TextValue
	{
		get
		{
			return this.textValue;
		}
		set
		{
			this.textValue = value;
		}
	}

	internal override string GetToolTipTextInternal()
	{
		return this.textValue;
	}

	internal override string GetAccessibleTextInternal()
	{
		return Label;
	}

	bool IFocusableItem.Focused
	{
		get
		{
			return base.Focused;
		}
	}

	RibbonItem2 IFocusableItem.RibbonItem
	{
		get
		{
			return (RibbonItem2)base.RibbonItem;
		}
	}

	internal TextBox EditBox
	{
		get
		{
			return this.editBox.TextBox;
		}
	}

	internal bool IsTextEditing
	{
		get
		{
			// Reads and writes editBox.ReadOnly directly, so true makes the box read-only.
			return this.editBox.ReadOnly;
		}
		set
		{
			this.editBox.ReadOnly = value;
		}
	}

	internal override string ToolTip
	{
		get
		{
			return base.ToolTip;
		}
		set
		{
			if (base.ToolTip != value)
			{
				base.ToolTip = value;
				XView xview = base.HostControl as XView;
				// Example: after the element moves to another XView, the old host's tooltip on
				// EditBox is cleared first. The new view gets the value but is kept in tooltipHost
				// only for a non-empty value, so an empty tooltip leaves no host to clear later.
				if (xview != this.tooltipHost && this.tooltipHost != null)
				{
					if (this.tooltipHost.ShowToolTips)
					{
						this.tooltipHost.EffectiveTooltip.SetToolTipInt(this.EditBox, null);
					}
					this.tooltipHost = null;
				}
				if (xview != null && xview.ShowToolTips)
				{
					xview.EffectiveTooltip.SetToolTipInt(this.EditBox, value);
					if (!string.IsNullOrEmpty(value))
					{
						this.tooltipHost = xview;
						return;
					}
					this.tooltipHost = null;
				}
			}
		}
	}

	internal string Label
	{
		get
		{
			return this.labelElement.Text;
		}
		set
		{
			if (this.labelElement.Text != value)
			{
				this.labelElement.Text = value;
				// value must not be null, since its Length is read, and an empty label hides the
				// label element.
				this.labelElement.Visible = (value.Length > 0);
				this.RefreshStyle();
			}
		}
	}

	internal HorizontalAlignment TextAlignment
	{
		get
		{
			return this.textAlignment;
		}
		set
		{
			if (this.textAlignment != value)
			{
				this.textAlignment = value;
				this.RefreshStyle();
			}
		}
	}

	internal int FixedWidth
	{
		get
		{
			// While the label sizes itself, FixedWidth reports -1 whatever fixedWidth holds.
			if (!this.labelElement.AutoWidth)
			{
				return this.fixedWidth;
			}
			return -1;
		}
		set
		{
			if (this.FixedWidth != value)
			{
				// fixedWidth keeps the logical value, and only the label's width is converted to
				// device units.
				this.fixedWidth = value;
				this.labelElement.Width = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(value);
				this.RefreshIfVisible();
			}
		}
	}

	internal int LeftMargin
	{
		get
		{
			return this.leftMargin;
		}
		set
		{
			if (this.leftMargin != value)
			{
				this.leftMargin = value;
				this.RefreshIfVisible();
			}
		}
	}

	internal int TextBoxOffset
	{
		get
		{
			return this.editBox.EditWidth;
		}
		set
		{
			if (this.editBox.EditWidth != value)
			{
				this.editBox.EditWidth = value;
				this.RefreshIfVisible();
			}
		}
	}

	internal string PlaceholderText
	{
		get
		{
			return this.editBox.Hint;
		}
		set
		{
			this.editBox.Hint = value;
		}
	}

	internal void ParseLicense(string text)
	{
		// While IsSettingText is true, OnTextBoxTextChanged skips the shared-state update, the pending-edit
		// flag and TextChanged for this assignment.
		this.IsSettingText = true;
		this.EditBox.Text = text;
		this.IsSettingText = false;
	}

	internal override void SetPressed(bool invalidate)
	{
		if (this.editBox != null)
		{
			if (invalidate)
			{
				Invalidate();
			}
		}
	}

	internal override bool ApplySizing(GroupSizing groupSizing, XStyleSet styleSet)
	{
		// flag is false only when groupSizing includes SmallToCG and SupportedSizing is 0.
		// Example: in that case the label hides, the tooltip becomes the label with accelerators
		// removed unless a tooltip set elsewhere exists, and the left margin becomes empty.
		bool flag = (groupSizing & GroupSizing.SmallToCG) == (GroupSizing)0 || (int)this.SupportedSizing != 0;
		this.labelElement.Visible = (flag && Label.Length > 0);
		if (flag)
		{
			// HasGeneratedToolTip marks a tooltip generated here. Only such a tooltip is cleared again or
			// replaced, so a non-empty tooltip set elsewhere survives.
			if (this.HasGeneratedToolTip)
			{
				ToolTip = string.Empty;
				this.HasGeneratedToolTip = false;
			}
		}
		else if (this.HasGeneratedToolTip || ToolTip.Length == 0)
		{
			ToolTip = DisplayHelpers.RemoveAccelerators(Label);
			this.HasGeneratedToolTip = true;
		}
		Style style = this.textBoxPanel.Style;
		// In the full case the margin is leftMargin in device units, and the style changes, with
		// SetDirty, only when its left margin differs.
		Thickness thickness = flag ? new Thickness(((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(this.leftMargin), 0, 0, 0) : Thickness.Empty;
		if (style != null)
		{
			if (style.Margins.Left != thickness.Left)
			{
				style.Margins = thickness;
				this.textBoxPanel.SetDirty();
			}
		}
		return true;
	}

    protected override bool UpdateStyle(DynamicStyle ds, Element element)
    {
        // Each text case puts a default color in these args, lets RaiseUpdatingItemStyle handlers
        // change it, then copies the result into the style.
        UpdatingItemStyleEventArgs updatingItemStyleEventArgs = new UpdatingItemStyleEventArgs(base.RibbonItem as RibbonItem2)
		{
			IsEnabled = base.IsEnabled
		};
		RibbonThemeStyle el = ((XStyleSet)ds.Owner).RibbonStyle;
		StyleColorSet stylecolorset = el.ColorSet;
		switch (ds.Name)
		{
			case "ButtonImage":
			case "ButtonImageFlip":
			case "InnerButtonImage":
			case "InnerButtonImageFlip":
				ds.ForeColor = stylecolorset[StyleColor.Text];
				return true;
			case "QatButtonImage":
			case "QatButtonImageFlip":
				// Below the ribbon the QAT image uses the active title color; otherwise group
				// state picks the inactive title color and FormText is used elsewhere.
				if (this.IsBelowRibbonQat)
				{
					ds.ForeColor = stylecolorset[StyleColor.FormActiveTitleText];
				}
				else
				{
					ds.ForeColor = stylecolorset[this.IsInGroupState ? StyleColor.FormNoActiveTitleText : StyleColor.FormText];
				}
				return true;
			case "OuterButtonImage":
			case "OuterButtonImageFlip":
				ds.ForeColor = stylecolorset[StyleColor.StatusBarText];
				return true;
			case "ComboPanel":
			case "TextBoxPanel":
				ds.Border = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(1);
				// Precedence is disabled, then focused (IsTextBoxFocused), then hot, then normal. A focused
				// border is 2 units wide when the theme sets BoxBoldBorder.
				if (!base.IsEnabled)
				{
					ds.BorderBrush = stylecolorset.GetBrush(StyleColor.BoxDisabledBorder);
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxDisabledBackground);
				}
				else if (this.IsTextBoxFocused)
				{
					ds.Border = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.FlagSet[StyleFlag.BoxBoldBorder] ? 2 : 1);
					ds.BorderBrush = stylecolorset.GetBrush(StyleColor.BoxFocusedBorder);
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxBackground);
				}
				else if (IsHot)
				{
					ds.BorderBrush = stylecolorset.GetBrush(StyleColor.BoxHotBorder);
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxBackground);
				}
				else
				{
					ds.BorderBrush = stylecolorset.GetBrush(StyleColor.BoxBorder);
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxBackground);
				}
				return true;
			case "BoxText":
				if (!IsEnabled)
				{
					// Editor text goes through ForeColorEditor rather than ForeColor, and the
					// background follows the same enabled state.
					updatingItemStyleEventArgs.ForeColorEditor = stylecolorset[StyleColor.BoxDisabledText];
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxDisabledBackground);
				}
				else
				{
					updatingItemStyleEventArgs.ForeColorEditor = stylecolorset[StyleColor.BoxText];
					ds.BackBrushProvider = stylecolorset.GetBrushProvider(StyleColor.BoxBackground);
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
				ds.ForeColor = updatingItemStyleEventArgs.ForeColorEditor;
				return true;
			case "OuterText":
			case "OuterTextWithHotKey":
				if (!IsEnabled)
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.StatusBarDisabledText];
				}
				else
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.StatusBarText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
				ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
				return true;
			case "NormalText":
				if (!IsEnabled)
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.DisabledText];
				}
				else
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.Text];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
				ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
				return true;
			case "ConfigText":
				if (!IsEnabled)
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.ToolBarDisabledText];
				}
				else
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.ToolBarText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
				ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
				return true;
			case "QatText":
				// Below the ribbon the QAT text follows enabled state through the title text
				// colors instead of the form item colors.
				if (this.IsBelowRibbonQat)
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormNoActiveTitleText];
				}
				else if (!IsEnabled)
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.FormItemDisabledText];
				}
				else
				{
					updatingItemStyleEventArgs.ForeColor = stylecolorset[StyleColor.FormItemText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemStyle(updatingItemStyleEventArgs);
				ds.ForeColor = updatingItemStyleEventArgs.ForeColor;
				return true;
			default:
				return false;
		}
	}

	internal override void ApplyStyleRecursive(XStyleSet styleSet)
	{
		RibbonThemeStyle el = styleSet.RibbonStyle;
		Style style = styleSet[XComboEditStyles.BoxText];
		// Center and right alignment clone BoxText before changing it, so the styleSet's shared
		// instance stays unchanged; left alignment uses it as is.
		if (this.textAlignment == HorizontalAlignment.Center)
		{
			style = style.Clone();
			style.HorizontalAlignment = Alignment.Center;
		}
		else if (this.textAlignment == HorizontalAlignment.Right)
		{
			style = style.Clone();
			style.HorizontalAlignment = Alignment.Far;
		}
		this.editBox.Style = style;
		bool ap = this.IsInPanel;
		base.AutoWidth = true;
		// In a compact menu, unless suppressed, the element collapses to zero width and no further
		// styling runs.
		if (this.ShowsCompactMenu && !base.IsSuppressed)
		{
			if (this.HasImageCell)
			{
				this.DetachImageCell();
			}
			base.Width = 0;
			return;
		}
		// Menu owners use QAT heights and label style, and the icon takes the flip style whenever
		// IsBorderDrawn is set.
		if (this.IsInMenuOwner)
		{
			if (this.HasImageCell)
			{
				this.DetachImageCell();
			}
			UpdateImages(el, StyleImagePalette.FormItem);
			base.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.QatItemHeight]);
			this.labelElement.Style = styleSet[XQatStyles.QatText];
			this.labelElement.Height = this.labelElement.Style.InflateHeight(styleSet.textHeight);
			this.Style = styleSet[XComboEditStyles.ComboEdit];
			base.iconElement.Style = styleSet[this.IsBorderDrawn ? XQatStyles.QatButtonFlip : XQatStyles.QatButton];
			this.textBoxPanel.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.QatItemHeight]);
			this.textBoxPanel.Style = styleSet[XComboEditStyles.TextBoxPanel];
			this.ResetLayout();
			return;
		}
		if (this.IsInStatusBar)
		{
			// Only this branch uses the image cell. Every other branch detaches it, keeping HasImageCell in
			// step with the child list.
			if (!this.HasImageCell)
			{
				this.AttachImageCell();
			}
			UpdateImages(el, StyleImagePalette.RibbonItem);
			this.labelElement.Style = styleSet[XCommonStyles.NormalText];
			int w = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(16);
			base.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.SmallItemHeight]);
			this.textBoxPanel.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.SmallItemHeight]);
			this.labelElement.Height = this.labelElement.Style.InflateHeight(styleSet.textHeight);
			this.Style = styleSet[XComboEditStyles.MorePaneComboBox];
			// The outer height adds the MorePaneComboBox style's padding and margins to
			// SmallItemHeight. Example: 20 with padding height 2 and margin height 4 gives 26.
			base.Height = base.Height + (this.Style.Padding.Height + this.Style.Margins.Height);
			this.ImageCellPanel.Visible = true;
			this.ImageCellPanel.Style = styleSet[XMenuStyles.MenuImageCell];
			// The image cell is a 16 by 16 logical square in device units, inflated by the
			// MenuImageCell style.
			this.ImageCellPanel.Size = this.ImageCellPanel.Style.Inflate(w, w);
			base.iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.ButtonFlip : XCommonStyles.Button];
			style = styleSet[XComboEditStyles.TextBoxPanel];
			this.textBoxPanel.Style = style;
			this.ResetLayout();
			return;
		}
		if (ap || this.IsInDropDownOwner)
		{
			// This block covers only the case where IsInPanelWrapper is false and ShowsCompactMenu is set. Every other IsInPanel or
			// IsInDropDownOwner case falls through to the next block.
			if (!this.IsInPanelWrapper && this.ShowsCompactMenu)
			{
				if (this.HasImageCell)
				{
					this.DetachImageCell();
				}
				UpdateImages(el, StyleImagePalette.RibbonItem);
				this.labelElement.Style = styleSet[XCommonStyles.NormalText];
				base.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.MediumItemHeight]);
				this.textBoxPanel.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.MediumItemHeight]);
				if (this.ShowsCompactMenu)
				{
					// The panel is shorter than the item by SimplifiedEditPadding at top and
					// bottom. Example at unit scale: MediumItemHeight 30 and padding 3 give a
					// panel of 24.
					this.textBoxPanel.Height -= 2 * ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.SimplifiedEditPadding]);
				}
				this.labelElement.Height = this.labelElement.Style.InflateHeight(styleSet.textHeight);
				this.Style = styleSet[XComboEditStyles.ComboEdit];
				base.iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.ButtonFlip : XCommonStyles.Button];
				style = styleSet[XComboEditStyles.TextBoxPanel];
				if (ap)
				{
					// Cloned because ApplySizing below writes Margins into this style.
					// Without the clone, the styleSet instance itself would change.
					style = style.Clone();
				}
				this.textBoxPanel.Style = style;
				if (ap)
				{
					this.ApplySizing(this.GroupSizingMode, styleSet);
				}
				// This branch ends with ApplyLargeIconSize instead of ResetLayout.
				this.ApplyLargeIconSize();
				return;
			}
		}
		if (ap || this.IsInDropDownOwner)
		{
			if (this.HasImageCell)
			{
				this.DetachImageCell();
			}
			// Panel wrappers take FormItem images and the ConfigText label, and every other panel
			// or drop-down item takes RibbonItem images and NormalText.
			if (this.IsInPanelWrapper)
			{
				UpdateImages(el, StyleImagePalette.FormItem);
				this.labelElement.Style = styleSet[XCommonStyles.ConfigText];
			}
			else
			{
				UpdateImages(el, StyleImagePalette.RibbonItem);
				this.labelElement.Style = styleSet[XCommonStyles.NormalText];
			}
			base.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.SmallItemHeight]);
			this.textBoxPanel.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.SmallItemHeight]);
			this.labelElement.Height = this.labelElement.Style.InflateHeight(styleSet.textHeight);
			this.Style = styleSet[XComboEditStyles.ComboEdit];
			base.iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.ButtonFlip : XCommonStyles.Button];
			style = styleSet[XComboEditStyles.TextBoxPanel];
			if (ap)
			{
				style = style.Clone();
			}
			this.textBoxPanel.Style = style;
			if (ap)
			{
				this.ApplySizing(this.GroupSizingMode, styleSet);
			}
			this.ResetLayout();
			return;
		}
		// The first status bar item uses the status bar height and outer styles, with the hot-key
		// label style while the status bar shows key tips. If no branch matches, only the edit box
		// style and AutoWidth change.
		if (this.IsFirstInStatusBar)
		{
			if (this.HasImageCell)
			{
				this.DetachImageCell();
			}
			UpdateImages(el, StyleImagePalette.StatusBar);
			base.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.StatusBarHeight]);
			StatusBarControl statusBar = base.RibbonItem.RibbonControl as StatusBarControl;
			if (statusBar != null && statusBar.KeyTipsVisible)
			{
				this.labelElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
			}
			else
			{
				this.labelElement.Style = styleSet[XCommonStyles.OuterText];
			}
			this.labelElement.Height = this.labelElement.Style.InflateHeight(styleSet.textHeight);
			this.Style = styleSet[XComboEditStyles.ComboEdit];
			base.iconElement.Style = styleSet[this.IsBorderDrawn ? XCommonStyles.OuterButtonFlip : XCommonStyles.OuterButton];
			this.textBoxPanel.Height = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(el.ConstSet[StyleConst.StatusBarHeight]);
			this.textBoxPanel.Style = styleSet[XComboEditStyles.TextBoxPanel];
			this.ResetLayout();
			return;
		}
	}

	public override Rectangle GetLabelRect(XView view)
	{
		// A hidden label reports an empty rectangle.
		if (!this.labelElement.Visible)
		{
			return Rectangle.Empty;
		}
		return view.GetBounds(this.labelElement);
	}

	public override Rectangle GetTextRect(XView view)
	{
		return view.GetBounds(this.editBox);
	}

	protected override void OnStateChanged(Element.ElementFlags oldState)
	{
		base.OnStateChanged(oldState);
		// Both operands are bools, so UpdateHotState runs only when the hot flag differs from the
		// one in oldState.
		if (this.IsHot ^ (oldState & Element.ElementFlags.Hot) == Element.ElementFlags.Hot)
		{
			this.UpdateHotState();
		}
	}

	internal override void OnDragLeave()
	{
		// Only an enabled element takes focus and selects all when a drag leaves.
		if (base.IsEnabled)
		{
			this.EditBox.Focus();
			// SelectAllOnMouseUp is cleared so a following mouse up does not reselect.
			this.SelectAllOnMouseUp = false;
			this.EditBox.SelectAll();
		}
	}

	protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
	{
		base.RescaleConstantsForDpi(oldDpi, newDpi);
		// Only a fixed label width needs rescaling, and fixedWidth stays logical, so it is
		// converted again for the new DPI.
		if (this.FixedWidth > -1)
		{
			this.labelElement.Width = ((ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(this.fixedWidth);
		}
	}

	private RowPanel ImageCellPanel
	{
		get
		{
			return this.imageCell;
		}
		set
		{
			this.imageCell = value;
		}
	}

	private void AttachImageCell()
	{
		// A new image cell takes the icon's place ahead of the label, and the icon moves inside
		// it.
		this.ImageCellPanel = new RowPanel();
		base.Children.Clear();
		base.Children.Add(this.ImageCellPanel);
		base.Children.Add(this.labelElement);
		base.Children.Add(this.textBoxPanel);
		this.ImageCellPanel.Children.Add(base.iconElement);
		this.HasImageCell = true;
	}

	private void DetachImageCell()
	{
		// The old cell is emptied and dropped, and the icon returns as a direct child.
		this.ImageCellPanel?.Children.Clear();
		this.ImageCellPanel = null;
		base.Children.Clear();
		base.Children.Add(base.iconElement);
		base.Children.Add(this.labelElement);
		base.Children.Add(this.textBoxPanel);
		this.HasImageCell = false;
	}

	private RibbonTextBoxItem TextBoxItem
	{
		get
		{
			return (RibbonTextBoxItem)base.RibbonItem;
		}
	}

	private void CancelEdit()
	{
		// Without a pending edit nothing is restored or raised, but focus still moves to the
		// parent control. Example: savedText "abc" and typed "abd" reset the shared text to "abc",
		// then raise TextChanged and ChangeCanceled.
		if (this.HasPendingEdit)
		{
			if (this.EditBox.Text != this.savedText)
			{
				((RibbonTextBoxItem)base.RibbonItem).SharedState.Text = this.savedText;
				this.TextBoxItem.RaiseTextChanged();
			}
			this.HasPendingEdit = false;
			this.TextBoxItem.RaiseChangeCanceled();
		}
		this.FocusParentControl(this.EditBox);
	}

	private void CommitEdit()
	{
		if (this.HasPendingEdit)
		{
			// The committed text becomes the new baseline a later Escape returns to.
			this.HasPendingEdit = false;
			this.savedText = this.EditBox.Text;
			this.TextBoxItem.RaiseChangeCommitted();
		}
	}

	private void OnTextBoxTextChanged(object sender, EventArgs e)
	{
		// Each user change passes the text and this element to SetTextExcept, flags a pending edit
		// and raises TextChanged, even if the text again equals savedText.
		if (!this.IsSettingText)
		{
			((RibbonTextBoxItem)base.RibbonItem).SharedState.SetTextExcept(this.EditBox.Text, this);
			this.HasPendingEdit = true;
			this.TextBoxItem.RaiseTextChanged();
		}
	}

	private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
	{
		// Handlers see KeyDown first, and setting Handled there skips the Delete, Enter and Escape
		// handling below.
		this.TextBoxItem.RaiseKeyDown(e);
		if (!e.Handled)
		{
			if (e.KeyData == Keys.Delete)
			{
				TextBox textBox = this.EditBox;
				// With no selection and the caret before the end, Delete selects the next
				// character. Example: "abc" with caret at 1 selects "b", and e.Handled stays false
				// so the key still reaches the box.
				if (textBox.SelectionLength == 0 && textBox.SelectionStart < textBox.Text.Length)
				{
					textBox.Select(textBox.SelectionStart, 1);
					return;
				}
			}
			else
			{
				if (e.KeyData == Keys.Return)
				{
					// Enter raises Clicked, then commits, then moves focus to the parent control.
					e.Handled = true;
					this.RaiseClicked();
					this.CommitEdit();
					this.FocusParentControl(this.EditBox);
					return;
				}
				if (e.KeyData == Keys.Escape)
				{
					// Escape cancels first, which restores text and moves focus, and raises
					// Clicked after that.
					e.Handled = true;
					this.CancelEdit();
					this.RaiseClicked();
					return;
				}
			}
		}
	}

	private void OnTextBoxKeyPress(object sender, KeyPressEventArgs e)
	{
		this.TextBoxItem.RaiseKeyPress(e);
		if (!e.Handled)
		{
			int keyChar = (int)e.KeyChar;
			// Character codes 13 and 27 are carriage return and escape, and marking them handled
			// keeps the TextBox from taking them as typed input.
			if (keyChar == 13 || keyChar == 27)
			{
				e.Handled = true;
			}
		}
	}

	private void OnTextBoxKeyUp(object sender, KeyEventArgs e)
	{
		this.TextBoxItem.RaiseKeyUp(e);
	}

	private void OnTextBoxGotFocus(object sender, EventArgs e)
	{
		// IsEnteringFocus blocks reentry while this handler runs. Focus is also ignored while the TextBox has
		// no parent.
		if (this.IsEnteringFocus || this.EditBox.Parent == null)
		{
			return;
		}
		this.IsEnteringFocus = true;
		this.IsTextBoxFocused = true;
		// savedText is the baseline CancelEdit restores on Escape.
		this.savedText = this.EditBox.Text;
		this.SetPressed(true);
		this.TextBoxItem.RaiseGotFocus();
		// With the left button over the box, select-all is deferred to the mouse handlers through
		// SelectAllOnMouseUp, since the click itself would place a caret.
		if (!DisplayHelpers.IsLeftMouseOver(this.EditBox))
		{
			this.EditBox.SelectAll();
		}
		else
		{
			this.SelectAllOnMouseUp = true;
		}
		this.IsEnteringFocus = false;
	}

	private void OnTextBoxLostFocus(object sender, EventArgs e)
	{
		// The commit comes first, so leaving keeps the typed text, and the selection then
		// collapses to the start.
		this.CommitEdit();
		this.EditBox.Select(0, 0);
		if (this.IsTextBoxFocused)
		{
			this.IsTextBoxFocused = false;
			this.SetPressed(true);
			this.TextBoxItem.RaiseLostFocus();
		}
	}

	private void OnTextBoxMouseDown(object sender, MouseEventArgs e)
	{
		// While the deferred flag set in OnTextBoxGotFocus is on, mouse down selects all.
		if (e.Button == MouseButtons.Left && this.SelectAllOnMouseUp)
		{
			this.EditBox.SelectAll();
		}
	}

	private void OnTextBoxMouseUp(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left && this.SelectAllOnMouseUp)
		{
			// Clearing the flag before selecting all means only the click that gave focus
			// reselects, and later clicks place the caret normally.
			this.SelectAllOnMouseUp = false;
			this.EditBox.SelectAll();
		}
	}

	private void OnTextBoxParentChanged(object sender, EventArgs e)
	{
		// Only a non-empty tooltip moves: it is removed from the previous host and set on the
		// current XView when that view shows tooltips.
		if (ToolTip.Length != 0)
		{
			if (tooltipHost != null)
			{
				if (tooltipHost.ShowToolTips)
				{
					tooltipHost.EffectiveTooltip.SetToolTipInt(EditBox, null);
				}
				tooltipHost = null;
			}
			XView xview = HostControl as XView;
			if (xview != null && xview.ShowToolTips)
			{
				xview.EffectiveTooltip.SetToolTipInt(EditBox, ToolTip);
				tooltipHost = xview;
			}
		}
	}

	internal class TextBoxHostPanel : RowPanel
	{
		internal TextBoxHostPanel(RibbonTextBoxElement owner)
		{
			this.owner = owner;
			base.HitTestable = true;
		}

		/// <summary>
		/// The override has an empty body and does not call the base, so a mouse down on the panel
		/// does nothing here.
		/// </summary>
		public override void OnMouseDown(MouseEventArgs e)
		{
		}

		protected override void OnStateChanged(Element.ElementFlags oldState)
		{
			base.OnStateChanged(oldState);
		}

		private RibbonTextBoxElement owner;
	}

	private AccessibleProxyElement labelElement;

	private EditBox editBox;

	private RibbonTextBoxElement.TextBoxHostPanel textBoxPanel;

	/// <summary>
	/// Starts empty and is what GetToolTipTextInternal returns.
	/// </summary>
	private string textValue = string.Empty;

	private HorizontalAlignment textAlignment;

	private XView tooltipHost;

	/// <summary>
	/// Stays null until the box first gains focus.
	/// </summary>
	private string savedText;

	private int leftMargin;

	/// <summary>
	/// Starts at -1 and holds logical units, converted whenever the label width is set.
	/// </summary>
	private int fixedWidth = -1;

	private RowPanel imageCell;
}
