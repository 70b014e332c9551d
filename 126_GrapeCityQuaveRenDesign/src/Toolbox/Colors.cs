/*
 * Holds the five colors used for pressed, hovered and checked toolbox items. In the default flat
 * look the values are computed from the system highlight and window colors, and all setters are
 * ignored. Custom colors therefore take effect only after FlatLook is set to false. Setting
 * FlatLook back to true recomputes the defaults and discards any custom values.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	internal sealed class Colors
	{
		private Color _checked;
		private Color _pressed;
		private Color _pressedBorder;
		private Color _hover;
		private Color _hoverBorder;

		private bool _isFlatLook = true;

		internal Colors()
		{
			InitilizeDefault();
		}

		/// <summary>
		/// Each fill blends the highlight color over the window color, with the number giving the
		/// highlight share out of 255. For example, with a highlight red of 0 and a window red of
		/// 255, alpha 128 gives 127, 76 gives 179 and 55 gives 200.
		/// </summary>
		private void InitilizeDefault()
		{
			// Colors for FlatLook = true; These need to be calculated using color shifting.
			_pressed = ControlDraw.CalculateColor(SystemColors.Highlight,
				SystemColors.Window, 128);
			_pressedBorder = SystemColors.Highlight;
			_hover = ControlDraw.CalculateColor(SystemColors.Highlight,
				SystemColors.Window, 76);
			_hoverBorder = SystemColors.Highlight;
			_checked = ControlDraw.CalculateColor(SystemColors.Highlight,
				SystemColors.Window, 55);
		}

		internal bool FlatLook
		{
			get
			{
				return _isFlatLook;
			}
			set
			{
				if (_isFlatLook != value)
				{
					_isFlatLook = value;
					// Turning the flat look off keeps the current colors until the setters change
					// them.
					if (_isFlatLook)
					{
						InitilizeDefault();
					}
				}
			}
		}


		internal Color Pressed
		{
			get { return _pressed; }
			set
			{
				if (_isFlatLook)
					return;

				if (_pressed != value)
				{
					_pressed = value;
				}
			}
		}

		internal Color Checked
		{
			get { return _checked; }
			set
			{
				if (_isFlatLook)
					return;

				if (_checked != value)
				{
					_checked = value;
				}
			}
		}

		internal Color PressedBorder
		{
			get { return _pressedBorder; }
			set
			{
				if (_isFlatLook)
					return;

				if (_pressedBorder != value)
				{
					_pressedBorder = value;
				}
			}
		}

		internal Color Hover
		{
			get { return _hover; }
			set
			{
				if (_isFlatLook)
					return;

				if (_hover != value)
				{
					_hover = value;
				}
			}
		}

		internal Color HoverBorder
		{
			get { return _hoverBorder; }
			set
			{
				if (_isFlatLook)
					return;

				if (_hoverBorder != value)
				{
					_hoverBorder = value;
				}
			}
		}
	}
}
