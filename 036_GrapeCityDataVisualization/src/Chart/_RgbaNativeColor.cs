/*
 * RGBA color whose constructor clamps each channel to 0..255; _toCss gives six-digit hex when
 * alpha rounds to fully opaque and an rgba() string otherwise.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RgbaNativeColor : _BaseNativeColor, IRgbaNativeColor
    {
        public double _red { get; private set; }

        public double _green { get; private set; }

        public double _blue { get; private set; }

        public _RgbaNativeColor(double red, double green, double blue, double alpha = 1)
            : base(alpha)
        {
            this._red = _Utility._clamp(red, 0, 255);
            this._green = _Utility._clamp(green, 0, 255);
            this._blue = _Utility._clamp(blue, 0, 255);
        }

        public override string _toCss()
        {
            double alpha255 = Math.round(this._alpha * 255);
            // Adding 1 << 24 forces seven hex digits, so slicing off the leading 1 keeps zero
            // padding: (0, 0, 16) gives "1000010", then "000010".
            return alpha255 >= 255 ? "#" + StringExtension.slice(NumberExtension.toString((1 << 24) + ((int)(this._red) << 16) + ((int)(this._green) << 8) + this._blue, 16), 1) :
                _NativeExtension._format("rgba({0},{1},{2},{3})", this._red, this._green, this._blue, alpha255 / 255);
        }
    }
}
