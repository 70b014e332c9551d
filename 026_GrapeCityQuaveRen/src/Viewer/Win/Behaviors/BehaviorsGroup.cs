/*
 * Combines several behaviors into one: each input event goes to every behavior in list order, all
 * sharing one args object, so an earlier behavior can mark it handled for the later ones. The
 * group is also the host of its children. A child that captures is pinned by index and the capture
 * is passed on to the parent host; from then on that child gets every event first, ahead of the
 * others. Only one child can be pinned at a time, and Release unpins it and passes the release on
 * to the parent.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class BehaviorsGroup : IBehavior, IBehaviorsHost
    {
        private readonly List<IBehavior> _behaviors;
        /// <summary>
        /// Index in _behaviors of the behavior holding capture, or -1 when none does.
        /// </summary>
        private int _pinnedBehaviorIdx = -1;
        private readonly IBehaviorsHost _parent;
        public BehaviorsGroup(IBehaviorsHost parent)
        {
            if (parent == null)
                throw new ArgumentNullException ("parent");
            _parent = parent;
            _behaviors = new List<IBehavior>();
        }

        /// <summary>
        /// Setting null clears the pin; setting a behavior not in the list clears the pin and then
        /// throws.
        /// </summary>
        private IBehavior PinnedBehavior {
            get { return _pinnedBehaviorIdx >= 0 ? _behaviors [_pinnedBehaviorIdx] : null; }
            set{
                if (value == null) {
                    _pinnedBehaviorIdx = -1;
                    return;
                }
                _pinnedBehaviorIdx = _behaviors.IndexOf (value);
                if (_pinnedBehaviorIdx < 0)
                    throw new ArgumentException ("Behavior is not in the list");
            }
        }

        public void Add (IBehavior behavior)
        {
            if (behavior == null)
                throw new ArgumentNullException ("behavior");
            // Duplicates are rejected because routing and pinning find behaviors by reference, and
            // IndexOf would return only the first copy.
            if (_behaviors.Contains (behavior))
                throw new ArgumentException ("Controller already contains behavior");
            _behaviors.Add(behavior);
        }

        public void Insert(int index, IBehavior behavior)
        {
            if (behavior == null)
                throw new ArgumentNullException("behavior");
            if (_behaviors.Contains(behavior))
                throw new ArgumentException("Controller already contains behavior");
            _behaviors.Insert(index, behavior);
        }

        public IBehavior this[int index]
        {
            get { return _behaviors[index]; }
            // Assigning through the indexer inserts at that index and shifts the later behaviors,
            // rather than replacing the one there.
            set { Insert(index, value); }
        }

        public int Count
        {
            get { return _behaviors.Count; }
        }

        #region Implementation of IBehaviorBase

        public void OnMouseMove(BehaviorMouseEventArgs args)
        {
            RouteEvent(behavior => behavior.OnMouseMove (args));
        }

        public void OnMouseUp(BehaviorMouseEventArgs args)
        {
            RouteEvent (behavior => behavior.OnMouseUp (args));
        }

        public void OnMouseDown(BehaviorMouseEventArgs args)
        {
            RouteEvent (behavior => behavior.OnMouseDown (args));
        }

        public void OnMouseWheel (BehaviorMouseEventArgs e)
        {
            RouteEvent (behavior => behavior.OnMouseWheel (e));
        }

        public void OnDoubleClick (BehaviorMouseEventArgs e)
        {
            RouteEvent (behavior => behavior.OnDoubleClick (e));
        }

        public void ProcessCmdKey (BehaviorKeyboardEventArgs args)
        {
            RouteEvent (behavior => behavior.ProcessCmdKey (args));
        }

        public void OnGesture(GestureEventArgs e)
        {
            RouteEvent(behavior => behavior.OnGesture(e));
        }

        public void OnGestureNotify(EventArgs e)
        {
            RouteEvent(behavior => behavior.OnGestureNotify(e));
        }
        #endregion

        #region Implementation of IBehaviorsHost

        public void Capture(IBehavior behavior, bool captureMouse)
        {
            if (behavior == null)
                throw new ArgumentNullException ("behavior");
            // A second capture by the current holder does nothing; a capture by any other behavior
            // while one is pinned throws.
            if (IsCaptured (behavior))
                return;
            if (_pinnedBehaviorIdx >= 0)
                throw new InvalidOperationException ("Another behavior is already active: " + PinnedBehavior);
            // The parent is captured first, so if that call throws, this group pins nothing.
            _parent.Capture(behavior, captureMouse);
            PinnedBehavior = behavior;
        }

        public bool IsCaptured(IBehavior behavior)
        {
            // Null asks whether any child holds the capture; otherwise, whether this behavior
            // does.
            return _pinnedBehaviorIdx >= 0 && (behavior == null || PinnedBehavior == behavior);
        }

        public void Release(IBehavior behavior)
        {
            if (behavior == null)
                throw new ArgumentNullException ("behavior");
            // A release with nothing pinned does not throw and still reaches the parent.
            if (PinnedBehavior != null && PinnedBehavior != behavior)
                throw new InvalidOperationException ("Behavior specified is not currently active");
            _parent.Release(behavior);
            PinnedBehavior = null;
        }
        #endregion

        #region Helpers
        private void RouteEvent (Action<IBehavior> handler)
        {
            // The pinned behavior runs first so that its Handled flag on the shared args is seen
            // by the rest, and the loop skips it so it is not called twice.
            if (PinnedBehavior != null) {
                var pinned = PinnedBehavior;
                handler (pinned);
                _behaviors.ForEach (behavior => {
                    if ((object)behavior != pinned)
                        handler(behavior);
                });
            } else
            _behaviors.ForEach (handler);
        }
        #endregion
    }
}
