using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Export.Image.Tiff.Section
{
    /// <summary>
    /// Tiff export specific exception.
    /// </summary>
    [Serializable]
    public class TiffExportException : ApplicationException
    {

        ///<summary>
        /// Constructs an instance of the exception.
        ///</summary>
        ///
        ///<param name="message">The message that describes the reason of the exception.</param>
        public TiffExportException(string message) :
            base(message)
        { }

        /// <summary>
        /// Constructs an instance of the exception.
        /// </summary>
        /// <param name="message">The message that describes the reason of the exception.</param>
        /// <param name="innerException">Inner exception.</param>
        public TiffExportException(string message, Exception innerException) :
            base(message, innerException)
        { }

        /// <summary>
        /// Constructs an instance of the exception.
        /// </summary>
        /// <param name="info">The streaming context and Serialization Information.</param>
        /// <param name="context">The streaming context and Serialization Information.</param>
        public TiffExportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
