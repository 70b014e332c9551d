using System;
using System.ComponentModel;

namespace C1.Win.Input
{

    /// <summary>
    /// The exception thrown when a validation error occurs and the 
    /// <see cref="C1NavigationControlBase.Validating"/> event is handled,
    /// see information in <see cref="ErrorReason"/> type.
    /// </summary>
    /// <example>
    /// <para>See examples in the <see cref="C1MaskedProvider"/> class and
    /// <see cref="C1MaskedEdit"/> control constructors.</para>
    /// </example>
    [Serializable]
    class ValidationException : ApplicationException
    {

        #region Constructors

        /// <summary>
        /// Only this internal constructor fills Sender, Text and Value; exceptions built any other
        /// way leave them null.
        /// </summary>
        internal ValidationException(object sender, ErrorReason reason, string text, object value, 
                                     string message, Exception innerException) : 
            base(message, innerException)
        {
            Sender = sender;
            Reason = reason;
            Text = text;
            Value = value;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException()
        {
            // The public constructors exist for standard exception patterns and always report
            // ErrorReason.None.
            Reason = ErrorReason.None;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// </summary>
        /// <param name="message">The exception error message.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException(string message) :
            base(message)
        {
            Reason = ErrorReason.None;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// </summary>
        /// <param name="message">The exception error message.</param>
        /// <param name="innerException">The inner exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationException(string message, Exception innerException) :
            base(message, innerException)
        {
            Reason = ErrorReason.None;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationException"/> class.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The source and destination of the exception.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ValidationException(System.Runtime.Serialization.SerializationInfo info, 
                                      System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
            // Sender, Text and Value are not read back from the serialization info and Reason is
            // reset to None, so they are lost after deserialization.
            Reason = ErrorReason.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the control to which this exception refers.
        /// </summary>
        public object Sender { get; }

        /// <summary>
        /// Gets the reason of the validation error.
        /// </summary>
        public ErrorReason Reason { get; }

        /// <summary>
        /// Gets the text that caused the error.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the value that caused the error.
        /// </summary>
        public object Value { get; }

        #endregion

    } // class ValidationException
} // namespace C1.Win.Input
