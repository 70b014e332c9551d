/*
 * Draws an image chart symbol. render places the image in the symbol's stored rectangle with its
 * matrix, then lets the base Symbol render, all within one transform.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
	public class _ImageSymbol : Symbol, IImageSymbol
	{
		private IImageInfo _image;
		public _ImageSymbol(IImageInfo image, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
		{
			this.image = image;
		}
		public IImageInfo image
		{
			get
			{
				return this._image;
			}
			private set
			{
				this._image = value;
			}
		}
		public override void render(IRender render, IRenderContext context)
		{
			// With no image nothing is drawn, not even the base Symbol part, which here renders
			// after the image rather than before it.
			if (!ReferenceEquals(image, null))
			{
				render.beginTransform();
				IRectangle rectangle = _rectangle;
				render.drawImage(image, rectangle.left, rectangle.top, rectangle.width, rectangle.height, null, matrix);
				base.render(render, context);
				render.restoreTransform();
			}
		}
	}
}
