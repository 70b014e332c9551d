using System;
using System.Xml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// The arrowhead at one end of a line (DrawingML headEnd / tailEnd): its style, width and length.
    /// A struct: callers edit a copy and assign it back to the pen.
    /// </summary>
    public struct CustomLineEnd : IEquatable<CustomLineEnd>
    {
        // Attribute values in the order of the enums (ST_LineEndType, ST_LineEndWidth, ST_LineEndLength).
        private static readonly string[] TypeNames = { "none", "triangle", "stealth", "diamond", "oval", "arrow" };
        private static readonly string[] SizeNames = { "med", "sm", "lg" };

        public ArrowheadStyle Type;
        public ArrowheadWidth Width;
        public ArrowheadLength Length;
        /// <summary>The end's transparency, 0 (opaque) to 1; set by the cell note's indicator arrow, not part of a:headEnd/a:tailEnd.</summary>
        internal double Transparency;

        public bool Equals(CustomLineEnd other) => Type == other.Type && Width == other.Width && Length == other.Length;

        public override bool Equals(object obj) => obj is CustomLineEnd other && Equals(other);

        public override int GetHashCode() => (int)Type | ((int)Width << 8) | ((int)Length << 16);

        /// <summary>Reads the type/w/len attributes of the current headEnd or tailEnd element.</summary>
        internal void ReadFromXml(XmlReader reader)
        {
            int index;
            if ((index = Array.IndexOf(TypeNames, reader.GetAttribute("type"))) >= 0)
                Type = (ArrowheadStyle)index;
            if ((index = Array.IndexOf(SizeNames, reader.GetAttribute("w"))) >= 0)
                Width = (ArrowheadWidth)index;
            if ((index = Array.IndexOf(SizeNames, reader.GetAttribute("len"))) >= 0)
                Length = (ArrowheadLength)index;
        }

        /// <summary>Writes &lt;prefix:localName type w len/&gt;.</summary>
        internal void WriteXml(XmlWriter writer, string prefix, string localName)
        {
            writer.WriteStartElement(prefix, localName, null);
            writer.WriteAttributeString("type", TypeNames[(int)Type]);
            writer.WriteAttributeString("w", SizeNames[(int)Width]);
            writer.WriteAttributeString("len", SizeNames[(int)Length]);
            writer.WriteEndElement();
        }
    }
}
