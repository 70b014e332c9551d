/*
 * Exception types thrown by the data engine: DataEngineException extends ExceptionEx, and
 * InvalidScopeException, InvalidDefinitionException and CustomCodeException extend it, so catching
 * DataEngineException covers all three. Each class offers the usual parameterless, message, and
 * message-with-inner constructors.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.Enterprise.Data.DataEngine {

  using GrapeCity.Enterprise.Data.DataEngine.Extensions;

  [Serializable]
  public class DataEngineException : ExceptionEx
  {
    public DataEngineException() { }
    public DataEngineException(string message) : base(message) { }
    public DataEngineException(string message, Exception inner) : base(message, inner) { }

    /// <summary>
    /// Protected serialization constructor that lets the runtime rebuild a Serializable exception;
    /// each subclass repeats it because constructors are not inherited.
    /// </summary>
    protected DataEngineException(SerializationInfo info,StreamingContext context) : base(info,context) { }
  }

  [Serializable]
  public class InvalidScopeException : DataEngineException
  {
    public InvalidScopeException() { }
    public InvalidScopeException(string message) : base(message) { }
    public InvalidScopeException(string message, Exception inner) : base(message, inner) { }
    protected InvalidScopeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }

  [Serializable]
  public class InvalidDefinitionException : DataEngineException
  {
    public InvalidDefinitionException() { }
    public InvalidDefinitionException(string message) : base(message) { }
    public InvalidDefinitionException(string message, Exception inner) : base(message, inner) { }
    protected InvalidDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }

  [Serializable]
  public class CustomCodeException : DataEngineException {
    public CustomCodeException() : base() { }
    public CustomCodeException(string message) : base(message) { }
    public CustomCodeException(string message, Exception innerException) : base(message, innerException) { }
    protected CustomCodeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
