using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Represents size value on the plane.
	/// </summary>
	/// <typeparam name="T">The type of size values.</typeparam>
	[DebuggerDisplay("[{Width}, {Height}]")]
	public struct Size<T> where T : struct
	{
		/// <summary>
		/// Provides zero size instance of the structure.
		/// </summary>
		public static readonly Size<T> Empty = new Size<T>();

		/// <summary>
		/// Gets width.
		/// </summary>
		public T Width { get; set; }

		/// <summary>
		/// Gets height.
		/// </summary>
		public T Height { get; set; }

		/// <summary>
		/// Initializes a new instance of the Size struct from the specified dimensions.
		/// </summary>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public Size(T width, T height)
		{
			Width = width;
			Height = height;
		}
	}
}
