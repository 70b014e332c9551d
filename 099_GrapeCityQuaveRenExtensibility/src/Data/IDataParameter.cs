namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a parameter to a Command.
    /// </summary>
    public interface IDataParameter
    {
        /// <summary>
        /// Gets or sets the name of the <see cref="IDataParameter"/>.
        /// </summary>
        string ParameterName { get; set; }
        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        object Value { get; set; }
    }

}
