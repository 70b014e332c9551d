/*
 * Builds diamond symbols sized to a given rectangle. createSymbol puts the four vertices on the
 * midpoints of the rectangle's edges and merges the caller's style over a default with stroke
 * width 1. It adds a rotation matrix only when an angle is given.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

	public class DiamondSymbolDefinition : ISymbolDefinition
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
		public DiamondSymbolDefinition()
		{
			this.type = ("diamond");
		}
		public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
		{
			List<IPoint> points = new List<IPoint>();
			// For a 10 by 6 rectangle centred at (5,3), the vertices are (10,3), (5,0), (0,3) and
			// (5,6).
			points.push(new _Point(rectangle.center.x + rectangle.width * 0.5, rectangle.center.y));
			points.push(new _Point(rectangle.center.x, rectangle.center.y - rectangle.height * 0.5));
			points.push(new _Point(rectangle.center.x - rectangle.width * 0.5, rectangle.center.y));
			points.push(new _Point(rectangle.center.x, rectangle.center.y + rectangle.height * 0.5));
			IStyle symbolStyle = _StyleUtility._buildStyle(null/*fill*/, null/*fillEffect*/, null/*fillOpacity*/,
				null/*stroke*/, 1/*strokeWidth*/, null/*strokeOpacity*/, null/*patternSymmetric*/);
			// Defaults are built first so that the caller's style can override them.
			_StyleUtility._applyAllStyle(symbolStyle, style);
			IMatrix matrix = null;
			if (!ReferenceEquals(angle, null))
			{
				matrix = new Matrix(null);
				// The angle is in degrees and is converted to radians, so 90 becomes PI/2;
				// rotation is about the rectangle centre.
				matrix.rotate(((double)angle * Math.PI / 180), rectangle.center);
			}
			return new DiamondSymbol(new _PolygonShape(points), symbolStyle, matrix, rectangle);
		}
	}
}
