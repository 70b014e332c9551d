using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Represents rectangle object.
	/// </summary>
	/// <typeparam name="T">The type of coordinates/positions.</typeparam>
	[DebuggerDisplay("[{Left}, {Top}, {Width}, {Height}]")]
	public struct Rect<T> where T : struct
	{
		/// <summary>
		/// Gets empty rectangle.
		/// </summary>
		public static Rect<T> Empty = new Rect<T>(Point<T>.Origin, Layout.Size<T>.Empty);

		/// <summary>
		/// Initializes a new instance of the Rect struct with position and size specified as separate values.
		/// </summary>
		/// <param name="left"></param>
		/// <param name="top"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public Rect(T left, T top, T width, T height) : this(new Point<T>(left, top), new Size<T>(width, height))
		{
		}

		/// <summary>
		/// Initializes a new instance of the Rect struct with position and size specified as separate composite objects.
		/// </summary>
		/// <param name="location"></param>
		/// <param name="size"></param>
		public Rect(Point<T> location, Size<T> size)
		{
			// The location and size are stored as given; no check is made for a negative width or
			// height.
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Gets position of the rectangle.
		/// </summary>
		public Point<T> Location { get; private set; }

		/// <summary>
		/// Gets size of the rectangle.
		/// </summary>
		public Size<T> Size { get; private set; }

		/// <summary>
		/// Gets position of left side of the rectangle.
		/// </summary>
		public T Left => Location.X;

		/// <summary>
		/// Gets position of top side of the rectangle.
		/// </summary>
		public T Top => Location.Y;

		/// <summary>
		/// Gets width of the rectangle.
		/// </summary>
		public T Width => Size.Width;

		/// <summary>
		/// Gets height of the rectangle.
		/// </summary>
		public T Height => Size.Height;
	}
}
