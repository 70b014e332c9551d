// Contracts of the report item programs (data region program, report item internals, part item context),
// moved out of BarCodes/_ar_.cs: they name IReportItemProgram, EvalFunc and IReportRenderingContext and come
// in with the programs.
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Evaluates a value against a data scope.
	/// </summary>
	internal delegate T EvalLambda<T>(IDataScopeInternal scope);

	/// <summary>
	/// Represents the compiled program of a data region.
	/// </summary>
	internal interface IDataRegionProgram<out T> : IReportItemProgram<T>
	{
		/// <summary>
		/// Gets the lambda that evaluates to NoRows message string.
		/// </summary>
		EvalFunc<string> NoRows { get; }

		/// <summary>
		/// Gets the lambda that evaluates to PageName.
		/// </summary>
		EvalFunc<string> PageName { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using PageReportModel;

	/// <summary>
	/// Report item internals: definition, compiled program, data scope and key.
	/// </summary>
	internal interface IReportItemInternal : IReportItem
	{
		IDataScopeInternal DataScope { get; }

		IReportItemProgram<ReportItem> Program { get; }

		ReportItem ReportItemDefinition { get; }

		ReportItemKey ReportItemKey { get; }

		/// <summary>
		/// True when the item needs rendering services.
		/// </summary>
		bool RequiresRenderingServices { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Interfaces
{
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// Interface for ReportPartItem rendering context.
	/// </summary>
	internal interface IPartItemRenderingContext 
	{
		/// <summary>
		/// Creates a ReportPartItem rendering context.
		/// </summary>
		/// <param name="libraryReport">Report containing ReportPart.</param>
		/// <param name="reportItemResourceLocator">Resource locator of ReportPartItem or its ReportPart.</param>
		/// <returns>ReportRenderingContext for rendering ReportPartItem's content.</returns>
		IReportRenderingContext CreatePartItemContext(Report libraryReport, ResourceLocator reportItemResourceLocator);
	}
}
