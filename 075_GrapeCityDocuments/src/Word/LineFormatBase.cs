using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
    /// Base class for line formatting.
    /// </summary>
	public class LineFormatBase : FormattingBag, IFixedFormattingBag
    {
        /// <summary>
        /// Captured at construction and passed unchanged into every FillFormat this line creates
        /// through CreateFill.
        /// </summary>
        bool _isSchemeUsed;
        bool _isOfficeTheme;
        bool _isDefaultColor;
        // these need to be cached so that user-level format modification works
        FillFormat _fillFormat;
        SolidColor _color;
        /// <summary>
        /// Clear resets this to (-1, -1).
        /// </summary>
        internal (int idx, int refIdx) Range { get; set; }

        internal LineFormatBase(IFormattingSource2 doc, string rootKey,
            bool isSchemeUsed = false, bool isOfficeTheme = true,
            bool isDefaultColor = true) : base(doc, rootKey)
        {
            _isSchemeUsed = isSchemeUsed;
            _isOfficeTheme = isOfficeTheme;
            _isDefaultColor = isDefaultColor;
        }

        /// <summary>
        /// Copy constructor. The source's stored formattings are copied into doc first. The cached
        /// fill and color are then rebuilt under this RootKey, so the copy never shares those
        /// cached objects with the source.
        /// </summary>
        internal LineFormatBase(IFormattingSource2 doc, string rootKey, LineFormatBase fmt)
            : base(doc, rootKey, fmt.FormattingKey)
        {
            _isSchemeUsed = fmt._isSchemeUsed;
            _isOfficeTheme = fmt._isOfficeTheme;
            _isDefaultColor = fmt._isDefaultColor;
            fmt.CopyFormattingsTo(doc);
            if (fmt._fillFormat != null)
            {
                _fillFormat = new FillFormat(doc, RootKey, fmt._fillFormat);
            }
            if (fmt._color != null)
            {
                _color = new SolidColor(doc, RootKey, fmt._color);
            }
        }

        /// <summary>
        /// Gets or sets the line width width, in points. 
        /// </summary>
        /// <remarks>
        /// The minimal width is 0.5pt. Until Office 2010, Word draws 1pt lines for shapes of nontrivial sizes 
        /// with line width in the range of [0, 0.5].
        /// </remarks>
        /// <definedby>W</definedby>
        /// <exception cref="ArgumentOutOfRangeException">The value being set is either less than zero or greater than 1584.</exception>
        public float Width
        {
            // With no direct or inherited value, the result falls back to DefaultWidth, which is 0
            // unless a subclass overrides it.
            get => GetPropertyFormatting<float>(DefaultWidth, nameof(Width));
            set
            {
                // Both bounds are inclusive: 0 and 1584 are accepted, 1584.01 throws. Nothing is
                // stored when the check fails.
                if (value < 0 || value > 1584) throw new ArgumentOutOfRangeException(
                    LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 1584f, nameof(Width)));
                SetPropertyFormatting(value, nameof(Width));
            }
        }

        /// <summary>
        /// Gets the <see cref="GrapeCity.Documents.Word.FillFormat"/> object, which specifies 
        /// the shape line interior formatting.
        /// </summary>
        public FillFormat Fill
        {
            get
            {
                // The fill is created on first access. By default it is a NoFill fill built from
                // the construction flags.
                if (_fillFormat == null)
                {
                    _fillFormat = CreateDefaultFill();
                }
                // This runs on every read, so a Color assigned later is picked up by the fill the
                // next time Fill is accessed.
                _fillFormat.DefaultColor = _color?.SourceColor;
                return _fillFormat;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies a predefined line dash pattern.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <see cref="LineDashType"/> value being set is invalid.
        /// </exception>
        public LineDashType DashType
        {
            get => GetPropertyFormatting<LineDashType>(LineDashType.Solid, nameof(DashType));
            set
            {
                // Validation runs before the store, so a rejected value leaves the current
                // formatting unchanged.
                ValidateDashType(value);
                SetPropertyFormatting(value, nameof(DashType));
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the line compound type used for the outline of the shape.
        /// </summary>
        public CompoundLineType CompoundType
        {
            get => GetPropertyFormatting<CompoundLineType>(CompoundLineType.Single, nameof(CompoundType));
            set
            {
                SetPropertyFormatting(value, nameof(CompoundType));
            }
        }

        internal bool HasDirectWidth => HasDirectPropertyFormatting(nameof(HasDirectWidth));

        internal bool HasDirectDashType => HasDirectPropertyFormatting("HasDirectDashType");

        internal bool HasDirectCompoundType => HasDirectPropertyFormatting(nameof(HasDirectCompoundType));
        
        /// <summary>
        /// Gets a value that specifies the line alignment for this line.
        /// </summary>
        public PenAlignment Alignment
        {
            get => GetPropertyFormatting<PenAlignment>(PenAlignment.Center, nameof(Alignment));
            set
            {
                SetPropertyFormatting(value, nameof(Alignment));
            }
        }

        internal bool HasDirectAlignment => HasDirectPropertyFormatting(nameof(HasDirectAlignment));

        /// <summary>
        /// Gets or sets a value that specifies the line end cap type for the line that the shape uses.
        /// </summary>
        public LineCapType CapType
        {
            get => GetPropertyFormatting<LineCapType>(LineCapType.Flat, nameof(CapType));
            set
            {
                SetPropertyFormatting(value, nameof(CapType));
            }
        }

        internal bool HasDirectCapType => HasDirectPropertyFormatting(nameof(HasDirectCapType));

        /// <summary>
        /// Gets or sets a value that specifies the line join style for how two lines should join 
        /// to one another where they meet. 
        /// </summary>
        public LineJoinType JoinType
        {
            get => GetPropertyFormatting<LineJoinType>(DefaultJoinType, nameof(JoinType));
            set
            {
                SetPropertyFormatting(value, nameof(JoinType));
            }
        }

        internal bool HasDirectJoinType => HasDirectPropertyFormatting(nameof(HasDirectJoinType));

		/// <summary>
		/// Returns the read-only state of this formatting object.
		/// </summary>
		public bool IsFixed
        {
            // Read-only exactly when the underlying bag is in direct-values mode.
            get { return UsesDirectValues; }
        }
        
        /// <summary>
        /// Clears all formatting that makes this formatting object read-only.
        /// </summary>
        public void Clean()
        {
            // Passing true keeps the flag while removing the formatting it guards.
            ClearFormattingPreservingFlag(true);
        }

        /// <summary>
        /// Resets all properties to default values.
        /// </summary>
        public void Reset()
        {
            // Goes through the virtual Clear, so the cached fill and Range are reset along with
            // the stored formatting.
            Clear();
        }

        internal static string LineFormatKey => "LineFormat";
        
        /// <summary>
        /// Overrides <see cref="DocumentModelBase.BaseKey"/>.
        /// </summary>
        protected internal override string BaseKey => LineFormatKey;

        internal float MiterJoinLimit {
            get => GetPropertyFormatting<float>(DefaultMiterJoinLimit, nameof(MiterJoinLimit));
            set
            {
                // Zero is allowed and only negative values throw.
                if (value < 0) throw new ArgumentOutOfRangeException(
                    LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(MiterJoinLimit)));
                SetPropertyFormatting(value, nameof(MiterJoinLimit));
            }
        }

        internal SolidColor Color
        {
            get { return _color; }
            set { _color = value; }
        }

        internal bool HasDirectFill => HasDirectFormatting(RootKey, nameof(FillFormat));

        /// <summary>
        /// Writes each effective value, inherited or default, as direct formatting, then does the
        /// same for the fill. Reading Fill here creates it if it was not cached yet.
        /// </summary>
        internal protected override void FixInheritedValues()
        {
            SetFormatting(nameof(Width), Width, DefaultWidth);
            SetFormatting(nameof(DashType), DashType, LineDashType.Solid);
            SetFormatting(nameof(CompoundType), CompoundType, CompoundLineType.Single);
            SetFormatting(nameof(Alignment), Alignment, PenAlignment.Center);
            SetFormatting(nameof(CapType), CapType, LineCapType.Flat);
            SetFormatting(nameof(JoinType), JoinType, DefaultJoinType);
            SetFormatting(nameof(MiterJoinLimit), MiterJoinLimit, DefaultMiterJoinLimit);
            Fill.FixInheritedValues();
        }

        private protected virtual void Clear()
        {
            // The cached fill is dropped so the next Fill access builds a fresh default instead of
            // returning stale state.
            _fillFormat = null;
            Range = (-1, -1);
            ClearFormatting();
        }

        // returns new FillFormat with type noFill
        private protected virtual FillFormat CreateDefaultFill()
        {
            return CreateFill(FillType.NoFill, ThemeColor2.Default);
        }

        private protected FillFormat CreateFill(FillType type, ThemeColor2 themeColor) 
        {
            // Both transparency arguments receive the same theme default, and the base color is
            // black.
            return new FillFormat(Store, RootKey, type, themeColor,
                ThemeDefaults.FillTransparency, ThemeDefaults.FillTransparency, System.Drawing.Color.Black,
                _isSchemeUsed, _isOfficeTheme, null, _isDefaultColor, FormattingKey);
        }

        private protected virtual void ValidateDashType(LineDashType dashType)
        {
            // Only Custom is rejected here. Subclasses may widen or narrow this through the
            // override.
            if (dashType == LineDashType.Custom)
            {
                throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message128, dashType.ToString(), null, nameof(ValidateDashType)));
            }
        }

        /// <summary>
        /// These defaults are virtual so that subclasses can change the fallback used by getters,
        /// FixInheritedValues and Clear together.
        /// </summary>
        private protected virtual float DefaultWidth => 0;
        private protected virtual LineJoinType DefaultJoinType => LineJoinType.Bevel;
        private protected virtual float DefaultMiterJoinLimit => 0;

        /// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="fmt"></param>
		/// <returns></returns>
		public override bool Equals(object fmt)
        {
            // Compares effective values, so an inherited value equals the same value set directly.
            var otherFmt = fmt as LineFormatBase;
            if (otherFmt == null)
            {
                return false;
            }
            if (Width != otherFmt.Width)
            {
                return false;
            }
            if (DashType != otherFmt.DashType)
            {
                return false;
            }
            if (CompoundType != otherFmt.CompoundType)
            {
                return false;
            }
            if (Alignment != otherFmt.Alignment)
            {
                return false;
            }
            if (CapType != otherFmt.CapType)
            {
                return false;
            }
            if (JoinType != otherFmt.JoinType)
            {
                return false;
            }
            // A fill set directly on only one side makes the two unequal. Fills are compared only
            // when both sides set them directly.
            if (HasDirectFill != otherFmt.HasDirectFill)
            {
                return false;
            }
            if (HasDirectFill)
            {
                if (!Fill.Equals(otherFmt.Fill))
                {
                    return false;
                }
            }
            return true;
        }

		public override int GetHashCode()
        {
            return HashHelper.Combine(Width, DashType, CompoundType, Alignment, 
                CapType, JoinType, Fill);
        }
    }
}
