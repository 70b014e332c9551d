using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
    /// <summary>
    /// The exception that will be thrown when Crystal report import fails.
    /// </summary>
    [Serializable]
    public class CrystalImportException : Exception
    {
        /// <summary>
        /// Thrown with no inner exception, for aborts and import failures found by the converter
        /// itself.
        /// </summary>
        internal CrystalImportException(string message)
            : this(message, null)
        {
        }

        internal CrystalImportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The constructor used when copying the exception.
        /// </summary>
        /// <param name="info">The SerializationInfo.</param>
        /// <param name="context">The StreamingContext.</param>
        protected CrystalImportException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
