using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Represents a <see cref="CanvasItem"/> that draw a round rectangle with vertical edge height for each rounded edge.
    /// </summary>
    public class RoundRectEx : CanvasItem, IBordered
    {
        /// <summary>
        /// Used only by CreateRead, and Read supplies every field.
        /// </summary>
        private RoundRectEx()
            : base(CanvasType.RoundRectEx)
        {
        }

        /// <summary>
        /// Constructor using given values to set property values.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="edgeWidth">Round rectangle horizontal distance from 
        /// the vertical tangent of the ellipse</param>
        /// <param name="edgeHeight">Round rectangle vertical distance from 
        /// the horizontal tangent of the ellipse</param>
        public RoundRectEx(float left, float top, float width, float height,
            float edgeWidth, float edgeHeight): base(CanvasType.RoundRectEx)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            // Gives all four corners the same elliptical radius.
            _topLeftEdge = new CornerRadius(edgeWidth, edgeHeight);
            _botLeftEdge = new CornerRadius(edgeWidth, edgeHeight);
            _topRightEdge = new CornerRadius(edgeWidth, edgeHeight);
            _botRightEdge = new CornerRadius(edgeWidth, edgeHeight);
        }

        /// <summary>
        /// Constructor using given values to set property values.
        /// </summary>
        /// <param name="left">Left position</param>
        /// <param name="top">Top position</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        /// <param name="topLeftEdge">Top Left Edge</param>
        /// <param name="topRightEdge">Top Right Edge</param>
        /// <param name="bottomLeftEdge">Bottom Left Edge</param>
        /// <param name="bottomRightEdge">Bottom Right Edge</param>
        public RoundRectEx(float left, float top, float width, float height,
            float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge) : base(CanvasType.RoundRectEx)
        {
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            // Each corner gets a circular radius, with X equal to Y.
            _topLeftEdge = new CornerRadius(topLeftEdge, topLeftEdge);
            _botLeftEdge = new CornerRadius(bottomLeftEdge, bottomLeftEdge);
            _topRightEdge = new CornerRadius(topRightEdge, topRightEdge);
            _botRightEdge = new CornerRadius(bottomRightEdge, bottomRightEdge);
        }

        /// <summary>
        /// Create a cloned <see cref="RoundRectEx"/> of this object.
        /// </summary>
        public override CanvasItem Clone()
        {
            // A shallow copy is enough, because every field is a float or a CornerRadius struct.
            return (RoundRectEx)MemberwiseClone();
        }

        /// <summary>
        /// String representation of this RoundRectEx instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(38667),
                _left, _top, _width, _height, _topLeftEdge.RadiusX, _topLeftEdge.RadiusY,
                _botLeftEdge.RadiusX, _botLeftEdge.RadiusY, _topRightEdge.RadiusX, _topRightEdge.RadiusY,
                _botRightEdge.RadiusX, _botRightEdge.RadiusY);
        }

        /// <summary>
        /// Create and read from binary reader
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static RoundRectEx CreateRead(BinaryReader reader, short fileVersion)
        {
            var ret = new RoundRectEx();
            ret.Read(reader, fileVersion);
            return ret;
        }

        /// <summary>
        /// read from binary reader
        /// </summary>
        internal override void Read(BinaryReader reader, short fileVersion)
        {
            // Versions below 12 have no layout for this item, so reading them throws.
            if (fileVersion >= 12)
            {
                _left = reader.ReadSingle();
                _top = reader.ReadSingle();
                _width = reader.ReadSingle();
                _height = reader.ReadSingle();
                // The corner order is top-left, bottom-left, top-right, bottom-right, and Write
                // must keep the same order.
                _topLeftEdge = ReadPoint(reader);
                _botLeftEdge = ReadPoint(reader);
                _topRightEdge = ReadPoint(reader);
                _botRightEdge = ReadPoint(reader);
            }
            else
                throw new System.NotSupportedException();
        }

        /// <summary>
        /// write to binary writer
        /// </summary>
        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            // Below version 12 nothing is written, not even the base header, so the item is left
            // out of the stream.
            if (fileVersion >= 12)
            {
                base.Write(writer, fileVersion);
                writer.Write(_left);
                writer.Write(_top);
                writer.Write(_width);
                writer.Write(_height);
                WritePoint(writer, _topLeftEdge);
                WritePoint(writer, _botLeftEdge);
                WritePoint(writer, _topRightEdge);
                WritePoint(writer, _botRightEdge);
            }
        }

        /// <summary>
        /// Reads two Singles, X then Y.
        /// </summary>
        private CornerRadius ReadPoint(BinaryReader reader)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            return new CornerRadius(x, y);
        }

        private void WritePoint(BinaryWriter writer, CornerRadius p)
        {
            writer.Write(p.RadiusX);
            writer.Write(p.RadiusY);
        }

        /// <summary>
        /// Specifies the width of the top-left corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float TopLeftCornerWidth
        {
            get { return _topLeftEdge.RadiusX; }
        }

        /// <summary>
        /// Specifies the height of the top-left corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float TopLeftCornerHeight
        {
            get { return _topLeftEdge.RadiusY; }
        }

        /// <summary>
        /// Specifies the width of the bottom-left corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float BottomLeftCornerWidth
        {
            get { return _botLeftEdge.RadiusX; }
        }

        /// <summary>
        /// Specifies the height of the bottom-left corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float BottomLeftCornerHeight
        {
            get { return _botLeftEdge.RadiusY; }
        }

        /// <summary>
        /// Specifies the width of the top-right corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float TopRightCornerWidth
        {
            get { return _topRightEdge.RadiusX; }
        }

        /// <summary>
        /// Specifies the height of the top-right corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float TopRigthCornerHeight
        {
            get { return _topRightEdge.RadiusY; }
        }

        /// <summary>
        /// Specifies the width of the bottom-right corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float BottomRightCornerWidth
        {
            get { return _botRightEdge.RadiusX; }
        }

        /// <summary>
        /// Specifies the height of the bottom-right corner edge of the rounded rectangle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float BottomRightCornerHeight
        {
            get { return _botRightEdge.RadiusY; }
        }

        #region IBordered
        /// <summary>
        /// Specifies the bounds of the rounded rectangle.
        /// </summary>
        public RectangleF Bounds 
        { 
            get { return new RectangleF(_left, _top, _width, _height); } 
        }
        #endregion IBordered
        private float _left;
        private float _top;
        private float _width;
        private float _height;
        private CornerRadius _topLeftEdge;
        private CornerRadius _botLeftEdge;
        private CornerRadius _topRightEdge;
        private CornerRadius _botRightEdge;
    }
}
