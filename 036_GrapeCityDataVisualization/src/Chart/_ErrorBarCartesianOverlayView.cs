/*
 * Builds and owns the error bar items for a cartesian plot. _buildOverlayItemViews slices each
 * group view's data at the definition's detail level and makes one CartesianErrorBarGroup per
 * slice. It keeps only groups that have items, creates their items and adds them to the overlay's
 * item list, then binds every kept group to its point views once all groups exist. useData
 * refreshes the items of the stored groups and reruns their conditional format rules, while
 * orientation comes from the definition's option and whether the plot's axes are swapped.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ErrorBarCartesianOverlayView : _CartesianOverlayView<ICartesianPlotView, IErrorBarOverlayDefinition>, IErrorBarCartesianOverlayView
    {
        /// <summary>
        /// Built on the first _annotationStyle call and reused after that; items clone it before
        /// adding their own options.
        /// </summary>
        private IStyle cachedAnnotationStyle;
        private readonly IVariabilityCalculator variabilityCalculator;
        /// <summary>
        /// Groups kept by _buildOverlayItemViews so that useData can refresh their items.
        /// </summary>
        private readonly List<CartesianErrorBarGroup> errorBarGroups;
        public _ErrorBarCartesianOverlayView(ICartesianPlotView ownerView, IVariabilityCalculator calculator, IErrorBarOverlayDefinition definition) : base(ownerView, definition)
        {
            variabilityCalculator = calculator;
            errorBarGroups = new List<CartesianErrorBarGroup>();
        }
        public IErrorBarOverlayDefinition _erroBarDefinition()
        {
            return _definition;
        }
        public List<CartesianErrorBarGroup> _groups()
        {
            return errorBarGroups;
        }
        public IVariabilityCalculator _calculator()
        {
            return variabilityCalculator;
        }
        /// <summary>
        /// Auto means vertical unless the axes are swapped; for example, Auto on a plot with
        /// swapped axes gives horizontal.
        /// </summary>
        public bool _isVertical()
        {
            if (_erroBarDefinition()._option.orientation == ErrorBarOrientation.Auto)
            {
                return !_ownerView._isSwapedAxes();
            }
            return _erroBarDefinition()._option.orientation == ErrorBarOrientation.Vertical;
        }
        /// <summary>
        /// True when the bar runs along the Y axis: unswapped and vertical gives true == true, and
        /// swapped with horizontal gives false == false, but swapped with vertical gives false ==
        /// true, which is false.
        /// </summary>
        public bool _isYRelated()
        {
            return !_ownerView._isSwapedAxes() == _isVertical();
        }
        protected List<_CartesianOverlayDataSlice> _getDataSlices(ICartesianOverlayGroupView overlayGroupView)
        {
            var detailLevel = _erroBarDefinition()._option.detailLevel;
            return new _CartesianOverlayDataSlicer()._slice(overlayGroupView._getCartesianGroupView(), detailLevel, false);
        }
        protected override IStyle _createDefaultStyle()
        {
            // The default is a grey stroke of width 1, used as the base of _annotationStyle.
            return _StyleUtility._buildStrokeStyle(default, "#919191", 1, default, default);
        }
        public override void _buildOverlayItemViews()
        {
            base._buildOverlayItemViews();
            var list = new List<CartesianErrorBarGroup>();
            foreach (var g in _getGroupViews())
            {
                foreach (var dataSlice in _getDataSlices(g))
                {
                    var cartesianErrorBarGroup = new CartesianErrorBarGroup(dataSlice, this, g);
                    // Slices with no items are skipped, so they are neither stored nor added to
                    // the item list.
                    if (cartesianErrorBarGroup._itemViews().Count <= 0)
                    {
                        continue;
                    }
                    errorBarGroups.push(cartesianErrorBarGroup);
                    list.push(cartesianErrorBarGroup);
                    cartesianErrorBarGroup._createOrUpdateItems();
                    this._itemViews().push(cartesianErrorBarGroup._itemViews().toArray());
                }
            }
            // Binding waits until every group has created its items.
            foreach (var pointView in list)
            {
                pointView._bindPointView();
            }
        }
        /// <summary>
        /// No new groups or items are made here; only the existing groups update their items,
        /// before each item reapplies its conditional format rules.
        /// </summary>
        public override void useData()
        {
            foreach (var cartesianErrorBarGroup in errorBarGroups)
            {
                cartesianErrorBarGroup._createOrUpdateItems();
            }
            foreach (var errorBarPointView in _itemViews())
            {
                errorBarPointView._runConditionalFormatRules();
            }
        }
        public IStyle _annotationStyle()
        {
            if (cachedAnnotationStyle == null)
            {
                // The default style is cloned so that the no-fill setting and the option style do
                // not change it; no fill leaves the error bars drawn by stroke only.
                var style = _StyleCloneMaker._styleCloneMaker._cloneOf(_getDefaultStyle());
                style.fill = _CssColor._none();
                _OptionUtility._applyStyleOption(style, _erroBarDefinition()._option.style);
                cachedAnnotationStyle = style;
            }
            return cachedAnnotationStyle;
        }
        public List<IOverlayItemModel> overlayItems
        {
            get
            {
                // Maps a copy of the item list, so each call returns new models.
                return _itemViews().slice().map(itemView => itemView._toOverlayItemModel());
            }
        }
        /// <summary>
        /// Returns a new range policy on each call.
        /// </summary>
        public IOverlayRangePolicy buildRangePolicy()
        {
            return new _CartesianErrorBarOverlayRangePolicy(this);
        }
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IErrorBarCartesianOverlayView")
            {
                return this;
            }
            return base.queryInterface(name);
        }
    }
}
