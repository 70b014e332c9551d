using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Exception that is encountered when we cannot acquire a service that we want
    /// </summary>
    [Serializable]
    internal sealed class ServiceUnavailableException : Exception
    {
        /// <summary>
        /// Only the serialization constructor exists, so instances come only from deserialization.
        /// </summary>
        public ServiceUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

}
