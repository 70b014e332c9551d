using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines report item that has the fixed width and height. 
	/// (e.g. for <see cref="IImage"/> with sizing style "Fit" and specified height and width
	/// the height and width are the fixed values for the report item)
	/// </summary>
	public interface IFixedSizeItem
	{
		/// <summary>
		/// Gets the fixed width.
		/// </summary>
		/// <value>The fixed width.</value>
		Length FixedWidth { get; }

		/// <summary>
		/// Gets the fixed height.
		/// Item intended to not change its height during rendering process (must be valid not only for 
		/// static when positioning)
		/// </summary>
		/// <value>The fixed height.</value>
		Length FixedHeight { get; }
	
	}
}
