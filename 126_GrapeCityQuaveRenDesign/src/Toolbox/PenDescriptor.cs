using System.Drawing;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	/// <summary>
	/// Simple struct for holding a color and width to allow creation
	/// </summary>
	internal struct PenDescriptor
	{
		private readonly Color _color;
		private readonly float _width;

		public PenDescriptor(Color color, float width)
		{
			_color = color;
			_width = width;
		}

		/// <summary>
		/// Create a new pen
		/// </summary>
		/// <returns>The newly created pen</returns>
		public Pen Create()
		{
			// The caller owns the returned pen and must dispose it.
			return new Pen(_color, _width);
		}
	}
}
