/*
 * Combines several behaviors into one and sends every input event to all of them in insertion
 * order. At most one behavior can be pinned through Capture. A pinned behavior receives each event
 * first and the others still follow. Capture and Release are passed on to the enclosing host with
 * this group as the behavior, so nested groups form a chain up to the top host. The group only
 * routes events: it never checks Handled, so each behavior decides for itself whether to act on an
 * event an earlier one has claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class BehaviorsGroup : IBehavior, IBehaviorsHost
	{
		/// <summary>
		/// Insertion order is the delivery order when nothing is pinned; this class only ever adds
		/// to the list.
		/// </summary>
		readonly List<IBehavior> _behaviors;
		/// <summary>
		/// Enclosing host told about capture changes; may be null for a top-level group.
		/// </summary>
		readonly IBehaviorsHost _container;
		/// <summary>
		/// Index into _behaviors of the captured behavior, or -1 when none; it stays valid because
		/// entries are never removed here.
		/// </summary>
		private int _pinnedBehaviorIdx = -1;

		public BehaviorsGroup(IBehaviorsHost container)
		{
			this._behaviors = new List<IBehavior>();
			this._container = container;
		}

		public void Add(IBehavior behavior)
		{
			if (behavior == null)
				throw new ArgumentNullException("behavior");

			// Duplicates are rejected, so a behavior cannot receive the same event twice.
			if (_behaviors.Contains(behavior))
				throw new ArgumentException("Controller already contains behavior");

			_behaviors.Add(behavior);
		}

		/// <summary>
		/// Returns the first behavior, in insertion order, whose runtime type is T or derives from
		/// it.
		/// </summary>
		internal T LocateBehavior<T>() where T : IBehavior
		{
			return (T)_behaviors.Find(
				delegate(IBehavior behavior)
				{
					return behavior is T;
				});
		}

		internal IBehavior PinnedBehavior
		{
			get { return this._pinnedBehaviorIdx < 0 ? null : this._behaviors[this._pinnedBehaviorIdx]; }
			// The setter is reached only through Capture and Release; assigning a behavior that is
			// not in the list throws instead of storing -1.
			private set
			{
				if (value == null)
				{
					this._pinnedBehaviorIdx = -1;
					return;
				}
				this._pinnedBehaviorIdx = _behaviors.IndexOf(value);
				if (this._pinnedBehaviorIdx < 0)
					throw new ArgumentException("Behavior is not in the list");
			}
		}

		/// <summary>
		/// Delivers one event to every behavior. For example, with behaviors [A, B, C] and B
		/// pinned, the order is B, A, C; with none pinned it is A, B, C.
		/// </summary>
		private void RouteEvent(Action<IBehavior> handler)
		{
			try
			{
				if (PinnedBehavior != null)
				{
					// Kept in a local so the skip test below compares against the behavior that
					// was called first.
					var pinned = PinnedBehavior;
					handler(pinned);
					_behaviors.ForEach(delegate(IBehavior behavior)
					{
						// Reference comparison skips the pinned behavior, which has already
						// received the event.
						if (!ReferenceEquals(behavior, pinned))
							handler(behavior);
					});
				}
				else
				{
					_behaviors.ForEach(handler);
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnMouseMove(glyph, args);
			});
		}

		public void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnMouseUp(glyph, args);
			});
		}

		public void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnMouseDown(glyph, args);
			});
		}

		public void OnDoubleClick(Glyph glyph, BehaviorEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnDoubleClick(glyph, args);
			});
		}

		public void OnDragEnter(BehaviorDragEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnDragEnter(args);
			});
		}

		public void OnDragOver(BehaviorDragEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnDragOver(args);
			});
		}

		public void OnGiveFeedback(BehaviorGiveFeedbackEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnGiveFeedback(args);
			});
		}

		public void OnDragLeave(BehaviorEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnDragLeave(args);
			});
		}

		public void OnDragDrop(BehaviorDragEventArgs args)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnDragDrop(args);
			});
		}

		public void OnCommandKey(BehaviorCommandKeyArgs e)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnCommandKey(e);
			});
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnKeyDown(e);
			});
		}

		public void OnKeyUp(KeyEventArgs e)
		{
			RouteEvent(delegate(IBehavior behavior)
			{
				behavior.OnKeyUp(e);
			});
		}

		/// <summary>
		/// Only one behavior can hold capture at a time; a second Capture before Release throws.
		/// </summary>
		public void Capture(IBehavior behavior, bool captureMouse)
		{
			if (behavior == null)
				throw new ArgumentNullException("behavior");

			if (this._pinnedBehaviorIdx >= 0)
				throw new InvalidOperationException("Another behavior is already active: " + PinnedBehavior);

			PinnedBehavior = behavior;
			// Asks the enclosing host to capture this group, so events from above keep arriving
			// here while a member holds capture.
			if (this._container != null)
				this._container.Capture(this, captureMouse);
		}

		public bool IsCaptured(IBehavior behavior)
		{
			// A null argument asks whether any behavior is captured; otherwise it asks whether
			// this exact behavior is the pinned one.
			return this._pinnedBehaviorIdx >= 0 && (behavior == null || PinnedBehavior == behavior);
		}

		public void Release(IBehavior behavior)
		{
			if (behavior == null)
				throw new ArgumentNullException("behavior");

			// Only the behavior that holds capture may release it.
			if (!ReferenceEquals(PinnedBehavior, behavior))
				throw new InvalidOperationException("Behavior specified is not currently active");

			PinnedBehavior = null;
			// Passes the release to the enclosing host so that it unpins this group as well.
			if (this._container != null)
				this._container.Release(this);
		}
	}
}
