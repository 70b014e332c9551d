using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Represents inner padding measured in pixels.
    /// </summary>
    [Serializable, TypeConverter( typeof( PaddingEx.PaddingExConverter ) )]
    public struct PaddingEx : IEquatable<PaddingEx>
    {
        /// <summary>
        /// When false, the four sides are known to be equal and the getters return _top for every
        /// side; when true, each side returns its own field.
        /// </summary>
        private bool _set;
        private int _top;
        private int _left;
        private int _right;
        private int _bottom;

        /// <summary>
        /// Empty <see cref="PaddingEx" /> struct.
        /// </summary>
        public static readonly PaddingEx Empty = new PaddingEx(0);

        /// <summary>
        /// Initializes a new instance of the <see cref="PaddingEx" /> class, with the same
        /// value for <see cref="Left"/>, <see cref="Right"/>, <see cref="Top"/>, and 
        /// <see cref="Bottom"/>.
        /// </summary>
        /// <param name="all">Padding value for all sides.</param>
        public PaddingEx(int all)
        {
            // Empty uses this constructor, so Empty has all four sides at zero and _set false.
            _set = false;
            _top = _left = _right = _bottom = all;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PaddingEx" /> class.
        /// </summary>
        /// <param name="left">Left padding.</param>
        /// <param name="top">Top padding.</param>
        /// <param name="right">Right padding.</param>
        /// <param name="bottom">Bottom padding.</param>
        public PaddingEx(int left, int top, int right, int bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            // Recomputed after every change so that All reports -1 whenever any side differs from
            // Top.
            _set = (_top != _left) || (_top != _right) || (_top != _bottom);
        }

        /// <summary>
        /// Gets or sets the padding value for all sides.
        /// </summary>
        /// <returns>The common padding value if it is equal
        /// for all sides; otherwise, -1.
        /// </returns>
        [RefreshProperties( RefreshProperties.All )]
        public int All
        {
            // -1 means "sides differ". A real padding of -1 on every side also reads back as -1
            // and cannot be told apart.
            get { return _set ? -1 : _top; }
            set
            {
                // Compares against All, which is -1 for mixed sides, so setting All to -1 on a
                // mixed padding does nothing.
                if( All == value ) return;
                
                _set = false;
                _left = _top = _right = _bottom = value;
            }
        }

        /// <summary>
        /// Gets or sets the bottom padding value in pixels.
        /// </summary>
        /// <value>The number of pixels of bottom padding.</value>
        [RefreshProperties( RefreshProperties.All )]
        public int Bottom
        {
            // While the sides are equal, _bottom may hold a stale value from before, so Top is the
            // value returned.
            get { return _set ? _bottom : _top; }
            set
            {
                if( Bottom == value ) return;
                
                _bottom = value;
                _set = (_top != _left) || (_top != _right) || (_top != _bottom);
            }
        }

        /// <summary>
        /// Gets or sets the left padding value in pixels.
        /// </summary>
        /// <value>The number of pixels of left padding.</value>
        [RefreshProperties( RefreshProperties.All )]
        public int Left
        {
            get { return _set ? _left : _top; }
            set
            {
                if( Left == value ) return;
                
                _left = value;
                _set = (_top != _left) || (_top != _right) || (_top != _bottom);
            }
        }

        /// <summary>
        /// Gets or sets the right padding value in pixels.
        /// </summary>
        /// <value>The number of pixels of right padding.</value>
        [RefreshProperties( RefreshProperties.All )]
        public int Right
        {
            get { return _set ? _right : _top; }
            set
            {
                if( Right == value ) return;
                
                _right = value;
                _set = (_top != _left) || (_top != _right) || (_top != _bottom);
            }
        }

        /// <summary>
        /// Gets or sets the top padding value in pixels.
        /// </summary>
        /// <value>The number of pixels of top padding.</value>
        [RefreshProperties( RefreshProperties.All )]
        public int Top
        {
            get { return _top; }
            set
            {
                if( _top == value ) return;
                _top = value;
                _set = (_top != _left) || (_top != _right) || (_top != _bottom);
            }
        }

        /// <summary>
        /// Gets the horizontal padding, in pixels.
        /// </summary>
        /// <value>The number of pixels for horizontal padding.</value>
        [Browsable( false )]
        public int Horizontal
        {
            get { return Left + Right; }
        }

        /// <summary>
        /// Gets the vertical padding, in pixels.
        /// </summary>
        /// <value>The number of pixels for vertical padding.</value>
        [Browsable( false )]
        public int Vertical
        {
            get { return Top + Bottom; }
        }

        /// <summary>
        /// Gets the total amount of padding, in pixels. This is the sum of the
        /// horizontal and vertical padding values.
        /// </summary>
        /// <value>The sum of the <see cref="Horizontal" /> and <see cref="Vertical" />
        /// properties.</value>
        [Browsable( false )]
        public Size Size
        {
            get { return new Size( Horizontal, Vertical ); }
        }

        #region Equality

        /// <summary>
        /// Determines whether the specified <see cref="PaddingEx" />
        /// structs are equal.
        /// </summary>
        /// <param name="p1">The first object to compare.</param>
        /// <param name="p2">The second object to compare.</param>
        /// <returns>
        /// <c>true</c> if both structs are equal; otherwise <c>false</c>.
        /// </returns>
        public static bool operator ==(PaddingEx p1, PaddingEx p2)
        {
            // Compares through the properties, not the fields, so two paddings with the same
            // visible sides are equal even if stale fields differ.
            return ((((p1.Left == p2.Left) && (p1.Top == p2.Top)) &&
               (p1.Right == p2.Right)) && (p1.Bottom == p2.Bottom));
        }

        /// <summary>
        /// Determines whether the specified <see cref="PaddingEx" />
        /// structs are not equal.
        /// </summary>
        /// <param name="p1">The first object to compare.</param>
        /// <param name="p2">The second object to compare.</param>
        /// <returns>
        /// <c>true</c> if both structs are not equals; otherwise <c>false</c>.
        /// </returns>
        public static bool operator !=(PaddingEx p1, PaddingEx p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="PaddingEx" /> is equal to this instance.
        /// </summary>
        /// <param name="paddingEx">The padding to compare.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="PaddingEx" /> object is equal to
        /// this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(PaddingEx paddingEx)
        {
            return paddingEx == this;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object" /> is 
        /// equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return (obj is PaddingEx) && ((PaddingEx)obj == this);
        }
        #endregion Equality
  
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// Hash code for current <see cref="PaddingEx" /> instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the raw fields, which can differ between paddings that compare equal; such a
            // pair can get different hash codes, which matters in hashed collections.
            var hash = _top;
            hash = 29 * hash + _left;
            hash = 29 * hash + _right;
            hash = 29 * hash + _bottom;
            return hash;
        }

        /// <summary>
        /// Provides a type converter to convert <see cref="PaddingEx" /> objects to and from 
        /// various other representations.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public sealed class PaddingExConverter : TypeConverter
        {
            #region Inner Class: PaddingExWrapper
            /// <summary>
            /// Reads the padding sides by property name through reflection, so the converter can
            /// work on any object that has properties with these names. Missing properties and null
            /// values read as 0.
            /// </summary>
            class PaddingExWrapper
            {
                readonly object _wrapper;

                public PaddingExWrapper(object wrapper)
                {
                    _wrapper = wrapper;
                }

                /// <summary>
                /// The lambda is never run; only its body is examined, to get the property name
                /// from the expression tree.
                /// </summary>
                public int All { get { PaddingEx padding = default(PaddingEx); return GetPropertyValue<PaddingEx, int>(_wrapper, _ => padding.All); } }
                public int Left { get { PaddingEx padding = default(PaddingEx); return GetPropertyValue<PaddingEx, int>(_wrapper, _ => padding.Left); } }
                public int Right { get { PaddingEx padding = default(PaddingEx); return GetPropertyValue<PaddingEx, int>(_wrapper, _ => padding.Right); } }
                public int Top { get { PaddingEx padding = default(PaddingEx); return GetPropertyValue<PaddingEx, int>(_wrapper, _ => padding.Top); } }
                public int Bottom { get { PaddingEx padding = default(PaddingEx); return GetPropertyValue<PaddingEx, int>(_wrapper, _ => padding.Bottom); } }

                /// <summary>
                /// Gets the value of the specified property for the given component.
                /// </summary>
                /// <typeparam name="TSource">Type of the property owner.</typeparam>
                /// <typeparam name="TProperty">Type of the property.</typeparam>
                /// <param name="component">Component that owns the property.</param>
                /// <param name="propertyLambda">Lambda expression to specify the property.</param>
                /// <returns>Value of the specified property for the given component.</returns>
                static TProperty GetPropertyValue<TSource, TProperty>(object component,
                                                                      Expression<Func<TSource, TProperty>> propertyLambda)
                {
                    if (component == null)
                        return default(TProperty);

                    var propertyInfo = GetPropertyInfo(component, propertyLambda);
                    if (propertyInfo != null)
                        return (TProperty)propertyInfo.GetValue(component, null);

                    return default(TProperty);
                }

                /// <summary>
                /// Gets the specified property for the given component.
                /// </summary>
                /// <typeparam name="TSource">Type of the property owner.</typeparam>
                /// <typeparam name="TProperty">Type of the property.</typeparam>
                /// <param name="component">Component that owns the property.</param>
                /// <param name="propertyLambda">Lambda expression to specify the property.</param>
                /// <returns>The property of the given component's type with the same name.</returns>
                static PropertyInfo GetPropertyInfo<TSource, TProperty>(object component,
                                                                        Expression<Func<TSource, TProperty>> propertyLambda)
                {
                    var member = propertyLambda.Body as MemberExpression;
                    if (member == null)
                        return null;

                    var propertyInfo = member.Member as PropertyInfo;
                    if (propertyInfo == null)
                        return null;

                    // The name is looked up on the runtime type of the component, not on PaddingEx
                    // itself.
                    return component.GetType().GetProperty(propertyInfo.Name);
                }
            }
            #endregion Inner Class: PaddingExWrapper

            /// <summary>
            /// Determines whether this converter can convert an object in the given source type to 
            /// the native type of the converter.
            /// </summary>
            /// <param name="context">
            /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
            /// </param>
            /// <param name="sourceType">
            /// A <see cref="Type"/> that represents the type you wish to convert from.
            /// </param>
            /// <returns>
            /// <c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.
            /// </returns>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Gets a value indicating whether this converter can convert an object to the given target type 
            /// using the specified context.
            /// </summary>
            /// <param name="context">
            /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
            /// </param>
            /// <param name="destinationType">
            /// A <see cref="Type"/> that represents the type you wish to convert to.
            /// </param>
            /// <returns>
            /// <c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.
            /// </returns>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts the given value to the native type of the converter.
            /// </summary>
            /// <param name="context">
            /// An <see cref="ITypeDescriptorContext"/> that provides a format context.
            /// </param>
            /// <param name="culture">
            /// The <see cref="CultureInfo"/> to use as the current culture.
            /// </param>
            /// <param name="value">
            /// The <see cref="Object"/> to convert.
            /// </param>
            /// <exception cref="ArgumentException">
            /// Thrown if <paramref name="value"/> is not a list separator delimited string of four values.
            /// </exception>
            /// <returns>
            /// An <see cref="Object" /> that represents the converted value.
            /// </returns>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var s = value as string;
                if (s == null)
                    return base.ConvertFrom(context, culture, value);
                s = s.Trim();

                // A blank string yields null, not Empty.
                if (s.Length == 0)
                    return null;

                culture = culture ?? CultureInfo.CurrentCulture;
                // Only the first character of the culture's list separator is used, for example
                // ',' in en-US, so "1, 2, 3, 4" gives four parts whose surrounding spaces are left
                // to the int converter.
                var stringArray = s.Split(culture.TextInfo.ListSeparator[0]);
                if (stringArray.Length != 4)
                    throw new ArgumentException(String.Format(Document.Section.Resources.CannotConvertToDDPadding, s,
                                                              culture.TextInfo.ListSeparator[0].ToString()));
                var valueArray = new int[stringArray.Length];
                var converter = TypeDescriptor.GetConverter(typeof(int));
                for (var i = 0; i < valueArray.Length; i++)
                    valueArray[i] = (int)converter.ConvertFromString(context, culture, stringArray[i]);

                // The order is Left, Top, Right, Bottom, the same order ConvertTo writes.
                return new PaddingEx(valueArray[0], valueArray[1], valueArray[2], valueArray[3]);
            }

            /// <summary>
            /// Converts the given value object to the specified type, using the specified context and culture information.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment this converter is being invoked from. This parameter or properties of this parameter can be a null reference (Nothing in Visual Basic).</param>
            /// <param name="culture">The <see cref="CultureInfo"/> object to use as the current culture.</param>
            /// <param name="value">The <see cref="Object"/> to convert.</param>
            /// <param name="destinationType">The <see cref="Type"/> to convert the padding to.</param>
            /// <exception cref="ArgumentNullException">
            /// Thrown if <paramref name="destinationType"/> is <see langword="null"/>.
            /// </exception>
            /// <returns>An <see cref="Object" /> that represents the converted value.</returns>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                             Type destinationType)
            {
                if (destinationType == null)
                    throw new ArgumentNullException("destinationType");

                if (value != null)
                {
                    var wrappedPadding = new PaddingExWrapper(value);
                    if (destinationType == typeof(string))
                    {
                        culture = culture ?? CultureInfo.CurrentCulture;
                        var converter = TypeDescriptor.GetConverter(typeof(int));
                        var tokens = new[]
                            {
                                converter.ConvertToString(context, culture, wrappedPadding.Left),
                                converter.ConvertToString(context, culture, wrappedPadding.Top),
                                converter.ConvertToString(context, culture, wrappedPadding.Right),
                                converter.ConvertToString(context, culture, wrappedPadding.Bottom)
                            };
                        // Joins with the separator plus a space, for example "1, 2, 3, 4", which
                        // ConvertFrom reads back.
                        return String.Join(culture.TextInfo.ListSeparator + " ", tokens);
                    } 
                    if (destinationType == typeof(InstanceDescriptor))
                        return new InstanceDescriptor(typeof(PaddingEx).GetConstructor(new[]
                            {
                                typeof(Int32), typeof(Int32), typeof(Int32), typeof(Int32)
                            }),
                            new object[]
                                {
                                    wrappedPadding.Left,
                                    wrappedPadding.Top,
                                    wrappedPadding.Right, wrappedPadding.Bottom
                                });
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// Creates an instance of <see cref="PaddingEx"/>, using the specified context and property values.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="propertyValues">An <see cref="System.Collections.IDictionary"/> containing values for properties.</param>
            /// <exception cref="ArgumentNullException">
            /// Thrown if <paramref name="context"/> or <paramref name="propertyValues"/>
            /// is <see langword="null"/>.
            /// </exception>
            /// <returns>An <see langword="object"/> of the specified type.</returns>
            /// <remarks>
            /// Override this method to support creating an object from a set of properties.
            /// </remarks>
            public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
            {
                if (context == null)
                    throw new ArgumentNullException("context");

                if (propertyValues == null)
                    throw new ArgumentNullException("propertyValues");

                // The value held before the edit tells which sub-property changed. If All differs
                // from the old All, the user edited All and every side takes that value; otherwise
                // the individual sides are used.
                var wrappedPadding = new PaddingExWrapper(context.PropertyDescriptor.GetValue(context.Instance));
                var all = (int)propertyValues["All"];
                if (wrappedPadding.All != all)
                    return new PaddingEx(all);

                return new PaddingEx((int)propertyValues["Left"], (int)propertyValues["Top"], (int)propertyValues["Right"],
                                    (int)propertyValues["Bottom"]);
            }

            /// <summary>
            /// Determines if changing a value on this object should require a call to 
            /// <see cref="CreateInstance"/> to create a new value, using the specified context.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <returns><see langword="true"/> if <see cref="CreateInstance"/> should be called when a change
            /// is made to one or more properties</returns>
            /// <remarks>
            /// Override this method to indicate whether the type requires re-initialization 
            /// when you set its property values.
            /// </remarks>
            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Returns a collection of properties for the type of object specified by the value
            /// parameter, using the specified context and attributes.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <param name="value">An <see cref="object"/> that specifies the type of object to get the properties for.</param>
            /// <param name="attributes">An array of type <see cref="Attribute"/> that describes the properties.</param>
            /// <returns>A <see cref="PropertyDescriptorCollection"/> with the properties that 
            /// are exposed for this data type.</returns>
            /// <remarks>
            /// Override this method to specify the properties for the object type that should be 
            /// visible in the Properties window.
            /// </remarks>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
                                                                        Attribute[] attributes)
            {
                // Fixes the property grid order so that All appears first, then the sides in
                // constructor order.
                return TypeDescriptor.GetProperties(typeof(PaddingEx), attributes).Sort(new[] { "All", "Left", "Top", "Right", "Bottom" });
            }

            /// <summary>
            /// Determines if this type supports properties, using the specified context.
            /// </summary>
            /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
            /// <returns><see langword="true"/> if <see cref="GetProperties"/> should be called to find the 
            /// properties of this type.</returns>
            /// <remarks>
            /// Override this method to indicate whether the object supports properties.
            /// </remarks>
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
    }
}
