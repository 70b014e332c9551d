using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace C1.Framework
{
    /// <summary>
    /// Represents composite icon.
    /// </summary>
    internal class C1CompositeIcon : C1Icon
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1CompositeIcon"/> class.
        /// </summary>
        public C1CompositeIcon() : base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1CompositeIcon"/> class.
        /// </summary>
        /// <param name="key">Key that identifies icon in icon set.</param>
        public C1CompositeIcon(string key) : base(key)
        { }

        /// <summary>
        /// Gets icons to be displayed at the same time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(C1IconCollectionEditor), typeof(UITypeEditor))]
        public ObservableCollection<C1Icon> Icons { get; } = new ObservableCollection<C1Icon>();

        /// <summary>
        /// Reads the XML node and fills the icon properties.
        /// </summary>
        /// <param name="node">The Xml node to read.</param>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            // Only key, colors, size, padding and children are read; other base properties keep
            // their current values.
            string s = XmlUtil.Read(node, "key", string.Empty);
            if (s.Length > 0)
            {
                this.Key = s;
            }

            s = XmlUtil.Read(node, "color0x", string.Empty);
            if (s.Length > 0)
            {
                this.Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            s = XmlUtil.Read(node, "backColor0x", string.Empty);
            if (s.Length > 0)
            {
                this.BackColor = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            this.Size = XmlUtil.Read(node, "size", Size.Empty);
            this.Padding = XmlUtil.Read(node, "padding", Thickness.Empty);

            // reading icons
            this.Icons.Clear();
            // Any child, including whitespace, takes this branch; if no "icons" element exists,
            // SelectSingleNode returns null and the loop throws.
            if (node.HasChildNodes)
            {
                foreach (System.Xml.XmlNode childNode in node.SelectSingleNode("icons").ChildNodes)
                {
                    C1Icon icon = null;
                    // Unknown element names are skipped silently.
                    switch (childNode.Name)
                    {
                        case "fontIcon":
                            icon = new C1FontIcon();
                            break;
                        case "bitmapIcon":
                            icon = new C1BitmapIcon();
                            break;
                        case "polygonIcon":
                            icon = new C1PolygonIcon();
                            break;
                        case "pathIcon":
                            icon = new C1PathIcon();
                            break;
                        case "compositeIcon":
                            icon = new C1CompositeIcon();
                            break;
                    }

                    if (icon != null)
                    {
                        icon.ReadXml(childNode);
                        this.Icons.Add(icon);
                    }
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, writes the derived-class-specific XML representation to the given XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to write the derived class XML representation.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Element name matched by IconSet.ReadXml to build a C1CompositeIcon.
            writer.WriteStartElement("compositeIcon");
            if (!IsEmptyColor)
            {
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }

            if (!IsEmptyBackColor)
            {
                writer.WriteAttributeString("backColor0x", BackColor.ToArgb().ToString("X8"));
            }

            XmlUtil.Write(writer, "key", this.Key, string.Empty);
            XmlUtil.Write(writer, "size", this.Size, Size.Empty);
            XmlUtil.Write(writer, "padding", this.Padding, Thickness.Empty);
            
            // icons
            if (Icons.Count > 0)
            {
                // The "icons" wrapper is left out when empty; ReadXml then finds no children and
                // leaves Icons cleared.
                writer.WriteStartElement("icons");
                foreach (C1Icon subIcon in Icons)
                {
                    subIcon.WriteXml(writer);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Replicates the current composite icon object.
        /// </summary>
        /// <returns>A new composite icon object that is a copy of this instance.</returns>
        public override object Clone()
        {
            C1CompositeIcon icon = new C1CompositeIcon()
            {
                Color = this.Color,
                Key = this.Key,
                Padding = this.Padding,
                Size = this.Size,
                BackColor = this.BackColor
            };

            foreach (var subIcon in Icons)
            {
                // Child icons are cloned one by one, so the copy shares no child instances with
                // this icon.
                icon.Icons.Add(subIcon.Clone() as C1Icon);
            }

            return icon;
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
            C1CompositeIcon o = obj as C1CompositeIcon;
            int icons = Icons.Count;
            // Children are compared in order, so the same icons in a different order are not
            // equal.
            if (o != null && Color.Equals(o.Color) && object.Equals(Key, o.Key)
                && Padding.Equals(o.Padding) && Size.Equals(o.Size) && BackColor.Equals(o.BackColor)
                && icons == o.Icons.Count)
            {
                for (int i = 0; i < icons; i++)
                {
                    if (!Icons[i].Equals(o.Icons[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a hash code for the current instance.
        /// </summary>
        /// <returns>A hash code for the current <see cref="C1CompositeIcon"/>.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
