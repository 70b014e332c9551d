using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    /// <summary>
    /// Exception type for exceptions within AccessWrapper Management.
    /// </summary>
    [Serializable]
    internal class AccessWrapperException : AccessImportException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessWrapperException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        internal AccessWrapperException(string message)
            : this(message, null)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AccessWrapperException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        internal AccessWrapperException(string message, Exception innerException)
            : base(message, innerException)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AccessWrapperException" /> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
        [ExcludeFromCodeCoverage]
        protected AccessWrapperException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
