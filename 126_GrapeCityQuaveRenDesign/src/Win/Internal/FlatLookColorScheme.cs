using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	/// <summary>
	/// Button highlight colours derived from the system Highlight and Window colours.
	/// </summary>
	internal sealed class FlatLookColorScheme
	{
		#region fields

		private Color _checked;
		private Color _pressed;
		private Color _pressedBorder;
		private Color _hover;
		private Color _hoverBorder;
		private bool _isFlatLook = true;
		#endregion

		#region constructors

		/// <summary>
		/// Initializes a new instance of the FlatLookColorScheme class using a flat look.
		/// </summary>
		internal FlatLookColorScheme()
		{
			InitilizeDefault();
		}

		#endregion

		/// <summary>
		/// Both borders use plain Highlight, and each fill blends Highlight with Window using its
		/// own third argument.
		/// </summary>
		void InitilizeDefault()
		{

			_pressed = ColorBlender.CalculateColor(SystemColors.Highlight, SystemColors.Window, 128);

			_pressedBorder = SystemColors.Highlight;

			_hover = ColorBlender.CalculateColor(SystemColors.Highlight, SystemColors.Window, 76);

			_hoverBorder = SystemColors.Highlight;

			_checked = ColorBlender.CalculateColor(SystemColors.Highlight, SystemColors.Window, 55);

		}
		#region properties

		/// <summary>
		/// Gets or sets whether the flat look colors are used.
		/// </summary>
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
					// Turning the flat look back on recomputes the defaults, which discards any
					// custom colours set while it was off.
					_isFlatLook = value;

					if (_isFlatLook == true)
						InitilizeDefault();
				}
			}
		}

		/// <summary>
		/// Gets the color to show when the button is pressed.
		/// </summary>
		internal Color Pressed
		{
			get
			{
				return _pressed;
			}
			set
			{
				// Setters are ignored while the flat look is on, so FlatLook must be set to false
				// before custom colours can be assigned.
				if (_isFlatLook)
					return;

				if (_pressed != value)
				{
					_pressed = value;
				}
			}
		}
		/// <summary>
		/// Gets the color to show when the button is checked.
		/// </summary>
		internal Color Checked
		{
			get
			{
				return _checked;
			}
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

		/// <summary>
		/// Gets the color of the border when button is pressed.
		/// </summary>
		internal Color PressedBorder
		{
			get
			{
				return _pressedBorder;
			}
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
		/// <summary>
		/// Gets the color to show when the button is hovered.
		/// </summary>
		internal Color Hover
		{
			get
			{
				return _hover;
			}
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

		/// <summary>
		/// Gets the color of the border when button is hovered.
		/// </summary>
		internal Color HoverBorder
		{
			get
			{
				return _hoverBorder;
			}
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
		#endregion
	}
}
