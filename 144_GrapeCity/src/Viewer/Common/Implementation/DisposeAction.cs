/*
 * Turns a callback and a stored argument into an IDisposable whose Dispose calls the callback with
 * that argument each time it is called.
 */
using System;

namespace GrapeCity.Viewer.Common.Implementation
{
  internal sealed class DisposeAction<T> : IDisposable
  {
    private readonly Action<T> _action;
    private readonly T _value;

    public DisposeAction(Action<T> action, T parameter)
    {
      if (action == null)
        throw new ArgumentNullException("action");
      _action = action;
      _value = parameter;
    }

    public void Dispose()
    {
      _action(_value);
    }
  }
}
