using System;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// The exception that is thrown in case of invalid arguments when initializing the
    /// <see cref="FormattedTextReportItem"/> object.
    /// </summary>
    [Serializable]
    public class FormattedTextException : XmlException
    {
        /// <summary>
        /// Shared by every instance and read when building the red error block, so a value set
        /// through SpecifyErrorMessage applies to all later renders.
        /// </summary>
        internal static string ErrorMessage { get; set; } = GrapeCity.QuaveRen.Rendering.Properties.Resources.HtmlBodyNodeNotFound;

        /// <summary>
        /// Specifies the localized error message which is shown instead of report item content if it can't be properly rendered.
        /// </summary>
        /// <param name="errorMessage">The contents of the error message</param>
        public static void SpecifyErrorMessage(string errorMessage)
        {
            // Null, empty or whitespace-only input is ignored, so the previous message stays in
            // place.
            if (!string.IsNullOrWhiteSpace(errorMessage))
                ErrorMessage = errorMessage;
        }

        internal FormattedTextException() {}
        /// <summary>
        /// Keeps the inner exception's text as the base message, although Message below always
        /// returns ErrorMessage.
        /// </summary>
        internal FormattedTextException(Exception e) : base(e.Message, e) { }

        /// <summary>
        /// Gets the error message according to culture being used.
        /// </summary>
        public override string Message => ErrorMessage;
    }
}
