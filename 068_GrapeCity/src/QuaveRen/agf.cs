/*
 * PaddingEx is a four-sided integer padding that tracks whether all sides are equal and exposes
 * that shared value through All. A nested TypeConverter supports designers and string parsing.
 * Every side change recomputes the _set flag, and while it is false the Left, Right and Bottom
 * getters return _top. Equality compares the four side properties, while the hash combines the raw
 * fields. The converter parses "left, top, right, bottom" text, rebuilds instances from property
 * dictionaries, and lists the properties in a fixed order.
 */
namespace GrapeCity.QuaveRen
{
    using GrapeCity.QuaveRen.Core.Document;
    using GrapeCity.QuaveRen.Core.Document.Support;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Runtime.CompilerServices;

    [Serializable, TypeConverter(typeof(PaddingEx.PaddingExConverter))]
    public struct PaddingEx : IEquatable<PaddingEx>
    {
        /// <summary>
        /// True when at least one side differs from _top; false means all four sides share one
        /// value.
        /// </summary>
        private bool _set;
        private int _top;
        private int _left;
        private int _right;
        private int _bottom;
        /// <summary>
        /// Empty has every side 0 and _set false, so All reports 0.
        /// </summary>
        public static readonly PaddingEx Empty = new PaddingEx(0);
        public PaddingEx(int all)
        {
            this._set = false;
            this._left = all;
            this._top = all;
            this._right = all;
            this._bottom = all;
        }

        /// <summary>
        /// Argument order is left, top, right, bottom. For example, (5,5,5,5) leaves _set false and
        /// All returns 5, while (1,2,3,4) sets it and All returns -1.
        /// </summary>
        public PaddingEx(int left, int top, int right, int bottom)
        {
            this._left = left;
            this._top = top;
            this._right = right;
            this._bottom = bottom;
            this._set = ((this._top != this._left) || (this._top != this._right)) || (this._top != this._bottom);
        }

