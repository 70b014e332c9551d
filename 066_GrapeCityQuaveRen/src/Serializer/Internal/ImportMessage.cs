/*
 * Holds one import message as an immutable pair of severity and text, set once in the constructor
 * and exposed through read-only properties.
 */
using System;
using GrapeCity.QuaveRen.Imports.Crystal;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
  internal sealed class ImportMessage
  {
    private readonly MessageSeverity _severity;
    private readonly String _message;

    public ImportMessage(MessageSeverity severity, String message)
    {
      _severity = severity;
      _message = message;
    }

    public MessageSeverity Severity
    {
      get
      {
        return this._severity;
      }
    }

    public String Message
    {
      get
      {
        return this._message;
      }
    }
  }
}
