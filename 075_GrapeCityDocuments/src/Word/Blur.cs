/*
 * Holds a blur effect's radius and grow-bounds flag as formatting entries under a property key,
 * with defaults 0 and true. Equality and hashing look only at values set directly on the object
 * and then defer to the base effect, so two blurs whose inherited values differ can still compare
 * equal.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies a blur effect applied to a shape.
    /// </summary>
    public class Blur : ImageEffect
    {
        internal Blur(IFormattingSource2 doc, string propKey)
            : base(doc, propKey, ImageEffectType.Blur)
        {
        }

        /// <summary>
        /// Copies src's formattings into doc; the new blur is keyed by propKey.
        /// </summary>
        internal Blur(IFormattingSource2 doc, string propKey, Blur src)
            : this(doc, propKey)
        {
            src.CopyFormattingsTo(doc);
        }
        /// <summary>
        /// Specifies the amount of blurring to apply.
        /// <remarks>The default value is 0 (pt).</remarks>
        /// </summary>
        public float Radius
        {
            get
            {
                return GetPropertyFormatting<float>(0);
            }
            set
            {
                // Only negatives are rejected; there is no upper bound, so 0 and any larger value
                // are stored.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, "Radius"));
                SetPropertyFormatting(value);
            }
        }
        /// <summary>
        /// Specifies whether the bounds of the effect should grow. 
        /// </summary>
        public bool GrowBounds
        {
            get
            {
                return GetPropertyFormatting<bool>(true);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Resets the blur to defaults: Radius is 0, GrowBounds is true.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        protected internal override void FixInheritedValues()
        {
            // Passes each effective value together with the default its getter uses: 0 for Radius
            // and true for GrowBounds.
            SetFormatting("Radius", Radius, 0.0f);
            SetFormatting("GrowBounds", GrowBounds, true);
        }

        #region internal
        internal bool HasDirectRadius
        {
            get { return HasDirectPropertyFormatting("HasDirectRadius"); }
        }
        internal bool HasDirectGrowBounds
        {
            get { return HasDirectPropertyFormatting("HasDirectGrowBounds"); }
        }
        #endregion

        protected bool Equals(Blur other)
        {
            // Both sides must agree on whether Radius is set directly, and values are compared
            // only when both set it. Two blurs without a direct Radius match here even if their
            // inherited radii differ.
            if (HasDirectRadius != other.HasDirectRadius)
                return false;
            if (HasDirectRadius)
            {
                if (!Radius.Equals(other.Radius))
                    return false;
            }
            if (HasDirectGrowBounds != other.HasDirectGrowBounds)
                return false;
            if (HasDirectGrowBounds)
            {
                if (!GrowBounds.Equals(other.GrowBounds))
                    return false;
            }
            return base.Equals(other);
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a plain Blur.
        /// Null and other types return false before the typed overload, which expects a non-null
        /// argument.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((Blur)obj);
        }

        public override int GetHashCode()
        {
            // Hashes only directly set values, mirroring Equals so that equal blurs get equal hash
            // codes.
            int hc = 0;
            if (HasDirectRadius)
                hc = HashHelper.Combine(Radius, hc);
            if (HasDirectGrowBounds)
                hc = HashHelper.Combine(GrowBounds, hc);
            return HashHelper.Combine(hc, base.GetHashCode());
        }
    }
}
