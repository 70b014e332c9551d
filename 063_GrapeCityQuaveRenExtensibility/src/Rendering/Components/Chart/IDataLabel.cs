namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a DataLabel.
    /// </summary>
    public interface IDataLabel 
    { 
        /// <summary>
        /// Determines whether the data label is visible.
        /// </summary>
        bool Visible { get; }

		/// <summary>
		/// Style of data label.
		/// </summary>
        IStyle Style { get; }

		/// <summary>
		/// Value of data label.
		/// </summary>
        string Value { get; }
        
        /// <summary>
        /// Position of data label.
        /// </summary>
        Position Position { get; }

        /// <summary>
        /// Rotation angle.
        /// </summary>
        int? Rotation { get; }
    }
}
