using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Represents place holder component with report items located in subreport layer, overflowed to layer.
	/// </summary>
	internal sealed class OverflowPlaceHolder : ReportItemRendererBase, IOverflowPlaceHolder
	{
		/// <summary>
		/// Instantiates an instance of <see cref="OverflowPlaceHolder"/>
		/// </summary>
		/// <param name="program">See <see cref="OverflowPlaceHolder.Program"/> property.</param>
		public OverflowPlaceHolder(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{

		}

		/// <summary>
		/// The cast assumes the program was built from an overflow placeholder definition; any
		/// other report item type throws InvalidCastException on first access to this or
		/// OverflowName.
		/// </summary>
		internal PageReportModel.OverflowPlaceHolder Definition => (PageReportModel.OverflowPlaceHolder)ReportItemDefinition;

		/// <summary>
		/// Gets the name of the overflow layer where the report items, 
		/// placed on the subreport, overflowed to.
		/// </summary>
		public string OverflowName => Definition.OverflowName;


	}
}
