using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The names under which 154's content stream and image code calls the colour space members.
    /// </summary>
    internal abstract partial class GroupKind
    {
        /// <summary>The number of colour components (ComponentCount).</summary>
        internal int bk => ComponentCount;

        internal int ValueCount => ComponentCount;

        /// <summary>How many operands a colour of the space takes; -1 when the space cannot be read.</summary>
        internal int bl => this is ColorSpace2 cs ? cs.OperandCount : this is PatternColorSpace ? 1 : ComponentCount;

        /// <summary>Reads a colour from the operands (ParseValue).</summary>
        internal PaintSpec jt(IList<IPdfObject> operands, int offset, ResourceContext context) => ParseValue(operands, offset, context);

        /// <summary>The conversion of component values to RGB (GetLookupTable).</summary>
        internal ColorLookupTable ju() => GetLookupTable();

        internal ColorLookupTable js() => GetLookupTable();

        internal abstract partial class ColorLookupTable
        {
            internal bool jz(float[] components, out uint argb) => TryConvertFloats(components, out argb);

            internal float[] ka(int bitsPerComponent) => ConvertFloats(bitsPerComponent);
        }

        internal abstract partial class PaintSpec
        {
            /// <summary>The colour's colour space.</summary>
            internal GroupKind bm => ColorSpace;

            /// <summary>Writes the colour with its colour space (WriteEntry).</summary>
            internal void Apply(ContentWriter writer, PageResources resources, bool stroke) => WriteEntry(writer, resources, stroke);

            internal void Write(ContentWriter writer) => WriteBody(writer);

            internal bool IsSame(PaintSpec other) => IsEqualTo(other);

            internal bool jx(byte alpha, out Color color) => TryGetColor(alpha, out color);
        }
    }
}
