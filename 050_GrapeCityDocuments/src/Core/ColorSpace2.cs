using System.Collections.Generic;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Base of the colour spaces whose values are read as operands and converted through a tint
    /// transform (Separation, DeviceN, Pattern with an underlying space, and unknown spaces). It is
    /// a <see cref="GroupKind"/> whose members go by the names these classes use: ReadColorValue for
    /// ParseValue, CreateDefaultValue for CreateValue, GetTintTransform for GetLookupTable.
    /// </summary>
    internal abstract class ColorSpace2 : GroupKind
    {
        /// <summary>Set once the tint transform has been made (it is made on first use).</summary>
        protected bool v_;

        /// <summary>Reads a colour space object (another name of <see cref="GroupKind.Parse"/>).</summary>
        internal static GroupKind e(Pdf.EldeRaDocument doc, IPdfObject o) => Parse(doc, o);

        internal abstract ColorValue ReadColorValue(IList<IPdfObject> operands, int offset, ResourceContext context);

        internal abstract ColorValue CreateDefaultValue();

        /// <summary>How many operands a colour of this space takes in sc/scn.</summary>
        internal virtual int OperandCount => ComponentCount;

        internal virtual ColorConverter GetTintTransform() => null;

        internal override PaintSpec ParseValue(IList<IPdfObject> c, int pos, ResourceContext context) => ReadColorValue(c, pos, context);

        internal override PaintSpec CreateValue() => CreateDefaultValue();

        internal override ColorLookupTable GetLookupTable() => GetTintTransform();

        /// <summary>Values are converted to RGB by the tint transform.</summary>
        internal override int OutputComponentCount => 3;
    }

    /// <summary>
    /// Converts colour components to RGB (a tint transform); TryConvertToRgb and GetDomain are the
    /// names of <see cref="GroupKind.ColorLookupTable"/>'s members here.
    /// </summary>
    internal abstract class ColorConverter : GroupKind.ColorLookupTable
    {
        // Subclasses override one name of each pair; each hands on to the other.
        internal virtual bool TryConvertToRgb(float[] components, out uint argb) => TryConvertFloats(components, out argb);

        internal virtual float[] GetDomain(int count) => ConvertFloats(count);

        internal override bool TryConvertFloats(float[] src, out uint res) => TryConvertToRgb(src, out res);

        internal override float[] ConvertFloats(int bitsPerComp) => GetDomain(bitsPerComp);
    }

    /// <summary>
    /// A colour of a <see cref="ColorSpace2"/>: it writes its operands and compares by value, under
    /// the names these classes use for <see cref="GroupKind.PaintSpec"/>'s members.
    /// </summary>
    internal abstract class ColorValue : GroupKind.PaintSpec
    {
        internal abstract void WriteValue(ContentWriter writer, PageResources context, bool stroke);

        internal abstract void WriteOperands(ContentWriter writer);

        public abstract bool IsSameValue(ColorValue value);

        public abstract ColorSpace2 Space { get; }

        internal override void WriteEntry(ContentWriter writer, PageResources resources, bool stroke) => WriteValue(writer, resources, stroke);

        internal override void WriteBody(ContentWriter writer) => WriteOperands(writer);

        public override bool IsEqualTo(GroupKind.PaintSpec c) => c is ColorValue v && IsSameValue(v);

        public override GroupKind ColorSpace => Space;

        /// <summary>Writes the value with its colour space selected by name (CS/SC or cs/sc).</summary>
        protected void a(ContentWriter writer, PageResources resources, bool stroke, GroupKind space) => WriteKeyedEntry(writer, resources, stroke, space);

        /// <summary>Two values are the same when both are null or they compare the same.</summary>
        internal static bool b(ColorValue x, ColorValue y) => x == null ? y == null : y != null && x.IsSameValue(y);
    }

    /// <summary>
    /// What a colour space reads pattern colours against: the pattern resources by name. The
    /// content stream processors are such contexts.
    /// </summary>
    internal interface ResourceContext
    {
        ColorSpaceResource fs(Pdf.Spec.PdfName name);
    }
}
