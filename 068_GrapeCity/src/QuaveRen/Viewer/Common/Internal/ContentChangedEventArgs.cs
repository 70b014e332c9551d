/*
 * Event data holding a single value of type T, set only by the constructor.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public sealed class ContentChangedEventArgs<T> : EventArgs
  {

    public ContentChangedEventArgs(T value)
    {
      Value = value;
    }
    public T Value { get; private set; }
  }
}
