/*
 * Hosts child elements in a panel that hands their placement to a border layout engine. The
 * spacing and the four corner styles are held per panel, and the locality is held per child
 * element. Each value is read and written through the engine's accessors, keyed on the panel or
 * the element. Every setter calls PerformLayout afterwards, so a change is applied at once.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class BorderLayoutPanel : Panel {
		#region パネル

		/// <summary>
		/// A new engine is returned on each read. Settings still persist between reads because the
		/// accessors store them against the panel or element, not in the engine instance.
		/// </summary>
		protected override LayoutEngine LayoutEngine {
			get { return new BorderLayoutEngine(); }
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
		/// The corner style setters write through the static accessors keyed on this panel. The
		/// getters do not trigger layout; only the setters do.
		/// </summary>
		public BorderLayoutCornerStyle TopLeftCorner {
			get {
				return BorderLayoutEngine.GetTopLeftCorner(this);
			}
			set {
				BorderLayoutEngine.SetTopLeftCorner(this, value);
				PerformLayout();
			}
		}

		public BorderLayoutCornerStyle TopRightCorner {
			get {
				return BorderLayoutEngine.GetTopRightCorner(this);
			}
			set {
				BorderLayoutEngine.SetTopRightCorner(this, value);
				PerformLayout();
			}
		}

		public BorderLayoutCornerStyle BottomLeftCorner {
			get {
				return BorderLayoutEngine.GetBottomLeftCorner(this);
			}
			set {
				BorderLayoutEngine.SetBottomLeftCorner(this, value);
				PerformLayout();
			}
		}

		public BorderLayoutCornerStyle BottomRightCorner {
			get {
				return BorderLayoutEngine.GetBottomRightCorner(this);
			}
			set {
				BorderLayoutEngine.SetBottomRightCorner(this, value);
				PerformLayout();
			}
		}

		#endregion

		#region 子要素

		/// <summary>
		/// Locality is stored on the child element itself. It is read back from the element rather
		/// than from the panel.
		/// </summary>
		public BorderLayoutLocality GetLocality(IElement element) {
			return BorderLayoutEngine.GetLocality(element);
		}

		public void SetLocality(IElement element, BorderLayoutLocality value) {
			BorderLayoutEngine.SetLocality(element, value);
			PerformLayout();
		}

		#endregion
	}
}
