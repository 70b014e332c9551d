/*
 * Line shape whose color, dash style, cap, width, flip and compound setting are fixed at
 * construction and exposed read-only.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal class LineShape : Shape
	{
		/// <summary>
		/// Copy constructor used by Clone; it copies the shape type and every line setting.
		/// </summary>
		private LineShape(LineShape anotherShape)
		{
			this.ShapeType = anotherShape.ShapeType;
			this._colorIndex = anotherShape.ColorIndex;
			this._lineDashing = anotherShape.LineDashing;
			this._lineCap = anotherShape.LineCap;
			this._lineWidth = anotherShape.LineWidth;
			this._flip = anotherShape.Flip;
			this.Compound = anotherShape.Compound;
		}

		/// <summary>
		/// The integer arguments are cast straight to their enums. C# does not range-check such
		/// casts, so an undefined number is kept as an unnamed enum value rather than rejected.
		/// </summary>
		public LineShape(int colorIndex, int lineStyle, int lineCap, float lineWidth, bool flip, int compound)
		{
			this.ShapeType = ShapeType.Line;
			this._colorIndex = colorIndex;
			this._lineDashing = (ShapeLineDashing)lineStyle;
			this._lineCap = (ShapeLineCap) lineCap;
			this._lineWidth = lineWidth;
			this._flip = flip;
			this.Compound = (Compound) compound;
		}

		private readonly int _colorIndex;

		public int ColorIndex 
		{
			get { return _colorIndex; }
		}

		private readonly ShapeLineDashing _lineDashing;

		public ShapeLineDashing LineDashing 
		{
			get { return _lineDashing; }
		}

		private readonly ShapeLineCap _lineCap;

		public ShapeLineCap LineCap 
		{
			get { return _lineCap; }
		}

		private readonly float _lineWidth;

		public float LineWidth 
		{
			get { return _lineWidth; }
		}

		private readonly bool _flip;

		public bool Flip 
		{
			get { return _flip; }
		}

		public readonly Compound Compound;

		public override object Clone()
		{
			return new LineShape(this);
		}
	}
}
