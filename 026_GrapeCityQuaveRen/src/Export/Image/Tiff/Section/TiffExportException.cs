using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
    /// <summary>
    /// An exception thrown when a Tiff emitter has encountered a problem.
    /// </summary>
    [Serializable]
    public class TiffExportException : ApplicationException
    {
        /// <summary>
        /// Constructs a new exception with the specified message.
        /// </summary>
        /// <param name="message">Message of the exception</param>
        public TiffExportException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception</param>
        public TiffExportException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Constructs a new exception.
        /// </summary>
        /// <param name="info">An object that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">An object that describes the source or destination of the serialized stream specified by <i>info.</i></param>
        public TiffExportException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
