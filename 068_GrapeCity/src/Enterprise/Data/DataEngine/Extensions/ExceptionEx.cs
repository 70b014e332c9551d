/*
 * Base exception class that adds no members and passes the standard constructors, including the
 * serialization one, straight through to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions
{
  public class ExceptionEx : Exception
  {
    public ExceptionEx() { }
    public ExceptionEx(string message) : base(message) { }
    public ExceptionEx(string message, Exception inner) : base(message, inner) { }

    protected ExceptionEx(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
