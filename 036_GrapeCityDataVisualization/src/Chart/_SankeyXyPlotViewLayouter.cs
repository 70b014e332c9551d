using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Text;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _SankeyXyPlotViewLayouter
	{
		public void _layout(IRender render, IRenderContext context, ISankeyXyPlotView plotView)
		{
			IRectangle rect = plotView._rectangle();
			List<cw> colsList = this.BuildColumns(plotView);
			double actualNodeWidth = this.GetNodeWidth(plotView._sankeyPlotDefinition());
			double nodeGap = this.GetNodeGap(plotView._sankeyPlotDefinition());
			double columnGap = GrapeCity.DataVisualization.TypeScript.Math.floor((rect.width - colsList.Count * actualNodeWidth) / (colsList.Count - 1));
			double rowGap = this.CalculateWeightScale(colsList, rect.height, nodeGap);
			foreach (var flowView in plotView._flowViews)
			{
				flowView._setCurveWidth(flowView._getShowWeight() * rowGap);
			}
			if (colsList.Count > 0)
			{
				this.LayoutColumns(render, context, rect, colsList, rowGap, nodeGap, actualNodeWidth, columnGap);
				this.ArrangeFlows(plotView, rowGap);
			}
		}
		private List<cw> BuildColumns(ISankeyXyPlotView plotView)
		{
			List<cw> columns = new List<cw>();
			foreach (var nodeView in plotView._nodeViews)
			{
				int columnIndex = this.GetColumnIndex(nodeView);
				cw column = _Shared.Find(columns, (cw col) => col.d == columnIndex);
				if (column == null)
				{
					column = new cw(columnIndex);
					columns.push(column);
				}
				column.c.push(nodeView);
			}
			this.PlaceSinkColumn(columns);
			columns.sort((cw x, cw y) => x.d - y.d);
			return columns;
		}
		private int GetColumnIndex(ISankeyXyNodeView nodeView)
		{
			if (nodeView._outcomes.Count == 0)
			{
				return -1;
			}
			int columnIndex = 0;
			foreach (var income in nodeView._incomes)
			{
				int sourceIndex = this.GetColumnIndex(income._source);
				if (sourceIndex >= columnIndex)
				{
					columnIndex = sourceIndex + 1;
				}
			}
			return columnIndex;
		}
		private void PlaceSinkColumn(List<cw> columns)
		{
			cw sinkColumn = _Shared.Find(columns, (cw col) => col.d == -1);
			if (sinkColumn != null)
			{
				sinkColumn.d = columns.Count - 1;
			}
		}
		private double CalculateWeightScale(List<cw> columns, double height, double nodeGap)
		{
			double? opt = null;
			foreach (var colNodes in columns)
			{
				double totalWeight = colNodes.a();
				if (totalWeight == 0)
				{
					continue;
				}
				var avgWeight = (height - (colNodes.c.Count - 1) * nodeGap) / totalWeight;
				if (!opt.HasValue || opt > avgWeight)
				{
					opt = avgWeight;
				}
			}
			if (!opt.HasValue)
			{
				return 0;
			}
			return (double)(opt);
		}
		private void LayoutColumns(IRender render, IRenderContext context, IRectangle rect, List<cw> columns, double weightScale, double nodeGap, double nodeWidth, double columnGap)
		{
			double x = rect.left;
			foreach (var colNodes in columns)
			{
				double yRangeHeight = colNodes.a() * weightScale + (colNodes.c.Count - 1) * nodeGap;
				double y = this.GetColumnCenterY(colNodes, yRangeHeight, rect) - yRangeHeight / 2;
				double xRangeWidth = nodeWidth;
				foreach (var nodeView in colNodes.c)
				{
					_Rectangle nodeRect = new _Rectangle(x, y, xRangeWidth, nodeView._weight() * weightScale);
					nodeView._layout(render, nodeRect, context);
					double leftUpTo = 0;
					foreach (var income in nodeView._incomes)
					{
						income._setEnd(new _Point(nodeRect.left, nodeRect.top + leftUpTo + weightScale * income._getShowWeight() / 2));
						leftUpTo += weightScale * income._getShowWeight();
					}
					double rightUpTo = 0;
					foreach (var outcome in nodeView._outcomes)
					{
						outcome._setStart(new _Point(nodeRect.right, nodeRect.top + rightUpTo + weightScale * outcome._getShowWeight() / 2));
						rightUpTo += weightScale * outcome._getShowWeight();
					}
					y += nodeView._getRectangle().height + nodeGap;
				}
				x += xRangeWidth + columnGap;
			}
		}
		private void ArrangeFlows(ISankeyXyPlotView plotView, double weightScale)
		{
			var sourceNodeViewsSorted = plotView._getSourceNodeViews().slice().sort((x, y) => x._getRectangle().top - y._getRectangle().top);
			var targetNodeViewsSorted = plotView._getTargetNodeViews().slice().sort((x, y) => x._getRectangle().top - y._getRectangle().top);
			foreach (var nodeView in plotView._nodeViews)
			{
				var rect = nodeView._getRectangle();
				var incomesSorted = this.SortFlows(nodeView._incomes, true, sourceNodeViewsSorted);
				double totalRangedIncomeHeight = 0;
				foreach (var income in incomesSorted)
				{
					income._setEnd(new _Point(rect.left, rect.top + totalRangedIncomeHeight + weightScale * income._getShowWeight() / 2));
					totalRangedIncomeHeight += weightScale * income._getShowWeight();
				}
				var outcomesSorted = this.SortFlows(nodeView._outcomes, false, targetNodeViewsSorted);
				double totalRangedOutcomeHeight = 0;
				foreach (var outcome in outcomesSorted)
				{
					outcome._setStart(new _Point(rect.right, rect.top + totalRangedOutcomeHeight + weightScale * outcome._getShowWeight() / 2));
					totalRangedOutcomeHeight += weightScale * outcome._getShowWeight();
				}
			}
		}
		private double GetColumnCenterY(cw column, double rangeHeight, IRectangle rect)
		{
			double? min = null;
			double? max = null;
			foreach (var nodeView in column.c)
			{
				foreach (var income in nodeView._incomes)
				{
					IPoint start = income._getStart();
					if (start != null)
					{
						var curveStartY = start.y - income._getCurveWidth() / 2;
						var curveEndY = curveStartY + income._getCurveWidth();
						if (!min.HasValue || curveStartY < min)
						{
							min = curveStartY;
						}
						if (!max.HasValue || curveEndY > max)
						{
							max = curveEndY;
						}
					}
				}
			}
			switch (min == null || max == null)
			{
				case true:
					return rect.center.y;
			}
			var res = ((double)(min) + (double)(max)) / 2;
			switch (res - rangeHeight / 2 < rect.top)
			{
				case true:
					return rect.top + rangeHeight / 2;
			}
			switch (res + rangeHeight / 2 > rect.bottom)
			{
				case true:
					return rect.bottom - rangeHeight / 2;
			}
			return res;
		}
		private double GetNodeWidth(ISankeyXyPlotDefinition definition)
		{
			return definition._nodeWidth;
		}
		private double GetNodeGap(ISankeyXyPlotDefinition definition)
		{
			return definition._nodeGap;
		}
		private List<ISankeyXyFlowView> SortFlows(List<ISankeyXyFlowView> flows, bool bySource, List<ISankeyXyNodeView> orderedNodes)
		{
			switch (flows.Count < 3)
			{
				case true:
					return flows;
			}
			var res = flows.slice();
			switch (bySource)
			{
				case true:
					res.sort((x, y) => orderedNodes.indexOf(x._source) - orderedNodes.indexOf(y._source));
					break;
				default:
					res.sort((x, y) => x._target == null ? 1 : y._target == null ? -1 : orderedNodes.indexOf(x._target) - orderedNodes.indexOf(y._target));
					break;
			}
			return res;
		}
		public static readonly _SankeyXyPlotViewLayouter _defaultLayouter = new _SankeyXyPlotViewLayouter();
	}
}
namespace GrapeCity.DataVisualization.Chart.Resources
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
	internal partial class GrapeCity_DataVisualization_Chart
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		internal GrapeCity_DataVisualization_Chart()
		{
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				switch (resourceMan == null)
				{
					case true:
						resourceMan = new ResourceManager(cz.j(Encoding.UTF8.GetString(new byte[]{181, 228, 162, 173, 36, 45, 20, 166, 208, 60, 114, 65, 15, 85, 90, 135, 221, 29, 157, 32, 29, 15, 25, 161, 38, 108, 87, 60, 22, 148, 243, 206, 233, 72, 26, 82, 209, 227, 28, 9, 14, 214, 66, 190}), 59399), typeof(GrapeCity_DataVisualization_Chart).Assembly);
						break;
				}
				return resourceMan;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
		}
	}
}