        [RefreshProperties(RefreshProperties.All)]
        public int All
        {
            get
            {
                // A result of -1 signals mixed sides, not a real padding value.
                if (!this._set)
                {
                    return this._top;
                }
                return -1;
            }
            set
            {
                // Assigning All overwrites all four sides and clears _set. Assigning the value All
                // already reports does nothing.
                if (this.All != value)
                {
                    this._set = false;
                    this._left = value;
                    this._top = value;
                    this._right = value;
                    this._bottom = value;
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public int Bottom
        {
            get
            {
                // When _set is false, _top equals every side, so returning _top gives the same
                // result as reading the side field.
                if (!this._set)
                {
                    return this._top;
                }
                return this._bottom;
            }
            set
            {
                if (this.Bottom != value)
                {
                    this._bottom = value;
                    this._set = ((this._top != this._left) || (this._top != this._right)) || (this._top != this._bottom);
                }
            }
        }

        /// <summary>
        /// Sum of the left and right sides. Vertical is top plus bottom, and Size pairs the two as
        /// width and height.
        /// </summary>
        [Browsable(false)]
        public int Horizontal =>
            (this.Left + this.Right);

        [Browsable(false)]
        public Size Size =>
            new Size(this.Horizontal, this.Vertical);

        [RefreshProperties(RefreshProperties.All)]
        public int Left
        {
            get
            {
                if (!this._set)
                {
                    return this._top;
                }
                return this._left;
            }
            set
            {
                if (this.Left != value)
                {
                    this._left = value;
                    this._set = ((this._top != this._left) || (this._top != this._right)) || (this._top != this._bottom);
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public int Right
        {
            get
            {
                if (!this._set)
                {
                    return this._top;
                }
                return this._right;
            }
            set
            {
                if (this.Right != value)
                {
                    this._right = value;
                    this._set = ((this._top != this._left) || (this._top != this._right)) || (this._top != this._bottom);
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public int Top
        {
            // Top is read straight from its field because _set is always measured against _top.
            get =>
                this._top;
            set
            {
                if (this._top != value)
                {
                    this._top = value;
                    this._set = ((this._top != this._left) || (this._top != this._right)) || (this._top != this._bottom);
                }
            }
        }

        [Browsable(false)]
        public int Vertical =>
            (this.Top + this.Bottom);

        public static bool operator ==(PaddingEx p1, PaddingEx p2) =>
            ((((p1.Left == p2.Left) && (p1.Top == p2.Top)) && (p1.Right == p2.Right)) && (p1.Bottom == p2.Bottom));

        public static bool operator !=(PaddingEx p1, PaddingEx p2) =>
            !(p1 == p2);
        public bool Equals(PaddingEx paddingEx) =>
            (paddingEx == this);

        public override bool Equals(object obj) =>
            ((obj is PaddingEx) && (((PaddingEx)obj) == this));

        /// <summary>
        /// Combines the fields with multiplier 29 (0x1d) in the order top, left, right, bottom. For
        /// example, top 1, left 2, right 3, bottom 4 gives ((1*29+2)*29+3)*29+4 = 26162.
        /// </summary>
        public override int GetHashCode() =>
            ((((((this._top * 0x1d) + this._left) * 0x1d) + this._right) * 0x1d) + this._bottom);

        public sealed class PaddingExConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
                ((sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType));

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
                ((destinationType == typeof(InstanceDescriptor)) || base.CanConvertTo(context, destinationType));

            /// <summary>
            /// Splits the trimmed text on the first character of the culture's list separator,
            /// using the current culture when none is given. It needs exactly four parts and
            /// converts each with the int converter. Under a comma separator, "1,2,3,4" gives left
            /// 1, top 2, right 3, bottom 4. Blank text returns null, and non-string values go to
            /// the base converter.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                string str = value as string;
                if (str != null)
                {
                    string text = str.Trim();
                    if (text.Length == 0)
                    {
                        return null;
                    }
                    culture = culture ?? CultureInfo.CurrentCulture;
                    string[] strArray = text.Split(new char[] { culture.TextInfo.ListSeparator[0] });
                    // A wrong number of parts throws ArgumentException, with the text and the
                    // separator inserted into a resource message.
                    if (strArray.Length != 4)
                    {
                        string format = Resources.bbvp;
                        string str3 = text;
                        char ch1 = culture.TextInfo.ListSeparator[0];
                        throw new ArgumentException(string.Format(format, str3, ch1.ToString()));
                    }
                    int[] numArray = new int[strArray.Length];
                    TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
                    for (int i = 0; i < numArray.Length; i++)
                    {
                        numArray[i] = (int)converter.ConvertFromString(context, culture, strArray[i]);
                    }
                    return new PaddingEx(numArray[0], numArray[1], numArray[2], numArray[3]);
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
            {
                if (context == null)
                {
                    throw new ArgumentNullException(ResourceStrings.GetString(34917));
                }
                if (propertyValues == null)
                {
                    throw new ArgumentNullException(ResourceStrings.GetString(34909));
                }
                // The property's current value is compared with the value under the first key
                // looked up. If that value differs from the current All, a uniform padding is
                // returned. Otherwise the four separate side entries build the result, so an edit
                // to All takes precedence over side edits.
                PaddingEx paddingEx = (PaddingEx)context.PropertyDescriptor.GetValue(context.Instance);
                int num = (int)propertyValues[ResourceStrings.GetString(34890)];
                if (paddingEx.All != num)
                {
                    return new PaddingEx(num);
                }
                return new PaddingEx((int)propertyValues[ResourceStrings.GetString(34894)], (int)propertyValues[ResourceStrings.GetString(34885)], (int)propertyValues[ResourceStrings.GetString(35001)], (int)propertyValues[ResourceStrings.GetString(35007)]);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) =>
                true;

            /// <summary>
            /// Returns the property list sorted into a fixed order given by five resource-string
            /// names.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) =>
                TypeDescriptor.GetProperties(typeof(PaddingEx), attributes).Sort(new string[] { ResourceStrings.GetString(34996), ResourceStrings.GetString(34984), ResourceStrings.GetString(34991), ResourceStrings.GetString(34979), ResourceStrings.GetString(34969) });

            public override bool GetPropertiesSupported(ITypeDescriptorContext context) =>
                true;
        }
    }
}
