/*
 * Tracks which date a calendar view has focused and which dates it has selected, at day or month
 * granularity, and turns keyboard and mouse actions into changes to them. It asks the
 * IDateSelectable owner whether a date can be focused or selected, and which selectable dates lie
 * inside a given day or month. Single-selection mode keeps its result in SelectedDate. The multi
 * modes keep theirs in Selections, whose adding event drops unselectable days. Mouse work goes
 * through a separate pending set: MouseDownTo starts a drag, MouseMoveTo reshapes the set, and
 * UpdateSelectionData commits it, while CancelSelecting discards it and restores focus. An origin
 * item anchors Shift ranges for both keyboard and mouse, and focus is kept between MinDate and
 * MaxDate.
 */
namespace GrapeCity.Win.Views {
	using System;
	using System.Windows.Forms;
	using GrapeCity.Win.Calendar;
	using System.Collections.Generic;
	using System.Drawing.Design;
	using SelectionMode = GrapeCity.Win.Calendar.SelectionMode;

	internal class DateSelector {

		private DateTime _maxDate;
		private DateTime _minDate;

		/// <summary>
		/// Written by FocusedItem and InternalFocusedItem, which clamp it and raise events, and by
		/// InternalSetFocusedItem, which does neither.
		/// </summary>
		private DateTime _focusedItem = DateTime.Today;
		/// <summary>
		/// Focus saved at mouse-down when the pressed item can take focus; CancelSelecting puts it
		/// back.
		/// </summary>
		private DateTime _originalFocusedItem = DateTime.Today;
		private SelectionMode _selectionMode = SelectionMode.One;
		private TimeUnit _minTimeUnit = TimeUnit.Day;
		/// <summary>
		/// Limit handed to both Selections and MouseSelectingItems; the setter rejects values of 1
		/// or less.
		/// </summary>
		private int _maxSelectionCount = 14;
		private Months _firstMonthInView = Calendar.Months.Default;
		private DateTimeEx _selectedDate = new DateTimeEx(DateTime.Today);
		/// <summary>
		/// Created lazily by the Selections getter, which also hooks the filtering handler.
		/// </summary>
		private SelectionCollection _selections = null;
		private IDateSelectable _owner = null;
		/// <summary>
		/// Set to true by SetOriginalItem whenever the origin actually changes; otherwise written
		/// only through HasSetOriginalItem.
		/// </summary>
		private bool _hasSetOriginalItem = false;

		public event FocusedDateChangedEventHandler FocusedDateChanged = null;
		public event SelectedDateChangedEventHandler SelectedDateChanged = null;
		public event EventHandler SelectionCanceled = null;

		/// <summary>
		/// Set on a plain or Shift MultiRich mouse-down and reset when the drag is committed.
		/// During a drag it puts the origin into adding mode and lets range trimming drop dates
		/// whatever their committed state.
		/// </summary>
		private bool _clearOtherSelection = false;
		/// <summary>
		/// True from MouseDownTo until UpdateSelectionData or CancelSelecting. While set, MoveTo
		/// and KeyDownSelectFocusItem do nothing.
		/// </summary>
		private bool _dragging = false;
		/// <summary>
		/// Holds the focused item at a Shift or Ctrl+Shift mouse-down and is cleared on commit.
		/// MultiRichMouseDrag treats the range from origin to it as part of the current gesture.
		/// </summary>
		private DateTime? _lastMouseUpItem = null;
		/// <summary>
		/// Anchor for Shift ranges, set through SetOriginalItem or OriginItem; null until first
		/// set.
		/// </summary>
		private DateTime? _originItem = null;
		/// <summary>
		/// Pending selection built during a mouse drag, copied to SelectedDate or Selections by
		/// UpdateSelectionData.
		/// </summary>
		private SelectionCollection _mouseSelectingItems = null;

		public event EventHandler InternalFocusedItemChanged = null;

        /// <summary>
        /// Only owner is validated. The bounds are stored as given and focus starts at today,
        /// unclamped.
        /// </summary>
        public DateSelector(DateTime maxDate, DateTime minDate, TimeUnit timeUnit, IDateSelectable owner) {
			if (owner == null) {
				throw new ArgumentNullException("owner", "owner can not be null");
			} else {
				this._maxDate = maxDate;
				this._minDate = minDate;
				this._minTimeUnit = timeUnit;
				this._owner = owner;
			}
		}

		public bool Dragging {
			get {
				return this._dragging;
			}
		}

		public int MaxSelectionCount {
			get {
				return this._maxSelectionCount;
			}
			set {
				// A limit below 2 is rejected before any state changes.
				if (value <= 1) {
					throw new ArgumentException();
				}
				if (this._maxSelectionCount != value) {
					// When the current selections exceed the new limit they are sorted before the
					// smaller limit is assigned.
					if (this.Selections.Count > value) {
						this.Selections.Sort();
					}
					this._maxSelectionCount = value;
					this.MouseSelectingItems.MaxCount = value;
					this.Selections.MaxCount = value;
				}
			}
		}

		internal DateTime OriginalFocusedItem {
			get {
				return _originalFocusedItem;
			}
		}

		public SelectionCollection MouseSelectingItems {
			get {
				if (this._mouseSelectingItems == null) {
					this._mouseSelectingItems = new SelectionCollection();
					this._mouseSelectingItems.MaxCount = this.MaxSelectionCount;
				}
				return this._mouseSelectingItems;
			}
		}

