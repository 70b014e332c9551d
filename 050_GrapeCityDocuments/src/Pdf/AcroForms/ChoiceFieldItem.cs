using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    /// <summary>
    /// Represents a choice for a choice field. For details, see the documentation of the Opt
    /// entry of the choice field's dictionary.
    /// </summary>
    internal class ChoiceFieldItem
    {
        private string _text;
        private string _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoiceFieldItem"/> class.
        /// </summary>
        public ChoiceFieldItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoiceFieldItem"/> class.
        /// </summary>
        /// <param name="text">The value of the <see cref="Text"/> property.</param>
        public ChoiceFieldItem(string text)
        {
            this._text = text;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoiceFieldItem"/> class.
        /// </summary>
        /// <param name="text">The value of the <see cref="Text"/> property.</param>
        /// <param name="value">The value of the <see cref="Value"/> property.</param>
        public ChoiceFieldItem(string text, string value)
        {
            this._text = text;
            this._value = value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetExportValue()
        {
            // Returns the export value, which is Value when it is non-empty and otherwise Text.
            // For example, ("Red", "") exports "Red" and ("Red", "R") exports "R". If both are
            // empty or null, Text is returned as it is.
            return !string.IsNullOrEmpty(_value) ? _value : _text;
        }

        /// <summary>
        /// Clones a an instance.
        /// </summary>
        /// <returns>The new instance that's identical with this instance.</returns>
        public ChoiceFieldItem Clone()
        {
            // Both fields are strings, so copying the references yields an independent item.
            return new ChoiceFieldItem(this._text, this._value);
        }

        /// <summary>
        /// The text string entry.
        /// </summary>
        public string Text
        {
            get => _text;
            set => _text = value;
        }

        /// <summary>
        /// The value entery.
        /// </summary>
        public string Value
        {
            get => _value;
            set => _value = value;
        }
    }
}
