/*
 * Computes the x and y extent of the points held by a Cartesian annotation overlay's items,
 * optionally limited to a window. For each Cartesian item it reads index-parallel x and y lists
 * and skips the item when either list is null. It raises a RuntimeError when the two lengths
 * differ, then folds each point inside the window into running minimum and maximum values per
 * axis. A NaN coordinate is left out of its own axis only. An axis with no qualifying point keeps
 * unset bounds in the returned _OverlayRange.
 */
namespace GrapeCity.DataVisualization.Chart {
    public class _CartesianAnnotationOverlayRangePolicy : IOverlayRangePolicy {
        private readonly ICartesianAnnotationOverlayView _overlayView;
        /// <summary>
        /// Each window bound is optional and inclusive. A point strictly outside any given bound is
        /// dropped for both axes. Example: startX 2, endX 5, points (1,9), (3,4), (5,7): the first
        /// point is dropped, giving x from 3 to 5 and y from 4 to 7.
        /// </summary>
        public IOverlayRange getOverlayRange(System.Nullable<double> startX = default, System.Nullable<double> endX = default, System.Nullable<double> startY = default, System.Nullable<double> endY = default) {
            _OverlayRange range = new _OverlayRange();
            foreach (IAnnotationOverlayItemView itemView in this._overlayView._getAnnotationOverlayItemViews()) {
                if (!((object)itemView is ICartesianOverlayItemView)) {
                    continue;
                }
                ICartesianAnnotationOverlayItemView cartesianItemView = (object)itemView as ICartesianAnnotationOverlayItemView;
                System.Collections.Generic.List<double> xs = cartesianItemView._xs();
                System.Collections.Generic.List<double> ys = cartesianItemView._ys();
                // Items that keep the base class's null lists contribute no points.
                if (xs == null || ys == null) {
                    continue;
                }
                // The lists pair up by index, so differing counts cannot be matched; both counts
                // go into the error arguments.
                if (xs.Count != ys.Count) {
                    object[] args = new object[cy.a(3)];
                    args[cy.a(0)] = xs.Count;
                    args[cy.a(1)] = ys.Count;
                    throw new RuntimeError((ErrorCode)cy.a(35), args);
                }
                for (int index = cy.a(0); index < xs.Count; index += cy.a(1)) {
                    double x = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<double>(xs, index);
                    double y = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<double>(ys, index);
                    if (startX.HasValue && x < startX.Value) {
                        continue;
                    }
                    if (endX.HasValue && x > endX.Value) {
                        continue;
                    }
                    if (startY.HasValue && y < startY.Value) {
                        continue;
                    }
                    if (endY.HasValue && y > endY.Value) {
                        continue;
                    }
                    // The first non-NaN x sets both minX and maxX. Each later x can only move one
                    // side outward, so the else-if never misses an update.
                    if (!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(x)) {
                        if (!range.minX.HasValue) {
                            range.minX = new System.Nullable<double>(x);
                            range.maxX = new System.Nullable<double>(x);
                        } else {
                            double maxX = range.maxX.HasValue ? range.maxX.Value : cy.d(0);
                            double minX = range.minX.HasValue ? range.minX.Value : cy.d(0);
                            if (x > maxX) {
                                range.maxX = new System.Nullable<double>(x);
                            } else if (x < minX) {
                                range.minX = new System.Nullable<double>(x);
                            }
                        }
                    }
                    // The y extent is tracked independently, so a point with a NaN x still widens
                    // the y range, and the reverse holds too.
                    if (!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(y)) {
                        if (!range.minY.HasValue) {
                            range.minY = new System.Nullable<double>(y);
                            range.maxY = new System.Nullable<double>(y);
                        } else {
                            double maxY = range.maxY.HasValue ? range.maxY.Value : cy.d(0);
                            double minY = range.minY.HasValue ? range.minY.Value : cy.d(0);
                            if (y > maxY) {
                                range.maxY = new System.Nullable<double>(y);
                            } else if (y < minY) {
                                range.minY = new System.Nullable<double>(y);
                            }
                        }
                    }
                }
            }
            return range;
        }
        public _CartesianAnnotationOverlayRangePolicy(ICartesianAnnotationOverlayView overlayView) {
            this._overlayView = overlayView;
        }
    }
}
