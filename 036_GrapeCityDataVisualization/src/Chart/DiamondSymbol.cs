/*
 * Draws a diamond chart symbol from a stored polygon: render opens a transform, lets the base
 * Symbol render its part, draws the polygon and then restores the transform.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class DiamondSymbol : Symbol, IDiamondSymbol
	{

		private IPolygonShape _diamond;
		public IPolygonShape diamond
		{
			get
			{
				return this._diamond;
			}
			private set
			{
				this._diamond = value;
			}
		}
		public DiamondSymbol(IPolygonShape diamond, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
		{
			this.diamond = diamond;
		}
		public override void render(IRender render, IRenderContext context)
		{
			render.beginTransform();
			base.render(render, context);
			// drawPolygon takes the coordinates as two parallel arrays, so the points are mapped
			// once for x and once for y in the same order.
			render.drawPolygon(ArrayExtension.map<double, IPoint>(diamond.points, (point) =>
			{
				return point.x;
			}), ArrayExtension.map<double, IPoint>(diamond.points, (point) =>
			{
				return point.y;
			}), null, matrix);
			render.restoreTransform();
		}
	}
}
