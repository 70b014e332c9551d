using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Corresponds to the DataScope IL type that was used prior to .Net4.0, remaining for compat. purposes such as Resolver for GroupInfo#ParentGrouping
	/// </summary>
	public interface IDataScope : IServiceProvider
	{
		/// <summary>
		/// Name of the data scope.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Enclosing data scopes of this scope.
		/// </summary>
		IDataScope[] Parents { get; }
		/// <summary>
		/// Finds a report item within this scope by its name.
		/// </summary>
		IReportItem GetReportItem(string reportItemName);
		/// <summary>
		/// Receiver of toggle actions raised within this scope.
		/// </summary>
		IToggleReceiver ToggleReceiver { get; set; }
		/// <summary>
		/// Label of the data scope.
		/// </summary>
		string Label { get; }
	}
}
