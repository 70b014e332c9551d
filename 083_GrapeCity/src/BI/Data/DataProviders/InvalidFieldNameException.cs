using System;
using System.Runtime.Serialization;

namespace GrapeCity.BI.Data.DataProviders
{
    /// <summary>
    /// Describes an exception which arises whenever a valid field name can not be calculated given a base field name.
    /// </summary>
    /// <remarks>
    /// Such an exception can arise, for example, where the field name is an empty string
    /// or otherwise contains illegal characters, numbers only, and so on.
    /// </remarks>
    [Serializable]
    internal sealed class InvalidFieldNameException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFieldNameException"/> class.
        /// </summary>
        public InvalidFieldNameException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFieldNameException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public InvalidFieldNameException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFieldNameException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.
        /// If the innerException parameter is not <b>null</b>, the current exception is raised
        /// in a catch block that handles the inner exception.</param>
        public InvalidFieldNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidFieldNameException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        public InvalidFieldNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
