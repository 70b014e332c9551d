/*
 * Exception type for form errors, created with no arguments, an inner exception, or a message.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
  internal class FormException : Exception
  {
    public FormException()
      : base()
    {
    }

    public FormException(System.Exception innerException)
      : base()
    {
    }

    public FormException(string message)
      : base(message)
    {
    }
  }
}
