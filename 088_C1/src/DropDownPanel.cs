/*
 * Shows a ribbon drop-down's items as a vertical, scrollable popup, sizes and places it on screen,
 * and lets the keyboard move a highlight through its items. NotifyOpened collects the visible,
 * enabled items into NavigableElements and subscribes to their hot-state events, and NotifyHidden
 * undoes both, so the two must stay paired. Arrow, Home and End keys move the highlight through
 * the ActiveElement setter. Mouse hover reaches the same field through OnElementHotStateChanged.
 * IsSuspended is raised while the setter changes hot states so that handler ignores the changes it
 * causes.
 */
using System;
using System.Collections.Generic;
using C1.Framework;
using C1.Win.Ribbon;

using Keys = System.Windows.Forms.Keys;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;

using Rectangle = System.Drawing.Rectangle;
using System.Drawing;
using System.Windows.Forms;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment; // the drop-downs' Alignment type

internal class DropDownPanel : RibbonDropDownForm
{
	/// <summary>
	/// The owner's drop-down pane cast to StackDropDownPane. It is null for any other pane type,
	/// and nearly every member below dereferences it.
	/// </summary>
	protected StackDropDownPane Layout;

	/// <summary>
	/// The highlighted item, or null. The setter, ClearActiveElement and OnElementHotStateChanged
	/// all write it.
	/// </summary>
	private XRibbonElement activeElement;

    /// <summary>
    /// Visible, enabled items in display order, with toggle buttons inside collapsible groups
    /// flattened in place. It is rebuilt on each open and emptied on hide.
    /// </summary>
    internal List<XRibbonElement> NavigableElements = new List<XRibbonElement>();

	public DropDownPanel(XRibbonDropDownBase item) : base(item)
	{
		this.Layout = (object)item.DropDownPane as StackDropDownPane;
		this.CanActivate = true;
		this.ReturnFocus = true;
		this.IsEnterBlocked = true;
		this.IsEscapeBlocked = true;
		this.HasBorder = true;
	}

    internal XRibbonElement ActiveElement
	{
		get => this.activeElement;
        set
		{
			// Setting the current value again does nothing, so the hot state and scroll position
			// are not reapplied. ForceActiveElement exists to get around this.
			if ((object)value != (object)this.activeElement)
			{
				this.ClearActiveElement();
				this.activeElement = value;
				if (this.activeElement != null)
				{
                    // Keeps OnElementHotStateChanged from reacting to the hot-state changes made
                    // below, which would otherwise clear or replace the field during this update.
                    this.IsSuspended = true;
					if ((object)this.activeElement is XRibbonButton)
					{
						XRibbonElement.SetHotSilently(((XRibbonButton)(object)this.activeElement).Button, true);
					}
					else if((object)this.activeElement is XRibbonSplitButton)
					{
						XRibbonElement.SetHotSilently(((XRibbonSplitButton)(object)this.activeElement).ButtonElement, true);
					}
					else if((object)this.activeElement is RibbonComboBoxItem)
					{
						XRibbonElement.SetHotSilently(((XRibbonDropDownBase)(object)this.activeElement).CheckButton, true);
						((RibbonComboBoxItem)(object)this.activeElement).ImageCellPanel.IsHot = true;
					}
					else if ((object)this.activeElement is XRibbonDropDownBase)
					{
						XRibbonElement.SetHotSilently(((XRibbonDropDownBase)(object)this.activeElement).CheckButton, true);
					}
					// Finds the nearest visible item above the new highlight. If that item is a
					// CollapsibleElement, it is scrolled into view first so it stays visible above
					// the highlight. For an item inside a group, only the group's first visible
					// child looks past the group. For example, with children [hidden, A, B], B
					// finds A and stops at index -1, while A finds nothing and checks the item
					// before the group.
					Element parent = this.activeElement.Parent;
					ElementList items = this.Layout.ContentItems;
                    int index;
					if ((object)parent is CollapsibleGroupElement)
					{
						index = parent.Children.IndexOf(this.activeElement) - 1;
						while (index >= 0 && !parent.Children[index].Visible)
						{
							index--;
						}
						if (index < 0)
						{
							index = items.IndexOf(parent) - 1;
						}
						else
						{
							index = -1;
						}
					}
					else
					{
						index = items.IndexOf(this.activeElement) - 1;
					}
					while (index >= 0 && !items[index].Visible)
					{
						index--;
					}
					if (index >= 0 && (object)items[index] is CollapsibleElement)
					{
						this.Layout.StackScrollPanel.ScrollIntoView(items[index]);
					}
					this.Layout.StackScrollPanel.ScrollIntoView(this.activeElement);
					this.Layout.ScrollStack.SetAnchor(this.activeElement);
                    this.IsSuspended = false;
                }
            }
        }
    }

