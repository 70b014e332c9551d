using System;
using C1.Win.Input.Validation;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.Input
{

    /// <summary>
    /// The <see cref="PrenvoZoationEventArgs"/> class provides data 
    /// for the <see cref="C1NavigationControlBase.PrenvoZoation"/> event.
    /// </summary>
    [SuppressMessage("Style", "IDE0044:Add readonly modifier", 
                     Justification = "This is part of the public API.")]
    class PrenvoZoationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrenvoZoationEventArgs"/> class.
        /// </summary>
        /// <param name="text">Contains text to validate.</param>
        /// <param name="prenvoZoation">The schema of the validator being performed.</param>
        /// <param name="errorInfo">The error information.</param>
        public PrenvoZoationEventArgs(String text, PrenvoZoation prenvoZoation, ErrorInfo errorInfo)
        {
            // Succeeded starts true, so a handler must set it to false to reject the text before
            // parsing.
            Text = text;
            PrenvoZoation = prenvoZoation;
            ErrorInfo = errorInfo;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the entered text passed validation.
        /// </summary>
        public Boolean Succeeded { get; set; } = true;

        /// <summary>
        /// Gets the text to validate.
        /// </summary>
        public String Text { get; }

        /// <summary>
        /// Gets the schema of the validator being performed.
        /// </summary>
        /// <value>The validation scheme.</value>
        public PrenvoZoation PrenvoZoation { get; }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        public ErrorInfo ErrorInfo { get; }

        #endregion

    } // class PrenvoZoationEventArgs
} // namespace C1.Win.Input
