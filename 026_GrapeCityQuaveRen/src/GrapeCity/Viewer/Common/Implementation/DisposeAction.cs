/*
 * Wraps an action and its argument as an IDisposable, so a using block runs the action on exit;
 * GenericCache uses it to release its reader or writer lock.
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
            {
                throw new ArgumentNullException("action");
            }
            _action = action;
            _value = parameter;
        }

        public void Dispose()
        {
            _action(_value);
        }
    }
}
