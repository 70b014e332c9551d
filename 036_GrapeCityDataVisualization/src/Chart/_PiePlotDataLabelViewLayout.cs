/*
 * Lays out pie-chart data labels. Labels are first ordered by their point's sweep, and hidden
 * points are dropped. Each remaining label is wrapped and given a smart position. Labels whose
 * position is Inside are then sorted by angle, split into runs whose rotated rectangles overlap,
 * and spread within each run. Neighbouring runs that still overlap are pushed apart step by step
 * in opposite directions. Finally every wrapped label, Inside or not, hands its rotated rectangle,
 * angle and line points to its data label view for layout.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PiePlotDataLabelViewLayout<TPlotView> :
      _RadialCartesianPlotDataLabelViewListLayoutPolicy<TPlotView> where TPlotView : IBarCartesianPlotView
    {
        /// <summary>
        /// Taken from the plot view once at construction; _viewRect and _pieCenter serve it to
        /// every spread and push.
        /// </summary>
        private readonly IRectangle _rect;
        /// <summary>
        /// Shared by the spreading step and by every two-group push, with its angle values already
        /// in radians.
        /// </summary>
        private readonly _LabelLayoutInfo _labelLayout;

        public _PiePlotDataLabelViewLayout(TPlotView plotView) : base(plotView)
        {
            _rect = plotView._rectangle();
            _labelLayout = _createPieLabelLayoutInfo();
        }

        private _LabelLayoutInfo _createPieLabelLayoutInfo()
        {
            // Angle constants are counts of angleRadianStep units (PI/20, 9 degrees): step 2 is 18
            // degrees, push step equals step, range 24 is 216 degrees.
            const int angleStep = 2;
            const int anglePushStep = angleStep;
            const int angleRange = 24;
            // Radius, normalize unit and line width go into the info as given; only the three
            // angle values are scaled to radians.
            const int radiusStep = 27;
            const int pointNormalizeUnit = 1;
            const int lineWidth = 29;

            var angleRadianStep = Math.PI / 20;

            return new _LabelLayoutInfo()
            {
                angleStep = angleStep * angleRadianStep,
                pushAngleStep = anglePushStep * angleRadianStep,
                angleRange = angleRange * angleRadianStep,
                radiusStep = radiusStep,
                pointNormalizeUnit = pointNormalizeUnit,
                horizontalLineWidth = lineWidth
            };
        }

        public IRectangle _viewRect()
        {
            return _rect;
        }

        public IPoint _pieCenter()
        {
            return _rect.center;
        }

        public override void _layoutDataLabelViewList(IRender render, List<IDataLabelView> labels, IRenderContext context)
        {
            // Sorts the caller's list in place by the sweep of each label's point. Every label
            // must be an IPointDataLabelView over an IBarRadialCartesianPointView, since the casts
            // are used without null checks.
            labels.sort((a, b) =>
            {
                var pointLabelA = a as IPointDataLabelView;
                var pointLabelB = b as IPointDataLabelView;
                var pointA = pointLabelA._getPointView() as IBarRadialCartesianPointView;
                var pointB = pointLabelB._getPointView() as IBarRadialCartesianPointView;
                return pointA._getSweep() - pointB._getSweep();
            });

            var baseLabels = new List<_RadialBarDataLabelViewEx>();
            foreach (var label in labels)
            {
                var item = _toPositionDataLabelView(label);
                if (item != null)
                {
                    baseLabels.push(item);
                    // Each item is positioned after it joins baseLabels, so it sees itself and the
                    // labels before it in sweep order.
                    item._setSmartLabelPosition(render, baseLabels);
                }
            }

            // Must follow the smart positioning, because the filter reads each item's label
            // position after _setSmartLabelPosition has run.
            var sortedLabels = _sortLabels(baseLabels);

            _layoutLabelsAlongAxis(sortedLabels);

            // Lays out all visible labels, including the ones the Inside filter left out of the
            // collision step.
            _layoutLabels(render, baseLabels, context);
        }

        private _RadialBarDataLabelViewEx _toPositionDataLabelView(IDataLabelView a)
        {
            // Hidden points yield null, which the caller skips, so they get no wrapper and no
            // layout.
            if (!((a as IPointDataLabelView)._getPointView()._isVisible()))
                return null;
            return new _RadialBarDataLabelViewEx(a as IBarRadialCartesianPointDataLabelView);
        }

        private List<_RadialBarDataLabelViewEx> _sortLabels(List<_RadialBarDataLabelViewEx> a)
        {
            // Only Inside items, ordered by angle, take part in grouping and pushing.
            var effectiveItems = a.filter(item => item._getLabelPosition() == global::GrapeCity.DataVisualization.Chart.LabelPosition.Inside);
            return effectiveItems.sort((item1, item2) => item1.angle() - item2.angle());
        }

        /// <summary>
        /// Pushes two overlapping neighbouring groups apart. group is always pushed with the
        /// clockwise flag false and nextGroup with it true. The rotation grows by pushAngleStep
        /// each round until the groups stop overlapping, both pushes fail, or the rotation exceeds
        /// angleRange.
        /// </summary>
        protected void _layoutTwoGroups(
          _RadialBarDataLabelViewExGroup group,
          _RadialBarDataLabelViewExGroup nextGroup,
          List<_RadialBarDataLabelViewExGroup> sortedGroups,
          _LabelLayoutInfo layoutOption)
        {
            _RadialBarDataLabelViewExGroup group1 = null;
            _RadialBarDataLabelViewExGroup group2 = null;
            bool isConflictWithPrev = false;

            var isClockWise = true;
            var pushClockWise = isClockWise;
            var group2ItemsCount = group.items().Count;
            var group1ItemsCount = nextGroup.items().Count;

            // group1 is the group with more items, or on a tie the one with the larger sweep
            // (group when sweeps are equal). pushClockWise is set so that whichever role group
            // takes, it is pushed with false and nextGroup with true.
            if (group2ItemsCount == group1ItemsCount)
            {
                if (group.sweep() < nextGroup.sweep())
                {
                    group1 = nextGroup;
                    group2 = group;
                    pushClockWise = false;
                }
                else
                {
                    group1 = group;
                    group2 = nextGroup;
                }
            }
            else if (group2ItemsCount > group1ItemsCount)
            {
                group1 = group;
                group2 = nextGroup;
            }
            else
            {
                group1 = nextGroup;
                group2 = group;
                pushClockWise = false;
            }

            // result and result2 hold the outcome of each group's latest push attempt, while the
            // backups hold the last successful positions.
            var result = true;
            var result2 = true;
            var angleOffset = 1;
            double range = layoutOption.angleRange;
            List<_LabelPositionInformation> backup = null;
            List<_LabelPositionInformation> backup2 = null;
            var group1State = true;
            var group2State = true;

            // Each round rotates by one more pushAngleStep, until the rotation passes angleRange.
            do
            {
                // With the pie constants, rotations go 18, 36, 54 degrees and so on.
                var group2Rotation = angleOffset * layoutOption.pushAngleStep;
                if (group2Rotation > range)
                    break;

                if (group2State)
                {
                    //backup current position of the group2
                    _RadialBarDataLabelViewExGroup._backupLabels(group2.items());

                    //try to update group2's position.
                    var condition = new List<ICondition>();
                    // Once group1 has failed, group2's push carries a condition built from
                    // group1's items.
                    if (!group1State)
                        condition = new List<ICondition> {new PushGroupItemsCondition(group1.items())};

                    result = group2._push(_viewRect(), _pieCenter(), layoutOption, pushClockWise, group2Rotation, condition,
                      group2.getPrevious(sortedGroups));
                    if (result)
                    {
                        //if succeed, check whether the two groups still overlap.
                        if (!group._isOverlapWith(nextGroup, isClockWise))
                            break;

                        //keep the current position of the group2
                        backup = _RadialBarDataLabelViewExGroup._getLabelInformations(group2.items());
                    }
                    else
                    {
                        group2State = false;
                        // While group1 can still move, group2 falls back to its last successful
                        // position and stays out of the remaining rounds.
                        if (group1State)
                        {
                            //fall back to the last kept position of the group2.
                            if (backup != null)
                            {
                                _RadialBarDataLabelViewExGroup._setLabelInfos(group2.items(), backup);
                            }
                        }
                    }
                }

                if (group1State)
                {
                    //backup current position of the group1
                    _RadialBarDataLabelViewExGroup._backupLabels(group1.items());

                    //try to update group1's position.
                    var condition = new List<ICondition>();
                    // Mirror of the group2 step, with the roles swapped and the opposite
                    // direction.
                    if (!group2State)
                        condition = new List<ICondition> {new PushGroupItemsCondition(group2.items())};

                    result2 = group1._push(_viewRect(), _pieCenter(), layoutOption, !pushClockWise, group2Rotation, condition,
                      group1.getPrevious(sortedGroups));
                    if (result2)
                    {
                        //if succeed, check whether the two groups still overlap.
                        if (!group._isOverlapWith(nextGroup, isClockWise))
                            break;

                        //keep the current position of the group1
                        backup2 = _RadialBarDataLabelViewExGroup._getLabelInformations(group1.items());
                    }
                    else
                    {
                        group1State = false;
                        if (group2State)
                        {
                            //fall back to the last kept position of the group1.
                            if (backup2 != null)
                            {
                                _RadialBarDataLabelViewExGroup._setLabelInfos(group1.items(), backup2);
                            }
                        }
                    }
                }

                // Groups still active are restored with false before the next, larger rotation; a
                // break on separation skips these calls.
                if (group2State)
                {
                    //restore current position of the group2
                    _RadialBarDataLabelViewExGroup._restoreLabels(group2.items(), false);
                }

                if (group1State)
                {
                    //restore current position of the group1
                    _RadialBarDataLabelViewExGroup._restoreLabels(group1.items(), false);
                }

                angleOffset++;
            } while (group2State || group1State);

            // The final restore flag is true when either group's latest push succeeded, which
            // includes a break on separation.
            isConflictWithPrev = result || result2;

            //restore current position of the group2
            _RadialBarDataLabelViewExGroup._restoreLabels(group2.items(), isConflictWithPrev);

            //restore current position of the group1
            _RadialBarDataLabelViewExGroup._restoreLabels(group1.items(), isConflictWithPrev);
        }

        private void _layoutLabelsAlongAxis(List<_RadialBarDataLabelViewEx> labels)
        {
            var groups = _groupLabels(labels);
            var rect = _viewRect();
            var center = _pieCenter();

            // A copy taken before any push is passed to each push, so the group can look up its
            // predecessor.
            var sortedGroups = groups.slice();
            foreach (var labelGroup in groups)
            {
                labelGroup._spreadLabels(rect, center, _labelLayout);
            }

            if (groups.Count > 1)
            {
                _RadialBarDataLabelViewExGroup lastGroup = null;
                // Appending the first group makes the walk also check the last group against the
                // first, closing the circle: groups A, B, C are checked as A-B, B-C, C-A.
                foreach (var group in new List<_RadialBarDataLabelViewExGroup>().concat(groups).concat(new[]
                {
                    groups.@get(0)
                }))
                {
                    if (lastGroup != null && lastGroup._isOverlapWith(group, true))
                    {
                        _layoutTwoGroups(lastGroup, group, sortedGroups, _labelLayout);
                    }

                    lastGroup = group;
                }
            }
        }

        private void _layoutLabels(IRender render, List<_RadialBarDataLabelViewEx> items, IRenderContext context)
        {
            foreach (var item in items)
            {
                var rect = item._getRotatedRectangle();

                // Turns the rotated rectangle's center and size into a top-left rectangle: center
                // (100, 50) with size 40x20 gives (80, 40, 40, 20).
                var rect2 = new _Rectangle(rect.center.x - rect.size.width / 2, rect.center.y - rect.size.height / 2,
                  rect.size.width, rect.size.height);
                item._dataLabelView()._setTextLocation(rect.center);
                item._dataLabelView()._setTextAngle(rect.angle);
                // Text location, angle and leader line points are set before _layout is called.
                item._dataLabelView().linePoints = item.linePoints;

                item._dataLabelView()._layout(render, rect2, context);
            }
        }

        private List<_RadialBarDataLabelViewExGroup> _groupLabels(List<_RadialBarDataLabelViewEx> labels)
        {
            var groups = new List<_RadialBarDataLabelViewExGroup>();

            // Zero labels give no groups, and one label gives a single group.
            if (labels.Count <= 1)
            {
                if (labels.Count > 0)
                {
                    groups.push(new _RadialBarDataLabelViewExGroup(labels));
                }

                return groups;
            }

            var startIndex = 0;
            var items = new List<_RadialBarDataLabelViewEx>();
            while (startIndex < labels.Count)
            {
                var currItem = labels.@get(startIndex);
                items.push(currItem);

                //close the current group when the current item does not overlap the next one
                if (!_ShapeUtil._whetherIntersect(currItem._getRotatedRectangle(),
                  currItem.getNext(labels)._getRotatedRectangle()))
                {
                    groups.push(new _RadialBarDataLabelViewExGroup(items));
                    items = new List<_RadialBarDataLabelViewEx>();
                }

                startIndex++;
            }

            // A run still open at the end is joined in front of the first group, so a chain that
            // wraps past the list end stays one group. Example: A, B, C, D where D's next is A and
            // only B misses C: C and D are left open, and the groups become [C, D, A, B].
            if (items.Count > 0)
            {
                if (groups.Count > 0)
                {
                    //concat current labels into the first group
                    items = items.concat(groups.@get(0).items());
                    groups.@set(0, new _RadialBarDataLabelViewExGroup(items));
                }
                else
                {
                    // If no run ever closed, every label overlaps its next one, so all labels form
                    // one group.
                    groups = new List<_RadialBarDataLabelViewExGroup> {new _RadialBarDataLabelViewExGroup(labels)};
                }
            }

            return groups;
        }
    }
}