    /// <summary>
    /// Nulling the field first makes the setter run even when element is already highlighted.
    /// ClearActiveElement is skipped for the old value, so the old item's hot parts are not reset
    /// here.
    /// </summary>
    internal void ForceActiveElement(XRibbonElement element)
	{
		this.activeElement = null;
		this.ActiveElement = element;
    }

    protected override Image PopupImage => this.RibbonDropDown.RibbonItem.RibbonControl != null ? base.PopupImage : base.PopupImage;

    /// <summary>
    /// Measures the stack and chooses the popup's screen position, shrinking it to fit the work
    /// area. It always returns true. Width, height, x and y are outputs, and the anchor is the
    /// owner's rectangle in screen coordinates.
    /// </summary>
    protected override bool TryLayoutOverride(ref int x, ref int y, ref int width, ref int height, Rectangle anchor)
	{
        int minWidth = 0;
        int maxItems = 0;
        // Items shown inside an item list keep the zero defaults, so they get natural width and no
        // row limit.
        if (!this.RibbonDropDown.IsInItemList)
		{
			XRibbonMenu menu = (object)this.RibbonDropDown as XRibbonMenu;
			if (menu != null)
			{
				minWidth = base.LogicalToDeviceUnits(menu.MinimumWidth);
                maxItems = menu.MaximumWidth;
			}
			else
			{
				XRibbonSplitButton split = (object)this.RibbonDropDown as XRibbonSplitButton;
				if (split != null)
				{
					minWidth = base.LogicalToDeviceUnits(split.SizeLevel);
					maxItems = split.LayoutWidth;
				}
			}
		}
		ScrollablePanel panel = this.Layout.StackScrollPanel;
        panel.ScrollPosition = System.Drawing.Point.Empty;
		panel.Width = -1;
		panel.Height = -1;
		// A minimum width below 100 logical units is ignored. Otherwise the stack, column and
		// scroll panel are given that width and laid out again before the final measure.
		if (minWidth >= base.LogicalToDeviceUnits(100))
		{
			this.View.AutoSizeElement = AutoSizeElement.Both;
			width = minWidth;
			this.Layout.ScrollStack.Width = width;
			this.Layout.ContentColumn.Width = width;
			panel.Width = width;
			using (System.Drawing.Graphics graphics = this.View.CreateGraphics())
			{
				panel.Layout(graphics);
			}
			base.ApplyStyle();
		}
		using (System.Drawing.Graphics graphics = this.View.CreateGraphics())
		{
			panel.Layout(graphics);
		}
		width = panel.Width;
		height = panel.Height;
		// Caps the height at maxItems rows by dropping rows from the bottom. For example, with
		// five 20-pixel rows and maxItems 3, height drops by 40 and the stack's scroll ButtonSize
		// is added back, because rows are hidden.
		if (maxItems > 0 && this.Layout.ContentItems.Count > 0)
		{
			List<int> heights = new List<int>(this.Layout.ContentItems.Count);
            this.CollectItemHeights(heights, this.Layout.ContentItems);
			int count = heights.Count;
			while (count > maxItems)
			{
				count--;
				height -= heights[count];
			}
			if (count < heights.Count)
			{
				height += this.Layout.ScrollStack.ButtonSize;
			}
		}
		this.Layout.ScrollStack.Size = new System.Drawing.Size(width, height);
        int gripHeight = 0;
        // The resize grip counts toward the height only when the drop-down is held and its size is
        // not locked.
        if (this.RibbonDropDown.IsHeld && !((XRibbonElement)this.RibbonDropDown).IsSizeLocked)
		{
			gripHeight = this.Layout.GripContainer.Height;
			this.Layout.GripContainer.Width = panel.Width;
		}
		this.Layout.StackMinWidth = gripHeight + System.Math.Min(height, this.LogicalToDeviceUnits(72));
		this.Layout.StackMinHeight = gripHeight + panel.Height;
        height += gripHeight;
        // Four logical units are added to both dimensions. These are later subtracted again
        // whenever the scroll stack is shrunk to fit the screen.
        int padding = base.LogicalToDeviceUnits(4);
		width += padding;
		height += padding;
		Rectangle bounds = anchor;
		Rectangle workArea = System.Windows.Forms.Screen.FromRectangle(bounds).WorkingArea;
		bool above = false;
		bool rightToLeft = this.RibbonDropDown.IsRightToLeft;
		int gap = base.LogicalToDeviceUnits(1);
		// Split drop-downs open beside the anchor, toward the reading direction, and flip to the
		// other side if they would cross the work area edge. They align with the anchor's top and
		// are pushed up when they overflow the bottom. If even that goes past the top, they start
		// at the top and the scroll stack is shortened to the remaining space.
		if (this.RibbonDropDown.IsSplit)
		{
			if (!rightToLeft)
			{
				x = bounds.Right + gap;
				if (x + width > workArea.Right)
				{
					x = bounds.Left - width - gap;
				}
			}
			else
			{
				x = bounds.Left - width - gap;
				if (x < workArea.Left)
				{
					x = bounds.Right + gap;
				}
			}
			y = bounds.Top;
			if (y + height > workArea.Bottom)
			{
				y = workArea.Bottom - height;
				if (y >= workArea.Top)
				{
					above = true;
				}
				else
				{
					y = workArea.Top;
					height = workArea.Bottom - y;
					this.Layout.ScrollStack.Height = height - gripHeight - padding;
				}
			}
		}
		else
		{
			switch (this.RibbonDropDown.Alignment)
			{
			case DropDownAlignment.Left:
				{
					if(!rightToLeft)
					{
						x = bounds.X;
					}
					else
					{
						x = bounds.Right - width;
					}
					break;
				}
			case DropDownAlignment.Center:
				{
					x = bounds.X + (bounds.Width - width) / 2;
					break;
				}
			case DropDownAlignment.Right:
				{
					if (!rightToLeft)
					{
						x = bounds.Right - width;
					}
					else
					{
						x = bounds.X;
					}
					break;
				}
			// Default aligns right edges when the popup is narrower than the anchor, and left
			// edges otherwise, mirrored in right-to-left layout. For example, with an anchor at X
			// 100 and width 200 and a popup 150 wide, x = 300 - 150 = 150.
			case DropDownAlignment.Default:
				if (width < bounds.Width)
				{
					if(!rightToLeft)
					{
						x = bounds.Right - width;
					}
					else
					{
						x = bounds.X;
					}
				}
				else
				{
					if (!rightToLeft)
					{
						x = bounds.X;
					}
					else
					{
						x = bounds.Right - width;
					}
				}
				break;
			}
			if (x + width > workArea.Right)
			{
				x = workArea.Right - width;
			}
			if (this.ShowsDropDownsOnTop)
			{
				y = bounds.Top - height;
				above = true;
				if (y < workArea.Top)
				{
					y = workArea.Top;
				}
			}
			else
			{
				// Opens below the anchor, or above it if the bottom would overflow. If neither
				// fits, it stays below and is shortened to end at the work area's bottom.
				y = bounds.Bottom;
				if (y + height > workArea.Bottom)
				{
					y = bounds.Top - height;
					if (y >= workArea.Top)
					{
						above = true;
					}
					else
					{
						y = bounds.Bottom;
						height = workArea.Bottom - y;
						this.Layout.ScrollStack.Height = height - gripHeight - padding;
					}
				}
			}
		}
		// The left clamp runs last, so on a screen narrower than the popup it wins over the
		// right-edge clamp.
		if (x < workArea.Left)
		{
			x = workArea.Left;
		}
		// Tells the pane whether the popup ended up above its anchor.
		this.Layout.ComboGripOnTop = above;
		return true;
	}

