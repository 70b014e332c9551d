/*
 * Handles keyboard and mouse-hover navigation in the application menu drop-down, and lays out the
 * submenu panel that opens over its recent-items pane. When the drop-down opens, NotifyOpened puts
 * the visible, enabled items into m_popupElements in a fixed order: left-pane buttons, then
 * recent-pane groups, then bottom-pane buttons. The three counters mark where each section ends,
 * so GetButtonCategory can classify an item by its index alone. Arrow, Home, End, Enter and Escape
 * keys move or act on the hot element through SelectedElement, and HotStateChanged handlers keep
 * that same hot element in step with the mouse. ApplicationMenuLayout sizes a submenu to cover the
 * recent pane, and can grow it to fit its content within the screen's working area.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using C1.Framework;
using C1.Win.Ribbon;

#region Popup and Dropdown

/// <summary>
/// Drop-down form for the application menu button; it tracks one hot element and moves it between
/// the menu's left, recent and bottom panes.
/// </summary>
internal class RibbonDropDownNavigator : RibbonDropDownForm
{
	private AppMenuDropDownPane m_ribbonDropDown;
	/// <summary>
	/// Navigable items in section order; index ranges are [0, buttons), [buttons, buttons+groups)
	/// and the rest for bottom-pane buttons, so the order of insertion in NotifyOpened must be
	/// kept.
	/// </summary>
	private List<IRibbonElement> m_popupElements = new List<IRibbonElement>();
	/// <summary>
	/// Isolated children of recent-pane groups; they are reachable by arrows but sit outside the
	/// index ranges, so GetButtonCategory checks them separately.
	/// </summary>
	private List<IRibbonElement> m_modalPopupElements = new List<IRibbonElement>();
	/// <summary>
	/// Section sizes counted while filling m_popupElements; every index calculation in this class
	/// depends on them matching the list.
	/// </summary>
	private int _shadowedButtonsCount;
	private int _shadowedGroupsCount;
	private int _shadowedButtonMenuItemCount;
	/// <summary>
	/// Records the drop-down last opened by OpenDropDown.
	/// </summary>
	private C1.Win.Ribbon.XRibbonDropDownBase m_timerOpenDropDown;
	/// <summary>
	/// Current hot element, either selected by keys or hovered by the mouse; read and written
	/// through SelectedElement.
	/// </summary>
	private object m_hotElement;

	public RibbonDropDownNavigator(AppMenuButton owner)
		: base(owner)
	{
		m_ribbonDropDown = (AppMenuDropDownPane)((XRibbonDropDownBase)owner).DropDownPane;
		CanActivate = true;
		ReturnFocus = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
	}

	internal void SelectElement(XRibbonElement el)
	{
		m_hotElement = null; // *** need this so that change event will be triggered
		SelectedElement = el;
	}

	/// <summary>
	/// Places the drop-down at the owner button, opening upward when there is no room below, or
	/// filling the parent form when embedded.
	/// </summary>
	protected override void PositionPopup(ref int x, ref int y, ref int cx, ref int cy, Rectangle ownerBounds)
	{
		View.AutoSizeElement = AutoSizeElement.Width;

		Rectangle adjBounds = ownerBounds;
		Rectangle workingArea = Screen.FromRectangle(adjBounds).WorkingArea;

		AppMenuButton owner = (AppMenuButton)RibbonDropDown;

		// The width comes from the pane's logical width, scaled to device units; cy is used as
		// passed in.
		cx = LogicalToDeviceUnits(m_ribbonDropDown.PaneWidth);
		int dropDownBorderAdjustment = 0;
		int dropDownTaskbarAdjustment = 0;
		if (!m_ribbonDropDown.IsCompactAppearance)
		{
			// In the non-compact appearance the top is raised by the owner's height, so the pane
			// starts level with the button instead of below it.
			dropDownTaskbarAdjustment = owner.Height;
		}
		// Right-to-left aligns the right edges: with adjBounds.Right 500 and cx 300, x is 200.
		x = owner.IsRightToLeft ? adjBounds.Right + dropDownBorderAdjustment - cx : adjBounds.X - dropDownBorderAdjustment;
		y = adjBounds.Bottom - dropDownTaskbarAdjustment;
		// When our new bottom edge is below the bottom edge of the working area ...
		if ((y + cy) > workingArea.Bottom)
		{
			// adjust the drop-down display so that it displays above the owner button instead
			m_ribbonDropDown.AppButton.Visible = false;
			// The pane goes above the owner and moves down 1 device unit; it is then clamped so it
			// never starts above the working area.
			y = adjBounds.Top - cy;
			y = y + LogicalToDeviceUnits(1);
			if (y < workingArea.Top)
			{
				y = workingArea.Top;
			}
		}
		else
		{
			m_ribbonDropDown.AppButton.Visible = true;
		}

		// An embedded drop-down ignores the position worked out above and takes the parent form's
		// whole client area.
		if (IsEmbedded)
		{
			x = 0;
			y = 0;
			cx = ParentForm.ClientRectangle.Width;
			cy = ParentForm.ClientRectangle.Height - y;
		}
	}

	/// <summary>
	/// Rebuilds the navigation lists and counters on each open and subscribes to hover changes of
	/// every listed item.
	/// </summary>
	protected override void NotifyOpened()
	{
		m_popupElements.Clear();
		m_modalPopupElements.Clear();
		_shadowedButtonsCount = 0;
		_shadowedGroupsCount = 0;
		_shadowedButtonMenuItemCount = 0;
		// Only visible and enabled children are added, so hidden or disabled items are skipped by
		// the arrow keys.
		foreach (Element e in m_ribbonDropDown.LeftPane.Children)
		{
			if (e.Visible && e.Enabled)
			{
				// Add buttons and dropdown buttons to the list.
				if (e is XRibbonButton || e is XRibbonDropDownBase)
				{
					XRibbonElement b = (XRibbonElement)e;
					m_popupElements.Add((IRibbonElement)b);
					_shadowedButtonsCount++;
					b.HotStateChanged += new EventHandler(this.OnPopupElementStateChange);
				}
				// Extract toggle buttons from groups and add them to the list.
				else if (e is CollapsibleGroupElement)
				{
					foreach (XRibbonToggleButton e1 in ((CollapsibleGroupElement)e).Children)
					{
						m_popupElements.Add((IRibbonElement)e1);
						_shadowedButtonsCount++;
						e1.HotStateChanged += new EventHandler(this.OnPopupElementStateChange);
					}
				}
			}
		}

		// A recent-pane group must also be hit-testable to be listed; its isolated children go to
		// the modal list, not the main one.
		foreach (ElementContainer group in m_ribbonDropDown.RecentPane.Children)
		{
			if (group.Visible && group.Enabled && group.HitTestable)
			{
				group.HotStateChanged += new EventHandler(this.OnPopupElementStateChange);
				m_popupElements.Add((IRibbonElement)group);
				_shadowedGroupsCount++;
				foreach (XRibbonElement groupChild in group.Children)
				{
					if (groupChild.GetFlags(Element.ElementFlags.Isolated))
					{
						groupChild.HotStateChanged += new EventHandler(this.OnPopupElementStateChange);
						m_modalPopupElements.Add((IRibbonElement)groupChild);
					}
				}
			}
		}

		// The cast assumes every bottom-pane child is an XRibbonButton.
		foreach (XRibbonButton b in m_ribbonDropDown.BottomPane.Children)
		{
			if (b.Visible && b.Enabled)
			{
				b.HotStateChanged += new EventHandler(this.OnPopupElementStateChange);
				m_popupElements.Add((IRibbonElement)b);
				_shadowedButtonMenuItemCount++;
			}
		}

		// Starts with no hot element; the first Up or Down press then picks the last or the first
		// item.
		ClearHot();

		base.NotifyOpened();
	}

	/// <summary>
	/// Clears the hot element and removes the handlers added in NotifyOpened from the items in
	/// m_popupElements, so the next open does not subscribe them twice.
	/// </summary>
	protected override void NotifyHidden()
	{
		base.NotifyHidden();

		ClearHot();

		for (int i = 0; i < m_popupElements.Count; i++)
		{
			XRibbonElement elem = m_popupElements[i] as XRibbonElement;
			if (elem != null)
				elem.HotStateChanged -= OnPopupElementStateChange;
		}
	}

	/// <summary>
	/// The base handler runs first; keys it handles, or any key while key tips show, are not
	/// navigated here.
	/// </summary>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		bool rtol = RibbonDropDown.IsRightToLeft;

		base.OnKeyDown(e);

		if (e.Handled || AreKeyTipsVisible)
			return;

		switch (e.KeyCode)
		{
			case Keys.Up:
				MoveHotUp();
				e.Handled = true;
				break;

			case Keys.Down:
				MoveHotDown();
				e.Handled = true;
				break;

			// Left and Right swap meaning in right-to-left layout, so Left always moves toward the
			// visual left.
			case Keys.Left:
				if (!rtol)
				{
					if (MovePrevGroup())
						e.Handled = true;
				}
				else
				{
					if (MoveNextGroup())
						e.Handled = true;
				}
				break;

			case Keys.Right:
				if (!rtol)
				{
					if (MoveNextGroup())
						e.Handled = true;
				}
				else
				{
					if (MovePrevGroup())
						e.Handled = true;
				}
				break;

			case Keys.Home:
				MoveHotToFirstGroup();
				e.Handled = true;
				break;

			case Keys.End:
				MoveHotToLastGroup();
				e.Handled = true;
				break;

			case Keys.Space:
				if (BaseToggle())
					e.Handled = true;
				break;

			case Keys.Enter:
				if (Execute())
					e.Handled = true;
				break;

			// An embedded menu clears IsClosing before the close request.
			case Keys.Escape:
				if (IsEmbedded) IsClosing = false;
				CloseDropDown(false);
				e.Handled = true;
				break;
		}
	}

	/// <summary>
	/// Typed characters act as mnemonics for the menu's elements; control characters and space are
	/// ignored.
	/// </summary>
	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);

		if (e.Handled || AreKeyTipsVisible || e.KeyChar <= ' ')
			return;

		// Check for Mnemonic:
		IMnemonicElement element = Element.FindMnemonic(m_ribbonDropDown, e.KeyChar);
		if (element != null)
		{
			ClearHot();
			e.Handled = element.HandleMnemonic();
		}
	}

	/// <summary>
	/// Always returns false, so Space is never marked handled here.
	/// </summary>
	private bool BaseToggle()
	{
		return false;
	}


	/// <summary>
	/// Enter on a primary XRibbonMenu opens its drop-down and reports handled; otherwise a button,
	/// split button, combo item or group under the hot element is clicked, and false is returned.
	/// </summary>
	private bool Execute()
	{
		XRibbonElement hotElem = SelectedElement as XRibbonElement;

		XRibbonMenu menuItem = hotElem as XRibbonMenu;
		if (menuItem is XRibbonMenu)
		{
			menuItem = (XRibbonMenu)hotElem;
			if (GetButtonCategory(menuItem) == ElementGroup.Primary)
			{
				OpenDropDown(menuItem);
				return true;
			}
		}

		if (m_hotElement is XRibbonButton ||
			m_hotElement is XRibbonSplitButton ||
			m_hotElement is RibbonComboBoxItem ||
			m_hotElement is ElementContainer)
			((XRibbonElement)m_hotElement).OnClickInternal();

		return false;
	}

	/// <summary>
	/// Left move: a bottom item steps to the previous bottom item; a group item jumps to a
	/// left-pane button at the same height; a left-pane button jumps to the nearest recent group.
	/// </summary>
	private bool MovePrevGroup()
	{
		bool handled = false;

		Element elem = (SelectedElement as Element);
		if (elem != null)
		{
			switch (GetButtonCategory(elem))
			{
				case ElementGroup.Other:
					ShiftHot(-1);
					handled = true;
					break;

				case ElementGroup.Secondary:
					// An isolated child goes to the level of its group; for split buttons and
					// menus this opens their drop-down.
					if (elem.Parent is ElementContainer)
						MoveHotToGroupChildNearBottom(elem.Parent, false);
					else
						MoveHotToGroupChild(elem);
					handled = true;
					break;

				case ElementGroup.Primary:
					MoveHotToGroupChildNearBottom(elem, true);
					handled = true;
					break;
			}
		}

		return handled;
	}

	/// <summary>
	/// Right move, the mirror of MovePrevGroup; a primary split button or menu opens its drop-down
	/// instead of moving.
	/// </summary>
	private bool MoveNextGroup()
	{
		bool handled = false;

		Element elem = (SelectedElement as Element);
		if (elem != null)
		{
			switch (GetButtonCategory(elem))
			{
				case ElementGroup.Other:
					ShiftHot(1);
					handled = true;
					break;

				case ElementGroup.Secondary:
					if (elem is ElementContainer)
						MoveHotToGroupChildNearBottom(elem, true);
					else
					{
						if (elem.Parent is ElementContainer)
							elem = elem.Parent;
						MoveHotToGroupChild(elem);
					}
					handled = true;
					break;

				case ElementGroup.Primary:
					MoveHotToGroupChildNearBottom(elem, false);
					handled = true;
					break;
			}
		}

		return handled;
	}

	/// <summary>
	/// Steps within the bottom pane with wraparound; with 3 buttons, 2 groups and 4 bottom items,
	/// list index 6 gives 6-5+1 = 2, so the third bottom child.
	/// </summary>
	private void ShiftHot(int offset)
	{
		int index = m_popupElements.IndexOf(SelectedElement as IRibbonElement) - (_shadowedGroupsCount + _shadowedButtonsCount) + offset;
		// A negative index, including an element not in the list, wraps to the last bottom item.
		if (index < 0)
			index = _shadowedButtonMenuItemCount - 1;
		else
			index %= _shadowedButtonMenuItemCount;

		// Indexes BottomPane.Children directly, so list positions and child positions must match.
		if (index >= 0)
			SelectedElement = m_ribbonDropDown.BottomPane.Children[index];
	}

	/// <summary>
	/// Home and End act only when a left-pane child is hot, and pick the first or last left-pane
	/// child, or the first button inside a collapsible group.
	/// </summary>
	private void MoveHotToFirstGroup()
	{
		if (SelectedElement == null)
			return;

		if (m_ribbonDropDown.LeftPane.Children.Contains(SelectedElement))
		{
			Element first = m_ribbonDropDown.LeftPane.Children[0];
			if (first is XRibbonButton ||
				first is XRibbonDropDownBase)
			{
				SelectedElement = first;
			}
			else if (first is CollapsibleGroupElement)
			{
				CollapsibleGroupElement box = (first as CollapsibleGroupElement);
				SelectedElement = box.Children[0];
			}
		}
	}

	private void MoveHotToLastGroup()
	{
		if (SelectedElement == null)
			return;

		if (m_ribbonDropDown.LeftPane.Children.Contains(SelectedElement))
		{
			int count = m_ribbonDropDown.LeftPane.Children.Count;
			Element last = m_ribbonDropDown.LeftPane.Children[count - 1];
			if (last is XRibbonButton ||
				last is XRibbonDropDownBase)
			{
				SelectedElement = last;
			}
			else if (last is CollapsibleGroupElement)
			{
				CollapsibleGroupElement box = (last as CollapsibleGroupElement);
				SelectedElement = box.Children[0];
			}
		}
	}

	/// <summary>
	/// Up moves to the previous listed item and wraps from the first to the last.
	/// </summary>
	private void MoveHotUp()
	{
		if (m_popupElements.Count == 0)
			return;

		if (SelectedElement == null)
		{
			SelectedElement = m_popupElements[m_popupElements.Count - 1];
			return;
		}

		Element elem = SelectedElement as Element;
		if (elem.Parent is ElementContainer)
		{
			// Inside a recent group, Up goes to the previous group's first isolated child when
			// that group exists; otherwise it continues from the parent group.
			int index = m_popupElements.IndexOf(elem.Parent as IRibbonElement);
			if (index > _shadowedButtonsCount)
			{
				ElementContainer grp = (ElementContainer)m_popupElements[index - 1];
				foreach (XRibbonElement subElem in grp.Children)
				{
					if (subElem.GetFlags(Element.ElementFlags.Isolated))
					{
						SelectedElement = subElem;
						return;
					}
				}
			}
			elem = elem.Parent;
		}

		int i = m_popupElements.IndexOf(elem as IRibbonElement) - 1;

		if (i < 0)
			i = m_popupElements.Count - 1;

		SelectedElement = m_popupElements[i];
	}

	/// <summary>
	/// Down is the mirror of MoveHotUp: it goes to the next item, wraps to the first, and enters
	/// the next group's isolated child when there is one.
	/// </summary>
	private void MoveHotDown()
	{
		if (m_popupElements.Count == 0)
			return;

		if (SelectedElement == null)
		{
			SelectedElement = m_popupElements[0];
			return;
		}

		Element elem = SelectedElement as Element;
		if (elem.Parent is ElementContainer)
		{
			int parentIndex = m_popupElements.IndexOf(elem.Parent as IRibbonElement);
			// The bound keeps parentIndex + 1 inside the group section of the list.
			if (parentIndex < _shadowedButtonsCount + _shadowedGroupsCount - 1)
			{
				ElementContainer grp = (ElementContainer)m_popupElements[parentIndex + 1];
				foreach (XRibbonElement subElem in grp.Children)
				{
					if (subElem.GetFlags(Element.ElementFlags.Isolated))
					{
						SelectedElement = subElem;
						return;
					}
				}
			}
			elem = elem.Parent;
		}

		int i = m_popupElements.IndexOf(elem as IRibbonElement) + 1;

		if (i > m_popupElements.Count - 1)
			i = 0;

		SelectedElement = m_popupElements[i];
	}

	/// <summary>
	/// Classification by position in m_popupElements: Primary for left-pane buttons, Secondary for
	/// recent groups and their isolated children, Other for the rest.
	/// </summary>
	private enum ElementGroup
	{
		Primary, Secondary, Other, Reserved
	}

	private ElementGroup GetButtonCategory(Element elem)
	{
		int index = m_popupElements.IndexOf(elem as IRibbonElement);
		if (index >= 0)
		{
			if (index < _shadowedButtonsCount)
			{
				return ElementGroup.Primary;
			}
			else if (index < _shadowedButtonsCount + _shadowedGroupsCount)
			{
				return ElementGroup.Secondary;
			}
		}
		else if (m_modalPopupElements.Contains(elem as IRibbonElement))
		{
			return ElementGroup.Secondary;
		}

		return ElementGroup.Other;
	}

	/// <summary>
	/// Picks the first hit-testable recent group whose bottom lies below the top of the given
	/// element, which is its isolated child when moveIsolated is true.
	/// </summary>
	private void MoveHotToGroupChildNearBottom(Element group, bool moveIsolated)
	{
		if (!moveIsolated)
		{
			// Without moveIsolated, a split button or menu opens its drop-down instead of moving
			// the hot element.
			if (group is XRibbonSplitButton || group is XRibbonMenu)
			{
				OpenDropDown(group);
				return;
			}
		}

		Rectangle groupBounds = group.GetBounds(m_ribbonDropDown);

		int k;
		int to = _shadowedButtonsCount + _shadowedGroupsCount;
		Element targetElem = group;
		// If no group qualifies, the loop ends on the last group scanned; with no groups at all,
		// the element itself stays hot.
		for (k = _shadowedButtonsCount; k < to; k++)
		{
			targetElem = m_popupElements[k] as Element;

			if (targetElem.HitTestable)
			{
				if (targetElem.GetBounds(m_ribbonDropDown).Bottom > groupBounds.Top)
				{
					if (moveIsolated && targetElem is ElementContainer)
					{
						foreach (XRibbonElement subElem in ((ElementContainer)targetElem).Children)
						{
							if (subElem.GetFlags(Element.ElementFlags.Isolated))
							{
								targetElem = subElem;
								break;
							}
						}
					}
					break;
				}
			}
		}

		SelectedElement = targetElem;
	}

	/// <summary>
	/// Picks the first hit-testable left-pane button whose top lies below the group's top, or the
	/// last left-pane button if none does.
	/// </summary>
	private void MoveHotToGroupChild(Element group)
	{
		Rectangle groupBounds = group.GetBounds(m_ribbonDropDown);

		int k;
		int to = _shadowedButtonsCount;
		Element targetElem = group;
		for (k = 0; k < to; k++)
		{
			targetElem = m_popupElements[k] as Element;

			if (targetElem.HitTestable)
			{
				if (targetElem.GetBounds(m_ribbonDropDown).Top > groupBounds.Top)
				{
					break;
				}
			}
		}

		SelectedElement = targetElem;
	}

	/// <summary>
	/// Toggles the element's drop-down and, when the child panel is showing and has navigable
	/// elements, makes the first one active.
	/// </summary>
	private void OpenDropDown(Element elem)
	{
		XRibbonDropDownBase ddb = elem as XRibbonDropDownBase;
		m_timerOpenDropDown = ddb;
		ddb.ToggleDropDown();
		DropDownPanel child = ddb.DropDownForm as DropDownPanel;
		if (child != null && child.Visible && child.NavigableElements.Count > 0)
			child.ActiveElement = child.NavigableElements[0];
	}

	/// <summary>
	/// Follows mouse hover: when the hot element loses hover it is cleared, and when another item
	/// gains hover it becomes hot. IsSuspended drops events raised while the hot state is being
	/// changed.
	/// </summary>
	private void OnPopupElementStateChange(object sender, System.EventArgs e)
	{
		if (IsSuspended)
			return;

		Element element = sender as Element;
		if (element == m_hotElement && !element.IsHot)
		{
			IsSuspended = true;
			SetHot(false);
			m_hotElement = null;
			IsSuspended = false;
		}
		else
		{
			// Clear, then repaint, if mouse over a new element
			if (element != m_hotElement && element.IsHot)
			{
				IsSuspended = true;
				SetHot(false);
				m_hotElement = element;
				SetHot(true);
				IsSuspended = false;
			}
		}
	}

	/// <summary>
	/// Sets the hot state on the part that draws it: the inner button, the split button's button
	/// element, the drop-down's check button, or the group itself. The first type that matches is
	/// used.
	/// </summary>
	private void SetHot(bool status)
	{
		if (m_hotElement != null)
		{
			if (m_hotElement is XRibbonButton)
				XRibbonElement.SetHotSilently(((XRibbonButton)m_hotElement).Button, status);
			else if (m_hotElement is XRibbonSplitButton)
				XRibbonElement.SetHotSilently(((XRibbonSplitButton)m_hotElement).ButtonElement, status);
			else if (m_hotElement is XRibbonDropDownBase)
				XRibbonElement.SetHotSilently(((XRibbonDropDownBase)m_hotElement).CheckButton, status);
			else if (m_hotElement is ElementContainer)
				XRibbonElement.SetHotSilently((ElementContainer)m_hotElement, status);
		}
	}

	/// <summary>
	/// Setting a different value moves the hot state from the old element to the new one while
	/// hover events are suspended.
	/// </summary>
	internal object SelectedElement
	{
		get { return m_hotElement; }
		set
		{
			if (value != m_hotElement)
			{
				IsSuspended = true;
				SetHot(false);
				m_hotElement = value;
				SetHot(true);
				IsSuspended = false;
			}
		}
	}

	private void ClearHot()
	{
		SetHot(false);
		m_hotElement = null;
	}
}


#endregion Popup and Dropdown Classes



#region Applicationmenu related Popup and Dropdown classes


/// <summary>
/// Drop-down panel for application menu submenus, laid out over the recent-items pane of the open
/// menu.
/// </summary>
internal class ApplicationMenuLayout : DropDownPanel
{
	public ApplicationMenuLayout(XRibbonDropDownBase owner) : base(owner)
	{
	}

	/// <summary>
	/// Positions the panel over the recent pane of the active parent popup; with no active popup,
	/// the position and size are left as passed. Always returns true.
	/// </summary>
	protected override bool TryLayoutOverride(ref int x, ref int y, ref int cx, ref int cy, Rectangle ownerBounds)
	{
		View.AutoSizeElement = AutoSizeElement.Both;

		RibbonDropDownForm parentPop = RibbonDropDown.ActiveElement;
		if (parentPop != null)
		{
			ApplicationMenuHandle owner = ((RibbonControl2)((IRibbonElement)RibbonDropDown).RibbonItem.RibbonControl).ApplicationMenu;

			Element anchor = owner.AppMenuElement.Pane.RecentPane;
			Rectangle anchorBounds = parentPop.View.GetBounds(anchor);
			anchorBounds = parentPop.View.RectangleToScreen(anchorBounds);
			// The screen rectangle moves up and left by 1 and loses 2 from width and height:
			// (100,200,400,300) becomes (99,199,398,298).
			anchorBounds.X -= 1;
			anchorBounds.Y -= 1;
			anchorBounds.Width -= 2;
			anchorBounds.Height -= 2;
			ScrollablePanel cont = Layout.StackScrollPanel;
			// Scrolling is reset so the content starts at the top every time the panel is laid
			// out.
			cont.ScrollPosition = Point.Empty;
			Layout.ScrollStack.Width = anchorBounds.Width;
			cont.Width = anchorBounds.Width;

			x = anchorBounds.X;
			y = anchorBounds.Y;
			cx = anchorBounds.Width + 4; // +4 because this is padded in panelborder

			// Without the extended height, the panel is exactly the recent pane's size.
			if (owner.AllowExtendedSubmenuHeight == false)
			{
				Layout.Size = anchorBounds.Size;
				cy = anchorBounds.Height + 4; // +4 because this is padded in panelborder
			}
			else
			{
				Layout.Width = anchorBounds.Width;
				// Height -1 lets the stack measure its own preferred height. It is laid out before
				// and after ApplyStyle, so the measured height reflects the applied styles.
				cont.Height = -1;
				using (var g = View.CreateGraphics())
					cont.Layout(g);
				ApplyStyle();
				using (var g = View.CreateGraphics())
					cont.Layout(g);
				var prefHeight = cont.Height;

				// The panel is never shorter than the recent pane; it grows only when its content
				// needs more.
				if (prefHeight < anchorBounds.Height)
				{
					Layout.Height = anchorBounds.Height;
					cy = anchorBounds.Height + 4; // +4 because this is padded in panelborder
				}
				else
				{
					Layout.Height = prefHeight;
					cy = prefHeight + 4;
					// Making sure that the appmenu's extended submenus doesn't ge placed outside the visible screen
					var workingArea = Screen.FromRectangle(ownerBounds).WorkingArea;
					// Clipped at the screen bottom: with y 199, preferred height 700 and
					// working-area bottom 800, cy shrinks from 704 to 601 and the layout height to
					// 597.
					if (y + cy > workingArea.Bottom)
					{
						cy = workingArea.Bottom - y;
						Layout.Height = cy - 4;
					}
				}
			}
		}

		return true;
	}

}


#endregion Popup and Dropdown Related to ApplicationMenu
