/*
 * A four-edge padding in which the _set flag records whether the edges differ: when the flag is
 * clear, every edge reads from _top and All returns that shared value, and when it is set, All
 * reports -1. Each constructor and edge setter recomputes the flag from the four fields, so making
 * the edges equal again turns the padding back into a uniform one. Equality and hashing compare
 * the edge getters. PaddingConverter parses and formats "left, top, right, bottom" lists using the
 * culture's list separator. It also rebuilds a padding from property grid edits, using All to tell
 * a change to the uniform value from a change to one edge.
 */
namespace GrapeCity.QuaveRen.Chart
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Xml;

    [Serializable]
    [TypeConverter(typeof(Padding.PaddingConverter))]
    public struct Padding : IEquatable<Padding> {

        /// <summary>
        /// False means uniform, with _top holding the shared value; true means at least one edge
        /// differs from _top.
        /// </summary>
        private bool _set;
        private int _top;
        private int _left;
        private int _right;
        private int _bottom;

        /// <summary>
        ///  Returns a Padding with neither padding value set.
        /// </summary>
        public static readonly Padding Empty = new Padding(0);

        /// <summary>
        /// Initializes a new instance of the Padding class using the specified xml.
        /// </summary>
        /// <param name="xml">Xml to read from.</param>
        public Padding(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Chaining to this(0) first assigns every field; the text is split on the invariant list
        /// separator in left, top, right, bottom order, and fewer than four parts throws on the
        /// missing index.
        /// </summary>
        public Padding(string xml, GraphXmlSerializationContext context) : this(0)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(new System.IO.StringReader(xml));
            if (document.FirstChild != null)
            {
                string[] values = document.FirstChild.InnerText.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);
                _left = int.Parse(values[0]);
                _top = int.Parse(values[1]);
                _right = int.Parse(values[2]);
                _bottom = int.Parse(values[3]);
                // For example, "5,5,5,5" leaves _set false so All reads 5, while "1,2,1,2" sets it
                // and All reads -1.
                _set = (_top != _left) || (_top != _right) || (_top != _bottom);
            }
        }

        /// <summary>
        /// Initializes a new instance of the Padding class using the specified padding for all edges.
        /// </summary>
        /// <param name="all">The padding for all edges.</param>
        public Padding(int all)
        {
            // All four edges take the same value and the padding starts out uniform.
            _set = false;
            _top = _left = _right = _bottom = all;
        }

        /// <summary>
        /// Initializes a new instance of the Padding class using the specified padding for each edge .
        /// </summary>
        /// <param name="left">The left padding.</param>
        /// <param name="top">The top padding.</param>
        /// <param name="right">The right padding.</param>
        /// <param name="bottom">The bottom padding.</param>
        public Padding(int left, int top, int right, int bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            // Padding(3,3,3,3) stays uniform with All 3; Padding(1,2,1,2) is marked mixed and All
            // returns -1.
            _set = (_top != _left) || (_top != _right) || (_top != _bottom);
        }


        /// <summary>
        /// The padding for all edges.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int All
        {
            get
            {
                // -1 marks mixed edges, which is also how CreateInstance detects an edit to All.
                return _set ? -1 : _top;
            }
            set
            {
                // Compares against All rather than _top, so on mixed edges 1,2,1,2 (top 2) setting
                // All to 2 still applies, because All reads -1, and every edge becomes 2.
                if (All != value)
                {
                    _set = false;
                    _left = _top = _right = _bottom = value;
                }
            }
        } 
        
        /// <summary>
        /// The bottom padding.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int Bottom
        {
            get
            {
                return _set ? _bottom : _top;
            }
            set
            {
                // Starting from uniform 4, setting Bottom to 6 marks the padding mixed while Left,
                // Right and Top still read 4, since every field already held 4.
                if (Bottom != value)
                {
                    _bottom = value;
                    _set = (_top != _left) || (_top != _right) || (_top != _bottom);
                }
            }
        }

        /// <summary>
        /// The left padding.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int Left
        {
            get
            {
                return _set ? _left : _top;
            }
            set
            {
                if (Left != value)
                {
                    _left = value;
                    _set = (_top != _left) || (_top != _right) || (_top != _bottom);
                }
            }
        }

        /// <summary>
        /// The right padding.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int Right
        {
            get
            {
                return _set ? _right : _top;
            }
            set
            {
                if (Right != value)
                {
                    _right = value;
                    _set = (_top != _left) || (_top != _right) || (_top != _bottom);
                }
            }
        }

        /// <summary>
        /// The top padding.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int Top
        {
            get
            {
                // Top reads _top directly because _top is also the shared value in the uniform
                // case.
                return _top;
            }
            set
            {
                if (_top != value)
                {
                    _top = value;
                    _set = (_top != _left) || (_top != _right) || (_top != _bottom);
                }
            }
        }

        /// <summary>
        /// Specifies the total horizontal padding.
        /// </summary>
        [Browsable(false)]
        public int Horizontal
        {
            get
            {
                // Sums the getters, so for Padding(1,2,3,4) this is 1 + 3 = 4 and Vertical is 2 +
                // 4 = 6.
                return Left + Right;
            }
        }

        /// <summary>
        /// Specifies the total vertical padding.
        /// </summary>
        [Browsable(false)]
        public int Vertical
        {
            get
            {
                return Top + Bottom;
            }
        }

        /// <summary>
        /// Specifies the total padding.
        /// </summary>
        [Browsable(false)]
        public Size Size
        {
            get
            {
                return new Size(Horizontal, Vertical);
            }
        }

        public static bool operator ==(Padding p1, Padding p2)
        {
            // Compares through the getters, so two paddings with the same edges are equal whatever
            // their _set flags.
            return (p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right && p1.Bottom == p2.Bottom);
        }

        public static bool operator !=(Padding p1, Padding p2)
        {
            return !(p1 == p2);
        }

        public bool Equals(Padding padding)
        {
            return padding == this;
        }

        public override bool Equals(object obj)
        {
            return (obj is Padding) && ((Padding)obj == this);
        }

        public override int GetHashCode()
        {
            // Folds the edges with multiplier 29 starting from Top; for left 2, top 1, right 3,
            // bottom 4: 1, then 31, then 902, then 26162.
            int i1 = this.Top;
            i1 = 29 * i1 + this.Left;
            i1 = 29 * i1 + this.Right;
            i1 = 29 * i1 + this.Bottom;
            return i1;
        }

        internal sealed class PaddingConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return (destinationType == typeof(string)) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // A value that is not a string is handed to the base converter.
                var str = value as string;
                if (str == null)
                {
                    return base.ConvertFrom(context, culture, value);
                }
                str = str.Trim();
                if (str.Length == 0)
                {
                    // Blank text gives null rather than a Padding value.
                    return null;
                }
                // Splits on the first character of the culture's list separator and requires
                // exactly four parts in left, top, right, bottom order; with "," the text "1, 2,
                // 3, 4" becomes Padding(1,2,3,4).
                string[] strArray = str.Split(culture.TextInfo.ListSeparator[0]);
                if (strArray.Length != 4)
                {
                    throw new ArgumentException(string.Format("Cannot convert object '{0}' to Padding structure", str), "value");
                }
                int[] numArray = new int[strArray.Length];
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
                for (int i = 0; i < numArray.Length; i++)
                {
                    // Each part goes through the culture-aware int converter, which throws on text
                    // that is not a number.
                    numArray[i] = (int)converter.ConvertFromString(context, culture, strArray[i]);
                }
                return new Padding(numArray[0], numArray[1], numArray[2], numArray[3]);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    throw new ArgumentNullException("destinationType");
                }
                if (value != null)
                {
                    var wrapper = new PaddingWrapper(value);
                    if (destinationType == typeof(string))
                    {
                        TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
                        string[] strArray = new string[] {
                            converter.ConvertToString(context, culture, wrapper.Left), converter.ConvertToString(context, culture, wrapper.Top), converter.ConvertToString(context, culture, wrapper.Right), converter.ConvertToString(context, culture, wrapper.Bottom)
                        };
                        // Joins with the separator plus a space, giving "1, 2, 3, 4", which
                        // ConvertFrom reads back.
                        return string.Join(culture.TextInfo.ListSeparator + " ", strArray);
                    }
                }
                // Null values and target types other than string fall through to the base
                // converter.
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
            {
                if (context == null)
                {
                    throw new ArgumentNullException("context");
                }
                if (propertyValues == null)
                {
                    throw new ArgumentNullException("propertyValues");
                }
                // If the new All differs from the current padding's All, the user edited All and a
                // uniform padding is built. For example, on current edges 1,2,1,2 (All -1),
                // editing Left to 5 keeps All at -1 and yields Padding(5,2,1,2), while typing 3
                // into All yields Padding(3).
                var prevPadding = new PaddingWrapper(context.PropertyDescriptor.GetValue(context.Instance));
                int all = (int)propertyValues["All"];
                if (prevPadding.All != all)
                {
                    return new Padding(all);
                }
                return new Padding((int)propertyValues["Left"], (int)propertyValues["Top"], (int)propertyValues["Right"], (int)propertyValues["Bottom"]);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Lists All first, then the edges in the same order the text form uses.
                return TypeDescriptor.GetProperties(typeof(Padding), attributes).Sort(new[] { "All", "Left", "Top", "Right", "Bottom" });
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Reads the padding's properties from a boxed value through
            /// WrapperBase.GetPropertyValue.
            /// </summary>
            private class PaddingWrapper : WrapperBase
            {
                private readonly object _wrapper;

                public PaddingWrapper(object wrapper)
                {
                    _wrapper = wrapper;
                }

                public int All => GetPropertyValue<Padding, int>(_wrapper, _ => _.All);
                public int Left => GetPropertyValue<Padding, int>(_wrapper, _ => _.Left);
                public int Right => GetPropertyValue<Padding, int>(_wrapper, _ => _.Right);
                public int Top => GetPropertyValue<Padding, int>(_wrapper, _ => _.Top);
                public int Bottom => GetPropertyValue<Padding, int>(_wrapper, _ => _.Bottom);
            }
        }
    }
}
