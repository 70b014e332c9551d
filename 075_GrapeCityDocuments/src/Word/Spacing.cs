using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of spacing attributes of a paragraph.
    /// </summary>
    public class Spacing : FormattingBag
    {
        internal Spacing(IFormattingSource2 bag, string rootKey) :
            base(bag, rootKey)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add white space between adjacent paragraph characters
        /// when switching between ASCII and East Asian characters.
        /// </summary>
        public bool AddSpaceBetweenFarEastAndAlpha
        {
            // Defaults to true, so space between East Asian and Latin text is added unless
            // something sets it to false.
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectAddSpaceBetweenFarEastAndAlpha
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectAddSpaceBetweenFarEastAndAlpha)); }
        }
        internal bool DirectAddSpaceBetweenFarEastAndAlpha
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to add white space between adjacent paragraph characters
        /// when switching between East Asian and numeric characters.
        /// </summary>
        public bool AddSpaceBetweenFarEastAndDigit
        {
            get { return GetPropertyFormatting<bool>(true); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectAddSpaceBetweenFarEastAndDigit
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectAddSpaceBetweenFarEastAndDigit)); }
        }
        internal bool DirectAddSpaceBetweenFarEastAndDigit
        {
            get { return GetDirectPropertyFormatting<bool>(true); }
        }

        /// <summary>
        /// Gets or sets the value of the spacing between lines of text.
        /// </summary>
        public float LineSpacing
        {
            // The default depends on the rule: 1 when LineSpacingRule is Auto, otherwise 12. With
            // no value set, Auto gives 1 and any other rule gives 12.
            get { return GetPropertyFormatting<float>(LineSpacingRule == LineSpacingRule.Auto ? 1f : 12f); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectLineSpacing
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectLineSpacing)); }
        }
        internal float DirectLineSpacing
        {
            get
            {
                // Uses the same rule-dependent default as LineSpacing, and the rule is the
                // effective one, not just the direct one. A rule inherited from a style can
                // therefore change this default.
                return GetDirectPropertyFormatting<float>
                    (LineSpacingRule == LineSpacingRule.Auto ? 1f : 12f);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the line spacing rule of the paragraph.
        /// </summary>
        public LineSpacingRule LineSpacingRule
        {
            // Auto is the default rule, which gives a default LineSpacing of 1.
            get { return GetPropertyFormatting<LineSpacingRule>(LineSpacingRule.Auto); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectLineSpacingRule
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectLineSpacingRule)); }
        }
        internal LineSpacingRule DirectLineSpacingRule
        {
            get { return GetDirectPropertyFormatting<LineSpacingRule>(LineSpacingRule.Auto); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to suppress space between paragraphs of the same style.
        /// </summary>
        public bool NoSpaceBetweenParagraphsOfSameStyle
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        /// <summary>
        /// Hides the base HasAnyFormatting, but it only checks the direct
        /// NoSpaceBetweenParagraphsOfSameStyle flag.
        /// </summary>
        internal bool HasDirectNoSpaceBetweenParagraphsOfSameStyle
        {
            get { return HasDirectPropertyFormatting("HasDirectNoSpaceBetweenParagraphsOfSameStyle"); }
        }
        internal bool DirectNoSpaceBetweenParagraphsOfSameStyle
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets the number of character lines to automatically space after the paragraph 
        /// based on the line pitch of the document grid.
        /// </summary>
        public float LineUnitAfter
        {
            // Zero when unset; LineUnitBefore also defaults to zero.
            get { return GetPropertyFormatting<float>(0); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectLineUnitAfter
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectLineUnitAfter)); }
        }
        internal float DirectLineUnitAfter
        {
            get { return GetDirectPropertyFormatting<float>(0); }
        }

        /// <summary>
        /// Gets or sets the number of character lines to automatically space before the paragraph based on 
        /// the line pitch of the document grid.
        /// </summary>
        public float LineUnitBefore
        {
            get { return GetPropertyFormatting<float>(0); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectLineUnitBefore
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectLineUnitBefore)); }
        }
        internal float DirectLineUnitBefore
        {
            get { return GetDirectPropertyFormatting<float>(0); }
        }

        /// <summary>
        /// Gets or sets the amount of space after the paragraph.
        /// </summary>
        public float SpaceAfter
        {
            get { return GetPropertyFormatting<float>(0); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectSpaceAfter
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectSpaceAfter)); }
        }
        internal float DirectSpaceAfter
        {
            get { return GetDirectPropertyFormatting<float>(0); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the paragraph is followed by the automatically determined amount of spacing.
        /// </summary>
        public bool SpaceAfterAuto
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectSpaceAfterAuto
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectSpaceAfterAuto)); }
        }
        internal bool DirectSpaceAfterAuto
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Gets or sets the amount of spacing before the paragraph.
        /// </summary>
        public float SpaceBefore
        {
            get { return GetPropertyFormatting<float>(0); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectSpaceBefore
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectSpaceBefore)); }
        }
        internal float DirectSpaceBefore
        {
            get { return GetDirectPropertyFormatting<float>(0); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the paragraph is preceded by the automatically determined amount of spacing.
        /// </summary>
        public bool SpaceBeforeAuto
        {
            get { return GetPropertyFormatting<bool>(false); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectSpaceBeforeAuto
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectSpaceBeforeAuto)); }
        }
        internal bool DirectSpaceBeforeAuto
        {
            get { return GetDirectPropertyFormatting<bool>(false); }
        }

        /// <summary>
        /// Clears the formatting of the Spacing object.
        /// </summary>
        public override void ClearFormatting()
        {
            // Only the base store entries are cleared here; Spacing keeps no other state.
            base.ClearFormatting();
        }

        internal Spacing Clone(IFormattingSource2 bag, string rootKey)
        {
            var ret = new Spacing(bag, rootKey);
            // Formatting is copied into the target bag, and the new Spacing reads from it under
            // rootKey.
            CopyFormattingsTo(bag);
            return ret;
        }
    }
}
