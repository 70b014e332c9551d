/*
 * Lays out one strip of legends along a side of a container. Left and right are vertical; every
 * other position counts as horizontal. _layoutRectangle adds up the legend sizes along the strip
 * and takes the largest cross size including margins. When the strip is not scrollable it caps or
 * replaces that cross size from the group settings, and it clips the length to the container. It
 * then places the strip against its side and stores the result with _setRectangle.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart {
    public class _FixedLegendListView : _BaseLegendListView {
		public _FixedLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews, LegendPosition position) : base(legendLayerView, legendViews) {
            this._position = position;
		}

		public LegendPosition _position { get; set; }

		protected override bool _isVertical() {
			var pos = this._position;
			switch (pos) {
				case LegendPosition.Left:
				case LegendPosition.Right: {
					return true;
				}

				case LegendPosition.Top:
				case LegendPosition.Bottom:
				default: {
					return false;
				}
            }
		}

		/// <summary>
		/// allSpace is a starting amount that the legend lengths are added to.
		/// </summary>
		protected override void _layoutRectangle(List<ISize> originalSizes, List<ISize> sizes, List<ILegendView> views, IRectangle containerRect, double allSpace) {
			var widthOrHeight = (double)0;
			var count = views.Count;
			for (var i = 0; i < count; i++)
			{
				var view = views[i];
				var size = sizes[i];
				var margin = view._margin();
				if (this._isVertical()) {
					// The length along the strip uses the legend size without margins, while the
					// cross size includes them.
					allSpace += size.height;
					widthOrHeight = System.Math.Max(size.width + margin.left + margin.right, widthOrHeight);
				}
				else {
					allSpace += size.width;
					widthOrHeight = System.Math.Max(size.height + margin.top + margin.bottom, widthOrHeight);
				}
			}
			ISize size2;
			if (this._isVertical())
			{
				if (!this._scrollable()) {
					var maxWidth = this._groupMaxWidth();
					var width = this._groupWidth();
					// A maximum takes precedence and only lowers the value. A fixed width applies
					// only when no maximum is set and replaces the computed value. Example: widths
					// 100 and 140 with margins of 5 give 150, and a maximum of 120 gives 120.
					if (maxWidth != null) {
						widthOrHeight = System.Math.Min((double)maxWidth, widthOrHeight);
					}
					else if (width != null) {
						widthOrHeight = (double)width;
					}
				}
				size2 = new _Size(widthOrHeight, System.Math.Min(allSpace, containerRect.height));
			}
			else
			{
				if (!this._scrollable()) {
					var maxHeight = this._groupMaxHeight();
					var height = this._groupHeight();
					if (maxHeight != null) {
						widthOrHeight = System.Math.Min((double)maxHeight, widthOrHeight);
					}
					else if (height != null) {
						widthOrHeight = (double)height;
					}
				}
				size2 = new _Size(System.Math.Min(allSpace, containerRect.width), widthOrHeight);
			}
			var rect = containerRect.clone();
			// Left and top keep the container's origin, while right and bottom move the strip
			// flush to the far edge. Any other position leaves the full container rectangle.
			switch (this._position) {
				case LegendPosition.Left: {
					rect.width = size2.width;
					break;
				}

				case LegendPosition.Right: {
					rect.left = containerRect.right - size2.width;
					rect.width = size2.width;
					break;
				}

				case LegendPosition.Top: {
					rect.height = size2.height;
					break;
				}

				case LegendPosition.Bottom: {
					rect.height = size2.height;
					rect.top = containerRect.bottom - size2.height;
					break;
				}
            }
			this._setRectangle(rect);
		}
	}
}
