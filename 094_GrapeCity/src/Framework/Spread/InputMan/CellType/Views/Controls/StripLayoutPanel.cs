/*
 * Hosts child elements in a panel laid out by a strip layout engine, with a strip ruler stored on
 * each child element.
 */
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls {
	internal class StripLayoutPanel : Panel {
		#region パネル

		protected override LayoutEngine LayoutEngine {
			get { return new StripLayoutEngine(); }
		}

		public StripRuler GetStripRuler(IElement element) {
			return StripLayoutEngine.GetStripRuler(element);
		}

		/// <summary>
		/// Unlike the other setters, this one does not call PerformLayout. The new ruler applies at
		/// the next layout pass.
		/// </summary>
		public void SetStripRuler(IElement element, StripRuler value) {
			StripLayoutEngine.SetStripRuler(element, value);
		}

		#endregion
	}
}
