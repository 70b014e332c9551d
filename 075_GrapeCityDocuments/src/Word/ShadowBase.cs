/*
 * Holds the common shadow settings (distance, angle and a colour) as entries in a formatting
 * store, for subclasses to build on. Distance and Angle are read and written through the base
 * property helpers with range checks. The colour lives in a SolidColor that is created on first
 * access and shares this bag's store, root key and formatting key. FixInheritedValues, Equals and
 * GetHashCode all cover distance, angle and colour.
 */
using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the shadow settings applied to an object.
    /// </summary>
    public abstract class ShadowBase : FormattingBag
    {
        private bool isColorFormat;
        private SolidColor colorFormat;

        /// <summary>
        /// Handed to SolidColor when Color is first built; it is true unless a constructor passes
        /// otherwise.
        /// </summary>
        private protected bool _invertTransparency;

        internal ShadowBase(IFormattingSource2 info, string root, bool invertTransparency = true, bool isColorClientRead = false) : base(info, root)
        {
            this._invertTransparency = invertTransparency;
            this.isColorFormat = isColorClientRead;
        }

        /// <summary>
        /// The copy takes both flags from the source, and then the source's entries are copied into
        /// the new bag's info.
        /// </summary>
        internal ShadowBase(IFormattingSource2 info, string root, ShadowBase from) : this(info, root, from._invertTransparency, from.isColorFormat)
        {
            from.CopyFormattingsTo(info);
        }

        /// <summary>
        /// Gets the shadow color.
        /// </summary>
        public SolidColor Color
        {
            get
            {
                // Built once and cached, so every later read returns the same SolidColor; it uses
                // this bag's Store, RootKey and FormattingKey together with both flags.
                if (colorFormat == null)
                    colorFormat = new SolidColor(this.Store,
                        this.RootKey,
                        this.isColorFormat,
                        null,
                        this._invertTransparency,
                        this.FormattingKey);
                return this.colorFormat;
            }
        }

        /// <summary>
        /// Gets or sets the shadow distance, in points.
        /// </summary>
        public float Distance
        {
            get
                => GetPropertyFormatting(defaultDistance, nameof(Distance));
            set
            {
                // Inclusive range: 200 is accepted, while 200.5 throws and nothing is written.
                if (value < 0f || value > 200f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 200f, nameof(Distance)));

                SetPropertyFormatting(value, nameof(Distance));
            }
        }

        /// <summary>
        /// Gets or sets the angle of the shadow, in degrees.
        /// </summary>
        public float Angle
        {
            get
                => GetPropertyFormatting(defaultAngle, nameof(Angle));
            set
            {
                // Half-open range: 0 is accepted, but 360 throws.
                if (value < 0f || value >= 360f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Angle)));

                SetPropertyFormatting(value, nameof(Angle));
            }
        }

        /// <summary>
        /// Clears all shadow formatting.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        /// <inheritdoc/>
        protected internal override void FixInheritedValues()
        {
            SetFormatting(nameof(Distance), Distance, defaultDistance, false);
            SetFormatting(nameof(Angle), Angle, defaultAngle, false);

            // Also fixes the colour, which creates the SolidColor if Color has never been read.
            this.Color.FixInheritedValues();
        }

        internal bool HasDirectDistance => HasDirectPropertyFormatting(nameof(HasDirectDistance));

        internal bool HasDirectAngle => HasDirectPropertyFormatting(nameof(HasDirectAngle));

        /// <summary>
        /// Checked under RootKey with the key "SolidColor" through HasDirectFormatting, rather than
        /// through HasDirectPropertyFormatting like the other flags.
        /// </summary>
        internal bool HasDirectColor => HasDirectFormatting(RootKey, nameof(SolidColor));

        private const float defaultDistance = 0f;

        private const float defaultAngle = 0f;

        /// <inheritdoc/>
        public override bool Equals(object fmt)
        {
            // Accepts any ShadowBase, so instances of two different subclasses are equal when
            // their angle, distance and colour match.
            var s = fmt as ShadowBase;
            if (s == null)
                return false;
            if (this.Angle != s.Angle)
                return false;
            if (this.Distance != s.Distance)
                return false;
            if (!this.Color.Equals(s.Color))
                return false;
            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Hashes the same three values that Equals compares.
            return HashHelper.Combine(this.Angle,
                this.Distance,
                this.Color);
        }
    }
}
