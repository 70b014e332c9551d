using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

namespace C1.Framework
{
    #region EdgesConverter
    /// <summary>
    /// Converts border edges to and from four invariant colour strings, "left;top;right;bottom",
    /// and shows "(Empty)" when no edge is set.
    /// </summary>
    internal class BorderEdgesConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            BorderEdges e = value as BorderEdges;
            if (e != null && destinationType == typeof(string))
            {
                string s = "(Empty)";
                if (!e.IsEmpty)
                {
                    ColorConverter cv = new ColorConverter();
                    s = string.Format(
                    "{0};{1};{2};{3}",
                    cv.ConvertToInvariantString(e.Left),
                    cv.ConvertToInvariantString(e.Top),
                    cv.ConvertToInvariantString(e.Right),
                    cv.ConvertToInvariantString(e.Bottom));
                }
                return s;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            BorderEdges e = new BorderEdges();
            string s = value as string;
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                string[] parts = s.Split(';');
                // Text without exactly four parts yields empty edges instead of an error.
                if (parts.Length == 4)
                {
                    ColorConverter cv = new ColorConverter();
                    e.Left = (Color)cv.ConvertFromInvariantString(parts[0]);
                    e.Top = (Color)cv.ConvertFromInvariantString(parts[1]);
                    e.Right = (Color)cv.ConvertFromInvariantString(parts[2]);
                    e.Bottom = (Color)cv.ConvertFromInvariantString(parts[3]);
                }
            }
            return e;
        }
    }
    /// <summary>
    /// Holds one brush per border edge; a change notifies the owning Style so it can refresh.
    /// </summary>
    [TypeConverter(typeof(BorderEdgesConverter))]
    public class BorderEdges
    {
        private Style _style;
        private Brush _bl;
        private Brush _br;
        private Brush _bt;
        private Brush _bb;

        public BorderEdges(Style style)
        {
            _style = style;
        }
        public BorderEdges() : this(null)
        {
        }

        ~BorderEdges()
        {
            _style = null;
            _bl = null;
            _br = null;
            _bt = null;
            _bb = null;
        }

        #region Colors
        /// <summary>
        /// Gets or sets the color used to paint the left edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the left edge of the border.")]
        public Color Left
        {
            get { return Style.ColorFromBrush(_bl); }
            // The colour is stored as a brush made by Style, and the owner is notified only when
            // the colour actually changes.
            set { if (value != this.Left) { _bl = Style.BrushFromColor(value); OnPropertyChanged(); } }
        }
        /// <summary>
        /// Gets or sets the color used to paint the top edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the top edge of the border.")]
        public Color Top
        {
            get { return Style.ColorFromBrush(_bt); }
            set { if (value != this.Top) { _bt = Style.BrushFromColor(value); OnPropertyChanged(); } }
        }
        /// <summary>
        /// Gets or sets the color used to paint the right edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the right edge of the border.")]
        public Color Right
        {
            get { return Style.ColorFromBrush(_br); }
            set { if (value != this.Right) { _br = Style.BrushFromColor(value); OnPropertyChanged(); } }
        }
        /// <summary>
        /// Gets or sets the color used to paint the bottom edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the bottom edge of the border.")]
        public Color Bottom
        {
            get { return Style.ColorFromBrush(_bb); }
            set { if (value != this.Bottom) { _bb = Style.BrushFromColor(value); OnPropertyChanged(); } }
        }
        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            // Empty means no edge brush exists at all, which is not the same as every edge being
            // Transparent.
            get { return _bl == null && _br == null && _bt == null && _bb == null; }
        }

        #region ICloneable
        public BorderEdges Clone()
        {
            BorderEdges clone = (BorderEdges)this.MemberwiseClone();
            // The copy shares the edge brushes but has no owner, so its changes notify no Style
            // until Owner is set.
            clone._style = null;
            return clone;
        }
        #endregion

        #region Object overrides
        /// <summary>
        /// Equality compares the four colours only, not the owner.
        /// </summary>
        public override bool Equals(object obj)
        {
            BorderEdges be = obj as BorderEdges;
            if (be == null) return false;
            return
            Left.Equals(be.Left) &&
            Top.Equals(be.Top) &&
            Right.Equals(be.Right) &&
            Bottom.Equals(be.Bottom);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Drawing (hidden)
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(Graphics g, Rectangle r, Corners c, Thickness t)
        {
            Render(g, r, c, t, this._bl, this._br, this._bt, this._bb, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(Graphics g, Rectangle r, Corners c, Thickness t, bool rtl)
        {
            Render(g, r, c, t, this._bl, this._br, this._bt, this._bb, rtl);
        }

        /// <summary>
        /// Each edge is filled as a trapezoid between the outer rectangle and the rectangle shrunk
        /// by the thickness, so adjacent edges meet on a diagonal at the corners.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Render(Graphics g, Rectangle r, Corners c, Thickness t, Brush left, Brush right, Brush top, Brush bottom, bool rtl)
        {
            // For right-to-left layout the left and right corners and brushes are swapped before
            // drawing.
            if (rtl)
            {
                c = c.SwapLeftRight();
                Brush w = left;
                left = right;
                right = w;
            }
            Rectangle ir = t.Deflate(r);

            // An edge is skipped when either of its corners is rounded, since straight trapezoids
            // cannot follow a curve; those edges must be drawn by other code.
            if (left != null && t.Left > 0 && c.LeftTop == 0 && c.LeftBottom == 0)
            {
                g.FillPolygon(left, new Point[]{
                    r.Location,
                    ir.Location,
                    new Point(ir.X, ir.Bottom),
                    new Point(r.X, r.Bottom)
                });
            }
            if (top != null && t.Top > 0 && c.LeftTop == 0 && c.RightTop == 0)
            {
                g.FillPolygon(top, new Point[]{
                    r.Location,
                    new Point(r.Right, r.Y),
                    new Point(ir.Right, ir.Y),
                    ir.Location
                });
            }
            if (right != null && t.Right > 0 && c.RightTop == 0 && c.RightBottom == 0)
            {
                g.FillPolygon(right, new Point[]{
                    new Point(ir.Right, ir.Y),
                    new Point(r.Right, r.Y),
                    new Point(r.Right, r.Bottom),
                    new Point(ir.Right, ir.Bottom)
                });
            }
            if (bottom != null && t.Bottom > 0 && c.LeftBottom == 0 && c.RightBottom == 0)
            {
                g.FillPolygon(bottom, new Point[]{
                    new Point(ir.X, ir.Bottom),
                    new Point(ir.Right, ir.Bottom),
                    new Point(r.Right, r.Bottom),
                    new Point(r.X, r.Bottom)
                });
            }
        }
        #endregion

        #region for internal use
        internal Style Owner
        {
            get { return _style; }
            set { _style = value; }
        }
        #endregion

        #region helpers - private

        private void OnPropertyChanged()
        {
            if (_style != null)
                _style.OnPropertyChanged();
        }

        #endregion
    }
    #endregion

    #region Corners
    /// <summary>
    /// Converts Corners to and from text and describes it for the designer through an
    /// InstanceDescriptor of the four-int constructor.
    /// </summary>
    internal class CornersConverter : TypeConverter
    {
        // This code is similar to something that's generated by MZ-Tools
        // For it to work correctly, several methods in this class need
        // to be adjusted when you add new properties to the structure:
        // ConvertTo, CreateInstance and GetProperties.
        // ------------------------------------------------------------
        public CornersConverter()
            : base()
        { }
        // (for the property descriptors that the type described by this converter returns)
        private static string[] _names = new string[] { "LeftTop", "RightTop", "LeftBottom", "RightBottom" };

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            String stringValue = value as string;
            if (stringValue != null)
                stringValue = stringValue.Trim();
            if (string.IsNullOrEmpty(stringValue))
            {
                return base.ConvertFrom(context, culture, value);
            }

            if (culture == null)
                culture = CultureInfo.InvariantCulture;
            // The culture's list separator splits the text; culture defaults to invariant, so "2,
            // 4" means two values.
            String[] parts = stringValue.Split(culture.TextInfo.ListSeparator[0]);
            int[] args = new int[parts.Length];
            TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
            for (int i = 0; i < args.Length; ++i)
            {
                args[i] = (int)intConverter.ConvertFromString(
                  context, culture, parts[i]);
            }
            // One value sets all corners; two values set the top pair then the bottom pair ("3;5"
            // gives 3,3,5,5); four set each corner; any other count throws.
            switch (args.Length)
            {
                case 1:
                    return new Corners(args[0]);
                case 2:
                    return new Corners(args[0], args[0], args[1], args[1]);
                case 4:
                    return new Corners(args[0], args[1], args[2], args[3]);
            }
            throw new ArgumentException("Cannot parse string value into Corners.");
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("Missing destinationType.");

            if (destinationType == typeof(InstanceDescriptor))
            {
                Type[] ctorParams = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                ConstructorInfo ci = typeof(Corners).GetConstructor(ctorParams);
                if (ci != null)
                {
                    // Property values are read in the order of _names, which must match the
                    // constructor's parameter order.
                    object[] parameters = ThicknessConverter.GetPropertyValues(value, CornersConverter._names);
                    if (parameters != null)
                    {
                        return new InstanceDescriptor(ci, parameters);
                    }
                }
            }

            if (value is Corners)
            {
                Corners ls = (Corners)value;
                if (destinationType == typeof(string))
                {
                    TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
                    if (culture == null)
                        culture = CultureInfo.InvariantCulture;
                    String separator = culture.TextInfo.ListSeparator + " ";
                    String[] args;
                    // Equal radii are written as one number, which ConvertFrom reads back as all
                    // four corners.
                    if (ls.LeftTop == ls.RightTop && ls.LeftTop == ls.LeftBottom && ls.LeftTop == ls.RightBottom)
                    {
                        args = new String[1];
                        args[0] = intConverter.ConvertToString(
                          context, culture, ls.LeftTop);
                    }
                    else
                    {
                        args = new String[4];
                        args[0] = intConverter.ConvertToString(
                          context, culture, ls.LeftTop);
                        args[1] = intConverter.ConvertToString(
                          context, culture, ls.RightTop);
                        args[2] = intConverter.ConvertToString(
                          context, culture, ls.LeftBottom);
                        args[3] = intConverter.ConvertToString(
                          context, culture, ls.RightBottom);
                    }
                    return string.Join(separator, args);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Type[] ctorParams = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                    ConstructorInfo ci = typeof(Corners).GetConstructor(ctorParams);
                    if (ci != null)
                    {
                        object[] args = new object[] {
              ls.LeftTop, ls.RightTop, ls.LeftBottom, ls.RightBottom };
                        return new InstanceDescriptor(ci, args);
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            if (propertyValues == null)
                throw new ArgumentNullException("Missing propertyValues.");
            // Every corner must be present as an int, otherwise creation throws.
            object[] args = new object[_names.Length];
            for (int i = 0; i < args.Length; ++i)
            {
                args[i] = propertyValues[_names[i]];
                if (args[i] == null || !(args[i] is int))
                    throw new ArgumentException("Invalid property value.");
            }
            return new Corners((int)args[0], (int)args[1], (int)args[2], (int)args[3]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties are listed in the order of _names rather than alphabetically.
            return TypeDescriptor.GetProperties(typeof(Corners), attributes).Sort(CornersConverter._names);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
    /// <summary>
    /// Represents the radius of corner ellipses for a rectangular border.
    /// </summary>
    [TypeConverter(typeof(CornersConverter))]
    public struct Corners
    {
        private int _leftTop, _rightTop, _leftBottom, _rightBottom;
        private static Corners _empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Corners"/> structure.
        /// </summary>
        /// <param name="leftTop">Radius of the left top corner.</param>
        /// <param name="rightTop">Radius of the right top corner.</param>
        /// <param name="leftBottom">Radius of the left bottom corner.</param>
        /// <param name="rightBottom">Radius of the right bottom corner.</param>     
        public Corners(int leftTop, int rightTop, int leftBottom, int rightBottom)
        {
            _leftTop = leftTop;
            _rightTop = rightTop;
            _leftBottom = leftBottom;
            _rightBottom = rightBottom;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Corners"/> structure.
        /// </summary>
        /// <param name="radius">Radius of the corners.</param>     
        public Corners(int radius)
            : this(radius, radius, radius, radius)
        {
        }

        /// <summary>
        /// Gets a <see cref="Corners"/> structure with all corners set to 0.
        /// </summary>
        public static Corners Empty
        {
            get { return Corners._empty; }
        }

        /// <summary>
        /// Radius of the left top corner.
        /// </summary>
        [DefaultValue(0)]
        public int LeftTop
        {
            get { return _leftTop; }
            set { _leftTop = value; }
        }
        /// <summary>
        /// Radius of the right top corner.
        /// </summary>
        [DefaultValue(0)]
        public int RightTop
        {
            get { return _rightTop; }
            set { _rightTop = value; }
        }
        /// <summary>
        /// Radius of the left bottom corner.
        /// </summary>
        [DefaultValue(0)]
        public int LeftBottom
        {
            get { return _leftBottom; }
            set { _leftBottom = value; }
        }
        /// <summary>
        /// Radius of the right bottom corner.
        /// </summary>
        [DefaultValue(0)]
        public int RightBottom
        {
            get { return _rightBottom; }
            set { _rightBottom = value; }
        }

        /// <summary>
        /// Gets a value indicating whether all the dimensions are 0.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            // Negative radii count as empty too, not just zeros.
            get { return _leftTop <= 0 && _rightTop <= 0 && _leftBottom <= 0 && _rightBottom <= 0; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Corners"/> structure with all dimensions set to a single value.
        /// </summary>
        public static implicit operator Corners(int radii)
        {
            return new Corners(radii);
        }

        /// <summary>
        /// Reverses the corners in terms of LTR to RTL.
        /// </summary>
        /// <returns>Returns the corners as they would be if a right-to-left arrangement were desired.</returns>
        public Corners SwapLeftRight()
        {
            // Left and right swap within each row; top and bottom stay in place.
            return new Corners(_rightTop, _leftTop, _rightBottom, _leftBottom);
        }
        /// <summary>
        /// Reverses the corners in terms of TTB to BTT.
        /// </summary>
        /// <returns>Returns the corners as they would be if a bottom-to-top arrangement were desired.</returns>
        public Corners SwapTopBottom()
        {
            return new Corners(_leftBottom, _rightBottom, _leftTop, _rightTop);
        }

        #region Object overrides

        /// <summary>
        /// Returns a 32-bit integer that represents a hash for this object.
        /// </summary>
        /// <returns>A unique 32-bit signed integer.</returns>
        public override int GetHashCode()
        {
            // Each radius is rotated by a different amount before the XOR so that equal radii in
            // different corners do not cancel each other out.
            return
              _leftTop ^
              (_rightTop << 13 | _rightTop >> 19) ^
              (_leftBottom << 26 | _leftBottom >> 6) ^
              (_rightBottom << 7 | _rightBottom >> 25);
        }

        /// <summary>
        /// Determines whether two specified objects have the same value.
        /// </summary>
        /// <param name="obj">An object to compare to this one.</param>
        /// <returns><b>true</b> if both objects have the same value.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Corners))
            {
                return false;
            }
            Corners c2 = (Corners)obj;
            return c2.LeftTop == _leftTop && c2.RightTop == _rightTop && c2.LeftBottom == _leftBottom && c2.RightBottom == _rightBottom;
        }
        /// <summary>
        /// Indicates whether two specified objects have the same value.
        /// </summary>
        /// <param name="c1">An object to compare with <b>c2</b>.</param>
        /// <param name="c2">An object to compare with <b>c1</b>.</param>
        /// <returns><b>true</b> if both objects have the same value.</returns>
        public static bool operator ==(Corners c1, Corners c2)
        {
            return c1.Equals(c2);
        }
        /// <summary>
        /// Indicates whether two specified objects have the same value.
        /// </summary>
        /// <param name="c1">An object to compare with <b>c2</b>.</param>
        /// <param name="c2">An object to compare with <b>c1</b>.</param>
        /// <returns><b>true</b> if the objects are not equal.</returns>
        public static bool operator !=(Corners c1, Corners c2)
        {
            return !c1.Equals(c2);
        }

        /// <summary>
        /// Returns a string representing this structure.
        /// </summary>
        /// <returns>The string representation of this structure.</returns>
        public override string ToString()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            string separator = culture.TextInfo.ListSeparator + " ";
            string[] args;
            // Matches the converter's output: one number when all corners are equal, otherwise
            // four in LeftTop, RightTop, LeftBottom, RightBottom order.
            if (_leftTop == _rightTop && _leftTop == _leftBottom && _leftTop == _rightBottom)
            {
                args = new String[1];
                args[0] = _leftTop.ToString(culture);
            }
            else
            {
                args = new String[4];
                args[0] = _leftTop.ToString(culture);
                args[1] = _rightTop.ToString(culture);
                args[2] = _leftBottom.ToString(culture);
                args[3] = _rightBottom.ToString(culture);
            }
            return string.Join(separator, args);
        }

        #endregion

    }
    #endregion
}
