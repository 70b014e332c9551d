/*
 * Defines image effects as formatting bags in a shared store, each tagged with a fixed effect
 * type. Equality starts from the type and is extended by subclasses that hold values, such as the
 * threshold of AlphaBiLevel. AlphaInverse builds its color lazily, defaulting to black, and can
 * hand back a forced export color in its place.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public abstract class ImageEffect : FormattingBag
    {
        private readonly ImageEffectType _effectType;

        internal ImageEffect(IFormattingSource2 store, string key, ImageEffectType effectType) : base(store, key)
        {
            this._effectType = effectType;
        }
        public ImageEffectType EffectType => _effectType;

        /// <summary>
        /// Compares the type tag only. The object overload also requires the same runtime class, so
        /// two effects without their own properties are equal when their classes match.
        /// </summary>
        protected bool Equals(ImageEffect other)
        {
            return EffectType == other.EffectType;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ImageEffect) obj);
        }

        public override int GetHashCode()
        {
            return HashHelper.Combine(EffectType);
        }
    }

    public class AlphaBiLevel : ImageEffect
    {
        internal AlphaBiLevel(IFormattingSource2 store, string key) : base(store, key, ImageEffectType.AlphaBiLevel)
        {
        }

        public float Threshold
        {
            get => this.GetPropertyFormatting(0f);
            set
            {
                // Values outside 0 to 1 throw before anything is stored. An unset threshold reads
                // as 0.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1f, nameof(Threshold)));
                SetPropertyFormatting(value);
            }
        }

        protected bool Equals(AlphaBiLevel other)
        {
            return Threshold == other.Threshold && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((AlphaBiLevel) obj);
        }

        public override int GetHashCode()
        {
            return HashHelper.Combine(Threshold, base.GetHashCode());
        }
    }

    public class AlphaCeiling : ImageEffect
    {
        internal AlphaCeiling(IFormattingSource2 store, string key) : base(store, key, ImageEffectType.AlphaCeiling)
        {
        }
    }

    public class AlphaFloor : ImageEffect
    {
        internal AlphaFloor(IFormattingSource2 store, string key) : base(store, key, ImageEffectType.AlphaFloor)
        {
        }
    }

    public class AlphaInverse : ImageEffect
    {
        /// <summary>
        /// The mapping flag and forced color are kept so that the lazily built color and colors set
        /// later use the same settings.
        /// </summary>
        internal AlphaInverse(IFormattingSource2 store, string key, bool useColorSchemeMapping, SolidColor forceExportColor) : base(store, key, ImageEffectType.AlphaInverse)
        {
            this._useColorSchemeMapping = useColorSchemeMapping;
            this._forceExportColor = forceExportColor;
        }

        private SolidColor _color;
        private bool _useColorSchemeMapping;
        private SolidColor _forceExportColor;

        public SolidColor Color
        {
            get
            {
                if (_color == null)
                {
                    _color = new SolidColor(Store, RootKey, _useColorSchemeMapping, null, true, null, System.Drawing.Color.Black);
                }

                // The forced export color is returned instead of the stored one only when it has a
                // non-empty RGB and the stored color is of the Polygon source with no theme color.
                if (_forceExportColor != null && _forceExportColor.RGB != System.Drawing.Color.Empty && _color.ColorType == ColorSource.Polygon && _color.ThemeColor == ThemeColorId.None)
                {
                    return _forceExportColor;
                }

                return _color;
            }
        }

        internal void SetColor(UserColor color)
        {
            // Replaces the cached color with one built from the user color under the same key, so
            // later reads of Color return it.
            _color = new SolidColor(Store, RootKey, color, _useColorSchemeMapping, null, true, null, System.Drawing.Color.Black);
        }
    }
}
