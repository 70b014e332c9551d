/*
 * Builds dot symbols as an ellipse inside the given rectangle. The caller's style is merged over a
 * default with stroke width 1, and a rotation about the rectangle centre is added when an angle is
 * given.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

	public class DotSymbolDefinition : ISymbolDefinition
	{
		private string _type;
		public string type
		{
			get
			{
				return this._type;
			}
			private set
			{
				this._type = value;
			}
		}
		public DotSymbolDefinition()
		{
			this.type = ("dot");
		}
		public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
		{
			// The radii are half the width and half the height, so a 10 by 6 rectangle gives radii
			// 5 and 3; the other arguments are the same for every dot.
			IArcShape shape = new _ArcShape(rectangle.center, rectangle.width / 2, rectangle.height / 2, 0, 0, _Utility._PI2);
			IStyle symbolStyle = _StyleUtility._buildStyle(null/*fill*/, null/*fillEffect*/, null/*fillOpacity*/,
				null/*stroke*/, 1/*strokeWidth*/, null/*strokeOpacity*/, null/*patternSymmetric*/);
			_StyleUtility._applyAllStyle(symbolStyle, style);
			IMatrix matrix = null;
			if (!ReferenceEquals(angle, null))
			{
				matrix = new Matrix(null);
				// Degrees are converted to radians here, so 180 becomes PI.
				matrix.rotate(((double)angle * Math.PI / 180), rectangle.center);
			}
			return new DotSymbol(shape, symbolStyle, matrix, rectangle);
		}
	}
}