	protected override void NotifyOpened()
	{
		// Each item added here gets a hot-state handler, and NotifyHidden removes them all.
		// Clearing first keeps items from being listed twice.
		this.NavigableElements.Clear();
		foreach (Element child in this.Layout.ContentItems)
		{
			if (child.Visible && child.Enabled)
			{
				CollapsibleGroupElement group;
				if ((object)child is XRibbonButton || (object)child is XRibbonDropDownBase)
				{
					XRibbonElement element = (XRibbonElement)(object)child;
					this.NavigableElements.Add(element);
					element.HotStateChanged += this.OnElementHotStateChanged;
				}
				else if((group = (object)child as CollapsibleGroupElement) != null)
				{
					foreach (XRibbonToggleButton toggle in group.Children)
					{
						if (!((Element)(object)toggle).Visible || !((Element)(object)toggle).Enabled)
						{
							continue;
						}
						this.NavigableElements.Add(toggle);
						((XRibbonElement)toggle).HotStateChanged += this.OnElementHotStateChanged;
					}
				}
			}
		}
		// Each open starts with no highlight.
		this.ClearActiveElement();
		base.NotifyOpened();
	}

	protected override void NotifyHidden()
	{
		base.NotifyHidden();
		this.ClearActiveElement();
		for (int i = 0; i < this.NavigableElements.Count; i++)
		{
			this.NavigableElements[i].HotStateChanged -= this.OnElementHotStateChanged;
		}
		this.NavigableElements.Clear();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		bool rightToLeft = this.RibbonDropDown.IsRightToLeft;
		// Base handling runs first. Keys it consumes, and all keys while key tips are shown, are
		// left alone.
		base.OnKeyDown(e);
		if (e.Handled || this.AreKeyTipsVisible)
		{
			return;
		}
		switch (e.KeyCode)
		{
		case Keys.Enter:
			// An open combo list or a focused combo text box keeps Enter for itself.
			if (this.IsComboDroppedDown() || this.IsComboTextFocused())
			{
				return;
			}
			// Enter runs buttons, split buttons and combo items. Any other drop-down opens its
			// submenu in both left-to-right and right-to-left layout.
			if (!((object)this.activeElement is XRibbonButton) && !((object)this.activeElement is XRibbonSplitButton) && !((object)this.activeElement is RibbonComboBoxItem))
			{
				this.OpenSubMenu(e);
				return;
			}
			this.activeElement.OnClickInternal();
            e.Handled = true;
			return;
		case Keys.Escape:
			this.HandleEscape(e);
			return;
		// Left and Right swap roles in right-to-left layout: one goes back to the parent menu, the
		// other opens a submenu.
		case Keys.Left:
			if (this.IsComboTextFocused())
			{
				return;
			}
			if (!rightToLeft)
			{
				this.HandleBackKey(e);
			}
			else
			{
				this.OpenSubMenu(e);
			}
			return;
		case Keys.Right:
			if (this.IsComboTextFocused())
			{
				return;
			}
			if (!rightToLeft)
			{
				this.OpenSubMenu(e);
			}
			else
			{
				this.HandleBackKey(e);
			}
			return;
		case Keys.Up:
			// While a combo list is open, the arrows belong to that list. Otherwise Up and Down
			// are consumed even when nothing is navigable.
			if (this.IsComboDroppedDown())
			{
				return;
			}
			if (this.NavigableElements.Count > 0)
			{
				this.SelectPrevious();
			}
            e.Handled = true;
			return;
		case Keys.Down:
			if (this.IsComboDroppedDown())
			{
				return;
			}
			if (this.NavigableElements.Count > 0)
			{
				this.SelectNext();
			}
            e.Handled = true;
			return;
		case Keys.Home:
			if (this.IsComboDroppedDown() || this.IsComboTextFocused())
			{
				return;
			}
			if (this.NavigableElements.Count > 0)
			{
				this.SelectFirst();
			}
            e.Handled = true;
			return;
		case Keys.End:
			if (this.IsComboDroppedDown() || this.IsComboTextFocused())
			{
				return;
			}
			if (this.NavigableElements.Count > 0)
			{
				this.SelectLast();
			}
			e.Handled = true;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Escape first closes an open combo list, keeping this panel open. An editable combo in the
	/// middle of a drag keeps Escape and leaves it unhandled. Otherwise this panel closes and the
	/// owning drop-down is highlighted again in whichever parent surface holds it.
	/// </summary>
	private void HandleEscape(KeyEventArgs e)
	{
		if (this.IsComboDroppedDown())
		{
			((XRibbonDropDownBase)(RibbonComboBoxItem)(object)this.activeElement).DropDownForm.CloseDropDown(false);
		}
		else
		{
			if (this.IsComboTextFocused() && ((XRibbonElement)(RibbonComboBoxItem)(object)this.activeElement).IsDragging)
			{
				return;
			}
			this.CloseDropDown(false);
			XRibbonDropDownBase owner = this.RibbonDropDown;
			if ((object)owner.ActiveElement is DropDownPanel)
			{
				((DropDownPanel)(object)owner.ActiveElement).ForceActiveElement(owner);
			}
			else if ((object)owner.ActiveElement is RibbonDropDownNavigator)
			{
				((RibbonDropDownNavigator)(object)owner.ActiveElement).SelectElement(owner);
			}
			else if((object)owner.ActiveElement is GalleryPopupBehavior)
			{
				((GalleryPopupBehavior)(object)owner.ActiveElement).SelectElement(owner);
			}
		}
		e.Handled = true;
	}

	/// <summary>
	/// Going back closes an open combo list. For a panel nested inside another drop-down form, it
	/// acts like Escape. At the top level, the key stays unhandled.
	/// </summary>
	private void HandleBackKey(KeyEventArgs e)
	{
		if (this.IsComboDroppedDown())
		{
			((XRibbonDropDownBase)(RibbonComboBoxItem)(object)this.activeElement).DropDownForm.TryClose();
			e.Handled = true;
			return;
		}
		if ((object)this.GetHostForm() is RibbonDropDownForm)
		{
			this.HandleEscape(e);
		}
	}

	/// <summary>
	/// Only drop-down items react. After toggling, if the child panel is now visible, its first
	/// navigable item is highlighted so keyboard navigation continues there.
	/// </summary>
	private void OpenSubMenu(KeyEventArgs e)
	{
		if ((object)this.activeElement is XRibbonDropDownBase)
		{
			XRibbonDropDownBase dropDown = (XRibbonDropDownBase)(object)this.activeElement;
			dropDown.ToggleDropDown();
			DropDownPanel panel = (object)dropDown.DropDownForm as DropDownPanel;
			if (panel != null && panel.Visible && panel.NavigableElements.Count > 0)
			{
				panel.ActiveElement = panel.NavigableElements[0];
			}
			e.Handled = true;
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);
		// Characters at or below space are not treated as mnemonics. The highlight is cleared
		// before the mnemonic runs.
		if (!e.Handled && !this.AreKeyTipsVisible && e.KeyChar > ' ' && Element.FindMnemonic(this.Layout, e.KeyChar) is IMnemonicElement mnemonic)
		{
			this.ClearActiveElement();
			e.Handled = mnemonic.HandleMnemonic();
		}
	}

	/// <summary>
	/// Keeps mouse hover and the keyboard highlight in step. An active item that loses hot is
	/// cleared. Another item that becomes hot is adopted directly, without calling the setter, so
	/// its hot state is left as the mouse set it.
	/// </summary>
	private void OnElementHotStateChanged(object sender, EventArgs e)
	{
		if (!this.IsSuspended)
		{
			XRibbonElement element = (XRibbonElement)sender;
			if ((object)element == (object)this.activeElement && !element.IsHot)
			{
				this.IsSuspended = true;
				this.ClearActiveElement();
				this.IsSuspended = false;
			}
			else if (element.IsHot && (object)element != (object)this.activeElement)
			{
				this.activeElement = element;
				this.Layout.StackScrollPanel.ScrollIntoView(element);
				this.Layout.ScrollStack.SetAnchor(element);
			}
		}
    }

    /// <summary>
    /// Flattens visible rows into heights, descending into collapsible groups so their children
    /// count as rows. Hidden items and hidden groups add nothing.
    /// </summary>
    private void CollectItemHeights(List<int> heights, ElementList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Element item = items[i];
            if (item.Visible)
            {
                if ((object)item is CollapsibleGroupElement)
                {
                    this.CollectItemHeights(heights, ((CollapsibleGroupElement)(object)item).Children);
                }
                else
                {
                    heights.Add(item.Height);
                }
            }
        }
    }

    /// <summary>
    /// Turns off the hot state of the parts the setter lit, according to the element type, plus
    /// image cells when the image is hidden. The field is nulled even for types not listed.
    /// </summary>
    private void ClearActiveElement()
    {
        if (this.activeElement != null)
        {
            if ((object)this.activeElement is XRibbonButton)
            {
                XRibbonButton button = (XRibbonButton)(object)this.activeElement;
                XRibbonElement.SetHotSilently(button.Button, false);
                if (button.IsImageHidden)
                {
                    button.ImageCell.IsHot = false;
                }
            }
            else if ((object)this.activeElement is XRibbonSplitButton)
            {
                XRibbonSplitButton split = (XRibbonSplitButton)(object)this.activeElement;
                XRibbonElement.SetHotSilently(split.ButtonElement, false);
                XRibbonElement.SetHotSilently(((XRibbonDropDownBase)split).CheckButton, false);
                if (((XRibbonElement)split).IsImageHidden)
                {
                    split.ImageCell.IsHot = false;
                }
            }
            else if ((object)this.activeElement is RibbonComboBoxItem)
            {
                RibbonComboBoxItem combo = (RibbonComboBoxItem)(object)this.activeElement;
                XRibbonElement.SetHotSilently(combo, false);
                XRibbonElement.SetHotSilently(((XRibbonDropDownBase)combo).CheckButton, false);
                if (((XRibbonElement)combo).IsImageHidden)
                {
                    combo.ImageCellPanel.IsHot = false;
                    combo.GetDropDownPanel().IsHot = false;
                }
            }
            else if ((object)this.activeElement is XRibbonMenu)
            {
                XRibbonMenu menu = (XRibbonMenu)(object)this.activeElement;
                XRibbonElement.SetHotSilently(((XRibbonDropDownBase)menu).CheckButton, false);
                if (((XRibbonElement)menu).IsImageHidden)
                {
                    menu.ImageCell.IsHot = false;
                }
            }
            else if ((object)this.activeElement is XRibbonGallery)
            {
                XRibbonGallery gallery = (XRibbonGallery)(object)this.activeElement;
                XRibbonElement.SetHotSilently(((XRibbonDropDownBase)gallery).CheckButton, false);
                if (((XRibbonElement)gallery).IsImageHidden)
                {
                    gallery.MenuImageRow.IsHot = false;
                }
            }
        }
        this.activeElement = null;
    }

    private void SelectFirst()
    {
        this.ActiveElement = this.NavigableElements[0];
        this.Layout.ItemsVersion = DateTime.UtcNow.Ticks;
    }

    private void SelectLast()
    {
        this.ActiveElement = this.NavigableElements[this.NavigableElements.Count - 1];
        this.Layout.ItemsVersion = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Wraps around. With three items and the last one active, next is 3, which is not below 3, so
    /// the first item is chosen. An active element missing from the list gives IndexOf -1, which
    /// also selects the first.
    /// </summary>
    private void SelectNext()
    {
        int index = 0;
        if (this.activeElement != null)
        {
            int next = this.NavigableElements.IndexOf(this.activeElement) + 1;
            if (next < this.NavigableElements.Count)
            {
                index = next;
            }
        }
        this.ActiveElement = this.NavigableElements[index];
        this.Layout.ItemsVersion = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Wraps to the last item. An active element missing from the list gives -2, which also selects
    /// the last.
    /// </summary>
    private void SelectPrevious()
    {
        int index = this.NavigableElements.Count - 1;
        if (this.activeElement != null)
        {
            int previous = this.NavigableElements.IndexOf(this.activeElement) - 1;
            if (previous >= 0)
            {
                index = previous;
            }
        }
        this.ActiveElement = this.NavigableElements[index];
        this.Layout.ItemsVersion = DateTime.UtcNow.Ticks;
    }

    private bool IsComboDroppedDown()
    {
        RibbonComboBoxItem combo = (object)this.activeElement as RibbonComboBoxItem;
        return combo != null && combo.IsDroppedDown;
    }

    /// <summary>
    /// Counts only editable combos whose text box has focus. A non-editable combo never blocks
    /// Left, Right, Enter, Home or End.
    /// </summary>
    private bool IsComboTextFocused()
    {
        RibbonComboBoxItem combo = (object)this.activeElement as RibbonComboBoxItem;
        return combo != null && combo.IsEditable && ((Control)combo.TextBox).Focused;
    }
}
