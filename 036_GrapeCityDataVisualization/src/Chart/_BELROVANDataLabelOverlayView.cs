/*
 * Builds, lays out and draws the data labels that overlay a plot. Each label frame gets a text
 * shape from the point's label option and an attachment agent chosen by point type. Layout first
 * runs the base layout, then pulls rotated-cartesian labels back inside the plot outline, then
 * flips Bottom labels that stick out. It then builds the smart layouter once and re-initialises it
 * with the current frames. Drawing relies on that layout pass having created the smart layouter.
 * Drawing chooses between smart layout, an outside-overlap check, or plain drawing, and skips
 * frames marked as overlapping.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

namespace GrapeCity.DataVisualization.Chart
{
	public class _BELROVANDataLabelOverlayView : _BaseDataLabelOverlayView<IPlotView, IBelrovanDataLabelDefinition>
	{
		/// <summary>
		/// Created on the first layout and reused afterwards; _drawView in SmartLabels mode needs
		/// it.
		/// </summary>
		IGCESLineSmartLayouter smartLayouter;
		
		public _BELROVANDataLabelOverlayView(IPlotView plotView, IBelrovanDataLabelDefinition definition):base(plotView, definition)
		{
		}

		/// <summary>
		/// Returns null when the point has no label content, is neither cartesian nor sunburst, or
		/// is a cartesian type none of the branches below match.
		/// </summary>
		protected override IDataLabelView _createDataLabelView(IPointView pointView)
		{
            var dataLabel = pointView._dataLabel();
			if (dataLabel == null)
				return null;
			if (!(pointView is ICartesianPointView || pointView is ISunburstPointView))
				return null;

			var labelOption = (pointView.text as IGCESDataLabelOption);
			var labelShapePrototype = _createLabelShapePrototype(dataLabel, pointView, labelOption);
			var dataLabelView = _createBelrovanDataLabelView(pointView, labelShapePrototype, labelOption);

			IAttachmentAgentManager agentManager = null;
			if (dataLabelView != null)
			{
			    if (pointView is ICartesianPointView)
				{
					// Symbol points are tested first and get two agents, a symbol agent followed
					// by a rectangle agent. Radial bar is tested before plain bar, so a view
					// implementing both gets the donut agent.
					if (pointView is ISymbolCartesianPointView)
					    agentManager = new AttachmentAgentManager(
					        new _BelrovanCartesianSymbolPointAttachmentAgent<ISymbolCartesianPointView>(pointView as ISymbolCartesianPointView, labelOption, labelShapePrototype), 
							new _BelrovanRectangleViewPointAttachmentAgent<ISymbolCartesianPointView>(pointView as ISymbolCartesianPointView, labelOption, labelShapePrototype));
					else if (pointView is IBarRadialCartesianPointView)
						agentManager = new AttachmentAgentManager(new _BelrovanCartesianDonutPointViewAttachmentAgent<IBarRadialCartesianPointView>(pointView as IBarRadialCartesianPointView, labelOption, labelShapePrototype));
					else if (pointView is IBarCartesianPointView)
						agentManager = new AttachmentAgentManager(new _BelrovanRectangleViewPointAttachmentAgent<IBarCartesianPointView>(pointView as IBarCartesianPointView, labelOption, labelShapePrototype));
				}
				else if (pointView is ISunburstPointView)
					agentManager = new AttachmentAgentManager(new _BelrovanSunburstDonutPointViewAttachmentAgent<ISunburstPointView>(pointView as ISunburstPointView, labelOption, labelShapePrototype));

				if (labelShapePrototype == null || agentManager == null)
					return null;

				dataLabelView._bind(agentManager);
			}

			return dataLabelView;
		}
		
		_BELROVANDataLabelFrame _createBelrovanDataLabelView(IPointView view, IGCESLabelShapePrototype labelPrototype, IGCESDataLabelOption labelOption)
        {
            ICoordinateValue offsetValue;
            _BELROVANDataLabelFrame dataLabel = new _BELROVANDataLabelFrame(view, labelOption);
            // If the offset cannot be parsed into a coordinate, the frame keeps its default
            // offsets.
            offsetValue = AnnotationLib._parseCoordinateValue(labelOption.offset);
			dataLabel._setContent(labelPrototype);
            if (offsetValue != null)
			{
			    dataLabel.xOffset = offsetValue.x;
				dataLabel.yOffset = offsetValue.y;
			}
			
			// A custom shape in the option replaces the frame's default shape.
			if (labelOption.shape.content != null)
			    dataLabel.shape = labelOption.shape.content;

			return dataLabel;
		}
		
		IGCESLabelShapePrototype _createLabelShapePrototype(IDataLabelContent content, IPointView view, IGCESDataLabelOption labelOption)
		{
			var labelShape = new _BELROVANLabelShape(content.text);
			labelShape.textStyle = labelOption.textStyle;
			labelShape.backgroundStyle = labelOption.style;

            // Both labelCenter and shapeScale are read as pairs, with index 0 as the first
            // argument and index 1 as the second.
            if (labelOption.shape.labelCenter != null)
                labelShape._setShapeLocation(labelOption.shape.labelCenter.get(0), labelOption.shape.labelCenter.get(1));

            if (labelOption.shape.shapeScale != null)
				labelShape._setShapeScale(labelOption.shape.shapeScale.get(0), labelOption.shape.shapeScale.get(1));
			
			labelShape._position(labelOption.position);
			return labelShape;
		}
		
		List<_BELROVANDataLabelFrame> _getLabelViews()
		{
			return _labelViews().asArray<_BELROVANDataLabelFrame>();
		}

		protected override void _layoutContent(IRender render, IRenderContext context)
		{
			// The base layout must run first so the frames have bounding rectangles for the checks
			// that follow.
			base._layoutContent(render, context);
			_checkOverlappingForCartesian(render, _ownerView, _getLabelViews(), context);
			_checkOverlappingForCartesianSwapped(render, _ownerView, _getLabelViews(), context);
			if (smartLayouter == null)
				smartLayouter = _BELROVANSmartLayoutBuilder.build(_ownerView, _definition._option);
			smartLayouter._init(_getLabelViews(), context);
		}
		
		protected override void _drawView(IRender render, IRenderContext context)
		{
			if (!context._renderLabel)
				return;
			// SmartLabels hands drawing to the layouter through a callback, so it decides when the
			// frames are rendered.
			if ((Options.OverlappingLabels)_ownerView._dataPointDataLabelOption().overlappingLabels == Options.OverlappingLabels.SmartLabels)
				smartLayouter._layout(()=> _drawOverlayViews(render, context), context);
			else if ((Options.OverlappingLabels)_ownerView._dataPointDataLabelOption().overlappingLabels == Options.OverlappingLabels.OutsideBasedOnCenter ||
				(Options.OverlappingLabels)_ownerView._dataPointDataLabelOption().overlappingLabels == Options.OverlappingLabels.OutsideBasedOnEdge)
			{
				// Each outside mode is checked with the mode that is set.
				_LabelOverlapChecker._checkOverlap(context, _labelViews(), (Options.OverlappingLabels)_ownerView._dataPointDataLabelOption().overlappingLabels);
				_drawOverlayViews(render, context);
			}
			else
				_drawOverlayViews(render, context);
		}
		
		void _drawOverlayViews(IRender render, IRenderContext context)
		{
			var labelFrames = _getLabelViews();
			// Frames flagged as overlapping, by the overlap checker or otherwise, are not drawn.
			foreach (var labelFrame in labelFrames)
			    if (!labelFrame._getOverlap())
				    labelFrame._render(render, context);
		}
		
		bool _isHorizontalCartesian(IPlotView plotView)
		{
			if (plotView is ICartesianPlotView)
			{
				// Only Rotate counts as horizontal; Mirrored and every other mode give false.
				var axisMode = plotView._getDefinition()._plotConfigOption.axisMode;
				switch (axisMode)
				{
				    case AxisMode.Rotate:
				        return true;
				    case AxisMode.Mirrored:
				        return false;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Only Bottom-positioned labels are checked. With swapped axes, a label leaving the left
		/// or right edge by more than 2 is re-laid out as Top. Otherwise the test uses the top or
		/// bottom edge. For example, a plot top of 10 and a label top of 7 overshoot by 3 &gt; 2,
		/// so the label flips.
		/// </summary>
		void _checkOverlappingForCartesianSwapped(IRender render, IPlotView plotView, List<_BELROVANDataLabelFrame> flows, IRenderContext context)
		{			
			if (!_isHorizontalCartesian(plotView))
				return;

			var plotArea = context._innerPlotAreaRect;
			if (plotArea == null)
				return;
				
			var margin = new List<double>{2,2,2,2};
			var isSwap = (plotView as ICartesianPlotView)._isSwapedAxes();
			foreach (var flow in flows)
			{
				IRectangle bounding = flow._getBoundingRectangle();
				if (bounding == null)
					continue;
				if (flow.option.position != Options.BELROVANPosition.Bottom)
					continue;
					
				bool boundOut = false;
				if (isSwap)
				{
					if (plotArea.left - bounding.left > margin.get(0) || bounding.right - plotArea.right > margin.get(1))
						boundOut = true;
				}
				else
				{
					if (plotArea.top - bounding.top > margin.get(0) || bounding.bottom - plotArea.bottom > margin.get(3))
						boundOut = true;
				}
					
				if (boundOut)
				{
					((IRotatableLabelShapePrototype)flow._getContent())._position(Options.BELROVANPosition.Top);
					flow._layoutLabel(render, context);
					((IRotatableLabelShapePrototype)flow._getContent())._position(Options.BELROVANPosition.Bottom);
				}
			}
		}
		
		/// <summary>
		/// Shifts each label just enough to bring its bounding box back inside the plot outline.
		/// </summary>
		void _checkOverlappingForCartesian(IRender render, IPlotView plotView, List<_BELROVANDataLabelFrame> flows, IRenderContext context)
		{			
			if (!_isHorizontalCartesian(plotView))
				return;
			
			var plotArea = (plotView as ICartesianPlotView)._getOutlineRectangle();
			if (plotArea == null)
				return;

			foreach (var flow in flows)
			{
				double adjustX = 0, adjustY = 0;
				IRectangle bounding = flow._getBoundingRectangle();
				if (bounding != null)
				{
					// The top edge wins over the bottom when a label is taller than the area. For
					// example, a plot top of 20 and a label top of 5 give adjustY = 15.
					if (bounding.top < plotArea.top)
						adjustY = plotArea.top - bounding.top;
					else if (bounding.bottom > plotArea.bottom)
						adjustY = plotArea.bottom - bounding.bottom;

					if (bounding.left < plotArea.left)
						adjustX = plotArea.left - bounding.left;
					else if (bounding.right > plotArea.right)
						adjustX = plotArea.right - bounding.right;

					flow._translate(adjustX, adjustY);
				}
			}
		}
	}
}