		public DateTime MaxDate {
			get {
				return this._maxDate;
			}
			set {
				if (this._maxDate != value) {
					this._maxDate = value;
					// Pulls focus inside the new bound through the FocusedItem setter, so
					// FocusedDateChanged is raised.
					if (this.FocusedItem > this.MaxDate) {
						this.FocusedItem = this.MaxDate;
					}
				}
			}
		}

		public DateTime MinDate {
			get {
				return this._minDate;
			}
			set {
				if (this._minDate != value) {
					this._minDate = value;
					// Pulls focus inside the new bound through the FocusedItem setter, so
					// FocusedDateChanged is raised.
					if (this.FocusedItem < this.MinDate) {
						this.FocusedItem = this.MinDate;
					}
				}
			}
		}

		public DateTime FocusedItem {
			get {
				return this._focusedItem;
			}
			set {
				// Clamps to MaxDate first, then MinDate, so MinDate wins if the bounds cross.
				// Example: MaxDate Jan 5, MinDate Jan 10, value Jan 20 gives Jan 5, then Jan 10.
				if (value > MaxDate) {
					value = MaxDate;
				}
				if (value < MinDate) {
					value = MinDate;
				}
				if (this._focusedItem != value) {
					DateTime oldItem = this._focusedItem;
					this._focusedItem = value;
					// Raised only on a real change, carrying the previous focus.
					this.OnFocusedDateChanged(new FocusedDateChangedEventArgs(oldItem));
				}
			}
		}

		internal DateTime InternalFocusedItem {
			get {
				return this._focusedItem;
			}
			// Clamps the same way but raises InternalFocusedItemChanged, which carries no old
			// value.
			set {
				if (value > MaxDate) {
					value = MaxDate;
				}
				if (value < MinDate) {
					value = MinDate;
				}
				if (this._focusedItem != value) {
					this._focusedItem = value;
					this.OnInternalFocusedItemChanged(EventArgs.Empty);
				}
			}
		}

		public TimeUnit MinTimeUnit {
			get {
				return this._minTimeUnit;
			}
			set {
				// Focus is not renormalized here; MoveTo moves a month-unit focus to day 1 only on
				// the next move.
				this._minTimeUnit = value;
			}
		}

		public DateTimeEx SelectedDate {
			get {
				return this._selectedDate;
			}
			set {
				// Null is accepted and clears the selection. A non-null date the owner reports no
				// selectable dates for throws ArgumentException before anything is changed.
				if ((value != this._selectedDate)) {
					if (value != null) {
						if (!this.IsSelectableDay((DateTime)value)) {
							throw new ArgumentException();
						}
					}
					DateTimeEx oldValue = this._selectedDate;
					this._selectedDate = value;
					this.OnSelectedDateChanged(new SelectedDateChangedEventArgs(oldValue));
				}
			}
		}

		public SelectionCollection Selections {
			get {
				// Hooked once, when the collection is created, so every later add passes through
				// SelectionsSelectionAdding.
				if (this._selections == null) {
					this._selections = new SelectionCollection();
					this._selections.MaxCount = this.MaxSelectionCount;
					// 追加直前イベントに登録。
					this._selections.SelectionAdding += new SelectionAddingEventHandler(SelectionsSelectionAdding);
				}
				return this._selections;
			}
		}

		public SelectionMode SelectionMode {
			get {
				return this._selectionMode;
			}
			set {
				this._selectionMode = value;
			}
		}

		internal IDateSelectable Owner {
			get {
				return this._owner;
			}
		}
		#region プロパティ

		internal bool HasSetOriginalItem {
			get {
				return this._hasSetOriginalItem;
			}
			set {
				this._hasSetOriginalItem = value;
			}
		}

		internal DateTime? OriginItem {
			get {
				return this._originItem;
			}
			set {
				this._originItem = value;
			}
		}
		#endregion

		public Months FirstMonthInView {
			get {
				return this._firstMonthInView;
			}
			set {
				if (value != this._firstMonthInView) {
					this._firstMonthInView = value;
				}
			}
		}
		#region メソッド

		/// <summary>
		/// Filters the dates about to be added to Selections down to those the owner calls
		/// selectable, by replacing e.Dates.
		/// </summary>
		public void SelectionsSelectionAdding(object sender, SelectionAddingEventArgs e) {
			// A single unselectable date becomes an empty array, so nothing is added.
			if (e.Dates.Length == 1) {
				if (!(this.IsSelectableDay(e.Dates[0]))) {
					e.Dates = new DateTime[0];
				}
			} else {
				// An empty request is left as it is.
				if (e.Dates.Length == 0) {
					return;
				}
				List<DateTime> list = new List<DateTime>();
				foreach (DateTime target in e.Dates) {
					if (this.IsSelectableDay(target)) {
						list.Add(target);
					}
				}
				// Keeps the order of the survivors. Example: {Jan 1, Jan 2, Jan 3} with Jan 2
				// unselectable becomes {Jan 1, Jan 3}.
				e.Dates = new DateTime[list.Count];
				list.CopyTo(e.Dates);
			}
		}
		#endregion

		/// <summary>
		/// Does nothing when the value is unchanged, so passing the current origin, including null,
		/// leaves HasSetOriginalItem as it was.
		/// </summary>
		private void SetOriginalItem(DateTime? newValue) {
			if (this._originItem != newValue) {
				this._originItem = newValue;
				this._hasSetOriginalItem = true;
			}
		}

