using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout.Internal
{
	/// <summary>
	/// Represents range of content for a reportitem.
	/// </summary>
	public interface ICustomContentRange : IContentRange
	{
		/// <summary>
		/// Creates a copy of this range for another instance of the same item.
		/// </summary>
		/// <param name="reportItem">Container report item.</param>
		/// <returns>New content range based on this.</returns>
		IContentRange Fork(ICustomReportItem reportItem);
	}
}
