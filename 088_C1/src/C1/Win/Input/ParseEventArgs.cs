using System;
using C1.Win.Input.Validation;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.Input
{

    /// <summary>
    /// The <see cref="ParseEventArgs"/> class provides data for the 
    /// <see cref="C1NavigationControlBase.Parse"/> event.
    /// </summary>
    /// 
    [SuppressMessage("Style", "IDE0044:Add readonly modifier", 
                     Justification = "This is part of the public API.")]
    class ParseEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Not readonly because Value's setter replaces it; the IDE0044 suppression above covers
        /// this class.
        /// </summary>
        private object _value;
        private readonly IMaskFormatter _maskFormatter;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseEventArgs"/> class.
        /// </summary>
        /// <param name="text">Contains text to parse.</param>
        /// <param name="destinationType">The requested type of the <see cref="Value"/>.</param>
        /// <param name="value">The value from parser.</param>
        /// <param name="errorInfo">Parse error information.</param>
        /// <param name="parseInfo">Parse information.</param>
        /// <param name="maskFormatter">The formatter that supplies the culture.</param>
        internal ParseEventArgs(string text, Type destinationType, object value, ErrorInfo errorInfo, 
                                ParseInfo parseInfo, IMaskFormatter maskFormatter)
        {
            Text = text;
            DestinationType = destinationType;
            _value = value;
            ErrorInfo = errorInfo;
            ParseInfo = parseInfo;
            this._maskFormatter = maskFormatter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether parsing was performed successfully.
        /// </summary>
        public Boolean Succeeded { get; set; } = true;

        /// <summary>
        /// Gets a value with a text to parse.
        /// </summary>
        public String Text { get; }

        /// <summary>
        /// Gets the requested type of the <see cref="Value"/>.
        /// </summary>
        public Type DestinationType { get; }

        /// <summary>
        /// Gets or sets the value from parser.
        /// </summary>
        public Object Value
        {
            get => _value;
            set
            {
                // Reference comparison, so assigning the same boxed object again skips conversion,
                // while an equal value in a different box is still converted.
                if (value != _value)
                {
                    // Null and DBNull are both stored as DBNull.Value, so handlers reading Value
                    // never see a plain null after setting one.
                    if (ValueHelper.IsNullOrDBNull(value))
                        _value = DBNull.Value;
                    else if (value.GetType().Equals(DestinationType) || DestinationType.Equals(typeof(Object)))
                        _value = value;
                    else
                        _value = ObjectExtensions.ConvertValue(value, DestinationType, _maskFormatter.CultureInfo);
                }
            }
        }

        /// <summary>
        /// Gets the parse error information.
        /// </summary>
        public ErrorInfo ErrorInfo { get; }

        /// <summary>
        /// Gets the parse information.
        /// </summary>
        public ParseInfo ParseInfo { get; }

        #endregion

    } // class ParseEventArgs
} // namespace C1.Win.Input
