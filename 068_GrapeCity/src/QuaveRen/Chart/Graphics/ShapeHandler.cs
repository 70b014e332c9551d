/*
 * Defines a small immutable bar size value, and the parameters passed along with a mouse handler
 * when drawing.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	using System.Drawing;

	using GrapeCity.QuaveRen.Chart.Rendering;

	public struct Bar
	{
		private int width;
		private int height;
		private int depth;

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}

		public int Depth
		{
			get { return depth; }
		}

		public Bar(int width, int height, int depth)
		{
			this.width = width; this.height = height; this.depth = depth; 
		}

		public bool IsEmpty
		{
			// The bitwise OR is zero only when all three sizes are zero, so Bar(0, 5, 0) is not
			// empty.
			get { return (width | height | depth) == 0; }
		}

		public static readonly Bar Empty = new Bar(0, 0, 0);
	};

	public sealed class DrawParams
	{
		public readonly int ItemIndex;
		internal readonly IPointTransformer source;

		internal DrawParams(int a, IPointTransformer b)
		{
			ItemIndex = a; source = b;
		}
	}
}
