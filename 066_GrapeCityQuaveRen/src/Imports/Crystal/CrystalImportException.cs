/*
 * Exception type for failed Crystal imports; only this assembly can create it, and the protected
 * constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Imports.Crystal
{
  [Serializable]
  public class CrystalImportException : Exception
  {
    internal CrystalImportException(string message)
      : this(message, null)
    { }

    internal CrystalImportException(string message, Exception innerException)
      : base(message, innerException)
    { }

    protected CrystalImportException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }
  }
}
