/*
 * Holds a color picker's options and current color, and raises PropertyChanged when any of them
 * changes. Every value assigned to Color first goes through FilterColor, which replaces
 * Transparent or Empty when they are not allowed. Toggling AllowTransparent or AllowEmpty
 * reapplies that filter to the stored color. ParseColor and FormatColor convert between text and
 * colors using EmptyColorCaption and Format. ClearColor and ResetColor step backward or forward
 * through a cycle of PaletteStore's named colors followed by its system colors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using C1.Win.Input.Pickers.ColorPicker;

internal class ColorPickerModel : IColorPickerOptions, INotifyPropertyChanged
{
	public ColorPickerModel()
	{
	}

	public bool AllowTransparent
	{
		get
		{
			return this._allowTransparent;
		}
		set
		{
			if (this._allowTransparent != value)
			{
				this._allowTransparent = value;
				// Re-filtering runs before the notification, so any resulting "Color" change is
				// raised ahead of "AllowTransparent".
				this.FilterColor();
				this.RaisePropertyChanged("AllowTransparent");
			}
		}
	}

	public bool AllowEmpty
	{
		get
		{
			return this._allowEmpty;
		}
		set
		{
			if (this._allowEmpty != value)
			{
				this._allowEmpty = value;
				this.FilterColor();
				this.RaisePropertyChanged("AllowEmpty");
			}
		}
	}

	public bool AllowSpinLoop
	{
		get
		{
			return this._allowSpinLoop;
		}
		set
		{
			if (this._allowSpinLoop != value)
			{
				this._allowSpinLoop = value;
				this.RaisePropertyChanged("AllowSpinLoop");
			}
		}
	}

	public Color Color
	{
		get
		{
			return this._color;
		}
		set
		{
			// The value is filtered before the comparison, so a disallowed value that maps to the
			// current color raises no event.
			Color color = this.FilterColor(value);
			if (!object.Equals(this._color, color))
			{
				this._color = color;
				this.RaisePropertyChanged("Color");
			}
		}
	}

	public string EmptyColorCaption
	{
		get
		{
			return this._emptyColorCaption;
		}
		set
		{
			if (this._emptyColorCaption != value)
			{
				this._emptyColorCaption = value;
				this.RaisePropertyChanged("EmptyColorCaption");
			}
		}
	}

	public ColorFormatType Format
	{
		get
		{
			return this._format;
		}
		set
		{
			if (this._format != value)
			{
				this._format = value;
				this.RaisePropertyChanged("Format");
			}
		}
	}

	public Color? ParseColor(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		// When the text equals EmptyColorCaption, parsing is skipped and the result stays
		// Color.Empty.
		Color black = Color.Empty;
		if (text != this.EmptyColorCaption && !PaletteStore.TryParseColor(text, out black))
		{
			return null;
		}
		// Unlike FilterColor, a disallowed Transparent or Empty is rejected here with null rather
		// than replaced.
		if (ColorExtensions.IsTransparent(black) && !this.AllowTransparent)
		{
			return null;
		}
		if (black.IsEmpty && !this.AllowEmpty)
		{
			return null;
		}
		return new Color?(black);
	}

	public string FormatColor(Color c)
	{
		ColorFormatType format = this.Format;
		if (format == ColorFormatType.Hex)
		{
			// The ARGB value is padded to 8 hex digits, e.g. Color.FromArgb(0, 0, 0, 255) gives
			// "#000000FF".
			return "#" + c.ToArgb().ToString("X").PadLeft(8, '0');
		}
		if (format == ColorFormatType.ARGB)
		{
			return string.Format("{0}; {1}; {2}; {3}", new object[]
			{
				c.A,
				c.R,
				c.G,
				c.B
			});
		}
		// For Default and Name, only Empty and known named colors get text; any other color falls
		// through to the numeric form below.
		if (format == ColorFormatType.Default || format == ColorFormatType.Name)
		{
			if (c.IsEmpty)
			{
				if (!string.IsNullOrEmpty(this.EmptyColorCaption))
				{
					return this.EmptyColorCaption;
				}
				return PickerDefaults.EmptyColorLabel;
			}
			else if (c.IsNamedColor)
			{
				return c.Name;
			}
		}
		// Alpha appears only for non-opaque colors, e.g. FromArgb(128, 255, 0, 0) gives "128; 255;
		// 0; 0" and FromArgb(255, 0, 0) gives "255; 0; 0".
		if (c.A != 255)
		{
			return string.Format("{0}; {1}; {2}; {3}", new object[]
			{
				c.A,
				c.R,
				c.G,
				c.B
			});
		}
		return string.Format("{0}; {1}; {2}", c.R, c.G, c.B);
	}

	/// <summary>
	/// Steps backward through the named-then-system cycle and wraps in both directions. Color
	/// equality also compares the name, so an unnamed color with a named color's ARGB is not found,
	/// and a color in neither list is left unchanged.
	/// </summary>
	public void ClearColor()
	{
		List<Color> standard = PaletteStore.Instance.NamedColors;
		List<Color> sytemColors = PaletteStore.Instance.SystemColors;
		int num = standard.IndexOf(this.Color);
		if (num == -1)
		{
			num = sytemColors.IndexOf(this.Color);
			if (num == 0)
			{
				this.Color = standard[standard.Count - 1];
				return;
			}
			if (num > 0)
			{
				this.Color = sytemColors[num - 1];
				return;
			}
		}
		else
		{
			if (num == 0)
			{
				this.Color = sytemColors[sytemColors.Count - 1];
				return;
			}
			if (num > 0)
			{
				this.Color = standard[num - 1];
				return;
			}
		}
	}

	/// <summary>
	/// Steps forward through the same cycle; the last system color wraps to the first named color,
	/// and the last named color moves on to the first system color.
	/// </summary>
	public void ResetColor()
	{
		List<Color> standard = PaletteStore.Instance.NamedColors;
		List<Color> sytemColors = PaletteStore.Instance.SystemColors;
		int num = standard.IndexOf(this.Color);
		if (num == -1)
		{
			num = sytemColors.IndexOf(this.Color);
			if (num != -1 && num < sytemColors.Count - 1)
			{
				this.Color = sytemColors[num + 1];
				return;
			}
			if (num == sytemColors.Count - 1)
			{
				this.Color = standard[0];
				return;
			}
		}
		else
		{
			if (num < standard.Count - 1)
			{
				this.Color = standard[num + 1];
				return;
			}
			if (num == standard.Count - 1)
			{
				this.Color = sytemColors[0];
				return;
			}
		}
	}

	private void FilterColor()
	{
		// Assigning the color to itself runs the setter, so the current color is refiltered
		// against the new settings.
		this.Color = this.Color;
	}

	/// <summary>
	/// Transparent is kept if allowed, else becomes Empty if that is allowed, else White. Empty is
	/// kept if allowed, else becomes Transparent if allowed, else White. Any other color passes
	/// unchanged.
	/// </summary>
	private Color FilterColor(Color color)
	{
		if (color == Color.Transparent)
		{
			if (this.AllowTransparent)
			{
				return color;
			}
			if (this.AllowEmpty)
			{
				return Color.Empty;
			}
			return Color.White;
		}
		else
		{
			if (!color.IsEmpty || this.AllowEmpty)
			{
				return color;
			}
			if (this.AllowTransparent)
			{
				return Color.Transparent;
			}
			return Color.White;
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	public void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
		if (propertyChanged == null)
		{
			return;
		}
		propertyChanged(this, e);
	}

	/// <summary>
	/// CallerMemberName fills in the caller's name when no name is passed.
	/// </summary>
	public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
	{
		this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// The default Transparent already passes the default filter, since AllowTransparent starts
	/// true.
	/// </summary>
	private Color _color = Color.Transparent;

	private bool _allowTransparent = true;

	private bool _allowEmpty;

	private bool _allowSpinLoop;

	private string _emptyColorCaption = string.Empty;

	private ColorFormatType _format;
}
