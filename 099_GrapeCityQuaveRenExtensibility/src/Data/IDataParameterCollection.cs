using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Collects all parameters relevant to a <see cref="IDbCommand"/> object.
    /// </summary>
    public interface IDataParameterCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Adds a parameter to the <see cref="IDataParameterCollection"/> object.
        /// </summary>
        /// <param name="parameter">The value to add to the list.</param>
        /// <returns>The zero-based index of the new item in the list.</returns>
        int Add(IDataParameter parameter);
    }
}
