using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Creates a DataScope object where data binding occurs.
	/// </summary>
	public interface IDataScope : IServiceProvider
	{
		/// <summary>
		/// Every data region needs to have a unique name in a known namespace.
		/// This property represents the name of the datascoping region.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The entire chain of parents for this particular data scope.
		/// </summary>
		IDataScope[] Parents { get; }

		/// <summary>
		/// Used to get an object by name from the provided object model.
		/// </summary>
		/// <param name="reportItemName">
		/// The name of the object, such as a TextBox, we want to access.
		/// </param>
		/// <returns>
		/// The ReportItem from the object model that we are looking for.
		/// </returns>
		IReportItem GetReportItem(string reportItemName);

		/// <summary>
		/// Used to get and set the object responsible for toggle receiver of a DataGrouping.
		/// </summary>
		IToggleReceiver ToggleReceiver { get; set;}
	}
}
