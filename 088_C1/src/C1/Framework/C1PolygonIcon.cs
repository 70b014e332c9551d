using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace C1.Framework
{
    /// <summary>
    /// Represents polygon icon.
    /// </summary>
    internal class C1PolygonIcon : C1VectorIcon
    {
        /// <summary>
        /// Null until assigned; Clone copies the array so a clone never shares this instance's
        /// points.
        /// </summary>
        private PointF[] _points;
        private bool _isClosed = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PolygonIcon"/> class.
        /// </summary>
        public C1PolygonIcon() : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PolygonIcon"/> class.
        /// </summary>
        /// <param name="key">Key that identifies icon in icon set.</param>
        public C1PolygonIcon(string key) : base(key)
        { }

        /// <summary>
        /// Gets or sets polygon points.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PointF[] Points
        {
            get
            {
                return _points;
            }

            set
            {
                // Compares array references, so changing elements of the current array raises no
                // PropertyChanged; assign a new array to notify.
                if (_points != value)
                {
                    _points = value;
                    this.OnPropertyChanged("Points");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether last points is connected to first one.
        /// </summary>
        [DefaultValue(true)]
        public bool IsClosed
        {
            get
            {
                return _isClosed;
            }

            set
            {
                if (_isClosed != value)
                {
                    _isClosed = value;
                    this.OnPropertyChanged("IsClosed");
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, writes the derived-class-specific XML representation to the given XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the derived class XML representation.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Points are not written, so a polygon read back from this XML has null Points even
            // though Equals compares them.
            writer.WriteStartElement("polygonIcon");
            XmlUtil.Write(writer, "allowSmoothing", this.AllowSmoothing, true);
            XmlUtil.Write(writer, "isClosed", this.IsClosed, true);
            // Empty colors are left out so ReadXml keeps whatever color the instance already had
            // instead of reading a default.
            if (!IsEmptyColor)
            {
                // "X8" writes all four ARGB bytes as eight hex digits, e.g. opaque red 0xFFFF0000
                // becomes "FFFF0000"; ReadXml parses this back with AllowHexSpecifier.
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }

            if (!IsEmptyBackColor)
            {
                writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
            }

            // Transparent counts as no stroke here, so a transparent stroke does not survive a
            // save and reload.
            if (Stroke != Color.Empty && Stroke != Color.Transparent)
            {
                writer.WriteAttributeString("stroke0x", Stroke.ToArgb().ToString("X8"));
            }

            XmlUtil.Write(writer, "key", this.Key, string.Empty);
            XmlUtil.Write(writer, "size", this.Size, Size.Empty);
            XmlUtil.Write(writer, "padding", this.Padding, Thickness.Empty);
            XmlUtil.Write(writer, "viewBox", this.ViewBox, Rectangle.Empty);
            XmlUtil.Write(writer, "strokeThickness", this.StrokeThickness, 0f);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the XML node and fills the icon properties.
        /// </summary>
        /// <param name="node">The Xml node to read.</param>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            // Key, colors and stroke are only assigned when present, so missing attributes leave
            // the current values in place rather than clearing them.
            string s = XmlUtil.Read(node, "key", string.Empty);
            if (s.Length > 0)
            {
                this.Key = s;
            }

            s = XmlUtil.Read(node, "color0x", string.Empty);
            if (s.Length > 0)
            {
                // AllowHexSpecifier takes "FFFF0000" as a negative int, which FromArgb reads back
                // as the same ARGB bits; a malformed string throws FormatException.
                this.Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            s = XmlUtil.Read(node, "backColor0x", string.Empty);
            if (s.Length > 0)
            {
                this.BackColor = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            s = XmlUtil.Read(node, "stroke0x", string.Empty);
            if (s.Length > 0)
            {
                this.Stroke = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            // Size, padding, view box, smoothing, closing and thickness always get assigned,
            // falling back to the defaults Write leaves out, so earlier values are overwritten.
            this.Size = XmlUtil.Read(node, "size", Size.Empty);
            this.Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            this.ViewBox = XmlUtil.Read(node, "viewBox", Rectangle.Empty);
            this.AllowSmoothing = XmlUtil.Read(node, "allowSmoothing", true);
            this.IsClosed = XmlUtil.Read(node, "isClosed", true);
            this.StrokeThickness = XmlUtil.Read(node, "strokeThickness", 0);
        }

        /// <summary>
        /// Replicates the current polygon icon object.
        /// </summary>
        /// <returns>A new polygon icon object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Points gets a shallow array copy; PointF is a value type, so the copy is fully
            // independent.
            return new C1PolygonIcon()
            {
                Color = this.Color,
                BackColor = this.BackColor,
                Key = this.Key,
                Padding = this.Padding,
                Size = this.Size,
                ViewBox = this.ViewBox,
                AllowSmoothing = this.AllowSmoothing,
                IsClosed = this.IsClosed,
                Points = this.Points == null ? null : (PointF[])this.Points.Clone(),
                Stroke = this.Stroke,
                StrokeThickness = this.StrokeThickness
            };
        }

        /// <overload>
        /// Determines whether two instances are equal.
        /// </overload>
        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current instance.</param>
        /// <returns><b>true</b> if the specified <see cref="object"/> is equal to the current instance; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            C1PolygonIcon o = obj as C1PolygonIcon;
            if (o == null)
            {
                return false;
            }

            if (Color.Equals(o.Color))
            {
                // A null Key equals only another null Key.
                if ((Key == null && o.Key == null) || (Key != null && Key.Equals(o.Key)))
                {
                    if (Padding.Equals(o.Padding))
                    {
                        if (Size.Equals(o.Size))
                        {
                            if (BackColor.Equals(o.BackColor))
                            {
                                if (ViewBox.Equals(o.ViewBox))
                                {
                                    if (AllowSmoothing.Equals(o.AllowSmoothing))
                                    {
                                        // Same reference, including both null, counts as equal;
                                        // otherwise both arrays must hold equal points in the same
                                        // order.
                                        if (IsClosed.Equals(o.IsClosed) && (Points == o.Points || (Points != null && o.Points != null && Points.SequenceEqual(o.Points))))
                                        {
                                            if (Stroke.Equals(o.Stroke))
                                            {
                                                return StrokeThickness.Equals(o.StrokeThickness);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a hash code for the current instance.
        /// </summary>
        /// <returns>A hash code for the current <see cref="C1PolygonIcon"/>.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class and ignores the fields Equals compares, so equal
            // icons may hash differently in hash-based collections.
            return base.GetHashCode();
        }
    }
}
