/*
 * Wraps an action and its argument in an IDisposable, so that a using block runs the action on
 * exit; each Dispose call runs it again.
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
            _action.Invoke(_value);
        }
    }
}
