using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
    /// <summary>
    /// Represents the custom placeholder settings.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CustomPlaceholderConverter))]
    internal class CustomPlaceholder : ICloneable, ISerializable
    {
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPlaceholder" /> class.
        /// </summary>
        public CustomPlaceholder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPlaceholder" /> class with the
        /// specified placeholder value, optionality, lookup Chars, case-sensitivity and exclusivity settings.
        /// </summary>
        /// <param name="placeholder">The special character used as a user-defined placeholder.</param>
        /// <param name="optionalPlace">Indicates whether the character is optional and can be omitted.</param>
        /// <param name="lookupChars">The string representation of the list of characters matching the placeholder (see
        /// also <see cref="P:C1.Win.Input.Validation.CustomPlaceholder.Excluding" />).</param>
        /// <param name="caseSensitive">Indicates whether string comparisons are case-sensitive.</param>
        /// <param name="excluding">Indicates whether the LookupChars are interpreted
        /// as allowed or disallowed characters.</param>
        public CustomPlaceholder(char placeholder, bool optionalPlace, string lookupChars, bool caseSensitive,
            bool excluding)
        {
            // Placeholder is stored without checks, so any char, including one that is also listed
            // in LookupChars, is accepted.
            Placeholder = placeholder;
            Optional = optionalPlace;
            // LookupChars may be null or empty; this class stores it unchanged and leaves their
            // meaning to the code that reads it.
            LookupChars = lookupChars;
            CaseSensitive = caseSensitive;
            Excluding = excluding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPlaceholder" /> class with the
        /// specified placeholder value, optionality, lookup Chars, case-sensitivity and exclusivity settings.
        /// </summary>
        /// <param name="placeholder">The special character used as a user-defined placeholder.</param>
        /// <param name="optionalPlace">Indicates whether the character is optional and can be omitted.</param>
        /// <param name="lookupChars">The string representation of the list of characters matching the placeholder (see
        /// also <see cref="P:C1.Win.Input.Validation.CustomPlaceholder.Excluding" />).</param>
        /// <param name="caseSensitive">Indicates whether string comparisons are case-sensitive.</param>
        /// <param name="excluding">Indicates whether the LookupChars are interpreted
        /// as allowed or disallowed characters.</param>
        public CustomPlaceholder(int placeholder, bool optionalPlace, string lookupChars, bool caseSensitive, bool excluding)
        {
            // The cast keeps only the low 16 bits, so a value above 0xFFFF wraps; for example
            // 0x10041 becomes 0x0041.
            Placeholder = (char)placeholder;
            Optional = optionalPlace;
            LookupChars = lookupChars;
            CaseSensitive = caseSensitive;
            Excluding = excluding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPlaceholder" /> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data.</param>
        /// <param name="context">The <see cref="StreamingContext" /> that contains contextual information
        /// about the source or destination.</param>
        protected CustomPlaceholder(SerializationInfo info, StreamingContext context)
        {
            // The entry names read here must match those written in GetObjectData, or
            // deserialization throws for a missing entry.
            Placeholder = info.GetChar("Placeholder");
            Optional = info.GetBoolean("Optional");
            // GetString returns null when LookupChars was serialized as null, so the deserialized
            // object can hold a null LookupChars.
            LookupChars = info.GetString("LookupChars");
            CaseSensitive = info.GetBoolean("CaseSensitive");
            Excluding = info.GetBoolean("Excluding");
        }

        #endregion

        #region ISerializable implementation

        /// <summary>
        /// Implements <see cref="M:System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo,System.Runtime.Serialization.StreamingContext)"/> interface.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data.</param><param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These names form the stored format read back by the serialization constructor;
            // renaming one breaks reading data written before the rename.
            info.AddValue("Placeholder", Placeholder);
            info.AddValue("Optional", Optional);
            // A null LookupChars is written as-is; no empty-string substitution happens here.
            info.AddValue("LookupChars", LookupChars);
            info.AddValue("CaseSensitive", CaseSensitive);
            info.AddValue("Excluding", Excluding);
        }

        #endregion

        #region Implements ICloneable

        /// <summary>
        /// Returns a clone of the custom placeholder.
        /// </summary>
        /// <returns>Clone of the custom placeholder.</returns>
        object ICloneable.Clone()
        {
            // The clone shares the LookupChars string reference, which is harmless because strings
            // are immutable; any future reference-type field would need its own copy here.
            return new CustomPlaceholder(Placeholder, Optional, LookupChars, CaseSensitive, Excluding);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the special character used as a user-defined placeholder.
        /// </summary>
        [C1Description("CustomPlaceholder.Placeholder", "The special character used as a user-defined placeholder.")]
        public char Placeholder { get; set; }

        /// <summary>
        /// Indicates whether the character is optional and can be omitted.
        /// </summary>
        [C1Description("CustomPlaceholder.Optional", "Indicates whether the character is optional and can be omitted.")]
        [DefaultValue(false)]
        public bool Optional { get; set; }

        /// <summary>
        /// Gets or sets the string representation of the list of characters matching the placeholder.
        /// </summary>
        [C1Description("CustomPlaceholder.LookupChars", "The string representation of the list of characters matching the placeholder (see also Excluding).")]
        public string LookupChars { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether string comparisons are case-sensitive.
        /// </summary>
        [C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
        [DefaultValue(false)]
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// Indicates whether the LookupChars are interpreted as allowed or disallowed characters.
        /// </summary>
        [C1Description("CustomPlaceholder.Excluding", " Indicates whether the LookupChars are interpreted as allowed or disallowed characters.")]
        [DefaultValue(false)]
        public bool Excluding { get; set; }

        #endregion
    }
}