		private void OnInternalFocusedItemChanged(EventArgs e) {
			if (InternalFocusedItemChanged != null) {
				InternalFocusedItemChanged(this, e);
			}
		}

		private void OnSelectionCanceled(EventArgs e) {
			if (SelectionCanceled != null) {
				SelectionCanceled(this, e);
			}
		}

		/// <summary>
		/// Any unit other than Day or Month reports false.
		/// </summary>
		public bool IsSelected(DateTime item, TimeUnit timeUnit) {
			bool s = false;
			switch (timeUnit) {
				case TimeUnit.Day:
					s = this.IsDaySelected(item);
					break;
				case TimeUnit.Month:
					s = this.IsMonthSelected(item);
					break;
			}
			return s;
		}

		protected virtual bool IsMonthSelected(DateTime item) {
			// In One mode only SelectedDate counts; every other mode checks Selections for a date
			// in the same year and month.
			if (this.SelectionMode == SelectionMode.One) {
				if (this.SelectedDate == null) {
					return false;
				}
				return ((item.Year == this.SelectedDate.Year) && (item.Month == this.SelectedDate.Month));
			}
			return this.Selections.IsExistSameMonth(item.Year, item.Month);
		}

		protected virtual bool IsDaySelected(DateTime item) {
			if (this.SelectionMode == SelectionMode.One) {
				if (this.SelectedDate == null) {
					return false;
				}
				// True when the two values are less than 24 hours apart; with both at midnight
				// that means the same calendar day.
				return ((item - this.SelectedDate.BaseDate).Days == 0);
			}
			return this.Selections.IsExistSameDate(item.Year, item.Month, item.Day);
		}

		#region イベント
		private void OnFocusedDateChanged(FocusedDateChangedEventArgs e) {
			if (FocusedDateChanged != null) {
				FocusedDateChanged(this, e);
			}
		}

		private void OnSelectedDateChanged(SelectedDateChangedEventArgs e) {
			if (SelectedDateChanged != null) {
				SelectedDateChanged(this, e);
			}
		}
		#endregion

		/// <summary>
		/// Compares calendar fields only, ignoring time of day. Any unit other than Month or Day
		/// returns false.
		/// </summary>
		public bool IsEqual(DateTime item1, DateTime item2, TimeUnit minTimeUnit) {
			if (minTimeUnit == TimeUnit.Month) {
				return ((item1.Year == item2.Year) && (item1.Month == item2.Month));
			} else if (minTimeUnit == TimeUnit.Day) {
				return ((item1.Year == item2.Year) && (item1.Month == item2.Month) && (item1.Day == item2.Day));
			}
			return false;
		}

		/// <summary>
		/// Writes the field directly, without validation or SelectedDateChanged.
		/// </summary>
		public void InternalSetSelectedDate(DateTimeEx newValue) {
			this._selectedDate = newValue;
		}

		public void InternalSetFocusedItem(DateTime newValue) {
			this._focusedItem = newValue;
		}

		/// <summary>
		/// Keyboard move: refocuses and, in MultiRich, updates selection; the result becomes the
		/// new origin. Ignored while a mouse drag is in progress.
		/// </summary>
		public virtual void MoveTo(DateTime item) {
			if (this._dragging) {
				return;
			}
			// Month granularity always works on the first day of the month.
			if (this.MinTimeUnit == TimeUnit.Month) {
				item = new DateTime(item.Year, item.Month, 1);
			}
		
			// Candidate new origin; stays the moved-to item unless the Shift branch swaps in the
			// old origin.
			DateTime? nullable = new DateTime?(item);
			this.FocusedItem = item;
			switch (this.SelectionMode) {
				case SelectionMode.One:
					break;
				case SelectionMode.MultiRich:
					// Control.ModifierKeys is the live keyboard state. Without Shift the move
					// replaces the selection with just this item.
					if ((Control.ModifierKeys & Keys.Shift) == 0) {
						this.KeyDownSelect(item);
					} else {
						// With Shift the origin is kept. If there is none, the item alone is
						// selected and the null origin leaves nothing changed.
						nullable = this._originItem;
						if (!this._originItem.HasValue) {
							this.KeyDownSelect(item);
						} else if (this.IsSelected(nullable.Value, this.MinTimeUnit)) {
							this.KeyDownSelect(nullable.Value, item);
						} else {
							this.Selections.Clear();
						}
					}
					break;
			}
			this.SetOriginalItem(nullable);
		}

		/// <summary>
		/// Selects every selectable date between the two items, inclusive and in either order.
		/// </summary>
		protected void KeyDownSelect(DateTime startItem, DateTime endItem) {
			List<DateTime> list = GetSelectableDays(startItem, endItem);
			if (this.SelectionMode == SelectionMode.One) {
				if (list.Count != 0) {
					// One mode takes only the first selectable date found, walking from startItem.
					this.SelectedDate = (DateTimeEx)list[0];
				}
			} else { // SelectionMode.MultiSimple or SelectionMode.MultiRich
				DateTime[] array = new DateTime[list.Count];
				list.CopyTo(array, 0);
				// Multi modes hand the whole range to Selections.RefreshCollection.
				this.Selections.RefreshCollection(array);
			}
		}

