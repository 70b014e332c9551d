using System;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a glowing effect.
    /// </summary>
    /// <remarks>
    /// <para>This effect can be applied to a shape fill.</para>
    /// </remarks>
    public class Glow : FormattingBag, IFixedFormattingBag
    {
        private SolidColor _color;
        private bool _isGroupColorFormatOnly;

        #region constructor

        internal Glow(IFormattingSource2 attachInfo, string rootKey, bool invertTransparency = true, bool isGroupColorFormatOnly = false)
            : base(attachInfo, rootKey)
        {
            _invertTransparency = invertTransparency;
            _isGroupColorFormatOnly = isGroupColorFormatOnly;
        }

        /// <summary>
        /// The flags come from the source. The color is rebuilt lazily over the copied formattings.
        /// </summary>
        internal Glow(IFormattingSource2 attachInfo, string rootKey, Glow source)
            : this(attachInfo, rootKey, source._invertTransparency, source._isGroupColorFormatOnly)
        {
            source.CopyFormattingsTo(attachInfo);
        }

        #endregion


        #region public

        /// <summary>
        /// A glowing effect color.
        /// </summary>
        public SolidColor Color
        {
            get
            {
                // Created on first access and bound to this object's formatting key.
                if (_color is null)
                    _color = new SolidColor(Store, RootKey, _isGroupColorFormatOnly, null, _invertTransparency, FormattingKey);

                return _color;
            }
        }

        /// <summary>
        /// A glowing effect radius.
        /// </summary>
        public float Radius
        {
            get => this.GetPropertyFormatting(0f);
            set
            {
                // Allowed range is 0 to 150 inclusive. For example, 150 is accepted and 150.5
                // throws.
                if (value < 0 || value > 150f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 150f, nameof(Radius)));

                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Indicates whether or not styles are defined in the site.
        /// This value is read-only.
        /// </summary>
        public bool IsFixed => UsesDirectValues;

        /// <summary>
        /// Cleans up unnecessary rPr elements of this object and child objects.
        /// Cleanup is not performed if the Document.FormattingUpdateMode property is a value other than Manual.
        /// </summary>
        public void Clean() => ClearFormattingPreservingFlag(true);

        /// <summary>
        /// Clears the properties of the portion instance.
        /// </summary>
        public void Reset() => ClearFormatting();

        #endregion

        #region internal

        protected internal override void FixInheritedValues()
        {
            // Radius is written explicitly against its default of 0.
            this.SetFormatting("Radius", Radius, 0f, false);
            Color.FixInheritedValues();
        }

        #endregion

        #region private

        private protected bool _invertTransparency;

        internal bool HasDirectRadius => HasDirectPropertyFormatting("HasDirectRadius");

        internal bool HasDirectSolidColor => HasDirectFormatting(RootKey, "SolidColor");

        public override bool Equals(object fmt)
        {
            // Any Glow, including a subclass, may compare equal. Effective radius and color
            // decide.
            if (!(fmt is Glow fmtGlow))
                return false;

            if (Radius != fmtGlow.Radius)
                return false;

            return Color.Equals(fmtGlow.Color);
        }

        public override int GetHashCode()
        {
            // Hashes the same two values that Equals compares.
            return HashHelper.Combine(Radius, Color);
        }
        #endregion
    }
}
