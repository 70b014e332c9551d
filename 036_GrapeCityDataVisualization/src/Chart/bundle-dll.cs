/// <summary>
/// Holds one x slot: the dimension value d shared by the points in it, the point views e in the
/// order they were collected, and f, their measured sizes, which layout appends in the same order
/// so index i in f belongs to point i in e.
/// </summary>
internal class q {
    private GrapeCity.DataVisualization.Chart.IDimensionValue _xValue;
    private System.Collections.Generic.List<GrapeCity.DataVisualization.Chart._TextCartesianPointView> _points;
    private System.Collections.Generic.List<GrapeCity.DataVisualization.Chart.ISize> _sizes;
    public q(GrapeCity.DataVisualization.Chart.IDimensionValue xValue, System.Collections.Generic.List<GrapeCity.DataVisualization.Chart._TextCartesianPointView> points, System.Collections.Generic.List<GrapeCity.DataVisualization.Chart.ISize> sizes) {
        this.d = xValue;
        this.e = points;
        this.f = sizes;
    }
    public GrapeCity.DataVisualization.Chart.IDimensionValue d {
        get {
            return this._xValue;
        }
        set {
            this._xValue = value;
        }
    }
    public System.Collections.Generic.List<GrapeCity.DataVisualization.Chart._TextCartesianPointView> e {
        get {
            return this._points;
        }
        set {
            this._points = value;
        }
    }
    public System.Collections.Generic.List<GrapeCity.DataVisualization.Chart.ISize> f {
        get {
            return this._sizes;
        }
        set {
            this._sizes = value;
        }
    }
}
namespace GrapeCity.DataVisualization.Chart {
    public class _TextCartesianPlotView<TOwnerView> : _BaseCartesianPlotView<TOwnerView, ITextCartesianGroupView, ICartesianSeriesView, ICartesianPointView>, ITextCartesianPlotView, ICartesianPlotView, IPlotView, IView, IQueryInterface, IIdentityView, IViewModel, IModel where TOwnerView : IPlotListLayoutView {
        /// <summary>
        /// Read once in the constructor from cy.d(29). It is the horizontal gap left between
        /// neighbouring points in a side-by-side slot.
        /// </summary>
        private readonly double _pointSpacing;
        /// <summary>
        /// Starts as _Rectangle.ReadOnlyRect and stays so until a layout reaches its end, which
        /// replaces it with the full rectangle that layout was given.
        /// </summary>
        private IRectangle _backgroundRectangle;
        private IStyle _defaultStyle;
        private System.Nullable<double> _xOffset;
        private System.Nullable<double> _yOffset;
        public _TextCartesianPlotView(TOwnerView layoutView, ITextCartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData) {
            // The spacing and the initial background rectangle are fixed per instance; nothing in
            // this class changes _pointSpacing afterwards.
            _pointSpacing = cy.d(29);
            this._backgroundRectangle = _Rectangle.ReadOnlyRect;
        }
        protected override ITextCartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index) {
            return new _TextCartesianGroupView(this, data);
        }
        public void _setBackgroundRectangle(IRectangle value) {
            this._backgroundRectangle = value;
        }
        public System.Nullable<double> xOffset {
            get {
                return this._xOffset;
            }
            set {
                this._xOffset = value;
            }
        }
        public System.Nullable<double> yOffset {
            get {
                return this._yOffset;
            }
            set {
                this._yOffset = value;
            }
        }
        /// <summary>
        /// The result comes only from cy.a(0) compared with zero, so it is the same for every
        /// instance and ignores the plot definition.
        /// </summary>
        public override bool _isSwapedAxes() {
            return cy.a(0) != 0;
        }
        /// <summary>
        /// Sets equal padding, cy.d(47), at both ends of the horizontal scale domain; when there is
        /// no horizontal axis view the padding is left untouched.
        /// </summary>
        public override void _initAxis() {
            IAxisView horizontalAxis = _horizontalAxisView();
            if (horizontalAxis != null) {
                horizontalAxis._scaleModel._setDomainPadding(new System.Collections.Generic.List<double>(){cy.d(47), cy.d(47)});
            }
        }
        /// <summary>
        /// Works in two passes over groups built fresh on each call: the first measures every point
        /// and finds the tallest slot, and the second places each point above a baseline at its
        /// slot's x position.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context) {
            // Emptying _visualViews first keeps repeated layouts from piling up old point views;
            // after an early return it stays empty.
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.setLength<IView>(_visualViews, cy.d(0));
            ICoordinateSystemView coordinateSystemView = _getLayoutView()._coordinateSystemView(_definition.coordinateSystemDefinition);
            // Leaving here happens before beginTransform, so no restoreTransform is owed, and
            // neither the content nor the background rectangle is updated.
            if (!(coordinateSystemView is ITextCategoriesCoordinateSystemView)) {
                return;
            }
            render.beginTransform();
            _StyleUtility._clearTextStyle(render);
            _StyleUtility._applyAllStyle(render, _getDefaultStyle());
            IAxisView horizontalAxis = _horizontalAxisView();
            System.Collections.Generic.List<p> groups = new System.Collections.Generic.List<p>();
            // The callback only feeds series into _collectSeries, which merges them by group kind
            // and then by x dimension value into the groups list.
            ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext> collectSeries = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((series, traverseContext) => _collectSeries(groups, series));
            foreach (ITextCartesianGroupView groupView in _getGroupViews()) {
                ((ICartesianGroupView)groupView)._traverseCartesianSeriesView<ITraverseContext>(collectSeries, null);
            }
            double contentHeight = cy.d(0);
            foreach (p group in groups) {
                foreach (q slot in group.f) {
                    double slotHeight = cy.d(0);
                    foreach (_TextCartesianPointView pointView in slot.e) {
                        ISize size = pointView._measure(render, new _Size(cy.d(38), cy.d(38)))._size;
                        // When the group kind equals cy.a(1) the points in a slot stack, so their
                        // heights add up (10 and 20 give 30); otherwise they sit side by side and
                        // the slot is as tall as its tallest point (20).
                        if ((int)group.e == cy.a(1)) {
                            slotHeight += size.height;
                        } else {
                            slotHeight = GrapeCity.DataVisualization.TypeScript.Math.max(slotHeight, size.height);
                        }
                        // The size is appended in point order, which the second pass relies on
                        // when it reads slot.f by the same index as slot.e.
                        GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<ISize>(slot.f, new ISize[] { size });
                    }
                    // contentHeight ends as the height of the tallest slot across all groups,
                    // which sets the height of the whole content band.
                    contentHeight = GrapeCity.DataVisualization.TypeScript.Math.max(contentHeight, slotHeight);
                }
            }
            IRectangle contentRectangle = rectangle.clone();
            // Shifts the band down by the unused height divided by cy.d(16); for a height of 100
            // and a content height of 40, the shift is 60 / cy.d(16).
            contentRectangle.top += (contentRectangle.height - contentHeight) / cy.d(16);
            contentRectangle.height = contentHeight;
            // Points with their own yOffset ignore this default; a null from _getYOffset becomes
            // cy.d(0).
            double defaultYOffset = _getYOffset() ?? cy.d(0);
            foreach (p group in groups) {
                foreach (q slot in group.f) {
                    if (slot.e.Count <= cy.a(0)) {
                        continue;
                    }
                    _TextCartesianPointView firstPoint = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<_TextCartesianPointView>(slot.e, cy.a(0));
                    ICartesianGroupView groupView = firstPoint._getCartesianSeriesView()._getCartesianGroupView();
                    // The slot's x comes from its first point only, mapped through the horizontal
                    // scale; a slot whose x is null or NaN is skipped, so its points get no
                    // rectangle and are not added to _visualViews.
                    System.Nullable<double> x = horizontalAxis._scaleModel._value(groupView._getXScaleValue(firstPoint));
                    if (!x.HasValue || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(x)) {
                        continue;
                    }
                    IPoint anchor = new _Point(x.Value, contentRectangle.bottom);
                    System.Collections.Generic.List<_TextCartesianPointView> points = slot.e;
                    // Stacked slots build upward from the band's bottom: each point sits on the
                    // current anchor, lifted by its own offset, and the anchor then rises by that
                    // point's height only.
                    if ((int)group.e == cy.a(1)) {
                        for (int i = cy.a(0); i < points.Count; i += cy.a(1)) {
                            _TextCartesianPointView pointView = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<_TextCartesianPointView>(points, i);
                            double pointYOffset = pointView.yOffset ?? defaultYOffset;
                            ISize size = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<ISize>(slot.f, i);
                            // With a bottom of 100, heights 10 then 20 and no offset, the first
                            // rectangle's top is 90 and the second's is 70; each is centred on x
                            // by subtracting width / cy.d(16).
                            pointView._setRectangle(new _Rectangle(anchor.x - size.width / cy.d(16), anchor.y - size.height - pointYOffset, size.width, size.height));
                            pointView._layout(render, context);
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IView>(_visualViews, new IView[] { pointView });
                            anchor.y -= size.height;
                        }
                    } else {
                        // Side-by-side slots first need the row's total width and tallest height
                        // so the whole row can be centred on x and each point aligned within a
                        // common height.
                        double totalWidth = cy.d(0);
                        double maxHeight = cy.d(0);
                        for (int i = cy.a(0); i < points.Count; i += cy.a(1)) {
                            ISize size = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<ISize>(slot.f, i);
                            totalWidth += size.width;
                            maxHeight = GrapeCity.DataVisualization.TypeScript.Math.max(maxHeight, size.height);
                        }
                        // Adds one _pointSpacing gap between each pair of neighbours, n - 1 gaps
                        // in all; widths 30 and 50 give 80 plus one spacing.
                        totalWidth += (slot.e.Count - cy.a(1)) * _pointSpacing;
                        double left = anchor.x - totalWidth / cy.d(16);
                        for (int i = cy.a(0); i < points.Count; i += cy.a(1)) {
                            _TextCartesianPointView pointView = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<_TextCartesianPointView>(points, i);
                            double pointYOffset = pointView.yOffset ?? defaultYOffset;
                            ISize size = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<ISize>(slot.f, i);
                            // The top sets the row's top at anchor.y - maxHeight, moves shorter
                            // points down by (maxHeight - height) / cy.d(16), and subtracts the
                            // point's y offset.
                            pointView._setRectangle(new _Rectangle(left, anchor.y - maxHeight + (maxHeight - size.height) / cy.d(16) - pointYOffset, size.width, size.height));
                            pointView._layout(render, context);
                            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<IView>(_visualViews, new IView[] { pointView });
                            // Moves the cursor past this point and one gap, so the next point
                            // starts after the spacing.
                            left += size.width + _pointSpacing;
                        }
                    }
                }
            }
            // The plot's rectangle becomes the content band measured above, while the background
            // keeps the full rectangle passed in.
            _updateRectangle(contentRectangle);
            _setBackgroundRectangle(rectangle);
            render.restoreTransform();
        }
        private void _collectSeries(System.Collections.Generic.List<p> groups, ICartesianSeriesView series) {
            IDetailValue detailValue = series._getCartesianSeriesDataModel()._detailValue();
            // A series without a detail value falls into the group kind cast from cy.a(0).
            GrapeCity.DataVisualization.Options.Group groupKind = detailValue != null ? (GrapeCity.DataVisualization.Options.Group)(int)detailValue._definition()._group : (GrapeCity.DataVisualization.Options.Group)cy.a(0);
            // Groups are shared across all series: a second series with the same kind reuses the
            // entry found here instead of creating a new one.
            int groupIndex = _NativeExtension._findIndex<p>(groups, new System.Predicate<p>(item => item.e == groupKind));
            p group;
            if (groupIndex == -1) {
                // A new group is given the result of _minWidthInValues, which walks every point of
                // every group view each time a group is created.
                group = new p(_minWidthInValues(), groupKind, new System.Collections.Generic.List<q>());
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<p>(groups, new p[] { group });
            } else {
                group = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<p>(groups, groupIndex);
            }
            foreach (ICartesianPointView point in series._getCartesianPointViews()) {
                _TextCartesianPointView pointView = point as _TextCartesianPointView;
                IDimensionValue xValue = pointView._getXDimensionValue();
                // Slots match by object identity of the dimension value, not by equality, so two
                // distinct but equal value objects produce two separate slots.
                int slotIndex = _NativeExtension._findIndex<q>(group.f, new System.Predicate<q>(item => object.ReferenceEquals(item.d, xValue)));
                if (slotIndex == -1) {
                    // A new slot starts with this point and an empty size list; the sizes are
                    // filled in later by the measuring pass in _layoutContent.
                    q slot = new q(xValue, new System.Collections.Generic.List<_TextCartesianPointView>(){pointView}, new System.Collections.Generic.List<ISize>());
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<q>(group.f, new q[] { slot });
                } else {
                    q slot = GrapeCity.DataVisualization.TypeScript.ArrayExtension.@get<q>(group.f, slotIndex);
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_TextCartesianPointView>(slot.e, new _TextCartesianPointView[] { pointView });
                }
            }
        }
        /// <summary>
        /// Draws every point view of every series in group order, inside the same transform and
        /// default text style that layout used for measuring.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context) {
            render.beginTransform();
            _StyleUtility._clearTextStyle(render);
            _StyleUtility._applyAllStyle(render, _getDefaultStyle());
            ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext> renderSeries = new ITraverseViewCallBack<ICartesianSeriesView, ITraverseContext>((series, traverseContext) => {
                foreach (ICartesianPointView pointView in series._getCartesianPointViews()) {
                    pointView._render(render, context);
                }
            });
            foreach (ITextCartesianGroupView groupView in _getGroupViews()) {
                ((ICartesianGroupView)groupView)._traverseCartesianSeriesView<ITraverseContext>(renderSeries, null);
            }
            render.restoreTransform();
        }
        /// <summary>
        /// Built on first use and cached, so every later layout and draw shares the same style
        /// object; font size and text fill come from cz.j lookups.
        /// </summary>
        protected IStyle _getDefaultStyle() {
            if (this._defaultStyle == null) {
                IStyle style = _StyleUtility._buildStyle(default(System.Nullable<double>), null, default(System.Nullable<double>), null, default(System.Nullable<double>), null, default(System.Nullable<bool>));
                style.fontSize = cz.j("", 59557);
                style.textFill = cz.j("", 60759);
                this._defaultStyle = style;
            }
            return this._defaultStyle;
        }
        /// <summary>
        /// Returns the smallest gap between scale values of points taken in traversal order, with
        /// the first point measured against the axis minimum.
        /// </summary>
        protected double _minWidthInValues() {
            double minWidth = cy.d(2);
            // previous is carried across series and group views, so the gap is measured between
            // consecutive points in traversal order, even when they come from different series.
            _TextCartesianPointView previous = null;
            foreach (ITextCartesianGroupView groupView in _getGroupViews()) {
                foreach (ICartesianSeriesView seriesView in groupView._getCartesianSeriesViews()) {
                    foreach (ICartesianPointView point in seriesView._getCartesianPointViews()) {
                        _TextCartesianPointView pointView = point as _TextCartesianPointView;
                        System.Nullable<double> scaleValue = groupView._getXScaleValue(pointView);
                        double width = cy.d(2);
                        double value = scaleValue ?? cy.d(0);
                        if (previous == null) {
                            double minimum = _horizontalAxisView()._scaleModel._minimum ?? cy.d(0);
                            // The first point contributes (value - minimum) * cy.d(16) only when
                            // it lies above the axis minimum; otherwise its width stays at the
                            // starting cy.d(2).
                            if (value > minimum) {
                                width = (value - minimum) * cy.d(16);
                            }
                        } else {
                            double previousValue = groupView._getXScaleValue(previous) ?? cy.d(0);
                            // With values 1, 3 and 4 in traversal order, the later gaps are 2 and
                            // 1, so the result is 1 unless the first point's width is smaller.
                            width = GrapeCity.DataVisualization.TypeScript.Math.abs(new System.Nullable<double>(value - previousValue));
                        }
                        // A NaN width never replaces minWidth; a NaN minWidth is always replaced
                        // by the first width that is not NaN.
                        if (!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(width)) {
                            if (GrapeCity.DataVisualization.TypeScript.Functions.isNaN(minWidth) || minWidth > width) {
                                minWidth = width;
                            }
                        }
                        previous = pointView;
                    }
                }
            }
            return minWidth;
        }
        public ITextCartesianGroupView[] _getTextCartesianGroupViews() {
            return GrapeCity.DataVisualization.TypeScript.ArrayExtension.toArray<ITextCartesianGroupView>(_getGroupViews());
        }
        public IRectangle _getBackgroundRectangle() {
            return this._backgroundRectangle;
        }
    }
}
