using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines rounding radius for a shape.
	/// </summary>
	public interface IRoundingRadius
	{
		/// <summary>
		/// Gets the default rounding radius. This value can be used 
		/// for all rounding radius if it is not explicitly assigned a value.
		/// </summary>
		/// <value>
		/// The default rounding radius.
		/// </value>
		Length Default {get;}
		
		/// <summary>
		/// Gets the rounding radius for the top left corner of the shape.
		/// </summary>
		/// <value>
		/// The rounding radius for the top left corner.
		/// </value>
		Length TopLeft {get;}
		
		/// <summary>
		/// Gets the rounding radius for the top right corner of the shape.
		/// </summary>
		/// <value>
		/// The rounding radius for the top right corner.
		/// </value>
		Length TopRight {get;}
		
		/// <summary>
		/// Gets the rounding radius for the bottom left corner of the shape.
		/// </summary>
		/// <value>
		/// The rounding radius for the bottom left corner.
		/// </value>
		Length BottomLeft {get;}
		
		/// <summary>
		/// Gets the rounding radius for the bottom right corner of the shape.
		/// </summary>
		/// <value>
		/// The rounding radius for the bottom right corner.
		/// </value>
		Length BottomRight {get;}
		
	}
}
