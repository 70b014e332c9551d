/*
 * Keeps a rotatable annotation's width and height, accepting only positive, non-NaN sizes through
 * the properties, and clones itself by copying a cloned transform info.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _RectangleAnnotation : _RotatableAnnotation
	{

		public override IAnnotation _clone()
		{
			var ret = new _RectangleAnnotation();
			if (_transformInfo != null)
			{
				ret._transformInfo = _transformInfo.clone();
			}
			return ret;
		}

		private double _width;

		public double width
		{
			get
			{
				return _width;
			}
			set
			{
				// NaN, zero or negative values are ignored, keeping the previous width.
				if (!TypeScript.Functions.isNaN(value) && value > 0)
				{
					_width = value;
				}
			}
		}

		private double _height;

		public double height
		{
			get
			{
				return _height;
			}
			set
			{
				if (!TypeScript.Functions.isNaN(value) && value > 0)
				{
					_height = value;
				}
			}
		}

		public _RectangleAnnotation(double? width = null, double? height = null, double? rotateAngle = null)
			: base(rotateAngle)
		{
			// Fields are set directly, so the positive-only setter check does not apply here.
			this._width = _NativeExtension._toNonNullNumber(width, 0);
			this._height = _NativeExtension._toNonNullNumber(height, 0);
		}
	}

}
