using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    /// <summary>
    /// Dispatches each event to its behaviors in list order and acts as a host for them, forwarding
    /// capture and release to its parent.
    /// </summary>
    internal sealed class BehaviorsGroup : IBehavior, IBehaviorsHost
    {
        public BehaviorsGroup(IBehaviorsHost parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");

            _parent = parent;

            _behaviors = new List<IBehavior>();
        }

        #region Active behavior management (private methods)

        /// <summary>
        /// Returns currently active pinned behavior
        /// </summary>
        private IBehavior PinnedBehavior
        {
            [DebuggerStepThrough]
            get { return _pinnedBehaviorIdx >= 0 ? _behaviors[_pinnedBehaviorIdx] : null; }

            // Stores an index, not the reference, so inserting a behavior in front of the pinned
            // one afterwards makes the index point at a different behavior.
            set
            {
                if (value != null)
                    _pinnedBehaviorIdx = _behaviors.IndexOf(value);
                else
                    _pinnedBehaviorIdx = -1;
                // The index is updated before the check, so on failure the group is left with
                // nothing pinned.
                if(_pinnedBehaviorIdx < 0 && value != null)
                    throw new ArgumentException("Behavior is not in the list");
            }
        }

		#endregion

		#region IBehaviorsHost Members

        /// <summary>
        /// Captures and pins given behavior, so that it handles all events first.
        /// </summary>
        /// <param name="behavior">Behavior instance to capture</param>
        /// <param name="captureMouse">Passed on to the parent host</param>
        public void Capture(IBehavior behavior, bool captureMouse)
        {
            if (behavior == null) throw new ArgumentNullException("behavior");

            // Capturing the already pinned behavior again is a no-op, so a repeated capture is
            // harmless.
            if(IsCaptured(behavior))
                return;

            // Only one behavior can be pinned at a time; a second capture must wait until the
            // first is released.
            if (_pinnedBehaviorIdx >= 0)
                throw new InvalidOperationException("Another behavior is already active: " + PinnedBehavior);

            // The parent is told first; if it throws, nothing is pinned here.
            _parent.Capture(behavior, captureMouse);
            PinnedBehavior = behavior;
        }
        
        /// <summary>
        /// Checks whether given behavior is the active behavior for this group
        /// </summary>
        /// <param name="behavior">Behavior to check</param>
        /// <returns>true - if it's active, false otherwise</returns>
        public bool IsCaptured(IBehavior behavior)
        {
            // Nothing pinned means nothing is captured, whatever was asked about.
            if(_pinnedBehaviorIdx < 0)
                return false;

            // A null argument asks whether any behavior is captured.
            if(behavior == null)
                return true;

            return PinnedBehavior == behavior;
        }

        /// <summary>
        /// Releases behavior thus allowing the other behaviors to process the events in their usual order
        /// </summary>
        public void Release(IBehavior behavior)
        {
            if (behavior == null) throw new ArgumentNullException("behavior");
			
            // Releasing when nothing is pinned is allowed and is still passed on to the parent.
            if (PinnedBehavior != null && PinnedBehavior != behavior)
                throw new InvalidOperationException("Behavior specified is not currently active");

            _parent.Release(behavior);
            PinnedBehavior = null;
        }

    	#endregion

		#region IBehavior Members

        public void OnMouseMove(BehaviorMouseEventArgs args)
        {
            RouteEvent(behavior =>
                {
                    // Checked per behavior, so once one behavior handles the move or sets the
                    // cursor, the rest skip it and the cursor is not overwritten.
                    if (args.Handled || args.CursorUpdated) return;

                    behavior.OnMouseMove(args);
                });
        }

        public void OnMouseUp(BehaviorMouseEventArgs args)
        {
            RouteEvent(behavior => behavior.OnMouseUp(args));
        }

        public void OnMouseDown(BehaviorMouseEventArgs args)
        {
            RouteEvent(behavior => behavior.OnMouseDown(args));
        }

        public void OnMouseWheel(BehaviorMouseEventArgs e)
        {
            RouteEvent(behavior => behavior.OnMouseWheel(e));
        }

        public void OnDoubleClick(BehaviorMouseEventArgs e)
        {
            RouteEvent(behavior => behavior.OnDoubleClick(e));
        }

        public void ProcessCmdKey(BehaviorKeyboardEventArgs args)
        {
            RouteEvent(behavior => behavior.ProcessCmdKey(args));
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

		#region private methods 
		
        /// <summary>
        /// Routes the event to appropriate behavior.
        /// </summary>
        /// <param name="handler">Function that should be called to process the event.</param>
        private void RouteEvent(Action<IBehavior> handler)
        {
            // Read once, so a capture or release made by a handler during this event does not
            // change the order used for it.
            var pinned = PinnedBehavior;
            if (pinned != null) 
            {                
                // The pinned behavior goes first, then the others in list order; events are not
                // withheld from the others, they only come after.
                handler(pinned);
                
                //handling event in all behaviors except pinned one
                _behaviors.ForEach(behavior =>
                {
                    if (behavior != pinned)
                        handler(behavior);
                });
            }
            else
                _behaviors.ForEach(handler);
        }

        #endregion

        #region Behaviors collection members

        /// <summary>
        /// Adds new behavior to the _behaviors list
        /// </summary>
		public void Add(IBehavior behavior)
		{
			if (behavior == null) throw new ArgumentNullException("behavior");

			// Duplicates are rejected so a behavior never gets the same event twice and the pinned
			// index lookup stays unique.
			if (_behaviors.Contains(behavior)) throw new ArgumentException("Controller already contains behavior");

			_behaviors.Add(behavior);
		}

        /// <summary>
        /// Inserts new behavior to the _behaviors list
        /// </summary>
		public void Insert(int index, IBehavior behavior)
		{
			if (behavior == null) throw new ArgumentNullException("behavior");

			if (_behaviors.Contains(behavior)) throw new ArgumentException("Controller already contains behavior");

			_behaviors.Insert(index, behavior);
		}

        /// <summary>
        /// Returns behavior in the _behaviors list by index, or inserts one at that index
        /// </summary>
		public IBehavior this[int index]
		{
			get { return _behaviors[index]; }
			// The setter inserts rather than replaces, so assigning to an index shifts the
			// existing behaviors and raises the count.
			set { Insert(index, value); }
		}

        /// <summary>
        /// Returns number of behaviors in the list
        /// </summary>
		public int Count
		{
			get { return _behaviors.Count; }
		}

        #endregion

		private readonly List<IBehavior> _behaviors;

		private readonly IBehaviorsHost _parent;

		/// <summary>
		/// Index of the behavior, that is currently pinned and gets events before the rest of the behaviors
		/// </summary>
        private int _pinnedBehaviorIdx = -1;
	}
}
