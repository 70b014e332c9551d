/*
 * Scrollable view for the font family list. The constructor fills a list panel from a font catalog
 * and installs it as the view's element; selection changes raised by the panel are re-raised with
 * this view as sender. Keyboard keys move the panel's selection and then scroll it into view,
 * while mouse moves set the hot item under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework.Accessibility;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class FontFamilyDropDownView : C1.Framework.XView, IFontPickerView, INamedItem, IDpiStyleable
{
	private FontFamilyListPanel panel;

	private float fontScale = PickerDefaults.DefaultFontScale;

	private int dpi;

	/// <summary>
	/// Last mouse location handled, used to ignore move events that report no actual movement.
	/// </summary>
	internal Point lastMousePosition;

	private bool keyboardNavigating;

	public event EventHandler FontFamilyChanged;

	private void OnPanelFontFamilyChanged(object sender, EventArgs e)
	{
		if (this.FontFamilyChanged != null)
		{
			this.FontFamilyChanged(this, e);
		}
	}

	public FontFamilyDropDownView(FontCatalog catalog)
	{
		BorderStyle = BorderStyle.None;
		ScrollBars = ScrollBars.Vertical;
		AutoSizeElement = C1.Framework.AutoSizeElement.Width;
		this.panel = new FontFamilyListPanel();
		foreach (FontCatalog.FontEntry item in catalog.FontEntries)
		{
			// Entries whose Category is ListSortMode.Ascending get the catalog's TrueTypeIcon;
			// every other entry gets OpenTypeIcon.
			if (item.Category == ListSortMode.Ascending)
			{
				this.panel.AddItem(item, catalog.ItemStyle, catalog.CaptionStyle, catalog.TrueTypeIcon, catalog.MaxItemHeight);
			}
			else
			{
				this.panel.AddItem(item, catalog.ItemStyle, catalog.CaptionStyle, catalog.OpenTypeIcon, catalog.MaxItemHeight);
			}
		}
		this.panel.FontFamilyChanged += this.OnPanelFontFamilyChanged;
		base.Element = this.panel;
		// The starting Dpi is taken from the control's current device DPI.
		this.Dpi = base.DeviceDpi;
	}

	public string Label
	{
		get
		{
			return this.panel.Label;
		}
		set
		{
			if (this.panel.Label != value)
			{
				this.panel.Label = value;
			}
			// Scrolls even when the label is unchanged, so setting the same label again still
			// brings the selection into view.
			this.ScrollToSelected();
		}
	}

	/// <summary>
	/// Stores the font scale value, which starts at PickerDefaults.DefaultFontScale (12).
	/// </summary>
	public float ItemCollection
	{
		get
		{
			return this.fontScale;
		}
		set
		{
			this.fontScale = value;
		}
	}

	public int Dpi
	{
		get
		{
			return this.dpi;
		}
		set
		{
			this.dpi = value;
		}
	}

	public new void ApplyStyle(BaseStyle style, int dpi)
	{
		this.panel.ApplyStyle(style, dpi);
	}

	public bool KeyboardNavigating
	{
		get
		{
			return this.keyboardNavigating;
		}
		set
		{
			this.keyboardNavigating = value;
		}
	}

	public void ScrollToSelected()
	{
		// Falls back to the first item when nothing is selected; item indexes match child
		// positions because the panel assigns them in add order.
		int index = ((this.panel.SelectedItem == null) ? 0 : this.panel.SelectedItem.ItemIndex);
		ScrollIntoView(this.panel.Children[index]);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		switch (e.KeyData)
		{
		case Keys.Up:
			this.KeyboardNavigating = true;
			this.panel.SelectPrevious();
			break;
		case Keys.Down:
			this.KeyboardNavigating = true;
			this.panel.SelectNext();
			break;
		case Keys.Enter:
			this.KeyboardNavigating = false;
			break;
		case Keys.Prior:
			this.KeyboardNavigating = true;
			// Page Up and Page Down move by VisibleItemCount - 1 items, which is 9 with the
			// defaults; only Page Down passes the skip flag, which adds a step when nothing is
			// selected.
			this.panel.MoveSelection(false, PickerDefaults.VisibleItemCount - 1);
			break;
		case Keys.Next:
			this.KeyboardNavigating = true;
			this.panel.MoveSelection(true, PickerDefaults.VisibleItemCount - 1, true);
			break;
		}
		// Runs for every key, handled or not, before the base handler sees the event.
		this.ScrollToSelected();
		base.OnKeyDown(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		// Events at the same location as the last one handled are dropped entirely, including the
		// base handler.
		if (this.lastMousePosition != e.Location)
		{
			base.OnMouseMove(e);
			C1.Framework.Element element = HitTest();
			if (element != null)
			{
				element.IsHot = true;
			}
			this.lastMousePosition = e.Location;
		}
	}

	public void SetItems(int dpi, List<FontCatalog.FontEntry> entries)
	{
		this.panel.UpdateItems(dpi, entries);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Detaches from the panel so the panel's event no longer references this view.
			this.panel.FontFamilyChanged -= this.OnPanelFontFamilyChanged;
		}
		base.Dispose(disposing);
	}

	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return new C1.Framework.Accessibility.DropDownAccessibleObject(this);
	}
}
