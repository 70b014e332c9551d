/*
 * Decides whether a treemap point view is drawn by estimating its pixel area as its value's share
 * of the parent's content rectangle, and hides it when that area is under the minimum. Root views
 * without a parent, and views that are not treemap views, stay visible.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DefaultTreeMapPointVisibilityPolicy : IPointVisibilityPolicy
    {
        public bool _shouldVisible(IPointView pointView)
        {
            var treeMapPointView=pointView as ITreeMapPointView;
            if (treeMapPointView!=null)
            {
                var parentPointView = treeMapPointView._getParentPointView();
                if (parentPointView != null)
                {
                    var layoutPolicy = parentPointView._getHierarchicalPlotView()._getPointViewLayoutPolicy();
                    var contentRectangle = parentPointView._calculateContentRectangle();

                    var pointViewLayoutValue = layoutPolicy._getLayoutVisualValue(treeMapPointView);
                    var layoutSize = layoutPolicy._getLayoutVisualValue(parentPointView);

                    //avoid division by zero.
                    if (layoutSize == 0)
                    {
                        return false;
                    }
                    // For example, a 100x50 parent content area holds 5000 px²; with a parent
                    // value of 1000 and a child value of 2, the estimate is 5000 / 1000 * 2 = 10,
                    // which is below 12, so the child is hidden.
                    return (contentRectangle.height * contentRectangle.width / layoutSize * pointViewLayoutValue) >= _minAreaInPixel;
                }
                return true;
            }

            return true;
        }

        //excel.
        private readonly double _minAreaInPixel=12.0;
    }
}
