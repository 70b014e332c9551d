/*
 * Exposes a control's list items as T objects while keeping three parallel lists aligned by index:
 * the T items, the ControlState's ControlItem list and the NoteFormat's text lines. Every add,
 * insert, replace and remove edits all three, and each item's ValueChanged event copies its new
 * Value into the other two. Selections are stored as 1-based positions: a single one in Flags and
 * Row when ShapeFrame is 0, otherwise lists in SelectedIndices and Indexes. The private helpers
 * clear or shift these positions as items move.
 */
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Forms
{
	internal class SelectorItemCollection<T>:IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable where T : SelectorItem, new()
	{
		public SelectorItemCollection(ControlState controlState, NoteFormat noteFormat)
		{
			this.controlState = controlState;
			this.noteFormat = noteFormat;
			this.controlItems = controlState.Items;
			this.itemTexts = noteFormat.Lines;
			this.items = new List<T>();
			foreach (ControlItem controlItem in this.controlItems)
			{
				T created = Activator.CreateInstance<T>();
				created.Value = controlItem.Text;
				T item = created;
				item.ValueChanged += new EventHandler(this.OnItemValueChanged);
				this.items.Add(item);
			}
		}

		/// <summary>
		/// Items no longer in the list (index -1) are ignored.
		/// </summary>
		private void OnItemValueChanged(object sender, EventArgs e)
		{
			T item = (T)sender;
			int index = this.IndexOf(item);
			if (index != -1)
			{
				string value = item.Value;
				this.itemTexts[index] = value;
				this.controlItems[index].Text = value;
			}
		}

		/// <summary>
		/// Drops every selection: resets the single position to 0, or empties both selection lists.
		/// </summary>
		private void RemoveItemsLinkTo()
		{
			if (this.controlState.ShapeFrame == 0)
			{
				this.controlState.Flags = new int?(0);
				this.noteFormat.Row = new int?(0);
				return;
			}
			this.controlState.SelectedIndices.Clear();
			this.noteFormat.Indexes.Clear();
		}

		/// <summary>
		/// Clears the selection only when it points at the removed item; index 2 is position 3.
		/// </summary>
		private void RemoveItemLinkTo(int index)
		{
			int position = index + 1;
			if (this.controlState.ShapeFrame == 0)
			{
				if (position == this.controlState.Flags.GetValueOrDefault())
				{
					this.controlState.Flags = new int?(0);
					this.noteFormat.Row = new int?(0);
					return;
				}
			}
			else
			{
				this.controlState.SelectedIndices.Remove(position);
				this.noteFormat.Indexes.Remove(position);
			}
		}

		/// <summary>
		/// Shifts selections after the removed item down by one: removing index 1 (position 2)
		/// turns a selected position 3 into 2. Both lists are decremented at the same i, so they
		/// must stay the same length and order.
		/// </summary>
		private void UpdateIndexLinkTo_WhenItemRemoved(int index)
		{
			int position = index + 1;
			if (this.controlState.ShapeFrame == 0)
			{
				if (this.controlState.Flags.GetValueOrDefault() > position)
				{
					this.controlState.Flags = this.controlState.Flags - 1;
					this.noteFormat.Row = this.noteFormat.Row - 1;
				}
			}
			else
			{
				List<int> selected = this.controlState.SelectedIndices;
				List<int> indexes = this.noteFormat.Indexes;
				for (int i = 0; i < selected.Count; i++)
				{
					if (selected[i] > position)
					{
						selected[i]--;
						indexes[i]--;
					}
				}
			}
		}

		/// <summary>
		/// Compares 1-based positions with the 0-based index, so a selection at or after the insert
		/// point moves up: inserting at index 1 turns position 2 into 3, while position 1 stays.
		/// </summary>
		private void UpdateIndexLinkTo_WhenInserted(int index)
		{
			if (this.controlState.ShapeFrame == 0)
			{
				if (this.controlState.Flags.GetValueOrDefault() > index)
				{
					this.controlState.Flags = this.controlState.Flags + 1;
					this.noteFormat.Row = this.noteFormat.Row + 1;
				}
			}
			else
			{
				List<int> selected = this.controlState.SelectedIndices;
				List<int> indexes = this.noteFormat.Indexes;
				for (int i = 0; i < selected.Count; i++)
				{
					if (selected[i] > index)
					{
						selected[i]++;
						indexes[i]++;
					}
				}
			}
		}

		public T this[int index]
		{
			get
			{
				return this.items[index];
			}
			set
			{
				// Storing the same instance does nothing; otherwise the selection at this position
				// is cleared, the event handler moves to the new item, and its Value is copied
				// into both backing lists.
				T current = this.items[index];
				if (current == value)
				{
					return;
				}
				this.RemoveItemLinkTo(index);
				current.ValueChanged -= new EventHandler(this.OnItemValueChanged);
				this.items[index] = value;
				value.ValueChanged += new EventHandler(this.OnItemValueChanged);
				this.itemTexts[index] = value.Value;
				this.controlItems[index].Text = value.Value;
			}
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return ((ICollection<T>)this.items).IsReadOnly;
			}
		}

		public void Add(T item)
		{
			// Null and an item already present are rejected; appending leaves selection positions
			// unchanged.
			if (item == null)
			{
				throw new ArgumentNullException();
			}
			if (this.items.Contains(item))
			{
				throw new ArgumentException("The specified item already exists.");
			}
			this.items.Add(item);
			item.ValueChanged += new EventHandler(this.OnItemValueChanged);
			this.controlItems.Add(new ControlItem
			{
				Text = item.Value
			});
			this.itemTexts.Add(item.Value);
		}

		public void Clear()
		{
			foreach (T item in this.items)
			{
				item.ValueChanged -= new EventHandler(this.OnItemValueChanged);
			}
			this.items.Clear();
			this.controlItems.Clear();
			this.itemTexts.Clear();
			this.RemoveItemsLinkTo();
		}

		public bool Contains(T item)
		{
			return item != null && this.items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public int IndexOf(T item)
		{
			if (item == null)
			{
				return -1;
			}
			return this.items.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			if (item == null)
			{
				throw new ArgumentNullException();
			}
			this.items.Insert(index, item);
			item.ValueChanged += new EventHandler(this.OnItemValueChanged);
			this.itemTexts.Insert(index, item.Value);
			this.controlItems.Insert(index, new ControlItem
			{
				Text = item.Value
			});
			this.UpdateIndexLinkTo_WhenInserted(index);
		}

		public bool Remove(T item)
		{
			if (item == null)
			{
				return false;
			}
			int index = this.items.IndexOf(item);
			if (index >= 0)
			{
				this.RemoveAt(index);
				return true;
			}
			return false;
		}

		public void RemoveAt(int index)
		{
			T item = this.items[index];
			this.items.RemoveAt(index);
			item.ValueChanged -= new EventHandler(this.OnItemValueChanged);
			this.itemTexts.RemoveAt(index);
			this.controlItems.RemoveAt(index);
			// The removed item's selection is cleared before later ones shift; in the other order,
			// a selection shifted down onto this position would be cleared too.
			this.RemoveItemLinkTo(index);
			this.UpdateIndexLinkTo_WhenItemRemoved(index);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		private readonly List<ControlItem> controlItems;

		private readonly List<string> itemTexts;

		private readonly List<T> items;

		private readonly ControlState controlState;

		private readonly NoteFormat noteFormat;
	}
}
