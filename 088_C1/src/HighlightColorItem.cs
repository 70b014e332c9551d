/*
 * Keeps highlight color grid settings (Office palette, column count, automatic, standard and
 * more-colors options, and the selected color) and copies each change onto the ColorGrid of every
 * ColorPickerElement in SyncElements. InitializeElement applies the stored settings to an element
 * before base initialization. Setters with an equality check skip the loop when the value is
 * unchanged. GroupSizing reports true while the selected color or the initial settings are being
 * written into grids.
 */
using C1.Win.Ribbon;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class HighlightColorItem : C1.Win.Ribbon.SharedItem
{
	private bool _showStandardColors;
	private bool _isInSyncMode;

	internal new event System.EventHandler MouseEntered;

	internal new event System.EventHandler MouseLeft;

	private OfficeColorPalette _officeColorPalette = OfficeColorPalette.Highlight;
	private int _tableCols = 5;
	private Color _color = Color.Empty;
	private bool _showAutomaticColor = true;
	private bool _showMoreColors = true;


	internal HighlightColorItem(ColorPickerElement ribbonItem) : base(ribbonItem)
	{
	}

	#region CreateDropDownForm

	internal override void InitializeElement(XRibbonElement element)
	{
		ColorPickerElement ribbonItem = (ColorPickerElement)element;
		// The flag stays set only while the grid is written and is cleared before
		// base.InitializeElement.
		_isInSyncMode = true;
		// The Palette getter gives either the first synced element's grid palette or a palette
		// built from _officeColorPalette.
		ribbonItem.ColorGrid.ColorPalette = Palette;
		ribbonItem.ColorGrid.Columns = _tableCols;
		ribbonItem.ColorGrid.ShowAutomaticItem = _showAutomaticColor;
		ribbonItem.ColorGrid.ShowStandardColors = _showStandardColors;
		ribbonItem.ColorGrid.ShowMoreColors = _showMoreColors;
		ribbonItem.ColorGrid.Color = _color;
		_isInSyncMode = false;
		base.InitializeElement(element);
	}


	#endregion


	internal OfficeColorPalette ColorPalette
	{
		get { return _officeColorPalette; }
		set
		{
			if (_officeColorPalette != value)
			{
				_officeColorPalette = value;
				// The new enum value is turned into a palette and pushed to every grid through the
				// Palette setter.
				Palette = global::ColorPalette.GetColorPalette(value);
			}
		}
	}

	internal global::ColorPalette Palette
	{
		get
		{
			// When there are no synced elements, no grid holds a palette, so a new one is built
			// from the enum on each read.
			if (SyncElements.Count == 0)
				return global::ColorPalette.GetColorPalette(_officeColorPalette);
			return ((ColorPickerElement)SyncElements[0]).ColorGrid.ColorPalette;
		}
		set
		{
			// The value is not stored in a field. With no elements, the assignment has no effect,
			// and the getter falls back to _officeColorPalette.
			foreach (XRibbonElement element in SyncElements)
			{
				ColorPickerElement ribbonItem = (ColorPickerElement)element;
				ribbonItem.ColorGrid.ColorPalette = value;
			}
		}
	}

	internal int Columns
	{
		get { return _tableCols; }
		set
		{
			if (_tableCols != value)
			{
				_tableCols = value;

				foreach (XRibbonElement element in SyncElements)
				{
					ColorPickerElement ribbonItem = (ColorPickerElement)element;
					ribbonItem.ColorGrid.Columns = value;
				}
			}
		}
	}

	internal new bool ToolTipText
	{
		get { return _showAutomaticColor; }
		set
		{
			if (_showAutomaticColor != value)
			{
				_showAutomaticColor = value;

				foreach (XRibbonElement element in SyncElements)
				{
					ColorPickerElement ribbonItem = (ColorPickerElement)element;
					ribbonItem.ColorGrid.ShowAutomaticItem = value;
				}
			}
		}
	}

	internal new bool ShowCaption
	{
		get { return _showStandardColors; }
		set
		{
			if (_showStandardColors != value)
			{
				_showStandardColors = value;

				foreach (XRibbonElement element in SyncElements)
				{
					ColorPickerElement ribbonItem = (ColorPickerElement)element;
					ribbonItem.ColorGrid.ShowStandardColors = value;
				}
			}
		}
	}

	internal new bool ShowImage
	{
		get { return _showMoreColors; }
		set
		{
			if (_showMoreColors != value)
			{
				_showMoreColors = value;

				foreach (XRibbonElement element in SyncElements)
				{
					ColorPickerElement ribbonItem = (ColorPickerElement)element;
					ribbonItem.ColorGrid.ShowMoreColors = value;
				}
			}
		}
	}

	internal new Color ImageRelation
	{
		get { return _color; }
		set
		{
			if (_color != value)
			{
				_color = value;
				// The flag is raised only while the grids receive the new color, so GroupSizing is
				// true during those writes.
				_isInSyncMode = true;
				foreach (XRibbonElement element in SyncElements)
				{
					ColorPickerElement ribbonItem = (ColorPickerElement)element;
					ribbonItem.ColorGrid.Color = value;
				}
				_isInSyncMode = false;
			}
		}
	}

	internal new bool GroupSizing
	{
		get { return _isInSyncMode; }
	}

	internal new EventHandler GetMouseEnterHandler()
	{
		return MouseEntered;
	}

	internal new EventHandler GetMouseLeaveHandler()
	{
		// Returns null when no handler is subscribed.
		return MouseLeft;
	}
}
