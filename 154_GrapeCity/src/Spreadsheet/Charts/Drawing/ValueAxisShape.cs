/*
 * Lays out a value axis and its optional display-unit label. Create picks the 3D variant when the
 * chart has a 3D view, and returns null when the axis has no valid layout. AddExtra attaches the
 * unit label, which MeasureExtraShape and LayoutExtra then size and place. OnAfterLayout places
 * the label again once the plot area layout is done.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing;

internal class ValueAxisShape : AxisShape
{
	internal DisplayUnitShapeBase LabelUnitShape { get; set; }

	/// <summary>
	/// True only after AddExtra has stored a display-unit shape; an argument of any other type
	/// leaves the property null and this false.
	/// </summary>
	internal override bool HasExtraShape => LabelUnitShape != null;

	private protected ValueAxisShape(ChartPaintingContext context, IValueAxis axis, ChartAxisLayout axisLayout, ShapeProperties spPr, ChartElement chartElement)
		: base(context, (Axis)axis, axisLayout, spPr, chartElement)
	{
	}

	public static AxisShape Create(ChartPaintingContext context, IValueAxis axis, ShapeProperties spPr, ChartElement chartElement)
	{
		ChartAxisLayout axisLayout = context.GetAxisLayout(axis.Id);
		if (axisLayout != null && axisLayout.IsValid())
		{
			View3D view = context.ChartObject.View3D;
			if (view != null)
			{
				return new ValueAxis3DShape(context, axis, axisLayout, spPr, chartElement);
			}
			return new ValueAxisShape(context, axis, axisLayout, spPr, chartElement);
		}
		return null;
	}

	internal override void AddExtra(ChartElementShape titleShape)
	{
		DisplayUnitShapeBase displayUnitShapeBase = titleShape as DisplayUnitShapeBase;
		AddChild(displayUnitShapeBase, -1);
		LabelUnitShape = displayUnitShapeBase;
	}

	internal override Size LayoutExtra(ChartPaintingContext context, Rectangle plotAreaRect, ref Rectangle unionRect)
	{
		if (LabelUnitShape != null)
		{
			return AxisShape.Layout(LabelUnitShape, base.Position, plotAreaRect, ref unionRect, LabelUnitShape.CustomLayout, VerticalAlignment.Top, HorizontalAlignment.Center, context);
		}
		return Size.Empty;
	}

	internal override Size MeasureExtraShape(ChartPaintingContext context, IDrawingContext drawingContext, Size limitSize)
	{
		if (LabelUnitShape != null)
		{
			return AxisShape.MeasureElement(LabelUnitShape, drawingContext, context.Worksheet.Drawing, limitSize);
		}
		return Size.Empty;
	}

	internal override AxisShape PaintTickMarksCore(ChartPaintingContext context)
	{
		// Tick marks go through Create with the same axis, so a 3D chart gets a 3D tick-mark shape
		// and an axis without a valid layout gets none.
		return Create(context, (IValueAxis)(object)base.Axis, GetTickMarkSpPr(), ChartElement.TickMarks);
	}

	internal override void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
	{
		if (!HasExtraShape)
		{
			return;
		}
		PlotAreaShape plotAreaShape = context.ChartShape.PlotAreaShape;
		Axis axis = base.Axis;
		Position axisTitlePosition = axis.GetAxisTitlePosition(context);
		Rectangle plotAreaRect = context.PlotAreaRect;
		ChartElementShape axisTitleLayer = plotAreaShape.AxisTitleLayer;
		Rectangle value = plotAreaRect.ApplyRelative(axisTitleLayer.BoundsCore);
		LabelShape labelShape = null;
		// The labels of this axis are switched from layer-relative to absolute coordinates, using
		// the label layer's bounds within the plot area, so the unit label can be placed against
		// them. If several labels match, the last one is kept so it can be converted back.
		int num = plotAreaShape.AxisLabelsLayer.ChildCount;
		if (num > 0)
		{
			ChartElementShape axisLabelsLayer = plotAreaShape.AxisLabelsLayer;
			Rectangle value2 = plotAreaRect.ApplyRelative(axisLabelsLayer.BoundsCore);
			for (int i = 0; i < num; i++)
			{
				LabelShape labelShape2 = plotAreaShape.AxisLabelsLayer.GetChildShape(i) as LabelShape;
				if ((object)this == labelShape2.AxisShape)
				{
					labelShape = labelShape2;
					Rectangle rectBound = value2;
					labelShape2.FromRelative(rectBound);
				}
			}
		}
		ChartElementShape axisUnitShapeLayer = plotAreaShape.AxisUnitShapeLayer;
		Rectangle rectBound2 = plotAreaRect.ApplyRelative(axisUnitShapeLayer.BoundsCore);
		// The unit label is made absolute with its own layer's bounds. It is then placed against
		// the bound the chart works out for this axis, and afterwards turned back into
		// layer-relative coordinates.
		LabelUnitShape.FromRelative(rectBound2);
		Chart chartFromAxis = context.ChartObject.PlotArea.GetChartFromAxis(axis);
		Rectangle unionRect = chartFromAxis.DetectAxisBoundForUnitShape(context, drawingContext, this);
		LayoutExtra(context, plotAreaRect, ref unionRect);
		LabelUnitShape.ToRelative(rectBound2);
		// The kept label is converted back to relative coordinates using the same label-layer
		// bounds as before.
		if (labelShape != null)
		{
			ChartElementShape axisLabelsLayer2 = plotAreaShape.AxisLabelsLayer;
			Rectangle rectBound3 = plotAreaRect.ApplyRelative(axisLabelsLayer2.BoundsCore);
			labelShape.ToRelative(rectBound3);
		}
	}
}
