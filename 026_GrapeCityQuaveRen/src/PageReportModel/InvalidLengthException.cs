/*
 * Exception for lengths judged invalid. It has the usual constructor set: none, a message, a
 * message with an inner exception, and the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public class InvalidLengthException : Exception
    {
        public InvalidLengthException()
        { }

        public InvalidLengthException(string message) : base(message)
        { }

        public InvalidLengthException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected InvalidLengthException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
