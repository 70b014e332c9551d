namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	/// <summary>
	/// Defines a map marker.
	/// </summary>
	public interface IMapMarker
    {
		/// <summary>
		/// Gets the angle of rotation.
		/// </summary>
		double Angle { get; }

		/// <summary>
		/// Gets the size of the shadow.
		/// </summary>
		double ShadowIntensity { get; }

		/// <summary>
		/// Gets the scaling factor for marker items relative to the map coordinate space. 
		/// </summary>
		double ZoomFactor { get; }

	    /// <summary>
	    /// Gets the style of the marker. 
	    /// </summary>
		MapMarkerStyle Style { get; }
	        
	    /// <summary>
	    /// Gets the value for the marker in the form of a number, an array of numbers, an array of numbers and text, 
	    /// or a single marker image.
	    /// </summary>
	    MapMarkerValue Value { get; }
    }
}
