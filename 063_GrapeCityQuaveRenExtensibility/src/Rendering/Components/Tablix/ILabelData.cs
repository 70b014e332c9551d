namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents label data.
    /// </summary>
    public interface ILabelData
    {
        /// <summary>
        /// Gets the data set name.
        /// </summary>
        string DataSetName { get; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Gets the label.
        /// </summary>
        string Label { get; }
    }
}