		/// <summary>
		/// Walks one unit at a time from startItem to endItem inclusive, collecting the owner's
		/// selectable dates per unit. Example: Mar 10 to Jan 5 in Month unit asks for Mar, Feb,
		/// Jan.
		/// </summary>
		private List<DateTime> GetSelectableDays(DateTime startItem, DateTime endItem) {
			List<DateTime> list = new List<DateTime>();
			// Direction of the walk; when start equals end the first pass already hits the stop
			// test.
			bool flag = startItem < endItem;
			if (this.MinTimeUnit == TimeUnit.Month) {
				DateTime t = startItem;
				while (true) {
					DateTime[] bc = this.Owner.GetSelectableDatesInTimeUnit(t, TimeUnit.Month);
					for (int k = 0; k < bc.Length; k++) {
						list.Add(bc[k]);
					}
					// Stops after the month of endItem has been processed.
					if ((t.Year == endItem.Year) && (t.Month == endItem.Month)) {
						break;
					}
					int increment = flag ? 1 : -1;
					t = t.AddMonths(increment);
				}
			} else if (this.MinTimeUnit == TimeUnit.Day) {
				DateTime time3 = startItem;
				while (true) {
					DateTime[] bd = this.Owner.GetSelectableDatesInTimeUnit(time3, TimeUnit.Day);
					for (int k = 0; k < bd.Length; k++) {
						list.Add(bd[k]);
					}
					TimeSpan span = time3 - endItem;
					// Stops once the current step is less than a day from endItem.
					if (span.Days == 0) {
						break;
					}
					int num3 = flag ? 1 : -1;
					time3 = time3.AddDays((double)num3);
				}
			}
			return list;
		}

		/// <summary>
		/// A day counts as selectable when the owner returns at least one date for it.
		/// </summary>
		private bool IsSelectableDay(DateTime day) {
			DateTime[] dates = this.Owner.GetSelectableDatesInTimeUnit(day, TimeUnit.Day);
			return (dates.Length != 0);
		}

		protected void KeyDownSelect(DateTime item) {
			this.KeyDownSelect(item, item);
		}

		/// <summary>
		/// Scans forward from MinDate one unit at a time and moves to the first item the owner lets
		/// take focus. Returns without moving if none is found by MaxDate.
		/// </summary>
		public void MoveFirst() {
			DateTime item = this.MinDate;
			while (true) {
				if (this.Owner.CanFocus(item, this.MinTimeUnit)) {
					this.MoveTo(item);
					return;
				}
				if (this.MinTimeUnit == TimeUnit.Month) {
					if ((item.Year == this.MaxDate.Year) && (item.Month == this.MaxDate.Month)) {
						return;
					}
					item = item.AddMonths(1);
				} else if (this.MinTimeUnit == TimeUnit.Day) {
					if ((item - this.MaxDate).Days == 0) {
						return;
					}
					item = item.AddDays(1.0);
				}
			}
		}
		/// <summary>
		/// Mirror of MoveFirst: scans back from MaxDate toward MinDate.
		/// </summary>
		public void MoveLast() {
			DateTime item = this.MaxDate;
			while (true) {
				if (this.Owner.CanFocus(item, this.MinTimeUnit)) {
					this.MoveTo(item);
					return;
				}
				if (this.MinTimeUnit == TimeUnit.Month) {
					if ((item.Year == this.MinDate.Year) && (item.Month == this.MinDate.Month)) {
						return;
					}
					item = item.AddMonths(-1);
				} else if (this.MinTimeUnit == TimeUnit.Day) {
					if ((item - this.MinDate).Days == 0) {
						return;
					}
					item = item.AddDays(-1.0);
				}
			}
		}

		public void MoveNext() {
			this.MoveForward(1);
		}

		public void MovePrevious() {
			this.MoveBackward(1);
		}

		/// <summary>
		/// Steps toward MaxDate until the count runs out or the bound is reached, then moves there
		/// only if the owner allows focus. A negative count goes backward.
		/// </summary>
		public void MoveForward(int increment) {
			if (increment < 0) {
				this.MoveBackward(-increment);
			} else if (this.MinTimeUnit == TimeUnit.Month) {
				DateTime item = this.FocusedItem;
				// Comparing year and month makes the walk stop at MaxDate's month. Example: focus
				// Nov, MaxDate Dec, increment 3 stops after one step at Dec.
				while ((((increment > 0) && ((item.Year < this.MaxDate.Year) || ((item.Year == this.MaxDate.Year) &&
					(item.Month < this.MaxDate.Month))))
					)) {
					item = item.AddMonths(1);
					increment--;
				}
				// If the landing item cannot take focus, focus stays where it was; no nearer item
				// is tried.
				if (this.Owner.CanFocus(item, TimeUnit.Month)) {
					this.MoveTo(item);
				}
			} else if (this.MinTimeUnit == TimeUnit.Day) {
				DateTime item = this.FocusedItem;
				// Day-level version of the bound test. Example: focus Dec 30, MaxDate Dec 31,
				// increment 5 stops at Dec 31.
				while ((increment > 0) && ((((item.Year < this.MaxDate.Year) ||
					((item.Year == this.MaxDate.Year) &&
					(item.Month < this.MaxDate.Month))) || ((item.Year == this.MaxDate.Year) &&
					(item.Month == this.MaxDate.Month) && (item.Day < this.MaxDate.Day))))) {
					item = item.AddDays(1.0);
					increment--;
				}
				if (this.Owner.CanFocus(item, TimeUnit.Day)) {
					this.MoveTo(item);
				}
			}
		}

