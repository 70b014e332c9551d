using System;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
    /// <summary>
    /// This class specifies the sheet name validation exception.
    /// </summary>
    public class SheetNameValidationException : GrapeCity.QuaveRen.Rendering.Tools.ValidationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetNameValidationException"/> class using specified parameters.
        /// </summary>
        public SheetNameValidationException(string message, ErrorCodes errorCode, string propertyName)
            : base(message)
        {
            // The code and property name are stored in the Data dictionary as strings, and
            // ErrorCode is parsed back from it.
            this.Data["ErrorCode"] = errorCode.ToString();
            this.Data["PropertyName"] = propertyName;
        }

        /// <summary>
        /// Specifies error code.
        /// </summary>
        public ErrorCodes ErrorCode
        {
            get
            {
                // This parse throws if the "ErrorCode" entry was removed from Data or replaced
                // with text that is not an ErrorCodes name.
                return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), this.Data["ErrorCode"].ToString());
            }
        }
    }
}
