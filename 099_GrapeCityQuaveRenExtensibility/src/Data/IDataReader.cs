namespace GrapeCity.QuaveRen.Extensibility.Data
{
    using System;

    /// <summary>
    /// Represents a forward-only, read-only cursor moving through <see cref="IDataRecord"/> values.
    /// </summary>
    public interface IDataReader : IDataRecord, IDisposable
    {
        /// <summary>
        /// Advances the <see cref="IDataReader"/> to the next record.
        /// </summary>
        /// <returns>true if there are more rows; otherwise, false.</returns>
        bool Read();
    }
}
