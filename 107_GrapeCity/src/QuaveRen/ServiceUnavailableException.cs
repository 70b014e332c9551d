/*
 * Defines a sealed, serializable exception that can only be constructed from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen
{
    [Serializable]
    internal sealed class ServiceUnavailableException : Exception
    {
        /// <summary>
        /// Hands the stored data to the base Exception, which restores its message and state.
        /// </summary>
        public ServiceUnavailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
