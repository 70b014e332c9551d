using System;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Styling;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Border of Elements.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Border.Converter))]
    [System.ComponentModel.Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class Border : Item
    {
        /// <summary>
        /// The lower bound is declared but the setter checks against a literal 0.
        /// </summary>
        private const float MIN_SHADOWWEIGHT_VALUE = 0f;
        private const float MAX_SHADOWWEIGHT_VALUE = 20f;
        private Line line;
        private int shadowWeight;
        private Color shadowColor;
        [NonSerialized]
        private BorderElement cachedElement;
        [NonSerialized]
        private int cachedHash;

        /// <summary>
        /// Clones the Border (Deep Copy).
        /// </summary>
        public override object Clone()
        {
            // The base clone is shallow, so the line is cloned separately to keep the copy's edits
            // apart from the original. The drawing cache is reset so the copy does not share this
            // instance's element.
            var border = (Border)base.Clone();
            border.Line = (Line)line.Clone();
            border.cachedElement = null;
            border.cachedHash = 0;
            return border;
        }

        /// <summary>
        /// Array of all public properties that participate in property serialization.
        /// </summary>
        private static readonly PropertyInfo[] AllProperties;

        /// <summary>
        /// Helper method to construct an array of all publich properties that participate in property serialization.
        /// This array is only constructed once and then reused for better performance.
        /// </summary>
        static Border()
        {
            // Properties marked GraphXmlNonSerializable are filtered out once per type. Every
            // context then gets the same array, so callers must not modify it.
            AllProperties = (typeof(Border).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(propInfo => Attribute.GetCustomAttribute(propInfo, typeof(GraphXmlNonSerializableAttribute)) == null)).ToArray();
        }

        internal override PropertyInfo[] GetSerializableProperties(GraphXmlSerializationContext context)
        {
            return AllProperties;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Border" /> class.
        /// </summary>
        public Border() : this(new Line(), 0)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Border" /> class.
        /// </summary>
        /// <param name="line">Border line.</param>
        public Border(Line line) : this(line, 0)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Border" /> class.
        /// </summary>
        /// <param name="shadowWeight">Shadow weight.</param>
        /// <param name="line">Border line.</param>
        public Border(Line line, int shadowWeight) : this(line, shadowWeight, Color.Gray)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Border" /> class.
        /// </summary>
        /// <param name="shadowWeight">Shadow weight.</param>
        /// <param name="line">Border line.</param>
        /// <param name="shadowColor">Shadow color.</param>
        public Border(Line line, int shadowWeight, Color shadowColor)
        {
            // This goes through the property setters, so a null line becomes a new default Line
            // and a weight outside 0–20 throws here. The colour is assigned directly and bypasses
            // the empty-colour check.
            Line = line;
            ShadowWeight = shadowWeight;
            this.shadowColor = shadowColor;
        }

        /// <summary>
        /// Loads an Border from a XML string.
        /// </summary>
        public Border(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Loads an Border from a XML string.
        /// </summary>
        public Border(string xml, GraphXmlSerializationContext context) : this()
        {
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(new StringReader(xml));
            // The same first-child rule applies as for the backdrop. Properties missing from the
            // XML keep the defaults from the parameterless constructor: a new line, weight 0 and
            // gray.
            FromXml(xdoc.DocumentElement, context
                ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml,
                xdoc, true, false));
        }

        /// <summary>
        /// <see cref="Line" /> of the <see cref="Border" />.
        /// </summary>
        [LocalizedDescription("Description_Border_Line")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(typeof(Line), "(Default)")]
        public Line Line
        {
            get { return line; }
            set
            {
                // Null is never stored, which keeps Equals, GetHashCode and Clone free of null
                // checks on the line.
                var newValue = value;
                if (newValue == null)
                {
                    newValue = new Line();
                }

                // The comparison is by reference, so assigning an equal but distinct Line still
                // replaces it and raises a change notice.
                if ((object)line != (object)newValue)
                {
                    line = newValue;
                    NotifyOnAnyPropertyChange(newValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the weight of <see cref="Border" />'s shadow.
        /// </summary>
        [LocalizedDescription("Description_Border_ShadowWeight")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0)]
        public int ShadowWeight
        {
            get { return shadowWeight; }
            set
            {
                // The valid range is 0 to 20 inclusive. For example, 20 is accepted and 21 throws
                // before anything is stored or notified.
                if (value < 0f || value > MAX_SHADOWWEIGHT_VALUE)
                {
                    throw new System.ArgumentException(string.Format(
                        GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedString331,
                        value, ResourceStrings.GetString(29625), 0f, MAX_SHADOWWEIGHT_VALUE),
                        ResourceStrings.GetString(29625));
                }

                if (shadowWeight != value)
                {
                    shadowWeight = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of <see cref="Border" />'s shadow.
        /// </summary>
        [LocalizedDescription("Description_Border_ShadowColor")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(typeof(Color), "Gray")]
        public Color ShadowColor
        {
            get { return shadowColor; }
            set
            {
                // An empty colour is silently ignored rather than rejected, and the previous
                // colour stays.
                if (value.IsEmpty || value.ToString().Length == 0)
                {
                    return;
                }

                if (shadowColor != value)
                {
                    shadowColor = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        internal BorderElement GetCachedItem(int hash)
        {
            // The element is rebuilt when the item is dirty, nothing is cached yet, or a non-zero
            // hash differs from the cached one. A hash of 0 always reuses a clean cache.
            if ((this as IGraphItem).IsDirty || cachedElement == null || hash != 0 && hash != cachedHash)
            {
                cachedElement = new BorderElement();
                // The element holds the live Line, not a copy, so later edits to that line reach
                // the cached element directly.
                cachedElement.Border = line;
                cachedElement.Width = shadowWeight;
                cachedElement.Color = ShadowColor;
                (this as IGraphItem).IsDirty = false;
                // The dirty flag is cleared and the hash recorded only after the element is fully
                // filled.
                cachedHash = hash;
            }

            return cachedElement;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Border)
            {
                Border border = (Border)obj;
                // The comparison is by value, matching GetHashCode, which combines the same three
                // values. Equal borders therefore hash equally even when their lines are different
                // instances.
                return Line.Equals(border.Line) && ShadowWeight.Equals(border.ShadowWeight)
                    && ShadowColor.Equals(border.ShadowColor);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the parts means swapping equal part hashes yields the same code. This only
            // causes collisions, never wrong equality.
            return Line.GetHashCode() ^ ShadowWeight.GetHashCode() ^ ShadowColor.GetHashCode();
        }

        /// <summary>
        /// A converter class to customize properties of "Border" in the property browser.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public class Converter : TxExpandableObjectConverter
        {
            /// <summary>
            /// Gets the properties of the "Border".
            /// </summary>
            /// <returns>Properties of the "Border".</returns>
            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(
                System.ComponentModel.ITypeDescriptorContext context,  object value, Attribute[] attributes)
            {
                // The listed names set the order of the three properties shown in the property
                // browser.
                return base.GetProperties(context, value, attributes)
                    .Sort(new[] {ResourceStrings.GetString(29620), ResourceStrings.GetString(29787), ResourceStrings.GetString(29782) });
            }

            public override bool CanConvertFrom(
                System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }

                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Text converts only through style names registered with the style manager.
                    return StyleManager.GetValue(typeof(Border), (string)value);
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }

            public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context,
                Type destinationType)
            {
                // Declaring InstanceDescriptor support lets the designer emit constructor code for
                // a border.
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);

            }

            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context,
                System.Globalization.CultureInfo culture,
                object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    // A null destination type is rejected before any dispatch.
                    throw new ArgumentNullException(ResourceStrings.GetString(29764));
                }

                if (destinationType == typeof(string) && value != null)
                {
                    return StyleManager.GetName(value, null);
                }
                else if (destinationType == typeof(InstanceDescriptor) && value != null)
                {
                    // When no descriptor can be built, the base converter handles the request
                    // instead of returning null.
                    var d = InstanceDescriptorFactory.Create(value, typeof(Border));
                    if (d != null)
                    {
                        return d;
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
