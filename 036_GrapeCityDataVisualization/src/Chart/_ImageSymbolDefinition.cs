/*
 * Builds symbols that show one fixed image under a caller-chosen type name. createSymbol merges
 * the caller's style over defaults and reads the image size. By default it shrinks the target
 * rectangle to the image's aspect ratio, then adds an optional rotation about that rectangle's
 * centre.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
	public class _ImageSymbolDefinition : ISymbolDefinition
	{
		private readonly IImageInfo _image;
		private string _type;
		public _ImageSymbolDefinition(string type, IImageInfo image)
		{
			this.type = type;
			_image = image;
		}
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
		public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null)
		{
			IStyle symbolStyle;
			double width, height;
			_Rectangle imageRectangle;
			IMatrix matrix;
			symbolStyle = _StyleUtility._buildStyle(null/*fill*/, null/*fillEffect*/, null/*fillOpacity*/,
				null/*stroke*/, 1/*strokeWidth*/, null/*strokeOpacity*/, null/*patternSymmetric*/);
			_StyleUtility._applyAllStyle(symbolStyle, style);
			// A missing size becomes 0, so an image without a positive width and height yields
			// null instead of a symbol.
			width = _NativeExtension._toNonNullNumber(_image.width, 0);
			height = _NativeExtension._toNonNullNumber(_image.height, 0);
			if (width > 0 && height > 0)
			{
				imageRectangle = new _Rectangle(0, 0, width, height);
				// Fitting happens when no layout is given or when fitInside is requested; any
				// other layout keeps the caller's rectangle as it is.
				if (ReferenceEquals(symbolLayout, null) || symbolLayout == SymbolLayout.fitInside)
				{
					rectangle = this._fitRectangle(rectangle, imageRectangle);
				}
				matrix = null;
				if (!ReferenceEquals(angle, null))
				{
					matrix = new Matrix(null);
					matrix.rotate(((double)angle * Math.PI / 180), rectangle.center);
				}
				return new _ImageSymbol(_image, symbolStyle, matrix, rectangle);
			}
			return null;
		}
		/// <summary>
		/// Finds the largest rectangle with the image's aspect ratio that fits inside bounds, then
		/// centres it. For example, with 100 by 50 bounds at (0,0) and a 4:1 image, the trial width
		/// 200 is too wide, so the result is 100 by 25 with top 12.5.
		/// </summary>
		private IRectangle _fitRectangle(IRectangle bounds, IRectangle imageBounds)
		{
			double width, height, left, top;
			// The height is never zero here, because the caller only fits images with positive
			// sizes.
			double ratio = imageBounds.width / imageBounds.height;
			height = bounds.height;
			left = bounds.left;
			top = bounds.top;
			width = bounds.height * ratio;
			if (width > bounds.width)
			{
				width = bounds.width;
				height = width / ratio;
			}
			double widthLeft = bounds.width - width;
			double heightLeft;
			heightLeft = bounds.height - height;
			if (widthLeft > 0)
			{
				left = left + widthLeft / 2;
			}
			if (heightLeft > 0)
			{
				top = top + heightLeft / 2;
			}
			return new _Rectangle(left, top, width, height);
		}
	}
}
