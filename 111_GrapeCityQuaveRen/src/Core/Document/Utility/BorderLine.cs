using System.ComponentModel;
using GrapeCity.QuaveRen.Document.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Core.Document.Utility
{
    /// <summary>
    /// BorderLine Class - Container for LinePrimitive drawing primitives.
    /// </summary>
    public sealed class BorderLine
    {
        /// <summary>
        /// Construct default BorderLine
        /// </summary>
        public BorderLine()
        {
        }

        /// <summary>
        /// Construct BorderLine with StartPoint, EndPoint, Thickness, Color, and Style passed.
        /// </summary>
        /// <param name="style">Border Line style</param>
        /// <param name="thickness">Thickness of the line</param>
        /// <param name="color">color of the line</param>
        /// <param name="ptStart">start point</param>
        /// <param name="ptEnd">end Point</param>
        public BorderLine(DashStyle style, float thickness, System.Drawing.Color color, System.Drawing.PointF ptStart, System.Drawing.PointF ptEnd)
        {
            this.ptStart = ptStart;
            this.ptEnd = ptEnd;
            this.thickness = thickness;
            this.color = color;
            this.style = style;
        }

        /// <summary>
        /// The field initializers supply the defaults that the DefaultValue attributes on Thickness
        /// and Color advertise, so change both together.
        /// </summary>
        private DashStyle style;
        private System.Drawing.PointF ptStart = System.Drawing.PointF.Empty;
        private System.Drawing.PointF ptEnd = System.Drawing.PointF.Empty;
        private float thickness = 1.0f;
        private System.Drawing.Color color = System.Drawing.Color.Black;

        /// <summary>
        /// Gets/Sets starting point for the TightBorder
        /// </summary>
        public System.Drawing.PointF StartPoint
        {
            get { return this.ptStart; }
            set { this.ptStart = value; }
        }

        /// <summary>
        /// Gets/Sets ending point for the TightBorder
        /// </summary>
        public System.Drawing.PointF EndPoint
        {
            get { return this.ptEnd; }
            set { this.ptEnd = value; }
        }

        /// <summary>
        /// Gets/Sets the thickness
        /// </summary>
        [DefaultValue(1)]
        public float Thickness
        {
            get { return this.thickness; }
            set { this.thickness = value; }
        }

        /// <summary>
        /// Gets/Sets the Color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        public System.Drawing.Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        /// <summary>
        /// Gets/Sets the dash style.
        /// </summary>
        public DashStyle Style
        {
            get { return this.style; }
            set { this.style = value; }
        }

        /// <summary>
        /// Copies data to a string
        /// </summary>
        /// <returns>Data of the line</returns>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Color is not part of this text.
            sb.AppendFormat("Thickness {0} Style {1} Start Point {2} End Point {3}", this.thickness, this.style, this.ptStart, this.ptEnd);

            return sb.ToString();
        }

        /// <summary>
        /// Read class from binary input stream.
        /// </summary>
        /// <param name="reader">The BinaryReader that reads the information from an underlying stream.</param>
        /// <param name="fileVersion">The version of the file being accessed.</param>
        internal void Read(System.IO.BinaryReader reader, short fileVersion)
        {
            // read the style
            this.style = (DashStyle)reader.ReadInt32();

            // read the start and end points
            ptStart.X = reader.ReadSingle();
            ptStart.Y = reader.ReadSingle();
            ptEnd.X = reader.ReadSingle();
            ptEnd.Y = reader.ReadSingle();

            // thickness
            this.thickness = reader.ReadSingle();

            // and the color
            int i = reader.ReadInt32();
            // The color travels as a single ARGB int. FromArgb yields an unnamed color, so a line
            // written with Color.Black does not compare equal to Color.Black after reading.
            this.color = System.Drawing.Color.FromArgb(i);
        }

        /// <summary>
        /// Write class to binary output stream.
        /// </summary>
        /// <param name="write">The BinaryWriter that writes the information to an underlying stream.</param>
        /// <param name="fileVersion">The version of the file being accessed.</param>
        internal void Write(System.IO.BinaryWriter write, short fileVersion)
        {
            // The order must match Read exactly: style as Int32, start X and Y, end X and Y,
            // thickness as Single, then color as Int32, 28 bytes in all.
            write.Write((int)this.style);
            write.Write(ptStart.X);
            write.Write(ptStart.Y);
            write.Write(ptEnd.X);
            write.Write(ptEnd.Y);
            write.Write(this.thickness);
            write.Write(color.ToArgb());

        }
    }
}
