using System;
using System.Runtime.Serialization;

namespace GrapeCity.BI.Data.DataProviders
{
    /// <exclude />
    [Serializable]
    public sealed class InvalidFieldNameException : Exception
    {
        /// <exclude />
        public InvalidFieldNameException()
        {
        }

        /// <exclude />
        public InvalidFieldNameException(string message) : base(message)
        {
        }

        /// <exclude />
        public InvalidFieldNameException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <exclude />
        public InvalidFieldNameException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
