/*
 * Wraps a behavior so that it gets input only while a predicate holds. ActiveWhen builds a wrapper
 * that forwards each of the eight handlers to the inner behavior after asking the predicate. The
 * predicate is asked again on every event, so a behavior in the middle of a drag gets no mouse up
 * if the predicate turns false before the button is released.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal static class BehaviorsExtensions
    {
        /// <summary>
        /// Returns a new wrapper on each call and leaves the behavior itself unchanged, so the
        /// wrapper is what must be added to a group.
        /// </summary>
        public static IBehavior ActiveWhen (this IBehavior behavior, Func<bool> isActive)
        {
            return new Conditional (isActive, behavior);
        }

        private class Conditional : IBehavior
        {
            private readonly Func<bool> _canActivate;
            private readonly IBehavior _mainBehavior;

            public Conditional(Func<bool> canActivate, IBehavior mainBehavior)
            {
                if (mainBehavior == null)
                    throw new ArgumentNullException ("mainBehavior");
                // The predicate is invoked on every forwarded event, so it should be cheap and
                // free of side effects that matter.
                _canActivate = canActivate;
                _mainBehavior = mainBehavior;
            }

            #region Implementation of IBehaviorBase

            public void OnMouseMove(BehaviorMouseEventArgs e)
            {
                if (_canActivate())
                    _mainBehavior.OnMouseMove (e);
            }

            public void OnMouseUp(BehaviorMouseEventArgs e)
            {
                if (_canActivate ())
                    _mainBehavior.OnMouseUp (e);
            }

            public void OnMouseDown(BehaviorMouseEventArgs e)
            {
                if (_canActivate ())
                    _mainBehavior.OnMouseDown (e);
            }

            public void OnMouseWheel(BehaviorMouseEventArgs e)
            {
                if (_canActivate ())
                    _mainBehavior.OnMouseWheel (e);
            }

            public void OnDoubleClick(BehaviorMouseEventArgs e)
            {
                if (_canActivate ())
                    _mainBehavior.OnDoubleClick (e);
            }

            public void ProcessCmdKey(BehaviorKeyboardEventArgs e)
            {
                if (_canActivate ())
                    _mainBehavior.ProcessCmdKey (e);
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
        }
    }
}