		/// <summary>
		/// Mirror of MoveForward, stepping toward MinDate.
		/// </summary>
		public void MoveBackward(int increment) {
			if (increment < 0) {
				this.MoveForward(-increment);
			} else if (this.MinTimeUnit == TimeUnit.Month) {
				DateTime item = this.FocusedItem;
				while ((((increment > 0) && ((item.Year > this.MinDate.Year) || ((item.Year == this.MinDate.Year) &&
					(item.Month > this.MinDate.Month)))))) {
					item = item.AddMonths(-1);
					increment--;
				}
				if (this.Owner.CanFocus(item, TimeUnit.Month)) {
					this.MoveTo(item);
				}
			} else if (this.MinTimeUnit == TimeUnit.Day) {
				DateTime item = this.FocusedItem;
				while ((increment > 0) && ((((item.Year > this.MinDate.Year) || ((item.Year == this.MinDate.Year) &&
					(item.Month > this.MinDate.Month))) || ((item.Year == this.MinDate.Year) &&
					(item.Month == this.MinDate.Month) && (item.Day > this.MinDate.Day))))) {
					item = item.AddDays(-1.0);
					increment--;
				}
				if (this.Owner.CanFocus(item, TimeUnit.Day)) {
					this.MoveTo(item);
				}
			}
		}

		/// <summary>
		/// Keyboard select of the focused item, such as from Space. Skipped when the owner refuses
		/// selection or a drag is active.
		/// </summary>
		public void KeyDownSelectFocusItem() {
			if ((!this.Owner.CanSelect(this.FocusedItem, this.MinTimeUnit) || this._dragging)) {
				return;
			}
			switch (this.SelectionMode) {
				case SelectionMode.One:
					// Selects only if not already selected, and not when Control alone is held.
					if (!this.IsSelected(this.FocusedItem, this.MinTimeUnit) && Control.ModifierKeys != Keys.Control) {
						this.KeyDownSelect(this.FocusedItem);
					}
					break;

				case SelectionMode.MultiSimple:
					// MultiSimple toggles the focused item.
					this.KeyDownReverseSelect(this.FocusedItem);
					break;

				case SelectionMode.MultiRich:
					// MultiRich selects only with no modifier keys held.
					if (Control.ModifierKeys == Keys.None) {
						this.KeyDownSelect(this.FocusedItem);
					}
					break;
			}
			// A focused item that ended up selected becomes the anchor for later Shift ranges.
			if (this.IsSelected(this.FocusedItem, this.MinTimeUnit)) {
				this.SetOriginalItem(this.FocusedItem);
			}
		}
		/// <summary>
		/// Toggles an item in Selections. Month granularity adds or removes every selectable date
		/// of that month.
		/// </summary>
		protected void KeyDownReverseSelect(DateTime item) {
			if (this.IsSelected(item, this.MinTimeUnit)) {
				if (this.MinTimeUnit == TimeUnit.Day) {
					this.Selections.Remove(item);
				} else if (this.MinTimeUnit == TimeUnit.Month) {
					DateTime[] dates = this.Owner.GetSelectableDatesInTimeUnit(item, TimeUnit.Month);
					this.Selections.RemoveRange(dates);
				}
			} else {
				if (this.MinTimeUnit == TimeUnit.Day) {
					this.Selections.Add(item);
				} else if (this.MinTimeUnit == TimeUnit.Month) {
					DateTime[] dates = this.Owner.GetSelectableDatesInTimeUnit(item, TimeUnit.Month);
					this.Selections.AddRange(dates);
				}
			}
		}


		/// <summary>
		/// Acts only in MultiSimple mode when the owner allows selecting the item, toggling it in
		/// the pending set.
		/// </summary>
		public void MouseUpReverseSelectFocusedItem(DateTime item) {
			if (!(this.Owner.CanSelect(item, this.MinTimeUnit) && this.SelectionMode == SelectionMode.MultiSimple)) {
			} else this.MouseReverseSelect(item);
		}


		/// <summary>
		/// Starts a mouse drag. One mode seeds the pending set with the item, MultiRich applies
		/// modifier rules, and MultiSimple leaves toggling to mouse-up.
		/// </summary>
		public void MouseDownTo(DateTime item) {
			if (!this.Owner.CanSelect(item, this.MinTimeUnit)) {
				return;
			}
			switch (this.SelectionMode) {
				case SelectionMode.One:
					this.MouseDownSelectOne(item);
					break;

				case SelectionMode.MultiRich:
					this.MultiRichMouseDown(item);
					break;
			}
			// Set only after the owner accepted the item; a refused item leaves no drag in
			// progress.
			this._dragging = true;
			// The previous focus is saved only when focus really moves, so CancelSelecting
			// restores the right value.
			if (this.Owner.CanFocus(item, this.MinTimeUnit)) {
				this._originalFocusedItem = this.FocusedItem;
				this.FocusedItem = item;
			}
		}

