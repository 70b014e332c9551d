namespace GrapeCity.QuaveRen.Chart.Graphics
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Xml;

    /// <summary>
    /// Provides an implementation of a 3D-point
    /// </summary>
    [Serializable, TypeConverter(typeof(Converter))]
    public sealed class Point3d : Item
    {
        /// <summary>
        /// Setters reject any coordinate whose absolute value exceeds this bound, so 1e20 itself is
        /// accepted while 1.5e20 throws ArgumentException.
        /// </summary>
        private const float MAX_COORDINATE_VALUE = 1e20f;
        private float x;
        private float y;
        private float z;

        /// <summary>
        /// Gets or sets the x-coordinate of the point
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(0f)]
        public float X
        {
            get => x;
            set
            {
                // NaN compares false here, so a NaN coordinate passes this check and is stored.
                if (Math.Abs(value) > MAX_COORDINATE_VALUE)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "'{0}' is not a valid value for '{1}'. Absolute value for '{1}' must be less than {2}", value, "X", MAX_COORDINATE_VALUE), "X");
                }
                // The dirty flag is raised only on a real change, so assigning the current value
                // again does not mark the item dirty.
                if (x != value)
                {
                    x = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of the point
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(0f)]
        public float Y
        {
            get => y;
            set
            {
                if (Math.Abs(value) > MAX_COORDINATE_VALUE)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "'{0}' is not a valid value for '{1}'. Absolute value for '{1}' must be less than {2}", value, "Y", MAX_COORDINATE_VALUE), "Y");
                }
                if (y != value)
                {
                    y = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the z-coordinate of the point
        /// </summary>
        [RefreshProperties(RefreshProperties.All), DefaultValue(500f)]
        public float Z
        {
            get => z;
            set
            {
                if (Math.Abs(value) > MAX_COORDINATE_VALUE)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        "'{0}' is not a valid value for '{1}'. Absolute value for '{1}' must be less than {2}", value, "Z", MAX_COORDINATE_VALUE), "Z");
                }
                if (z != value)
                {
                    z = value;
                    ((IGraphItem)this).IsDirty = true;
                }
            }
        }

        /// <summary>
        /// The flag indicating that the <b>Point3d</b> must be forced to dirty state.
        /// </summary>
        protected override bool IsDirty
        {
            // This override always reports false.
            get => false;
        }

        /// <summary>
        /// Returns a copy of this <b>Point3d</b>
        /// </summary>
        /// <returns>A copy of this <b>Point3d</b></returns>
        public override object Clone()
        {
            return base.Clone();
        }

        /// <summary>
        /// Initializes a new instance of a <b>Point3d</b> class
        /// and sets the <see cref="X"/>- and <see cref="Y"/>-coordinates to zero and the <see cref="Z"/>-coordinate to 500
        /// </summary>
        public Point3d() : this(0, 0, 500)
        {
        }

        /// <summary>
        /// Initializes a new instance of a <b>Point3d</b> class
        /// with the specified parameters
        /// </summary>
        /// <param name="x">The x-coordinate of the point</param>
        /// <param name="y">The y-coordinate of the point</param>
        /// <param name="z">The z-coordinate of the point</param>
        public Point3d(float x, float y, float z)
        {
            // Assigning through the properties applies the range check, so out-of-range
            // constructor arguments throw ArgumentException.
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Initializes a new instance of a <b>Point3d</b> class
        /// with the specified parameters
        /// </summary>
        /// <param name="xml">String containing xml representation of object</param>
        public Point3d(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of a <b>Point3d</b> class
        /// with the specified parameters
        /// </summary>
        /// <param name="xml">String containing xml representation of object</param>
        /// <param name="context">Current serialization context or null in case of deserialization outside of chart object</param>
        public Point3d(string xml, GraphXmlSerializationContext context) : this()
        {
            // The point starts at (0, 0, 500) from the parameterless constructor, so coordinates
            // the XML leaves out keep those defaults.
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the XML are not fetched.
            doc.XmlResolver = null;
            doc.Load(new System.IO.StringReader(xml));
            // Only the document's root element is read; without a caller context a new from-XML
            // context is built over this document.
            FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        /// <summary>
        /// Returns a string representation for this <b>Point3d</b>
        /// </summary>
        /// <returns>String that represents this <b>Point3d</b></returns>
        public override string ToString()
        {
            // Doubled braces emit literal braces, e.g. {X=1, Y=2, Z=500}.
            return string.Format("{{X={0}, Y={1}, Z={2}}}", x, y, z);
        }

        /// <summary>
        /// Determines whether the specified <b>Point3d</b> is equal to the current <b>Point3d</b>
        /// </summary>
        /// <param name="obj">The <b>Point3d</b> to compare with the current <b>Point3d</b></param>
        /// <returns>true if the specified <b>Point3d</b>  is equal to the current <b>Point3d</b>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj is Point3d)
            {
                Point3d p = (Point3d)obj;
                return X.Equals(p.X) && Y.Equals(p.Y) && Z.Equals(p.Z);
            }
            // For a non-Point3d argument the result comes from the base class comparison.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the hash code for the current instance
        /// </summary>
        /// <returns>Hash code for the current instance</returns>
        public override int GetHashCode()
        {
            // The hash comes from the base class while Equals compares coordinates, so two equal
            // points need not share a hash code.
            return base.GetHashCode();
        }

        internal Vector3d ToVector3d()
        {
            return new Vector3d(X, Y, Z);
        }

        [Browsable(false)]
        internal sealed class Converter : TxExpandableObjectConverter
        {
            /// <summary>
            /// Reads X, Y and Z from the wrapped value through WrapperBase rather than by casting
            /// it to Point3d.
            /// </summary>
            private class Point3dWrapper : WrapperBase
            {
                private readonly object _wrapper;

                public Point3dWrapper(object wrapper)
                {
                    _wrapper = wrapper;
                }

                public float X
                {
                    get
                    {
                        Point3d p3d = null;
                        // The expression only names the property to read; p3d is never
                        // dereferenced.
                        return GetPropertyValue(_wrapper, (Expression<Func<Point3d, float>>)(_ => p3d.X));
                    }
                }

                public float Y
                {
                    get
                    {
                        Point3d p3d = null;
                        return GetPropertyValue(_wrapper, (Expression<Func<Point3d, float>>)(_ => p3d.Y));
                    }
                }

                public float Z
                {
                    get
                    {
                        Point3d p3d = null;
                        return GetPropertyValue(_wrapper, (Expression<Func<Point3d, float>>)(_ => p3d.Z));
                    }
                }
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Text is split on ';' and each part parsed with the given culture, so "1; 2;
                    // 500" yields (1, 2, 500); fewer than three parts throw
                    // IndexOutOfRangeException and unparsable parts throw FormatException.
                    string[] p = ((string)value).Split(';');
                    return new Point3d(float.Parse(p[0], culture), float.Parse(p[1], culture), float.Parse(p[2], culture));
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    throw new ArgumentNullException("destinationType");
                }
                if (destinationType == typeof(string) && value != null)
                {
                    var point = new Point3dWrapper(value);
                    // The separator contains a space, which the parse side accepts because
                    // float.Parse allows surrounding whitespace.
                    string separator = "; ";
                    return point.X.ToString(culture) + separator + point.Y.ToString(culture) + separator + point.Z.ToString(culture);
                }
                if (destinationType == typeof(InstanceDescriptor) && value != null)
                {
                    // When no suitable constructor is found, the request falls through to the base
                    // converter.
                    InstanceDescriptor id = Util.GetBestConstructor(value, typeof(Point3d));
                    if (id != null)
                    {
                        return id;
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
