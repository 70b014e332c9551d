using System.Xml;
using GrapeCity.Core;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing.Effects
{
    /// <summary>
    /// One entry of a DrawingML effect list (effectLst): a shadow, glow, soft edge ... drawn with
    /// a shape. Each kind reads and writes its own element.
    /// </summary>
    public abstract class Effect
    {
        private static readonly string[] AlignmentNames = { "b", "bl", "br", "ctr", "l", "r", "t", "tl", "tr" };

        public abstract Effect Clone();

        /// <summary>Whether <paramref name="a"/> is the same effect with the same values.</summary>
        internal virtual bool Equals(Effect a, ColorStyle colorStyle = null, SchemeColor b = default) =>
            a != null && a.GetType() == GetType();

        /// <summary>Grows the bounds of a shape by the room the effect draws outside it.</summary>
        internal virtual void ExpandBounds(ref Rectangle bounds)
        {
        }

        /// <summary>Writes the effect's element.</summary>
        internal abstract void WriteContent(XmlWriter writer, PackagePart part, ExportContext context, bool option, ref int index);

        /// <summary>Reads the effect's element the reader is on; leaves the reader on its end.</summary>
        internal abstract void ReadContent(XmlReader reader, PackagePart part, ImportContext context);

        /// <summary>Maps the geometry rectangle to the rectangle the effect is drawn in; most
        /// effects draw over the shape itself.</summary>
        public virtual Rectangle Transform(Rectangle shapeBounds, Rectangle geometryBounds, Rotation threeDRotation, double rotation, bool flipV, bool flipH, double zoomScale) => geometryBounds;

        /// <summary>Maps a rectangle of the effect back to the geometry.</summary>
        public virtual Rectangle InverseTransform(Rectangle shapeBounds, Rectangle geometryBounds, Rectangle effectRect, Rotation threeDRotation, double rotation, bool flipV, bool flipH, double zoomScale) => effectRect;

        /// <summary>The outer shadow of the list, whose colour the format objects edit; null if it has none.</summary>
        internal virtual IColorContainer FindOuterShadowIn(DynamicArray<Effect> effects) => null;

        /// <summary>Whether the effect takes its colour from the style (the effects' twin of Brush.IsSchemeBased).</summary>
        internal virtual bool IsEffectStyleRef() => false;

        /// <summary>Writes the algn attribute (ST_RectAlignment).</summary>
        internal static void WriteAlignment(XmlWriter writer, RectAlignment alignment)
        {
            if (alignment < RectAlignment.Unspecified)
                writer.WriteAttributeString("algn", AlignmentNames[(int)alignment]);
        }

        /// <summary>Reads the algn attribute the reader is on.</summary>
        internal static RectAlignment ReadAlignment(XmlReader reader)
        {
            int index = System.Array.IndexOf(AlignmentNames, reader.Value);
            return index < 0 ? RectAlignment.Unspecified : (RectAlignment)index;
        }

    }
}