		/// <summary>
		/// Builds the pending set for a MultiRich mouse-down from the modifier keys held at that
		/// moment.
		/// </summary>
		protected void MultiRichMouseDown(DateTime item) {
			Keys keys = Control.ModifierKeys;
			switch (keys) {
				case Keys.Control:
					// Control alone toggles the item against the current selections.
					this.MouseReverseSelect(item);
					break;

				case Keys.Shift: {
						// Shift on the item already focused starts from the current selections.
						if (this.IsEqual(this.FocusedItem, item, this.MinTimeUnit)) {
							DateTime[] dates = new DateTime[this.Selections.Count];
							this.Selections.CopyTo(dates);
							this.MouseSelectingItems.AddRange(dates);
						}
						// Records the Shift anchor focus for MultiRichMouseDrag.
						this._lastMouseUpItem = this.FocusedItem;
						this._clearOtherSelection = true;
						// Without an origin the range is just the clicked item.
						DateTime startItem = this._originItem.HasValue ? this._originItem.Value : item;
						DateTime endItem = item;
						List<DateTime> selectableDays = this.GetSelectableDays(startItem, endItem);
						// An origin the owner cannot select yet shows as selected still gets its
						// own unit's dates added.
						if (this._originItem.HasValue && (!(this.Owner.CanSelect(this._originItem.Value, this.MinTimeUnit)) &&
							this.IsSelected(this._originItem.Value, this.MinTimeUnit))) {
							DateTime[] collection = this.Owner.GetSelectableDatesInTimeUnit(this._originItem.Value, this.MinTimeUnit);
							selectableDays.AddRange(collection);
						}
						// An unselected origin is taken out of the range. Indexes are gathered
						// first and removed from the end so earlier ones stay valid.
						if (this._originItem.HasValue && !this.IsSelected(this._originItem.Value, this.MinTimeUnit)) {
							List<int> list = new List<int>();
							for (int i = 0; i < selectableDays.Count; i++) {
								if (this.IsEqual(selectableDays[i], this._originItem.Value, this.MinTimeUnit)) {
									list.Add(i);
								}
							}
							for (int j = list.Count - 1; j >= 0; j--) {
								selectableDays.RemoveAt(list[j]);
							}
						}
						DateTime[] dates2 = new DateTime[selectableDays.Count];
						selectableDays.CopyTo(dates2);
						this.MouseSelectingItems.AddRange(dates2);
					}
					break;

				// Control+Shift adds a range to, or removes it from, the existing selections
				// instead of replacing them.
				case Keys.Control | Keys.Shift: {
						// Clicking the focused item just copies the selections and returns, which
						// also skips setting an origin below.
						if (this.IsEqual(this.FocusedItem, item, this.MinTimeUnit)) {
							DateTime[] targetArray3 = new DateTime[this.Selections.Count];
							this.Selections.CopyTo(targetArray3);
							this.MouseSelectingItems.AddRange(targetArray3);
							return;
						} else {
							// Starts from the current selections minus the previous range from
							// origin to the focused item.
							this._lastMouseUpItem = this.FocusedItem;
							DateTime time3 = this._originItem.HasValue ? this._originItem.Value : this.FocusedItem;
							DateTime time4 = this.FocusedItem;
							DateTime[] targetArray2 = new DateTime[this.Selections.Count];
							this.Selections.CopyTo(targetArray2);
							this.MouseSelectingItems.AddRange(targetArray2);
							List<DateTime> list2 = this.GetSelectableDays(time3, time4);
							targetArray2 = new DateTime[list2.Count];
							list2.CopyTo(targetArray2);
							this.MouseSelectingItems.RemoveRange(targetArray2);
							time3 = this._originItem.HasValue ? this._originItem.Value : item;
							time4 = item;
							bool flag = false;
							// The new range from origin to the item is added if the origin is
							// selected or pending, otherwise removed. Without an origin it is just
							// the item, added.
							if (this._originItem.HasValue) {
								flag = this.IsSelected(this._originItem.Value, this.MinTimeUnit) || this.IsSelecting(this._originItem.Value);
							} else {
								flag = true;
								time3 = item;
							}
							list2 = this.GetSelectableDays(time3, time4);
							foreach (DateTime time5 in list2) {
								if (flag) {
									if (this.MouseSelectingItems.FindSameDate(time5.Year, time5.Month, time5.Day) == -1) {
										this.MouseSelectingItems.Add(time5);
									}
								} else if (this.MouseSelectingItems.FindSameDate(time5.Year, time5.Month, time5.Day) != -1) {
									this.MouseSelectingItems.Remove(time5);
								}
							}
						}
					}
					break;

				default:
					// No modifier, or any other combination, replaces the selection with the item
					// alone.
					this._clearOtherSelection = true;
					this.MouseDownSelectOne(item);
					break;
			}
			// The first click of a gesture becomes the origin when none exists yet.
			if (!this._originItem.HasValue) {
				this.SetOriginalItem(item);
			}
		}

		/// <summary>
		/// Copies Selections into the pending set, then toggles the item's selectable dates there.
		/// The selected test runs before anything changes.
		/// </summary>
		protected void MouseReverseSelect(DateTime item) {
			bool flag = this.IsSelected(item, this.MinTimeUnit);
			DateTime[] dates = new DateTime[this.Selections.Count];
			this.Selections.CopyTo(dates);
			this.MouseSelectingItems.AddRange(dates);
			DateTime[] targetArray2 = this.Owner.GetSelectableDatesInTimeUnit(item, this.MinTimeUnit);
			if (flag) {
				this.MouseSelectingItems.RemoveRange(targetArray2);
			} else {
				this.MouseSelectingItems.AddRange(targetArray2);
			}
			this.SetOriginalItem(item);
		}

		/// <summary>
		/// Adds without clearing. The pending set is emptied when a drag ends, in
		/// UpdateSelectionData or CancelSelecting.
		/// </summary>
		protected void MouseDownSelectOne(DateTime item) {
			DateTime[] targetArray = this.Owner.GetSelectableDatesInTimeUnit(item, this.MinTimeUnit);
			this.MouseSelectingItems.AddRange(targetArray);
			this.SetOriginalItem(item);
		}

