/*
 * Implements a ribbon button element that builds its own tree of child elements and rearranges it
 * to suit where the item is hosted: a ribbon group panel, the quick access toolbar, menus, the
 * application menu, a status bar or a combo box list. ApplyStyleRecursive tests the host kinds in
 * a fixed order and runs only the first branch that matches. That branch may rebuild the tree
 * through one of the Setup…Mode methods, each of which starts with ClearLayout, and then assigns
 * styles, heights and icon sizes. Panel hosts go on to ApplySizing, which chooses a large, medium
 * or small presentation. UpdateStyle supplies theme colors and brushes for each style name and
 * state, and lets the ribbon control override text colors through an event. Splitting the caption
 * over two lines is deferred: IsPressedState is set, and the next Layout(Graphics) or Render call
 * clears it and performs the split.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonButton: XRibbonElement, IMnemonicElement, IPopupLocator, ISelectableItem
	{
		/// <summary>
		/// Every layout cell below, except the button, icon and two text elements, is created only
		/// by a Setup…Mode method and stays null until one runs. For this reason ClearLayout uses
		/// null-conditional access, and code that touches _imageCell checks the mode flags first.
		/// </summary>
		private protected RowPanel _imagePanel;
		private protected RowPanel _imageCell;
		private protected RowPanel _textCell;
		private protected RowPanel _descriptionCell;
		private protected ParagraphElement _descriptionElement;
		private protected RowPanel _rightPanel;
		private protected RowPanel _shortcutCell;
		private protected TextElement _shortcutElement;
		private protected RowPanel _arrowCell;
		private protected DockPanel _dockPanel;
		private protected ButtonElement _button;
		private protected IconElementWithStates _iconElement;
		private protected RibbonTextElement _textElement;
		private protected TextElement _text2Element;
		/// <summary>
		/// Backing store for Text. _textElement shows it whole, or only its first line after a
		/// split, and _text2Element holds the rest of the split.
		/// </summary>
		string _text = string.Empty;
		/// <summary>
		/// An explicit shortcut string here takes precedence over _shortcutKey when
		/// UpdateShortcutElement chooses what to display.
		/// </summary>
		string _shortcut = string.Empty;
		/// <summary>
		/// Shared by DescriptionText and the tooltip: both read and write this one field.
		/// </summary>
		string _hotkey = string.Empty;
		/// <summary>
		/// Holds the last description string copied into _descriptionElement, so the paragraph is
		/// rebuilt only when that string changes.
		/// </summary>
		private protected string _lastDescription = string.Empty;
		Keys _shortcutKey = Keys.None;
		RowPanel _tabBorderPanel;
		Element _tabBorderElement;
		TextImageRelation _textImageRelation;
		/// <summary>
		/// Backing store for IsTextOnly. It becomes true only while the two-line large layout is
		/// active in a panel.
		/// </summary>
		bool _wrapText;
		bool _isOwnerDrawn;
		/// <summary>
		/// Set by SetupComboBoxOptionMode and cleared by ClearLayout. It tells ApplyStyleRecursive
		/// the option layout already exists, and it makes RaiseClicked check whether the combo box
		/// is read-only.
		/// </summary>
		bool _isComboBoxOptionMode;
		/// <summary>
		/// Backing store for ISelectableItem.IsSelected. It also makes a MenuItem hosted in a
		/// container list paint with the pressed brush while it is not hot.
		/// </summary>
		bool _clickOnDropDown;
		
		/// <summary>
		/// The element starts suppressed. The compact-menu branch of ApplyStyleRecursive skips its
		/// width reset while IsSuppressed holds.
		/// </summary>
		internal XRibbonButton(IRibbonItem ribbonItem) : base(ribbonItem)
		{
			IsDropDownAllowed = true;
			SetSuppressed(true, false);
		}

		#region Overriden methods

		/// <summary>
		/// Builds the default child set: the button holding the icon, hidden until an image makes
		/// it visible, the primary text and the hidden second text line. SetupDefaultMode restores
		/// the same order. The button comes from the virtual CreateButton, so a subclass can supply
		/// a different button type.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			_button = CreateButton();
			_iconElement = new IconElementWithStates(RibbonItem);
			_iconElement.Visible = false;
			_textElement = new RibbonTextElement(null);
			_text2Element = new TextElement();
			_text2Element.Visible = false;
			_button.Children.Add(_iconElement);
			_button.Children.Add(_textElement);
			_button.Children.Add(_text2Element);
			Children.Add(_button);
		}

		internal override void Dispose()
		{
			base.Dispose();
		}

		public override bool CanBeAddedToQat
		{
			get
			{
				// An item that is already in a combo box list or in the quick access toolbar menu
				// cannot be offered for the quick access toolbar.
				return !IsInTabItems && !IsInQatMenu;
			}
		}

		internal override bool IsContextMenuHost
		{
			get { return true; }
		}

		public override bool SupportsImageProperty()
		{
			return true;
		}

		internal override bool IsPopupOpen()
		{
			return true;
		}

		internal override bool IsMeasureOnly()
		{
			return true;
		}

		/// <summary>
		/// A mnemonic key clicks the inner button and always reports that it was handled.
		/// </summary>
		bool IMnemonicElement.HandleMnemonic()
		{
			_button.PerformClick();
			return true;
		}

		string IPopupLocator.GetCaption()
		{
			return GetDisplayText();
		}

		Point IPopupLocator.GetLocation(Size keyTipSize, Rectangle ribbonRect)
		{
			return ComputeAnchorPoint(keyTipSize, ribbonRect);
		}

		/// <summary>
		/// Clicks the button first. Then, if the parent container's active element is a drop-down
		/// navigator, it selects that container. It returns null, so no popup host is reported.
		/// </summary>
		IPopupContainer IPopupLocator.GetOwnerHost()
		{
			_button.PerformClick();
			ElementContainer container = Parent as ElementContainer;
			if (container != null && container.ActiveElement is RibbonDropDownNavigator)
			{
				((RibbonDropDownNavigator)container.ActiveElement).SelectedElement = container;
			}
			return null;
		}

		/// <summary>
		/// Reads and writes the same field that GetToolTipTextInternal returns, so assigning this
		/// value also changes the tooltip text.
		/// </summary>
		internal string DescriptionText
		{
			get
			{
				return _hotkey;
			}
			set
			{
				_hotkey = value;
			}
		}

		internal override string GetToolTipTextInternal()
		{
			return _hotkey;
		}

		internal override string GetAccessibleTextInternal()
		{
			return Text;
		}

		protected override AccessibleRole AccRole
		{
			get
			{
				// The order of checks matters: an item in a combo box list is a list item even if
				// other host flags are also set. Menu hosts come next, and anything else is a push
				// button.
				if (IsInTabItems) return AccessibleRole.ListItem;
				if (IsInExtraOwner || IsInItemList) return AccessibleRole.MenuItem;
				return AccessibleRole.PushButton;
			}
		}

		protected override string AccName
		{
			get
			{
				string name = Text;
				// Accelerator markers are removed from non-empty text. Empty text falls back to
				// the base name.
				name = name.Length > 0 ? DisplayHelpers.RemoveAccelerators(name) : base.AccName;
				return name;
			}
		}

		protected override AccessibleStates AccState
		{
			get
			{
				AccessibleStates state = base.AccState;
				// The owner is cast to ComboBoxCore only after IsInTabItems passes, because &&
				// short-circuits. The Selected state is added only when the combo element's
				// selected button is this instance.
				if (IsInTabItems && ((ComboBoxCore)RibbonItem.Owner).ComboElement.SelectedButton == this)
				{
					state |= AccessibleStates.Selected;
				}
				return state;
			}
		}

		protected override string AccDefaultAction
		{
			get
			{
				if (IsInTabItems) return "Click";
				if (IsInExtraOwner || IsInItemList) return "Execute";
				return "Press";
			}
		}

		protected override void DoAccDefaultAction()
		{
			// The accessible default action runs only when the item is enabled and either visible
			// or hidden only by a group collapse. It then takes the same path as a click.
			if (IsEnabled)
			{
				if (IsVisible || HiddenByCollapse)
				{
					OnClickInternal();
				}
			}
		}

		#endregion

		#region ISelectableItem Members

		bool ISelectableItem.IsSelected
		{
			get
			{
				return _clickOnDropDown;
			}
			set
			{
				// Assigning the same value does nothing. ItemSelected fires only on a change to
				// true, and every change invalidates the element so the MenuItem brush in
				// UpdateStyle can follow the state.
				if (_clickOnDropDown != value)
				{
					_clickOnDropDown = value;
					if (_clickOnDropDown)
					{
						OnItemSelected();
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// This item never takes keyboard selection or focus through the ISelectableItem interface;
		/// both queries always return false.
		/// </summary>
		bool ISelectableItem.CanSelect
		{
			get { return false; }
		}

		bool ISelectableItem.IsFocusable2
		{
			get { return false; }
		}

		void ISelectableItem.Reset()
		{
		}

		public event EventHandler ItemSelected;

		private void OnItemSelected()
		{
			// Raised only from the IsSelected setter, on a transition to true.
			if (ItemSelected != null)
			{
				ItemSelected(this, EventArgs.Empty);
			}
		}

		#endregion

		#region XRibbonButton specific members

		internal bool IsOwnerDrawn
		{
			get { return _isOwnerDrawn; }
			set { _isOwnerDrawn = value; }
		}

		internal bool HasCustomImage
		{
			// True when the icon element holds something other than its default image. The icon
			// visibility rule and the ApplySizing branches both depend on it.
			get { return !_iconElement.IsDefaultImage; }
		}

		internal ButtonElement Button
		{
			get { return _button; }
		}

		internal RowPanel ImageCell
		{
			get { return _imageCell; }
		}
		
		internal int ButtonPaddingX
		{
			set
			{
				// The value is stored as RepeatDelay on the inner button when it is a
				// RepeatButtonElement2, which is what CreateButton returns by default. A button of
				// any other type ignores it.
				RepeatButtonElement2 cb = _button as RepeatButtonElement2;
				if (cb != null)
				{
					cb.RepeatDelay = value;
				}
			}
		}

		internal int ButtonPaddingY
		{
			set
			{
				// The value is stored as RepeatInterval on the inner button when it is a
				// RepeatButtonElement2. A button of any other type ignores it.
				RepeatButtonElement2 cb = _button as RepeatButtonElement2;
				if (cb != null)
				{
					cb.RepeatInterval = value;
				}
			}
		}
		
		internal string ShortcutText
		{
			get { return _shortcut; }
			set
			{
				// Both shortcut setters refresh the displayed shortcut at once. This has no
				// visible effect until SetupMenuItemMode has created _shortcutElement.
				_shortcut = value;
				UpdateShortcutElement();
			}
		}

		internal Keys ShortcutKeys
		{
			get { return _shortcutKey; }
			set
			{
				_shortcutKey = value;
				UpdateShortcutElement();
			}
		}

		/// <summary>
		/// Gets or sets the text associated with element
		/// </summary>
		internal string Text
		{
			get { return _text; }
			set
			{
				// Only a real change does work. The whole text goes to the primary element and the
				// second line is emptied. RewrapText then asks for a new split if the two-line
				// layout is active, and the element refreshes if it is visible.
				if (_text != value)
				{
					_text = value;
					_textElement.Text = _text;
					_text2Element.Text = string.Empty;
					RewrapText();
					RefreshIfVisible();
				}
			}
		}

		internal override TextImageRelation TextImageRelation
		{
			get
			{
				return _textImageRelation;
			}
			set
			{
				// Only panel-hosted items re-run sizing, because the relation is read only by
				// ApplySizing.
				if (_textImageRelation != value)
				{
					_textImageRelation = value;
					if (IsInPanel)
					{
						TryApplySizing(GroupSizingMode);
						RefreshIfVisible();
					}
				}
			}
		}

		internal override bool IsTextOnly
		{
			get { return _wrapText; }
			set
			{
				// Turning the flag off unwraps the text and restores horizontal orientation.
				// Turning it on takes effect only after initialization and only in a panel;
				// otherwise _wrapText stays false and the getter keeps returning false. When it
				// does take effect, IsPressedState is set so that the next layout or render splits
				// the text.
				if (IsTextOnly != value)
				{
					if (!value)
					{
						UnwrapText();
						_button.Orientation = Orientation.Horizontal;
						_wrapText = false;
					}
					else
					{
						if (!RibbonItem.Initializing && IsInPanel)
						{
							IsPressedState = true;
							_button.Orientation = Orientation.Vertical;
							_wrapText = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// The active element's IsPendingRefresh flag is forced to true only while the hot and
		/// pressed states change, and then its earlier value is put back. For example, a flag that
		/// was false before the call is false again after it.
		/// </summary>
		internal void SetPressedState(bool value)
		{
			bool dirty = false;
			if (ActiveElement != null)
			{
				dirty = ActiveElement.IsPendingRefresh;
				ActiveElement.IsPendingRefresh = true;
			}

			// Passing true only makes the button hot. Passing false clears both pressed and hot.
			// Hot is always changed through SetHotSilently.
			if (value)
			{
				SetHotSilently(_button, true);
			}
			else
			{
				_button.IsPressed = false;
				SetHotSilently(_button, false);
			}

			if (ActiveElement != null)
			{
				ActiveElement.IsPendingRefresh = dirty;// old value
			}
		}

		internal void SetOwnerDrawn(bool value)
		{
			if (IsOwnerDrawn != value)
			{
				IsOwnerDrawn = value;
				Invalidate();
			}
		}

		public void RewrapText()
		{
			// Requests a split at the next Layout(Graphics) or Render, but only while the two-line
			// text-only layout is active.
			if (IsTextOnly) IsPressedState = true;
		}

		public void UnwrapText()
		{
			// If a split is still pending, it is cancelled. Otherwise the whole text is put back
			// into the primary element and the second line is emptied.
			if (IsPressedState)
			{
				IsPressedState = false;
			}
			else
			{
				_textElement.Text = _text;
				_text2Element.Text = string.Empty;
			}
		}
		
		protected virtual ButtonElement CreateButton()
		{
			return new RepeatButtonElement2();
		}
		
		/// <summary>
		/// Copies the hot state to the image cell. The three flags are set only by the Setup…Mode
		/// methods that create _imageCell, so the cell cannot be null here.
		/// </summary>
		protected virtual void ProcessHotChanged()
		{
			if (IsSizeLocked || IsTextWrapped || IsImageHidden)
			{
				_imageCell.IsHot = IsHot;
			}
		}

		internal virtual void OnPressedChanged()
		{
			ProcessPressedChanged();
		}

		protected virtual void ProcessPressedChanged()
		{
			// Copies the pressed state to the image cell, under the same guard as
			// ProcessHotChanged.
			if (IsSizeLocked || IsTextWrapped || IsImageHidden)
			{
				_imageCell.IsPressed = IsPressed;
			}
		}

		private void UpdateIconAreaVisibility()
		{
			// The icon area shows when there is a custom image or the item is in a combo list or
			// item list. An item in an extra owner hides it unless a custom image exists.
			_iconElement.Visible = HasCustomImage || IsInTabItems || IsInItemList;
			if (IsInExtraOwner && !HasCustomImage)
			{
				_iconElement.Visible = false;
			}
		}

		internal override void ResetLayout()
		{
			// Each icon-size method converts a fixed logical size (16, 20 or 32) to device units
			// through the item's DPI support, resizes the icon, and then recomputes icon
			// visibility.
			int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
			_iconElement.UpdateSize(new Size(size, size));
			UpdateIconAreaVisibility();
		}

		internal virtual void ApplyMediumIconSize()
		{
			int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(20);
			_iconElement.UpdateSize(new Size(size, size));
			UpdateIconAreaVisibility();
		}

		internal virtual void ApplyLargeIconSize()
		{
			int size = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
			_iconElement.UpdateSize(new Size(size, size));
			UpdateIconAreaVisibility();
		}

		internal override bool ApplySizing(GroupSizing sizing, XStyleSet styleset)
		{
			// Returns true on every path. largeToCG is taken from the MediumToCG bit of the sizing
			// mode. For LargeImageOnly items it is forced to false, and large support instead
			// requires the icon's normal-state maximum size to reach the ribbon's large image size
			// in both width and height.
			bool largeToCG = (sizing & GroupSizing.MediumToCG) != 0;
			bool nativeSupportsLarge = false;
			if (SupportedSizing == SupportedGroupSizing.LargeImageOnly)
			{
				largeToCG = false;
				Size s = _iconElement.GetMaxSize(IconVisualState.Normal);
				Size sz = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
				nativeSupportsLarge = s.Width >= sz.Width && s.Height >= sz.Height;
			}
			// IsDropTarget marks a tooltip that an earlier pass filled in from Text. Clearing it
			// here lets a branch below refill it, or leave it empty when the text is visible
			// again.
			if (IsDropTarget)
			{
				ToolTip = string.Empty;
				IsDropTarget = false;
			}
			if (!nativeSupportsLarge)
			{
				// When the size check did not already establish large support, the icon is asked
				// whether it has a large normal-state image.
				nativeSupportsLarge = _iconElement.HasLargeImage(IconVisualState.Normal);
			}
			bool nativeSupportsSmall = _iconElement.HasSmallImage(IconVisualState.Normal);

			// Compact-menu layout: a single medium-height horizontal row. Example: if sizing
			// contains SmallToCG, the item has a custom image and SupportedSizing is Auto, the
			// text is hidden and an empty tooltip is filled from Text without accelerators. If any
			// one of the three conditions fails, the text stays visible.
			if (ShowsCompactMenu)
			{
				IsTextOnly = false;
				Height = styleset.contentAreaHeight;
				Button.Style = styleset[XElementStyles.MediumButton];
				Button.Orientation = Orientation.Horizontal;
				if (((sizing & GroupSizing.SmallToCG) == 0)
					|| !HasCustomImage
					|| SupportedSizing != SupportedGroupSizing.Auto)
				{
					_textElement.Style = styleset[XCommonStyles.NormalText];
					_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
					_textElement.Visible = true;
				}
				else
				{
					_textElement.Visible = false;
					if (ToolTip.Length == 0)
					{
						ToolTip = DisplayHelpers.RemoveAccelerators(Text);
						IsDropTarget = true;
					}
				}
				_text2Element.Visible = false;
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAsIs : XCommonStyles.ImageAsIs];
				ApplyMediumIconSize();
			}
			else if (TextImageRelation != TextImageRelation.Overlay && HasCustomImage
				&& (!nativeSupportsSmall || ((sizing & GroupSizing.SmallToCG) == 0) || SupportedSizing != SupportedGroupSizing.Auto))
			{
				IsTextOnly = false;
				SetFlags(Element.ElementFlags.AutoHeight, true, false);
				SetDirty(true, true);
				// ImageBeforeText gives a horizontal small-button style. Every other relation that
				// reaches this branch stacks the parts vertically.
				if (TextImageRelation == TextImageRelation.ImageBeforeText)
				{
					Button.Orientation = Orientation.Horizontal;
					Button.Style = styleset[XElementStyles.SmallButton];
				}
				else
				{
					Button.Orientation = Orientation.Vertical;
					Button.Style = styleset[XElementStyles.VerticalButton];
				}
				_textElement.Style = styleset[XCommonStyles.NormalText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_textElement.Visible = true;
				_text2Element.Visible = false;
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAlpha : XCommonStyles.ImageAlpha];
				if (HasCustomImage || !largeToCG)
				{
					ApplyLargeIconSize();
				}
				else
				{
					ResetLayout();
				}
			}
			else if (nativeSupportsLarge && (!nativeSupportsSmall || !largeToCG))
			{
				// This branch alone turns on the two-line mode. Both text elements use centered
				// style and stay visible for the split at layout time.
				IsTextOnly = true;
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleset.RibbonStyle.ConstSet[StyleConst.LargeItemHeight]);
				//centered text
				Button.Style = styleset[XElementStyles.LargeButton];
				_textElement.Style = styleset[XCommonStyles.CenteredText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_text2Element.Style = styleset[XCommonStyles.CenteredText];
				_text2Element.Height = _text2Element.Style.InflateHeight(styleset.textHeight);
				_textElement.Visible = true;
				_text2Element.Visible = true;
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAsIs : XCommonStyles.ImageAsIs];
				ApplyLargeIconSize();
			}
			else
			{
				IsTextOnly = false;
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styleset.RibbonStyle.ConstSet[StyleConst.SmallItemHeight]);
				Button.Style = styleset[XElementStyles.SmallButton];
				Button.Orientation = Orientation.Horizontal;
				if (((sizing & GroupSizing.SmallToCG) == 0)
					|| !HasCustomImage
					|| SupportedSizing != SupportedGroupSizing.Auto)
				{
					_textElement.Style = styleset[XCommonStyles.NormalText];
					_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
					_textElement.Visible = true;
				}
				else
				{
					_textElement.Visible = false;
					if (ToolTip.Length == 0)
					{
						ToolTip = DisplayHelpers.RemoveAccelerators(Text);
						IsDropTarget = true;
					}
				}
				_text2Element.Visible = false;
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAsIs : XCommonStyles.ImageAsIs];
				ResetLayout();
			}
			// Font customization is raised for each visible text element that has a style: the
			// second line first, then the primary one.
			if (_text2Element.Visible && _text2Element.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _text2Element) { IsHostedInGroup = true });
			}
			if (_textElement.Visible && _textElement.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInGroup = true });
			}
			return true;
		}

		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// ue captures the current enabled, hot and pressed states. Text cases compute a
			// default fore color into it, let handlers of RaiseUpdatingItemStyle change it, and
			// then copy it to the style. The method returns true for each style name it handles
			// and false for any other.
			UpdatingItemStyleEventArgs ue = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem2) { IsEnabled = IsEnabled, IsHot = IsHot, IsPressed = IsPressed };
			RibbonThemeStyle theme = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet c = theme.ColorSet;

			switch (ds.Name)
			{
				//Common
				case "TabBorder":
					if (IsHot) ds.BackBrushProvider = c.GetBrushProvider(StyleColor.TabCaptionHotBorder);
					return true;

				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					// Group state takes precedence over placement below the quick access toolbar,
					// and the plain text color is the fallback.
					if (IsInGroupState)
					{
						ds.ForeColor = c[StyleColor.DropDownText];
					}
					else if (IsBelowRibbonQat)
					{
						ds.ForeColor = c[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = c[StyleColor.Text];
					}
					return true;

				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsInContainerList)
					{
						ds.ForeColor = c[StyleColor.AppMenuItemText];
					}
					else
					{
						ds.ForeColor = c[StyleColor.DropDownText];
					}
					return true;

				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = c[StyleColor.MenuBoldText];
					return true;

				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if (IsBelowRibbonQat)
					{
						ds.ForeColor = c[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = c[StyleColor.ToolBarText];
					}
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsInGroupState)
					{
						ds.ForeColor = c[StyleColor.DropDownText];
					}
					else if (IsBelowRibbonQat)
					{
						ds.ForeColor = c[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = c[StyleColor.FormItemText];
					}
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = c[StyleColor.StatusBarText];
					return true;

				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
				case "MediumButton":
					// Below the quick access toolbar, and outside group state, form brushes are
					// used. Pressed beats hot, and when neither applies the back brush is left as
					// it is.
					if (IsBelowRibbonQat && !IsInGroupState)
					{
						if (IsPressed)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(IsDesignerEnabled ? StyleBrush.FormHotCheckBox : StyleBrush.FormHot);
						}
					}
					else
					{
						if (IsPressed)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
					}
					return true;

				case "ToolBarButton":
					if (IsPressed)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
					}
					return true;

				case "BottomButton":
					// The border is always one logical pixel, converted to device units. Its color
					// follows pressed, then hot, then enabled or disabled.
					ds.Border = (Thickness)((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
					if (IsPressed)
					{
						ds.BorderBrush = c.GetBrush(StyleColor.ButtonBoxPressedBorder);
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Pressed);
					}
					else if (IsHot)
					{
						ds.BorderBrush = c.GetBrush(StyleColor.ButtonBoxHotBorder);
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					else
					{
						ds.BorderBrush = c.GetBrush(IsEnabled ? StyleColor.ButtonBoxBorder : StyleColor.ButtonBoxBorderDisabled);
					}
					return true;

				case "ComboItem":
					// A one-pixel right border is added when the combo drop-down forces scroll
					// bars.
					if (((RibbonComboBoxItem)RibbonItem.Owner.ThisElement).DropDownPane.ScrollBar.ForceScrollBars)
					{
						ds.Border = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(0, 0, 1, 0);
					}
					if (IsHot)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
					}
					return true;

				case "ListItemButton":
					// Only an element flagged Isolated receives pressed or hot brushes.
					if (GetFlags(Element.ElementFlags.Isolated))
					{
						if (IsPressed)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
						}
					}
					return true;

				case "MenuItem":
					// Hot wins. Otherwise a selected item (_clickOnDropDown) in a container list
					// keeps the app menu pressed brush.
					if (IsHot)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(IsInContainerList ? StyleBrush.AppMenuHotItem : StyleBrush.MenuHotItem);
					}
					else if (_clickOnDropDown && IsInContainerList)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
					}
					return true;

				case "StatusButton":
					if (IsPressed)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
					}
					return true;

				case "BoldText":
					if (!IsEnabled)
					{
						ue.ForeColor = c[StyleColor.DropDownDisabledText];
					}
					else if (IsHot)
					{
						ue.ForeColor = c[StyleColor.DropDownHotText];
					}
					else
					{
						ue.ForeColor = c[StyleColor.MenuBoldText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;

				case "LabelText":
				case "DescriptionElement":
				case "ComboItemText":
				case "MenuText":
					// Container-list text ignores hot state. Other hosts use drop-down colors for
					// disabled, then hot, then normal.
					if (IsInContainerList)
					{
						if (!IsEnabled)
						{
							ue.ForeColor = c[StyleColor.AppMenuItemDisabledText];
						}
						else
						{
							ue.ForeColor = c[StyleColor.AppMenuItemText];
						}
					}
					else
					{
						if (!IsEnabled)
						{
							ue.ForeColor = c[StyleColor.DropDownDisabledText];
						}
						else if (IsHot)
						{
							ue.ForeColor = c[StyleColor.DropDownHotText];
						}
						else
						{
							ue.ForeColor = c[StyleColor.DropDownText];
						}
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;

				case "CenteredText":
				case "NormalText":
					if (!IsEnabled)
					{
						ue.ForeColor = c[StyleColor.DisabledText];
					}
					else if (IsPressed)
					{
						ue.ForeColor = c[StyleColor.PressedText];
					}
					else if (IsHot)
					{
						ue.ForeColor = c[StyleColor.HotText];
					}
					else
					{
						ue.ForeColor = c[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;

				case "ConfigText":
					// Below the quick access toolbar only enabled or disabled matters. Otherwise
					// disabled, pressed and hot are checked in that order.
					if (IsBelowRibbonQat)
					{
						ue.ForeColor = c[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
					}
					else if (!IsEnabled)
					{
						ue.ForeColor = c[StyleColor.ToolBarDisabledText];
					}
					else if (IsPressed)
					{
						ue.ForeColor = c[StyleColor.ToolBarPressedText];
					}
					else if (IsHot)
					{
						ue.ForeColor = c[StyleColor.ToolBarHotText];
					}
					else
					{
						ue.ForeColor = c[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;

				case "QatText":
					if (IsInGroupState)
					{
						if (!IsEnabled)
						{
							ue.ForeColor = c[StyleColor.DropDownDisabledText];
						}
						else if (IsPressed)
						{
							ue.ForeColor = c[StyleColor.PressedText];
						}
						else if (IsHot)
						{
							ue.ForeColor = c[StyleColor.HotText];
						}
						else
						{
							ue.ForeColor = c[StyleColor.DropDownText];
						}
					}
					else if (IsBelowRibbonQat)
					{
						if (IsEnabled)
						{
							ue.ForeColor = c[StyleColor.FormActiveTitleText];
						}
						else
						{
							ue.ForeColor = c[StyleColor.FormDisabledGlyph];
						}
					}
					else
					{
						if (!IsEnabled)
						{
							ue.ForeColor = c[StyleColor.FormItemDisabledText];
						}
						else if (IsPressed)
						{
							ue.ForeColor = c[StyleColor.PressedText];
						}
						else if (IsHot)
						{
							ue.ForeColor = c[StyleColor.HotText];
						}
						else
						{
							ue.ForeColor = c[StyleColor.FormItemText];
						}
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;

				case "OuterText":
				case "OuterTextWithHotKey":
					if (!IsEnabled)
					{
						ue.ForeColor = c[StyleColor.StatusBarDisabledText];
					}
					else if (IsPressed)
					{
						ue.ForeColor = c[StyleColor.StatusBarPressedText];
					}
					else if (IsHot)
					{
						ue.ForeColor = c[StyleColor.StatusBarHotText];
					}
					else
					{
						ue.ForeColor = c[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ue);
					ds.ForeColor = ue.ForeColor;
					return true;
			}
			return false;
		}

		internal virtual void UpdateImages(RibbonThemeStyle style, StyleImagePalette paletteType = StyleImagePalette.RibbonItem)
		{
			// Quick access toolbar icons always render monochrome. Elsewhere the tint is first
			// reset to transparent, and the theme's recolor for the palette is applied only if its
			// alpha is non-zero, so a fully transparent recolor leaves the icon untinted.
			if (IsHostedInQAT)
			{
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.Always;
			}
			else
			{
				Color col = Color.Transparent;
				_iconElement.Style.ForeColor = col;
				if (style != null)
				{
					col = style.GetImageRecolor(paletteType);
				}
				if (col.A != 0)
				{
					_iconElement.Style.ForeColor = col;
				}
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.Auto;
			}

			// A missing icon set leaves the current images in place. Image scaling then follows
			// whether hit testing is enabled.
			IconSet iconSet = GetIconSet();
			if (iconSet != null)
			{
				_iconElement.SetIconSet(IconVisualState.Normal, iconSet);
				UpdateIconAreaVisibility();
			}
			_iconElement.AllowImageScaling = IsHitTestEnabled;
		}

		internal override void ApplyStyleRecursive(XStyleSet styleset)
		{
			RibbonThemeStyle c = styleset.RibbonStyle;
			Style = styleset[XCommonStyles.SpreadContents];

			AutoWidth = true;

			// Only the first matching host branch below runs. In compact-menu mode a suppressed
			// item keeps its width; any other item gets width 0.
			if (ShowsCompactMenu && !IsSuppressed)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				Width = 0;
			}
			else if (IsInStatusBar)
			{
				// IsImageHidden is set only by SetupMenuItemMode, so the menu-item layout is built
				// here only when it does not already exist.
				if (!IsImageHidden)
				{
					SetupMenuItemMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				Button.Style = styleset[XMenuStyles.MenuItem];
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				_rightPanel.Style = styleset[XCommonStyles.SpreadContents];
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.MoreMenuItemHeight]);
				// The menu item height is increased by the vertical padding and margins of the
				// style assigned above.
				Height = Height + (int)(Style.Padding.Height + Style.Margins.Height);
				_imageCell.Style = styleset[XMenuStyles.MenuImageCell];
				int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
				_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				ResetLayout();
				_textCell.Style = styleset[XMenuStyles.MenuLabelCell];
				_textElement.Style = styleset[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInGroup = true });
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_shortcutCell.Style = styleset[XMenuStyles.MenuShortcutCell];
				_shortcutElement.Style = styleset[XMenuStyles.MenuText];
				_shortcutElement.Height = _shortcutElement.Style.InflateHeight(styleset.textHeight);
				_arrowCell.Style = styleset[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = _arrowCell.Style.Inflate(c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
			}
			else if (IsInPanel)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				// Panel items get their presentation from ApplySizing, with the second text line
				// styled in advance for the large layout.
				UpdateImages(c, StyleImagePalette.RibbonItem);
				_text2Element.Style = styleset[XCommonStyles.CenteredText];
				_text2Element.Height = _text2Element.Style.InflateHeight(styleset.textHeight);
				ApplySizing(GroupSizingMode, styleset);
			}
			else if (IsInMenuOwner)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				UpdateImages(c, StyleImagePalette.FormItem);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.QatItemHeight]);
				// The inline layout uses toolbar and config styles; otherwise quick access toolbar
				// styles are used. Both raise font customization as a toolbar-hosted item.
				if (ShowsInlineLayout)
				{
					Button.Style = styleset[XElementStyles.ToolBarButton];
					_textElement.Style = styleset[XCommonStyles.ConfigText];
					_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedConfigGlyph : XCommonStyles.ConfigGlyph];
				}
				else
				{
					Button.Style = styleset[XElementStyles.SmallButton];
					_textElement.Style = styleset[XQatStyles.QatText];
					_iconElement.Style = styleset[IsBorderDrawn ? XQatStyles.BorderedQatGlyph : XQatStyles.QatGlyph];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				ResetLayout();
			}
			else if (IsInDropDownOwner && !IsInPanelWrapper && ShowsCompactMenu)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				UpdateImages(c, StyleImagePalette.RibbonItem);
				_textElement.Style = styleset[XCommonStyles.NormalText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
				Button.Style = styleset[XElementStyles.MediumButton];
				Height = ShowsCompactMenu ? styleset.contentAreaHeight : ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.MediumItemHeight]);
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAsIs : XCommonStyles.ImageAsIs];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				ApplyMediumIconSize();
			}
			else if (IsInDropDownOwner)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				// Inside a panel wrapper the item gets form-item images and toolbar styling;
				// otherwise it gets ribbon images and a small button.
				if (IsInPanelWrapper)
				{
					UpdateImages(c, StyleImagePalette.FormItem);
					_textElement.Style = styleset[XCommonStyles.ConfigText];
					Button.Style = styleset[XElementStyles.ToolBarButton];
				}
				else
				{
					UpdateImages(c, StyleImagePalette.RibbonItem);
					_textElement.Style = styleset[XCommonStyles.NormalText];
					Button.Style = styleset[XElementStyles.SmallButton];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInToolBar = true });
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.SmallItemHeight]);
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedImageAsIs : XCommonStyles.ImageAsIs];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				ResetLayout();
			}
			else if (IsInItemList)
			{
				// The app-menu layout is built once. IsSizeLocked marks it as already built.
				if (!IsSizeLocked)
				{
					SetupAppMenuItemMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				_iconElement.SetFlags(Element.ElementFlags.AutoWidth, true, false);
				_iconElement.SetFlags(Element.ElementFlags.AutoHeight, true, false);
				Button.Style = styleset[XMenuStyles.MenuItem];
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				_imageCell.Style = styleset[XMenuStyles.MenuImageCell];
				int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
				_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(imagesPixel, imagesPixel);
				_textCell.Style = styleset[XMenuStyles.MenuLabelCell];
				_textElement.Style = styleset[XMenuStyles.LabelText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_arrowCell.Style = styleset[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = _arrowCell.Style.Inflate(c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
				// When the theme draws a backstage element border, the tab border strip takes the
				// theme's tab line width and the icon's height. Otherwise the strip is hidden.
				if (c.FlagSet[StyleFlag.BackstageElementBorder])
				{
					_tabBorderPanel.Style = styleset[XBackStageViewStyles.TabBorderPanel];
					_tabBorderElement.Style = styleset[XBackStageViewStyles.TabBorder];
					_tabBorderElement.Width = c.ConstSet[StyleConst.TabLineHeight];
					_tabBorderElement.Height = _iconElement.Size.Height;
				}
				else
				{
					_tabBorderPanel.Visible = false;
				}
			}
			else if (IsInContainerList)
			{
				if (!IsSizeLocked)
				{
					SetupAppMenuItemMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				_iconElement.SetFlags(Element.ElementFlags.AutoWidth, true, false);
				_iconElement.SetFlags(Element.ElementFlags.AutoHeight, true, false);
				Button.Style = styleset[XMenuStyles.MenuItem];
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				_imageCell.Style = styleset[XMenuStyles.MenuImageCell];
				int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
				_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(imagesPixel, imagesPixel);
				_textCell.Style = styleset[XMenuStyles.MenuLabelCell];
				_textElement.Style = styleset[XMenuStyles.LabelText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_arrowCell.Style = styleset[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = _arrowCell.Style.Inflate(c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
				if (c.FlagSet[StyleFlag.BackstageElementBorder])
				{
					_tabBorderPanel.Style = styleset[XBackStageViewStyles.TabBorderPanel];
					_tabBorderElement.Style = styleset[XBackStageViewStyles.TabBorder];
					_tabBorderElement.Width = c.ConstSet[StyleConst.TabLineHeight];
					_tabBorderElement.Height = _iconElement.Size.Height;
				}
				else
				{
					_tabBorderPanel.Visible = false;
				}
				ApplyLargeIconSize();
			}
			else if (IsLargeInDropDown)
			{
				// The sub-menu layout is built once. IsTextWrapped marks it as already built.
				if (!IsTextWrapped)
				{
					SetupAppSubMenuItemMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				_iconElement.SetFlags(Element.ElementFlags.AutoWidth, true, false);
				_iconElement.SetFlags(Element.ElementFlags.AutoHeight, true, false);
				// The description comes from IsFocusable2, and the paragraph is rebuilt only when
				// that value differs from the cached one.
				if (this.IsFocusable2 != _lastDescription)
				{
					_descriptionElement.Children.Clear();
					_descriptionElement.AddText(this.IsFocusable2);
					_lastDescription = this.IsFocusable2;
				}
				// Without a description the title fills the whole item. With one, the title docks
				// on top and the description cell fills the rest.
				_dockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.IsFocusable2) ? DockStyle.Fill : DockStyle.Top);
				Button.Style = styleset[XMenuStyles.MenuItem];
				RibbonMenuItem group = RibbonItem.Owner as RibbonMenuItem;
				// The owner's large-item drop-down width is compared with 100 logical units. Below
				// that, the button keeps its own width; otherwise a button inside a ColumnPanel is
				// stretched to the parent's width.
				bool isHalfItem = group != null && group.LargeItemDropDownWidth < ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(100);
				if (Parent is ColumnPanel && !isHalfItem)
				{
					Button.Width = Parent.Width;
				}
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				_imagePanel.Style = styleset[XMenuStyles.LargeImagePanel];
				_imageCell.Style = styleset[XMenuStyles.MenuImageCell];
				int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(32);
				_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.LargeMenuGlyph : XMenuStyles.LargeMenuImage];
				_iconElement.Size = _iconElement.Style.Inflate(imagesPixel, imagesPixel);
				_textCell.Style = styleset[XMenuStyles.LargeLabelCell];
				_textElement.Style = styleset[XMenuStyles.BoldText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.menuBoldHeight);
				_descriptionCell.Style = styleset[XMenuStyles.DescriptionCell];
				_descriptionElement.Style = styleset[XMenuStyles.DescriptionElement];
				_arrowCell.Style = styleset[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = _arrowCell.Style.Inflate(c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
				ApplyLargeIconSize();
			}
			else if (IsInExtraOwner)
			{
				if (!IsImageHidden)
				{
					SetupMenuItemMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				Button.Style = styleset[XMenuStyles.MenuItem];
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				_rightPanel.Style = styleset[XCommonStyles.SpreadContents];
				_imageCell.Style = styleset[XMenuStyles.MenuImageCell];
				int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
				_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				ResetLayout();
				_textCell.Style = styleset[XMenuStyles.MenuLabelCell];
				_textElement.Style = styleset[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInMenu = true });
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_shortcutCell.Style = styleset[XMenuStyles.MenuShortcutCell];
				_shortcutElement.Style = styleset[XMenuStyles.MenuText];
				_shortcutElement.Height = _shortcutElement.Style.InflateHeight(styleset.textHeight);
				_arrowCell.Style = styleset[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = _arrowCell.Style.Inflate(c.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
			}
			else if (IsHostedInQAT)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				UpdateImages(c, StyleImagePalette.FormItem);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.QatItemHeight]);
				Button.Style = styleset[XElementStyles.SmallButton];
				ResetLayout();
				if (HasCustomImage)
				{
					_textElement.Visible = false;
					_iconElement.Style = styleset[IsBorderDrawn ? XQatStyles.BorderedQatGlyph : XQatStyles.QatGlyph];
				}
				else
				{
					_textElement.Style = styleset[XQatStyles.QatText];
					_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
					_textElement.Visible = true;
				}
				// The tooltip is refilled from Text whenever it was generated earlier or is empty,
				// so a generated tooltip follows later text changes, while a tooltip set by user
				// code is kept.
				if (IsDropTarget || ToolTip.Length == 0)
				{
					ToolTip = DisplayHelpers.RemoveAccelerators(Text);
					IsDropTarget = true;
				}
			}
			else if (IsFirstInStatusBar)
			{
				if (!IsLabelHidden)
				{
					SetupStatusBarItemMode();
				}
				UpdateImages(c, StyleImagePalette.StatusBar);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.StatusBarHeight]);
				Button.Style = styleset[XStatusBarStyles.StatusButton];
				_iconElement.Style = styleset[IsBorderDrawn ? XCommonStyles.BorderedStatusGlyph : XCommonStyles.StatusGlyph];
				_textCell.Style = styleset[XCommonStyles.SpreadContents];
				StatusBarControl ctl = RibbonItem.RibbonControl as StatusBarControl;
				// The hot-key text style is used only when the owning control is a status bar that
				// is currently showing key tips.
				if (ctl != null && ctl.KeyTipsVisible)
				{
					_textElement.Style = styleset[XCommonStyles.OuterTextWithHotKey];
				}
				else
				{
					_textElement.Style = styleset[XCommonStyles.OuterText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement));
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				ResetLayout();
			}
			else if (IsInTabItems)
			{
				// The option layout is built once. The image cell appears only when the combo box
				// has a flagged item.
				if (!_isComboBoxOptionMode)
				{
					SetupComboBoxOptionMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				_textElement.Style = styleset[XDropDownStyles.ComboItemText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem2, _textElement) { IsHostedInComboBox = true });
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				Button.Style = styleset[XDropDownStyles.ComboItem];
				_dockPanel.Style = styleset[XCommonStyles.SpreadContents];
				if (!((RibbonComboBoxItem)RibbonItem.Owner.ThisElement).HasFlaggedItem)
				{
					_textCell.Style = styleset[XDropDownStyles.ComboLabelCell];
					_imageCell.Visible = false;
				}
				else
				{
					_textCell.Style = styleset[XDropDownStyles.ComboLabel2Cell];
					_imageCell.Style = styleset[XDropDownStyles.OptionalImageCell];
					int imagesPixel = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(16);
					_imageCell.Size = _imageCell.Style.Inflate(imagesPixel, imagesPixel);
					_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
					_imageCell.Visible = true;
					ResetLayout();
				}
			}
			else if (IsInExtraItems)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(c.ConstSet[StyleConst.SmallItemHeight]);
				Button.Style = styleset[XAppMenuStyles.BottomButton];
				_textElement.Style = styleset[XMenuStyles.LabelText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				ResetLayout();
			}
			else if (IsInGroupOwner)
			{
				if (IsImageHidden)
				{
					SetupDefaultMode();
				}
				UpdateImages(c, StyleImagePalette.DropDown);
				Button.Style = styleset[XAppMenuStyles.ListItemButton];
				_iconElement.Style = styleset[IsBorderDrawn ? XMenuStyles.MenuGlyph : XMenuStyles.MenuImage];
				ResetLayout();
				_textElement.Style = styleset[XMenuStyles.LabelText];
				_textElement.Height = _textElement.Style.InflateHeight(styleset.textHeight);
			}
		}

		public override void Layout()
		{
			// In owner-drawn mode a temporary Graphics is created, and the ButtonControl measures
			// the item starting from the current size. Height and width are assigned only if the
			// measurement changed them.
			if (IsOwnerDrawn)
			{
				using (Graphics gr = HostControl.CreateGraphics())
				{
					Size s = Size;
					ButtonControl rc = RibbonItem as ButtonControl;
					MeasureItemEventArgs me = new MeasureItemEventArgs(gr, rc, s.Height, s.Width);
					rc.OnMeasureItem(me);

					if (s.Height != me.ItemHeight)
					{
						Height = me.ItemHeight;
					}
					if (s.Width != me.ItemWidth)
					{
						Width = me.ItemWidth;
					}
				}
			}
			else
			{
				base.Layout();
			}
		}

		public override void Layout(Graphics g)
		{
			// A pending split is consumed before any measuring, so layout sees the final two
			// lines.
			if (IsPressedState)
			{
				IsPressedState = false;
				DisplayHelpers.SplitTextElements(g, _text, _textElement, _text2Element);
			}
			if (IsOwnerDrawn)
			{
				Size s = Size;
				ButtonControl rc = RibbonItem as ButtonControl;
				MeasureItemEventArgs me = new MeasureItemEventArgs(g, rc, s.Height, s.Width);
				rc.OnMeasureItem(me);

				if (s.Height != me.ItemHeight)
				{
					Height = me.ItemHeight;
				}
				if (s.Width != me.ItemWidth)
				{
					Width = me.ItemWidth;
				}
			}

			if (!IsTextWrapped)
			{
				base.Layout(g);
			}
			else
			{
				// In the text-wrapped layout the description width is remembered. If base layout
				// changed a width that was non-zero before, the paragraph is marked dirty so it
				// can reflow.
				int width = _descriptionElement.Width;
				base.Layout(g);
				if (width != 0 && width != _descriptionElement.Width)
				{
					_descriptionElement.SetDirty();
				}
			}
		}

		public override void Render(Graphics g, Rectangle r)
		{
			// Owner drawing maps hot to HotLight and pressed to Selected, and hands over the
			// primary text element's font and fore color.
			if (IsOwnerDrawn)
			{
				ButtonControl ctl = RibbonItem as ButtonControl;
				DrawItemState drawState = DrawItemState.None;
				if (IsHot) drawState |= DrawItemState.HotLight;
				if (IsPressed) drawState |= DrawItemState.Selected;
				Font font = Element.GetFont(_textElement);
				Color color = Element.GetForeColor(_textElement, false);
				DrawItemEventArgs de = new DrawItemEventArgs(g, r, font, color, ctl, drawState);
				ctl.OnDrawItem(de);
			}
			else
			{
				// A split still pending here, because no graphics-based layout ran first, is
				// consumed before drawing.
				if (IsPressedState)
				{
					IsPressedState = false;
					DisplayHelpers.SplitTextElements(g, _text, _textElement, _text2Element);
				}
				base.Render(g, r);
			}
		}

		public override Rectangle GetTextRect(XView xView)
		{
			// A hidden text element gives an empty rectangle.
			if (!_textElement.Visible)
			{
				return Rectangle.Empty;
			}
			return xView.GetBounds(_textElement);
		}
		#endregion

		#region button click
		internal override void OnClickInternal()
		{
			// The Clicked event is raised first, then the click is forwarded to the owning
			// ButtonControl.
			RaiseClicked();
			PerformClickAction();
		}

		internal override void RaiseClicked()
		{
			// Clicks are not raised for a combo option while its combo box is read-only; all other
			// items raise them normally.
			if (!_isComboBoxOptionMode || !((ComboBoxCore)RibbonItem.Owner).ReadOnly)
			{
				base.RaiseClicked();
			}
		}
		
		internal override void OnLayoutReset()
		{
			base.OnLayoutReset();
			PerformDoubleClickAction();
		}
		#endregion



		#region Mouse events
		public override void OnGotFocus(EventArgs e)
		{
			// Items hosted in a group owner only raise the got-focus notification and skip the
			// base focus handling.
			if (!IsInGroupOwner)
			{
				base.OnGotFocus(e);
			}
			else
			{
				RaiseGotFocus(e);
			}
		}
		#endregion

		#region Paint
		internal override void UpdateHotState()
		{
			// The image cell is updated before the base hot-state handling runs.
			ProcessHotChanged();
			base.UpdateHotState();
		}
		#endregion

		#region Content management and accessiblity

		internal override Image GetImage2()
		{
			return _iconElement.CreateImage();
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string UiaName
		{
			get
			{
				if (string.IsNullOrEmpty(Text))
				{
					return base.UiaName;
				}
				// Only leading '&' characters are removed, so "&Save" becomes "Save" while "Save
				// &As" stays as it is. AccName, by contrast, removes accelerators anywhere in the
				// text.
				return Text.TrimStart('&');
			}
		}

		/// <summary>
		/// Empties the button and every panel but keeps the icon and text element objects, so each
		/// Setup…Mode method can add them to freshly created panels. All mode flags are reset here,
		/// so afterwards none of the layouts counts as built.
		/// </summary>
		private void ClearLayout()
		{
			_button.Children.Clear();
			_tabBorderPanel?.Children.Clear();
			_dockPanel?.Children.Clear();
			_descriptionCell?.Children.Clear();
			_imageCell?.Children.Clear();
			_textCell?.Children.Clear();
			_shortcutCell?.Children.Clear();
			_rightPanel?.Children.Clear();
			IsLabelHidden = false;
			IsSizeLocked = false;
			IsTextWrapped = false;
			_isComboBoxOptionMode = false;
			IsImageHidden = false;
		}

		protected void SetupDefaultMode()
		{
			ClearLayout();
			_button.Children.Add(_iconElement);
			_button.Children.Add(_textElement);
			_button.Children.Add(_text2Element);
		}

		/// <summary>
		/// IsLabelHidden marks this layout as built for the first-in-status-bar branch.
		/// </summary>
		protected void SetupStatusBarItemMode()
		{
			ClearLayout();
			_textCell = new RowPanel();
			_button.Children.Add(_iconElement);
			_button.Children.Add(_textCell);
			_textCell.Children.Add(_textElement);
			IsLabelHidden = true;
		}

		/// <summary>
		/// The tab border strip and image dock left, the arrow docks right and the text fills what
		/// remains. The image cell takes the current pressed state, so the ProcessPressedChanged
		/// mirroring starts in sync.
		/// </summary>
		protected void SetupAppMenuItemMode()
		{
			ClearLayout();
			_dockPanel = new DockPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_arrowCell = new RowPanel();
			_tabBorderElement = new Element();
			_tabBorderPanel = new RowPanel();
			_tabBorderPanel.Children.Add(_tabBorderElement);
			Button.Children.Add(_dockPanel);
			_dockPanel.AddChild(_tabBorderPanel, DockStyle.Left);
			_dockPanel.AddChild(_imageCell, DockStyle.Left);
			_dockPanel.AddChild(_arrowCell, DockStyle.Right);
			_dockPanel.AddChild(_textCell, DockStyle.Fill);
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			IsSizeLocked = true;
			_imageCell.IsPressed = IsPressed;
			_iconElement.Visible = true;
		}

		/// <summary>
		/// Image on the left, arrow on the right, title on top and description filling the rest.
		/// IsTextWrapped enables the description reflow check in Layout(Graphics).
		/// </summary>
		protected void SetupAppSubMenuItemMode()
		{
			ClearLayout();
			_dockPanel = new DockPanel();
			_imagePanel = new RowPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_descriptionCell = new RowPanel();
			_descriptionElement = new ParagraphElement();
			_arrowCell = new RowPanel();
			Button.Children.Add(_dockPanel);
			_dockPanel.AddChild(_imagePanel, DockStyle.Left);
			_dockPanel.AddChild(_arrowCell, DockStyle.Right);
			_dockPanel.AddChild(_textCell, DockStyle.Top);
			_dockPanel.AddChild(_descriptionCell, DockStyle.Fill);
			_imagePanel.Children.Add(_imageCell);
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_descriptionCell.Children.Add(_descriptionElement);
			IsTextWrapped = true;
			_imageCell.IsPressed = IsPressed;
			_iconElement.Visible = true;
		}

		/// <summary>
		/// Image cell on the left and text filling the rest. Whether the image cell is visible is
		/// decided later, in ApplyStyleRecursive.
		/// </summary>
		protected void SetupComboBoxOptionMode()
		{
			ClearLayout();
			_dockPanel = new DockPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			Button.Children.Add(_dockPanel);
			_dockPanel.AddChild(_imageCell, DockStyle.Left);
			_dockPanel.AddChild(_textCell, DockStyle.Fill);
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_iconElement.Visible = true;
			_isComboBoxOptionMode = true;
		}

		/// <summary>
		/// The right panel holds the shortcut and arrow cells. The shortcut element is new here, so
		/// UpdateShortcutElement runs last to fill it from the stored shortcut values.
		/// </summary>
		protected void SetupMenuItemMode()
		{
			ClearLayout();
			_dockPanel = new DockPanel();
			_rightPanel = new RowPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_shortcutCell = new RowPanel();
			_shortcutElement = new TextElement();
			_arrowCell = new RowPanel();
			Button.Children.Add(_dockPanel);
			_dockPanel.AddChild(_imageCell, DockStyle.Left);
			_dockPanel.AddChild(_rightPanel, DockStyle.Right);
			_dockPanel.AddChild(_textCell, DockStyle.Fill);
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_rightPanel.Children.Add(_shortcutCell);
			_rightPanel.Children.Add(_arrowCell);
			_shortcutCell.Children.Add(_shortcutElement);
			IsImageHidden = true;
			_imageCell.IsPressed = IsPressed;
			_iconElement.Visible = true;
			UpdateShortcutElement();
		}
		#endregion


		#region Shortcut/Mnemonic

		void UpdateShortcutElement()
		{
			// Nothing happens until the menu-item layout exists. Example: with an empty shortcut
			// string and Ctrl+S as keys, the key combination is converted to display text. With
			// neither set, the element is emptied.
			if (_shortcutElement != null)
			{
				if (_shortcut.Length > 0)
					_shortcutElement.Text = _shortcut;
				else if (_shortcutKey != Keys.None)
					_shortcutElement.Text = DisplayHelpers.KeysToString(_shortcutKey);
				else
					_shortcutElement.Text = string.Empty;
			}
		}

		#endregion



		internal virtual void PerformClickAction()
		{
			ButtonControl client = RibbonItem as ButtonControl;
			if (client != null)
			{
				// In a group owner whose client is not selectable in list items, the click goes to
				// the parent instead of the client.
				if (IsInGroupOwner && !client.SelectableInListItem)
				{
					Parent.OnClick(EventArgs.Empty);
					return;
				}

				RibbonDropDownForm form = ActiveElement;
				// The client is clicked directly when there is no active drop-down form or the
				// item is not selectable in lists. Otherwise the form's KeepAlive flag is held
				// true only for the duration of the client click.
				if (form == null || !client.SelectableInListItem)
				{
					client.PerformClick();
				}
				else
				{
					form.KeepAlive = true;
					client.PerformClick();
					form.KeepAlive = false;
				}
			}
		}

		internal virtual void PerformDoubleClickAction()
		{
			ButtonControl client = RibbonItem as ButtonControl;
			if (client != null)
			{
				// Mirrors PerformClickAction: a non-selectable item in a group owner forwards the
				// double-click to its parent, and any other item double-clicks its ButtonControl
				// client.
				if (IsInGroupOwner && !client.SelectableInListItem)
				{
					Parent.OnDoubleClick(EventArgs.Empty);
					return;
				}
				client.PerformDoubleClick();
			}
		}
	}
}
