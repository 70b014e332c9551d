using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Stores Metadata information passed from the Rendering tier to the Object Model.
	/// </summary>
	public interface IMetadataEntry  
	{
        /// <summary>
        /// Gets the visual rectangle for the metadata entry.
        /// </summary>
        /// <value>
        /// A visual rectangle.
        /// </value>
        RectangleFEx VisualRectangle { get; }

        /// <summary>
        /// Gets the visual shape for the metadata entry.
        /// </summary>
        /// <value>
        /// A visual shape.
        /// </value>
        IVisualShape VisualShape { get; }

        /// <summary>
        /// Returns the apperance for particular interactivity state.
        /// </summary>
        /// <param name="state">
        /// Interactivity state.
        /// </param>
        /// <returns>
        /// Visual appearance or null if visual appearance for the state is not present
        /// </returns>
        IVisualAppearance GetAppearance(InteractivityStates state);

        /// <summary>
        /// Configures appearances for supplied states.
        /// </summary>
        /// <param name="appearances">
        /// Array of visual appearances, one for each interactivity state.
        /// </param>
        void SetAppearances(IVisualAppearance[] appearances);
        
		/// <summary>
		/// Gets and sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		string Name{get;set;}

		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>
		/// The ID.
		/// </value>
		string ID	{get;}

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		object Contents {get;}
		
		/// <summary>
		/// Represents the content type for this metadata entry.
		/// </summary>
		/// <value>
		/// A MetadataType that specifies whether this instance stores text, or a BLOB.
		/// </value>
		MetadataType ContentType {get;}
	}

	/// <summary>
	/// Defines a visual shape for a visual object.
	/// </summary>
	public interface IVisualShape
	{
		/// <summary>
		/// Gets the bounds for the visual shape.
		/// </summary>
		/// <value>
		/// Bounds for the visual shape.
		/// </value>
		RectangleFEx GetBounds();

		/// <summary>
		/// Determines whether the specified point is located before (visible) or behind (invisible) the visual shape.
		/// </summary>
		/// <param name="point">
		/// Point to test.
		/// </param>
		/// <returns>
		/// <b>true</b> if this point is visible; otherwise, <b>false</b>.
		/// </returns>
		/// <remarks>
		/// Point should be calculated and checked with translation to the client canvas coordinates.
		/// </remarks> 
		bool IsVisible(PointFEx point);
	}
}
