/*
 * Declares the data engine's serializable exception hierarchy: DataEngineException derives from
 * ExceptionEx, and InvalidScopeException, InvalidDefinitionException and CustomCodeException
 * derive from it, so catching the base type covers all three.
 */
using System;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    /// <summary>
    /// Each class offers the usual four constructors: no arguments, a message, a message with an
    /// inner exception, and the serialization constructor.
    /// </summary>
    [Serializable]
    public class DataEngineException : ExceptionEx
    {
        public DataEngineException()
        { }

        public DataEngineException(string message)
            : base(message)
        { }

        public DataEngineException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// The protected serialization constructor lets these [Serializable] exceptions be rebuilt
        /// on deserialization; each subclass repeats it and forwards to its base.
        /// </summary>
        protected DataEngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    public class InvalidScopeException : DataEngineException
    {
        public InvalidScopeException()
        { }

        public InvalidScopeException(string message)
            : base(message)
        { }

        public InvalidScopeException(string message, Exception inner)
            : base(message, inner)
        { }

        protected InvalidScopeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    public class InvalidDefinitionException : DataEngineException
    {
        public InvalidDefinitionException()
        { }

        public InvalidDefinitionException(string message)
            : base(message)
        { }

        public InvalidDefinitionException(string message, Exception inner)
            : base(message, inner)
        { }

        protected InvalidDefinitionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }

    [Serializable]
    public class CustomCodeException : DataEngineException
    {
        public CustomCodeException()
        { }

        public CustomCodeException(string message)
            : base(message)
        { }

        public CustomCodeException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected CustomCodeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
