/*
 * Handles keyboard navigation and placement for a vertically scrolling ribbon drop-down.
 * NotifyOpened gathers the visible, enabled buttons and drop-downs into keyTargets, plus toggle
 * buttons inside collapsible groups, and subscribes to their hot-state changes; NotifyHidden
 * removes both. Arrow, Home and End keys walk keyTargets through the SelectedElement setter, which
 * clears the old highlight, lights the new one and scrolls it into view. Mouse hovering updates
 * the same selection through OnItemHotStateChanged. Left, Right, Enter and Escape open or close
 * nested drop-downs, with Left and Right mirrored under right-to-left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment; // the drop-downs' Alignment type

class DropDownKeyNavigator : RibbonDropDownForm
{
	private VerticalScrollDropDownPane _pane;
	private XRibbonElement _selectedElement;

	public DropDownKeyNavigator(XRibbonDropDownBase item)
		: base(item)
	{
		// Every other member uses _pane without a null check, so the item's pane has to be a
		// VerticalScrollDropDownPane.
		_pane = item.DropDownPane as VerticalScrollDropDownPane;
		CanActivate = true;
		ReturnFocus = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
		HasBorder = true;
	}

	internal XRibbonElement SelectedElement
	{
		get { return _selectedElement; }
		set
		{
			// Assigning the already selected element does nothing; SelectElement nulls the field
			// first to force the full path.
			if (value != _selectedElement)
			{
				// CheckItemHot removes the highlight from the previous selection and nulls the
				// field before the new value is stored.
				CheckItemHot();
				_selectedElement = value;
				if (_selectedElement != null)
				{
					// While IsSuspended is true, OnItemHotStateChanged ignores the hot-state
					// events raised as the new element's parts are lit.
					IsSuspended = true;
					if (_selectedElement is XRibbonButton)
					{
						XRibbonElement.SetHotSilently(((XRibbonButton)_selectedElement).Button, true);
					}
					else if (_selectedElement is XRibbonSplitButton)
					{
						XRibbonElement.SetHotSilently(((XRibbonSplitButton)_selectedElement).ButtonElement, true);
					}
					else if (_selectedElement is RibbonComboBoxItem)
					{
						XRibbonElement.SetHotSilently(((XRibbonDropDownBase)_selectedElement).CheckButton, true);
						((RibbonComboBoxItem)_selectedElement).ImageCellPanel.IsHot = true;
					}
					else if (_selectedElement is XRibbonDropDownBase)
					{
						XRibbonElement.SetHotSilently(((XRibbonDropDownBase)_selectedElement).CheckButton, true);
					}

					// Finds the nearest visible entry before the selection. If that entry is a
					// CollapsibleElement, it is scrolled in first so it stays in view above the
					// selection. Inside a CollapsibleGroupElement, only the group's first visible
					// child looks before the group; for any later child i becomes -1 and the extra
					// scroll is skipped.
					Element popupFrame = _selectedElement.Parent;
					ElementList items = _pane.ContentItems;
					int i;
					if (popupFrame is CollapsibleGroupElement)
					{
						// The empty loop body steps back over hidden siblings, leaving i at the
						// nearest visible earlier sibling or at -1.
						for (i = popupFrame.Children.IndexOf(_selectedElement) - 1; i >= 0 && !popupFrame.Children[i].Visible; i--);
						if (i < 0)
						{
							for (i = items.IndexOf(popupFrame) - 1; i >= 0 && !items[i].Visible; i--);
						}
						else
						{
							i = -1;
						}
					}
					else
					{
						for (i = items.IndexOf(_selectedElement) - 1; i >= 0 && !items[i].Visible; i--);
					}
					if (i >= 0 && items[i] is CollapsibleElement)
						_pane.ScrollViewport.ScrollIntoView(items[i]);

					// The selection is scrolled last, so it is the final scroll target.
					_pane.ScrollViewport.ScrollIntoView(_selectedElement);
					_pane.ScrollNavigator.SetAnchor(_selectedElement);
					IsSuspended = false;
				}
			}
		}
	}

	/// <summary>
	/// Nulling the field makes the setter reapply the highlight and scroll even when the element is
	/// already selected; CheckItemHot then has nothing to clear.
	/// </summary>
	internal void SelectElement(XRibbonElement element)
	{
		_selectedElement = null;
		SelectedElement = element;
	}

	protected override Image PopupImage
	{
		get
		{
			IRibbonControl ric = RibbonDropDown.RibbonItem.RibbonControl;
			return base.PopupImage;
		}
	}

	protected override bool TryLayoutOverride(ref int x, ref int y, ref int w, ref int h, Rectangle r1)
	{
		ScrollablePanel p;

		p = _pane.ScrollViewport;
		// The scroll offset is reset and the size set to -1 before Layout, so the width and height
		// read back afterwards are the ones Layout computes.
		p.ScrollPosition = Point.Empty;
		p.Width = -1;
		p.Height = -1;
		using (Graphics g = View.CreateGraphics())
		{
			p.Layout(g);
		}
		w = p.Width;
		h = p.Height;

		_pane.ScrollNavigator.Size = new Size(w, h);

		// The pane can shrink to 72 logical pixels, or to the full content height when the content
		// is shorter; its maximum is the content height.
		_pane.MinimumPaneSize = Math.Min(h, LogicalToDeviceUnits(72));
		_pane.MaximumPaneSize = p.Height;

		// The same border is subtracted again when the height is clipped below.
		int border = LogicalToDeviceUnits(4);
		w += border;
		h += border;

		Rectangle control1Rect = r1;

		Rectangle displayRect = System.Windows.Forms.Screen.FromRectangle(control1Rect).WorkingArea;

		bool rightToLeft = RibbonDropDown.IsRightToLeft;

		switch (RibbonDropDown.Alignment)
		{
			// The popup's leading edge lines up with r1 when the popup is at least as wide,
			// otherwise its trailing edge does. Example, left-to-right with r1.X 100 and width
			// 200: w 150 gives x = 300 - 150 = 150, and w 250 gives x = 100.
			case DropDownAlignment.Default:
				if (w >= control1Rect.Width)
					x = !rightToLeft ? control1Rect.X : control1Rect.Right - w;
				else
					x = !rightToLeft ? control1Rect.Right - w : control1Rect.X;
				break;
			case DropDownAlignment.Left:
				x = !rightToLeft ? control1Rect.X : control1Rect.Right - w;
				break;
			case DropDownAlignment.Center:
				x = control1Rect.X + (control1Rect.Width - w) / 2;
				break;
			case DropDownAlignment.Right:
				x = !rightToLeft ? control1Rect.Right - w : control1Rect.X;
				break;
		}

		// The right edge is clamped first and the left edge last, so a popup wider than the screen
		// ends flush with the left edge.
		if ((x + w) > displayRect.Right)
			x = displayRect.Right - w;

		// The popup opens below r1, flips above when it would pass the bottom, and falls back to
		// below with a cut height if above also fails. Example: r1.Top 680, Bottom 700, h 300,
		// screen bottom 800 gives 1000 > 800, so y = 380.
		y = control1Rect.Bottom;

		// To up
		if (y + h > displayRect.Bottom)
		{
			y = control1Rect.Top - h;
			if (y < displayRect.Top)
			{
				// Down to fit display area
				y = control1Rect.Bottom;
				h = displayRect.Bottom - y;
				_pane.ScrollNavigator.Height = h - border;
			}
		}

		if (x < displayRect.Left)
			x = displayRect.Left;

		return true;
	}

	/// <summary>
	/// Navigation order for the open popup: the pane's content order, with each collapsible group
	/// replaced by its visible, enabled toggle buttons.
	/// </summary>
	private List<XRibbonElement> keyTargets = new List<XRibbonElement>();

	protected override void NotifyOpened()
	{
		keyTargets.Clear();

		foreach (Element item in _pane.ContentItems)
		{
			if (item.Visible && item.Enabled)
			{
				if (item is XRibbonButton || item is XRibbonDropDownBase)
				{
					XRibbonElement xre = (XRibbonElement)item;
					keyTargets.Add(xre);
					xre.HotStateChanged += new EventHandler(OnItemHotStateChanged);
				}
				else if (item is CollapsibleGroupElement contents)
				{
					foreach (Element child in contents.Children)
					{
						if (!(child is XRibbonToggleButton tb) || !child.Visible || !child.Enabled)
							continue;
						keyTargets.Add(tb);
						((XRibbonElement)tb).HotStateChanged += new EventHandler(OnItemHotStateChanged);
					}
				}
			}
		}
		// The popup opens with nothing selected, so the first Down picks the first target and the
		// first Up picks the last.
		CheckItemHot();

		base.NotifyOpened();
	}

	protected override void NotifyHidden()
	{
		base.NotifyHidden();
		CheckItemHot();

		// Each removal builds a new delegate; this works because delegates compare equal by target
		// and method.
		for (int i = 0; i < keyTargets.Count; i++)
			keyTargets[i].HotStateChanged -= new EventHandler(OnItemHotStateChanged);

		keyTargets.Clear();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		bool rightToLeft = RibbonDropDown.IsRightToLeft;
		base.OnKeyDown(e);

		// Keys the base class already handled, or keys typed while key tips are shown, are left
		// alone.
		if (!e.Handled && !AreKeyTipsVisible)
		{
			DropDownKeyNavigator pec;
			switch (e.KeyCode)
			{
				case Keys.Enter:
					// While a combo box list is open or its text box has focus, Enter is left to
					// that control.
					if (IsDroppedDown() || IsMenuFocused())
					{
						return;
					}

					// Elements that cannot be clicked, such as menus and galleries, open their
					// sub-menu the way Right does, or Left does under right-to-left.
					if (!(_selectedElement is XRibbonButton || _selectedElement is XRibbonSplitButton || _selectedElement is RibbonComboBoxItem))
					{
						if (rightToLeft)
							goto case Keys.Left;
						goto case Keys.Right;
					}

					_selectedElement.OnClickInternal();
					e.Handled = true;
					break;
				case Keys.Escape:
					// If the selected combo box's list is open, Escape closes only that list.
					// Otherwise it closes this popup and the parent drop-down's active panel,
					// navigator or gallery behavior reselects the owning element.
					if (IsDroppedDown())
					{
						((XRibbonDropDownBase)_selectedElement).DropDownForm.CloseDropDown(false);
					}
					else
					{
						if (IsMenuFocused() && _selectedElement.IsDragging)
							return;

						CloseDropDown(false);
						XRibbonDropDownBase menu = RibbonDropDown;
						if (menu.ActiveElement is DropDownPanel)
							((DropDownPanel)menu.ActiveElement).ForceActiveElement(menu);
						else if (menu.ActiveElement is RibbonDropDownNavigator)
							((RibbonDropDownNavigator)menu.ActiveElement).SelectElement(menu);
						else if (menu.ActiveElement is GalleryPopupBehavior)
							((GalleryPopupBehavior)menu.ActiveElement).SelectElement(menu);
					}
					e.Handled = true;
					break;
				case Keys.Left:
					if (IsMenuFocused())
						return;
					// In left-to-right layouts Left goes back, closing an open combo list or
					// acting as Escape inside a hosting drop-down form, while Right opens a
					// drop-down; right-to-left swaps the two keys.
					if (!rightToLeft)
					{
						if (IsDroppedDown())
						{
							((XRibbonDropDownBase)_selectedElement).DropDownForm.TryClose();
							e.Handled = true;
						}
						else if (GetHostForm() is RibbonDropDownForm)
						{
							goto case Keys.Escape;
						}
					}
					else if (_selectedElement is XRibbonDropDownBase)
					{
						XRibbonDropDownBase dropdown = (XRibbonDropDownBase)_selectedElement;
						dropdown.ToggleDropDown();
						// The child popup gets its first target selected only if it is a visible
						// DropDownKeyNavigator with targets.
						pec = dropdown.DropDownForm as DropDownKeyNavigator;
						if (pec != null && pec.Visible && pec.keyTargets.Count > 0)
						{
							pec.SelectedElement = pec.keyTargets[0];
						}
						e.Handled = true;
					}
					break;
				case Keys.Right:
					if (IsMenuFocused())
						return;

					if (!rightToLeft)
					{
						// Right on a selection that is not a drop-down leaves the key unhandled.
						if (!(_selectedElement is XRibbonDropDownBase))
							break;

						XRibbonDropDownBase dropdown = (XRibbonDropDownBase)_selectedElement;
						dropdown.ToggleDropDown();
						pec = dropdown.DropDownForm as DropDownKeyNavigator;
						if (pec != null && pec.Visible && pec.keyTargets.Count > 0)
						{
							pec.SelectedElement = pec.keyTargets[0];
						}
						e.Handled = true;
					}
					else if (IsDroppedDown())
					{
						((XRibbonDropDownBase)_selectedElement).DropDownForm.TryClose();
						e.Handled = true;
					}
					else if (GetHostForm() is RibbonDropDownForm)
					{
						goto case Keys.Escape;
					}
					break;
				case Keys.Up:
					// Up and Down give way to an open combo list but, unlike Home and End, still
					// move while a combo text box has focus.
					if (IsDroppedDown())
						return;
					if (keyTargets.Count > 0)
						MoveUp();
					e.Handled = true;
					break;
				case Keys.Down:
					if (IsDroppedDown())
						return;
					if (keyTargets.Count > 0)
						MoveDown();
					e.Handled = true;
					break;
				case Keys.Home:
					if (IsDroppedDown() || IsMenuFocused())
						return;
					if (keyTargets.Count > 0)
						MoveFirst();
					e.Handled = true;
					break;
				case Keys.End:
					if (IsDroppedDown() || IsMenuFocused())
						return;
					if (keyTargets.Count > 0)
						MoveLast();
					e.Handled = true;
					break;
			}
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);

		if (!e.Handled && !AreKeyTipsVisible)
		{
			// Control characters and space (codes 32 and below) are never used as mnemonics.
			if (e.KeyChar > 32)
			{
				IMnemonicElement me = Element.FindMnemonic(_pane, e.KeyChar);
				if (me != null)
				{
					CheckItemHot();
					e.Handled = me.HandleMnemonic();
				}
			}
		}
	}

	private void OnItemHotStateChanged(object sender, EventArgs e)
	{
		// When the selected element loses hot state, the selection is dropped. When another
		// element becomes hot, it becomes the selection directly and skips the setter's forced
		// highlighting.
		if (!IsSuspended)
		{
			XRibbonElement p = (XRibbonElement)sender;
			if (p == _selectedElement && !p.IsHot)
			{
				// The suspension keeps the hot changes that CheckItemHot makes from re-entering
				// this handler.
				IsSuspended = true;
				CheckItemHot();
				IsSuspended = false;
			}
			else if (p.IsHot && p != _selectedElement)
			{
				_selectedElement = p;
				_pane.ScrollViewport.ScrollIntoView(p);
				_pane.ScrollNavigator.SetAnchor(p);
			}
		}
	}

	/// <summary>
	/// Appends the heights of visible items in order, replacing each collapsible group with its
	/// children; a hidden group is skipped with all its children.
	/// </summary>
	protected void CollectHeights(List<int> itemSizes, ElementList items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			Element item = items[i];
			if (item.Visible)
			{
				if (item is CollapsibleGroupElement contents)
					CollectHeights(itemSizes, contents.Children);
				else
					itemSizes.Add(item.Height);
			}
		}
	}

	/// <summary>
	/// Unlights the parts the setter lit for each element type, plus the image cell when the image
	/// is hidden. The field is cleared even for types not listed.
	/// </summary>
	private void CheckItemHot()
	{
		if (_selectedElement != null)
		{
			if (_selectedElement is XRibbonButton)
			{
				XRibbonButton xrb = (XRibbonButton)_selectedElement;
				XRibbonElement.SetHotSilently(xrb.Button, false);
				if (xrb.IsImageHidden)
					xrb.ImageCell.IsHot = false;
			}
			else if (_selectedElement is XRibbonSplitButton)
			{
				XRibbonSplitButton xrb = (XRibbonSplitButton)_selectedElement;
				XRibbonElement.SetHotSilently(xrb.ButtonElement, false);
				XRibbonElement.SetHotSilently(((XRibbonDropDownBase)xrb).CheckButton, false);
				if (((XRibbonElement)xrb).IsImageHidden)
					xrb.ImageCell.IsHot = false;
			}
			else if (_selectedElement is RibbonComboBoxItem)
			{
				RibbonComboBoxItem xrb = (RibbonComboBoxItem)_selectedElement;
				XRibbonElement.SetHotSilently(xrb, false);
				XRibbonElement.SetHotSilently(((XRibbonDropDownBase)xrb).CheckButton, false);
				if (((XRibbonElement)xrb).IsImageHidden)
				{
					xrb.ImageCellPanel.IsHot = false;
					xrb.GetDropDownPanel().IsHot = false;
				}
			}
			else if (_selectedElement is XRibbonMenu)
			{
				XRibbonMenu xrb = (XRibbonMenu)_selectedElement;
				XRibbonElement.SetHotSilently(((XRibbonDropDownBase)xrb).CheckButton, false);
				if (((XRibbonElement)xrb).IsImageHidden)
					xrb.ImageCell.IsHot = false;
			}
			else if (_selectedElement is XRibbonGallery)
			{
				XRibbonGallery xrg = (XRibbonGallery)_selectedElement;
				XRibbonElement.SetHotSilently(((XRibbonDropDownBase)xrg).CheckButton, false);
				if (((XRibbonElement)xrg).IsImageHidden)
					xrg.MenuImageRow.IsHot = false;
			}
		}
		_selectedElement = null;
	}

	private void MoveFirst()
	{
		SelectedElement = keyTargets[0];
		_pane.OpenTicks = DateTime.UtcNow.Ticks;
	}

	private void MoveLast()
	{
		SelectedElement = keyTargets[keyTargets.Count - 1];
		_pane.OpenTicks = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// Moving down wraps around. Example with 3 targets and index 2 selected: i = 3 is not below 3,
	/// so index 0 is chosen. With no selection, or a selection not in the list (IndexOf -1), the
	/// first target is chosen.
	/// </summary>
	private void MoveDown()
	{
		int index = 0;
		if (_selectedElement != null)
		{
			int i = keyTargets.IndexOf(_selectedElement) + 1;
			if (i < keyTargets.Count)
				index = i;
		}
		SelectedElement = keyTargets[index];
		_pane.OpenTicks = DateTime.UtcNow.Ticks;
	}

	private void MoveUp()
	{
		// Mirrors MoveDown: with no selection, the first target selected or a selection not in the
		// list (i = -2), the last target is chosen.
		int index = keyTargets.Count - 1;
		if (_selectedElement != null)
		{
			int i = keyTargets.IndexOf(_selectedElement) - 1;
			if (i >= 0)
				index = i;
		}
		SelectedElement = keyTargets[index];
		_pane.OpenTicks = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// Only a combo box item can be dropped down or focused; any other selection gives false here
	/// and in IsMenuFocused.
	/// </summary>
	private bool IsDroppedDown()
	{
		RibbonComboBoxItem m = _selectedElement as RibbonComboBoxItem;
		return m != null && m.IsDroppedDown;
	}

	private bool IsMenuFocused()
	{
		RibbonComboBoxItem m = _selectedElement as RibbonComboBoxItem;
		return m != null && m.IsEditable && ((Control)m.TextBox).Focused;
	}
}
