/*
 * Draws a dot chart symbol from a stored arc shape, wrapping the base Symbol rendering and an
 * ellipse draw between beginTransform and restoreTransform.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

	public class DotSymbol : Symbol, IDotSymbol
	{

		private IArcShape _dot;
		public IArcShape dot
		{
			get
			{
				return this._dot;
			}
			private set
			{
				this._dot = value;
			}
		}
		public DotSymbol(IArcShape dot, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
		{
			this.dot = dot;
		}
		public override void render(IRender render, IRenderContext context)
		{
			render.beginTransform();
			base.render(render, context);
			// Only the arc's centre and its two radii are read here; the symbol's matrix is passed
			// along.
			render.drawEllipse(dot.center.x, dot.center.y, dot.xRadius, dot.yRadius, null, matrix);
			render.restoreTransform();
		}
	}
}
