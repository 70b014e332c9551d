using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the formatting properties for a run or a paragraph.
    /// </summary>		
    public class EastAsianLayout : FormattingBag
    {
        internal EastAsianLayout(IFormattingSource2 rangeState, string formattingKey) : base(rangeState, formattingKey)
        {
        }

        internal EastAsianLayout(IFormattingSource2 rangeState, string formattingKey, params string[] formattingKeys) : base(rangeState, formattingKey, formattingKeys)
        {
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the text has two lines in one.
        /// </summary>
        public bool TwoLinesInOne
        {
            get
            {
                return GetPropertyFormatting(false);
            }
            set
            {
                // Turning the flag off also drops the direct bracket setting, because brackets
                // have no meaning without two lines in one.
                SetPropertyFormatting(value);
                if (!value)
                    RemoveDirectFormatting(nameof(TwoLinesInOneBrackets));
            }
        }

        /// <summary>
        /// Gets or sets a value that represents how the brackets are displayed around the text in a two lines in one formatted text.
        /// </summary>
        public TwoLinesInOneBrackets TwoLinesInOneBrackets
        {
            get
            {
                return GetPropertyFormatting(TwoLinesInOneBrackets.None);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets whether the text is rotated 90 degrees when the vertical even (eVert) element is present.
        /// </summary>
        public bool HorizontalInVertical
        {
            get
            {
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
                // Turning the flag off also drops the direct FitVerticalInLine setting, which
                // depends on this flag.
                if (!value)
                    RemoveDirectFormatting(nameof(FitVerticalInLine));
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether the text is to be fit into a line of the text.
        /// </summary>
        /// <remarks>This element specifies whether East Asian and non-Complex Script typeface style vertical glyph forms are to be fit into individual lines of text when used in a region of text that has vertical lines.</remarks>	 
        public bool FitVerticalInLine
        {
            get
            {
                return GetPropertyFormatting(false);
            }
            set
            {
                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or set the identifier.
        /// </summary>        
        public int Id
        {
            get
            {
                // Read only from direct formatting, so Id is never inherited and is 0 when it has
                // not been set.
                return GetDirectFormatting("Id", 0);
            }
            set
            {
                SetPropertyFormattingEx(value, 0);
            }
        }

        internal EastAsianLayout Create(IFormattingSource2 rangeState, string formattingKey)
        {
            var ret = new EastAsianLayout(rangeState, formattingKey);
            CopyFormattingsTo(rangeState);
            return ret;
        }

        internal override object GetFormattingSource(string strProp)
        {
            if (strProp == nameof(Id))
            {
                // Id resolves to this object only when it is set directly here; otherwise no
                // source is reported, which keeps it from being inherited.
                return HasDirectFormatting(nameof(Id)) ? this : null;
            }
            return base.GetFormattingSource(strProp);
        }

        internal bool HasDirectTwoLinesInOne => HasDirectPropertyFormatting(nameof(HasDirectTwoLinesInOne));

        internal bool HasDirectTwoLinesInOneBrackets => HasDirectPropertyFormatting(nameof(HasDirectTwoLinesInOneBrackets));

        internal bool HasDirectHorizontalInVertical => HasDirectPropertyFormatting(nameof(HasDirectHorizontalInVertical));

        internal bool HasDirectFitVerticalInLine => HasDirectPropertyFormatting(nameof(HasDirectFitVerticalInLine));

        /// <summary>
        /// Only the direct two-lines-in-one flag is checked, so other direct settings alone do not
        /// make this true.
        /// </summary>
        internal bool DirectTwoLinesInOne => GetDirectPropertyFormatting(false, "DirectTwoLinesInOne");

        internal TwoLinesInOneBrackets DirectTwoLinesInOneBrackets => GetDirectPropertyFormatting(TwoLinesInOneBrackets.None);

        internal bool DirectHorizontalInVertical => GetDirectPropertyFormatting(false);

        internal bool DirectFitVerticalInLine => GetDirectPropertyFormatting(false);

    }


}
