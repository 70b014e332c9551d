/*
 * Keeps one copy of a split button's settings and mirrors it onto every XRibbonSplitButton listed
 * in SyncElements. Each setter stores its value and writes it to every synced element only when
 * the value changed. InitializeElement copies the whole stored state onto an element as it is
 * added, then hands the element to the base class. The icon set is shared: a CollectionChanged
 * subscription is made when the first element is synced, and any change to the set triggers
 * UpdateControls.
 */
using C1.Win.Ribbon;
using C1.Framework;
using System;
using System.Windows.Forms;
using System.Collections.Specialized;

internal class SplitButtonItem2 : SharedDropDown
{
	
	private int _dropDownHeight = 0;
	private int _dropDownWidth = 0;
	private bool _resizable = false;
	private bool _button_Enabled = true;
	private bool _isToggleMode = false;
	private bool _isToggled = false;
	private IconSet _icons = new IconSet();
	/// <summary>
	/// Read and written only through UpperCaseText, and unlike the other fields it is never written
	/// to the synced elements.
	/// </summary>
	private Keys _shortcutKeys = Keys.None;
	private string _text = string.Empty;
	private bool _isActive = true;
	private C1.Win.Ribbon.ItemSize _piSize;
	
	internal event EventHandler MouseEntered;
	
	internal event EventHandler MouseLeft;

	internal SplitButtonItem2(XRibbonSplitButton item) : base(item)
	{
	}

	internal string Text
	{
		get
		{
			return _text;
		}
		set
		{
			if (_text != value)
			{
				_text = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).Text = value;
			}
		}
	}

	internal Keys UpperCaseText
	{
		get
		{
			return _shortcutKeys;
		}
		set
		{
			_shortcutKeys = value;
		}
	}
	
	internal C1.Win.Ribbon.ItemSize ToolTipText
	{
		get
		{
			return _piSize;
		}
		set
		{
			if (_piSize != value)
			{
				_piSize = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).ItemSize = value;
			}
		}
	}

	internal int ShowCaption
	{
		get
		{
			return _dropDownHeight;
		}
		set
		{
			// Only an upper bound is applied, so 3000 becomes 2000, while negative values reach
			// SizeLevel unchanged.
			if (value > 2000)
				value = 2000;
			if (_dropDownHeight != value)
			{
				_dropDownHeight = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).SizeLevel = value;
			}
		}
	}

	internal int ShowImage
	{
		get
		{
			return _dropDownWidth;
		}
		set
		{
			// Negative values become 0, so setting -5 stores 0, and if 0 was already stored the
			// elements are left untouched.
			if (value < 0)
				value = 0;
			if (_dropDownWidth != value)
			{
				_dropDownWidth = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).LayoutWidth = value;
			}
		}		
	}

	internal bool ImageRelation
	{
		get
		{
			return _resizable;
		}
		set
		{
			if (_resizable != value)
			{
				_resizable = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonDropDownBase)((XRibbonSplitButton)e)).IsHeld = value;
			}
		}
	}

	internal bool Index
	{
		get
		{
			return _button_Enabled;
		}
		set
		{
			if (_button_Enabled != value)
			{
				_button_Enabled = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).ButtonElement.Enabled = value;
			}			
		}
	}

	internal bool IsChecked
	{
		get
		{
			return _isToggleMode;
		}
		set
		{
			if (_isToggleMode != value)
			{
				_isToggleMode = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).IsToggleMode = value;
			}			
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return _isToggled;
		}
		set
		{
			if (_isToggled != value)
			{
				_isToggled = value;
				foreach (XRibbonElement e in SyncElements)
					((XRibbonSplitButton)e).IsToggled = value;
			}			
		}
	}

	/// <summary>
	/// Returns the field itself, so callers add or change icons directly on it, and the
	/// CollectionChanged handler wired in InitializeElement then refreshes the controls.
	/// </summary>
	internal IconSet IsVisible
	{
		get
		{
			return _icons;
		}
	}

	internal bool IsActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			if (_isActive != value)
			{
				_isActive = value;
				foreach (XRibbonElement e in SyncElements)
					e.IsDropDownAllowed = value;
			}
		}
	}
	
	/// <summary>
	/// Returns the MouseEntered delegate itself, or null when nothing subscribed, so the caller can
	/// invoke the handlers.
	/// </summary>
	internal EventHandler GetMouseLeaveHandler()
	{
		return MouseEntered;
	}
	
	/// <summary>
	/// Returns the MouseLeft delegate, null when it has no subscribers.
	/// </summary>
	internal EventHandler GetPressedStateChangedHandlers()
	{
		return MouseLeft;
	}
	
	internal override void InitializeElement(XRibbonElement item)
	{
		XRibbonSplitButton sp = (XRibbonSplitButton)item;
		
		sp.Text = _text;
		
		sp.ItemSize = _piSize;
		
		sp.SizeLevel = _dropDownHeight;
		
		sp.LayoutWidth = _dropDownWidth;
		
		((XRibbonDropDownBase)sp).IsHeld = _resizable;
		
		sp.ButtonElement.Enabled = _button_Enabled;
		
		sp.IsToggleMode = _isToggleMode;
		
		sp.IsToggled = _isToggled;
		
		sp.IsDropDownAllowed = _isActive;
		
		base.InitializeElement(item);

		// The handler is attached only when the count is exactly 1 after the base call, so it is
		// not attached again as further elements are added.
		if (SyncElements.Count == 1)
			// be notified when a command image has changed
			_icons.CollectionChanged += ButtonIcon_CollectionChanged;
	}
	
	internal override void RemoveElement(XRibbonElement item)
	{
		base.RemoveElement(item);

		// Pairs with the subscription in InitializeElement: the handler is detached only once no
		// synced element remains.
		if (SyncElements.Count == 0)
			// no longer need to be notified when a command image has changed
			_icons.CollectionChanged -= ButtonIcon_CollectionChanged;
	}	

	private void ButtonIcon_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// just sync the Icons for us
		UpdateControls();
	}

}
