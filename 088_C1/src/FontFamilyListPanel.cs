/*
 * Single-column list of font family items that keeps one selection. Items are added in order, each
 * given its position as ItemIndex, and their ButtonPressed events route into SetSelectedItem,
 * which moves the pressed state and raises FontFamilyChanged. Keyboard helpers change
 * selectedIndex first and then select the child at that index. FinalizeUI runs once, unsubscribing
 * the items and releasing the tree.
 */
using System;
using System.Collections.Generic;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Input.Styles;
using C1.Win.Util;

internal class FontFamilyListPanel : ColumnPanel, IStyleHost, IDpiStyleable, IFontPickerView, INamedItem, IPreservedElement, IAccessibleElementsHolder
{
	/// <summary>
	/// Index of the selected child, or -1 when there is no selection; kept in step with
	/// selectedItem by SetSelectedItem.
	/// </summary>
	private int selectedIndex = -1;

	/// <summary>
	/// Number of items added through AddItem, used as the next item's index and as the bound for
	/// navigation.
	/// </summary>
	private int itemCount;

	private ComboBoxItemElement selectedItem;

	private bool isFinalized;

	public FontFamilyListPanel()
	{
		base.Style = new C1.Framework.Style
		{
			HorizontalAlignment = Alignment.Spread
		};
	}

	public ComboBoxItemElement SelectedItem
	{
		get
		{
			return this.selectedItem;
		}
		set
		{
			this.selectedItem = value;
		}
	}

	public string Label
	{
		get
		{
			if (this.selectedIndex > -1)
			{
				return SelectedItem.Label;
			}
			return string.Empty;
		}
		set
		{
			// Selects the first item with that label without raising FontFamilyChanged; an unknown
			// label yields null and clears the selection.
			this.SetSelectedItem(this.FindItem(value), false);
		}
	}

	public event EventHandler FontFamilyChanged;

	protected void SubscribeItem(ComboBoxItemElement item)
	{
		item.ButtonPressed += this.OnItemSelected;
	}

	protected void UnsubscribeItem(ComboBoxItemElement item)
	{
		item.ButtonPressed -= this.OnItemSelected;
	}

	protected void OnFontFamilyChanged(object sender, EventArgs e)
	{
		if (this.FontFamilyChanged != null)
		{
			this.FontFamilyChanged(this, e);
		}
	}

	protected void OnItemSelected(object sender, EventArgs e)
	{
		this.SetSelectedItem((ComboBoxItemElement)sender, true);
	}

	protected void SetSelectedItem(ComboBoxItemElement item, bool raiseEvent)
	{
		// Reselecting the current item does nothing, so no event is raised for it.
		if (this.selectedItem == item)
		{
			return;
		}
		if (this.selectedItem != null)
		{
			this.selectedItem.IsPressed = false;
		}
		this.selectedItem = item;
		if (this.selectedItem != null)
		{
			this.selectedItem.IsPressed = true;
			this.selectedIndex = this.selectedItem.ItemIndex;
		}
		else
		{
			this.selectedIndex = -1;
		}
		// Clicks and keyboard moves pass true; programmatic label changes pass false and stay
		// silent.
		if (raiseEvent)
		{
			this.OnFontFamilyChanged(this, EventArgs.Empty);
		}
	}

	public void SelectPrevious()
	{
		// Wraps from the first item, or from no selection, to the last: with 5 items, index 0
		// becomes 4.
		if (this.selectedIndex <= 0)
		{
			this.selectedIndex = this.itemCount - 1;
		}
		else
		{
			this.selectedIndex--;
		}
		this.SetSelectedItem((ComboBoxItemElement)(object)base.Children[this.selectedIndex], true);
	}

	public void SelectNext()
	{
		// Wraps from the last item to the first; with no selection, -1 increments to 0.
		if (this.selectedIndex == this.itemCount - 1)
		{
			this.selectedIndex = 0;
		}
		else
		{
			this.selectedIndex++;
		}
		this.SetSelectedItem((ComboBoxItemElement)(object)base.Children[this.selectedIndex], true);
	}

