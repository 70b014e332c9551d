/*
 * Lets any behavior be wrapped so that it only sees events while a caller-supplied predicate
 * holds. ActiveWhen builds a private Conditional wrapper that implements every IBehavior method by
 * calling the predicate first. The same event arguments go to the wrapped behavior only when the
 * predicate returns true; otherwise the event is dropped and the arguments are left untouched.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal static class BehaviorsExtensions
    {
        /// <summary>
        /// Each call returns a new wrapper; the original behavior is not modified and can still be
        /// used unwrapped.
        /// </summary>
        public static IBehavior ActiveWhen(this IBehavior behavior, Func<bool> isActive)
        {
            return new Conditional(isActive, behavior);
        }

        class Conditional : IBehavior
        {
            public Conditional(Func<bool> canActivate, IBehavior mainBehavior)
            {
                if (mainBehavior == null) throw new ArgumentNullException("mainBehavior");

                _canActivate = canActivate;
                _mainBehavior = mainBehavior;
            }

#region IBehavior Members

            public void OnMouseMove(BehaviorMouseEventArgs e)
            {
                // The predicate is evaluated again on each event, so a behavior can be active for
                // a mouse down yet skipped for the following mouse up.
                if(_canActivate())
                    _mainBehavior.OnMouseMove(e);
            }

            public void OnMouseUp(BehaviorMouseEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnMouseUp(e);
            }

            public void OnMouseDown(BehaviorMouseEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnMouseDown(e);
            }

            public void OnMouseWheel(BehaviorMouseEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnMouseWheel(e);
            }

            public void OnDoubleClick(BehaviorMouseEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnDoubleClick(e);
            }

            public void ProcessCmdKey(BehaviorKeyboardEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.ProcessCmdKey(e);
            }

            public void OnGesture(GestureEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnGesture(e);
            }

            public void OnGestureNotify(EventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnGestureNotify(e);
            }

#endregion

            readonly Func<bool> _canActivate;
            readonly IBehavior _mainBehavior;
        }
    }
}
