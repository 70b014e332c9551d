/*
 * Declares the internal contract, visible only inside its assembly, that a circular axis view adds
 * to IAxisView: radius and inner or outer radius ratio queries, label angle and overflow
 * adjustment, label position and size measurement, and read-only tick, unit, angle and label
 * margin state. The fixed ratio and suggested position queries return nullable doubles, so callers
 * must handle the case where no value is given.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart{
	interface ICircularAxisView : IAxisView {
		System.Nullable<double> _getFixedInnerRadiusRatio(double radius);
		System.Nullable<double> _getFixedOutterRadiusRatio(double radius);
		double _getRadius(double suggestedRadius);
		double _getSuggestedInnerRadiusRatio(double radius);
		double _getSuggestedOutterRadiusRatio(double radius);
		double _getActualSuggestAngleInARC(IRender render);
		double _getLayerOffset();
		double _setLabelOverflow(double suggestedAngle);
		double _adjustLabelInnerMarginToFitAngle(IRender render, double suggestedAngle);
		System.Nullable<double> _suggestedX(IRender render, ISize suggestedSize);
		System.Nullable<double> _suggestedY(IRender render, ISize suggestedSize);
		IAxisTickLabelView _axisLabel();
		ISize _measureMaximalLabelSize(IRender render, ISize suggestedSize);
#pragma warning disable IDE1006 // 命名样式
		System.Collections.Generic.List<IAxisTickView> _axisTicks { get; }
		double _majorUnit { get; }
		double _labelAngle { get; }
		double _angle { get; }
		IPoint _labelShapeCenter { get; }
		TextOverflow _labelOverflow { get; }
		double _labelInnerMargin { get; }
		double _labelOuterMargin { get; }
#pragma warning restore IDE1006 // 命名样式
	}
}
