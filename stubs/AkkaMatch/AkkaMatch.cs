// Stand-in: the object.Match().With<T>(...).WasHandled helper of older Akka.NET releases, which
// the served Akka 1.5 no longer holds. 171's Worker builds its done-ack behaviour with it.
using System;

namespace Akka
{
    public static class ObjectMatch
    {
        /// <summary>
        /// Starts matching a message against the types of the With calls that follow.
        /// </summary>
        public static MatchBuilder Match(this object target)
        {
            return new MatchBuilder(target);
        }
    }

    /// <summary>
    /// Runs the action of the first With whose type the target has; WasHandled tells if one ran.
    /// </summary>
    public sealed class MatchBuilder
    {
        private readonly object _target;

        public MatchBuilder(object target)
        {
            _target = target;
        }

        public bool WasHandled { get; private set; }

        public MatchBuilder With<T>(Action<T> action)
        {
            if (!WasHandled && _target is T)
            {
                WasHandled = true;
                action((T)_target);
            }
            return this;
        }
    }
}
