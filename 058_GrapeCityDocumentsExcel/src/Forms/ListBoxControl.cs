/*
 * List box control with single, multiple or extended selection. Single mode stores its selection
 * through the base index. The other two modes keep 1-based indices in two parallel lists: the
 * control state's SelectedIndices and the VML client Indexes. SelectedItemsCollection keeps both
 * lists in step with a set of items. Import sets the mode from the Text02 layout string before the
 * common import. The multi-select checks during loading read Text02 again rather than the current
 * mode.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel.Forms
{
	internal class ListBoxControl : SelectorControlBase<ListBoxControl, IListBox, ListBoxItem>, IListBox, IControl<IListBox>, IControl, ISelector<ListBoxItem>, ISelector, ICellLinkControl<int>, ICellLinkControl
	{
		public SelectionMode SelectionMode
		{
			get
			{
				// Any ShapeFrame other than Single or Multi reads as Extended.
				return Context.ControlState.ShapeFrame switch
				{
					ListSelectionMode.Single => SelectionMode.Single, 
					ListSelectionMode.Multi => SelectionMode.Multiple, 
					_ => SelectionMode.Extended, 
				};
			}
			set
			{
				ListSelectionMode mode;
				switch (value)
				{
				case SelectionMode.Single:
					mode = ListSelectionMode.Single;
					break;
				case SelectionMode.Multiple:
					mode = ListSelectionMode.Multi;
					break;
				case SelectionMode.Extended:
					mode = ListSelectionMode.Extended;
					break;
				default:
					throw new ArgumentException();
				}
				// Must run before ShapeFrame is overwritten, because it compares the old mode with
				// the new one.
				this.ResetSelection(value);
				Context.ControlState.ShapeFrame = mode;
				Context.VmlShape.ClientInfo.Font = mode;
			}
		}

		private void ResetSelection(SelectionMode newMode)
		{
			bool wasSingle = Context.ControlState.ShapeFrame == ListSelectionMode.Single;
			bool isSingle = newMode == SelectionMode.Single;
			// Switching between Multi and Extended keeps the selection. Only a switch into or out
			// of Single resets it.
			if (wasSingle == isSingle)
			{
				return;
			}
			if (isSingle)
			{
				List<int> indices = Context.ControlState.SelectedIndices;
				List<int> vmlIndices = Context.VmlShape.ClientInfo.Indexes;
				indices.Clear();
				vmlIndices.Clear();
			}
			else
			{
				// Leaving single mode zeroes the control state Flags and the VML Row.
				Context.ControlState.Flags = 0;
				Context.VmlShape.ClientInfo.Row = 0;
			}
		}

		public ICollection<ListBoxItem> SelectedItems
		{
			get
			{
				// Single mode returns an empty array or a one-item array. The multi modes return a
				// new live wrapper that writes through to both index lists.
				if (Context.ControlState.ShapeFrame == ListSelectionMode.Single)
				{
					if (SelectedIndex < 0)
					{
						return Array.Empty<ListBoxItem>();
					}
					return new ListBoxItem[1] { SelectedItem };
				}
				List<int> indices = Context.ControlState.SelectedIndices;
				List<int> vmlIndices = Context.VmlShape.ClientInfo.Indexes;
				return new SelectedItemsCollection(indices, vmlIndices, Items);
			}
		}

		public override int StoredIndex
		{
			get
			{
				if (Context.ControlState.ShapeFrame == ListSelectionMode.Single)
				{
					return base.StoredIndex;
				}
				List<int> indices = Context.ControlState.SelectedIndices;
				if (indices.Count == 0)
				{
					// Stored indices are 1-based, so 0 means nothing is selected.
					return 0;
				}
				return indices[0];
			}
			set
			{
				if (Context.ControlState.ShapeFrame == ListSelectionMode.Single)
				{
					base.StoredIndex = value;
					return;
				}
				List<int> indices = Context.ControlState.SelectedIndices;
				List<int> vmlIndices = Context.VmlShape.ClientInfo.Indexes;
				// Both lists are cleared before the range check, so a value that then throws
				// leaves the selection empty.
				indices.Clear();
				vmlIndices.Clear();
				if (value == 0)
				{
					return;
				}
				// Accepts 1 through the item count. With 3 items, 3 is stored and 4 throws.
				if (value < 0 || value > Context.ControlState.Items.Count)
				{
					throw new ArgumentOutOfRangeException();
				}
				indices.Add(value);
				vmlIndices.Add(value);
			}
		}

		public override FormControlType FormControlType => FormControlType.ListBox;

		public override ControlBuilderBase CreateAdapter()
		{
			return new ListBoxFactory(((BaseFormControl)this).Culture);
		}

		public override void ImportProperties(ControlImportContext context)
		{
			// Sets the selection mode from Text02 before the common import. The base import still
			// calls the base ImportLocked, not this one.
			this.ImportLocked(context);
			base.ImportProperties(context);
		}

		public void ImportLocked(ControlImportContext context)
		{
			string mode = context.Properties.Layout?.Text02;
			if (string.IsNullOrEmpty(mode))
			{
				return;
			}
			// The match is case-sensitive, so "Single" is reported as unrecognizable.
			switch (mode)
			{
			case "single":
				SelectionMode = SelectionMode.Single;
				break;
			case "multi":
				SelectionMode = SelectionMode.Multiple;
				break;
			case "extended":
				SelectionMode = SelectionMode.Extended;
				break;
			default:
				context.AddImportError("SelectionMode", "Value has unrecognizable enum member name.");
				break;
			}
		}

		public override void LoadSelectedIndex(ControlImportContext context)
		{
			if (!IsMultiSelect(context))
			{
				base.LoadSelectedIndex(context);
			}
		}

		private static bool IsMultiSelect(ControlImportContext context)
		{
			string mode = context.Properties.Layout?.Text02;
			if (!(mode == "multi"))
			{
				return mode == "extended";
			}
			return true;
		}

		public override void LoadExtraProperties(ControlImportContext context)
		{
			if (!IsMultiSelect(context))
			{
				base.LoadExtraProperties(context);
				return;
			}
			// Nothing is imported when there is no items source range or no Text10 value.
			if (ItemsSourceRange == null)
			{
				return;
			}
			string selection = context.Properties.Layout?.Text10;
			if (string.IsNullOrEmpty(selection))
			{
				return;
			}
			IList<ListBoxItem> items = Items;
			ICollection<ListBoxItem> selectedItems = SelectedItems;
			// Text10 holds comma-separated 1-based indices. For example, "1, 3" selects items[0]
			// and items[2]. Each bad entry logs its own error and the others are still added.
			string[] array = selection.Split(',');
			foreach (string text in array)
			{
				if (!int.TryParse(text.Trim(), out var result))
				{
					context.AddImportError("SelectedItems", "Selected index is not Int32.");
				}
				else if (result > 0 && result <= items.Count)
				{
					selectedItems.Add(items[result - 1]);
				}
				else
				{
					context.AddImportError("SelectedItems", "Selected index is out of range.");
				}
			}
		}

		/// <summary>
		/// A set of selected items backed by the two 1-based index lists. Each add or remove is
		/// applied to the set and to both lists.
		/// </summary>
		private class SelectedItemsCollection : ICollection<ListBoxItem>, IEnumerable<ListBoxItem>, System.Collections.IEnumerable
		{
			private readonly List<int> indices;

			private readonly List<int> vmlIndices;

			private readonly IList<ListBoxItem> items;

			private readonly HashSet<ListBoxItem> selected = new HashSet<ListBoxItem>();

			public int Count => this.selected.Count;

			public bool IsReadOnly => ((ICollection<ListBoxItem>)this.selected).IsReadOnly;

			public SelectedItemsCollection(List<int> indices, List<int> vmlIndices, IList<ListBoxItem> items)
			{
				this.indices = indices;
				this.vmlIndices = vmlIndices;
				this.items = items;
				// Indices outside 1 through the item count are skipped without an error.
				foreach (int num in indices)
				{
					int position = num - 1;
					if (position >= 0 && position < items.Count)
					{
						ListBoxItem item = items[position];
						this.selected.Add(item);
					}
				}
			}

			public void Add(ListBoxItem item)
			{
				int num = this.items.IndexOf(item);
				if (num < 0)
				{
					throw new ArgumentException(ResourceStrings.ExceptionSelectedItemNotFound2);
				}
				// A duplicate add changes nothing, so no index is stored twice by this path.
				if (this.selected.Add(item))
				{
					int index = num + 1;
					this.indices.Add(index);
					this.vmlIndices.Add(index);
				}
			}

			public void Clear()
			{
				this.selected.Clear();
				this.indices.Clear();
				this.vmlIndices.Clear();
			}

			public bool Contains(ListBoxItem item)
			{
				return this.selected.Contains(item);
			}

			public void CopyTo(ListBoxItem[] array, int arrayIndex)
			{
				this.selected.CopyTo(array, arrayIndex);
			}

			public bool Remove(ListBoxItem item)
			{
				bool flag = this.selected.Remove(item);
				if (flag)
				{
					// The index is recomputed from the item's position in Items.
					int value = this.items.IndexOf(item) + 1;
					this.indices.Remove(value);
					this.vmlIndices.Remove(value);
				}
				return flag;
			}

			public IEnumerator<ListBoxItem> GetEnumerator()
			{
				// Enumerates the item set, not the index lists.
				return this.selected.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return ((System.Collections.IEnumerable)this.selected).GetEnumerator();
			}
		}
	}
}
