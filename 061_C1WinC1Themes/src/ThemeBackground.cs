using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Win.C1Themes.Serialization;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Represents base class for background objects.
    /// </summary>
    public abstract class ThemeBackground : ISerializable, IThemeItemRefOwner
    {
        #region Public static readonly values
        /// <summary>
        /// Gets default transparent <see cref="ThemeSolidBackground"/> object.
        /// </summary>
        public static readonly ThemeSolidBackground Transparent = new ThemeSolidBackground(Color.Transparent);

        /// <summary>
        /// Gets default white <see cref="ThemeSolidBackground"/> object.
        /// </summary>
        public static readonly ThemeSolidBackground White = new ThemeSolidBackground(Color.White);
        #endregion

        #region Public methods
        /// <summary>
        /// Gets this background solid color:
        /// actual color if solid background.
        /// For gradients always returns first color.
        /// </summary>
        /// <returns>solid color or null if undefined.</returns>
        public abstract Color? GetSolidColor();

        /// <summary>
        /// Converts background to new backround type. Note: conversion is not always possible.
        /// </summary>
        /// <param name="newType">New background type.</param>
        /// <returns>new background object</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public abstract ThemeBackground Convert(ThemeBackgroundType newType);

        /// <summary>
        /// Gets brush that could be used to paint background.
        /// </summary>
        /// <returns><see cref="ThemeBrushBase"/> object</returns>
        public abstract ThemeBrushBase GetBrush();
        #endregion

        #region Unless it is obvious this is not a public API and should be hidden

        #region public properties
        /// <summary>
        /// Gets whether this theme background is valid.
        /// </summary>
        public abstract bool Valid { get; }
        /// <summary>
        /// Gets the background type of this background.
        /// </summary>
        public abstract ThemeBackgroundType BackgroundType { get; }
        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool IsStateEqual(object obj);

        /// <summary>
        /// Gets the list of Theme References used by this object.
        /// </summary>
        /// <param name="references">List to which references should be added.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract void GetReferences(List<ThemeItem> references);

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract object ReplaceReference(ThemeItem oldRef, ThemeItem newRef);

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool ContainsReference(ThemeItem r);
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden

        #region Internal methods
        /// <summary>
        /// Gets background of new type that is equal to <paramref name="allowedTypes"/>.
        /// </summary>
        /// <param name="allowedTypes">Required type or bitmask of types.</param>
        /// <returns>Background of requested type.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ThemeBackground CheckBackgroundType(ThemeBackgroundType allowedTypes)
        {
            // check if type is already allowed
            if ((BackgroundType & allowedTypes) == BackgroundType)
                return this;

            // Solid alone is handled first because it is an exact request, not a bitmask test.
            if (allowedTypes == ThemeBackgroundType.Solid)
                return Convert(ThemeBackgroundType.Solid);
            // When the mask allows more than one kind, the order of these tests picks the winner:
            // two-colour linear, then two-colour radial, then the multi-colour kinds.
            if ((allowedTypes & ThemeBackgroundType.TwoColorLinear) == ThemeBackgroundType.TwoColorLinear)
                return Convert(ThemeBackgroundType.TwoColorLinear);
            if ((allowedTypes & ThemeBackgroundType.TwoColorRadial) == ThemeBackgroundType.TwoColorRadial)
                return Convert(ThemeBackgroundType.TwoColorRadial);
            if ((allowedTypes & ThemeBackgroundType.MultiColorLinear) == ThemeBackgroundType.MultiColorLinear)
                return Convert(ThemeBackgroundType.MultiColorLinear);
            if ((allowedTypes & ThemeBackgroundType.MultiColorRadial) != 0)
                return Convert(ThemeBackgroundType.MultiColorRadial);

            // Used when no known flag matches, for example a mask of zero; a failed mask always
            // collapses to solid rather than throwing.
            return Convert(ThemeBackgroundType.Solid);
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// The explicit interface members only forward to protected virtuals, so subclasses change
        /// serialization by overriding those.
        /// </summary>
        void ISerializable.Reset()
        {
            SerializeReset();
        }

        void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            // Unknown properties reach the base, which skips the element so the reader stays
            // aligned.
            SerializeReadProp(serializer, propName, type, objectName);
        }

        void ISerializable.Write(Serializer serializer)
        {
            SerializeWrite(serializer);
        }

        void ISerializable.AfterDeserialization(Serializer serializer)
        {
            SerializeAfterDeserialization(serializer);
        }

        /// <summary>
        /// Serialization          
        /// </summary>
        protected virtual void SerializeReset()
        {
        }

        /// <summary>
        /// Serialization          
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object</param>
        /// <param name="propName">property name</param>
        /// <param name="type">type id</param>
        /// <param name="objectName">object name</param>
        protected virtual void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            // Skipping the element is needed to move the reader past an unknown property; without
            // it the next read starts inside its content.
            serializer.SkipCurrentElement();
        }

        /// <summary>
        /// Serialization          
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object</param>
        protected virtual void SerializeWrite(Serializer serializer)
        {          
        }
        /// <summary>
        /// Serialization. Additional operations.
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object</param>
        protected virtual void SerializeAfterDeserialization(Serializer serializer)
        {
        }
        #endregion
    }

    /// <summary>
    /// Represents background object consisting from a single color.
    /// </summary>
    public class ThemeSolidBackground : ThemeBackground
    {
        /// <summary>
        /// The XML element name; changing it breaks loading of saved themes.
        /// </summary>
        private const string PropName = "Color";
        /// <summary>
        /// Starts at the default so that a freshly built or reset instance matches what
        /// SerializeWrite omits.
        /// </summary>
        private ThemeColorValue _color = DefaultThemeColor;

        /// <summary>
        /// Parameterless so the serializer can create an instance and fill it through
        /// SerializeReadProp.
        /// </summary>
        internal ThemeSolidBackground()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeSolidBackground"/> class.
        /// </summary>
        /// <param name="color">Solid color for background.</param>
        public ThemeSolidBackground(ThemeColorValue color)
        {
            // A null colour is rejected here, so the other members can use _color without a null
            // check.
            if (color == null)
                throw new ArgumentException();
            _color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeSolidBackground"/> class.
        /// </summary>
        /// <param name="color">Solid color for background.</param>
        public ThemeSolidBackground(Color color)
            : this(new ThemeColorValue(color))
        {
        }

        #region Serialization

        protected override void SerializeReset()
        {
            // Must equal the field initialiser; SerializeWrite leaves out a colour equal to this
            // default, so loading relies on reset to restore it.
            _color = DefaultThemeColor;
        }

        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            // Any other property goes to the base, which skips it.
            if (propName == ThemeSolidBackground.PropName)
                _color = (ThemeColorValue)serializer.ReadObject(typeof(ThemeColorValue));
            else
                base.SerializeReadProp(serializer, propName, type, objectName);
        }

        protected override void SerializeWrite(Serializer serializer)
        {
            // A colour equal to the default is not written; on load, SerializeReset provides it.
            // For example a white background writes no Color element at all.
            if (!_color.Equals(DefaultThemeColor))
                serializer.WriteObjectProp(ThemeSolidBackground.PropName, _color, false);

            base.SerializeWrite(serializer);
        }
        #endregion

        #region Unless it is obvious this is not a public API and should be hidden

        #region public methods
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object to compare with current object.</param>
        /// <returns>A <strong>Boolean</strong> value that determines whether the specified object is equal to the current object.</returns>
        public override bool Equals(object obj)
        {
            // Compares the colour only, and only with another solid background; a gradient made of
            // the same colour is never equal.
            ThemeSolidBackground b = obj as ThemeSolidBackground;
            if (b == null)
                return false;

            return _color.Equals(b._color);
        }

        /// <summary>
        /// Gets a hash code for the current object suitable for use in hashing algorithms.
        /// </summary>
        /// <returns>A <strong>hash code</strong> for the current object.</returns>
        public override int GetHashCode()
        {
            // Uses the same single field as Equals, keeping equal objects' hashes equal.
            return _color.GetHashCode();
        }
        #endregion

        #region internal methods
        /// <summary>
        /// White. Both the field initialiser and SerializeReset use it, and SerializeWrite compares
        /// against it.
        /// </summary>
        internal static readonly ThemeColorValue DefaultThemeColor = ThemeColorValue.White;

        /// <summary>
        /// Gets resolved background color.
        /// For gradients always returns first color.
        /// </summary>
        public override Color? GetSolidColor()
        {
            // An unresolved colour, such as a reference with no value, gives null instead of a
            // colour.
            if (_color.HasValue)
                return _color.Value;
            return null;
        }

        /// <summary>
        /// Gets background of new type that is equal to <paramref name="newType"/>.
        /// </summary>
        /// <param name="newType">Required type.</param>
        /// <returns>Background of requested type.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ThemeBackground Convert(ThemeBackgroundType newType)
        {
            // cannot convert from gradients
            switch (newType)
            {
                // Solid needs no conversion, so the same instance is returned.
                case ThemeBackgroundType.Solid:
                    return this;
                // A multi-colour gradient from a solid colour uses two stops, at 0 and at 1, both
                // with the same colour, so it draws as the same flat fill.
                case ThemeBackgroundType.MultiColorLinear:
                    // The first argument becomes the gradient's solid colour, kept equal to the
                    // original colour.
                    return new ThemeGradientBackground(
                        _color,
                        new MultiColorGradient(new ThemeColorBlendValue(
                            new ThemeColorBlendItem(ThemeFloatValue.Zero, _color),
                            new ThemeColorBlendItem(ThemeFloatValue.One, _color)))
                        ,
                        LinearGradient.Horizontal);
                // Same two equal stops as the linear case, but with the default radial shape.
                case ThemeBackgroundType.MultiColorRadial:
                    return new ThemeGradientBackground(
                        _color,
                        new MultiColorGradient(new ThemeColorBlendValue(
                            new ThemeColorBlendItem(ThemeFloatValue.Zero, _color),
                            new ThemeColorBlendItem(ThemeFloatValue.One, _color)))
                        ,
                        RadialGradient.Default);
                // Both ends take the solid colour, so the result looks like the solid fill.
                case ThemeBackgroundType.TwoColorLinear:
                    return new ThemeGradientBackground(
                        _color,
                        new TwoColorGradient(_color, _color),
                        LinearGradient.Horizontal);
                case ThemeBackgroundType.TwoColorRadial:
                    return new ThemeGradientBackground(
                        _color,
                        new TwoColorGradient(_color, _color),
                        RadialGradient.Default);
                // Only the single kinds are handled; a combined bitmask ends here and throws.
                default:
                    throw new EShouldNeverBeHere();
            }
        }

        /// <summary>
        /// Gets brush that could be used to paint background.
        /// </summary>
        /// <returns><see cref="ThemeBrushBase"/> object</returns>
        public override ThemeBrushBase GetBrush()
        {
            // Returns null rather than a brush when the colour cannot be resolved; callers must
            // check for null.
            Color k;
            if (_color.TryGetValue(out k))
                return new ThemeSolidBrush(k);
            return null;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets whether this theme background is valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                // Valid exactly when GetBrush can return a brush.
                return _color.HasValue;
            }
        }

        /// <summary>
        /// Gets the background type of this background.
        /// </summary>
        public override ThemeBackgroundType BackgroundType
        {
            get { return ThemeBackgroundType.Solid; }
        }

        #endregion

        #region internal properties
        /// <summary>
        /// Gets background color of the solid background.
        /// </summary>
        public ThemeColorValue Color
        {
            get
            {
                return _color;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        public override bool IsStateEqual(object obj)
        {
            // Compares by IsStateEqual rather than Equals, so it can differ from Equals for the
            // same pair.
            ThemeSolidBackground b = obj as ThemeSolidBackground;
            if (b == null)
                return false;
            return _color.IsStateEqual(b._color);
        }

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        public override bool ContainsReference(ThemeItem r)
        {
            // Delegates to the single colour, the only member that can reference a theme item.
            return _color.ContainsReference(r);
        }

        /// <summary>
        /// Creates a list of theme items that are ultilized by this background.
        /// </summary>
        /// <param name="references">List to which data should be added</param>
        public override void GetReferences(List<ThemeItem> references)
        {
            _color.GetReferences(references);
        }

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
        {
            // Returns a new object instead of changing this one, so backgrounds shared elsewhere
            // keep the old reference.
            if (ContainsReference(oldRef))
                return new ThemeSolidBackground((ThemeColorValue)_color.ReplaceReference(oldRef, newRef));

            // No match returns this same instance, so callers can use a reference comparison to
            // see whether anything changed.
            return this;
        }
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden
    }

    /// <summary>
    /// Represents colors array for the gradient brush.
    /// </summary>
    public abstract class GradientColors : ISerializable, IThemeItemRefOwner
    {
        #region ISerializable Members

        /// <summary>
        /// Serialization
        /// </summary>
        protected abstract void SerializeReset();

        /// <summary>
        /// Serialization
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object </param>
        /// <param name="propName">property name</param>
        /// <param name="type">value type id</param>
        /// <param name="objectName">object name</param>
        protected abstract void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName);

        /// <summary>
        /// Serialization
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object </param>
        protected abstract void SerializeWrite(Serializer serializer);

        /// <summary>
        /// Like ThemeBackground, the interface members only forward to the protected serialization
        /// members.
        /// </summary>
        void ISerializable.Reset()
        {
            SerializeReset();
        }

        void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            SerializeReadProp(serializer, propName, type, objectName);
        }

        void ISerializable.Write(Serializer serializer)
        {
            SerializeWrite(serializer);
        }

        /// <summary>
        /// Gradient colours need no extra work after loading.
        /// </summary>
        void ISerializable.AfterDeserialization(Serializer serializer)
        {
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Gets gradient starting color.
        /// </summary>
        /// <returns><see cref="Color"/> object</returns>
        public Color? GetSolidColor()
        {
            // Null when the first colour cannot be resolved, mirroring
            // ThemeBackground.GetSolidColor.
            ThemeColorValue c = GetDefSolidColor();
            if (c.HasValue)
                return c.Value;
            return null;
        }
        #endregion

        #region Unless it is obvious this is not a public API and should be hidden

        #region public methods
        /// <summary>
        /// Gets starting solid color.
        /// </summary>
        /// <returns>E.g. first color.</returns>
        public abstract ThemeColorValue GetDefSolidColor();

        /// <summary>
        /// Converts background to new backround type. Not all conversions are possible.
        /// </summary>
        /// <param name="newType">new background gradient type</param>
        /// <returns>gradient object</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract GradientColors Convert(ThemeBackgroundType newType);
        #endregion

        #region public properties
        /// <summary>
        /// Gets the valid flag.
        /// </summary>
        public abstract bool Valid { get; }
        /// <summary>
        /// Gets the type that this object represents.
        /// </summary>
        public abstract ThemeBackgroundType GradientType { get; }
        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool IsStateEqual(object obj);

        /// <summary>
        /// Gets the list of Theme References used by this object.
        /// </summary>
        /// <param name="references">List to which references should be added.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract void GetReferences(List<ThemeItem> references);

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract object ReplaceReference(ThemeItem oldRef, ThemeItem newRef);

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool ContainsReference(ThemeItem r);
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden
    }

    /// <summary>
    /// Defines an array of colors to use with a <see cref="LinearGradientBrush"/> object.
    /// </summary>
    public class TwoColorGradient : GradientColors
    {
        #region Private & non-public fields
        /// <summary>
        /// The three XML element names; changing one breaks loading of themes saved with it.
        /// </summary>
        private const string PropName1 = "Color1";
        private const string PropName2 = "Color2";
        private const string PropName3 = "Blend";

        /// <summary>
        /// Both default colours are transparent, so a default two-colour gradient draws nothing.
        /// </summary>
        private ThemeColorValue _color1 = DefaultThemeColor1;
        private ThemeColorValue _color2 = DefaultThemeColor2;
        private ThemeBlendValue _blend = DefaultThemeBlend;
        #endregion Private & non-public fields

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoColorGradient"/> class.
        /// </summary>
        public TwoColorGradient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoColorGradient"/> class.
        /// </summary>
        /// <param name="color1">Starting gradient color.</param>
        /// <param name="color2">Ending gradient color.</param>
        public TwoColorGradient(Color color1, Color color2)
            : this(color1, color2, ThemeBlend.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoColorGradient"/> class.
        /// </summary>
        /// <param name="color1">Starting gradient color.</param>
        /// <param name="color2">Ending gradient color.</param>
        /// <param name="blend"><see cref="Blend"/> object.</param>
        public TwoColorGradient(Color color1, Color color2, ThemeBlend blend)
            : this(new ThemeColorValue(color1), new ThemeColorValue(color2), new ThemeBlendValue(blend))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoColorGradient"/> class.
        /// </summary>
        /// <param name="color1">Starting gradient color.</param>
        /// <param name="color2">Ending gradient color.</param>
        /// <param name="blend"><see cref="Blend"/> object.</param>
        public TwoColorGradient(ThemeColorValue color1, ThemeColorValue color2, ThemeBlendValue blend)
        {
            // Nulls are refused, so other members can call the three values without null checks.
            if (color1 == null || color2 == null || blend == null)
                throw new ArgumentException();
            Color1 = color1;
            Color2 = color2;
            Blend = blend;
        }

        /// <summary>
        /// Uses the default blend when only the colours are given.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TwoColorGradient(ThemeColorValue color1, ThemeColorValue color2)
            : this(color1, color2, DefaultThemeBlend)
        {
        }

        #region Serialization
        /// <summary>
        /// Restores the field defaults because SerializeWrite leaves out values equal to them.
        /// </summary>
        protected override void SerializeReset()
        {
            Color1 = DefaultThemeColor1;
            Color2 = DefaultThemeColor2;
            Blend = DefaultThemeBlend;
        }

        /// <summary>
        /// Unknown property names are ignored here without SkipCurrentElement, unlike
        /// ThemeBackground.
        /// </summary>
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            if (propName == PropName1)
                Color1 = (ThemeColorValue)serializer.ReadObject(typeof(ThemeColorValue));
            else if (propName == PropName2)
                Color2 = (ThemeColorValue)serializer.ReadObject(typeof(ThemeColorValue));
            else if (propName == PropName3)
                Blend = (ThemeBlendValue)serializer.ReadObject(typeof(ThemeBlendValue));
        }

        protected override void SerializeWrite(Serializer serializer)
        {
            // Each value is written only when it differs from its default, so a default gradient
            // writes no elements.
            if (!Color1.Equals(DefaultThemeColor1))
                serializer.WriteObjectProp(TwoColorGradient.PropName1, Color1, false);
            if (!Color2.Equals(DefaultThemeColor2))
                serializer.WriteObjectProp(TwoColorGradient.PropName2, Color2, false);
            if (!Blend.Equals(DefaultThemeBlend))
                serializer.WriteObjectProp(TwoColorGradient.PropName3, Blend, false);
        }
        #endregion

        #region Unless it is obvious this is not a public API and should be hidden
        #region public methods

        /// <summary>
        /// Gets the parameters for LinearGradientBrush.
        /// </summary>
        /// <param name="color1">Starting gradient color</param>
        /// <param name="color2">Ending gradient color</param>
        /// <param name="blend">Gradient blend</param>
        /// <returns>True if color1 and color2 have values and could be resolved</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GetBrushAttrs(out Color color1, out Color color2, out System.Drawing.Drawing2D.Blend blend)
        {
            // Out parameters get values before any early return, so a false result leaves Empty
            // colours and a null blend.
            color1 = Color.Empty;
            color2 = Color.Empty;
            blend = null;

            // A colour that cannot be resolved stops the method and returns false.
            if (!Color1.TryGetValue(out color1))
                return false;
            if (!Color2.TryGetValue(out color2))
                return false;

            ThemeBlend b;
            // A blend with no value or not valid also fails, even when both colours resolve.
            if (!Blend.TryGetValue(out b) || !b.Valid)
                return false;

            // The default blend gives a null Blend, so callers can leave the brush's Blend unset
            // and keep its plain two-colour fade.
            if (b.Equals(ThemeBlend.Default))
                blend = null;
            else
                blend = b.ToBlend();
            // True only when both colours and the blend resolved.
            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object to compare with current object.</param>
        /// <returns>Indicates whether the specified object is equal to the current object.</returns>
        public override bool Equals(object obj)
        {
            // Only another TwoColorGradient can be equal; a multi-colour gradient with the same
            // ends is not.
            TwoColorGradient g = obj as TwoColorGradient;
            if (g == null)
                return false;

            // All three members must be equal; GetHashCode below uses the same three.
            return Color1.Equals(g.Color1) && Color2.Equals(g.Color2) && Blend.Equals(g.Blend);
        }

        /// <summary>
        /// Gets a hash code for the current object suitable for use in hashing algorithms.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // XOR of the three hashes gives the same value when the two colours swap, for example
            // red-to-blue and blue-to-red; Equals still tells them apart.
            return Color1.GetHashCode() ^ Color2.GetHashCode() ^ Blend.GetHashCode();
        }

        /// <summary>
        /// Gets resolved background color.
        /// For gradients always returns first color.
        /// </summary>
        public override ThemeColorValue GetDefSolidColor()
        {
            // The starting colour stands in for the whole gradient when a solid colour is needed.
            return Color1;
        }

        /// <summary>
        /// Gets background of new type that is equal to <paramref name="newType"/>.
        /// </summary>
        /// <param name="newType">Required type.</param>
        /// <returns>Background of requested type.</returns>
        public override GradientColors Convert(ThemeBackgroundType newType)
        {
            // check if the same type is requested
            if ((newType & GradientType) != 0)
                return this;

            // Only the colour-count bits matter here; the shape bits are dropped by this mask.
            switch (newType & ThemeBackgroundType.GradientColor)
            {
                // Reached only when the earlier GradientType test missed, so this case keeps a
                // two-colour result unchanged.
                case ThemeBackgroundType.TwoColorGradient:
                    return this;
                // Two stops: Color1 at 0 and Color2 at 1; the blend is not carried over, so any
                // non-default falloff is lost.
                case ThemeBackgroundType.MultiColorGradient:
                    return new MultiColorGradient(
                        new ThemeColorBlendValue(new ThemeColorBlend(
                            new ThemeColorBlendItem(ThemeFloatValue.Zero, Color1),
                            new ThemeColorBlendItem(ThemeFloatValue.One, Color2))));
                // A mask without either colour-count bit throws.
                default:
                    throw new EShouldNeverBeHere();
            }
        }

        #region Internal methods
        /// <summary>
        /// Creates a list of theme items that are ultilized by this background.
        /// </summary>
        /// <param name="references">List to which data should be added</param>
        public override void GetReferences(List<ThemeItem> references)
        {
            // Order is Color1, Color2, Blend; duplicates are not filtered, so an item used twice
            // is added twice.
            Color1.GetReferences(references);
            Color2.GetReferences(references);
            Blend.GetReferences(references);
        }
        #endregion
        #endregion

        #region public properties
        /// <summary>
        /// Gets whether this theme background is valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                // Only checks that each value resolves; unlike GetBrushAttrs it does not test
                // ThemeBlend.Valid.
                return Color1.HasValue && Color2.HasValue && Blend.HasValue;
            }
        }

        /// <summary>
        /// Gets the background type of this background.
        /// </summary>
        public override ThemeBackgroundType GradientType
        {
            get { return ThemeBackgroundType.TwoColorGradient; }
        }

        /// <summary>
        /// Gets the starting gradient color.
        /// </summary>
        public ThemeColorValue Color1
        {
            get
            {
                return _color1;
            }
            // Private setter: after construction the gradient does not change, and
            // ReplaceReference builds a new one.
            private set
            {
                _color1 = value;
            }
        }

        /// <summary>
        /// Gets the ending gradient color.
        /// </summary>
        public ThemeColorValue Color2
        {
            get
            {
                return _color2;
            }
            private set
            {
                _color2 = value;
            }
        }

        /// <summary>
        /// Gets the value specifying <see cref="Blend"/> properties.
        /// </summary>
        public ThemeBlendValue Blend
        {
            get
            {
                return _blend;
            }
            private set
            {
                _blend = value;
            }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Both default colours are transparent; SerializeReset and SerializeWrite rely on these
        /// values.
        /// </summary>
        internal static readonly ThemeColorValue DefaultThemeColor1 = ThemeColorValue.Transparent;
        internal static readonly ThemeColorValue DefaultThemeColor2 = ThemeColorValue.Transparent;
        internal static readonly ThemeBlendValue DefaultThemeBlend = ThemeBlendValue.Default;
        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        public override bool IsStateEqual(object obj)
        {
            // Same member-by-member test as Equals, but with IsStateEqual on each value.
            TwoColorGradient grd = obj as TwoColorGradient;
            if (grd == null)
                return false;
            return Color1.IsStateEqual(grd.Color1) && Color2.IsStateEqual(grd.Color2) && Blend.IsStateEqual(grd.Blend);
        }

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        public override bool ContainsReference(ThemeItem r)
        {
            // Short-circuits, stopping at the first member that uses the item.
            return Color1.ContainsReference(r)
                || Color2.ContainsReference(r)
                || Blend.ContainsReference(r);
        }

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
        {
            // No match returns this same instance, as in ThemeSolidBackground.
            if (!ContainsReference(oldRef))
                return this;

            // All three members go through ReplaceReference; a member without the item is expected
            // to come back with the same value.
            return new TwoColorGradient(
                (ThemeColorValue)Color1.ReplaceReference(oldRef, newRef),
                (ThemeColorValue)Color2.ReplaceReference(oldRef, newRef),
                (ThemeBlendValue)Blend.ReplaceReference(oldRef, newRef));
        }
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden

        /// <summary>
        /// Gets default <see cref="TwoColorGradient"/> object.
        /// </summary>
        public static readonly TwoColorGradient Default = new TwoColorGradient(
            DefaultThemeColor1,
            DefaultThemeColor2,
            DefaultThemeBlend
            );
    }

    /// <summary>
    /// Defines an array of colors to use with a <see cref="C1.Win.C1Themes.RadialGradient"/> object.
    /// </summary>
    public class MultiColorGradient : GradientColors
    {
        #region Private & non-public fields
        /// <summary>
        /// The XML element name for the colour stops.
        /// </summary>
        private const string PropName1 = "Colors";

        /// <summary>
        /// Starts at the default, matching SerializeReset and what SerializeWrite leaves out.
        /// </summary>
        private ThemeColorBlendValue _colors = DefaultThemeColorBlend;
        #endregion Private & non-public fields

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiColorGradient"/> class.
        /// </summary>
        public MultiColorGradient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiColorGradient"/> class.
        /// </summary>
        /// <param name="colors">Gradient colors.</param>
        public MultiColorGradient(ThemeColorBlend colors)
            : this(new ThemeColorBlendValue(colors))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiColorGradient"/> class.
        /// </summary>
        /// <param name="colors">Gradient colors.</param>
        public MultiColorGradient(ThemeColorBlendValue colors)
        {
            // Unlike TwoColorGradient there is no null check here, so a null value is stored as
            // given.
            _colors = colors;
        }

        #region Serialization
        /// <summary>
        /// Needed because SerializeWrite does not write a value equal to the default.
        /// </summary>
        protected override void SerializeReset()
        {
            _colors = DefaultThemeColorBlend;
        }

        /// <summary>
        /// Any other property is ignored without skipping its element.
        /// </summary>
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            if (propName == MultiColorGradient.PropName1)
                _colors = (ThemeColorBlendValue)serializer.ReadObject(typeof(ThemeColorBlendValue));
        }

        /// <summary>
        /// Written only when it differs from the default.
        /// </summary>
        protected override void SerializeWrite(Serializer serializer)
        {
            if (!_colors.Equals(DefaultThemeColorBlend))
                serializer.WriteObjectProp(MultiColorGradient.PropName1, _colors, false);
        }

        #endregion

        #region Unless it is obvious this is not a public API and should be hidden

        #region public methods

        /// <summary>
        /// Gets the parameters for LinearGradientBrush.
        /// </summary>
        /// <param name="cb">Color blend to set</param>
        /// <returns>True if colors could be resolved</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GetBrushAttrs(out System.Drawing.Drawing2D.ColorBlend cb)
        {
            // A false result leaves cb null.
            cb = null;
            ThemeColorBlend blend;
            // A blend that resolves but fails its own Valid check is treated like a missing one.
            if (!_colors.TryGetValue(out blend) || !blend.Valid)
                return false;
            // Gives ColorBlend only when the blend is valid.
            cb = blend.ToColorBlend();

            return true;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object to compare with current object.</param>
        /// <returns>Indicates whether the specified object is equal to the current object.</returns>
        public override bool Equals(object obj)
        {
            MultiColorGradient g = obj as MultiColorGradient;
            if (g == null)
                return false;

            // Compares the stop value only; GetHashCode below uses the same field.
            return _colors.Equals(g._colors);
        }

        /// <summary>
        /// Gets a hash code for the current object suitable for use in hashing algorithms.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            return _colors.GetHashCode();
        }

        /// <summary>
        /// Gets resolved background color.
        /// For gradients always returns first color.
        /// </summary>
        public override ThemeColorValue GetDefSolidColor()
        {
            // Falls back to White, not null, when there is no first stop.
            ThemeColorBlend b;
            if (!_colors.TryGetValue(out b))
                return ThemeColorValue.White;
            // An empty stop list also gives White, so callers always get a colour value.
            if (b.Count <= 0)
                return ThemeColorValue.White;

            // The first stop's colour is used, matching the rule that gradients report their first
            // colour.
            return b[0].Color;
        }

        /// <summary>
        /// Gets background of new type that is equal to <paramref name="newType"/>.
        /// </summary>
        /// <param name="newType">Required type.</param>
        /// <returns>Background of requested type.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override GradientColors Convert(ThemeBackgroundType newType)
        {
            // check if the same type is requested
            if ((newType & GradientType) != 0)
                return this;

            // As in TwoColorGradient, only the colour-count bits are tested.
            switch (newType & ThemeBackgroundType.GradientColor)
            {
                case ThemeBackgroundType.TwoColorGradient:
                    // Keeps only the first and last stops; inner stops and their positions are
                    // lost. For stops red at 0, green at 0.5, blue at 1, the result is red to
                    // blue.
                    ThemeColorBlend blend;
                    // Unresolved stops give the shared default instance, which draws transparent.
                    if (!_colors.TryGetValue(out blend))
                        return TwoColorGradient.Default;
                    // An empty list also gives the default.
                    if (blend.Count <= 0)
                        return TwoColorGradient.Default;
                    // With a single stop, index 0 and Count - 1 are the same, so both ends get
                    // that one colour.
                    return new TwoColorGradient(blend[0].Color, blend[blend.Count - 1].Color);
                // Reached only when the earlier GradientType test missed, so a multi-colour result
                // is returned unchanged.
                case ThemeBackgroundType.MultiColorGradient:
                    return this;
                // A mask without either colour-count bit throws.
                default:
                    throw new EShouldNeverBeHere();
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets whether this theme background is valid.
        /// </summary>
        public override bool Valid
        {
            // Invalid when the blend cannot be resolved, or when the resolved blend reports itself
            // invalid.
            get
            {
                ThemeColorBlend colors;
                if (!_colors.TryGetValue(out colors))
                    return false;
                return colors.Valid;
            }
        }

        /// <summary>
        /// Gets the background type of this background.
        /// </summary>
        public override ThemeBackgroundType GradientType
        {
            get { return ThemeBackgroundType.MultiColorGradient; }
        }

        /// <summary>
        /// Gets value specifying <see cref="ThemeColorBlendValue"/> object.
        /// </summary>
        public ThemeColorBlendValue Colors
        {
            get
            {
                return _colors;
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        public override bool IsStateEqual(object obj)
        {
            // Compared by state, which may differ from Equals.
            MultiColorGradient g = obj as MultiColorGradient;
            if (g == null)
                return false;
            return _colors.IsStateEqual(g._colors);
        }

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        public override bool ContainsReference(ThemeItem r)
        {
            return _colors.ContainsReference(r);
        }

        /// <summary>
        /// Creates a list of theme items that are ultilized by this background.
        /// </summary>
        /// <param name="references">List to which data should be added</param>
        public override void GetReferences(List<ThemeItem> references)
        {
            _colors.GetReferences(references);
        }

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        public override object ReplaceReference(ThemeItem oldRef, ThemeItem newRef)
        {
            // No match returns this same instance.
            if (!ContainsReference(oldRef))
                return this;

            // Builds a new gradient so this one stays unchanged.
            return new MultiColorGradient((ThemeColorBlendValue)_colors.ReplaceReference(oldRef, newRef));
        }
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden

        /// <summary>
        /// Gets the default multiple color value.
        /// </summary>
        private static readonly ThemeColorBlendValue DefaultThemeColorBlend = ThemeColorBlendValue.Default;
    }

    /// <summary>
    /// Represents base class for objects that defines gradient shape.
    /// </summary>
    public abstract class GradientModeBase : ISerializable, IThemeItemRefOwner
    {
        #region ISerializable Members
        /// <summary>
        /// Serialization
        /// </summary>
        protected abstract void SerializeReset();

        /// <summary>
        /// Serialization
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object </param>
        /// <param name="propName">property name</param>
        /// <param name="type">value type id</param>
        /// <param name="objectName">object name</param>
        protected abstract void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName);

        /// <summary>
        /// Serialization
        /// </summary>
        /// <param name="serializer"><see cref="Serializer"/> object </param>
        protected abstract void SerializeWrite(Serializer serializer);

        /// <summary>
        /// Shape classes forward serialization the same way as the colour classes.
        /// </summary>
        void ISerializable.Reset()
        {
            SerializeReset();
        }

        void ISerializable.ReadProp(Serializer serializer, string propName, Type type, string objectName)
        {
            SerializeReadProp(serializer, propName, type, objectName);
        }

        void ISerializable.Write(Serializer serializer)
        {
            SerializeWrite(serializer);
        }

        /// <summary>
        /// Gradient shapes need no extra work after loading.
        /// </summary>
        void ISerializable.AfterDeserialization(Serializer serializer)
        {
        }
        #endregion

        #region Unless it is obvious this is not a public API and should be hidden

        #region public methods
        /// <summary>
        /// Converts background to new backround type. Not all conversions are possible.
        /// </summary>
        /// <param name="newType">new background gradient type</param>
        /// <returns>gradient object</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract GradientModeBase Convert(ThemeBackgroundType newType);
        #endregion

        #region public properties
        /// <summary>
        /// Gets the valid flag.
        /// </summary>
        public abstract bool Valid { get; }
        /// <summary>
        /// Gets the type that this object represents.
        /// </summary>
        public abstract ThemeBackgroundType GradientType { get; }
        #endregion

        #region public methods
        /// <summary>
        /// Gets whether this object is equal to another object by state.
        /// </summary>
        /// <param name="obj">Object to test againts.</param>
        /// <returns>True if states of objects are equal, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool IsStateEqual(object obj);

        /// <summary>
        /// Checks whether given item is utilized by this background.
        /// </summary>
        /// <param name="r">Item to check</param>
        /// <returns>True if given item is utilized, otherwise False.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract bool ContainsReference(ThemeItem r);


        /// <summary>
        /// Gets the list of Theme References used by this object.
        /// </summary>
        /// <param name="references">List to which references should be added.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract void GetReferences(List<ThemeItem> references);

        /// <summary>
        /// Replaces an old reference with a new one, and returns the new value of the color.
        /// </summary>
        /// <param name="oldRef">Old theme item reference</param>
        /// <param name="newRef">New theme item reference</param>
        /// <returns>New value of the color.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract object ReplaceReference(ThemeItem oldRef, ThemeItem newRef);
        #endregion
        #endregion Unless it is obvious this is not a public API and should be hidden
    }
}