	public void MoveSelection(bool forward, int count, bool skipUnselected = false)
	{
		if (forward)
		{
			// With skipUnselected and no selection, the result gets one added before the clamp.
			// From -1 with a count of 9 it lands on 9.
			this.selectedIndex = Math.Min(this.selectedIndex + count + ((this.selectedIndex == -1 & skipUnselected) ? 1 : 0), this.itemCount - 1);
		}
		else
		{
			// Steps back by count but never below the first item: from 3 with a count of 9 the
			// result is 0.
			this.selectedIndex = Math.Max(this.selectedIndex - count, 0);
		}
		this.SetSelectedItem((ComboBoxItemElement)(object)base.Children[this.selectedIndex], true);
	}

	public void AddItem(FontCatalog.FontEntry entry, C1.Framework.Style style, C1.Framework.Style captionStyle, C1Icon icon, int height)
	{
		// The new item's index equals the current count, so ItemIndex matches its child position
		// while items are only added here.
		base.Children.Add(new ComboBoxItemElement(entry, this.itemCount, style, captionStyle, icon, height));
		// Subscribes the element just added, found at the position equal to the old count.
		this.SubscribeItem((ComboBoxItemElement)(object)base.Children[this.itemCount]);
		this.itemCount++;
	}

	protected ComboBoxItemElement FindItem(string label)
	{
		foreach (ComboBoxItemElement child in base.Children)
		{
			// Returns the first child whose label matches; a later duplicate label is never found.
			if (child.Label == label)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Reconfigures each existing child with the entry at the same position, so entries needs at
	/// least itemCount elements; the panel is then marked dirty.
	/// </summary>
	public void UpdateItems(int dpi, List<FontCatalog.FontEntry> entries)
	{
		for (int i = 0; i < this.itemCount; i++)
		{
			((ComboBoxItemElement)(object)base.Children[i]).Reconfigure(dpi, entries[i]);
		}
		SetDirty(true);
	}

	public new void ApplyStyle(C1.Win.Themes.BaseStyle style, int dpi)
	{
		FontPickerStyles fontPickerStyles = style as FontPickerStyles;
		if (fontPickerStyles != null)
		{
			// The panel's padding is cleared after the drop-down style is copied in, and the
			// result is scaled to the given DPI.
			fontPickerStyles.DropDown.ApplyToStyle(base.Style);
			base.Style.Padding = C1.Framework.Thickness.Empty;
			DpiHelper.ScaleToDPI(base.Style, dpi);
		}
		// The item style is applied only when the style provides one.
		ComboBoxItemStyle comboBoxItemStyle = this.GetItemStyle(style);
		if (comboBoxItemStyle != null)
		{
			foreach (object child in base.Children)
			{
				((ComboBoxItemElement)child).ApplyStyle((C1.Win.Themes.BaseStyle)comboBoxItemStyle, dpi);
			}
		}
	}

	protected ComboBoxItemStyle GetItemStyle(C1.Win.Themes.BaseStyle style)
	{
		FontPickerStyles fontPickerStyles = style as FontPickerStyles;
		return fontPickerStyles != null ? fontPickerStyles.DropDown.Item : null;
	}

	public bool IsFinalized
	{
		get
		{
			return this.isFinalized;
		}
		private set
		{
			this.isFinalized = value;
		}
	}

	protected override void FinalizeUI()
	{
		// The flag makes repeated calls do nothing, so items are unsubscribed and released only
		// once.
		if (!this.IsFinalized)
		{
			this.IsFinalized = true;
			base.FinalizeUI();
			foreach (ComboBoxItemElement child in base.Children)
			{
				this.UnsubscribeItem(child);
			}
			// Called on the panel itself, so the IPreservedElement check, which only applies to
			// children, does not stop the release.
			ElementExtensions2.ReleaseElement(this);
		}
	}

	List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
	{
		return base.Children.ToAccessibleList();
	}

	C1.Framework.Style IStyleHost.Style2
	{
		get
		{
			return base.Style;
		}
		set
		{
			base.Style = value;
		}
	}
}
