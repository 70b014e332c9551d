/*
 * Adds a preset shadow type on top of ShadowBase, stored as a formatting entry whose default is
 * NoShadow. Fixing inherited values, equality and hashing each handle the type first. They then
 * defer to the base class for the other shadow settings.
 */
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents predefined shadow effects.
    /// </summary>
    public class PresetShadow : ShadowBase
    {
        internal PresetShadow(IFormattingSource2 doc, string rootKey, bool useDefaultColor = false) : 
            base(doc, rootKey, true, useDefaultColor)
        { }

        internal PresetShadow(IFormattingSource2 doc, string rootKey, PresetShadow fmt) : 
            base(doc, rootKey, fmt)
        { }

        /// <summary>
        /// Gets or sets the preset shadow type to use.
        /// </summary>
        public PresetShadowType Type
        {
            get => GetPropertyFormatting<PresetShadowType>(PresetShadowType.NoShadow, nameof(Type));
            set
            {
                SetPropertyFormatting(value, nameof(Type));
            }
        }

        protected internal override void FixInheritedValues()
        {
            // The type is fixed first, then the base class fixes its own properties.
            SetFormatting(nameof(Type), Type, PresetShadowType.NoShadow);
            base.FixInheritedValues();
        }

        internal bool HasDirectDistance => HasDirectPropertyFormatting("HasDirectType");

        /// <summary>
        /// Overridden.
        /// </summary>
        /// <param name="fmt"></param>
        /// <returns></returns>
        public override bool Equals(object fmt)
        {
            var otherFmt = fmt as PresetShadow;
            if (otherFmt == null)
            {
                return false;
            }
            if (Type != otherFmt.Type)
            {
                return false;
            }
            // Two preset shadows are equal only when their types match and the base comparison
            // also succeeds.
            return base.Equals(otherFmt);
        }

		public override int GetHashCode()
        {
            // Combines the type with the base class hash.
            return HashHelper.Combine(Type, base.GetHashCode());
        }
    }
}
