/*
 * Keeps a toggle button's checked state for synchronized XRibbonToggleButton elements, along with
 * a measure text, an enabled flag and an IconSet. InitializeElement pushes the checked state to
 * each element it sets up and subscribes to IconSet changes when the element count is one.
 * RemoveElement unsubscribes when the count falls to zero. Any icon change calls UpdateControls.
 */
using System;
using System.Collections.Specialized;
using C1.Framework;
using C1.Win.Ribbon;

internal class SharedToggleButton : LicenseDialog4
{
	internal event EventHandler MouseEntered;

	internal event EventHandler MouseLeft;

	private bool isChecked;

	private string measureText = string.Empty;

	private bool isEnabled2 = true;

	private IconSet icons = new IconSet();

	internal SharedToggleButton(XRibbonToggleButton element) : base(element)
	{
	}

	internal override void InitializeElement(XRibbonElement element)
	{
		((XRibbonToggleButton)element).Clicked = this.isChecked;
		base.InitializeElement(element);
		// The count is read after the base call, so the handler is attached only at a count of
		// exactly one, which keeps later elements from adding duplicate subscriptions.
		if (base.SyncElements.Count == 1)
		{
			this.icons.CollectionChanged += this.OnIconsChanged;
		}
	}

	internal override void RemoveElement(XRibbonElement element)
	{
		base.RemoveElement(element);
		if (base.SyncElements.Count == 0)
		{
			this.icons.CollectionChanged -= this.OnIconsChanged;
		}
	}

	internal bool Checked
	{
		get
		{
			return this.isChecked;
		}
		set
		{
			if (this.isChecked != value)
			{
				this.isChecked = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					((XRibbonToggleButton)syncElement).Clicked = value;
				}
			}
		}
	}

	internal string MeasureItemRequested
	{
		get
		{
			return this.measureText;
		}
		set
		{
			// Null is stored as empty.
			this.measureText = ((value != null) ? value : string.Empty);
		}
	}

	internal bool IsEnabled2
	{
		get
		{
			return this.isEnabled2;
		}
		set
		{
			// The value is only stored; no element receives it from this setter.
			this.isEnabled2 = value;
		}
	}

	internal IconSet ToolTipText
	{
		get
		{
			return this.icons;
		}
	}

	private void OnIconsChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		UpdateControls();
	}

	internal EventHandler GetMouseLeaveHandler()
	{
		return MouseEntered;
	}

	internal EventHandler GetMeasureItemHandler()
	{
		return MouseLeft;
	}
}
