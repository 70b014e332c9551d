/*
 * Stores hue, saturation, lightness and alpha in clamped form and renders them as a CSS hsl() or
 * hsla() string.
 */
#pragma warning disable CA1720 // Type name 'double' contains a predefined type name
namespace GrapeCity.DataVisualization.Chart
{
    public class _HslaNativeColor : _BaseNativeColor, IHslaNativeColor
    {
		public _HslaNativeColor(double hue, double saturation, double lightness, double alpha = 1) : base(alpha) {
            // The C# remainder keeps the sign, so 400 becomes 40 but -30 stays -30, and the clamp
            // below then turns it into 0.
            hue %= 360;
            _lightness = (double)_Utility._clamp(lightness, 0, 1);
            _hue = (double)_Utility._clamp(hue, 0, 360);
            _saturation = (double)_Utility._clamp(saturation, 0, 1);
        }
        
        public double _hue { get; private set; }
        
        public double _saturation { get; private set; }
        
        public double _lightness { get; private set; }
        
        public override string _toCss()
        {      
            // Alpha is rounded to hundredths. Any alpha of 0.995 or more counts as opaque and
            // gives the shorter hsl() form.
            var a100 = GrapeCity.DataVisualization.TypeScript.Math.round(_alpha * 100);
            if (a100 > 99)
            {
                // Saturation and lightness are shown as rounded percentages, so 0.456 prints as
                // 46%. The hue is printed as stored.
                return _NativeExtension._format("hsl({0}, {1}%, {2}%)", _hue, GrapeCity.DataVisualization.TypeScript.Math.round(_saturation * 100), GrapeCity.DataVisualization.TypeScript.Math.round(_lightness * 100));
            }
            
            return _NativeExtension._format("hsla({0}, {1}%, {2}%, {3})", _hue, GrapeCity.DataVisualization.TypeScript.Math.round(_saturation * 100), GrapeCity.DataVisualization.TypeScript.Math.round(_lightness * 100), a100 / 100);
        }
    }
}
#pragma warning restore CA1720 // Type name 'double' contains a predefined type name
