/*
 * Tracks focus and selection over a ListItemCollection, turning mouse, keyboard and code requests
 * into the Selected and Focused flags on items and into two parallel committed lists,
 * SelectedIndices and SelectedItems. Mouse presses and drags only paint items and collect a
 * pending set in MouseSelectingIndices. UpdateSelectionDataForDragging later copies that set into
 * the committed lists and raises SelectedIndexChanged. Keyboard moves and code calls write the
 * committed lists directly, inserting each item at the position of its index in the sorted
 * SelectedIndices. The constructor subscribes to the collection's change events so that indices,
 * focus and the anchor item (_originItem) are rebuilt after the collection changes, and Dispose
 * unsubscribes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
	#region ListSelectionIterator

	/// <summary>
	/// ListのItemの選択を処理するクラス
	/// </summary>
	internal class ListSelectionIterator : ListIterator, IDisposable
	{

		/// <summary>
		/// スペースキー
		/// </summary>
		private const char SPACE_CHAR = ' ';

		#region フィールド

		/// <summary>
		/// Set to CurrentIndex by a Shift or Shift+Control press in MultiExtended mode.
		/// MultiExtendedMouseDrag uses the range from the anchor to this index as the area the
		/// press painted. Reset to -1 when the drag is committed.
		/// </summary>
		private int _lastMouseUpIndex = -1;
		/// <summary>
		/// True after a plain or Shift press in MultiExtended mode and false after commit. While
		/// dragging, it lets cells leaving the range lose their highlight even when they are
		/// committed, and it counts an uncommitted anchor as selected.
		/// </summary>
		private bool _clearOtherSelection = false;

		/// <summary>
		/// 現在のマウスのドラッグ状態
		/// </summary>
		protected bool _dragging = false;

		/// <summary>
		/// コードで選択状態を指定しているかどうか
		/// </summary>
		private bool _isSelectingByCode = false;

		/// <summary>
		/// 常時選択する確定項目。
		/// </summary>
		private ListItem _originItem = null;

		#region 選択状態のコレクション

		/// <summary>
		/// 選択されているItemのコレクション
		/// </summary>
		private List<ListItem> _selectedItems;

		/// <summary>
		/// マウス のドラッグによる選択を完了する前に選択された Item のコレクション。
		/// </summary>
		private List<int> _mouseSelectingIndices;

		/// <summary>
		/// マウス のドラッグによる選択を完了する前に選択された Item のコレクション。
		/// </summary>
		private List<ListItem> _mouseSelectedItems;

		/// <summary>
		/// 選択されているIndexのコレクション。
		/// </summary>
		private List<int> _selectedIndecs;
		#endregion

		/// <summary>
		/// Assigning through the SelectionMode property, not this field, runs
		/// ProcessSelectionModeChanged to reshape the current selection.
		/// </summary>
		private SelectionMode _selectionMode = SelectionMode.One;

		/// <summary>
		/// Written through FocusedItem so that FocusedItemChanged fires. The item's own Focused
		/// flag is set separately by Focus, FocusFirst and UpdateFocusedItem.
		/// </summary>
		private ListItem _focusedItem = null;

		/// <summary>
		/// Set by either Dispose path so that unsubscribing runs at most once.
		/// </summary>
		private bool _disposed;

		#endregion

		#region Event

		public event EventHandler FocusedItemChanged;

		protected virtual void OnFocusedItemChanged(object sender, EventArgs e)
		{
			if (FocusedItemChanged != null)
			{
				FocusedItemChanged(sender, e);
			}
		}

		/// <summary>
		/// SelectedIndexChangedイベント。
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Raises SelectedIndexChanged whenever the committed selection changes, not only when the
		/// first selected index changes.
		/// </summary>
		protected virtual void OnSelectedItemsChanged()
		{
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// NeedScrollToFocusItemイベント。
		/// </summary>
		public event EventHandler NeedScrollToFocusItem;

		/// <summary>
		/// Raised after every focus move so that the owning view can scroll the focused item into
		/// sight.
		/// </summary>
		protected virtual void OnNeedScrollToFocusItem(object sender, EventArgs e)
		{
			if (NeedScrollToFocusItem != null)
			{
				NeedScrollToFocusItem(sender, e);
			}
		}

		#endregion

		/// <summary>
		/// The handlers keep this iterator reachable from the collection until Dispose removes
		/// them.
		/// </summary>
		public ListSelectionIterator(ListItemCollection items) : base(items)
		{
			items.CollectionChanging += Items_CollectionChanging;
			items.CollectionChanged += Items_CollectionChanged;
		}

		#region Destructor

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Handlers are removed only on the Dispose() path. The finalizer path passes false and
		/// does not touch the other object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing && Items != null)
				{
					Items.CollectionChanging -= Items_CollectionChanging;
					Items.CollectionChanged -= Items_CollectionChanged;
				}
			}

			_disposed = true;
		}

		~ListSelectionIterator()
		{
			Dispose(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// 現在Focusが当たっているItem。
		/// </summary>
		public ListItem FocusedItem
		{
			get
			{
				return _focusedItem;
			}
			set
			{
				// FocusedItemChanged fires only on a real change, so setting the same item again
				// is silent.
				if (_focusedItem != value)
				{
					_focusedItem = value;
					OnFocusedItemChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 現在インデックスからItemプロパティは内部リストにあるアイテムを取得します。
		/// <remarks>
		/// The item at the index specified by the current index.read-only。
		/// </remarks>
		/// </summary>
		protected ListItemCollection Items
		{
			get
			{
				// Casts with as, so this is null if the base list is some other type. CanSelect,
				// SetHighlight and SearchInitial check for that.
				return this.InnerList as ListItemCollection;
			}
		}

		/// <summary>
		/// Created lazily. It holds the pending indices painted during a mouse press or drag and is
		/// emptied on commit or when code selects.
		/// </summary>
		internal List<int> MouseSelectingIndices
		{
			get
			{
				if (this._mouseSelectingIndices == null)
				{
					this._mouseSelectingIndices = new List<int>();
				}
				return this._mouseSelectingIndices;
			}
		}

		internal List<ListItem> MouseSelectedItems
		{
			get
			{
				if (this._mouseSelectedItems == null)
				{
					this._mouseSelectedItems = new List<ListItem>();
				}
				return this._mouseSelectedItems;
			}
		}

		/// <summary>
		/// 現在、選択されているアイテムのIndex。
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// 値が-1 以上で、Items、SelectionMode が Nonenに設定されていないインデックスの有効な数傾向 (0またはItems.Count - 1より少ないも少ない; 値が-1 であり、SelectionMode が Oneもしくは MultiSimple または MultiExtendedの場合。
		/// </exception>
		public int SelectedIndex
		{
			// Returns the first entry of SelectedIndices, or -1 when nothing is committed.
			get
			{
				int index = -1;

				if (SelectedIndices.Count > 0)
				{
					index = SelectedIndices[0];
				}

				return index;
			}
			set
			{
				if (this.SelectedIndex != value)
				{
					// Accepts -1 to Count-1. With 5 items, -1 to 4 pass and 5 throws. The range is
					// checked only when the value differs from the current SelectedIndex.
					if (value < -1 || value > this.Items.Count - 1)
					{
						throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "SelectedIndex", value.ToString()));
					}

					this.SelectByCode(value);
				}
			}
		}

		/// <summary>
		/// 現在、選択されているIndexのコレクションを取得します。
		/// <remarks>
		/// 要素 （Index）がItem にまでリストを配列で返す場合。
		/// </remarks>
		/// </summary>
		public List<int> SelectedIndices
		{
			get
			{
				if (this._selectedIndecs == null)
				{
					this._selectedIndecs = new List<int>();
				}

				return this._selectedIndecs;
			}
		}

		/// <summary>
		/// 現在選択されているアイテムのItem。
		/// </summary>
		public ListItem SelectedItem
		{
			get
			{
				// Null when nothing is selected, or when the first stored index no longer fits the
				// collection.
				if (this.SelectedIndex >= 0 && this.SelectedIndex < this.Items.Count)
				{
					return this.Items[this.SelectedIndex];
				}

				return null;
			}
		}

		/// <summary>
		/// 現在選択されているItemのコレクションを取得します。
		/// <remarks>
		/// リストの要素 （Item）を配列で返す場合。
		/// </remarks>
		/// </summary>
		public List<ListItem> SelectedItems
		{
			get
			{
				if (this._selectedItems == null)
				{
					this._selectedItems = new List<ListItem>();
				}

				return this._selectedItems;
			}
		}

		public SelectionMode SelectionMode
		{
			get
			{
				return _selectionMode;
			}
			set
			{
				if (_selectionMode != value)
				{
					_selectionMode = value;
					ProcessSelectionModeChanged();
				}
			}
		}

		#endregion

		#region Public

		/// <summary>
		/// Focusを取得されたときにの動作を行う抽象操作。
		/// </summary>
		public void GotFocus()
		{
			// Acts only while no item has focus. It focuses the first enabled and visible item but
			// does not select it.
			if (CurrentIndex == -1 && this.Items.Count != 0)
			{
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (this.CanSelect(i))
					{
						this.Focus(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Focusを失ったときに動作を行う抽象操作。
		/// </summary>
		public void LostFocus()
		{
			// Commits a pending drag so that losing focus mid-drag does not leave painted but
			// uncommitted items.
			if (this._dragging)
			{
				UpdateSelectionDataForDragging();
			}
		}

		/// <summary>
		/// マウスダウン
		/// </summary>
		public void MouseDownTo(int index)
		{
			// In None mode, leftover SelectedItems are cleared. SelectedIndices is left untouched
			// here. The change event is raised only at the end, after focus has moved.
			bool selectedItemsInvalid = false;
			if (this.SelectionMode == SelectionMode.None && this.SelectedItems.Count != 0)
			{
				this.SelectedItems.Clear();
				selectedItemsInvalid = true;
			}

			if (!this.CanSelect(index))
			{
				return;
			}

			// None mode changes no selection, but the press still focuses the item and starts a
			// drag.
			switch (this.SelectionMode)
			{
				case SelectionMode.One:
					this.MouseDownSelectOne(index);
					break;

				case SelectionMode.MultiSimple:
					this.MouseDownReverseSelect(index);
					break;

				case SelectionMode.MultiExtended:
					this.MultiExtendedMouseDown(index);
					break;
			}

			// From here until commit, MouseMoveTo acts and MoveTo ignores keyboard moves.
			this._dragging = true;
			Focus(index);

			if (selectedItemsInvalid)
			{
				OnSelectedItemsChanged();
			}
		}

		/// <summary>
		/// マウス移動
		/// </summary>
		public virtual void MouseMoveTo(int index)
		{
			if (!this._dragging)
			{
				return;
			}

			if (!this.CanSelect(index))
			{
				return;
			}

			// Moving within the current item does nothing. The drag logic relies on CurrentIndex
			// being the previous drag position.
			if (this.CurrentIndex == index)
			{
				return;
			}

			switch (this.SelectionMode)
			{
				case SelectionMode.One:
					// In One mode, dragging moves the single pending highlight: the old pending
					// cells are cleared and the list then holds only the new index.
					foreach (int indexItem in this.MouseSelectingIndices)
					{
						this.SetHighlight(indexItem, false);
					}
					this.SetHighlight(index, true);
					this.MouseSelectingIndices.Clear();
					this.MouseSelectingIndices.Add(index);
					break;

				case SelectionMode.MultiExtended:
					this.MultiExtendedMouseDrag(index);
					break;
			}

			// Focus moves only after MultiExtendedMouseDrag has run, because that method reads
			// CurrentIndex as the previous drag end. In MultiSimple mode a drag moves only the
			// focus.
			this.Focus(index);
		}

		/// <summary>
		/// キー押下による検索
		/// </summary>
		public void SearchInitial(char initial, int matchingSubItemIndex)
		{
			// -1 means there is no sub item column to match against, so no search takes place.
			if (matchingSubItemIndex == -1)
			{
				return;
			}

			// スペースで複数選択を不可能にする
			// （スペースを押していても、カレント項目は変更される）
			if ((this.SelectionMode == SelectionMode.MultiSimple && initial == ListSelectionIterator.SPACE_CHAR) || this.Items == null)
			{
				return;
			}

			object value = null;
			string text;

			// カレントより下を検索
			for (int i = this.CurrentIndex + 1; i < this.Items.Count; i++)
			{
				SubItemCollection sic = this.Items[i].SubItems;

				if (sic != null && sic.Count > 0)
				{
					if (matchingSubItemIndex < sic.Count)
					{
						value = sic[matchingSubItemIndex].Value;
					}

					text = value == null ? string.Empty : value.ToString();

					// ヒットしたなら
					if (ListHelper.StartsWith(text, initial, true) && this.CanSelect(i))
					{
						// MoveTo both focuses and, depending on the mode, selects the match.
						this.MoveTo(i);
						return;
					}
				}
			}

			// 上を検索
			for (int i = 0; i < this.CurrentIndex; i++)
			{
				SubItemCollection sic = this.Items[i].SubItems;

				if (sic != null && sic.Count > 0)
				{
					if (matchingSubItemIndex < sic.Count)
					{
						value = sic[matchingSubItemIndex].Value;
					}

					text = value == null ? string.Empty : value.ToString();

					// ヒットしたなら
					if (ListHelper.StartsWith(text, initial, true) && this.CanSelect(i))
					{
						this.MoveTo(i);
						return;
					}
				}
			}
		}

		/// <summary>
		/// キー押下によるフォーカス項目の選択
		/// </summary>
		public void KeyDownSelectFocusedItem()
		{
			// Ignored during a drag, because keyboard selection would clash with the pending mouse
			// set.
			if (this.FocusedItem == null || !this.CanSelect(this.CurrentIndex) || this._dragging)
			{
				return;
			}

			switch (this.SelectionMode)
			{
				case SelectionMode.One:
					// One mode selects the focused item unless it is already selected or exactly
					// Control is held.
					if (!this.FocusedItem.Selected && Control.ModifierKeys != Keys.Control)
					{
						this.KeyDownSelect(this.CurrentIndex);
					}
					break;

				case SelectionMode.MultiSimple:
					// MultiSimple toggles the focused item unless exactly Control is held.
					if (Control.ModifierKeys != Keys.Control)
					{
						this.KeyDownReverseSelect(this.CurrentIndex);
					}
					break;

				case SelectionMode.MultiExtended:
					// MultiExtended replaces the whole selection with the focused item only when
					// no modifier is held.
					if (Control.ModifierKeys == Keys.None)
					{
						this.KeyDownSelect(this.CurrentIndex);
					}
					break;
			}

			// A selected current item becomes the anchor for later Shift ranges.
			if (this.Items[this.CurrentIndex].Selected)
			{
				this._originItem = this.Items[this.CurrentIndex];
			}

		}

		/// <summary>
		/// プログラムでの制御
		/// </summary>
		public virtual void SetSelectedByCode(int index, bool value)
		{
			// The flag makes CanSelect skip the enabled and visible checks for this one call.
			this._isSelectingByCode = true;
			this.SetSelected(index, value);
			this._isSelectingByCode = false;
		}

		/// <summary>
		/// プログラムでの制御
		/// </summary>
		public virtual void SetSelected(int index, bool value)
		{
			if (!this.CanSelect(index))
			{
				return;
			}

			// Cancels any pending drag first: pending cells lose their highlight, committed cells
			// get theirs back, and dragging stops.
			foreach (int i in this.MouseSelectingIndices)
			{
				this.SetHighlight(i, false);
			}

			foreach (int i in this.SelectedIndices)
			{
				this.SetHighlight(i, true);
			}

			this.MouseSelectingIndices.Clear();
			this._dragging = false;

			ListItem item = this.Items[index];

			bool changed = false;

			if (value)
			{
				// Read before One mode clears the lists. Reselecting the already selected item in
				// One mode gives oldindex == index, so no event fires even though the lists are
				// rebuilt.
				int oldindex = this.SelectedIndex;

				// SelectionMode.One の時は一つだけ選択されるべき
				if (this.SelectionMode == SelectionMode.One)
				{
					if (this.SelectedIndex != -1)
					{
						this.SetHighlight(this.SelectedIndex, false);
					}

					this.SelectedIndices.Clear();
					this.SelectedItems.Clear();
				}

				this.SetHighlight(index, true);

				if (!this.SelectedItems.Contains(item))
				{
					// After Sort, IndexOf gives the slot that keeps SelectedItems parallel to
					// SelectedIndices. For example, indices [2,7] become [2,5,7] when 5 is added,
					// so its item is inserted at position 1.
					changed = (oldindex != index);
					this.SelectedIndices.Add(index);
					this.SelectedIndices.Sort();
					int indexSelectedItem = this.SelectedIndices.IndexOf(index);
					this.SelectedItems.Insert(indexSelectedItem, item);
				}

				// The newly selected item becomes the anchor and also takes focus.
				this._originItem = item;

				this.Focus(index);

			}
			else
			{
				if (item.Selected)
				{
					item.Selected = false;
				}

				// Deselecting reports a change only if the item was in SelectedItems.
				this.SelectedIndices.Remove(index);
				if (this.SelectedItems.Contains(item))
				{
					this.SelectedItems.Remove(item);
					changed = true;
				}
			}

			if (changed)
			{
				this.OnSelectedItemsChanged();
			}
		}

		#endregion

		#region Internal

		/// <summary>
		/// Returns -1 when no item is enabled and visible. MoveBackward uses this to stop at the
		/// top.
		/// </summary>
		public int GetFirstSelectableIndex()
		{
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (this.CanSelect(i))
				{
					return i;
				}
			}

			return -1;
		}

		public int GetLastSelectableIndex()
		{
			for (int i = this.Items.Count - 1; i >= 0; i--)
			{
				if (this.CanSelect(i))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Commits the pending set: if it differs from the committed indices, both lists are
		/// rebuilt in pending order and the event fires. It then clears all drag state, including
		/// the Shift press bookkeeping.
		/// </summary>
		public void UpdateSelectionDataForDragging()
		{
			if (this._dragging)
			{
				if (!ListHelper.EqualsSelectedIndices(this.SelectedIndices, this.MouseSelectingIndices))
				{
					this.SelectedIndices.Clear();
					this.SelectedItems.Clear();
					foreach (int i in MouseSelectingIndices)
					{
						this.SelectedIndices.Add(i);
						this.SelectedItems.Add(this.Items[i]);
					}
					this.OnSelectedItemsChanged();
				}
				this.MouseSelectingIndices.Clear();
				this._dragging = false;
				this._lastMouseUpIndex = -1;
				this._clearOtherSelection = false;
			}
		}

		/// <summary>
		/// Does nothing and raises no event when SelectedItems is already empty.
		/// </summary>
		public void ClearSelected()
		{
			if (this.SelectedItems.Count == 0)
			{
				return;
			}

			foreach (int i in this.SelectedIndices)
			{
				this.SetHighlight(i, false);
			}

			this.SelectedIndices.Clear();
			this.SelectedItems.Clear();
			this.OnSelectedItemsChanged();
		}

		#endregion

		#region ListIterator

		/// <summary>
		/// A negative step reverses direction. The step counts visible items, and the walk stops at
		/// index 0. For example, from 5 with a step of 2 and item 4 hidden, it passes 4 (not
		/// counted), 3 and 2, so it lands on 2. The landing point then moves down to the nearest
		/// selectable item, or else up to the nearest one after it.
		/// </summary>
		public override void MoveBackward(int decrement)
		{
			if (decrement < 0)
			{
				this.MoveForward(-decrement);
				return;
			}

			if (this.CurrentIndex == this.GetFirstSelectableIndex())
			{
				return;
			}

			int startIndex = this.CurrentIndex;

			// When CurrentIndex is -1, the counting is skipped and the second loop finds the first
			// selectable item from 0.
			if (startIndex > 0 && decrement > 0)
			{
				int counter = 0;
				while (counter < decrement)
				{
					startIndex--;
					if (startIndex == 0)
					{
						break;
					}

					if (this.Items[startIndex].ActualVisible)
					{
						counter++;
					}
				}
			}

			for (int i = startIndex; i >= 0; i--)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}

			for (int i = startIndex + 1; i < this.Items.Count; i++)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}
		}

		/// <summary>
		/// Mirrors MoveBackward: the step counts visible items and stops at the last index, then it
		/// looks forward and finally backward for a selectable item.
		/// </summary>
		public override void MoveForward(int increment)
		{
			if (increment < 0)
			{
				this.MoveBackward(-increment);
				return;
			}

			if (this.CurrentIndex == this.GetLastSelectableIndex())
			{
				return;
			}

			int startIndex = this.CurrentIndex;

			if (startIndex != this.Items.Count - 1 && increment > 0)
			{
				int counter = 0;
				while (counter < increment)
				{
					startIndex++;
					if (startIndex == this.Items.Count - 1)
					{
						break;
					}

					if (this.Items[startIndex].ActualVisible)
					{
						counter++;
					}
				}
			}

			for (int i = startIndex; i < this.Items.Count; i++)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}

			for (int i = startIndex - 1; i >= 0; i--)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}
		}

		public override void MoveFirst()
		{
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}
		}

		public override void MoveLast()
		{
			for (int i = this.Items.Count - 1; i >= 0; i--)
			{
				if (this.CanSelect(i))
				{
					this.MoveTo(i);
					return;
				}
			}
		}

		public override void MoveNext()
		{
			this.MoveForward(1);
		}

		public override void MovePrevious()
		{
			this.MoveBackward(1);
		}

		#endregion

		#region Protected

		/// <summary>
		/// Ignored while dragging. Otherwise it focuses the target and applies the keyboard
		/// selection rule for the mode. MultiSimple and None only move focus.
		/// </summary>
		protected override void MoveTo(int index)
		{
			if (this._dragging)
			{
				return;
			}

			if (index >= 0 && index < this.Items.Count)
			{
				this.Focus(index);
			}

			ListItem item = this.Items[index];

			switch (this.SelectionMode)
			{
				case SelectionMode.One:
					this.KeyDownSelect(index);
					break;

				case SelectionMode.MultiExtended:
					// Without Shift, MultiExtended selects only the target. With Shift, it selects
					// the range from the anchor to the target.
					if ((Control.ModifierKeys & Keys.Shift) == 0)
					{
						this.KeyDownSelect(index);
					}
					else
					{
						item = this._originItem;
						if (item == null)
						{
							// If there is no anchor, the target is selected alone and becomes the
							// anchor when that succeeded.
							this.KeyDownSelect(index);
							ListItem content = this.Items[index];
							if (content.Selected)
							{
								this._originItem = content;
								item = content;
							}
						}
						else
						{
							if (item.Selected)
							{
								this.KeyDownSelect(this.Items.IndexOf(item), index);
							}
							else
							{
								// An anchor that is not selected makes Shift+move clear every
								// highlight and both lists. No change event is raised here.
								foreach (int i in this.SelectedIndices)
								{
									this.SetHighlight(i, false);
								}
								this.SelectedIndices.Clear();
								this.SelectedItems.Clear();
							}
						}
					}
					break;
			}

			// Without Shift, item is the target, so the target becomes the anchor. In the Shift
			// case the anchor is kept.
			this._originItem = item;
		}

		/// <summary>
		/// KeyDownSelect
		/// </summary>
		protected virtual void KeyDownSelect(int index)
		{
			this.KeyDownSelect(index, index);
		}

		/// <summary>
		/// KeyDownSelect
		/// </summary>
		protected void KeyDownSelect(int startIndex, int endIndex)
		{
			// The pair passes through ListHelper.Swap before use. GetSelectableIndices returns
			// null whenever start exceeds end.
			ListHelper.Swap(ref startIndex, ref endIndex);

			List<int> selectableIndexes = this.GetSelectableIndices(startIndex, endIndex);

			// If the selectable range already equals the committed set, nothing is repainted and
			// no event fires.
			if (ListHelper.EqualsSelectedIndices(this.SelectedIndices, selectableIndexes))
			{
				return;
			}

			foreach (int i in this.SelectedIndices)
			{
				this.SetHighlight(i, false);
			}

			this.SelectedIndices.Clear();
			this.SelectedItems.Clear();

			// Disabled or hidden items in the range are left out. KeyDownSelect(2, 6) with item 4
			// disabled commits [2,3,5,6].
			foreach (int i in selectableIndexes)
			{
				this.SetHighlight(i, true);
				this.SelectedIndices.Add(i);
				this.SelectedIndices.Sort();
				int indexItem = this.SelectedIndices.IndexOf(i);
				this.SelectedItems.Insert(indexItem, this.Items[i]);
			}

			this.OnSelectedItemsChanged();
		}

		protected void KeyDownReverseSelect(int index)
		{
			if (!this.CanSelect(index))
			{
				return;
			}

			// Flips the item's flag, then mirrors the new state into both lists. Removal uses one
			// shared position because the two lists are parallel.
			this.SetHighlight(index, !this.Items[index].Selected);

			if (this.Items[index].Selected)
			{
				this.SelectedIndices.Add(index);
				this.SelectedIndices.Sort();

				int indexItem = this.SelectedIndices.IndexOf(index);
				this.SelectedItems.Insert(indexItem, this.Items[index]);
			}
			else
			{
				int indexItem = this.SelectedIndices.IndexOf(index);
				this.SelectedIndices.RemoveAt(indexItem);
				this.SelectedItems.RemoveAt(indexItem);
			}

			this.OnSelectedItemsChanged();
		}

		protected void MultiExtendedMouseDown(int index)
		{

			int minIndex;
			int maxIndex;
			int originIndex;

			// The match is on the exact modifier set, so any other combination, such as one
			// including Alt, takes the default plain-click path.
			switch (Control.ModifierKeys)
			{
				case Keys.Control: // 現在選択されているアイテム以外を反転して選択し直す
					this.MouseDownReverseSelect(index);
					break;

				case Keys.Shift: // フォーカスを合わせたアイテムと現在選択されているアイテムの間を選択する
					// Pressing the current item with Shift seeds the pending set with the
					// committed selection.
					if (this.CurrentIndex == index)
					{
						MouseSelectingIndices.AddRange(this.SelectedIndices);
					}

					this._lastMouseUpIndex = this.CurrentIndex;
					this._clearOtherSelection = true;

					// Committed cells lose their highlight and leave the pending set. Only the
					// range from the anchor to the pressed item stays painted. Without an anchor,
					// the range is just the pressed item.
					foreach (int i in SelectedIndices)
					{
						this.SetHighlight(i, false);
						this.MouseSelectingIndices.Remove(i);
					}

					originIndex = minIndex = maxIndex = this.Items.IndexOf(this._originItem);
					if (minIndex == -1)
					{
						minIndex = index;
					}

					maxIndex = index;

					ListHelper.Swap(ref minIndex, ref maxIndex);

					List<int> selected = this.GetSelectableIndices(minIndex, maxIndex);

					// An anchor that cannot be selected is still painted if it was committed. An
					// anchor that is not committed is removed from the range.
					if (!this.CanSelect(originIndex))
					{
						if (this.SelectedIndices.Contains(originIndex))
						{
							selected.Add(originIndex);
							selected.Sort();
						}
					}


					if (originIndex != -1 && !this.SelectedIndices.Contains(originIndex))
					{
						selected.Remove(originIndex);
					}

					foreach (int i in selected)
					{
						this.SetHighlight(i, true);
					}

					this.MouseSelectingIndices.AddRange(selected);
					break;

				// 現在選択されているアイテムだけ選択する。
				// 現在選択されているアイテムが非表示だった場合、基点になっているアイテムから
				// 現在選択されているアイテムの間を部分的に選択する。
				case Keys.Shift | Keys.Control:
					// Pressing the current item with Shift+Control keeps the committed selection
					// as the pending set and paints nothing new.
					if (this.CurrentIndex == index)
					{
						MouseSelectingIndices.AddRange(SelectedIndices);
						return;
					}

					this._lastMouseUpIndex = this.CurrentIndex;
					int originalIndex = this.Items.IndexOf(this._originItem);
					originIndex = originalIndex;
					if (originIndex == -1)
					{
						originIndex = this.CurrentIndex;
					}

					maxIndex = this.CurrentIndex;
					ListHelper.Swap(ref originIndex, ref maxIndex);

					// Starts from the committed set, then unpaints and drops the previous
					// anchor-to-current range, so that the new range replaces it.
					MouseSelectingIndices.AddRange(this.SelectedIndices);
					foreach (int i in this.GetSelectableIndices(originIndex, maxIndex))
					{
						this.SetHighlight(i, false);
						MouseSelectingIndices.Remove(i);
					}

					originIndex = originalIndex;
					minIndex = index;
					maxIndex = index;

					bool selectionState;
					// The new range takes the anchor's state: selected if the anchor is flagged or
					// committed. With no anchor, the range is just the pressed item and it is
					// selected.
					if (this._originItem != null)
					{
						selectionState = this._originItem.Selected || this.SelectedIndices.Contains(originalIndex);
					}
					else
					{
						selectionState = true;
						originIndex = index;
					}

					ListHelper.Swap(ref originIndex, ref maxIndex);

					foreach (int i in this.GetSelectableIndices(originIndex, maxIndex))
					{
						this.SetHighlight(i, selectionState);
						if (selectionState)
						{
							if (!MouseSelectingIndices.Contains(i))
							{
								MouseSelectingIndices.Add(i);
							}
						}
						else
						{
							if (MouseSelectingIndices.Contains(i))
							{
								MouseSelectingIndices.Remove(i);
							}
						}
					}
					MouseSelectingIndices.Sort();
					break;

				default:
					this._clearOtherSelection = true;
					this.MouseDownSelectOne(index);
					break;
			}

			// The first press with no anchor makes the pressed item the anchor.
			if (this._originItem == null)
			{
				this._originItem = this.Items[index];
			}
		}

		protected void MultiExtendedMouseDrag(int index)
		{

			// Runs before focus moves, so CurrentIndex is the previous drag end and index is the
			// new one.
			int originIndex = this.Items.IndexOf(this._originItem);
			bool originSelected;
			if (this.CanSelect(originIndex))
			{
				// originSelected decides whether the drag paints items as selected or unselected.
				// outSide keeps an anchor that is neither committed nor flagged out of every
				// range.
				originSelected = this._originItem.Selected || (this._clearOtherSelection && !this.SelectedIndices.Contains(originIndex));
			}
			else
			{
				originSelected = this.SelectedIndices.Contains(originIndex);
			}

			bool outSide = !this.SelectedIndices.Contains(originIndex) && !this._originItem.Selected;
			int minIndex = originIndex;
			int maxIndex = this._lastMouseUpIndex;

			List<int> lastSelected;
			// lastSelected is the range painted by a Shift press, from the anchor to
			// _lastMouseUpIndex. It is empty when there was no such press.
			if (maxIndex == -1 || minIndex == maxIndex)
			{
				lastSelected = new List<int>();
			}
			else
			{
				ListHelper.Swap(ref minIndex, ref maxIndex);
				lastSelected = this.GetSelectableIndices(minIndex, maxIndex);
			}

			minIndex = originIndex;
			maxIndex = this.CurrentIndex;

			ListHelper.Swap(ref minIndex, ref maxIndex);

			// selected is the previous drag extent. The new extent runs from the anchor to index,
			// and cells of the old extent that fall outside it are reverted below.
			List<int> selected = this.GetSelectableIndices(minIndex, maxIndex);

			if (!this.CanSelect(originIndex) && originSelected)
			{
				selected.Add(originIndex);
				selected.Sort();
			}

			if (outSide)
			{
				selected.Remove(originIndex);
			}

			minIndex = originIndex;

			maxIndex = index;

			ListHelper.Swap(ref minIndex, ref maxIndex);

			if (originSelected)
			{
				// When painting selected, cells that leave the range are unpainted and dropped
				// from pending if this was a clearing press, they were not committed, or the Shift
				// press painted them. For example, with anchor 2, dragging back from 6 to 4
				// unpaints 5 and 6.
				foreach (int i in selected)
				{
					if (this._clearOtherSelection || !SelectedIndices.Contains(i) || lastSelected.Contains(i))
					{
						if (i < minIndex || i > maxIndex)
						{
							this.SetHighlight(i, false);
							this.MouseSelectingIndices.Remove(i);
						}
					}
				}
			}
			else
			{
				// When painting unselected, committed cells that leave the range get their
				// highlight back and return to the pending set.
				foreach (int i in selected)
				{
					if (i != originIndex && this.SelectedIndices.Contains(i))
					{
						if (i < minIndex || i > maxIndex)
						{
							this.SetHighlight(i, true);
							this.MouseSelectingIndices.Add(i);
						}
					}
				}

				this.MouseSelectingIndices.Sort();
			}

			lastSelected = this.GetSelectableIndices(minIndex, maxIndex);

			if (!this.CanSelect(originIndex) && originSelected)
			{
				lastSelected.Add(originIndex);
				lastSelected.Sort();
			}

			if (outSide)
			{
				lastSelected.Remove(originIndex);
			}

			// Paints the new extent with the anchor's state and keeps the pending set in step with
			// it, without duplicates.
			foreach (int i in lastSelected)
			{
				this.SetHighlight(i, originSelected);
				if (originSelected)
				{
					if (!this.MouseSelectingIndices.Contains(i))
					{
						this.MouseSelectingIndices.Add(i);
					}
				}
				else
				{
					if (this.MouseSelectingIndices.Contains(i))
					{
						this.MouseSelectingIndices.Remove(i);
					}
				}
			}

			this.MouseSelectingIndices.Sort();

		}

		/// <summary>
		/// Plain press: committed cells lose their highlight, and the pressed item is painted,
		/// added to the pending set and made the anchor.
		/// </summary>
		protected void MouseDownSelectOne(int index)
		{
			foreach (int i in SelectedIndices)
			{
				this.SetHighlight(i, false);
			}

			this.SetHighlight(index, true);
			this.MouseSelectingIndices.Add(index);
			this._originItem = this.Items[index];
		}

		/// <summary>
		/// Toggle press: the pending set is the committed selection with the pressed item added or
		/// removed according to its flipped flag.
		/// </summary>
		protected void MouseDownReverseSelect(int index)
		{
			this.SetHighlight(index, !this.Items[index].Selected);

			this.MouseSelectingIndices.AddRange(this.SelectedIndices);

			if (this.Items[index].Selected)
			{
				this.MouseSelectingIndices.Add(index);
				this.MouseSelectingIndices.Sort();
			}
			else
			{
				this.MouseSelectingIndices.Remove(index);
			}

			this._originItem = this.Items[index];
		}

		protected virtual bool CanSelect(int index)
		{
			// Out-of-range indices and a missing collection are never selectable. During code
			// selection, disabled or hidden items are allowed.
			bool flag = true;

			ListItemCollection itemCollection = this.Items;
			if (itemCollection == null || (itemCollection != null && (index < 0 || index >= itemCollection.Count)))
			{
				flag = false;
			}
			else if (!this._isSelectingByCode)
			{
				ListItem item = itemCollection[index];
				flag = item.Enabled && item.ActualVisible;
			}

			return flag;
		}

		/// <summary>
		/// Focus
		/// </summary>
		protected void Focus(int index)
		{
			bool selectedItemsInvalid = false;
			// In None mode, moving focus to another item drops leftover SelectedItems. The event
			// waits until focus and scrolling are done.
			if (this.CurrentIndex != index && this.SelectionMode == SelectionMode.None && this.SelectedItems.Count != 0)
			{
				this.SelectedItems.Clear();
				selectedItemsInvalid = true;
			}

			if (this.FocusedItem != null)
			{
				this.FocusedItem.Focused = false;
			}

			// Clears the old item's Focused flag before the base move, then sets it on the new
			// item, so at most one item here carries the flag.
			base.MoveTo(index);

			this.FocusedItem = this.Items[index];

			if (this.FocusedItem != null)
			{
				this.FocusedItem.Focused = true;
			}

			OnNeedScrollToFocusItem(this, EventArgs.Empty);

			if (selectedItemsInvalid)
			{
				OnSelectedItemsChanged();
			}
		}

		/// <summary>
		/// SelectByCode
		/// </summary>
		protected void SelectByCode(int index)
		{
			// Does nothing when the index is already first in the selection. In multi modes it
			// adds without clearing, so with [1] selected, setting 4 gives [1,4] and SelectedIndex
			// stays 1.
			if (this.SelectedIndex == index)
			{
				return;
			}

			this._isSelectingByCode = true;

			foreach (int i in this.MouseSelectingIndices)
			{
				this.SetHighlight(i, false);
			}

			foreach (int i in this.SelectedIndices)
			{
				this.SetHighlight(i, true);
			}

			this.MouseSelectingIndices.Clear();
			this._dragging = false;

			// -1 clears the selection. None mode rejects any other index with
			// InvalidOperationException.
			if (index == -1)
			{
				this.ClearSelected();
			}
			else
			{
				switch (this.SelectionMode)
				{
					case SelectionMode.None:
						throw new InvalidOperationException();
					case SelectionMode.One:
						this.DoSelectWhenOneMode(index);
						break;
					case SelectionMode.MultiSimple:
					case SelectionMode.MultiExtended:
						this.DoSelectWhenSimpleOrExtendedMode(index);
						break;
				}
			}

			this._isSelectingByCode = false;
		}

		#endregion

		private void DoSelectWhenSimpleOrExtendedMode(int index)
		{
			if (!this.CanSelect(index))
			{
				return;
			}

			// Already flagged items are left alone, with no focus move or event.
			if (!this.Items[index].Selected)
			{
				this.SetHighlight(index, true);

				this.SelectedIndices.Add(index);
				this.SelectedIndices.Sort();
				int indexItem = this.SelectedIndices.IndexOf(index);
				this.SelectedItems.Insert(indexItem, this.Items[index]);

				this.Focus(index);
				this._originItem = this.Items[index];

				this.OnSelectedItemsChanged();
			}
		}

		private void DoSelectWhenOneMode(int index)
		{
			if (!this.CanSelect(index))
			{
				return;
			}

			if (this.SelectedIndex != -1)
			{
				this.SetHighlight(this.SelectedIndex, false);
			}

			// One mode replaces the whole selection with this item, focuses it and makes it the
			// anchor.
			this.SetHighlight(index, true);

			this.SelectedIndices.Clear();
			this.SelectedItems.Clear();

			this.SelectedIndices.Add(index);
			this.SelectedItems.Add(this.Items[index]);

			this.Focus(index);
			this._originItem = this.Items[index];

			this.OnSelectedItemsChanged();
		}

		protected virtual void SetHighlight(int index, bool selected)
		{
			ListItemCollection itemCollection = this.Items;
			if (itemCollection == null || itemCollection.Count == 0 || index < 0 || index >= itemCollection.Count)
			{
				return;
			}

			ListItem item = itemCollection[index];
			// Writes the flag only when it differs, so unchanged items are not set again.
			if (item.Selected != selected)
			{
				item.Selected = selected;
			}
		}

		private void Items_CollectionChanging(object sender, ListCollectionChangeEventArgs e)
		{
			// Commits a pending drag before the collection changes, while the pending indices
			// still refer to the same items.
			this.ProcessCollectionChanging();
		}

		private void Items_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
		{
			// Indices are rebuilt only when something is committed. Focus and anchor checks run
			// after every change.
			if (this._selectedIndecs != null && this._selectedIndecs.Count > 0)
			{
				this.UpdateIndicesForAllSelection(e);
			}
			this.ProcessCollectionChanged(e);
		}

		private void UpdateIndicesForAllSelection(ListCollectionChangeEventArgs e)
		{
			ListItemCollection itemCollection = this.Items;
			List<ListItem> selectedItemsTmp = this.SelectedItems;
			List<int> selectedIndeicesTmp = this.SelectedIndices;

			bool onSelectedItemsChanged = true;

			List<int> selectedIndices = new List<int>();
			switch (e.Action)
			{
				case ListCollectionChangeAction.Reset:
				case ListCollectionChangeAction.Set:
				case ListCollectionChangeAction.Insert:
				case ListCollectionChangeAction.Remove:
					{
						int index;

						index = -1;
						// Each selected item is looked up at its new position, and items no longer
						// in the collection are dropped. For any action not listed above, the new
						// list stays empty, so the selection is cleared.
						for (int i = 0; i < selectedItemsTmp.Count; i++)
						{
							index = itemCollection.IndexOf(selectedItemsTmp[i]);
							if (index != -1)
							{
								selectedIndices.Add(index);
							}
						}

						int selectedIndex = this.SelectedIndex;

						// When a bound owner removes the selected row, the selection moves instead
						// of vanishing. With 5 items, removing selected 4 leaves Count 4, so 3 is
						// selected. Removing selected 2 keeps index 2, which now holds the next
						// row, and no event fires.
						if (e.Action == ListCollectionChangeAction.Remove &&
							selectedIndex == e.Index &&
							itemCollection.Owner.IsBinding)
						{
							if (e.Index == itemCollection.Count && itemCollection.Count > 0)
							{
								int moveIndex = selectedIndex - 1;
								moveIndex = moveIndex < 0 ? 0 : moveIndex;
								selectedIndices.Add(moveIndex);
							}
							else if (e.Index < itemCollection.Count)
							{
								onSelectedItemsChanged = false;
								selectedIndices.Add(selectedIndex);
							}

						}

						selectedIndices.Sort();
						break;
					}
			}

			// Both lists are rebuilt from the new indices only if they differ, with SelectedItems
			// filled in index order.
			if (!ListHelper.EqualsSelectedIndices(selectedIndices, selectedIndeicesTmp))
			{
				selectedIndeicesTmp.Clear();
				selectedItemsTmp.Clear();

				if (selectedIndices.Count > 0)
				{
					selectedIndeicesTmp.AddRange(selectedIndices);
					for (int i = 0; i < selectedIndeicesTmp.Count; i++)
					{
						selectedItemsTmp.Add(itemCollection[selectedIndeicesTmp[i]]);
					}
				}

				if (onSelectedItemsChanged)
				{
					OnSelectedItemsChanged();
				}
			}
		}

		private void ProcessCollectionChanging()
		{
			if (this.MouseSelectingIndices.Count > 0)
			{
				this.UpdateSelectionDataForDragging();
			}
		}

		private void ProcessCollectionChanged(ListCollectionChangeEventArgs e)
		{
			this.UpdateItemState();
		}

		internal void UpdateItemState()
		{
			this.UpdateFocusedItem();

			this.UpdateOriginalItem();

		}

		protected virtual void UpdateFocusedItem()
		{
			if (this.FocusedItem != null)
			{
				if (this.Items.Count != 0)
				{
					int indexFocusedItem = this.Items.IndexOf(this.FocusedItem);
					if (indexFocusedItem == -1)
					{
						// If the focused item was removed, focus goes to the item before
						// CurrentIndex. For example, focus at 3 in 6 items leaves Count 5 and
						// focus on 2. Index 0 stays 0, and an index beyond Count goes to the last
						// item.
						if (this.CurrentIndex == 0)
						{
							base.MoveTo(0);
						}
						else if (this.CurrentIndex > 0 && this.CurrentIndex <= this.Items.Count)
						{
							base.MoveTo(this.CurrentIndex - 1);
						}
						else
						{
							base.MoveTo(this.Items.Count - 1);
						}

						this.FocusedItem = this.Items[this.CurrentIndex];
						this.FocusedItem.Focused = true;
					}
					else
					{
						base.MoveTo(indexFocusedItem);
					}

					OnNeedScrollToFocusItem(this, EventArgs.Empty);
				}
				else
				{
					// An empty collection clears focus and resets the base iterator.
					this.FocusedItem.Focused = false;
					this.FocusedItem = null;
					base.Reset();
				}
			}
			else
			{
				// With nothing focused, the first selectable item gets focus, as in GotFocus.
				if (this.CurrentIndex == -1 && this.Items.Count != 0)
				{
					for (int i = 0; i < this.Items.Count; i++)
					{
						if (this.CanSelect(i))
						{
							this.Focus(i);
							return;
						}
					}
				}
			}
		}

		protected virtual void UpdateOriginalItem()
		{
			// Drops the anchor once its item has left the collection, so later range code sees no
			// anchor.
			if (this._originItem != null)
			{
				int index = this.Items.IndexOf(this._originItem);
				if (index == -1)
				{
					this._originItem = null;
				}
			}
		}

		private void ProcessSelectionModeChanged()
		{
			switch (this.SelectionMode)
			{
				case SelectionMode.None:
					this.ProcessChangedToNoneMode();
					break;
				case SelectionMode.One:
					this.ProcessChangedToOneMode();
					break;
				case SelectionMode.MultiSimple:
				case SelectionMode.MultiExtended:
					this.ProceeChangedToSimpleOrExtendedMode();
					break;
			}

			// After any mode change, the focused item becomes the anchor only if it is selected.
			if (this.FocusedItem != null)
			{
				if (this.FocusedItem.Selected)
				{
					this._originItem = this.FocusedItem;
				}
				else
				{
					this._originItem = null;
				}
			}
		}

		private void ProceeChangedToSimpleOrExtendedMode()
		{
			if (this.SelectedItems.Count != 0)
			{
				// If items are listed but no indices are, as after a None-mode press, the indices
				// and flags are rebuilt from the items. Focus then goes to the last stored index.
				if (this.SelectedIndices.Count == 0)
				{
					foreach (ListItem item in this.SelectedItems)
					{
						int index = this.Items.IndexOf(item);
						item.Selected = true;
						this.SelectedIndices.Add(index);
					}
				}
				this.Focus(this.SelectedIndices[this.SelectedIndices.Count - 1]);
			}
			else
			{
				this.FocusFirst();
			}
		}

		private void ProcessChangedToOneMode()
		{
			bool selectedItemsChanged = false;
			// Keeps only the last item of SelectedItems. The event fires only if more than one
			// item was selected.
			if (this.SelectedItems.Count != 0)
			{
				if (this.SelectedItems.Count != 1)
				{
					selectedItemsChanged = true;
				}

				int indexLastItem = this.Items.IndexOf(this.SelectedItems[this.SelectedItems.Count - 1]);
				if (this.SelectedIndices.Count == 0)
				{
					this.SetHighlight(indexLastItem, true);
				}
				else
				{
					for (int i = 0; i < this.SelectedItems.Count - 1; i++)
					{
						SelectedItems[i].Selected = false;
					}

					this.SelectedIndices.Clear();
				}

				this.SelectedIndices.Add(indexLastItem);
				this.SelectedItems.Clear();
				this.SelectedItems.Add(this.Items[indexLastItem]);

				this._originItem = this.Items[indexLastItem];
				this.Focus(indexLastItem);
			}
			else
			{
				this.FocusFirst();
			}

			if (selectedItemsChanged)
			{
				this.OnSelectedItemsChanged();
			}
		}

		private void ProcessChangedToNoneMode()
		{
			// Clears every highlight and both lists, focuses index 0, and raises the event only if
			// something was selected.
			bool selectedItemsChanged = this.SelectedItems.Count > 0;

			foreach (int i in this.SelectedIndices)
			{
				this.SetHighlight(i, false);
			}

			this.SelectedIndices.Clear();
			this.SelectedItems.Clear();
			this.FocusFirst();

			if (selectedItemsChanged)
			{
				this.OnSelectedItemsChanged();
			}
		}

		/// <summary>
		/// Focuses index 0 even when that item is disabled or hidden, unlike GotFocus. It returns
		/// on an empty collection.
		/// </summary>
		private void FocusFirst()
		{
			if (this.Items.Count == 0)
			{
				return;
			}

			if (this.FocusedItem != null)
			{
				this.FocusedItem.Focused = false;
			}

			base.MoveTo(0);

			ListItem item = this.Items[0];

			if (this.FocusedItem != item)
			{
				this.FocusedItem = item;
			}

			item.Focused = true;

			this.OnNeedScrollToFocusItem(this, EventArgs.Empty);
		}

		private List<int> GetSelectableIndices(int startIndex, int endIndex)
		{
			// The range is inclusive. It returns null when start exceeds end, and an empty list
			// when no item in the range is selectable.
			if (startIndex > endIndex)
			{
				return null;
			}

			List<int> selected = new List<int>();
			for (int i = startIndex; i <= endIndex; i++)
			{
				if (this.CanSelect(i))
				{
					selected.Add(i);
				}
			}

			return selected;
		}
	}
	#endregion
}
