using System;
using C1.Win.Input.Validation;

namespace C1.Win.Input
{

    /// <summary>
    /// Provides data for the <see cref="C1NavigationControlBase.ValidationError"/> event.
    /// </summary>
    class ValidationErrorEventArgs : EventArgs
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorEventArgs"/> class.
        /// </summary>
        /// <param name="reason">The reason of the error.</param>
        /// <param name="text">The text that caused the error.</param>
        /// <param name="value">The value that caused the error.</param>
        /// <param name="errorInfo">The error information.</param>
        internal ValidationErrorEventArgs(ErrorReason reason, string text, object value, ErrorInfo errorInfo)
        {
            // All values are captured at construction and are read-only, so handlers can inspect
            // but not correct the failing input.
            Reason = reason;
            Text = text;
            Value = value;
            ErrorInfo = errorInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the reason of the error that occurred during parsing or validation.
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

        /// <summary>
        /// Gets the error information.
        /// </summary>
        public ErrorInfo ErrorInfo { get; }

        #endregion

    }
}
