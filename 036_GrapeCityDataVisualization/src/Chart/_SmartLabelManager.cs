/*
 * Lays out data labels around a circle so they overlap less. arountCircle puts each label into one
 * of four lists by its angle, gives it a matching anchor position, and records the largest label
 * width and height. From those two values it derives one offset step. It then squeezes each list,
 * where every label is shifted vertically clear of the labels already handled in that list, and
 * its offset is raised when a shift is refused. A final pass over all four lists, joined in the
 * order bottom, left, right, top, calls _setOverlap(false) on labels that still intersect an
 * earlier visible one.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SmartLabelManager
    {
        //多次循环，将标签放置到位置合适，大小不重叠。
        public static void arountCircle(List<IRadialSmartDataLabelView> labels, double radius, double cx, double cy)
        {
            List<IRadialSmartDataLabelView> bottomLabels = new List<IRadialSmartDataLabelView>(), leftLabels = new List<IRadialSmartDataLabelView>(), rightLabels = new List<IRadialSmartDataLabelView>(), topLabels = new List<IRadialSmartDataLabelView>();
            ISize maxSize = new _Size(0, 0);
            foreach (var label in labels)
            {
                var angle = label._getAngle();
                // Each angle range maps to a list and a position as written. For example, 0.25π
                // sets _RightBottom and goes into topLabels. A label whose angle is null, zero, or
                // not below _Utility._PI2 joins no list, but its size still counts toward maxSize.
                if (angle != null && angle > 0 && angle < (0.53) * Math.PI)
                {
                    label._setPosition(_RadialSmartDataLabelView._RightBottom);
                    topLabels.push(label);
                }
                else if (angle != null && angle >= (0.53) * Math.PI && angle < Math.PI)
                {
                    label._setPosition(_RadialSmartDataLabelView._LeftBottom);
                    leftLabels.push(label);
                }
                else if (angle != null && angle >= Math.PI && angle < (1.94) * Math.PI)
                {
                    label._setPosition(_RadialSmartDataLabelView._LeftTop);
                    bottomLabels.push(label);
                }
                else if (angle != null && angle >= (1.94) * Math.PI && angle < (_Utility._PI2))
                {
                    label._setPosition(_RadialSmartDataLabelView._RightTop);
                    rightLabels.push(label);
                }
                var size = label._rectangle().size;
                // Width and height are maximised separately, so maxSize may pair one label's width
                // with another label's height.
                if (size.width > maxSize.width)
                {
                    maxSize.width = size.width;
                }
                if (size.height > maxSize.height)
                {
                    maxSize.height = size.height;
                }
            }
            // This step is used to raise a label's offset when a shift is refused. For example, a
            // widest width of 50 and a tallest height of 30 give sqrt(2500 − 900) = 40.
            var deltaX = Math.sqrt(maxSize.width * maxSize.width - maxSize.height * maxSize.height);

            _SmartLabelManager.squeezeLabelsWithBottomPosition(bottomLabels, deltaX);
            _SmartLabelManager.squeezeLabelsWithLeftPosition(leftLabels, deltaX);
            _SmartLabelManager.squeezeLabelsWithRightPosition(rightLabels, deltaX);
            _SmartLabelManager.squeezeLabelsWithTopPosition(topLabels, deltaX);
            // The squeeze steps compare labels only within one list, but this check runs across
            // lists. A label can therefore be flagged by a label from another list that comes
            // before it in this joined order.
            _SmartLabelManager.hiddenIntersectionLabel(bottomLabels.concat(new List<IRadialSmartDataLabelView>[] { leftLabels, rightLabels, topLabels }));
        }

        //隐藏相交的label
        private static void hiddenIntersectionLabel(List<IRadialSmartDataLabelView> labels)
        {
            // Only a non-null label that reports itself visible flags the labels after it. Each
            // intersecting follower gets _setOverlap(false), even if it was already flagged.
            var ai = labels.Count;
            for (var i = 0; i < ai; i++)
            {
                var label = labels.get(i);

                if (label != null && label._isVisible())
                {
                    // j starts after i, so a label is compared only with the labels that follow it;
                    // the scan stops at the first null or non-intersecting neighbour, so later
                    // overlaps past a gap are not seen.
                    for (var j = i + 1; j < ai; j += 1)
                    {
                        var _label = labels.get(j);
                        if (_label == null)
                        {
                            break;
                        }
                        if (_label._rectangle().intersectsWith(label._rectangle()) == false)
                        {
                            break;
                        }
                        _label._setOverlap(false);
                    }
                }

            }
        }

        private static bool shiftVerticalLabelToRightBorder(List<IRadialSmartDataLabelView> placedLabels, IRadialSmartDataLabelView label)
        {
            // On each intersection, placed top minus label bottom is passed to _offsety. The
            // method returns false at the first refused shift, leaving later placed labels
            // unchecked. _rectangle() is read anew on every pass, so later tests see the label
            // after any earlier shift.
            foreach (var placed in placedLabels)
            {
                if (placed._rectangle().intersectsWith(label._rectangle()))
                {
                    var distance = placed._rectangle().top - label._rectangle().bottom;
                    if (label._offsety(distance, true) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool shiftVerticalLabelToLeftBorder(List<IRadialSmartDataLabelView> placedLabels, IRadialSmartDataLabelView label)
        {
            // This follows the same walk as shiftVerticalLabelToRightBorder, but pairs placed
            // bottom with label top.
            foreach (var placed in placedLabels)
            {
                if (placed._rectangle().intersectsWith(label._rectangle()))
                {
                    var distance = placed._rectangle().bottom - label._rectangle().top;
                    if (label._offsety(distance, true) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //收缩bottomLabels
        private static void squeezeLabelsWithBottomPosition(List<IRadialSmartDataLabelView> labels, double delta)
        {
            // Labels are sorted by ascending angle, with a null angle sorted as 0. Each label is
            // tested only against those before it (slice(0, i)), so earlier labels keep their
            // place.
            labels.sort((x, y) => (x._getAngle() ?? 0) - (y._getAngle() ?? 0));
            var ai = labels.Count;
            for (var i = 0; i < ai; i++)
            {
                var label = labels.get(i);
                // If this shift is refused, the offset grows by delta times |sin angle|. For
                // example, delta 40 at 1.5π adds 40. The other edge pairing is then tried, and its
                // result is ignored.
                if (_SmartLabelManager.shiftVerticalLabelToRightBorder(labels.slice(0, i), label) == false)
                {
                    label._setOffset((label._getOffset() ?? 0) + delta * Math.abs(Math.sin(label._getAngle())));
                    _SmartLabelManager.shiftVerticalLabelToLeftBorder(labels.slice(0, i), label);
                }
            }
        }

        //收缩leftLabels
        private static void squeezeLabelsWithLeftPosition(List<IRadialSmartDataLabelView> labels, double delta)
        {
            // Labels are sorted by descending angle, so the label nearest π is handled first. The
            // left-border shift is tried before the right-border shift.
            labels.sort((x, y) => (y._getAngle() ?? 0) - (x._getAngle() ?? 0));
            var ai = labels.Count;
            var i = 0;
            while (i < ai)
            {
                {
                    var label = labels.get(i);
                    if (_SmartLabelManager.shiftVerticalLabelToLeftBorder(labels.slice(0, i), label) == false)
                    {
                        // For example, at 0.75π, |sin| is about 0.707, so a delta of 40 adds about
                        // 28.3.
                        label._setOffset((label._getOffset() ?? 0) + delta * Math.abs(Math.sin(label._getAngle())));
                        _SmartLabelManager.shiftVerticalLabelToRightBorder(labels.slice(0, i), label);
                    }
                }
                i += 1;
            }
        }

        //收缩topLabels
        private static void squeezeLabelsWithTopPosition(List<IRadialSmartDataLabelView> labels, double delta)
        {
            // The order is ascending, as for bottom labels, but the shift order matches the left
            // list.
            labels.sort((x, y) => (x._getAngle() ?? 0) - (y._getAngle() ?? 0));
            var ai = labels.Count;
            var i = 0;
            while (i < ai)
            {
                var label = labels.get(i);
                if (_SmartLabelManager.shiftVerticalLabelToLeftBorder(labels.slice(0, i), label) == false)
                {
                    // Near angle zero, |sin| is small. At 0.1π, a delta of 40 adds only about
                    // 12.4.
                    label._setOffset((label._getOffset() ?? 0) + delta * Math.abs(Math.sin(label._getAngle())));
                    _SmartLabelManager.shiftVerticalLabelToRightBorder(labels.slice(0, i), label);
                }
                i += 1;
            }
        }

        //收缩rightLabels
        private static void squeezeLabelsWithRightPosition(List<IRadialSmartDataLabelView> labels, double delta)
        {
            // The order is descending, as for left labels, but the shift order matches the bottom
            // list.
            labels.sort((x, y) => (y._getAngle() ?? 0) - (x._getAngle() ?? 0));
            var ai = labels.Count;
            var i = 0;
            while (i < ai)
            {
                var label = labels.get(i);
                if (_SmartLabelManager.shiftVerticalLabelToRightBorder(labels.slice(0, i), label) == false)
                {
                    // In this range |sin| is at most about 0.19, so a delta of 40 adds at most
                    // about 7.5.
                    label._setOffset((label._getOffset() ?? 0) + delta * Math.abs(Math.sin(label._getAngle())));
                    _SmartLabelManager.shiftVerticalLabelToLeftBorder(labels.slice(0, i), label);
                }
                i += 1;
            }
        }
    }
}
