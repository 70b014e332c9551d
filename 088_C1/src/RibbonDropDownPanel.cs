/*
 * Shows an application-button backstage pane as an embedded drop-down form that fills its parent
 * form's client area, and drives keyboard navigation over the pane's selectable items. Each time
 * it opens, it rebuilds the item list from the app button and the pane's left and extra left
 * items, and subscribes to the items from those two lists. It then selects an already selected
 * visible, enabled item, or else the first selectable one. `_ia` tracks the current item, and both
 * `SelectButton` and `OnItemSelected` clear the previous item's selection, so one item stays
 * selected. The nested view sends non-client mouse messages to the pane's caption buttons and
 * makes the caption row hit-test transparent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Util.Win;
using System.Diagnostics.CodeAnalysis;

internal class RibbonDropDownPanel : RibbonDropDownForm
{
	RibbonBackstagePane _pane;
	ISelectableItem _ia;
	/// <summary>
	/// Holds the app button first, then left items, then extra left items; this order, filtered by
	/// `Buttons`, is the order used by Up, Down, Home and End.
	/// </summary>
	List<ISelectableItem> _items = new List<ISelectableItem>();

	public RibbonDropDownPanel(AppButtonDropDown ri)
		: base(ri)
	{
		_pane = (RibbonBackstagePane)((XRibbonDropDownBase)ri).DropDownPane;
		((DropDownView)View).Host = _pane;
		CanActivate = true;
		ReturnFocus = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
		IsClosing = true;
		IsEmbedded = true;
	}

	/// <summary>
	/// Returning true means the panel covers the parent form's whole client rectangle.
	/// </summary>
	protected override bool TryLayoutOverride(ref int l, ref int t, ref int w, ref int h, Rectangle rcRibbon)
	{
		View.AutoSizeElement = AutoSizeElement.Both;
		l = this.ParentForm.ClientRectangle.X;
		t = this.ParentForm.ClientRectangle.Y;
		w = this.ParentForm.ClientRectangle.Width;
		h = this.ParentForm.ClientRectangle.Height;
		return true;
	}

	protected override void OnDpiChangedAfterParent(EventArgs e)
	{
		base.OnDpiChangedAfterParent(e);
		if (this.Visible)
		{
			this.PositionToItem();
			this.ApplyStyle();
		}
	}

	protected override bool UsesRoundedCorners
	{
		get { return false; }
	}

	internal override XView CreateView()
	{
		return new DropDownView();
	}

	protected override void NotifyOpened()
	{
		_items.Clear();
		_items.Add((ISelectableItem)_pane.AppButton);
		AppendButtons(_pane.LeftItems.Children);
		AppendButtons(_pane.LeftExtraItems.Children);
		// `SelectButton` is passed false here, so opening does not call `AddElementChangesWidth`;
		// that call is made only during keyboard navigation.
		var tab = Buttons.FirstOrDefault(x => x.IsSelected);
		if (tab != null)
		{
			SelectButton(tab, false);
			tab.Reset();
		}
		else
		{
			tab = Buttons.FirstOrDefault(x => x.CanSelect);
			if (tab != null)
			{
				SelectButton(tab, false);
				tab.Reset();
			}
		}
		base.NotifyOpened();
	}

	protected override void OnClosing(CancelEventArgs e)
	{
		BackstageViewHost dd_ci = RibbonDropDown.RibbonItem as BackstageViewHost;
		if (dd_ci != null)
		{
			dd_ci.OnCloseUp(e);
		}
		base.OnClosing(e);
	}

	protected override void NotifyHidden()
	{
		base.NotifyHidden();
		if (_ia != null)
		{
			_ia.IsSelected = false;
			_ia = null;
		}
		// The list is rebuilt and handlers are added again on the next open, so they are removed
		// here to avoid duplicate subscriptions.
		foreach (ISelectableItem ib in _items)
		{
			ib.ItemSelected -= OnItemSelected;
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		var isRTL = RibbonDropDown.IsRightToLeft;
		base.OnKeyDown(e);
		// Keys are handled only if the base class left them unhandled and key tips are not shown.
		if (!e.Handled && !AreKeyTipsVisible)
		{
			switch (e.KeyCode)
			{
				case Keys.IMEConvert:
				case Keys.IMENonconvert:
				case Keys.IMEAccept:
				case Keys.IMEModeChange:
				case Keys.PageUp:
				case Keys.PageDown:
					break;
				case Keys.Space:
					if (ActivateItem())
						e.Handled = true;
					break;
				case Keys.Enter:
					if (ActivateItem())
						e.Handled = true;
					break;
				case Keys.Escape:
					IsClosing = false;
					CloseDropDown(false);
					e.Handled = true;
					break;
				case Keys.Up:
					if (SelectUp())
						e.Handled = true;
					break;
				case Keys.Down:
					if (SelectDown())
						e.Handled = true;
					break;
				// Left enters the current item only in right-to-left layout, and Right does so
				// only in left-to-right layout.
				case Keys.Left:
					if (isRTL && SelectItem())
						e.Handled = true;
					break;
				case Keys.Right:
					if (!isRTL && SelectItem())
						e.Handled = true;
					break;
				case Keys.Home:
					if (SelectFirst())
						e.Handled = true;
					break;
				case Keys.End:
					if (SelectLast())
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
			// Space and control characters skip the mnemonic lookup.
			if (e.KeyChar > ' ')
			{
				IMnemonicElement me = C1.Framework.Element.FindMnemonic(_pane, e.KeyChar);
				if (me != null)
					e.Handled = me.HandleMnemonic();
			}
		}
	}

	IEnumerable<ISelectableItem> Buttons
	{
		get
		{
			// The filter runs again on every enumeration, so visibility and enabled state are read
			// live; items that are not an `Element` never appear.
			return _items.Where(x => x is Element && ((Element)x).Visible && ((Element)x).Enabled);
		}
	}

	void AppendButtons(ElementList l)
	{
		foreach (Element e in l)
		{
			ISelectableItem ib = e as ISelectableItem;
			if (ib != null)
			{
				ib.ItemSelected += OnItemSelected;
				_items.Add(ib);
			}
		}
	}

	void OnItemSelected(object sender, EventArgs e)
	{
		// Only a backstage tab also changes the pane's selected item; any item sender still
		// becomes the current item.
		var rti = sender as BackstageTabElement;
		if (rti != null)
			_pane.SetSelectedItem(rti);

		var menuItem = sender as ISelectableItem;
		if (_ia != menuItem)
		{
			if (_ia != null)
				_ia.IsSelected = false;
			_ia = menuItem;
		}
	}

	bool ActivateItem()
	{
		(_ia as XRibbonButton)?.OnClickInternal();
		return Select();
	}

	bool SelectItem()
	{
		return Select();
	}

	bool SelectFirst()
	{
		if (!Buttons.Any())
			return false;
		// When the current item can be selected and `IsFocusable2` is true, this returns false and
		// the key is left unhandled.
		if (_ia != null && _ia.CanSelect && _ia.IsFocusable2)
			return false;
		// If `Select` resets the current item, this returns false and selection does not move.
		return !Select() && SelectButton(Buttons.FirstOrDefault(), true);
	}

	bool SelectLast()
	{
		if (!Buttons.Any())
			return false;
		if (_ia != null && _ia.CanSelect && _ia.IsFocusable2)
			return false;
		return !Select() && SelectButton(Buttons.LastOrDefault(), true);
	}

	bool SelectDown()
	{
		if (!Buttons.Any())
			return false;
		if (_ia != null && _ia.CanSelect && _ia.IsFocusable2)
			return false;
		if (_ia == null)
		{
			SelectButton(Buttons.First(), true);
			return true;
		}
		List<ISelectableItem> l = Buttons.ToList();
		// Wraps around: with 3 buttons and `_ia` at index 2, i becomes 3 and then 0. If `_ia` is
		// now hidden, `IndexOf` gives -1, so i becomes 0.
		int i = l.IndexOf(_ia) + 1;
		if (i > l.Count - 1)
			i = 0;
		return SelectButton(l[i], true);
	}

	bool SelectUp()
	{
		if (!Buttons.Any())
			return false;
		if (_ia != null && _ia.CanSelect && _ia.IsFocusable2)
			return false;
		if (_ia == null)
		{
			SelectButton(Buttons.Last(), true);
			return true;
		}
		List<ISelectableItem> l = Buttons.ToList();
		// With `_ia` at index 0, or missing (-1 gives -2), i falls below 0 and wraps to the last
		// button.
		int i = l.IndexOf(_ia) - 1;
		if (i < 0)
			i = l.Count - 1;
		return SelectButton(l[i], true);
	}

	bool Select()
	{
		// Resets the current item only when it can be selected but `IsFocusable2` is false, which
		// is the opposite test to the navigation guards.
		if (_ia != null && _ia.CanSelect && !_ia.IsFocusable2)
		{
			_ia.Reset();
			return true;
		}
		return false;
	}

	bool SelectButton(ISelectableItem ib, bool focus = false)
	{
		if (ib != _ia)
		{
			if (_ia != null)
				_ia.IsSelected = false;
			_ia = ib;
			if (focus)
				_pane.AddElementChangesWidth((Element)ib);
			var tab = ib as BackstageTabElement;
			// A tab that is already selected is pushed to the pane directly; any other item gets
			// `IsSelected` set to true.
			if (ib.IsSelected && tab != null)
				_pane.SetSelectedItem(tab);
			else
				ib.IsSelected = true;
			return true;
		}
		return false;
	}

	internal new class DropDownView : RibbonDropDownForm.DropDownView
	{
		/// <summary>
		/// These are the standard Win32 values for `WM_NCHITTEST`, `WM_NCMOUSEMOVE`,
		/// `WM_NCLBUTTONDOWN`, `WM_NCLBUTTONUP` and `HTTRANSPARENT`.
		/// </summary>
		const int WmNcHitTest = 0x84;
		const int WmNcMouseMove = 0xA0;
		const int WmNcLButtonDown = 0xA1;
		const int WmNcLButtonUp = 0xA2;
		const int HtTransparent = -1;

		internal void OnAutomationAttached()
		{
			OnMouseEnter(EventArgs.Empty);
		}

		RibbonBackstagePane _host;
		internal RibbonBackstagePane Host
		{
			get { return _host; }
			set { _host = value; }
		}

		[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg)
			{
				case WmNcLButtonUp:
					if (Host.CaptionButtons.OnNcLeftButtonUp(ref m))
						return;
					break;
				case WmNcLButtonDown:
					if (Host.CaptionButtons.OnNcLeftButtonDown(ref m))
						return;
					break;
				case WmNcMouseMove:
					if (Host.CaptionButtons.OnNcMouseMove(ref m))
						return;
					break;
				case WmNcHitTest:
					// The hit-test point in `LParam` is in screen coordinates, so it is converted
					// to client coordinates before `HitTest`.
					int x = C1.Util.Win.Win32.GET_X_LPARAM(m.LParam);
					int y = C1.Util.Win.Win32.GET_Y_LPARAM(m.LParam);
					Point pt = PointToClient(new Point(x, y));
					Element e = HitTest(pt);
					if (Host.IsCaptionRow(e))
					{
						// `HTTRANSPARENT` makes Windows pass the hit test to the window underneath
						// in the same thread, so the caption row acts as part of that window.
						m.Result = new IntPtr(HtTransparent);
						return;
					}
					// Over any other element, the caption buttons get a mouse-leave notification;
					// if they handle it, default processing is skipped.
					if (Host.CaptionButtons.OnNcMouseLeave(ref m))
						return;
					break;
			}

			base.WndProc(ref m);
		}
	}
}
