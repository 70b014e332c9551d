/*
 * Holds the five highlight colors a toolbox button uses for its checked, pressed and hover states,
 * each blended from the system highlight and window colors. While the flat look is on, every
 * setter drops new values, so the blended defaults stay in force. Turning the flat look off lets
 * callers assign their own colors, and turning it back on restores the defaults.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	#region Class Colors
	internal sealed class Colors
	{
		private Color _checked;
		private Color _pressed;    // when the mouse is down
		private Color _pressedBorder; // when the mouse is down
		private Color _hover;    // mouse is over the button
		private Color _hoverBorder;    // mouse is over the button
		private bool _isFlatLook = true;

		internal Colors()
		{
			InitilizeDefault();
		}

		private void InitilizeDefault()
		{
			// The alpha weights passed to CalculateColor set how strong each tint is: 128 gives
			// about half highlight for pressed, 76 a lighter tint for hover, and 55 the lightest
			// for checked.
			_pressed = ControlDraw.CalculateColor(SystemColors.Highlight, SystemColors.Window, 128);
			_pressedBorder = SystemColors.Highlight;
			_hover = ControlDraw.CalculateColor(SystemColors.Highlight, SystemColors.Window, 76);
			_hoverBorder = SystemColors.Highlight;
			_checked = ControlDraw.CalculateColor(SystemColors.Highlight, SystemColors.Window, 55);
		}

		internal bool FlatLook
		{
			get{return _isFlatLook;}
			set
			{
				// The defaults are reapplied only on a change from false to true, which discards
				// any custom colors set while the flat look was off.
				if( _isFlatLook != value )
				{
					_isFlatLook = value;
					if( _isFlatLook )
						InitilizeDefault();
				}
			}
		}
		internal Color Pressed
		{
			get{return _pressed;}
			set
			{
				// Assignments are ignored silently while the flat look is on, so FlatLook must be
				// set to false before a custom color will stick.
				if( _isFlatLook )
					return;
				if( _pressed != value )
				{
					_pressed = value;
				}
			}
		}
		internal Color Checked
		{
			get{return _checked;}
			set
			{
				if( _isFlatLook )
					return;
				if( _checked != value )
				{
					_checked = value;
				}
			}
		}
		internal Color PressedBorder
		{
			get{return _pressedBorder;}
			set
			{
				if( _isFlatLook )
					return;
				if( _pressedBorder != value )
				{
					_pressedBorder = value;
				}
			}
		}
		internal Color Hover
		{
			get{return _hover;}
			set
			{
				if( _isFlatLook )
					return;
				if( _hover != value )
				{
					_hover = value;
				}
			}
		}
		internal Color HoverBorder
		{
			get{return _hoverBorder;}
			set
			{
				if( _isFlatLook )
					return;
				if( _hoverBorder != value )
				{
					_hoverBorder = value;
				}
			}
		}
	}
	#endregion
}
