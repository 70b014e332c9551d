/*
 * Abstract base of every legend entry: a Region that reports zero vertical and horizontal
 * elasticity. Concrete items supply the measuring and drawing.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Allocations;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.TextSplitting;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal abstract class AbstractLegendItem : Region {
		public override float VerticalElasticity {
			get {
				return 0;
			}
		}

		public override float HorizontalElasticity {
			get {
				return 0;
			}
		}

		/// <summary>
		/// Protected, so only subclasses create legend items.
		/// </summary>
		protected AbstractLegendItem() {
		}
	}
}
