using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Represents path icon.
    /// </summary>
    public class C1PathIcon : C1VectorIcon
    {
        /// <summary>
        /// Null until assigned, even though DefaultValue declares an empty string.
        /// </summary>
        string _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class.
        /// </summary>
        public C1PathIcon() : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class.
        /// </summary>
        /// <param name="key">Key that identifies icon in icon set.</param>
        public C1PathIcon(string key) : base(key)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class.
        /// </summary>
        /// <param name="key">Key that identifies icon in icon set.</param>
        /// <param name="size">Icon size.</param>
        /// <param name="color">Icon color.</param>
        /// <param name="data">An SVG string that defines path data.</param>
        public C1PathIcon(string key, Size size, Color color, string data) : base(key, size, color)
        {
            // Assigned through the property so PropertyChanged fires during construction.
            Data = data;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class.
        /// </summary>
        public C1PathIcon(string key, Size size, Color color, string data, Color backColor) : base(key, size, color, backColor)
        {
            Data = data;
        }

        /// <summary>
        /// Gets or sets an SVG string that defines path data.
        /// </summary>
        [DefaultValue("")]
        public string Data
        {
            get
            {
                return _data;
            }

            set
            {
                // Ordinal string comparison; setting an equal string raises no notification.
                if (_data != value)
                {
                    _data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, writes the derived-class-specific XML representation to the given XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the derived class XML representation.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Element name "pathIcon" is what IconSet.ReadXml and C1CompositeIcon.ReadXml match to
            // build a C1PathIcon.
            writer.WriteStartElement("pathIcon");
            XmlUtil.Write(writer, "allowSmoothing", this.AllowSmoothing, true);
            if (!IsEmptyColor)
            {
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }
            if (!IsEmptyBackColor)
            {
                writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
            }
            // Empty and transparent strokes are both left out, so after reload Stroke keeps the
            // value it already had.
            if (Stroke != Color.Empty && Stroke != Color.Transparent)
            {
                writer.WriteAttributeString("stroke0x", Stroke.ToArgb().ToString("X8"));
            }

            // An empty or default Data is not written; ReadXml then leaves Data untouched, so null
            // and "" both come back as the prior value.
            XmlUtil.Write(writer, "data", this.Data, string.Empty);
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
            string s = XmlUtil.Read(node, "key", string.Empty);
            if (s.Length > 0)
            {
                this.Key = s;
            }

            s = XmlUtil.Read(node, "color0x", string.Empty);
            if (s.Length > 0)
            {
                // Hex parse of the eight-digit ARGB string from WriteXml; a bad value throws
                // FormatException.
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

            // These are always assigned, using the defaults WriteXml leaves out, unlike the
            // conditional assignments above.
            this.Size = XmlUtil.Read(node, "size", Size.Empty);
            this.Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            this.ViewBox = XmlUtil.Read(node, "viewBox", Rectangle.Empty);
            this.AllowSmoothing = XmlUtil.Read(node, "allowSmoothing", true);
            
            s = XmlUtil.Read(node, "data", string.Empty);
            if (s.Length > 0)
            {
                this.Data = s;
            }

            this.StrokeThickness = XmlUtil.Read(node, "strokeThickness", 0);
        }

        /// <overload>
        /// Replicates the current path icon object.
        /// </overload>
        /// <summary>
        /// Replicates the current icon object.
        /// </summary>
        /// <returns>A new path icon object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Data is a string, so sharing the reference is enough for an independent copy.
            return new C1PathIcon()
            {
                Color = this.Color,
                BackColor = this.BackColor,
                Key = this.Key,
                Padding = this.Padding,
                Size = this.Size,
                ViewBox = this.ViewBox,
                AllowSmoothing = this.AllowSmoothing,
                Stroke = this.Stroke,
                StrokeThickness = this.StrokeThickness,
                Data = this.Data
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
            C1PathIcon o = obj as C1PathIcon;
            if (o == null)
            {
                return false;
            }

            if (Color.Equals(o.Color))
            {
                // A null Key equals only another null Key.
                if (string.Equals(Key, o.Key))
                {
                    if (Padding.Equals(o.Padding))
                    {
                        if (Size.Equals(o.Size))
                        {
                            // BackColor is not compared, so path icons that differ only in
                            // background color count as equal.
                            if (ViewBox.Equals(o.ViewBox))
                            {
                                if (AllowSmoothing.Equals(o.AllowSmoothing))
                                {
                                    if (Stroke.Equals(o.Stroke))
                                    {
                                        if (StrokeThickness.Equals(o.StrokeThickness))
                                        {
                                            // Ordinal comparison in which null equals null but not
                                            // "".
                                            return string.Equals(Data, o.Data);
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
        /// <returns>A hash code for the current <see cref="C1PathIcon"/>.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base and is not derived from the fields compared in Equals.
            return base.GetHashCode();
        }
    }
}
