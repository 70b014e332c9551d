/*
 * Represents an overflow placeholder item by exposing the overflow name from its model definition.
 * Everything else comes from the shared report item base, which is built from the program and the
 * data scope.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="GrapeCity.QuaveRen.Rendering.ReportItemAdapters.OverflowPlaceHolder")]
	internal sealed class OverflowPlaceHolder : ReportItemBase, IOverflowPlaceHolder
	{
		public OverflowPlaceHolder(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}

		/// <summary>
		/// Casts the base definition to the model's placeholder type, so the program must describe
		/// an overflow placeholder.
		/// </summary>
		internal PageReportModel.OverflowPlaceHolder Definition => (PageReportModel.OverflowPlaceHolder)ReportItemDefinition;

		public string OverflowName => Definition.OverflowName;
	}
}
