/*
 * Defines an internal, sealed exception type that carries only a message.
 */
using System;
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal sealed class InvalidLabelScaleException : Exception
  {
    public InvalidLabelScaleException(string message): base(message)
    {
    }
  }
}
