/*
 * Exception for failed Crystal imports. Only this assembly can create it, with a message and an
 * optional inner exception; the protected constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
  /// <summary>
  /// CrystalImportException class.
  /// </summary>
  [Serializable()]
  public class CrystalImportException : Exception
  {
    /// <summary>
    /// Passes a null inner exception to the two-argument constructor.
    /// </summary>
    internal CrystalImportException(string message)
      : this(message, null)
    {
    }

    internal CrystalImportException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <inheritdoc />
    protected CrystalImportException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
