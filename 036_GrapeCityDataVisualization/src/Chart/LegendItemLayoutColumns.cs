/*
 * Arranges legend columns side by side and keeps their totals. Width is the sum of each column's
 * _width, height is the tallest column, and index points at that column. enlarge repeatedly moves
 * entries out of the tallest column into the following ones to lower the overall height. It works
 * on the live list and ends by installing a cloned snapshot.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
	public class LegendItemLayoutColumns {
		private GrapeCity.DataVisualization.Options.Position _titlePosition;

		public LegendItemLayoutColumns(bool symbolContained, GrapeCity.DataVisualization.Options.Position titlePosition) {
			this.list = new List<LegendItemLayoutColumn>();
			this.symbolContained = symbolContained;
			this.titlePosition = titlePosition;
			this.width = 0;
			this.height = 0;
		}
		public GrapeCity.DataVisualization.Options.Position titlePosition {
			get {
				return this._titlePosition;
			}
			private set {
				this._titlePosition = value;
			}
		}

		private bool _symbolContained;
		public bool symbolContained {
			get {
				return this._symbolContained;
			}
			private set {
				this._symbolContained = value;
			}
		}

		private List<LegendItemLayoutColumn> _list;
		public List<LegendItemLayoutColumn> list {
			get {
				return this._list;
			}
			set {
				this._list = value;
			}
		}

		private double _width;
		public double width {
			get {
				return this._width;
			}
			set {
				this._width = value;
			}
		}

		private double _height;
		public double height {
			get {
				return this._height;
			}
			set {
				this._height = value;
			}
		}

		private double? _index;
		public double? index {
			get {
				return this._index;
			}
			set {
				this._index = value;
			}
		}

		public void push(LegendItemLayoutColumn column) {
			// The comparison is strict, so among equally tall columns index stays on the first
			// one.
			if (this.list.Count == 0) {
				this.width = column._width();
			} else {
				this.width = this.width + column._width();
			}
			if (column.height > this.height) {
				this.height = column.height;
				this.index = this.list.Count;
			}
			ArrayExtension.push(this.list, column);
		}

		public void onColumChange() {
			// Totals are rebuilt from scratch. If every column has height 0, index keeps its
			// previous value.
			this.height = 0;
			this.width = 0;
			for (int i = 0; i < this.list.Count; i++) {
				LegendItemLayoutColumn column = ArrayExtension.@get(this.list, i);
				if (column.height > this.height) {
					this.height = column.height;
					this.index = i;
				}
				if (i == 0) {
					this.width = this.width + column._width();
				} else {
					this.width = this.width + column._width();
				}
			}
		}
		/// <summary>
		/// Each clone keeps this object as its parent, so changes made to a clone call back here.
		/// </summary>
		public List<LegendItemLayoutColumn> copy(List<LegendItemLayoutColumn> group) {
			List<LegendItemLayoutColumn> newGroup = new List<LegendItemLayoutColumn>();
			foreach (var column in group) {
				ArrayExtension.push(newGroup, column._clone() as LegendItemLayoutColumn);
			}
			return newGroup;
		}

		public void enlarge() {
			// index stays null until a column taller than 0 has been pushed or measured.
			if (this.index == null) {
				return;
			}
			var currH = this.height;
			var oldList = this.list;
			var newList = this.copy(oldList);
			var totalCount = this.list.Count;
			var isSouth = false;

			do {
				// A fresh snapshot is taken only after the previous step lowered the height, so
				// newList holds the last layout that improved.
				if (this.height < currH) {
					newList = this.copy(oldList);
				}
				for (var i = 0; i < oldList.Count; i++) {
					// Once the tallest column is a single entry, moving entries cannot lower it
					// further, so the last snapshot becomes the list.
					if (ArrayExtension.@get(oldList, i).items.Count == 1 && ArrayExtension.@get(oldList, i).height == this.height) {
						this.list = newList;
						return;
					}
				}
				currH = this.height;

				var index = this.index;
				this._enlarge(index.Value, this.height);

				// isSouth is set once a step has both added a column beyond the starting count and
				// lowered the height. After that, going more than one column over the starting
				// count ends the loop.
				if (isSouth && this.list.Count > totalCount + 1) {
					break;
				}
				if (!isSouth) {
					if (this.list.Count > totalCount) {
						if (this.height < currH) {
							isSouth = true;
						}
					}
				}
			} while (true);
			this.list = newList;
			this.onColumChange();
		}

		/// <summary>
		/// Moves entries from column a to the next one until it is lower than height b, creating
		/// the next column if needed and cascading the overflow onward.
		/// </summary>
		private void _enlarge(double a, double b) {
			var columns = this.list;
			if (ArrayExtension.@get(columns, a).height < b) {
				return;
			}
			// the new one column should be injected in
			if (columns.Count == a + 1) {
				ArrayExtension.push(columns, new LegendItemLayoutColumn(this));
			} else if (ArrayExtension.@get(columns, a + 1) == null) {
				ArrayExtension.@set(columns, a + 1, new LegendItemLayoutColumn(this));
			}
			var column = ArrayExtension.@get(columns, a);
			// Example, ignoring margins: with b = 120 and entries 40, 40, 40, one 40 moves to the
			// next column, leaving 80, which is below b. The recursive call first brings column
			// a+1 below b before that column receives the entry.
			while (column.height >= b) {
				this._enlarge(a + 1, b);
				ArrayExtension.@get(columns, a + 1).insert(column.pop());
			}
		}
	}
}
