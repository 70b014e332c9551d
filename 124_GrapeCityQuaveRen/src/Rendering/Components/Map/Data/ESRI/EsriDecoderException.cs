using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data.ESRI
{
    /// <summary>
    /// Thrown whenever an I/O error or invalid ESRI encounters while reading ESRI map or coordinate system files.
    /// To get additional information, use the <see cref="Exception.InnerException" /> property.
    /// </summary>
    internal class EsriDecoderException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public EsriDecoderException(string message) : base(message)
        {
        }

        ///  <summary>
        /// Initializes a new instance of the class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception..</param>
        public EsriDecoderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
