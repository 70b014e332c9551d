/*
 * Measures, lays out and draws a straight chart axis: its line, major and minor ticks, tick
 * labels, nested group labels, plot and group grid lines, unit label and title. _measure subtracts
 * each part's thickness from the suggested size in a fixed order. It also records label band
 * thicknesses in _axisLabelHeightList, which _layoutGroupGridLineViews later sums to size group
 * separator lines. _layoutContent clears the cached tick, grid and group views and rebuilds them
 * in dependency order against the plot rectangle read from the render context, then hides
 * overlapping labels. Multi-key category labels are grouped through a lazily built label trie,
 * dropped when data ticks change, and a cached list of group label levels, dropped on every
 * layout.
 */
namespace GrapeCity.DataVisualization.Chart {
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using GrapeCity.DataVisualization.Options;
    /// <summary>
    /// Abstract base for line axes; subclasses must supply _createGridLineView and may override the
    /// virtual layout and factory steps. The generic argument is only constrained here, while the
    /// base class receives the coordinate system view as ICoordinateSystemView.
    /// </summary>
    public abstract class _BaseLineAxisView<TCoordinateSystemView> : _BaseAxisView<IAxisDefinition, ICoordinateSystemView>, ILineAxisView, IAxisView where TCoordinateSystemView : ICoordinateSystemView {
        /// <summary>
        /// Built on first use by _getLabelTrie and set back to null by _onDataTicksChange, so it
        /// always reflects the current ordinal data ticks.
        /// </summary>
        private IAxisLabelTrie _labelTrie;
        /// <summary>
        /// Group label views per level, outermost level at index 0 once _groupLabelViews has built
        /// it; null means "rebuild on next access", which _layoutContent forces on every layout.
        /// </summary>
        private List<List<IAxisHierarchicalLabelView>> _groupLabelViewLevels;
        /// <summary>
        /// Readonly, so the same list instance is cleared at the start of each _layoutContent and
        /// refilled by _layoutGroupGridLineViews.
        /// </summary>
        private readonly List<IAxisGroupGridLineView> _groupGridLines;
        /// <summary>
        /// The four margins start at zero and change only through their setters, which ignore null
        /// values.
        /// </summary>
        private double _leftMargin;
        private double _rightMargin;
        private double _topMargin;
        private double _bottomMargin;
        /// <summary>
        /// Taken from the render context in _layoutContent; plot grid lines and inside or cross
        /// group grid lines are stretched to its edges, so those layouts must run after it is
        /// assigned.
        /// </summary>
        protected IRectangle _plotRectangle;
        /// <summary>
        /// Created once in the constructor; _layoutLineView rewrites its end points and width on
        /// every layout, and rendering reads them back.
        /// </summary>
        protected readonly IAxisLineView _lineView;
        /// <summary>
        /// Chosen once in the constructor from the built-in builders and the option plugins; it
        /// measures, sizes and places the major tick labels.
        /// </summary>
        private readonly ITickLabelLayoutPolicy _tickLabelLayout;
        /// <summary>
        /// Lower bound for the thickness _measure reports when _isEmpty is true and the unit label
        /// plus title are thinner than it.
        /// </summary>
        protected readonly double _emptyAxisHeight;
        /// <summary>
        /// Cleared by _measure, then gets one thickness per group level (outermost first) from
        /// _measureGroupLabels and the tick label band thickness last; _layoutGroupGridLineViews
        /// sums a tail of it chosen by trie depth.
        /// </summary>
        protected List<double> _axisLabelHeightList;
        /// <summary>
        /// Factory for one plot grid line at a tick; a null result is skipped by
        /// _layoutGridLineViews.
        /// </summary>
        protected abstract IGridLineView _createGridLineView(double tick, bool isMajor, IPoint startPoint, IPoint endPoint);
        /// <summary>
        /// The line view is created before the tick label layout policy is resolved, and the trie
        /// and group levels start null so both are built lazily on first use.
        /// </summary>
        public _BaseLineAxisView(TCoordinateSystemView coordinateSystemView, IAxisDefinition axisDefinition) : base(coordinateSystemView, axisDefinition) {
            this._emptyAxisHeight = cy.d(87);
            this._labelTrie = null;
            this._groupLabelViewLevels = null;
            this._groupGridLines = new List<IAxisGroupGridLineView>();
            this._lineView = this._createAxisLineView();
            this._leftMargin = 0;
            this._rightMargin = 0;
            this._topMargin = 0;
            this._bottomMargin = 0;
            this._axisLabelHeightList = new List<double>();
            this._tickLabelLayout = _BuildInTickLabelLayoutPolicyBuilderCollection._defaultBuilders()._tickLabelLayoutPolicy(this, this._definition._option.plugins, this._definition._pluginCollection);
        }
        /// <summary>
        /// Dropping the trie makes the next _getLabelTrie call rebuild it from the new ticks; the
        /// group label levels are rebuilt separately on each layout.
        /// </summary>
        protected override void _onDataTicksChange(IAxisScale scale) {
            this._labelTrie = null;
            base._onDataTicksChange(scale);
        }

