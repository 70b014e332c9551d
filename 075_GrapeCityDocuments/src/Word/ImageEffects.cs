/*
 * Defines the public image effects. Each one passes its ImageEffectType to ImageEffect and keeps
 * its values in the owner's formatting store under its root key, through GetPropertyFormatting and
 * SetPropertyFormatting. Getters return a fixed default when nothing is stored. Setters check an
 * inclusive range and throw ArgumentOutOfRangeException before anything is written. The color
 * effects build SolidColor wrappers lazily, and may hand back a shared override color instead of
 * the stored one. Equality and hashing look only at properties set directly on both sides, then
 * defer to the base class.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// An effect with a single Amount value.
    /// </summary>
    public class AlphaModulation : ImageEffect
    {
        internal AlphaModulation(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.AlphaModulation)
        {
        }

        public float Amount
        {
            // Reads 1 when unset, unlike AlphaReplace and BiLevel, which default to 0.
            get { return GetPropertyFormatting<float>(1, nameof(Amount)); }
            set
            {
                // Accepts 0 through 1 inclusive. For example, 1 is stored and 1.5 throws, and the
                // check runs before SetPropertyFormatting, so a failed set changes nothing.
                if (value < 0 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1f, nameof(Amount)));
                SetPropertyFormatting(value, nameof(Amount));
            }
        }

        internal bool HasDirectAmount => HasDirectPropertyFormatting(nameof(HasDirectAmount));

        /// <summary>
        /// Amount is compared only when both sides set it directly. If one side stores 1 and the
        /// other is unset but reads the default 1, they still differ, because the direct flags
        /// differ.
        /// </summary>
        protected bool Equals(AlphaModulation other)
        {
            if (HasDirectAmount!=other.HasDirectAmount )
                return false;
            if (HasDirectAmount && Amount != other.Amount)
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Needs the exact runtime type, so an instance of a subclass never equals an instance
            // of its parent.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((AlphaModulation)obj);
        }
        public override int GetHashCode()
        {
            // Amount is folded in only when set directly, matching Equals, so equal effects hash
            // alike.
            if (HasDirectAmount )
                return HashHelper.Combine(Amount,base.GetHashCode());
            return HashHelper.Combine(base.GetHashCode());
        }
    }

    public class AlphaModulationComplex: ImageEffect
    {
        internal AlphaModulationComplex(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.AlphaModulationComplex)
        {
        }

        /// <summary>
        /// Keeps a whole AdjustValueCollection as one stored value, read as null when unset. This
        /// class overrides neither Equals nor GetHashCode, so comparison uses whatever ImageEffect
        /// provides.
        /// </summary>
        internal AdjustValueCollection Container
        {
            get { return GetPropertyFormatting<AdjustValueCollection>(null, nameof(Container)); }
            set { SetPropertyFormatting(value, nameof(Container)); }
        }
    }

    public class AlphaReplace : ImageEffect
    {
        internal AlphaReplace(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.AlphaReplace)
        {
        }

        public float Alpha
        {
            // Reads 0 when unset. The setter below allows 0 through 1 inclusive.
            get { return GetPropertyFormatting<float>(0, nameof(Alpha)); }
            set
            {
                if (value < 0 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1f, nameof(Alpha)));
                SetPropertyFormatting(value, nameof(Alpha));
            }
        }

        internal bool HasDirectAlpha => HasDirectPropertyFormatting(nameof(HasDirectAlpha));

        /// <summary>
        /// Same pattern as AlphaModulation: the direct flags must match, and the value is compared
        /// only when set on both sides.
        /// </summary>
        protected bool Equals(AlphaReplace other)
        {
            if (HasDirectAlpha != other.HasDirectAlpha)
                return false;
            if (HasDirectAlpha && Alpha != other.Alpha)
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((AlphaReplace)obj);
        }
        public override int GetHashCode()
        {
            // Alpha joins the hash only when set directly, mirroring Equals.
            if (HasDirectAlpha )
                return HashHelper.Combine(Alpha,base.GetHashCode());
            return HashHelper.Combine(base.GetHashCode());
        }
    }

    public class BiLevel : ImageEffect
    {
        internal BiLevel(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.BiLevel)
        {
        }

        public float Threshold
        {
            // Reads 0 when unset. The setter allows 0 through 1 inclusive, so -0.1 throws.
            get { return GetPropertyFormatting<float>(0, nameof(Threshold)); }
            set
            {
                if (value < 0 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1f, nameof(Threshold)));
                SetPropertyFormatting(value, nameof(Threshold));
            }
        }

        internal bool HasDirectThreshold => HasDirectPropertyFormatting(nameof(HasDirectThreshold));

        /// <summary>
        /// Threshold counts only when set directly on both sides; otherwise the result comes from
        /// the flags and the base comparison.
        /// </summary>
        protected bool Equals(BiLevel other)
        {
            if (HasDirectThreshold != other.HasDirectThreshold)
                return false;
            if (HasDirectThreshold && Threshold != other.Threshold)
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((BiLevel)obj);
        }
        public override int GetHashCode()
        {
            if (HasDirectThreshold )
                return HashHelper.Combine(Threshold,base.GetHashCode());
            return HashHelper.Combine(base.GetHashCode());
        }
    }

    /// <summary>
    /// Keeps two lazily built color wrappers, plus the RGBA flag and an optional override color
    /// given at construction.
    /// </summary>
    public class ColorChange : ImageEffect
    {
        #region fields

        private SolidColor _colorFrom;
        private SolidColor _colorTo;
        private readonly bool _useRGBAColors;
        /// <summary>
        /// A substitute that both color getters may return instead of the stored color; it may be
        /// null.
        /// </summary>
        private readonly SolidColor _rgbaColor;

        #endregion

        internal ColorChange(IFormattingSource2 formattingOwner, string rootKey,bool useRBGAColors,SolidColor rgbaColor)
            : base(formattingOwner, rootKey, ImageEffectType.ColorChange)
        {
            _useRGBAColors = useRBGAColors;
            _rgbaColor = rgbaColor;
        }

        public SolidColor ColorFrom
        {
            get
            {
                // The first read builds the wrapper at the key joined from RootKey and
                // "ColorFrom", then caches it.
                if (_colorFrom == null)
                    _colorFrom = new SolidColor(Store, ConcateKeys(RootKey, nameof(ColorFrom)), _useRGBAColors);
                // Returns the override only when all of these hold: it exists, its RGB is not
                // Color.Empty, the stored color's type is ColorSource.Polygon, and it has no theme
                // color. In every other case the stored wrapper comes back.
                if ( _rgbaColor != null && _rgbaColor.RGB != System.Drawing.Color.Empty && _colorFrom.ColorType == ColorSource.Polygon &&_colorFrom.ThemeColor == ThemeColorId.None )
                    return _rgbaColor;
                return _colorFrom;
            }
        }

        public SolidColor ColorTo
        {
            get
            {
                // Built at the key joined from RootKey and "ColorTo", so the two colors never
                // share storage.
                if ( _colorTo==null)
                    _colorTo = new SolidColor(Store, ConcateKeys(RootKey, nameof(ColorTo)), _useRGBAColors);
                if ( _rgbaColor != null && _rgbaColor.RGB != System.Drawing.Color.Empty && _colorTo.ColorType == ColorSource.Polygon && _colorTo.ThemeColor==ThemeColorId.None )
                    return _rgbaColor;
                return _colorTo;
            }
        }

        public bool UseAlpha
        {
            get
            {
                // Reads true when unset.
                return GetPropertyFormatting<bool>(true, nameof(UseAlpha));
            }
            set
            {
                SetPropertyFormatting(value, nameof(UseAlpha));
            }
        }

        /// <summary>
        /// Replaces the cached wrapper with one built from the user color at the same key. Later
        /// ColorFrom reads start from it, but the override check in the getter still applies.
        /// </summary>
        internal void SetColorFrom(UserColor colorFrom)
        {
            _colorFrom = new SolidColor(Store, ConcateKeys(RootKey, nameof(ColorFrom)), colorFrom, _useRGBAColors);
        }
        internal void SetColorTo(UserColor colorTo)
        {
            _colorTo = new SolidColor(Store, ConcateKeys(RootKey, nameof(ColorTo)), colorTo, _useRGBAColors);
        }

        internal bool HasDirectUseAlpha => HasDirectPropertyFormatting(nameof(HasDirectUseAlpha));

        /// <summary>
        /// Compares what the getters return, so a color that resolves to the override compares as
        /// the override. UseAlpha is compared only when set directly on both sides.
        /// </summary>
        protected bool Equals(ColorChange other)
        {
            if (!ColorFrom.Equals(other.ColorFrom))
                return false;
            if (!ColorTo.Equals(other.ColorTo))
                return false;
            if (HasDirectUseAlpha != other.HasDirectUseAlpha)
                return false;
            if (HasDirectUseAlpha && UseAlpha != other.UseAlpha)
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((ColorChange)obj);
        }
        public override int GetHashCode()
        {
            // Both colors always join the hash through the same getters Equals uses. UseAlpha
            // joins only when set directly.
            if (HasDirectUseAlpha)
                return HashHelper.Combine(UseAlpha,ColorFrom.GetHashCode(),ColorTo.GetHashCode(), base.GetHashCode());
            return HashHelper.Combine(ColorFrom.GetHashCode(), ColorTo.GetHashCode(), base.GetHashCode());
        }
    }

    public class ColorReplacement : ImageEffect
    {
        #region fields

        private SolidColor _color;
        private readonly bool _useRGBAColors;
        private readonly SolidColor _rgbaColor;

        #endregion

        /// <summary>
        /// Keeps the RGBA flag and optional override color for the Color getter.
        /// </summary>
        internal ColorReplacement(IFormattingSource2 formattingOwner, string rootKey,bool useRBGAColors,SolidColor rgbaColor)
            : base(formattingOwner, rootKey, ImageEffectType.ColorReplacement)
        {
            _useRGBAColors = useRBGAColors;
            _rgbaColor = rgbaColor;
        }

        public SolidColor Color
        {
            get
            {
                // Unlike ColorChange and Duotone, this wrapper sits at RootKey itself, not at a
                // child key.
                if ( _color==null)
                    _color = new SolidColor(Store, RootKey, _useRGBAColors);
                // Uses the same override rule as ColorChange: a non-empty override wins over a
                // stored Polygon color that has no theme color.
                if ( _rgbaColor != null && _rgbaColor.RGB != System.Drawing.Color.Empty && _color.ColorType == ColorSource.Polygon && _color.ThemeColor==ThemeColorId.None )
                    return _rgbaColor;
                return _color;
            }
        }

        /// <summary>
        /// Writes to the same RootKey location the getter reads, replacing the cached wrapper.
        /// </summary>
        internal void SetColor(UserColor color)
        {
            _color = new SolidColor(Store, RootKey, color, _useRGBAColors);
        }

        protected bool Equals(ColorReplacement other)
        {
            // Compares the resolved colors, so the override can make two differently stored colors
            // equal.
            if (!Color.Equals(other.Color))
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((ColorReplacement)obj);
        }
        public override int GetHashCode()
        {
            // The resolved color is always hashed, matching Equals.
            return HashHelper.Combine(Color.GetHashCode(), base.GetHashCode());
        }
    }

    public class Duotone : ImageEffect
    {
        #region fields

        private readonly bool _useRBGAColors;
        private readonly SolidColor _rgbaColor;
        private SolidColor _color1;
        private SolidColor _color2;

        #endregion

        internal Duotone(IFormattingSource2 formattingOwner, string rootKey,bool useRBGAColors,SolidColor rgbaColor)
            : base(formattingOwner, rootKey, ImageEffectType.Duotone)
        {
            _useRBGAColors = useRBGAColors;
            _rgbaColor = rgbaColor;
        }

        public SolidColor Color1
        {
            get
            {
                // Color1 and Color2 each get their own child key, built from RootKey and the
                // property name.
                if (_color1 == null)
                    _color1 = new SolidColor(Store, ConcateKeys(RootKey, nameof(Color1)), _useRBGAColors);
                // The override applies only when it has a non-empty RGB and the stored color is a
                // Polygon color without a theme color.
                if ( _rgbaColor != null && _rgbaColor.RGB != System.Drawing.Color.Empty && _color1.ColorType == ColorSource.Polygon && _color1.ThemeColor==ThemeColorId.None )
                    return _rgbaColor;
                return _color1;
            }
        }

        public SolidColor Color2
        {
            get
            {
                if (_color2 == null)
                    _color2 = new SolidColor(Store, ConcateKeys(RootKey, nameof(Color2)), _useRBGAColors);
                if ( _rgbaColor != null && _rgbaColor.RGB != System.Drawing.Color.Empty && _color2.ColorType == ColorSource.Polygon && _color2.ThemeColor==ThemeColorId.None )
                    return _rgbaColor;
                return _color2;
            }
        }

        /// <summary>
        /// Each setter replaces its cached wrapper, so the next getter read uses the new color.
        /// </summary>
        internal void SetColor1(UserColor color1)
        {
            _color1 = new SolidColor(Store, ConcateKeys(RootKey, nameof(Color1)), color1, _useRBGAColors);
        }
        internal void SetColor2(UserColor color2)
        {
            _color2 = new SolidColor(Store, ConcateKeys(RootKey, nameof(Color2)), color2, _useRBGAColors);
        }

        /// <summary>
        /// Compares both resolved colors in order, then the base.
        /// </summary>
        protected bool Equals(Duotone other)
        {
            if (!Color1.Equals(other.Color1))
                return false;
            if (!Color2.Equals(other.Color2))
                return false;
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((Duotone)obj);
        }
        public override int GetHashCode()
        {
            return HashHelper.Combine(Color1.GetHashCode(),Color2.GetHashCode(), base.GetHashCode());
        }
    }

    /// <summary>
    /// Has no properties, so it differs from other effects only by the type passed to the base.
    /// </summary>
    public class Grayscale : ImageEffect
    {
        internal Grayscale(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.Grayscale)
        {
        }
    }

    public class HslEffect : ImageEffect
    {
        internal HslEffect(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.Hsl)
        {
        }

        public float Hue
        {
            // Reads 0 when unset.
            get { return GetPropertyFormatting<float>(0, nameof(Hue)); }
            set
            {
                // The upper bound is excluded: 359.9 is stored, but 360 throws. The message names
                // 359.9 as the limit.
                if (value < 0 || value >= 360)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Hue)));
                SetPropertyFormatting(value, nameof(Hue));
            }
        }

        public float Luminance
        {
            get { return GetPropertyFormatting<float>(0, nameof(Luminance)); }
            set
            {
                // Accepts -1 through 1 inclusive, reading 0 when unset.
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, nameof(Luminance)));
                SetPropertyFormatting(value, nameof(Luminance));
            }
        }

        public float Saturation
        {
            get { return GetPropertyFormatting<float>(0, nameof(Saturation)); }
            set
            {
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, nameof(Saturation)));
                SetPropertyFormatting(value, nameof(Saturation));
            }
        }

        internal bool HasDirectHue => HasDirectPropertyFormatting(nameof(HasDirectHue));
        internal bool HasDirectLuminance => HasDirectPropertyFormatting(nameof(HasDirectLuminance));
        internal bool HasDirectSaturation => HasDirectPropertyFormatting(nameof(HasDirectSaturation));

        /// <summary>
        /// Checks Hue, Saturation and Luminance in turn. Each is compared only when set directly on
        /// both sides, and a mismatch in any direct flag fails at once.
        /// </summary>
        protected bool Equals(HslEffect other)
        {
            if (HasDirectHue != other.HasDirectHue)
                return false;
            if (HasDirectHue)
            {
                if (!Hue.Equals(other.Hue))
                    return false;
            }
            if (HasDirectSaturation != other.HasDirectSaturation)
                return false;
            if (HasDirectSaturation)
            {
                if (!Saturation.Equals(other.Saturation))
                    return false;
            }
            if (HasDirectLuminance != other.HasDirectLuminance)
                return false;
            if (HasDirectLuminance)
            {
                if (!Luminance.Equals(other.Luminance))
                    return false;
            }
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((HslEffect)obj);
        }
        /// <summary>
        /// Starts from the base hash and folds in each directly set property, in the same order
        /// Equals checks them.
        /// </summary>
        public override int GetHashCode()
        {
            var h = base.GetHashCode();
            if ( HasDirectHue )
                h = HashHelper.Combine(h, Hue);
            if (HasDirectSaturation)
                h = HashHelper.Combine(h, Saturation);
            if (HasDirectLuminance)
                h = HashHelper.Combine(h, Luminance);
            return h;
        }
    }

    public class Luminance : ImageEffect
    {
        internal Luminance(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.Luminance)
        {
        }

        public float Brightness
        {
            // Reads 0 when unset. The setter accepts -1 through 1 inclusive, so 1 is stored and
            // -1.2 throws.
            get { return GetPropertyFormatting<float>(0, nameof(Brightness)); }
            set
            {
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, nameof(Brightness)));
                SetPropertyFormatting(value, nameof(Brightness));
            }
        }

        public float Contrast
        {
            // Has the same default and range as Brightness.
            get { return GetPropertyFormatting<float>(0, nameof(Contrast)); }
            set
            {
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, nameof(Contrast)));
                SetPropertyFormatting(value, nameof(Contrast));
            }
        }

        internal bool HasDirectBrightness => HasDirectPropertyFormatting(nameof(HasDirectBrightness));
        internal bool HasDirectContrast => HasDirectPropertyFormatting(nameof(HasDirectContrast));

        /// <summary>
        /// Brightness and then Contrast are compared, each only when both sides set it directly.
        /// </summary>
        protected bool Equals(Luminance other)
        {
            if (HasDirectBrightness != other.HasDirectBrightness)
                return false;
            if (HasDirectBrightness )
            {
                if (!Brightness.Equals(other.Brightness))
                    return false;
            }
            if (HasDirectContrast != other.HasDirectContrast)
                return false;
            if (HasDirectContrast)
            {
                if (!Contrast.Equals(other.Contrast))
                    return false;
            }
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((Luminance)obj);
        }
        public override int GetHashCode()
        {
            // Starts from the base hash and adds only the directly set values, matching Equals.
            var h = base.GetHashCode();
            if (HasDirectBrightness)
                h = HashHelper.Combine(h, Brightness);
            if (HasDirectContrast)
                h = HashHelper.Combine(h, Contrast);
            return h;
        }
    }

    public class Tint : ImageEffect
    {
        internal Tint(IFormattingSource2 formattingOwner, string rootKey)
            : base(formattingOwner, rootKey, ImageEffectType.Tint)
        {
        }

        public float Amount
        {
            // Reads 0 when unset. Unlike AlphaModulation's 0 to 1, this Amount accepts -1 through
            // 1.
            get { return GetPropertyFormatting<float>(0, nameof(Amount)); }
            set
            {
                if (value < -1 || value > 1)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, nameof(Amount)));
                SetPropertyFormatting(value, nameof(Amount));
            }
        }

        public float Hue
        {
            get { return GetPropertyFormatting<float>(0, nameof(Hue)); }
            set
            {
                // Accepts 0 up to but not including 360, the same as HslEffect.Hue.
                if (value < 0 || value >= 360)
                    throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Hue)));
                SetPropertyFormatting(value, nameof(Hue));
            }
        }

        internal bool HasDirectAmount => HasDirectPropertyFormatting(nameof(HasDirectAmount));
        internal bool HasDirectHue => HasDirectPropertyFormatting(nameof(HasDirectHue));

        /// <summary>
        /// Amount and then Hue are compared, each only when set directly on both sides, before
        /// deferring to the base.
        /// </summary>
        protected bool Equals(Tint other)
        {
            if (HasDirectAmount != other.HasDirectAmount)
                return false;
            if (HasDirectAmount)
            {
                if (!Amount.Equals(other.Amount))
                    return false;
            }
            if (HasDirectHue != other.HasDirectHue)
                return false;
            if (HasDirectHue)
            {
                if (!Hue.Equals(other.Hue))
                    return false;
            }
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((Tint)obj);
        }
        public override int GetHashCode()
        {
            // Starts from the base hash and adds Amount and Hue only when each is set directly, so
            // equal tints hash alike.
            var h = base.GetHashCode();
            if (HasDirectAmount)
                h = HashHelper.Combine(h, Amount);
            if (HasDirectHue)
                h = HashHelper.Combine(h, Hue);
            return h;
        }
    }
}
