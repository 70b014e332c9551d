using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Runtime.Serialization;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  /// <summary>Data engine exception.</summary>
  [Serializable]
  public class DataEngineException : ExceptionEx
  {
    /// <inheritdoc />
    public DataEngineException() { }

    /// <inheritdoc />
    public DataEngineException(String message)
        : base(message)
    {
    }

    /// <inheritdoc />
    public DataEngineException(String message, Exception inner)
        : base(message, inner)
    {
    }

    /// <inheritdoc />
    protected DataEngineException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
  }

  ///<summary>Invalid user scope exception.</summary>
  [Serializable]
  public class InvalidScopeException : DataEngineException
  {
    /// <inheritdoc />
    public InvalidScopeException()
    {
    }

    /// <inheritdoc />
    public InvalidScopeException(String message)
      : base(message)
    {
    }

    /// <inheritdoc />
    public InvalidScopeException(String message, Exception inner)
      : base(message, inner)
    {
    }

    /// <inheritdoc />
    protected InvalidScopeException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  ///<summary>Invalid user definition exception.</summary>
  [Serializable]
  public class InvalidDefinitionException : DataEngineException
  {
    /// <inheritdoc />
    public InvalidDefinitionException()
    {
    }

    /// <inheritdoc />
    public InvalidDefinitionException(String message)
      : base(message)
    {
    }

    /// <inheritdoc />
    public InvalidDefinitionException(String message, Exception inner)
      : base(message, inner)
    {
    }

    /// <inheritdoc />
    protected InvalidDefinitionException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  ///<summary>User code exception exception</summary>
  [Serializable]
  public class CustomCodeException : DataEngineException
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CustomCodeException"/> class.
    /// </summary>
    public CustomCodeException() { }

    /// <summary>
    /// Initializes a new instance with a specified error message.
    /// </summary>
    public CustomCodeException(String message) : base((message))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomCodeException"/> class with the specified error message and a 
    /// reference to the inner exception that is the cause of this exception.
    /// </summary>
    public CustomCodeException(String message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomCodeException"/> class with serialized data.
    /// </summary>
    protected CustomCodeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }

}
