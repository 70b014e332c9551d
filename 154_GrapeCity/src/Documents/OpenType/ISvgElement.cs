/*
 * Exposes an SVG element's transform, position, size, length unit and class names, and lets
 * callers transform, move or resize it. PushClip returns an IDisposable, so a caller can scope the
 * clip with a using block.
 */
using System.Drawing;

namespace GrapeCity.Documents.OpenType
{
    using Svg;

    internal interface ISvgElement
    {
        Common.Matrix Transform { get; }

        float X { get; }

        float Y { get; }

        SvgLengthUnits LengthUnit { get; }

        float Width { get; }

        float Height { get; }

        string[] ClassNames { get; }

        void ApplyTransform(Common.Matrix matrix);

        void Translate(float dx, float dy);

        void SetLength(SvgLength length);

        System.IDisposable PushClip(RectangleF clip);
    }
    
}
