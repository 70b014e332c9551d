/*
 * Hosts child elements in a panel that positions them with a flow layout engine. Direction,
 * wrapping, baseline and alignment are stored per panel, and the flow break is stored per child
 * element. Each is read and written through the engine's static accessors, and every setter calls
 * PerformLayout so the new value shows immediately.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class FlowLayoutPanel : Panel {
		#region パネル

		/// <summary>
		/// A fresh engine is built on each read. Flow settings survive because they are kept
		/// against the panel and its elements, not in this instance.
		/// </summary>
		protected override LayoutEngine LayoutEngine {
			get {
				FlowLayoutEngine layoutEngine = new FlowLayoutEngine();
				return layoutEngine;
			}
		}

		public System.Windows.Forms.FlowDirection FlowDirection {
			get {
				return FlowLayoutEngine.GetFlowDirection(this);
			}
			set {
				FlowLayoutEngine.SetFlowDirection(this, value);
				PerformLayout();
			}
		}

		public bool WrapContents {
			get {
				return FlowLayoutEngine.GetWrapContents(this);
			}
			set {
				FlowLayoutEngine.SetWrapContents(this, value);
				PerformLayout();
			}
		}

		public FlowBaseLine FlowBaseLine {
			get {
				return FlowLayoutEngine.GetFlowBaseLine(this);
			}
			set {
				FlowLayoutEngine.SetFlowBaseLine(this, value);
				PerformLayout();
			}
		}

		/// <summary>
		/// The alias at the top of the file resolves this type to the Drawing namespace's
		/// HorizontalAlignment, not the Windows Forms enum of the same name.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment {
			get {
				return FlowLayoutEngine.GetHorizontalAlignment(this);
			}
			set {
				FlowLayoutEngine.SetHorizontalAlignment(this, value);
				PerformLayout();
			}
		}

		public VerticalAlignment VerticalAlignment {
			get {
				return FlowLayoutEngine.GetVerticalAlignment(this);
			}
			set {
				FlowLayoutEngine.SetVerticalAlignment(this, value);
				PerformLayout();
			}
		}

		#endregion

		#region 子要素

		public bool GetFlowBreak(IElement element) {
			return FlowLayoutEngine.GetFlowBreak(element);
		}

		/// <summary>
		/// Setting a flow break on one child re-lays out the whole panel, because the break can
		/// move every following element.
		/// </summary>
		public void SetFlowBreak(IElement element, bool value) {
			FlowLayoutEngine.SetFlowBreak(element, value);
			PerformLayout();
		}

		#endregion
	}
}
