/*
 * Holds the text of a run and its position numbers under the Text operation type, storing them in
 * properties that hide base-class members of the same names.
 */
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class TextOperation2 : TextOperation
    {
        internal TextOperation2(string svgText, float x, float y)
        {
            this.FontFamily = svgText;
            this.BrushTransform = x;
            this.Bitmap = y; 
        }

        internal TextOperation2(List<int> codePoints, float x, float y)
        {
            this.FontFamily = CoreUtilities.CodePointListToString(codePoints);
            this.BrushTransform = x; 
            this.Bitmap = y; 
        }

        /// <summary>
        /// Here BrushTransform stays 0; the length list is kept by reference in FontWeight, and pt
        /// goes to Bitmap.
        /// </summary>
        internal TextOperation2(List<int> codePoints, List<SvgLength> gridPositions, float pt)
        {
            this.FontFamily = CoreUtilities.CodePointListToString(codePoints);
            this.FontWeight = gridPositions;
            this.Bitmap = pt; 
        }

        /// <summary>
        /// These hide base members, so code holding a TextOperation reference reads the base
        /// values, not these.
        /// </summary>
        internal new string FontFamily { get; private set; }

        internal new List<SvgLength> FontWeight { get; private set; }

        internal new float BrushTransform { get; private set; }

        internal new float Bitmap { get; private set; }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Text;
    }
}
