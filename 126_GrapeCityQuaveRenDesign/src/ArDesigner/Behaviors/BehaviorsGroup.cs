/*
 * Fans keyboard, mouse and drag events out to an ordered list of behaviors, and lets one behavior
 * capture input so it is served first. A behavior calls Capture to pin itself and Release to unpin
 * itself. Both calls pass up to the enclosing host with this group as the argument, so at the next
 * level the group itself appears captured. Only one behavior can be pinned at a time, and Release
 * must name the pinned one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

#pragma warning disable SA1600 // Elements should be documented

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class BehaviorsGroup : IBehavior, IBehaviorsHost
	{
		private readonly List<IBehavior> _behaviors;
		/// <summary>
		/// Host above this group; it may be null, and then capture and release stay local to the
		/// group.
		/// </summary>
		private readonly IBehaviorsHost _container;

		public BehaviorsGroup(IBehaviorsHost container)
		{
			_behaviors = new List<IBehavior>();
			_container = container;
		}

		public void Add(IBehavior behavior)
		{
			if (behavior == null)
			{
				throw new ArgumentNullException(nameof(behavior));
			}

			// Duplicates are rejected, so each behavior receives each routed event once.
			if (_behaviors.Contains(behavior))
			{
				throw new ArgumentException("Controller already contains behavior");
			}

			_behaviors.Add(behavior);
		}

		internal T LocateBehavior<T>()
			where T : IBehavior
		{
			// Returns the first behavior in insertion order that is a T, or default when none
			// matches.
			return (T)_behaviors.Find(behavior => behavior is T);
		}

		internal IBehavior PinnedBehavior
		{
			get => _pinnedBehaviorIdx >= 0 ? _behaviors[_pinnedBehaviorIdx] : null;

			private set
			{
				if (value == null)
				{
					_pinnedBehaviorIdx = -1;
				}
				else
				{
					_pinnedBehaviorIdx = _behaviors.IndexOf(value);

					if (_pinnedBehaviorIdx < 0)
					{
						throw new ArgumentException("Behavior is not in the list");
					}
				}
			}
		}

		/// <summary>
		/// Index into _behaviors of the captured behavior; -1 means nothing is captured.
		/// </summary>
		private int _pinnedBehaviorIdx = -1;

		private void RouteEvent(Action<IBehavior> handler)
		{
			try
			{
				// The pinned behavior gets the event first, then the rest follow in insertion
				// order with it skipped; with A, B, C and B pinned, the order is B, A, C.
				if (PinnedBehavior != null)
				{
					var pinned = PinnedBehavior;

					handler(pinned);

					_behaviors.ForEach(behavior =>
					{
						if (behavior != pinned)
						{
							handler(behavior);
						}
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
			RouteEvent(behavior => behavior.OnMouseMove(glyph, args));
		}

		public void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs args)
		{
			RouteEvent(behavior => behavior.OnMouseUp(glyph, args));
		}

		public void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs args)
		{
			RouteEvent(behavior => behavior.OnMouseDown(glyph, args));
		}

		public void OnDoubleClick(Glyph glyph, BehaviorEventArgs args)
		{
			RouteEvent(behavior => behavior.OnDoubleClick(glyph, args));
		}

		public void OnDragEnter(BehaviorDragEventArgs args)
		{
			RouteEvent(behavior => behavior.OnDragEnter(args));
		}

		public void OnDragOver(BehaviorDragEventArgs args)
		{
			RouteEvent(behavior => behavior.OnDragOver(args));
		}

		public void OnGiveFeedback(BehaviorGiveFeedbackEventArgs args)
		{
			RouteEvent(behavior => behavior.OnGiveFeedback(args));
		}

		public void OnDragLeave(BehaviorEventArgs args)
		{
			RouteEvent(behavior => behavior.OnDragLeave(args));
		}

		public void OnDragDrop(BehaviorDragEventArgs args)
		{
			RouteEvent(behavior => behavior.OnDragDrop(args));
		}

		public void OnCommandKey(BehaviorCommandKeyArgs e)
		{
			RouteEvent(behavior => behavior.OnCommandKey(e));
		}

		public void OnKeyDown(KeyEventArgs e)
		{
			RouteEvent(behavior => behavior.OnKeyDown(e));
		}

		public void OnKeyUp(KeyEventArgs e)
		{
			RouteEvent(behavior => behavior.OnKeyUp(e));
		}

		public void Capture(IBehavior behavior, bool captureMouse)
		{
			if (behavior == null)
			{
				throw new ArgumentNullException(nameof(behavior));
			}

			// The loop body throws on its first pass, so this acts as a check that nothing is
			// pinned yet, even the same behavior.
			for (var i = _pinnedBehaviorIdx; i >= 0; i--)
			{
				throw new InvalidOperationException("Another behavior is already active: " + PinnedBehavior?.ToString());
			}

			PinnedBehavior = behavior;

			_container?.Capture(this, captureMouse);
		}

		public bool IsCaptured(IBehavior behavior)
		{
			// Returns on the first pass when something is pinned: a null argument asks whether any
			// behavior is captured, otherwise whether this one is.
			for (var i = _pinnedBehaviorIdx; i >= 0; i--)
			{
				return behavior == null ? true : PinnedBehavior == behavior;
			}

			return false;
		}

		public void Release(IBehavior behavior)
		{
			if (behavior == null)
			{
				throw new ArgumentNullException(nameof(behavior));
			}

			var pinned = PinnedBehavior;
			var released = behavior;

			// Reference comparison, so a call while nothing is pinned also throws.
			if (pinned != released)
			{
				throw new InvalidOperationException("Behavior specified is not currently active");
			}

			PinnedBehavior = null;

			_container?.Release(this);
		}
	}
}