        /// <summary>
        /// Builds the trie only when some major tick label has more than one key; otherwise an
        /// empty trie is cached so the check is not repeated until the ticks change.
        /// </summary>
        private IAxisLabelTrie _getLabelTrie() {
            if ((this._labelTrie == null)) {
                if ((this._hasHierarchicalLabels())) {
                    var dataTicks = new List<double>();
                    // Only an ordinal scale provides data ticks; any other scale leaves the list
                    // empty and yields a trie with no inserted ticks.
                    if (this._scaleModel._scale is IOrdinalAxisScale) {
                        dataTicks = (this._scaleModel._scale as IOrdinalAxisScale)._dataTicks();
                    }
                    this._labelTrie = new _AxisLabelTrie();
                    foreach (var tick in dataTicks) {
                        this._labelTrie._insert(tick, this._axisDataModel._getLabelKeys(tick));
                    }
                    // Post-order visits children before their parent, so by the time a parent is
                    // reached every child range already spans its own descendants; leaf ranges are
                    // left as they are.
                    this._labelTrie._traversePostOrder((node, depth) => {
                        if ((node._getChildren().Count == 0)) {
                            return;
                        }
                        // These seeds start the running min and max; each child's range is then
                        // folded in, so a parent with children ranged [0,2] and [3,5] gets the
                        // range [0,5] unless a seed lies outside it.
                        double thMin = cy.d(6);
                        double thMax = cy.d(5);
                        foreach (var child in node._getChildren()) {
                            thMin = GrapeCity.DataVisualization.TypeScript.Math.min(new double?[] { child._range._min, thMin });
                            thMax = GrapeCity.DataVisualization.TypeScript.Math.max(new double?[] { child._range._max, thMax });
                        }
                        node._range._min = thMin;
                        node._range._max = thMax;
                    });
                } else {
                    this._labelTrie = new _AxisLabelTrie();
                }
            }
            return this._labelTrie;
        }
        /// <summary>
        /// A label with a single key is a plain category and forms no group; only a hierarchical
        /// label with two or more keys makes the axis hierarchical, and the scan stops at the first
        /// one.
        /// </summary>
        private bool _hasHierarchicalLabels() {
            var hierarchical = false;
            foreach (var label in this._majorTickLabelViews()) {
                if (!(label is IAxisHierarchicalLabelView)) {
                    continue;
                }
                if (((label as IAxisHierarchicalLabelView)._keys.Count <= 1)) {
                    continue;
                }
                hierarchical = true;
                break;
            }
            return hierarchical;
        }
        /// <summary>
        /// Returns major tick labels first, then group labels from the innermost level out to the
        /// outermost.
        /// </summary>
        public override List<IAxisLabelView> _labelViews() {
            var labelViews = new List<IAxisLabelView>(this._majorTickLabelViews());
            var groupLabelViews = new List<List<IAxisHierarchicalLabelView>>(this._groupLabelViews());
            // A copy is reversed so the cached _groupLabelViewLevels keep their outermost-first
            // order, which _measureGroupLabels and _layoutGroupLabelViews depend on.
            groupLabelViews.Reverse();
            foreach (var group in groupLabelViews) {
                foreach (var labelView in group) {
                    labelViews.Add(labelView);
                }
            }
            return labelViews;
        }
        /// <summary>
        /// Creates one group label view per trie node that has children and a finite range, links
        /// each child view to it as parent, then collects the levels bottom-up from the leaf labels
        /// and reverses them so index 0 is the outermost level.
        /// </summary>
        protected List<List<IAxisHierarchicalLabelView>> _groupLabelViews() {
            if ((this._groupLabelViewLevels == null)) {
                this._groupLabelViewLevels = new List<List<IAxisHierarchicalLabelView>>();
                var labelViewMap = new _Map<string, IAxisHierarchicalLabelView>();
                var leafLabelViews = new List<IAxisHierarchicalLabelView>();
                // Only hierarchical labels with at least one key become leaves; they are
                // registered in the map under their joined keys so group nodes can find them as
                // children.
                foreach (var tickLabelView in this._majorTickLabelViews()) {
                    if (tickLabelView is IAxisHierarchicalLabelView) {
                        var labelView = tickLabelView as IAxisHierarchicalLabelView;
                        if ((labelView._keys.Count > 0)) {
                            leafLabelViews.Add(labelView);
                            labelViewMap._set(GrapeCity.DataVisualization.TypeScript.ArrayExtension.join<DataValueType>(labelView._keys, cz.j("", 57713)), labelView);
                        }
                    }
                }
                var stringFormatting = this._stringFormatting;
                // Post-order creation means child group views already exist in the map when their
                // parent is built, so multi-level chains get linked.
                this._getLabelTrie()._traversePostOrder((node, depth) => {
                    if ((node._getChildren().Count == 0)) {
                        return;
                    }
                    if (GrapeCity.DataVisualization.TypeScript.Functions.isFinite(node._range._min.Value) && GrapeCity.DataVisualization.TypeScript.Functions.isFinite(node._range._max.Value) && node._keys.Count > 0) {
                        // The label sits at the midpoint of the node range clipped to the visible
                        // nice range: a node ranged [2,5] on a scale with niceMin 0 and niceMax 4
                        // uses min 2 and max 4, giving value 3.
                        var min = Math.Max(node._range._min.Value, this._scaleModel._scale.niceMin());
                        var max = Math.Min(node._range._max.Value, this._scaleModel._scale.niceMax());
                        var value = (min + max) / 2;
                        var keys = node._keys;
                        // The displayed text comes from the node's last key, with the full key
                        // path passed along for formatting.
                        var label = _AxisLabelBuilder.defaultAxisLabelBuilder().buildLabel(this, stringFormatting, keys[keys.Count - 1], keys);
                        var groupLabelView = this._createGroupLabelView(label, value, keys);
                        labelViewMap._set(GrapeCity.DataVisualization.TypeScript.ArrayExtension.join<DataValueType>(keys, cz.j("", 58960)), groupLabelView);
                        // Children without a registered view are skipped, so their chain to this
                        // group view is not linked.
                        foreach (var child in node._getChildren()) {
                            var childKey = GrapeCity.DataVisualization.TypeScript.ArrayExtension.join<DataValueType>(child._keys, cz.j("", 58960));
                            if ((labelViewMap._has(childKey))) {
                                labelViewMap._get(childKey)._setParent(groupLabelView);
                            }
                        }
                    }
                });
                // Levels are appended from the leaves' direct parents upward; the reverse then
                // puts the outermost level first.
                this._collectParentLabelViews(leafLabelViews);
                this._groupLabelViewLevels.Reverse();
            }
            return this._groupLabelViewLevels;
        }
        /// <summary>
        /// Recursively gathers one level of distinct parents per call, deduplicated by view id:
        /// leaves a1, a2, b1 under A, A, B add the level [A, B], then the parents of A and B,
        /// stopping at the first level with no parents.
        /// </summary>
        private void _collectParentLabelViews(List<IAxisHierarchicalLabelView> labelViews) {
            var parents = new List<IAxisHierarchicalLabelView>();
            var addedParents = new _Map<string, IAxisHierarchicalLabelView>();
            foreach (var labelView in labelViews) {
                var parent = labelView._getParent();
                if ((parent != null)) {
                    if (!addedParents._has(parent._id())) {
                        parents.Add(parent);
                        addedParents._set(parent._id(), parent);
                    }
                }
            }
            if ((parents.Count > 0)) {
                this._groupLabelViewLevels.Add(parents);
                this._collectParentLabelViews(parents);
            }
        }
        /// <summary>
        /// Exposes the live list, so callers' additions and clears act on the shared field.
        /// </summary>
        protected List<IAxisGroupGridLineView> _groupGridLineViews() {
            return this._groupGridLines;
        }
        /// <summary>
        /// The label view takes the word-wrap separators from the label layout policy, which it can
        /// use when breaking text.
        /// </summary>
        protected override IAxisTickLabelView _createAxisTickLabelView(string label, double tick, DataValueType value, List<DataValueType> keys) {
            return new _LineAxisLabelView(this, label, tick, value, keys, this._axisLabelLayoutPolicy._wordWrapSeparators());
        }
        /// <summary>
        /// Only vertical axes rotate the title, with one angle for the near side and another for
        /// the far side; horizontal titles keep their default angle.
        /// </summary>
        protected override IAxisTitleView _createTitleView() {
            var titleView = new _LineAxisTitleView(this);
            if ((this._orientation() == Orientation.Vertical)) {
                if ((this.position == AxisPosition.Near)) {
                    titleView._setTextAngle(cy.a(28));
                } else {
                    titleView._setTextAngle(cy.a(29));
                }
            }
            return titleView;
        }
        protected IAxisLineView _createAxisLineView() {
            return new _LineAxisLineView(this);
        }
        /// <summary>
        /// Virtual so subclasses can supply another group label type; the midpoint value is cast to
        /// DataValueType.
        /// </summary>
        protected virtual IAxisHierarchicalLabelView _createGroupLabelView(string label, double value, List<DataValueType> keys) {
            return new _LineAxisGroupLabelView(this, label, (DataValueType)value, keys, null);
        }
        /// <summary>
        /// Combines forced height and max height: with viewHeight 400, height 0.5 as a percentage
        /// gives 200 and maxHeight 150 pixels gives 150, so 150 is returned; with neither set the
        /// full viewHeight is returned.
        /// </summary>
        public double _getSuggestHeight(double viewHeight) {
            var forceMaxHeight = this._getForceMaxHeight(viewHeight);
            var forceHeight = this._getForceHeight(viewHeight);
            if ((forceMaxHeight != null && forceHeight != null)) {
                return GrapeCity.DataVisualization.TypeScript.Math.min(new double?[] { forceHeight, forceMaxHeight });
            }
            if ((forceHeight != null)) {
                return forceHeight.Value;
            }
            if ((forceMaxHeight != null)) {
                return forceMaxHeight.Value;
            }
            return viewHeight;
        }
        /// <summary>
        /// Percentage values are fractions multiplied by viewHeight (0.25 of 400 is 100); pixel
        /// values are taken as is; a missing option or any other type gives null.
        /// </summary>
        public double? _getForceMaxHeight(double viewHeight) {
            double? result = null;
            var forceMaxHeight = this._definition._option.maxHeight;
            if ((forceMaxHeight != null)) {
                if ((forceMaxHeight.type == ValueOptionType.Percentage)) {
                    result = forceMaxHeight.value * viewHeight;
                } else if ((forceMaxHeight.type == ValueOptionType.Pixel)) {
                    result = forceMaxHeight.value;
                }
            }
            return result;
        }
        /// <summary>
        /// Same conversion as _getForceMaxHeight, applied to the height option.
        /// </summary>
        public double? _getForceHeight(double viewHeight) {
            double? result = null;
            var forceHeight = this._definition._option.height;
            if ((forceHeight != null)) {
                if ((forceHeight.type == ValueOptionType.Percentage)) {
                    result = forceHeight.value * viewHeight;
                } else if ((forceHeight.type == ValueOptionType.Pixel)) {
                    result = forceHeight.value;
                }
            }
            return result;
        }
        /// <summary>
        /// Width counterpart of _getSuggestHeight: the smaller of forced width and max width when
        /// both resolve, else whichever resolves, else viewWidth.
        /// </summary>
        public double _getSuggestWidth(double viewWidth) {
            var forceMaxWidth = this._getForceMaxWidth(viewWidth);
            var forceWidth = this._getForceWidth(viewWidth);
            if ((forceMaxWidth != null && forceWidth != null)) {
                return GrapeCity.DataVisualization.TypeScript.Math.min(new double?[] { forceWidth, forceMaxWidth });
            }
            if ((forceWidth != null)) {
                return forceWidth.Value;
            }
            if ((forceMaxWidth != null)) {
                return forceMaxWidth.Value;
            }
            return viewWidth;
        }
        /// <summary>
        /// Converts the maxWidth option the same way the height options are converted, fractions of
        /// viewWidth or raw pixels.
        /// </summary>
        public double? _getForceMaxWidth(double viewWidth) {
            double? result = null;
            var forceMaxWidth = this._definition._option.maxWidth;
            if ((forceMaxWidth != null)) {
                if ((forceMaxWidth.type == ValueOptionType.Percentage)) {
                    result = forceMaxWidth.value * viewWidth;
                } else if ((forceMaxWidth.type == ValueOptionType.Pixel)) {
                    result = forceMaxWidth.value;
                }
            }
            return result;
        }
        /// <summary>
        /// Converts the width option the same way; null when unset or of another type.
        /// </summary>
        public double? _getForceWidth(double viewWidth) {
            double? result = null;
            var forceWidth = this._definition._option.width;
            if ((forceWidth != null)) {
                if ((forceWidth.type == ValueOptionType.Percentage)) {
                    result = forceWidth.value * viewWidth;
                } else if ((forceWidth.type == ValueOptionType.Pixel)) {
                    result = forceWidth.value;
                }
            }
            return result;
        }
        /// <summary>
        /// Counts the line only when it is enabled and its stroke width exceeds 1: a width of 3
        /// adds 3, while 1, 0.5 or an unset width add 0.
        /// </summary>
        protected double _getAxisLineWidth() {
            if ((this._axisLine())) {
                var strokeWidth = this._definition._option.lineStyle.strokeWidth;
                if ((strokeWidth != null && strokeWidth > 1)) {
                    return strokeWidth.Value;
                }
            }
            return 0;
        }
        /// <summary>
        /// An axis is empty only when no dimension carries an encoding definition and there are no
        /// label views at all; a single label or one encoded dimension makes it non-empty.
        /// </summary>
        protected bool _isEmpty() {
            var isEmpty = false;
            var dimensionEmpty = true;
            foreach (var dimension in this._getDimensions()) {
                if (!(dimension._getDefinition() == null)) {
                    if (!(dimension._getDefinition()._getEncodingDefinition() == null)) {
                        dimensionEmpty = false;
                        break;
                    }
                }
            }
            if (dimensionEmpty) {
                if ((this._labelViews().Count == 0)) {
                    isEmpty = true;
                }
            }
            return isEmpty;
        }
        /// <summary>
        /// The line's share of the axis thickness is just its counted stroke width; render and
        /// suggestedSize are unused here.
        /// </summary>
        protected double _measureLine(IRender render, ISize suggestedSize) {
            return this._getAxisLineWidth();
        }
        /// <summary>
        /// Takes the larger of the major and minor tick lengths below the axis, then caps it by the
        /// suggested thickness across the axis (height when horizontal, width when vertical), with
        /// negative sizes treated as 0.
        /// </summary>
        protected double _measureTicks(IRender render, ISize suggestedSize) {
            var ticksHeight = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            var minorTicksHeight = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            var result = Math.Max(ticksHeight, minorTicksHeight);
            if ((suggestedSize != null)) {
                if ((this._orientation() == Orientation.Horizontal)) {
                    result = Math.Min(result, (suggestedSize.height > 0 ? suggestedSize.height : 0));
                } else {
                    result = Math.Min(result, (suggestedSize.width > 0 ? suggestedSize.width : 0));
                }
            }
            return result;
        }
        /// <summary>
        /// Splits the axis length evenly among the labels to get one slot per label: a horizontal
        /// axis 600 wide with 6 labels gives a 100-wide slot as tall as the axis.
        /// </summary>
        private ISize _getOverflowSize(ISize axisSize, ISize labelSize, double labelViewsCount, double labelAngle) {
            ISize result = axisSize.clone();
            double w = 0;
            double h = 0;
            if ((this._orientation() == Orientation.Vertical)) {
                w = axisSize.height;
                h = axisSize.width / labelViewsCount;
            } else {
                w = axisSize.width / labelViewsCount;
                h = axisSize.height;
            }
            var arcAngle = Math.Acos(labelSize.height / w) * 180 / Math.PI;
            // An unrotated label gets the slot as (w, h); every other angle, whatever arcAngle is,
            // gets the swapped size (h, w).
            if ((labelAngle == 0)) {
                result = new _Size(w, h);
            } else if (labelAngle >= 90 || labelAngle <= -90) {
                result = new _Size(h, w);
            } else if (double.IsNaN(arcAngle)) {
                result = new _Size(h, w);
            } else if (Math.Abs(arcAngle) >= Math.Abs(labelAngle)) {
                result = new _Size(h, w);
            } else {
                result = new _Size(h, w);
            }
            return result;
        }
        /// <summary>
        /// Major tick label sizing is delegated entirely to the tick label layout policy.
        /// </summary>
        protected ISize _measureLabels(IRender render, ISize suggestedSize) {
            return this._tickLabelLayout._measure(this, this._majorTickLabelViews(), this._axisLabelLayoutPolicy, render, suggestedSize);
        }
        /// <summary>
        /// Measures each group level outermost first, records its thickness in _axisLabelHeightList
        /// and returns the sum; render state changes are confined to the transform bracket.
        /// </summary>
        protected double _measureGroupLabels(IRender render, ISize suggestedSize) {
            var groupLabelViews = this._groupLabelViews();
            if ((groupLabelViews.Count == 0)) {
                return 0;
            }
            render.beginTransform();
            double Height = 0;
            var groupLabelAngles = this._groupLabelAngles();
            var padding = this._definition._getDefaultLabelPadding() * 2;
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            for (var i = 0; i < groupLabelViews.Count; i++) {
                double maxLabelThickness = 0;
                double axisAngle = 0;
                // Angles are per level; a level without an entry or with a null angle is treated
                // as unrotated.
                if (groupLabelAngles.Count > i) {
                    var angleTmp = groupLabelAngles[i];
                    if ((angleTmp != null)) {
                        axisAngle = angleTmp.Value;
                    }
                }
                var view = groupLabelViews[i];
                foreach (var labelView in view) {
                    ISize resSize = null;
                    // Labels that may overflow are measured against a per-label slot; when no slot
                    // can be found the suggested size minus padding is used, while labels with no
                    // overflow handling are measured unconstrained.
                    if ((labelView._textOverflow() != TextOverflow.None)) {
                        resSize = this._labelsOverflowSize(render, suggestedSize, labelView, view.Count, axisAngle);
                        if ((resSize == null)) {
                            resSize = suggestedSize.clone();
                            resSize.height -= padding;
                        }
                    }
                    var labelSize = labelView._measure(render, resSize)._size;
                    // Thickness across the axis is the extent of the rotated label box: a 40x10
                    // label on a horizontal axis is 10 plus padding at 0 degrees and 40 plus
                    // padding at 90 degrees.
                    var angle = axisAngle * Math.PI / 180;
                    if ((this._orientation() == Orientation.Horizontal)) {
                        maxLabelThickness = Math.Max(labelSize.width * Math.Abs(Math.Sin(angle)) + labelSize.height * Math.Abs(Math.Cos(angle)) + padding, maxLabelThickness);
                    } else {
                        maxLabelThickness = Math.Max(labelSize.width * Math.Abs(Math.Cos(angle)) + labelSize.height * Math.Abs(Math.Sin(angle)) + padding, maxLabelThickness);
                    }
                }
                // Level heights are appended even when the result below is zeroed, so
                // _axisLabelHeightList still holds one entry per level.
                this._axisLabelHeightList.Add(maxLabelThickness);
                Height += maxLabelThickness;
            }
            var result = Height;
            // With labels hidden and group grid lines absent or drawn inside, the group band takes
            // no room in the axis.
            if ((this._labels() == AxisPosition.None && (this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.None || this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Inside))) {
                result = 0;
            }
            render.restoreTransform();
            return result;
        }
        /// <summary>
        /// A unit label takes room only when labels are shown and it has non-empty text; otherwise
        /// a zero size is returned.
        /// </summary>
        protected virtual ISize _measureUnitLabel(IRender render, ISize suggestedSize) {
            var unitLabelView = this._unitLabelView();
            if ((this._labels() != AxisPosition.None && unitLabelView != null && unitLabelView._getOption().text != null && unitLabelView._getOption().text != "")) {
                return unitLabelView._measure(render, suggestedSize)._size;
            }
            return new _Size(0, 0);
        }
        /// <summary>
        /// Returns the title's full measured size, or zero when there is no title view.
        /// </summary>
        protected ISize _measureTitle(IRender render, ISize suggestedSize) {
            var titleView = this._titleView();
            if ((titleView == null)) {
                return new _Size(0, 0);
            }
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._titleStyle());
            var size = titleView._measure(render, suggestedSize);
            render.restoreTransform();
            return size._size;
        }
        /// <summary>
        /// Returns only the title's thickness across the axis: its height on a horizontal axis and
        /// its width on a vertical one.
        /// </summary>
        public double _getTitleHeight(IRender render, ISize suggestedSize = null) {
            var titleView = this._titleView();
            if ((titleView == null)) {
                return 0;
            }
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._titleStyle());
            var size = titleView._measure(render, suggestedSize);
            render.restoreTransform();
            if ((this._orientation() == Orientation.Horizontal)) {
                return size._size.height;
            }
            return size._size.width;
        }
        /// <summary>
        /// Applies base, text and label styles in that order, then subtracts line and tick
        /// thickness from suggestedSize in place before asking the policy for one label's size, so
        /// the caller's size object is changed.
        /// </summary>
        public ISize _measureLabelSize(IRender render, ISize suggestedSize, IAxisTickLabelView label) {
            render.beginTransform();
            _OptionUtility._applyStyleOption(render, this._style());
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            var isHorizontal = (this._orientation() == Orientation.Horizontal);
            var lineThickness = this._measureLine(render, suggestedSize);
            if ((isHorizontal)) {
                suggestedSize.height -= lineThickness;
            } else {
                suggestedSize.width -= lineThickness;
            }
            var ticksThickness = this._measureTicks(render, suggestedSize);
            if ((isHorizontal)) {
                suggestedSize.height -= ticksThickness;
            } else {
                suggestedSize.width -= ticksThickness;
            }
            var maxSize = this._tickLabelLayout._calculateLabelSize(this, label, this._axisLabelLayoutPolicy, render, suggestedSize);
            render.restoreTransform();
            return maxSize;
        }
        /// <summary>
        /// Same preparation as _measureLabelSize, including shrinking suggestedSize in place, but
        /// the policy returns the largest size over all major tick labels.
        /// </summary>
        public ISize _measureMaxLabelSize(IRender render, ISize suggestedSize) {
            render.beginTransform();
            _OptionUtility._applyStyleOption(render, this._style());
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            var isHorizontal = (this._orientation() == Orientation.Horizontal);
            var lineThickness = this._measureLine(render, suggestedSize);
            if ((isHorizontal)) {
                suggestedSize.height -= lineThickness;
            } else {
                suggestedSize.width -= lineThickness;
            }
            var ticksThickness = this._measureTicks(render, suggestedSize);
            if ((isHorizontal)) {
                suggestedSize.height -= ticksThickness;
            } else {
                suggestedSize.width -= ticksThickness;
            }
            var size = this._tickLabelLayout._calculateMaxLabelSize(this, this._majorTickLabelViews(), this._axisLabelLayoutPolicy, render, suggestedSize);
            render.restoreTransform();
            return size;
        }
        /// <summary>
        /// Near maps to the bottom of a horizontal axis and the left of a vertical one; Far maps to
        /// top and right.
        /// </summary>
        public Position getViewPosition() {
            if ((this._position() == AxisPosition.None)) {
                return Position.None;
            } else if ((this._orientation() == Orientation.Horizontal)) {
                return (this._position() != AxisPosition.Near ? Position.Top : Position.Bottom);
            } else if ((this._orientation() == Orientation.Vertical)) {
                return (this._position() != AxisPosition.Near ? Position.Right : Position.Left);
            }
            return Position.None;
        }
        /// <summary>
        /// A null labels setting makes labels follow the axis position; an explicit setting maps
        /// Near and Far to sides just as getViewPosition does.
        /// </summary>
        public virtual Position getLabelPosition() {
            if (this._labels() == AxisPosition.None) {
                return Position.None;
            } else if (this._labels() == null) {
                return this.getViewPosition();
            } else if ((this._orientation() == Orientation.Horizontal)) {
                return (this._labels() != AxisPosition.Near ? Position.Top : Position.Bottom);
            } else if ((this._orientation() == Orientation.Vertical)) {
                return (this._labels() != AxisPosition.Near ? Position.Right : Position.Left);
            }
            return Position.None;
        }
        /// <summary>
        /// First pass walks labels in order and, for each visible label, hides the labels right
        /// after it that intersect it; the run ends at the first null, unplaced or non-intersecting
        /// label, so only neighbours in sequence are compared.
        /// </summary>
        protected void _overlapAxis(IRenderContext context) {
            var labels = this._labelViews();
            for (var i = 0; i < labels.Count; i++) {
                var labelView1 = labels[i];
                if (labelView1 == null || !labelView1._isVisible() || labelView1._getRotatedRectangle() == null) {
                    continue;
                }
                // Labels hidden here are skipped as anchors by the outer loop, so with A
                // overlapping B, and B overlapping C but A not, A and C both stay visible.
                for (var j = i + 1; j < labels.Count; j++) {
                    var labelView2 = labels[j];
                    if (labelView2 == null) {
                        break;
                    }
                    if (labelView2._getRotatedRectangle() == null) {
                        break;
                    }
                    if (!_ShapeUtil._whetherIntersect(labelView1._getRotatedRectangle(), labelView2._getRotatedRectangle())) {
                        break;
                    }
                    labelView2._visible = false;
                }
            }
            // Second pass tests surviving labels through _checkOverlap with the context; survivors
            // are staged in _tmpAxisLabels and copied to _axisLabels only after the loop, then the
            // staging list is reset.
            if (context._checkOverlap) {
                context._tmpAxisLabels = new List<_RectangleShape>();
                for (var i = 0; i < labels.Count; i++) {
                    var labelView = labels[i];
                    if (labelView == null || !labelView._isVisible() || labelView._getRotatedRectangle() == null) {
                        continue;
                    }
                    if ((this._checkOverlap(context, labelView._getRotatedRectangle(), this._overlappingLabels()))) {
                        labelView._visible = false;
                    } else {
                        context._tmpAxisLabels.Add(labelView._getRotatedRectangle());
                    }
                }
                foreach (var shape in context._tmpAxisLabels) {
                    context._axisLabels.Add(shape);
                }
                context._tmpAxisLabels = new List<_RectangleShape>();
            }
        }
        /// <summary>
        /// Unlike _overlapAxis, compares every pair of major tick labels, skips nulls instead of
        /// stopping, and returns true on the first intersection.
        /// </summary>
        public bool _isLabelViewsOverlapped() {
            var labels = this._majorTickLabelViews();
            for (var i = 0; i < labels.Count; i = i + 1) {
                IAxisLabelView labelView1 = labels[i];
                if (labelView1 == null || !labelView1._isVisible() || labelView1._getRotatedRectangle() == null) {
                    continue;
                }
                for (var j = i + 1; j < labels.Count; j = j + 1) {
                    IAxisLabelView labelView2 = labels[j];
                    if (labelView2 == null) {
                        continue;
                    }
                    if (labelView2._getRotatedRectangle() == null) {
                        continue;
                    }
                    if ((_ShapeUtil._whetherIntersect(labelView1._getRotatedRectangle(), labelView2._getRotatedRectangle()))) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// These three pass straight through to the label layout policy, the angle one using
        /// _autoAngle and the overflow one using the corrected angle.
        /// </summary>
        public double _getLayoutCount() {
            return this._axisLabelLayoutPolicy._layoutCount();
        }
        public double _autoChangeAngle() {
            return this._axisLabelLayoutPolicy._autoChangeAngle(this._autoAngle);
        }
        public TextOverflow? _autoChangeOverflow() {
            return this._axisLabelLayoutPolicy._autoOverflow(this._getCorrectAngle());
        }
        /// <summary>
        /// Padding across the axis is left plus right on a vertical axis and top plus bottom on a
        /// horizontal one, or twice the default padding when none is set.
        /// </summary>
        protected ISize _labelsOverflowSize(IRender render, ISize baseSize, IAxisLabelView labelView, double labelViewsCount, double labelAngle) {
            var isHorizontal = this._orientation() == Orientation.Horizontal;
            double paddingValue = 0;
            var paddingOption = this._labelStyle().padding;
            if ((this._orientation() == Orientation.Vertical)) {
                paddingValue = paddingOption == null ? this._definition._getDefaultLabelPadding() * 2 : paddingOption.left.value + paddingOption.right.value;
            } else if ((this._orientation() == Orientation.Horizontal)) {
                paddingValue = paddingOption == null ? this._definition._getDefaultLabelPadding() * 2 : paddingOption.top.value + paddingOption.bottom.value;
            }
            ISize resultLabelSize = null;
            // Returns null when the label does not overflow, so callers fall back to their own
            // size.
            if ((labelView._textOverflow() != TextOverflow.None)) {
                var labelViewSize = labelView._measure(render, null)._size;
                // The base size is turned so its width runs along the axis before the padding is
                // taken off the thickness.
                ISize axisSize = isHorizontal ? baseSize.clone() : new _Size(baseSize.height, baseSize.width);
                axisSize.height -= paddingValue;
                resultLabelSize = this._getOverflowSize(axisSize, labelViewSize, labelViewsCount, labelAngle);
                // A wrapping label that cannot wrap inside the slot gets null, leaving callers to
                // fall back.
                if ((labelView._textOverflow() == TextOverflow.Wrap && !labelView._canLabelWrap(this._axisLabelLayoutPolicy, render, resultLabelSize))) {
                    resultLabelSize = null;
                }
            }
            return resultLabelSize;
        }
        /// <summary>
        /// Virtual hook; by default the policy places major tick labels inside the given rectangle.
        /// </summary>
        protected virtual void _layoutLabelViews(IRender render, IRectangle rectangle, IRenderContext context) {
            var labelViews = this._majorTickLabelViews();
            this._tickLabelLayout._layout(this, labelViews, this._axisLabelLayoutPolicy, render, rectangle, context);
        }
        /// <summary>
        /// Labels explicitly set to Far override a Near axis position; any other label setting
        /// follows the axis position.
        /// </summary>
        protected bool _isNear() {
            var isNear = this._position() == AxisPosition.Near;
            if ((this._labels() == AxisPosition.Far)) {
                isNear = false;
            }
            return isNear;
        }
        /// <summary>
        /// Default padding unless a padding option exists; then the side facing away from the line
        /// is used, top or bottom on a horizontal axis and right or left on a vertical one
        /// depending on _isNear.
        /// </summary>
        protected double _getPadding() {
            double result = 0;
            var horizontal = this._orientation() == Orientation.Horizontal;
            var near = this._isNear();
            var paddingOption = this._labelStyle().padding;
            var defaultValue = this._getDefinition()._getDefaultLabelPadding();
            result = defaultValue;
            if ((paddingOption != null)) {
                if ((horizontal)) {
                    result = near ? paddingOption.top.value : paddingOption.bottom.value;
                } else {
                    result = near ? paddingOption.right.value : paddingOption.left.value;
                }
            }
            return result;
        }
        /// <summary>
        /// Box for a label anchored on its left edge: below 30 degrees it is centred vertically on
        /// the point, positive angles extend upward, negative ones downward; 90 degrees or more
        /// delegates to the bottom-anchored box at angle 0.
        /// </summary>
        private IRectangle _leftConnectedRectangle(IPoint point, ISize size, double angle) {
            if ((Math.Abs(angle) < 30)) {
                return new _Rectangle(point.x, point.y - size.height / 2, size.width, size.height);
            }
            if ((angle > 0)) {
                if ((angle >= 90)) {
                    return this._bottomConnectedRectangle(point, size, 0);
                }
                return new _Rectangle(point.x, point.y - size.height, size.width, size.height);
            }
            if ((angle <= -90)) {
                return this._topConnectedRectangle(point, size, 0);
            }
            return new _Rectangle(point.x, point.y, size.width, size.height);
        }
        /// <summary>
        /// Mirror of _leftConnectedRectangle, with the box to the left of the point; at 90 or more
        /// it uses the top-anchored box and at -90 or less the bottom-anchored one.
        /// </summary>
        private IRectangle _rightConnectedRectangle(IPoint point, ISize size, double angle) {
            if ((Math.Abs(angle) < 30)) {
                return new _Rectangle(point.x - size.width, point.y - size.height / 2, size.width, size.height);
            }
            if ((angle > 0)) {
                if ((angle >= 90)) {
                    return this._topConnectedRectangle(point, size, 0);
                }
                return new _Rectangle(point.x - size.width, point.y, size.width, size.height);
            }
            if ((angle <= -90)) {
                return this._bottomConnectedRectangle(point, size, 0);
            }
            return new _Rectangle(point.x - size.width, point.y - size.height, size.width, size.height);
        }
        /// <summary>
        /// Point (100,50) with a 40x10 label at angle 0 gives (80,50,40,10), centred below the
        /// point; at 45 degrees the box starts at the point and extends right, at -45 it extends
        /// left.
        /// </summary>
        private IRectangle _topConnectedRectangle(IPoint point, ISize size, double angle) {
            if ((Math.Abs(angle) < 30)) {
                return new _Rectangle(point.x - size.width / 2, point.y, size.width, size.height);
            }
            if ((angle > 0)) {
                if ((angle >= 90)) {
                    return this._leftConnectedRectangle(point, size, 0);
                }
                return new _Rectangle(point.x, point.y, size.width, size.height);
            }
            if ((angle <= -90)) {
                return this._rightConnectedRectangle(point, size, 0);
            }
            return new _Rectangle(point.x - size.width, point.y, size.width, size.height);
        }
        /// <summary>
        /// Mirror of _topConnectedRectangle with the box above the point; extreme angles delegate
        /// to the right or left anchored box at angle 0.
        /// </summary>
        private IRectangle _bottomConnectedRectangle(IPoint point, ISize size, double angle) {
            if ((Math.Abs(angle) < 30)) {
                return new _Rectangle(point.x - size.width / 2, point.y - size.height, size.width, size.height);
            }
            if ((angle > 0)) {
                if ((angle >= 90)) {
                    return this._rightConnectedRectangle(point, size, 0);
                }
                return new _Rectangle(point.x - size.width, point.y - size.height, size.width, size.height);
            }
            if ((angle <= -90)) {
                return this._leftConnectedRectangle(point, size, 0);
            }
            return new _Rectangle(point.x, point.y - size.height, size.width, size.height);
        }
        /// <summary>
        /// Places the axis line along the side of the rectangle facing the plot: the right edge for
        /// a near vertical axis, the top edge for a near horizontal one.
        /// </summary>
        protected virtual void _layoutLineView(IRender render, IRectangle rectangle, IRenderContext context) {
            var axisLinePosition = this._getAcutalOrigin();
            // With no explicit origin the line is inset by half its width, so a 4-wide stroke is
            // centred 2 in from the edge and stays inside the rectangle.
            var lineOffset = (axisLinePosition != null) ? 0 : this._getAxisLineWidth() * 0.5;
            var vertical = this._orientation() == Orientation.Vertical;
            var near = this._position() == AxisPosition.Near;
            render.beginTransform();
            _StyleUtility._applyStyle(render, this._defaultLineStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
            if ((vertical)) {
                var linePos = near ? rectangle.right - lineOffset : rectangle.left + lineOffset;
                this._lineView._startPoint = new _Point(linePos, rectangle.top);
                this._lineView._endPoint = new _Point(linePos, rectangle.bottom);
            } else {
                var linePos = near ? rectangle.top + lineOffset : rectangle.bottom - lineOffset;
                this._lineView._startPoint = new _Point(rectangle.left, linePos);
                this._lineView._endPoint = new _Point(rectangle.right, linePos);
            }
            this._lineView._setWidth(this._getAxisLineWidth());
            render.restoreTransform();
        }
        /// <summary>
        /// Builds major then minor tick views from the scale ticks; values the scale cannot map are
        /// skipped, and the tick view lists cleared in _layoutContent are refilled.
        /// </summary>
        protected virtual void _layoutTickViews(IRender render, IRectangle rectangle, IRenderContext context) {
            var near = this._position() == AxisPosition.Near;
            var horizontal = this._orientation() == Orientation.Horizontal;
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            var minorTickHeightBelowAxis = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            var majorSize = this._majorTickSize();
            var minorSize = this._minorTickSize();
            var lineWidth = this._getAxisLineWidth();
            foreach (var value in this._scaleModel._scale._getMajorTicks()) {
                var scaleValue = this._scaleModel._value(value);
                if (scaleValue == null || double.IsNaN(scaleValue.Value)) {
                    continue;
                }
                var offset = this._getTickOffset(lineWidth, true, horizontal, near);
                var rotatedLine = this._createTickLine(horizontal, scaleValue.Value, offset, rectangle, tickHeightBelowAxis, majorSize, near);
                var majorTick = this._createTickView(value, rotatedLine);
                if ((majorTick != null)) {
                    this._majorTickViews().Add(majorTick);
                }
            }
            foreach (var value in this._scaleModel._scale._getMinorTicks()) {
                var scaleValue = this._scaleModel._value(value);
                if (scaleValue == null || double.IsNaN(scaleValue.Value)) {
                    continue;
                }
                var offset = this._getTickOffset(lineWidth, false, horizontal, near);
                var rotatedLine = this._createTickLine(horizontal, scaleValue.Value, offset, rectangle, minorTickHeightBelowAxis, minorSize, near);
                var minorTick = this._createTickView(value, rotatedLine);
                if ((minorTick != null)) {
                    this._minorTickViews().Add(minorTick);
                }
            }
        }
        /// <summary>
        /// Horizontal ticks use the scale value as x and the offset as y, turned by 0 near and by
        /// pi far; vertical ticks swap the coordinates and turn by plus or minus pi over 2. The
        /// below-axis part is capped by the rectangle's thickness.
        /// </summary>
        private _RotatedLine _createTickLine(bool horizontal, double value, double offset, IRectangle rectangle, double heightBelowAxis, double tickSize, bool near) {
            if ((horizontal)) {
                return new _RotatedLine(value, offset, Math.Min(rectangle.height, heightBelowAxis), tickSize - heightBelowAxis, (near ? 0 : Math.PI));
            }
            return new _RotatedLine(offset, value, Math.Min(rectangle.width, heightBelowAxis), tickSize - heightBelowAxis, Math.PI / 2 * (near ? 1 : -1));
        }
        /// <summary>
        /// Picks the major or minor tick mark setting and the horizontal or vertical offset rule;
        /// the result is the coordinate across the axis where the tick starts.
        /// </summary>
        private double _getTickOffset(double lineWidth, bool isMajor, bool horizontal, bool near) {
            double result = 0;
            if ((isMajor)) {
                if ((horizontal)) {
                    result = this._getHorizontalTickOffset(this._majorTicks(), lineWidth, near);
                } else {
                    result = this._getVerticalTickOffset(this._majorTicks(), lineWidth, near);
                }
            } else {
                if ((horizontal)) {
                    result = this._getHorizontalTickOffset(this._minorTicks(), lineWidth, near);
                } else {
                    result = this._getVerticalTickOffset(this._minorTicks(), lineWidth, near);
                }
            }
            return result;
        }
        /// <summary>
        /// For a far horizontal axis with bottom 200 and line width 4: the default centres on the
        /// line at 198, Outside starts past the line at 196, Inside starts at the edge at 200.
        /// </summary>
        private double _getHorizontalTickOffset(TickMark tickMark, double lineWidth, bool near) {
            var result = !near ? this._rectangle().bottom - lineWidth / 2 : this._rectangle().top + lineWidth / 2;
            if ((tickMark == TickMark.Outside)) {
                result = !near ? this._rectangle().bottom - lineWidth : this._rectangle().top + lineWidth;
            } else if ((tickMark == TickMark.Inside)) {
                result = !near ? this._rectangle().bottom : this._rectangle().top;
            }
            return result;
        }
        /// <summary>
        /// Vertical counterpart of _getHorizontalTickOffset, measured from the right edge when near
        /// and the left edge when far.
        /// </summary>
        private double _getVerticalTickOffset(TickMark tickMark, double lineWidth, bool near) {
            var result = !near ? this._rectangle().left + lineWidth / 2 : this._rectangle().right - lineWidth / 2;
            if ((tickMark == TickMark.Outside)) {
                result = !near ? this._rectangle().left + lineWidth : this._rectangle().right - lineWidth;
            } else if ((tickMark == TickMark.Inside)) {
                result = !near ? this._rectangle().left : this._rectangle().right;
            }
            return result;
        }
        /// <summary>
        /// Grid lines copy the position of each laid-out tick and span the whole plot rectangle, so
        /// tick views and _plotRectangle must be set first.
        /// </summary>
        protected void _layoutGridLineViews(IRender render, IRectangle rectangle, IRenderContext context) {
            var horizontal = this._orientation() == Orientation.Horizontal;
            if ((this._majorGrid())) {
                foreach (var tickView in this._majorTickViews()) {
                    var value = tickView._tick;
                    IGridLineView gridLine = null;
                    if ((horizontal)) {
                        var startPoint = new _Point(tickView._rotateLine.startPoint.x, _plotRectangle.top);
                        var endPoint = new _Point(tickView._rotateLine.startPoint.x, _plotRectangle.bottom);
                        gridLine = this._createGridLineView(value, true, startPoint, endPoint);
                    } else {
                        var startPoint = new _Point(_plotRectangle.left, tickView._rotateLine.startPoint.y);
                        var endPoint = new _Point(_plotRectangle.right, tickView._rotateLine.startPoint.y);
                        gridLine = this._createGridLineView(value, true, startPoint, endPoint);
                    }
                    if ((gridLine != null)) {
                        this._majorGridLineViews().Add(gridLine);
                    }
                }
            }
            if ((this._minorGrid())) {
                foreach (var tickView in this._minorTickViews()) {
                    var value = tickView._tick;
                    IGridLineView gridLine = null;
                    if ((horizontal)) {
                        var startPoint = new _Point(tickView._rotateLine.startPoint.x, _plotRectangle.top);
                        var endPoint = new _Point(tickView._rotateLine.startPoint.x, _plotRectangle.bottom);
                        gridLine = this._createGridLineView(value, (false), startPoint, endPoint);
                    } else {
                        var startPoint = new _Point(_plotRectangle.left, tickView._rotateLine.startPoint.y);
                        var endPoint = new _Point(_plotRectangle.right, tickView._rotateLine.startPoint.y);
                        gridLine = this._createGridLineView(value, (false), startPoint, endPoint);
                    }
                    if ((gridLine != null)) {
                        this._minorGridLineViews().Add(gridLine);
                    }
                }
            }
        }
        /// <summary>
        /// Adds separator lines at both ends of each group node's range; a boundary shared by
        /// neighbouring groups, such as 3 for [0,3] and [3,6], is added once thanks to
        /// addedPositions.
        /// </summary>
        protected void _layoutGroupGridLineViews(IRender render, IRectangle rectangle, IRenderContext context) {
            var addedPositions = new List<double>();
            this._getLabelTrie()._traverseDFS((node, depth) => {
                if ((node._getChildren().Count == 0)) {
                    return;
                }
                var ticksHeight = this._measureTicks(render, this._rectangle().size);
                var axisLabelHeight = ticksHeight;
                // Sums thicknesses from index depth onward: with heights [30, 20, 15] a node at
                // depth 1 gets ticks plus 35, capped by the axis thickness minus the line width.
                var axisLabelHeights = this._axisLabelHeightList.Skip(depth).ToList();
                if ((axisLabelHeights.Count > 0)) {
                    double labelsHeight = 0;
                    foreach (var item in axisLabelHeights) {
                        labelsHeight += item;
                    }
                    var lineThickness = this._lineView == null ? 0 : this._lineView._getWidth();
                    if ((this._orientation() == Orientation.Horizontal)) {
                        labelsHeight = Math.Min(this._rectangle().height - lineThickness, labelsHeight);
                    } else {
                        labelsHeight = Math.Min(this._rectangle().width - lineThickness, labelsHeight);
                    }
                    axisLabelHeight += Math.Max(0, labelsHeight);
                }
                var axisScaleMin = this._scaleModel._scale.niceMin();
                var axisScaleMax = this._scaleModel._scale.niceMax();
                // Ends are clamped into the nice range, and an end that still lies past the
                // opposite bound is dropped.
                if (GrapeCity.DataVisualization.TypeScript.Functions.isFinite(node._range._min.Value) && GrapeCity.DataVisualization.TypeScript.Functions.isFinite(node._range._max.Value)) {
                    var min = node._range._min.Value;
                    if ((min < axisScaleMin)) {
                        min = axisScaleMin;
                    }
                    if ((min <= axisScaleMax && addedPositions.IndexOf(min) == -1)) {
                        var minLine = this._createGroupGridLineView(min, axisLabelHeight);
                        if ((minLine != null)) {
                            this._groupGridLineViews().Add(minLine);
                            addedPositions.Add(min);
                        }
                    }
                    var max = node._range._max.Value;
                    if ((max > axisScaleMax)) {
                        max = axisScaleMax;
                    }
                    if ((max >= axisScaleMin && addedPositions.IndexOf(max) == -1)) {
                        var maxLine = this._createGroupGridLineView(max, axisLabelHeight);
                        if ((maxLine != null)) {
                            this._groupGridLineViews().Add(maxLine);
                            addedPositions.Add(max);
                        }
                    }
                }
            });
        }
        /// <summary>
        /// Returns null when the scale cannot map the position; otherwise the view wraps a line
        /// that may itself be null when the group grid is off.
        /// </summary>
        protected virtual IAxisGroupGridLineView _createGroupGridLineView(double position, double height) {
            var scalePosition = this._scaleModel._value(position);
            if ((scalePosition != null)) {
                var line = this._createGroupGridLine(scalePosition.Value, height);
                return new _AxisGroupGridLineView(this, line);
            }
            return null;
        }
        /// <summary>
        /// Null when the group grid is off. Outside lines run from the axis edge through the label
        /// band, inside ones across the gap to the plot rectangle, and cross lines cover both
        /// lengths.
        /// </summary>
        private _RotatedLine _createGroupGridLine(double position, double height) {
            if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.None)) {
                return null;
            }
            var horizontal = this._orientation() == Orientation.Horizontal;
            var near = this._position() == AxisPosition.Near;
            if ((this._labels() == AxisPosition.Far)) {
                near = false;
            }
            _RotatedLine line = null;
            if ((horizontal)) {
                var rh = height;
                // Gap between the axis edge and the plot rectangle on the side the labels face.
                var rw = near ? this._rectangle().top - _plotRectangle.top : _plotRectangle.bottom - this._rectangle().bottom;
                if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Outside)) {
                    if ((near)) {
                        line = new _RotatedLine(position, this._rectangle().top, rh, 0, 0);
                    } else {
                        line = new _RotatedLine(position, this._rectangle().bottom, 0, rh, 0);
                    }
                } else if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Inside)) {
                    if ((near)) {
                        line = new _RotatedLine(position, this._rectangle().top, 0, rw, 0);
                    } else {
                        line = new _RotatedLine(position, this._rectangle().bottom, rw, 0, 0);
                    }
                } else if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Cross)) {
                    if ((near)) {
                        line = new _RotatedLine(position, this._rectangle().top, rh, rw, 0);
                    } else {
                        line = new _RotatedLine(position, this._rectangle().bottom, rw, rh, 0);
                    }
                }
            } else {
                var toTheMargin = height;
                var toThePlotRectangle = near ? _plotRectangle.right - this._rectangle().right : this._rectangle().left - _plotRectangle.left;
                if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Outside)) {
                    if ((near)) {
                        line = new _RotatedLine(this._rectangle().right, position, toTheMargin, 0, Math.PI / 2);
                    } else {
                        line = new _RotatedLine(this._rectangle().left, position, 0, toTheMargin, Math.PI / 2);
                    }
                } else if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Inside)) {
                    if ((near)) {
                        line = new _RotatedLine(this._rectangle().right, position, 0, toThePlotRectangle, Math.PI / 2);
                    } else {
                        line = new _RotatedLine(this._rectangle().left, position, toThePlotRectangle, 0, Math.PI / 2);
                    }
                } else if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.Cross)) {
                    if ((near)) {
                        line = new _RotatedLine(this._rectangle().right, position, toTheMargin, toThePlotRectangle, Math.PI / 2);
                    } else {
                        line = new _RotatedLine(this._rectangle().left, position, toThePlotRectangle, toTheMargin, Math.PI / 2);
                    }
                }
            }
            return line;
        }
        /// <summary>
        /// Does nothing by default; subclasses override to place the unit label.
        /// </summary>
        protected virtual void _layoutUnitLabelView(IRender render, IRectangle rectangle, IRenderContext context) {
        }
        protected void _layoutTitleView(IRender render, IRectangle rectangle, IRenderContext context) {
            var titleView = this._titleView();
            if ((titleView != null)) {
                titleView._layout(render, rectangle, context);
            }
        }
        /// <summary>
        /// Places group levels innermost first, starting at the rectangle edge given by _isNear and
        /// moving the anchor outward by each level's thickness plus padding.
        /// </summary>
        protected virtual void _layoutGroupLabelViews(IRender render, IRectangle rectangle, IRenderContext context) {
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            var near = this._isNear();
            var horizontal = this._orientation() == Orientation.Horizontal;
            var paddingValue = this._definition._getDefaultLabelPadding();
            var groupLabelAngles = this._groupLabelAngles();
            double labelsAnchor = 0;
            if ((horizontal)) {
                labelsAnchor = near ? rectangle.top : rectangle.bottom;
            } else {
                labelsAnchor = near ? rectangle.right : rectangle.left;
            }
            // Each level's overflow slot is sized against this remaining size, which shrinks as
            // levels are placed.
            var remainingSize = rectangle.size;
            var groupLabelViews = this._groupLabelViews();
            for (var i = groupLabelViews.Count - 1; i >= 0; i = i - 1) {
                var groupLabelView = groupLabelViews[i];
                double labelAngle = 0;
                if (groupLabelAngles.Count > i) {
                    var angleTmp = groupLabelAngles[i];
                    if ((angleTmp != null)) {
                        labelAngle = angleTmp.Value;
                    }
                }
                var angle = labelAngle * Math.PI / 180;
                var min = this._scaleModel._scale.niceMin();
                var max = this._scaleModel._scale.niceMax();
                // Group labels whose value lies outside the nice range are hidden but still
                // measured and placed.
                foreach (var labelView in groupLabelView) {
                    var tick = (double)labelView.value;
                    if (tick < min || tick > max) {
                        labelView._visible = false;
                    }
                }
                double maxLabelThickness = 0;
                // The level's thickness is its widest rotated label plus padding, the same formula
                // as _measureGroupLabels but with single padding.
                foreach (var labelView in groupLabelView) {
                    var resSize = this._labelsOverflowSize(render, remainingSize, labelView, groupLabelView.Count, labelAngle);
                    var labelViewSize = labelView._measure(render, resSize)._size;
                    if (horizontal) {
                        maxLabelThickness = Math.Max(labelViewSize.width * Math.Abs(Math.Sin(angle)) + labelViewSize.height * Math.Abs(Math.Cos(angle)) + paddingValue, maxLabelThickness);
                    } else {
                        maxLabelThickness = Math.Max(labelViewSize.width * Math.Abs(Math.Cos(angle)) + labelViewSize.height * Math.Abs(Math.Sin(angle)) + paddingValue, maxLabelThickness);
                    }
                }
                foreach (var labelView in groupLabelView) {
                    var labelSize = labelView._textView()._getMeasureInfo()._size;
                    var value = (double)labelView.value;
                    if (horizontal) {
                        var scalePosition = this._scaleModel._value(value);
                        if (scalePosition == null || double.IsNaN(scalePosition.Value)) {
                            labelView._visible = false;
                        }
                        if ((near)) {
                            var textLocaton = new _Point(scalePosition.Value, labelsAnchor + paddingValue);
                            labelView._setRotatedRectangle(_RectangleShape._fromTopConnectingPoint(textLocaton, labelSize, angle));
                            labelView._setTextLocation(textLocaton);
                            labelView._setTextAngle(labelAngle);
                            labelView._layout(render, this._topConnectedRectangle(textLocaton, labelSize, labelAngle), context);
                        } else {
                            var textLocaton = new _Point(scalePosition.Value, labelsAnchor - paddingValue);
                            labelView._setRotatedRectangle(_RectangleShape._fromBottomConnectingPoint(textLocaton, labelSize, angle));
                            labelView._setTextLocation(textLocaton);
                            labelView._setTextAngle(labelAngle);
                            labelView._layout(render, this._bottomConnectedRectangle(textLocaton, labelSize, labelAngle), context);
                        }
                    } else {
                        var scalePosition = this._scaleModel._value(value);
                        if (scalePosition == null || double.IsNaN(scalePosition.Value)) {
                            labelView._visible = false;
                        }
                        // For a near vertical axis with anchor 100, thickness 40 and padding 5:
                        // Left alignment puts x at 55, Center at 75, any other at 95; the far side
                        // mirrors this.
                        var labelAlignment = this._getDefinition()._option.labelAlignment;
                        var labelLocation = new _Point(0, scalePosition.Value);
                        if ((near)) {
                            if ((labelAlignment == HAlign.Left)) {
                                labelLocation.x = labelsAnchor - maxLabelThickness - paddingValue;
                            } else if ((labelAlignment == HAlign.Center)) {
                                labelLocation.x = labelsAnchor - maxLabelThickness / 2 - paddingValue;
                            } else {
                                labelLocation.x = labelsAnchor - paddingValue;
                            }
                        } else {
                            if ((labelAlignment == HAlign.Right)) {
                                labelLocation.x = labelsAnchor + maxLabelThickness + paddingValue;
                            } else if ((labelAlignment == HAlign.Center)) {
                                labelLocation.x = labelsAnchor + maxLabelThickness / 2 + paddingValue;
                            } else {
                                labelLocation.x = labelsAnchor + paddingValue;
                            }
                        }
                        labelView._setTextLocation(labelLocation);
                        labelView._setTextAngle(labelAngle);
                        if ((labelAlignment == HAlign.Left)) {
                            labelView._setRotatedRectangle(_RectangleShape._fromLeftConnectingPoint(labelLocation, labelSize, angle));
                            labelView._layout(render, this._leftConnectedRectangle(labelLocation, labelSize, labelAngle), context);
                        } else if ((labelAlignment == HAlign.Center)) {
                            labelView._setRotatedRectangle(new _RectangleShape(labelLocation.x, labelLocation.y, labelSize.width, labelSize.height, angle));
                            labelView._layout(render, new _Rectangle(labelLocation.x - labelSize.width / 2, labelLocation.y - labelSize.height / 2, labelSize.width, labelSize.height), context);
                        } else if ((labelAlignment == HAlign.Right)) {
                            labelView._setRotatedRectangle(_RectangleShape._fromRightConnectingPoint(labelLocation, labelSize, angle));
                            labelView._layout(render, this._rightConnectedRectangle(labelLocation, labelSize, labelAngle), context);
                        } else if ((near)) {
                            labelView._setRotatedRectangle(_RectangleShape._fromRightConnectingPoint(labelLocation, labelSize, angle));
                            labelView._layout(render, this._rightConnectedRectangle(labelLocation, labelSize, labelAngle), context);
                        } else {
                            labelView._setRotatedRectangle(_RectangleShape._fromLeftConnectingPoint(labelLocation, labelSize, angle));
                            labelView._layout(render, this._leftConnectedRectangle(labelLocation, labelSize, labelAngle), context);
                        }
                    }
                }
                // Moves outward for the next level: down or up on a horizontal axis, left or right
                // on a vertical one.
                if ((horizontal)) {
                    remainingSize.height -= maxLabelThickness;
                    if ((near)) {
                        labelsAnchor += maxLabelThickness + paddingValue;
                    } else {
                        labelsAnchor -= maxLabelThickness + paddingValue;
                    }
                } else {
                    remainingSize.width -= maxLabelThickness;
                    if ((near)) {
                        labelsAnchor -= maxLabelThickness + paddingValue;
                    } else {
                        labelsAnchor += maxLabelThickness + paddingValue;
                    }
                }
            }
            render.restoreTransform();
        }
        /// <summary>
        /// Runs the full layout: stores the axis rectangle, resets caches and view lists, then lays
        /// out line, ticks, labels, group grid, group labels, grid lines, unit label and title
        /// before the overlap pass.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context) {
            var plotRectangle = context._lineCartesianCoordinateSystemContent;
            if ((this._orientation() == Orientation.Vertical)) {
                // Vertical axes arrive with width and height swapped relative to the stored
                // rectangle, so they are swapped back.
                this._updateRectangle(new _Rectangle(rectangle.left, rectangle.top, rectangle.height, rectangle.width));
            } else {
                this._updateRectangle(rectangle.clone());
            }
            // Without a plot rectangle only the axis rectangle is updated and nothing else is laid
            // out.
            if ((plotRectangle == null)) {
                return;
            }
            if ((plotRectangle.width < 0)) {
                plotRectangle.width = 0;
            }
            if ((plotRectangle.height < 0)) {
                plotRectangle.height = 0;
            }
            // The scale is refreshed before any tick is mapped, so positions reflect current data.
            this._scaleModel._scale._refresh();
            var unitLabelView = this._unitLabelView();
            if ((unitLabelView != null)) {
                unitLabelView._visible = true;
            }
            var titleView = this._titleView();
            if ((titleView != null)) {
                titleView._visible = true;
            }
            // Lists are cleared and the group levels set to null so this pass rebuilds them
            // instead of appending to last layout's views.
            this._majorGridLineViews().Clear();
            this._minorGridLineViews().Clear();
            this._majorTickViews().Clear();
            this._minorTickViews().Clear();
            this._groupGridLineViews().Clear();
            this.___categoryValueViews = null;
            this._groupLabelViewLevels = null;
            this._plotRectangle = plotRectangle;
            rectangle = this._rectangle().clone();
            var otherSideRectangle = context._otherSideRect;
            this._layoutLineView(render, rectangle, context);
            this._layoutTickViews(render, rectangle, context);
            var labelsRectangle = rectangle;
            // When another side rectangle is given, labels, group lines, group labels and grid
            // lines use it, swapped for vertical axes, while the line, ticks and title keep the
            // axis rectangle.
            if ((otherSideRectangle != null)) {
                if ((this._orientation() == Orientation.Vertical)) {
                    otherSideRectangle = new _Rectangle(otherSideRectangle.left, otherSideRectangle.top, otherSideRectangle.height, otherSideRectangle.width);
                }
                labelsRectangle = otherSideRectangle;
            }
            // Ticks must be laid out before grid lines, which copy their positions.
            this._layoutLabelViews(render, labelsRectangle, context);
            this._layoutGroupGridLineViews(render, labelsRectangle, context);
            this._layoutGroupLabelViews(render, labelsRectangle, context);
            this._layoutGridLineViews(render, labelsRectangle, context);
            this._layoutUnitLabelView(render, labelsRectangle, context);
            this._layoutTitleView(render, rectangle, context);
            this._afterLayout(render, labelsRectangle, context);
        }
        /// <summary>
        /// Overlap hiding runs unless overlapping labels are set to Show.
        /// </summary>
        protected virtual void _afterLayout(IRender render, IRectangle rectangle, IRenderContext context) {
            if ((this._overlappingLabels() != OverlappingLabels.Show)) {
                this._overlapAxis(context);
            }
            this._setMargin();
        }
        /// <summary>
        /// Resolves the line stroke through the styles and reports the edge coordinate only when
        /// the stroke is wider than 0 and not transparent; otherwise null.
        /// </summary>
        public double? _getAxisLinePosition(IRender render) {
            double? axisLinePosition = null;
            render.beginTransform();
            _StyleUtility._applyStyle(render, this._defaultLineStyle());
            _OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
            var inside = this._position() == AxisPosition.Near;
            var vertical = this._orientation() == Orientation.Vertical;
            var lineSize = render.strokeWidth;
            if ((lineSize != null && lineSize > 0 && !_ColorUtility._isTransparent(render.stroke))) {
                if ((vertical)) {
                    if ((inside)) {
                        axisLinePosition = this._rectangle().right;
                    } else {
                        axisLinePosition = this._rectangle().left;
                    }
                } else {
                    if ((inside)) {
                        axisLinePosition = this._rectangle().top;
                    } else {
                        axisLinePosition = this._rectangle().bottom;
                    }
                }
            }
            render.restoreTransform();
            return axisLinePosition;
        }
        /// <summary>
        /// Includes the line view's rectangle when it has one, so a stroke reaching past the axis
        /// rectangle is not clipped.
        /// </summary>
        protected override IRectangle _getClipRectangle() {
            if (this._lineView != null && this._lineView._rectangle() != null) {
                return _RectangleUtility._unionOfRectangles(new IRectangle[] { this._rectangle(), this._lineView._rectangle() });
            } else {
                return this._rectangle().clone();
            }
        }
        /// <summary>
        /// Later calls draw over earlier ones, so labels and title sit above grid lines, ticks and
        /// the axis line.
        /// </summary>
        protected override void _renderContentGroup(IRender groupRender, IRenderContext context) {
            this._renderGridLineViews(groupRender, context);
            this._renderTickViews(groupRender, context);
            this._renderGroupGridLineViews(groupRender, context);
            this._renderAxisLine(groupRender, context);
            this._renderLabelViews(groupRender, context);
            this._renderUnitLabelView(groupRender, context);
            this._renderTitleView(groupRender, context);
        }
        /// <summary>
        /// Empty axes draw no ticks and no labels.
        /// </summary>
        protected override void _renderTickViews(IRender render, IRenderContext context) {
            if ((this._isEmpty())) {
                return;
            }
            base._renderTickViews(render, context);
        }
        /// <summary>
        /// The line is drawn only in passes that render labels, when it is enabled, the axis is
        /// positioned and a line view exists.
        /// </summary>
        protected override void _renderAxisLine(IRender render, IRenderContext context) {
            if (!(context._renderLabel) || !(this._axisLine()) || this._position() == AxisPosition.None || this._lineView == null) {
                return;
            }
            render.beginTransform();
            _StyleUtility._clearStyle(render);
            _StyleUtility._applyStyle(render, this._defaultLineStyle());
            this._applyStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
            render.drawLine(this._lineView._startPoint.x, this._lineView._startPoint.y, this._lineView._endPoint.x, this._lineView._endPoint.y, null, null);
            render.restoreTransform();
        }
        protected override void _renderLabelViews(IRender render, IRenderContext context) {
            if ((this._isEmpty())) {
                return;
            }
            base._renderLabelViews(render, context);
        }
        /// <summary>
        /// Group separator lines are drawn only in passes that do not render labels, and only when
        /// the axis and its labels are shown.
        /// </summary>
        protected void _renderGroupGridLineViews(IRender render, IRenderContext context) {
            if ((context._renderLabel)) {
                return;
            }
            if ((this._position() == AxisPosition.None)) {
                return;
            }
            if ((this._labels() == AxisPosition.None)) {
                return;
            }
            var lines = this._groupGridLineViews();
            if ((lines.Count == 0)) {
                return;
            }
            render.beginTransform();
            _StyleUtility._clearStyle(render);
            _StyleUtility._applyStyle(render, this._defaultGroupGridStyle());
            this._applyStyle(render);
            _OptionUtility._applyLineStyleFromStyleOption(render, this._groupGridStyle());
            foreach (var line in lines) {
                this._renderGroupGridLine(render, context, line);
            }
            render.restoreTransform();
        }
        /// <summary>
        /// Each line is drawn in its own group; lines without geometry or with the group grid off
        /// are skipped.
        /// </summary>
        private void _renderGroupGridLine(IRender render, IRenderContext context, IAxisGroupGridLineView line) {
            if ((this._groupGrid() == global::GrapeCity.DataVisualization.Options.TickMark.None)) {
                return;
            }
            if ((line._getRotateLine() == null)) {
                return;
            }
            render.drawGroup("", null, null, ((groupRender) => {
                groupRender.drawLine(line._getRotateLine().startPoint.x, line._getRotateLine().startPoint.y, line._getRotateLine().endPoint.x, line._getRotateLine().endPoint.y, null, null);
            }));
        }
        /// <summary>
        /// Grows a copy of the axis rectangle to cover every visible label's rotated box while
        /// labels are shown.
        /// </summary>
        protected virtual IRectangle _setMargin() {
            var rectangle = this._rectangle().clone();
            foreach (var labelView in this._labelViews()) {
                if (labelView._isVisible() == false) {
                    continue;
                }
                if ((this._labels() != AxisPosition.None)) {
                    // The label box's axis-aligned bounds come from its four corners: corners at x
                    // 10, 30, 25, 15 give minX 10 and maxX 30.
                    var pt = labelView._getRotatedRectangle();
                    var minX = Math.Min(Math.Min(Math.Min(pt.leftTop.x, pt.rightTop.x), pt.rightBottom.x), pt.leftBottom.x);
                    var maxX = Math.Max(Math.Max(Math.Max(pt.leftTop.x, pt.rightTop.x), pt.rightBottom.x), pt.leftBottom.x);
                    var minY = Math.Min(Math.Min(Math.Min(pt.leftTop.y, pt.rightTop.y), pt.rightBottom.y), pt.leftBottom.y);
                    var maxY = Math.Max(Math.Max(Math.Max(pt.leftTop.y, pt.rightTop.y), pt.rightBottom.y), pt.leftBottom.y);
                    rectangle = _RectangleUtility._unionOfRectangles(new IRectangle[] { rectangle, new _Rectangle(minX, minY, maxX - minX, maxY - minY) });
                }
            }
            return rectangle;
        }
        public double _getLeftMargin() {
            return this._leftMargin;
        }
        /// <summary>
        /// Null leaves the margin unchanged; the other three setters follow the same rule.
        /// </summary>
        public void _setLeftMargin(double? value) {
            if ((value != null)) {
                this._leftMargin = value.Value;
            }
        }
        public double _getRightMargin() {
            return this._rightMargin;
        }
        public void _setRightMargin(double? value) {
            if ((value != null)) {
                this._rightMargin = value.Value;
            }
        }
        public double _getTopMargin() {
            return this._topMargin;
        }
        public void _setTopMargin(double? value) {
            if ((value != null)) {
                this._topMargin = value.Value;
            }
        }
        public double _getBottomMargin() {
            return this._bottomMargin;
        }
        public void _setBottomMargin(double? value) {
            if ((value != null)) {
                this._bottomMargin = value.Value;
            }
        }
        public IRectangle _plotRect() {
            return this._plotRectangle;
        }
        /// <summary>
        /// The axis rectangle counts as a layout shape only when the axis is positioned and is
        /// either non-empty or has another side; base shapes are added whenever positioned.
        /// </summary>
        public override List<_RectangleShape> _getLayoutShapes(bool containTitle) {
            List<_RectangleShape> shapes = new List<_RectangleShape>();
            if (this._position() != AxisPosition.None) {
                if (this._isEmpty() == false || this._hasOtherSide()) {
                    shapes.Add(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(this._rectangle()));
                }
                shapes.AddRange(base._getLayoutShapes(containTitle));
            }
            return shapes;
        }
        /// <summary>
        /// No shapes when labels are hidden; otherwise base label shapes plus any rectangle the
        /// expand policy adds.
        /// </summary>
        public override List<_RectangleShape> _getLayoutLabelShapes() {
            List<_RectangleShape> shapes = new List<_RectangleShape>();
            if (this.getLabelPosition() == Position.None) {
                return shapes;
            }
            shapes.AddRange(base._getLayoutLabelShapes());
            var policy = _BuildInAxisLabelExpandPolicyBuilderCollection.defaultBuildInAxisLabelExpandPolicyBuilders()._axisLabelExpandPolicy(this, this._definition._option.plugins, this._definition._pluginCollection);
            if (policy == null) {
                return shapes;
            }
            var rect = policy._expand(this);
            if (rect != null) {
                shapes.Add(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(rect));
            }
            return shapes;
        }
        /// <summary>
        /// Axis rectangle plus the visible title's rotated box, or nothing when the axis is not
        /// positioned.
        /// </summary>
        public List<_RectangleShape> _getLayoutLineShapes() {
            List<_RectangleShape> shapes = new List<_RectangleShape>();
            if (this._position() != AxisPosition.None) {
                shapes.Add(_ShapeBuilder._defaultShapeBuilder._BuildRectangleShapeFromRect(this._rectangle()));
                var title = this._titleView();
                if ((title != null)) {
                    if ((title._isVisible() == true)) {
                        shapes.Add(title._rotatedRectangle());
                    }
                }
            }
            return shapes;
        }
        /// <summary>
        /// A null labels setting means no other side even with an explicit origin; otherwise an
        /// origin, or labels on a different side than the axis, means there is one.
        /// </summary>
        public bool _hasOtherSide() {
            var axisPosition = this._getAcutalOrigin();
            var viewPosition = this.getViewPosition();
            var labelPosition = this.getLabelPosition();
            var labels = this._labels();
            if ((labels == null)) {
                return false;
            }
            if ((axisPosition != null)) {
                return true;
            }
            return viewPosition != labelPosition;
        }
        /// <summary>
        /// Views on other z levels never match; when the base finds nothing, any point inside the
        /// axis rectangle hits the axis itself unless the prediction rejects it.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction) {
            if (this._zLevel != currentZLevel) {
                return null;
            }
            var result = base._hitTest(point, currentZLevel, prediction);
            if ((result == null)) {
                var rect = this._rectangle();
                if (!(rect == null) && (rect.contains(point))) {
                    result = new HitTestResult((point), this, this, ElementType.Axis, null);
                    if ((prediction != null && !prediction.predicate(result))) {
                        return null;
                    }
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// Subtracts the line, ticks, labels, group labels and unit label from suggestedSize in
        /// place, in that order, so each part is measured in what is left; the title gets the
        /// remainder.
        /// </summary>
        public override IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize) {
            var horizontal = this._orientation() == Orientation.Horizontal;
            // The returned size is stored as (axis length, thickness), so height means thickness
            // for both orientations.
            var size = horizontal ? new _Size(suggestedSize.width, 0) : new _Size(suggestedSize.height, 0);
            this._scaleModel._scale._refresh();
            this._axisLabelHeightList.Clear();
            render.beginTransform();
            _OptionUtility._applyStyleOption(render, this._style());
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            var lineThickness = this._measureLine(render, suggestedSize);
            if ((horizontal)) {
                suggestedSize.height -= lineThickness;
            } else {
                suggestedSize.width -= lineThickness;
            }
            var ticksThickness = this._measureTicks(render, suggestedSize);
            if ((horizontal)) {
                suggestedSize.height -= ticksThickness;
            } else {
                suggestedSize.width -= ticksThickness;
            }
            double axisLabelsThickness = 0;
            ISize maxLabelSize = null;
            if (this._labels() != AxisPosition.None) {
                // Label padding across the axis is added once to the band only when labels have
                // thickness, but always to maxLabelSize.
                double padding = 0;
                var paddingOption = this._labelStyle().padding;
                if ((this._orientation() == Orientation.Vertical)) {
                    padding = paddingOption == null ? this._definition._getDefaultLabelPadding() * 2 : paddingOption.left.value + paddingOption.right.value;
                } else if ((this._orientation() == Orientation.Horizontal)) {
                    padding = paddingOption == null ? this._definition._getDefaultLabelPadding() * 2 : paddingOption.top.value + paddingOption.bottom.value;
                }
                maxLabelSize = this._measureLabels(render, suggestedSize);
                if ((this._orientation() == Orientation.Horizontal)) {
                    axisLabelsThickness += maxLabelSize.height;
                    maxLabelSize.height += padding;
                } else {
                    axisLabelsThickness += maxLabelSize.width;
                    maxLabelSize.width += padding;
                }
                if ((axisLabelsThickness > 0)) {
                    axisLabelsThickness += padding;
                }
            }
            if ((horizontal)) {
                suggestedSize.height -= axisLabelsThickness;
            } else {
                suggestedSize.width -= axisLabelsThickness;
            }
            var groupLabelsThickness = this._measureGroupLabels(render, suggestedSize);
            if ((horizontal)) {
                suggestedSize.height -= groupLabelsThickness;
            } else {
                suggestedSize.width -= groupLabelsThickness;
            }
            var unitLabelSize = this._measureUnitLabel(render, suggestedSize);
            var unitLabelThickness = horizontal ? unitLabelSize.height : unitLabelSize.width;
            if ((horizontal)) {
                suggestedSize.height -= unitLabelThickness;
            } else {
                suggestedSize.width -= unitLabelThickness;
            }
            var titleSize = this._measureTitle(render, suggestedSize);
            this._axisLabelHeightList.Add(axisLabelsThickness);
            render.restoreTransform();
            var titleThickness = horizontal ? titleSize.height : titleSize.width;
            // An empty axis reports line width plus whichever is larger, unit label plus title or
            // _emptyAxisHeight, ignoring ticks and labels.
            if ((this._isEmpty() == true)) {
                var totalThickness = unitLabelThickness + titleThickness;
                size.height = lineThickness + (totalThickness > this._emptyAxisHeight ? totalThickness : this._emptyAxisHeight);
            } else {
                size.height = lineThickness + ticksThickness + axisLabelsThickness + groupLabelsThickness + unitLabelThickness + titleThickness;
            }
            var visibleSize = axisLabelsThickness + groupLabelsThickness + unitLabelThickness;
            var veryVisibleSize = size.height - visibleSize;
            // An axis with no position still measures but reports a zero overall size.
            var _size = this._position() != AxisPosition.None ? size : new _Size(0, 0);
            return new _AxisViewMetricsResult(_size, new _Size(size.width, veryVisibleSize), new _Size(size.width, visibleSize), maxLabelSize, titleSize);
        }
    }
}
