/*
 * Holds a 2D affine transform as six numbers [a, b, c, d, e, f] that map a point (x, y) to (a*x +
 * c*y + e, b*x + d*y + f). The translate, rotate, scale, skew, shear and transform methods each
 * build an operation matrix and multiply it onto the stored values on the right through
 * _setValues, so the newest operation acts on a point before the earlier ones. invert and clone
 * return new Matrix objects, and transformPoint applies the current values to a point.
 */
#pragma warning disable CA1720 // Type name 'double' contains a predefined type name
namespace GrapeCity.DataVisualization.Chart
{
    public class Matrix : IMatrix, ICloneable<IMatrix>
    {
		/// <summary>
		/// A null list gives the identity transform; any list whose count is not exactly six
		/// throws.
		/// </summary>
		public Matrix(System.Collections.Generic.List<double> values = null) {
            if (values == null) {
                this.values = new System.Collections.Generic.List<double>() { 1, 0, 0, 1, 0, 0 };
            }
            else if (values.Count == 6) {
                this.values = GrapeCity.DataVisualization.TypeScript.ArrayExtension.slice<System.Double>(values);
            }
            else {
                throw new RuntimeError(ErrorCode.ParameterValue, values);
            }
        }
        
        /// <summary>
        /// Computes current × operation, where the arguments are the operation's six values in the
        /// same [a, b, c, d, e, f] layout.
        /// </summary>
        private void _setValues(double a, double b, double c, double d, double e, double f) {                
            // The old values are read into locals first because every new entry depends on several
            // old ones, and writing in place would corrupt the later products.
            var a1 = values[0];
            var b1 = values[1];
            var c1 = values[2];
            var d1 = values[3];
            var e1 = values[4];
            var f1 = values[5];

            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 0, a1 * a + c1 * b);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 1, b1 * a + d1 * b);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 2, a1 * c + c1 * d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 3, b1 * c + d1 * d);
            // Example: after scale(2) (a = d = 2), translate(10, 5) gives e = 2*10 + 0*5 + 0 = 20
            // and f = 10, so the offset is scaled by the existing transform.
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 4, a1 * e + c1 * f + e1);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 5, b1 * e + d1 * f + f1);
        }
        
        public IMatrix clone()
        {
            // The constructor runs this list through ArrayExtension.slice, and a clone holding
            // only identity values is never produced for a six-element list.
            return new Matrix(values);
        }
        
        /// <summary>
        /// The setter is used only by the constructor, and the other operations write into this
        /// same list.
        /// </summary>
        public System.Collections.Generic.List<double> values { get; private set; }
        
        /// <summary>
        /// Writes the identity values into the existing list rather than replacing it.
        /// </summary>
        public void reset()
        {
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 0, 1d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 1, 0d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 2, 0d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 3, 1d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 5, 0d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.set<double>(values, 4, 0d);
        }
        
        public IMatrix invert()
        {            
            var a = values[0];
            var b = values[1];
            var c = values[2];
            var d = values[3];
            var e = values[4];
            var f = values[5];

            // A determinant of exactly zero means the transform has no inverse, and the method
            // then returns null.
            var det = a * d - b * c;
            if (det == 0)
            {
                return null;
            }
            

            var newValues = new System.Collections.Generic.List<double>();

            // Example: a pure translate(10, 5) has det = 1 and inverts to e = c*f - d*e = -10 and
            // f = b*e - a*f = -5. A scale(2) has det = 4 and inverts to a = d = 0.5.
            var inv = 1 / det;
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * d);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * (-b));
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * (-c));
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * a);
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * (c * f - d * e));
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<double>(newValues, inv * (b * e - a * f));

            var newMatrix = new Matrix(newValues);
            
            return newMatrix;
        }
        
        public void transform(IMatrix matrix)
        {
            // A null matrix leaves this one unchanged. The local values below shadows the property
            // and holds the other matrix's numbers.
            if (matrix != null)
            {
                var values = matrix.values;
                _setValues(
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 0), GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 1), GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 2), GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 3), GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 4), GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 5)
                );
            }
        }
        
        public void translate(double offsetX, double? offsetY = default(double?))
        {          
            // A null offsetY falls back to 0 through _toNonNullNumber.
            var realOffsetY = _NativeExtension._toNonNullNumber(offsetY, 0);
            if (!double.IsNaN(offsetX) && !double.IsNaN(realOffsetY))
            {
                _setValues(1, 0, 0, 1, offsetX, realOffsetY);
                return;
            }
            // Reached only when an offset is NaN, and the matrix is left unchanged.
            throw new AssertError(ErrorCode.ParameterValue, offsetX, offsetY);
        }
        
        public void rotate(double angle, IPoint center = null)
        {            
            if (double.IsNaN(angle))
            {
                throw new AssertError(ErrorCode.ParameterValue, angle);
            }
    
            // With no center the rotation is about the origin.
            var centerX = center == null ? 0 : center.x;
            var centerY = center == null ? 0 : center.y;                
                
            double cos = default(double), sin = default(double);
            cos = GrapeCity.DataVisualization.TypeScript.Math.cos(angle);
            sin = GrapeCity.DataVisualization.TypeScript.Math.sin(angle);
            // The offsets keep the center fixed. Example: angle π/2 about (1, 0) gives cos = 0,
            // sin = 1, e = 1, f = -1, so (1, 0) stays put and (2, 0) moves to (1, 1).
            _setValues(cos, sin, -sin, cos, (1 - cos) * centerX + centerY * sin, (1 - cos) * centerY - centerX * sin);
        }
        
        public void scale(double scaleX, double? scaleY = default(double?))
        {          
            // A null scaleY falls back to scaleX, which gives a uniform scale.
            var realScaleY = _NativeExtension._toNonNullNumber(scaleY, scaleX);
            if (!double.IsNaN(scaleX) && !double.IsNaN(realScaleY))
            {
                _setValues(scaleX, 0, 0, realScaleY, 0, 0);
                return;
            }
            throw new AssertError(ErrorCode.ParameterValue, scaleX, scaleY);
        }
        
        public void skew(double skewX, double skewY)
        {  
            // Unlike translate and scale, NaN input here is ignored silently rather than throwing.
            if (double.IsNaN(skewX) || double.IsNaN(skewY))
            {
                return;
            }
                
            // The angles go through tan, so skewY sets the b entry and skewX sets the c entry.
            _setValues(1, GrapeCity.DataVisualization.TypeScript.Math.tan(skewY), GrapeCity.DataVisualization.TypeScript.Math.tan(skewX), 1, 0, 0);
        }
        
        public void skewX(double angle)
        {            
            // Since tan(0) is 0, the other axis's entry stays 0.
            skew(angle, 0);
        }
        
        public void skewY(double angle)
        {            
            skew(0, angle);
        }
        
        public void shear(double shearX, double shearY)
        {        
            if (double.IsNaN(shearX) || double.IsNaN(shearY))
            {
                return;
            }
                
            // Like skew, but the factors are used as given rather than passed through tan.
            _setValues(1, shearY, shearX, 1, 0, 0);
        }
        
        public IPoint transformPoint(double x, double y, IPoint output = default(IPoint))
        {                
            // A caller may pass a point to reuse. That point is overwritten and returned, and
            // otherwise a new point is made.
            if (output == null)
            {
                output = new _Point(0, 0);                    
            }
            
            output.x = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 0) * x + GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 2) * y + GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 4);
            output.y = GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 1) * x + GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 3) * y + GrapeCity.DataVisualization.TypeScript.ArrayExtension.get<double>(values, 5);
            
            return output;
        }
    }
}
#pragma warning restore CA1720 // Type name 'double' contains a predefined type name
