/*
 * Provides a non-selectable base panel that re-lays itself out whenever a child element is added
 * or removed. Subclasses supply a layout engine. Without one, nothing is positioned and the
 * preferred size is just the current size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class Panel : Control {
		public Panel() {
			SetStyle(ControlStyles.Selectable, false);
		}

		#region 要素の追加と削除

		protected override void OnElementAdded(ElementEventArgs e) {
			base.OnElementAdded(e);

			PerformLayout();
		}

		protected override void OnElementRemoved(ElementEventArgs e) {
			base.OnElementRemoved(e);

			PerformLayout();
		}

		#endregion

		#region レイアウト

		protected virtual LayoutEngine LayoutEngine {
			get { return null; }
		}

		/// <summary>
		/// When AutoSize is on, the panel is resized to its preferred size first. The engine then
		/// lays children out in the resized client area minus padding.
		/// </summary>
		protected override void OnLayout(EventArgs e) {
			var layoutEngine = this.LayoutEngine;

			if (layoutEngine != null) {
				if (this.AutoSize) {
					this.SetSize(this.PreferredSize);
				}

				layoutEngine.Layout(this, Alignmentor.DeflateRectangle(this.ClientRectangle, this.Padding));
			}

			base.OnLayout(e);
		}

		protected override Size GetPreferredSize(Size proposedSize) {
			var layoutEngine = this.LayoutEngine;

			if (layoutEngine != null) {
				// The engine measures against an unbounded size, and the padding is then added
				// back. For example, a measured 80x20 with 4 pixels of padding on every side gives
				// 88x28.
				var size = layoutEngine.Measure(this, new Size(int.MaxValue, int.MaxValue));

				return new Size(size.Width + this.Padding.Horizontal, size.Height + this.Padding.Vertical);
			}
			else {
				return this.Size;
			}
		}

		#endregion
	}
}
