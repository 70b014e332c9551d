/*
 * Holds the measured size of one legend entry together with its view. Width and height come from
 * the given size, and negative values are raised to 0, so later sums of sizes never go down.
 */
namespace GrapeCity.DataVisualization.Chart {
	public class _LegendItemLayoutRect {

        private double _width;

        public double width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }

        private double _height;

        public double height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }

        private ILegendItemView _view;

        public ILegendItemView view
        {
            get
            {
                return this._view;
            }
            set
            {
                this._view = value;
            }
        }

        public _LegendItemLayoutRect(ISize size, ILegendItemView view) {
			this.width = size.width;
			this.height = size.height;

			// For example, a size of -3 by 20 becomes 0 by 20.
			if (this.width < 0) {
				this.width = 0;
			}
			if (this.height < 0) {
				this.height = 0;
			}
			this.view = view;
		}
	}
}
