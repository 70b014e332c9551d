/*
 * Holds one color picker's state (automatic-button visibility, Office palette, selected color, bar
 * color and a mark color) and pushes changes to the RibbonColorPicker2 behind every element in
 * SyncElements. InitializeElement copies the stored state onto an element before base
 * initialization. Each setter updates its field and then loops over the synced elements.
 */
using C1.Win.Ribbon;
using System;
using System.Drawing;

internal class ColorPickerSharedItem : SplitButtonItem2
{
	private bool _showSplitter;
	/// <summary>
	/// Color.Empty means no explicit color, and each element then shows its automatic button as
	/// pressed.
	/// </summary>
	private Color _color = Color.Empty;
	private OfficeColorPalette _officeColorPalette = OfficeColorPalette.Office;
	private Color _barColor = RibbonConst.DefaultForeColor;
	private Color _colorMarkColor = RibbonConst.ErrorColor;

	internal new event EventHandler MouseEntered;

	internal ColorPickerSharedItem(XRibbonSplitButton ribbonItem) : base(ribbonItem)
	{
		((RibbonColorPicker2)ribbonItem.RibbonItem).ThemePalette.OfficeColorPalette = _officeColorPalette;
	}


	#region DropDownForm

	internal override void InitializeElement(XRibbonElement element)
	{
		var ribbonItem = (RibbonColorPicker2)element.RibbonItem;
		ribbonItem.AutomaticButton.Visible = _showSplitter;
		ribbonItem.ThemePalette.OfficeColorPalette = _officeColorPalette;
		ribbonItem.AutomaticButton.Pressed = _color.IsEmpty;
		ribbonItem.ThemePalette.Color = _color;
		ribbonItem.StandardPalette.Color = _color;
		base.InitializeElement(element);
		// Runs after base.InitializeElement, and only while the automatic button is visible.
		if (_showSplitter) ribbonItem.UpdateAutomaticIcon();
	}

	#endregion



	internal new bool MouseLeft
	{
		get
		{
			return _showSplitter;
		}
		set
		{
			// Skips the loop when the value is unchanged.
			if (_showSplitter != value)
			{
				_showSplitter = value;

				foreach (XRibbonElement element in SyncElements)
				{
					var ribbonItem = (RibbonColorPicker2)element.RibbonItem;
					ribbonItem.AutomaticButton.Visible = value;
					if (value) ribbonItem.UpdateAutomaticIcon();
				}
			}
		}
	}

	internal OfficeColorPalette ColorPalette
	{
		get
		{
			return _officeColorPalette;
		}
		set
		{
			if (_officeColorPalette != value)
			{
				_officeColorPalette = value;
				foreach (XRibbonElement element in SyncElements)
				{
					var ribbonItem = (RibbonColorPicker2)element.RibbonItem;
					ribbonItem.ThemePalette.OfficeColorPalette = _officeColorPalette;
				}
			}
		}
	}

	internal new Color IsActive
	{
		get
		{
			return _color;
		}
		set
		{
			// This setter has no equality check, so every assignment touches all elements and
			// marks each one dirty.
			_color = value;
			foreach (XRibbonElement element in SyncElements)
			{
				var ribbonItem = (RibbonColorPicker2)element.RibbonItem;
				ribbonItem.AutomaticButton.Pressed = _color.IsEmpty;
				ribbonItem.ThemePalette.Color = _color;
				ribbonItem.StandardPalette.Color = _color;
				element.SetDirty();
			}
		}
	}

	internal new Color UpperCaseText
	{
		get
		{
			return _barColor;
		}
		set
		{
			if (_barColor != value)
			{
				_barColor = value;
				// While the button is hidden, no icon is refreshed here; the MouseLeft setter and
				// InitializeElement refresh it once it is shown.
				if (_showSplitter)
					foreach (XRibbonElement element in SyncElements)
					{
						((RibbonColorPicker2)element.RibbonItem).UpdateAutomaticIcon();
					}
			}
		}
	}

	internal new Color ToolTipText
	{
		get
		{
			return _colorMarkColor;
		}
		set
		{
			// The value is only stored; no element is updated.
			_colorMarkColor = value;
		}
	}

	internal EventHandler GetColorChangedHandler()
	{
		// Returns null when no handler is subscribed.
		return MouseEntered;
	}
}
