/*
 * Queues template nodes with values and later replays them through the callback given to the
 * constructor. Track marks a node's text state as resolved and stores the value in it. Record
 * re-queues a node that is already resolved, reusing the data stored in its state. Flush calls the
 * callback for each queued entry in insertion order and skips disabled states. Flush does not
 * empty the queue, so Reset is what prevents entries from being replayed.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
	internal class ChangeTracker
	{
		#region Nested Types

		private class TrackedItem
		{
			private readonly TemplateNode item;
			private readonly object value;

			public TrackedItem(TemplateNode item, object value)
			{
				this.item = item;
				this.value = value;
			}

			public TemplateNode Item
			{
				get { return this.item; }
			}

			public object Value
			{
				get { return this.value; }
			}
		}

		#endregion

		public ChangeTracker(Action<TemplateNode, object> action)
		{
			this.callback = action;
		}

		private List<TrackedItem> items = new List<TrackedItem>();
		private Action<TemplateNode, object> callback;

		public void Track(TemplateNode item, object value)
		{
			// Only the first Track for a node queues it; a later call with a different value is
			// ignored and the first value stays in the state.
			if (item.Text.State.IsResolved)
			{
				return;
			}

			item.Text.State.IsResolved = true;
			item.Text.State.Data = value;

			var tmp = new TrackedItem(item, value);
			this.items.Add(tmp);
		}

		public void Record(TemplateNode item)
		{
			// An unresolved node has no data to replay, so it is not queued.
			if (!item.Text.State.IsResolved)
			{
				return;
			}

			var value = item.Text.State.Data;
			var tmp = new TrackedItem(item, value);
			this.items.Add(tmp);
		}

		private bool isSuspended;
		public bool IsSuspended
		{
			get { return this.isSuspended; }
			set { this.isSuspended = value; }
		}

		public void Reset()
		{
			this.items.Clear();
		}

		public void Flush()
		{
			// A node queued by both Track and Record is present twice, so the callback fires twice
			// for it.
			foreach (var item in this.items)
			{
				if (item.Item.Text.State != null && !item.Item.Text.State.IsDisabled)
				{
					this.callback(item.Item, item.Value);
				}
			}
		}
	}
}
