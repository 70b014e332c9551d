using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of endnote properties.
    /// </summary>
    public class EndnoteOptions
    {
        private int? _location;
        private int? _numberStyle;
        private int? _numberingRule;
        private ushort? _startingNumber;
        private string _customNumberStyle;

        /// <summary>
        /// Null for the document-level options; set for options that inherit any value they do not
        /// store themselves.
        /// </summary>
        private EndnoteOptions _parent;
        private readonly DocumentBase _document;

        /// <summary>
        /// Initializes a new instance of the <see cref="EndnoteOptions"/> class.
        /// </summary>
        internal EndnoteOptions(DocumentBase document)
        {
            _document = document;
        }

        internal EndnoteOptions(EndnoteOptions parent)
        {
            _document = parent._document;
            _parent = parent;
        }

        /// <summary>
        /// Gets or sets the location of endnotes with relation to the text.
        /// </summary>
        public EndnoteLocation Location
        {
            // Each getter falls back in order: own stored value, then the parent's resolved value,
            // then a fixed default. Here the default is EndOfDocument.
            get => _location.HasValue ? (EndnoteLocation)_location.Value : _parent?.Location ?? EndnoteLocation.EndOfDocument;
            set => _location = (int)value;
        }

        /// <summary>
        /// Gets or sets the symbols or character to be used as the endnote marker.
        /// </summary>
        public NumberStyle NumberStyle
        {
            // The endnote default is LowerRoman, unlike the Decimal default for footnotes.
            get => _numberStyle.HasValue ? (NumberStyle)_numberStyle.Value : _parent?.NumberStyle ?? NumberStyle.LowerRoman;
            set => _numberStyle = (int)value;
        }

        /// <summary>
        /// Gets or sets the numbering rule for the endnotes in this document.
        /// </summary>
        public EndnoteNumberingRule NumberingRule
        {
            get => _numberingRule.HasValue ? (EndnoteNumberingRule)_numberingRule.Value : _parent?.NumberingRule ?? EndnoteNumberingRule.Continuous;
            set => _numberingRule = (int)value;
        }

        /// <summary>
        /// Gets or sets the beginning endnote marker for the first endnote in the scope of this element.
        /// </summary>
        public ushort StartingNumber
        {
            // With no value anywhere in the chain, numbering starts at 1.
            get => _startingNumber ?? _parent?.StartingNumber ?? 1;
            set => _startingNumber = value;
        }

        /// <summary>
        /// Gets or sets the custom endnote number format is used when the NumberStyle type isSpecialNumberStyle.Custom.
        /// </summary>
        [Navigation]
        public string CustomNumberStyle
        {
            // An empty string is treated as unset and defers to the parent, yet
            // HasCustomNumberStyle reports true for it.
            get => !String.IsNullOrEmpty(_customNumberStyle) ? _customNumberStyle : _parent?.CustomNumberStyle;
            set => _customNumberStyle = value;
        }

        /// <summary>
        /// Resets all properties.
        /// </summary>
        public void ClearFormatting()
        {
            // Clearing only drops local values; the getters then return the parent's values or the
            // defaults.
            _customNumberStyle = null;
            _location = null;
            _numberingRule = null;
            _numberStyle = null;
            _startingNumber = null;
        }

        internal DocumentBase Document => _document;

        /// <summary>
        /// The clone keeps the same parent, not a copy of it, so later changes to the parent still
        /// show through the clone.
        /// </summary>
        internal EndnoteOptions Clone()
        {
            EndnoteOptions options = null;
            if (_parent == null)
                options = new EndnoteOptions(Document);
            else
                options = new EndnoteOptions(_parent);
            CopyTo(options);
            return options;
        }

        /// <summary>
        /// Copies the raw local fields, not the resolved values, so inherited values stay inherited
        /// on the target.
        /// </summary>
        internal void CopyTo(EndnoteOptions opt)
        {
            opt._customNumberStyle = _customNumberStyle;
            opt._location = _location;
            opt._numberingRule = _numberingRule;
            opt._numberStyle = _numberStyle;
            opt._startingNumber = _startingNumber;
        }

        internal bool HasLocation => _location != null;
        internal bool HasNumberStyle => _numberStyle != null;
        internal bool HasNumberingRule => _numberingRule != null;
        internal bool HasStartingNumber => _startingNumber != null;
        internal bool HasCustomNumberStyle => _customNumberStyle != null;
    }
}
