/*
 * Exception for boolean expressions judged invalid. It has the usual constructor set: none, a
 * message, a message with an inner exception, and the protected one used for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public class InvalidBooleanExpressionException : Exception
    {
        public InvalidBooleanExpressionException()
        { }

        public InvalidBooleanExpressionException(string message) : base(message)
        { }

        public InvalidBooleanExpressionException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// This constructor lets a [Serializable] exception be rebuilt from SerializationInfo.
        /// </summary>
        protected InvalidBooleanExpressionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
