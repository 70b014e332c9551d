/*
 * Defines one reference line item in a cartesian overlay, and the overlay view that lists such
 * items. An item accepts an injected label layouter. It gives its data slice, label, legend text,
 * nullable value, label view, style, symbol, nullable stroke width, and x and y lists. It also
 * returns its overlay view and a cartesian group view.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IReferenceLineCartesianOverlayItemView : ICartesianOverlayItemView
    {
        void _injectLabelLayouter(IReferenceLineLabelLayout layouter);

        _CartesianOverlayDataSlice _slice();

        /// <summary>
        /// The value parameter is optional and defaults to null, so _label can be called with no
        /// argument.
        /// </summary>
        string _label(string value = null);

        string _getLegendLabel();

        void _setLegendText(string value);

        double? _value();

        void _updateData(double? value);

        _ReferenceLineLabelView _labelView();

        IReferenceLineCartesianOverlayView _cartesianReferenceLineOverlayView();

        double? getStrokeWidth();

        _OverlayLineSymbol getSymbol();

        IStyle _getStyle();

        List<double> _xs();

        List<double> _ys();
        ICartesianGroupView _getCartesianGroupView();
    }

    /// <summary>
    /// The overlay view returns its items typed as the base ICartesianOverlayItemView, not as the
    /// reference line item type.
    /// </summary>
    public interface IReferenceLineCartesianOverlayView : ICartesianOverlayView
    {
        IReferenceLineDefinition _referenceLineOverlayDefinition();

        List<ICartesianOverlayItemView> _itemViews();
        ICartesianPlotView _getCartesianPlotView();
    }
}
