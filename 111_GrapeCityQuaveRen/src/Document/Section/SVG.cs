/*
 * Keeps an SVG document as text together with the box, in inches, that it occupies on the page.
 * Both are serialized as four floats followed by a length-prefixed string. Unlike the rectangle
 * items, it has a single layout for every file version.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
    public class SVG : CanvasItem
    {
        /// <summary>
        /// Starts at -1, and Clone resets it to -1, so a copy never carries the original's key.
        /// </summary>
        public int InnerKey { get; set; } = -1;

        private SVG() : base(CanvasType.SVG) { }

        internal SVG(float left, float top, float width, float height, string svg) : base(CanvasType.SVG)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            _svg = svg;
        }

        public override CanvasItem Clone()
        {
            return new SVG(_left, _top, _width, _height, _svg) { InnerKey = -1 };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "SVG Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Data:{4}", _left, _top, _width, _height, _svg);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static SVG CreateRead(BinaryReader reader, short fileVersion)
        {
            SVG svg = new SVG();
            svg.Read(reader, fileVersion);
            return svg;
        }

        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // The file version is ignored; the payload is always four 4-byte floats, then a
            // BinaryReader string whose 7-bit-encoded length prefix comes before the text.
            _left = reader.ReadSingle();
            _top = reader.ReadSingle();
            _width = reader.ReadSingle();
            _height = reader.ReadSingle();
            _svg = reader.ReadString() ?? string.Empty;
        }

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            writer.Write(_left);
            writer.Write(_top);
            writer.Write(_width);
            writer.Write(_height);
            // A null value is written as an empty string, so the matching ReadString in Read finds
            // a string.
            writer.Write(_svg ?? string.Empty);
        }

        public RectangleF Bounds
        {
            get
            {
                return new RectangleF(_left, _top, _width, _height);
            }
        }

        public string SvgData
        {
            get
            {
                return _svg;
            }
        }

		private float _left = 0;
		private float _top = 0;
		private float _width = 0;
		private float _height = 0;
		private string _svg = string.Empty;
    }
}
