using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout.Internal
{
	/// <summary>
	/// Interface for the custom reportItem content range. Used to distinguish regular and custom content ranges in rendering components.
	/// </summary>
	public interface ICustomContentRange: IContentRange
	{
		/// <summary>
		/// Create a new independent content range based on this one.
		/// </summary>
		/// <param name="reportItem">A copy of this report item is created. The content range will be created based on the copied report item.</param>
		IContentRange Fork(ICustomReportItem reportItem);
	}
}
