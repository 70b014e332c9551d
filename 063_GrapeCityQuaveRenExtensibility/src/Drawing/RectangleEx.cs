/*
 * Holds a mutable integer rectangle as position and size; as a class, one instance passed around
 * is shared, so a setter's change is seen by every holder. Values are stored as given, negatives
 * included.
 */
namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	public sealed class RectangleEx
	{
		private int _x;
		private int _y;
		private int _width;
		private int _height;

		public RectangleEx(int x, int y, int width, int height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public int X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		public int Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}

		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		public int Height
		{
			get
			{
				return _height;
			}
			set
			{
				_height = value;
			}
		}
	}
}
