/*
 * Builds label views for Sankey nodes: a radial node view gets a radial label view made with the
 * given alignment and text option, and any other node view gets null.
 */
using System;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using static GrapeCity.DataVisualization.TypeScript.Extensions;
using static GrapeCity.DataVisualization.TypeScript.Functions;
using static GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
	internal class _SankeyNodeLabelViewBuilder : ISankeyNodeLabelViewBuilder
	{
		public ISankeyNodeLabelView _buildNodeLabelView(ISankeyNodeView nodeView, string alignment, IPlotConfigTextOption textOption)
		{
			// The pattern test also rules out a null nodeView, which therefore yields null as
			// well.
			if ((nodeView is ISankeyRadialNodeView) == true)
				return new _SankeyRadialNodeLabelView(nodeView as ISankeyRadialNodeView, alignment, textOption);
			else
				return null;
		}
	}
}
