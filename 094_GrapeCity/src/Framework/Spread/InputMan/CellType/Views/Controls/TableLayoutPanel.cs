/*
 * Arranges child elements in a grid through a table layout engine. The spacing and the row and
 * column rulers are held per panel. Row, column and spans are held per child element. All values
 * are stored through the engine's static accessors, keyed on the panel or element, and each setter
 * calls PerformLayout so the grid is rebuilt after the change.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class TableLayoutPanel : Panel {
		#region パネル

		/// <summary>
		/// A new engine is created on every read. The grid settings live against the panel and its
		/// elements, not in the engine.
		/// </summary>
		protected override LayoutEngine LayoutEngine {
			get { return new TableLayoutEngine(); }
		}
		public int HorizontalSpace {
			get {
				return LayoutEngine.GetHorizontalSpace(this);
			}
			set {
				LayoutEngine.SetHorizontalSpace(this, value);
				PerformLayout();
			}
		}
		public int VerticalSpace {
			get {
				return LayoutEngine.GetVerticalSpace(this);
			}
			set {
				LayoutEngine.SetVerticalSpace(this, value);
				PerformLayout();
			}
		}
		/// <summary>
		/// Assigning a ruler list triggers layout.
		/// </summary>
		public IList<TableRuler> RowRulers {
			get {
				return TableLayoutEngine.GetRowRulers(this);
			}
			set {
				TableLayoutEngine.SetRowRulers(this, value);
				PerformLayout();
			}
		}

		public IList<TableRuler> ColumnRulers {
			get {
				return TableLayoutEngine.GetColumnRulers(this);
			}
			set {
				TableLayoutEngine.SetColumnRulers(this, value);
				PerformLayout();
			}
		}

		#endregion

		#region 子要素

		/// <summary>
		/// Row, column and span values are stored on the child element and read back from it.
		/// </summary>
		public int GetRow(IElement element) {
			return TableLayoutEngine.GetRow(element);
		}

		public void SetRow(IElement element, int value) {
			TableLayoutEngine.SetRow(element, value);
			PerformLayout();
		}

		public int GetColumn(IElement element) {
			return TableLayoutEngine.GetColumn(element);
		}

		public void SetColumn(IElement element, int value) {
			TableLayoutEngine.SetColumn(element, value);
			PerformLayout();
		}

		public int GetRowSpan(IElement element) {
			return TableLayoutEngine.GetRowSpan(element);
		}

		public void SetRowSpan(IElement element, int value) {
			TableLayoutEngine.SetRowSpan(element, value);
			PerformLayout();
		}

		public int GetColumnSpan(IElement element) {
			return TableLayoutEngine.GetColumnSpan(element);
		}

		public void SetColumnSpan(IElement element, int value) {
			TableLayoutEngine.SetColumnSpan(element, value);
			PerformLayout();
		}

		public void SetCell(IElement element, int row, int column) {
			// This overload places the element in a single cell with a span of 1 row and 1 column.
			this.SetCell(element, row, column, 1, 1);
		}

		public void SetCell(IElement element, int row, int column, int rowSpan, int columnSpan) {
			// All four values are written straight through the engine, followed by one layout
			// pass, rather than going through the individual setters, each of which would re-lay
			// out.
			TableLayoutEngine.SetRow(element, row);
			TableLayoutEngine.SetColumn(element, column);
			TableLayoutEngine.SetRowSpan(element, rowSpan);
			TableLayoutEngine.SetColumnSpan(element, columnSpan);
			PerformLayout();
		}

		#endregion
	}
}
