using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of the Body of a report.
	/// </summary>
	public interface IBody : IReportItemContainer
	{
        /// <summary>
        /// The is the parent object in wich render process is running.
        /// </summary>
		IReport ParentReport{get;}
        /// <summary>
        /// The body height.
        /// </summary>
		Length Height{get;}
        /// <summary>
        /// Gets the number of columns a report should used to display a page.
        /// </summary>
		int Columns { get; }
        /// <summary>
        /// Gets the distance between the report's columns.
        /// </summary>
		Length ColumnSpacing { get; }
        /// <summary>
        /// An instance of <see cref="IStyle"/>, returned by the respective section of the render tree.
        /// </summary>
		IStyle Style{get;}
	}
}