		public void MouseMoveTo(DateTime item) {
			// Ignored unless a drag is active, the item is selectable and the pointer has entered
			// a unit other than the focused one.
			if (!(this._dragging && this.Owner.CanSelect(item, this.MinTimeUnit) && !this.IsEqual(this.FocusedItem, item, this.MinTimeUnit))) {
				return;
			}
			switch (this.SelectionMode) {
				case SelectionMode.One:
					// One mode keeps the pending set to the single item under the pointer.
					this.MouseSelectingItems.Clear();
					DateTime[] targetArray = this.Owner.GetSelectableDatesInTimeUnit(item, this.MinTimeUnit);
					this.MouseSelectingItems.AddRange(targetArray);
					break;

				case SelectionMode.MultiRich:
					this.MultiRichMouseDrag(item);
					break;
			}
			// Focus follows the pointer only after the pending set is rebuilt, so
			// MultiRichMouseDrag still sees the previous position as FocusedItem.
			if (this.Owner.CanFocus(item, this.MinTimeUnit)) {
				this.FocusedItem = item;
			}
		}

		/// <summary>
		/// Recomputes the pending set as the pointer moves from the old position (FocusedItem) to
		/// item. It works on a copy, then applies only the differences.
		/// </summary>
		protected void MultiRichMouseDrag(DateTime item) {
			// True when the drag adds dates, false when it removes them. With no origin item the
			// drag changes nothing.
			bool flag = false;
			DateTime time;
			DateTime time6;
			SelectionCollection items = new SelectionCollection();
			items.MaxCount = this.MouseSelectingItems.MaxCount;
			for (int i = 0; i < this.MouseSelectingItems.Count; i++) {
				items.Add(this.MouseSelectingItems[i]);
			}
			// A drag with no origin leaves the pending set alone.
			if (!this._originItem.HasValue) {
				return;
			} else if (this.Owner.CanSelect(this._originItem.Value, this.MinTimeUnit)) {
				flag = this.IsSelecting(this._originItem.Value) || (this._clearOtherSelection && !this.IsSelected(this._originItem.Value, this.MinTimeUnit));
			} else {
				flag = this.IsSelected(this._originItem.Value, this.MinTimeUnit);
			}
			// When the origin is neither selected nor pending, its own dates are kept out of both
			// ranges.
			bool flag2 = !this.IsSelected(this._originItem.Value, this.MinTimeUnit) && !this.IsSelecting(this._originItem.Value);
			DateTime? nullable = this._originItem;
			DateTime? nullable2 = this._lastMouseUpItem;
			// Range covered by the earlier Shift anchor, if any, from origin to the anchor focus.
			List<DateTime> list = (nullable2.HasValue && !this.IsEqual(nullable.Value, nullable2.Value, this.MinTimeUnit)) ? this.GetSelectableDays(nullable.Value, nullable2.Value) : new List<DateTime>();
			nullable = this._originItem;
			// Old range: origin to the previous pointer position.
			nullable2 = new DateTime?(this.FocusedItem);
			time = nullable.Value;
			time6 = nullable2.Value;
			List<DateTime> list2 = this.GetSelectableDays(time, time6);
			// An unselectable origin in adding mode contributes its own unit's dates.
			if (!this.Owner.CanSelect(this._originItem.Value, this.MinTimeUnit) && flag) {
				DateTime[] targetArray = this.Owner.GetSelectableDatesInTimeUnit(this._originItem.Value, this.MinTimeUnit);
				for (int m = 0; m < targetArray.Length; m++) {
					list2.Add(targetArray[m]);
				}
			}
			if (flag2) {
				DateTime[] targetArray2 = this.Owner.GetSelectableDatesInTimeUnit(this._originItem.Value, this.MinTimeUnit);
				for (int n = 0; n < targetArray2.Length; n++) {
					list2.Remove(targetArray2[n]);
				}
			}
			nullable = this._originItem;
			nullable2 = new DateTime?(item);
			time = nullable.Value;
			time6 = nullable2.Value;
			List<DateTime> list3 = new List<DateTime>();
			bool flag3 = false;
			// Adding mode: old-range dates below the origin or above the new item are dropped. A
			// date qualifies if trimming is forced, it is not committed, or it lies in the Shift
			// anchor range.
			if (flag) {
				foreach (DateTime time8 in list2) {
					if ((this._clearOtherSelection || !this.IsSelected(time8, this.MinTimeUnit)) || list.Contains(time8)) {
						if ((time8 < time) || (time8 > time6)) {
							flag3 = true;
							list3.Add(time8);
						}
					}
				}
			} else {
				// Removing mode: committed dates outside the new span, other than the origin, are
				// restored.
				foreach (DateTime time9 in list2) {
					if ((!this.IsEqual(time9, this._originItem.Value, this.MinTimeUnit) && this.IsSelected(time9, this.MinTimeUnit)) &&
						((time9 < time) || (time9 > time6))) {
						list3.Add(time9);
					}
				}
			}
			DateTime[] range = new DateTime[list3.Count];
			list3.CopyTo(range);
			// When no date qualified for dropping, this adds what removing mode collected,
			// possibly nothing.
			if (flag3) {
				items.RemoveRange(range);
			} else {
				items.AddRange(range);
			}
			// New range: origin to the pointer's item, with the same origin adjustments.
			list = this.GetSelectableDays(time, time6);
			if (!this.Owner.CanSelect(this._originItem.Value, this.MinTimeUnit) && flag) {
				list.AddRange(this.Owner.GetSelectableDatesInTimeUnit(this._originItem.Value, this.MinTimeUnit));
			}
			if (flag2) {
				DateTime[] targetArray3 = this.Owner.GetSelectableDatesInTimeUnit(this._originItem.Value, this.MinTimeUnit);
				for (int num3 = 0; num3 < targetArray3.Length; num3++) {
					list.Remove(targetArray3[num3]);
				}
			}
			list3 = new List<DateTime>();
			// Collects only the new-range dates whose state must change: missing ones when adding,
			// present ones when removing.
			foreach (DateTime time10 in list) {
				if (flag) {
					if (items.FindSameDate(time10.Year, time10.Month, time10.Day) == -1) {
						list3.Add(time10);
					}
				} else if (items.FindSameDate(time10.Year, time10.Month, time10.Day) != -1) {
					list3.Add(time10);
				}
			}
			DateTime[] targetArray4 = new DateTime[list3.Count];
			list3.CopyTo(targetArray4);
			if (flag) {
				items.AddRange(targetArray4);
			} else {
				items.RemoveRange(targetArray4);
			}
			DateTime[] array = new DateTime[items.Count];
			// Both arrays are sorted before Array.BinarySearch, which needs sorted input.
			items.Sort();
			items.CopyTo(array);
			this.MouseSelectingItems.Sort();
			DateTime[] targetArray5 = new DateTime[this.MouseSelectingItems.Count];
			this.MouseSelectingItems.CopyTo(targetArray5);
			List<DateTime> list4 = new List<DateTime>();
			List<DateTime> list5 = new List<DateTime>();
			// Diff the copy against the live set. Example: live {1,2,3}, copy {2,3,4} adds 4 and
			// removes 1.
			for (int num6 = 0; num6 < targetArray5.Length; num6++) {
				if (Array.BinarySearch(array, targetArray5[num6]) < 0) {
					list5.Add(targetArray5[num6]);
				}
			}
			for (int num7 = 0; num7 < array.Length; num7++) {
				if (Array.BinarySearch(targetArray5, array[num7]) < 0) {
					list4.Add(array[num7]);
				}
			}
			if (list4.Count != 0) {
				this.MouseSelectingItems.AddRange(list4.ToArray());
			}
			if (list5.Count != 0) {
				this.MouseSelectingItems.RemoveRange(list5.ToArray());
			}
		}

