using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
    /// Specifies the formatting of the effect around the outline of the shape text.
    /// </summary>
    public class OuterShadow : InnerShadow, IFixedFormattingBag
    {
		/// <summary>
		/// invertTransparency decides IsNotInverted, which in turn selects the defaults and the
		/// null rules below.
		/// </summary>
		internal OuterShadow(IFormattingSource2 doc, string rootKey, 
            bool isInvertedTransparencyHost = true, bool invertTransparency = false) : 
            base(doc, rootKey, isInvertedTransparencyHost, invertTransparency)
        {
        }

		internal OuterShadow(IFormattingSource2 doc, string rootKey, OuterShadow fmt) : 
            base(doc, rootKey, fmt)
        {
        }

        /// <summary>
        /// Gets or sets the alignment of the outer shadow relative to the text. Can be null to use 
        /// the value including inheritance chain.
        /// </summary>
        public RectangleAlignment? Alignment
        {
            get => GetPropertyFormatting<RectangleAlignment?>(DefaultAlignment, nameof(Alignment));
            set
            {
                // A null alignment means "use inheritance" and is accepted only when not inverted.
                // In inverted mode null throws ArgumentNullException.
                if (!value.HasValue && !IsNotInverted) throw new ArgumentNullException();
                SetPropertyFormatting(value, nameof(Alignment));
            }
        }

        /// <summary>
        /// Gets or sets the horizontal scaling of outer shadow relative to text, applied 
        /// prior to skewing per OOXML.
        /// </summary>
        /// <definedby>X</definedby> <definedby>W</definedby>
        public float ScaleX
        {
            get => GetPropertyFormatting<float>(DefaultScale, nameof(ScaleX));
            set
            {
                SetPropertyFormatting(value, nameof(ScaleX));
            }
        }

        /// <summary>
        /// Gets or sets the vertical scaling of outer shadow relative to text, applied prior to 
        /// skewing per OOXML.
        /// </summary>
        /// <definedby>X</definedby> <definedby>W</definedby>
        public float ScaleY
        {
            get => GetPropertyFormatting<float>(DefaultScale, nameof(ScaleY));
            set
            {
                SetPropertyFormatting(value, nameof(ScaleY));
            }
        }

        /// <summary>
        /// Gets or sets the horizontal skew angle.
        /// </summary>
        /// <remarks>
        /// <exception cref="ArgumentOutOfRangeException">The value being set is outside the range of -90.0f and 90.0f.</exception>
        /// </remarks>
        public float SkewX
        {
            get => GetPropertyFormatting<float>(0f, nameof(SkewX));
            set
            {
                // Both bounds are exclusive: -90 and 90 throw, -89.9 is accepted. The message
                // therefore reports ±89.9.
                if (value <= -90f || value >= 90f) throw new ArgumentOutOfRangeException(
                    LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -89.9f, 89.9f, nameof(SkewX)));
                SetPropertyFormatting(value, nameof(SkewX));
            }
        }

        /// <summary>
        /// Gets or sets the vertical skew angle.
        /// </summary>
        /// <remarks>
        /// <exception cref="ArgumentOutOfRangeException">The value being set is outside the range of -90.0f and 90.0f.</exception>
        /// </remarks>
        public float SkewY
        {
            get => GetPropertyFormatting<float>(0f, nameof(SkewY));
            set
            {
                // Same exclusive range as SkewX.
                if (value <= -90f || value >= 90f) throw new ArgumentOutOfRangeException(
                    LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -89.9f, 89.9f, nameof(SkewY)));
                SetPropertyFormatting(value, nameof(SkewY));
            }
        }

        /// <summary>
        /// True to make the outer shadow rotate with the shape if the shape is rotated or flipped.
        /// </summary>
        public bool RotateWithObject
        {
            get => GetPropertyFormatting<bool>(true, nameof(RotateWithObject));
            set
            {
                // Writable only in inverted mode. Otherwise the setter throws before storing
                // anything.
                if (IsNotInverted) throw new IsReadOnlyException(Store);
                SetPropertyFormatting(value, nameof(RotateWithObject));
            }
        }

		/// <summary>
		/// Returns the read-only state of this formatting object.
		/// </summary>
		public bool IsFixed
		{
			get { return UsesDirectValues; }
		}

		/// <summary>
		/// Clears all formatting that makes this formatting object read-only.
		/// </summary>
		public void Clean()
		{
            ClearFormattingPreservingFlag(true);
		}

		/// <summary>
		/// Fixes this class's own properties first, then lets the base fix the properties it owns.
		/// </summary>
		protected internal override void FixInheritedValues()
		{
			SetFormatting(nameof(Alignment), Alignment, DefaultAlignment);
			SetFormatting(nameof(ScaleX), ScaleX, DefaultScale);
			SetFormatting(nameof(ScaleY), ScaleY, DefaultScale);
			SetFormatting(nameof(SkewX), SkewX, 0f);
			SetFormatting(nameof(SkewY), SkewY, 0f);
			SetFormatting(nameof(RotateWithObject), RotateWithObject, true);
			base.FixInheritedValues();
		}

		internal bool HasDirectDistance => HasDirectPropertyFormatting("HasDirectAlignment") && (IsNotInverted || Alignment.HasValue);

		internal bool HasDirectAngle => HasDirectPropertyFormatting("HasDirectScaleX");

        internal bool HasDirectColor => HasDirectPropertyFormatting("HasDirectScaleY");

        internal bool HasDirectSkewX => HasDirectPropertyFormatting(nameof(HasDirectSkewX));

        internal bool HasDirectSkewY => HasDirectPropertyFormatting("HasDirectSkewY");

        internal bool HasDirectRotateWithObject => HasDirectPropertyFormatting(nameof(HasDirectRotateWithObject));        

        private protected bool IsNotInverted => !_invertTransparency;

        /// <summary>
        /// Example: an inverted shadow defaults to a scale of 100 on both axes, a non-inverted one
        /// to 0.
        /// </summary>
        private protected float DefaultScale => !IsNotInverted ? 100f : 0f;

        /// <summary>
        /// Inverted shadows default to Bottom. Non-inverted ones default to null, meaning no
        /// alignment of their own.
        /// </summary>
        private protected RectangleAlignment? DefaultAlignment => IsNotInverted ? (RectangleAlignment?)null : RectangleAlignment.Bottom;

        public override bool Equals(object fmt)
        {
            var otherFmt = fmt as OuterShadow;
            if (otherFmt == null)
            {
                return false;
            }
            if (Alignment != otherFmt.Alignment)
            {
                return false;
            }
            if (ScaleX != otherFmt.ScaleX)
            {
                return false;
            }
            if (ScaleY != otherFmt.ScaleY)
            {
                return false;
            }
            if (SkewX != otherFmt.SkewX)
            {
                return false;
            }
            if (SkewY != otherFmt.SkewY)
            {
                return false;
            }
            if (RotateWithObject != otherFmt.RotateWithObject)
            {
                return false;
            }
            // Own properties are checked first and the base comparison runs last. The hash code
            // combines the base hash in the same way.
            return base.Equals(fmt);
        }

        public override int GetHashCode()
        {
            return HashHelper.Combine(base.GetHashCode(), Alignment, ScaleX, ScaleY, SkewX, SkewY, RotateWithObject);
        }
    }
}
