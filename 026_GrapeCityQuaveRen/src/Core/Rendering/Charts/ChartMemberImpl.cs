using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using SortOrder = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.SortOrder;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// One node of a chart's series or category hierarchy: a member definition bound to the tablix
	/// member scope that holds its group instance (written from its callers, Chart.CreateMember and
	/// ChartDataPointCollection, in the way of the matrix member MatrixMember2).
	/// </summary>
	internal sealed class ChartMemberImpl : NamedItemBase, IChartMember
	{
		public ChartMemberImpl(GrapeCity.QuaveRen.Rendering.Components.Chart.Chart chart, ChartMemberDefinition definition, TablixMemberScope dataMember,
			IChartMember parent, Func<IChartMember, IEnumerable<IChartMember>> makeChildren)
			: base(definition.GroupName)
		{
			Chart = chart ?? throw new ArgumentNullException(nameof(chart));
			Definition = definition;
			DataMember = dataMember ?? throw new ArgumentNullException(nameof(dataMember));
			Parent = parent;
			Children = makeChildren(this).ToItemCollection();
		}

		public GrapeCity.QuaveRen.Rendering.Components.Chart.Chart Chart { get; }

		public ChartMemberDefinition Definition { get; }

		/// <summary>The data scope of this member: its group instance in the chart's data.</summary>
		public TablixMemberScope DataMember { get; }

		public IItemCollection<IChartMember> Children { get; }

		public IChartMember Parent { get; }

		public bool IsInnerMostMember => Children.Count == 0;

		public bool IsStatic => Definition.IsStatic;

		public int MemberDataPointIndex => Definition.StaticIndex;

		/// <summary>The label value, evaluated in the member's own scope on every read.</summary>
		public override object LabelValue => DataMember.Evaluate(Definition.Label);

		public override string Label => Convert.ToString(LabelValue, CultureInfo.CurrentCulture);

		public override DataElementOutput DataElementOutput =>
			Definition.Grouping == null
				? DataElementOutput.Output
				: RenderTools.ConvertRdlDataElementOutput(Definition.Grouping.DataElementOutput, Chart.Definition);

		/// <summary>
		/// The grouping's DataElementName, then the group name, then the label text, then
		/// Category0/Series0.
		/// </summary>
		public override string DataElementName
		{
			get
			{
				if (Definition.Grouping != null)
					return string.IsNullOrEmpty(Definition.Grouping.DataElementName) ? Definition.Grouping.Name : Definition.Grouping.DataElementName;
				var label = Convert.ToString(LabelValue, CultureInfo.InvariantCulture);
				return string.IsNullOrEmpty(label) ? (Definition.IsCategory ? "Category0" : "Series0") : label;
			}
		}

		public override Extensibility.Rendering.CustomPropertyCollection CustomProperties => null;

		/// <summary>A static member is written with the output of the static heading it stands under.</summary>
		public DataElementOutput DataElementOutputForStatic(IChartMember staticHeading) =>
			staticHeading?.DataElementOutput ?? DataElementOutput;

		public bool IsToggleChild => false;

		public ITextBox ToggleParent => null;

		/// <summary>A leaf heading spans one data point; otherwise the number of leaves beneath it.</summary>
		public int MemberHeadingSpan =>
			Children.Count == 0 ? 1 : Children.CollectLeafNodes(m => m.Children.Count == 0, m => m.Children, false).Count();

		/// <summary>Only the first sort expression sets the direction; static members report None.</summary>
		public SortOrder SortOrder =>
			!IsStatic && Definition.Sorting != null && Definition.Sorting.Count > 0
				? (Definition.Sorting[0].Direction == SortByDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending)
				: SortOrder.None;
	}
}