		/// <summary>
		/// Aborts a drag: drops the pending set, restores pre-drag focus and raises
		/// SelectionCanceled. Outside a drag it does nothing.
		/// </summary>
		public void CancelSelecting() {
			if (!this._dragging) {
				return;
			}
			this._dragging = false;
			this.MouseSelectingItems.Clear();
			// Goes through the FocusedItem setter, so the restored value is clamped and
			// FocusedDateChanged fires if it differs.
			this.FocusedItem = this.OriginalFocusedItem;
			this.OnSelectionCanceled(EventArgs.Empty);
		}

		/// <summary>
		/// True only during a drag with a non-empty pending set containing the item at the current
		/// unit's granularity.
		/// </summary>
		public bool IsSelecting(DateTime item) {
			if ((!this._dragging || (this.MouseSelectingItems.Count == 0))) {
				return false;
			}
			switch (this.MinTimeUnit) {
				case TimeUnit.Month:
					return this.MouseSelectingItems.IsExistSameMonth(item.Year, item.Month);

				case TimeUnit.Day:
					return this.MouseSelectingItems.IsExistSameDate(item.Year, item.Month, item.Day);
			}
			// For any unit other than Month or Day, IsEqual returns false, so this loop finds no
			// match.
			for (int i = 0; i < this.MouseSelectingItems.Count; i++) {
				if (this.IsEqual(this.MouseSelectingItems[i], item, this.MinTimeUnit)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ends a drag and commits the pending set; outside a drag it does nothing.
		/// </summary>
		public void UpdateSelectionData() {
			if (this._dragging) {
				this._dragging = false;
				this._lastMouseUpItem = null;
				this._clearOtherSelection = false;
				if (this.SelectionMode == SelectionMode.One) {
					// An empty pending set changes nothing in One mode.
					if (this.MouseSelectingItems.Count == 0) {
						return;
					}
					// SelectedDate is assigned only when the first pending date differs from it at
					// the current unit, so SelectedDateChanged fires only on change.
					if (this.SelectedDate == null || !this.IsEqual(this.SelectedDate.BaseDate, this.MouseSelectingItems[0], this.MinTimeUnit)) {
						this.SelectedDate = new DateTimeEx(this.MouseSelectingItems[0]);
					}
				} else {
					// Selections are refreshed only when the pending set holds different days.
					if (!this.CollectionEquals(this.Selections, this.MouseSelectingItems)) {
						DateTime[] array = new DateTime[this.MouseSelectingItems.Count];
						this.MouseSelectingItems.CopyTo(array);
						this.Selections.RefreshCollection(array);
					}
				}
				this.MouseSelectingItems.Clear();
			}
		}

		/// <summary>
		/// Equal when counts match and every c2 date has a same-day entry in c1; order and time of
		/// day are ignored.
		/// </summary>
		private bool CollectionEquals(SelectionCollection c1, SelectionCollection c2) {
			if (c1.Count != c2.Count) return false;
			foreach (DateTime item in c2) {
				if (c1.FindSameDate(item.Year, item.Month, item.Day) == -1) {
					return false;
				}
			}
			return true;

		}
	}
}
