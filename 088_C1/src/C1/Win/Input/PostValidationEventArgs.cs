using System;
using C1.Win.Input.Validation;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.Input
{

    /// <summary>
    /// The <see cref="PostValidationEventArgs"/> class provides data 
    /// for the <see cref="C1NavigationControlBase.PostValidation"/> event.
    /// </summary>
    [SuppressMessage("Style", "IDE0044:Add readonly modifier", 
                     Justification = "This is part of the public API.")]
    class PostValidationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PostValidationEventArgs"/> class.
        /// </summary>
        /// <param name="value">A value to validate.</param>
        /// <param name="postValidation">The schema of the validator being performed.</param>
        /// <param name="errorInfo">The error information.</param>
        public PostValidationEventArgs(Object value, PostValidation postValidation, ErrorInfo errorInfo)
        {
            // Succeeded starts true, so a handler must set it to false to reject the value.
            Value = value;
            PostValidation = postValidation;
            ErrorInfo = errorInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating whether the value passed validation.
        /// </summary>
        public Boolean Succeeded { get; set; } = true;

        /// <summary>
        /// Gets a value to validate.
        /// </summary>
        public Object Value { get; }

        /// <summary>
        /// Gets the schema of the validator being performed.
        /// </summary>
        public PostValidation PostValidation { get; }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        public ErrorInfo ErrorInfo { get; }

        #endregion

    }
}
