using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of footnote properties.
    /// </summary>
    public class FootnoteOptions
    {
        private int? _location;
        private int? _numberStyle;
        private int? _numberingRule;
        private ushort? _startingNumber;
        private string _customNumberStyle;
        private int? _layoutColumns;

        private FootnoteOptions _parent;
        private readonly DocumentBase _document;

        /// <summary>
        /// Initializes a new instance of the <see cref="FootnoteOptions"/> class.
        /// </summary>
        internal FootnoteOptions(DocumentBase document)
        {
            _document = document;
        }

        internal FootnoteOptions(FootnoteOptions parent)
        {
            _document = parent._document;
            _parent = parent;
        }

        /// <summary>
        /// Gets or sets the foot location of footnotes with relation to the text.
        /// </summary>
        public FootnoteLocation Location
        {
            // The footnote default location is BottomOfPage.
            get => _location.HasValue ? (FootnoteLocation)_location.Value : _parent?.Location ?? FootnoteLocation.BottomOfPage;
            set => _location = (int)value;
        }

        /// <summary>
        /// Gets or sets the symbols or character to be used as the footnote marker.
        /// </summary>
        public NumberStyle NumberStyle
        {
            get => _numberStyle.HasValue ? (NumberStyle)_numberStyle.Value : _parent?.NumberStyle ?? NumberStyle.Decimal;
            set => _numberStyle = (int)value;
        }

        /// <summary>
        /// Gets or sets the numbering rule for the footnotes in this document.
        /// </summary>
        public FootnoteNumberingRule NumberingRule
        {
            get => _numberingRule.HasValue ? (FootnoteNumberingRule)_numberingRule.Value : _parent?.NumberingRule ?? FootnoteNumberingRule.Continuous;
            set => _numberingRule = (int)value;
        }

        /// <summary>
        /// Gets or sets the beginning footnote marker for the first footnote in the scope of this element.
        /// </summary>
        public ushort StartingNumber
        {
            get => _startingNumber ?? _parent?.StartingNumber ?? 1;
            set => _startingNumber = value;
        }

        /// <summary>
        /// Gets or sets the custom footnote number format is used when the NumberStyle type isSpecialNumberStyle.Custom.
        /// </summary>
        [Navigation]
        public string CustomNumberStyle
        {
            get => !String.IsNullOrEmpty(_customNumberStyle) ? _customNumberStyle : _parent?.CustomNumberStyle;
            set => _customNumberStyle = value;
        }

        /// <summary>
        /// Specifies the number of different lengths to which footnotes can flow in the footnote section of the page.
        /// </summary>
        /// <remarks>
        /// If this value is zero, footnotes may flow horizontally across the entire bottom section of the page.
        /// If this value is one, footnotes  will be constrained to one horizontal region, with text flow from top to bottom. If more, then there will be multiple such regions.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is negative.</exception>
        public int LayoutColumns
        {
            // Document-level options have no parent and always report 0; test mode also forces 0.
            get
            {
                if (BrabeVelDocument.TestMode) return 0;
                if (_parent == null) return 0;
                // Columns do not inherit from the parent; an unset value reads as 0.
                return _layoutColumns ?? 0;
            }
            set
            {
                // Silently ignored on options without a parent, so a value set at document level
                // is never stored.
                if (_parent == null) return;
                // Zero is allowed and means footnotes span the whole bottom of the page, as the
                // remarks state.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message012, null, null, nameof(LayoutColumns)));
                _layoutColumns = value;
            }
        }

        /// <summary>
        /// Resets all properties.
        /// </summary>
        public void ClearFormatting()
        {
            _customNumberStyle = null;
            _location = null;
            _numberingRule = null;
            _numberStyle = null;
            _startingNumber = null;
            _layoutColumns = null;
        }

        internal DocumentBase Document => _document;

        /// <summary>
        /// The clone shares the same parent rather than copying it, so inherited values keep
        /// following that parent.
        /// </summary>
        internal FootnoteOptions Clone()
        {
            FootnoteOptions options = null;
            if (_parent == null)
                options = new FootnoteOptions(Document);
            else
                options = new FootnoteOptions(_parent);
            CopyTo(options);
            return options;
        }

        /// <summary>
        /// Raw fields are copied, bypassing the setter, so the no-parent and negative checks are
        /// not applied to the target.
        /// </summary>
        internal void CopyTo(FootnoteOptions opt)
        {
            opt._customNumberStyle = _customNumberStyle;
            opt._location = _location;
            opt._numberingRule = _numberingRule;
            opt._numberStyle = _numberStyle;
            opt._startingNumber = _startingNumber;
            opt._layoutColumns = _layoutColumns;
        }

        internal bool HasLocation => _location != null;
        internal bool HasNumberStyle => _numberStyle != null;
        internal bool HasNumberingRule => _numberingRule != null;
        internal bool HasStartingNumber => _startingNumber != null;
        internal bool HasCustomNumberStyle => _customNumberStyle != null;
        internal bool HasLayoutColumns => _layoutColumns != null;
    }
}
