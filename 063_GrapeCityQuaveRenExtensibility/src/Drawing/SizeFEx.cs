/*
 * Mutable float width and height, filled implicitly from System.Drawing.SizeF with no conversion
 * back. Empty is the default value with both sides zero, exactly what IsEmpty tests, so a size
 * with one nonzero side is not empty.
 */
namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	public struct SizeFEx
	{
		public static readonly SizeFEx Empty = new SizeFEx();
		private float _width;
		private float _height;

		public SizeFEx(float width, float height)
		{
			_width = width;
			_height = height;
		}

		public float Width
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

		public float Height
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

		/// <summary>The layout code hands its System.Drawing sizes on as they are.</summary>
		public static implicit operator SizeFEx(System.Drawing.SizeF size) => new SizeFEx(size.Width, size.Height);

		public bool IsEmpty
		{
			get
			{
				return (_width == 0 && _height == 0);
			}
		}

	}
}
