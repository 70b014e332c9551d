/*
 * Adds a blur radius to the shadow settings of ShadowBase. The radius is limited to 0 to 100
 * inclusive, reads 0 when unset, and takes part in equality, hashing and the fixing of inherited
 * values.
 */
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an inner shadow.
    /// </summary>
    public class InnerShadow : ShadowBase
    {
        internal InnerShadow(IFormattingSource2 drawingAttributesCache, string rootKey, bool createPropertyWriters = true, bool shouldSupportNullValue = false) : base(drawingAttributesCache, rootKey, createPropertyWriters, shouldSupportNullValue)
        {
        }
        internal InnerShadow(IFormattingSource2 sourceDrawingAttributesCache, string rootKey, InnerShadow source) : base(sourceDrawingAttributesCache, rootKey, source)
        {
            // After the base copy constructor runs, the source's stored values are copied into the
            // same cache that was given for this instance.
            source.CopyFormattingsTo(sourceDrawingAttributesCache);
        }

        /// <summary>
        /// Specifies the blur radius of the shadow.
        /// </summary>
        public float Blur
        {
            get => GetPropertyFormatting(0f);
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 100f, "Blur"));
                }
                SetPropertyFormatting(value);
            }
        }

        /// <inheritdoc/>
        protected internal override void FixInheritedValues()
        {
            // Blur is handled before the base call, with 0 passed as its default, and the shared
            // shadow properties follow.
            SetFormatting(nameof(Blur), Blur, 0f);
            base.FixInheritedValues();
        }

        internal bool HasDirectDistance => HasDirectPropertyFormatting("HasDirectBlur");

        /// <inheritdoc/>
        public override bool Equals(object fmt)
        {
            if (!(fmt is InnerShadow innerShadow))
            {
                return false;
            }

            // A different Blur returns false at once without consulting the ShadowBase comparison.
            if (Blur != innerShadow.Blur)
            {
                return false;
            }

            return base.Equals(fmt);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Combines the base hash with Blur, drawing only on values that Equals also compares,
            // so equal shadows hash alike.
            return HashHelper.Combine(base.GetHashCode(), Blur);
        }
    }
}
